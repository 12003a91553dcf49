/*
 * Runs a certificate manager window: button clicks build CryptoRecord objects from text box
 * contents and pass them to display routines, and the browse action feeds a dialog's subject and
 * password into an impersonation call on the catalog. ApplyItemState stores the current item in
 * formState and enables or disables the browse and remove buttons to match. Handler exceptions are
 * shown in message boxes instead of propagating.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace Hashing {
	internal partial class CertificateManagerForm : Form, nsoftware.core.ICertmgrEvents {
		/// <summary>
		/// Gives every instance the same culture-independent format provider.
		/// </summary>
		static CertificateManagerForm() {
			formatProvider = CultureInfo.InvariantCulture;
		}

		/// <summary>
		/// A null item disables both buttons but leaves SerialTextBox's text as it was.
		/// </summary>
		private void ApplyItemState(CryptoRecord item) {
			if (item == null) {
				BrowseButton.Enabled = false;
				RemoveButton.Enabled = false;
			} else {
				SerialTextBox.Text = Transcoder.BytesToString(item.GetOsMajorVersion());
				BrowseButton.Enabled = true;
				RemoveButton.Enabled = true;
			}
			// Clearing Modified lets later user edits be told apart from this programmatic fill.
			SerialTextBox.Modified = false;
			this.formState.Primary = item;
		}

		private void HandleButtonClick(object sender, EventArgs e) {
			try {
				// One handler serves several buttons, so the sender's reference identity picks the
				// record to build.
				if (sender == (object)this.CollectionUtil) {
					this.ShowCertificateDetails(new CryptoRecord(6, this.ExportNameBox.Text, this.ExportPathBox.Text, ByteStringFactory.DecodeString(null, 4, null, 755723304)));
				} else if (sender == (object)this.deleteButton) {
					this.ShowSubjectDetails(new CryptoRecord(14, ChallengeTextBox.Text, this.CommonNameTextBox.Text, ByteStringFactory.DecodeString(null, 2, null, 755723310)));
				} else if (sender == (object)IssuerBrowseButton) {
					this.DisplayCertificate(new CryptoRecord(FilePathTextBox.Text));
				} else if (sender == (object)CloseButton) {
					this.ApplyItemState(new CryptoRecord(13, PasswordBox.Text, CbcCipher.DecodeString(6, '\u008A', 1103844202), ByteStringFactory.DecodeString(null, 3, null, 755723311)));
				}
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, ErrorMessages.DecodeString(null, 1655472876, 2), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void OnBrowseClick(object sender, EventArgs e) {
			try {
				CertRequestForm dialog = new CertRequestForm();
				dialog.ApplyResources(this.GetResourceManager());
				if (dialog.ShowDialog(this) == DialogResult.OK) {
					certificateCatalog.Impersonate(dialog.GetSubjectText(), dialog.GetPasswordText());
					this.ShowSubject();
				}
			} catch (Exception ex) {
				// Undoes any impersonation started before the failure.
				certificateCatalog.RevertImpersonation();
				MessageBox.Show(this, ex.Message, BlobReaderBase.DecodeString(1284319691, 3, null), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void OnAuthCheckChanged(object sender, EventArgs e) {
			if (sender == (object)EnableAuthCheck) {
				// Masking is applied only while EnableAuthCheck is unchecked.
				PasswordMasker.ApplyPasswordChar<TextBox>(AuthUserBox, !EnableAuthCheck.Checked, 480, 511);
			}
		}

		/// <summary>
		/// Lets dialogs opened here load their resources from this form's manager.
		/// </summary>
		public ResourceManager GetResourceManager() {
			object obj;
			obj = this.resourceManager;
			return (ResourceManager)obj;
		}
	}
}
