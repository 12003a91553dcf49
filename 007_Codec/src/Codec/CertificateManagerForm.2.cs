/*
 * Handles the certificate manager form's button and checkbox events. One click handler compares
 * the sender with each button, builds a Session from that button's text boxes and passes it to a
 * matching display routine. A second handler takes credentials from a modal dialog and starts
 * impersonation through certificateHelper. Both handlers catch every exception and show it in an
 * error message box instead of letting it escape. The static constructor runs initialization
 * before it sets InvariantFormat.
 */
using Codec;

namespace Codec
{
	internal partial class CertificateManagerForm : System.Windows.Forms.Form, nsoftware.core.ICertmgrEvents
	{
		private void ImportCertificate(object e, System.EventArgs p)
		{
			try
			{
				// Each check is a separate if comparing references, so a sender that matches no
				// button does nothing.
				if (e == (object)BrowseButton)
				{
					this.PopulateInfoFields(new Session(6, ControlHelper3.GetText<System.Windows.Forms.Control>(TargetTextBox, 325, 347), ControlHelper3.GetText<System.Windows.Forms.Control>(PasswordTextBox, 966, 984), ErrorText.GetString(null, 2, 'Í', 1841368682)));
				}
				if (e == (object)ChooseFileButton)
				{
					this.PopulateDetailFields(new Session(14, ControlHelper3.GetText<System.Windows.Forms.Control>(CommonNameTextBox, 209, 207), ControlHelper3.GetText<System.Windows.Forms.Control>(ExpiryTextBox, 739, 765), ErrorText.GetString(null, 3, ',', 1841368683)));
				}
				if (e == (object)ImportButton)
				{
					this.DisplayCertificateDetails(new Session(ControlHelper3.GetText<System.Windows.Forms.Control>(PathTextBox, 159, 129)));
				}
				if (e == (object)CreateButton)
				{
					this.DisplayCertificateSummary(new Session(13, ControlHelper3.GetText<System.Windows.Forms.Control>(FilterTextBox, 226, 252), CertificateSaveDialog.GetString(23, 1902181541, 8), ErrorText.GetString(null, 2, '§', 1841368682)));
				}
			}
			catch (System.Exception ex)
			{
				// A failure while building or displaying a Session shows only the exception
				// message, and the form stays open.
				System.Windows.Forms.MessageBox.Show(this, ex.Message, EndPointHelper.GetString(null, 1536492210, null, 7), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		private void SaveCertificate(object e, System.EventArgs p)
		{
			try
			{
				CertificateSaveDialog dialog = new CertificateSaveDialog();
				dialog.SetResourceManager(this.GetResourceManager());
				if (Impersonator.ShowDialogForm<System.Windows.Forms.Form, System.Windows.Forms.IWin32Window>(dialog, this, '˧', 730) == System.Windows.Forms.DialogResult.OK)
				{
					// Impersonation starts only when the dialog returns OK, so cancelling leaves
					// the current identity in place.
					certificateHelper.ImpersonateUser(dialog.GetUserName(), dialog.GetPassword());
					this.UpdateStatusText();
				}
			}
			catch (System.Exception ex)
			{
				// The revert runs on any exception, including one thrown before impersonation
				// began.
				certificateHelper.RevertImpersonation();
				System.Windows.Forms.MessageBox.Show(this, ExceptionTextHelper.Format<System.Exception>(ex, 'ͺ', 'ͩ'), ErrorText.GetString(null, 2, 'n', 1841367332), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		private void ToggleTextBoxes(object e, System.EventArgs p)
		{
			if (e == (object)OptionCheckBox)
			{
				// The checkbox state is negated before it is passed, so checked and unchecked give
				// opposite masking settings.
				Impersonator.ApplyPasswordChar<System.Windows.Forms.TextBox>(this.DetailsTextBox, !TextFileWriter.IsChecked<System.Windows.Forms.CheckBox>(OptionCheckBox, 567, 'Ɍ'), 342, 'Ą');
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Resources.ResourceManager GetResourceManager()
		{
			// If Resources is not a ResourceManager, the as cast yields null, and SaveCertificate
			// then passes null to its dialog.
			return this.certMgr.Resources as System.Resources.ResourceManager;
		}

		static CertificateManagerForm()
		{
			// A static constructor runs once, before the type is first used.
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			CertificateManagerForm.InvariantFormat = BatchProcessor.GetCulture(601, 533);
		}
	}
}
