/*
 * Lets the user pick certificate files and browse for other files into text boxes, loads a file's
 * certificates into the list, and shows the chosen certificate in the form's text boxes. Browsing
 * with BrowseButton calls SetStoreOptions and then FillListView, and if that throws,
 * ShowLoadCertificateDialog asks for a password and retries. The display methods and
 * ShowSelectedCertificate share selectedCertificate and keep ImportButton and ApplyButton enabled
 * only while a certificate is set.
 */
using System;
using System.Windows.Forms;
using nsoftware.core;

namespace Ciphers
{
	internal partial class CertificateManagerForm : System.Windows.Forms.Form, ICertmgrEvents
	{
		private void RefreshCertificateList(System.Windows.Forms.ListView show, CertificateInfo cert)
		{
			// Clearing first means that only the match ends up selected. The loop stops at the
			// first match, so later items with the same name stay unselected. If nothing matches,
			// selectedCertificate and the buttons keep their old state.
			show.SelectedItems.Clear();
			ControlActions.Ⴀ<System.Windows.Forms.Control>(show, 78, '7');

			foreach (System.Windows.Forms.ListViewItem item in show.Items)
			{
				CertificateInfo thisCert = (CertificateInfo) item.Tag;
				if (ControlNames.ႰႷ(cert.GetFriendlyName(), thisCert.GetFriendlyName()))
				{
					item.Selected = true; // mark as selected
					item.Focused = true; // and focus
					this.selectedCertificate = thisCert;
					this.ImportButton.Enabled = true;
					this.ApplyButton.Enabled = true;
					break;
				}
			}
		}

		private void OnControlClick(object sender, System.EventArgs e)
		{
			if (sender == this.BrowseButton) {
				// BrowseFileInto returns false on cancel, so loading only runs after a file is
				// chosen.
				if (this.BrowseFileInto(this.PathBox, ResourceStrings.Ⴄ(1595534238, null, 0))) {
					// add certificate from file
					try {
						// The first attempt uses the password already in PasswordBox. Any
						// exception passes control to the dialog, which asks again.
						this.SetStoreOptions(2, this.PathBox.Text, PasswordBox.Text);
						this.FillListView(this.CertificateList);
					} catch (System.Exception) {
						this.ShowLoadCertificateDialog();
					}
				}
			} else if (sender == OpenButton) {
				this.BrowseFileInto(FileNameBox, AesCipher.DecodeString(null, 864263676, 2));
			} else if (sender == this.ExportButton) {
				this.BrowseFileInto(this.CityTextBox, MessageFormatter.Ⴓ(1, '\u0092', 400650787, 8));
			} else if (sender == this.RemoveButton) {
				this.BrowseFileInto(this.CountryTextBox, ResourceStrings.Ⴄ(1595534266, null, 2));
			} else if (isBusy) {
				this.BrowseFileInto(DetailsBox, ResourceStrings.Ⴄ(1595534295, null, 7));
			} else {
				this.BrowseFileInto(DetailsBox, KeyContextHolder.Ⴄ(297990736, 0, null));
			}
		}

		private void ShowLoadCertificateDialog()
		{
			LoadCertificateForm dialog = new LoadCertificateForm();
			bool success = false;
			// Repeats while loading throws and ends either on success or when the dialog returns
			// anything but OK.
			while (!success) {
				try {
					if (dialog.ShowDialog(this) != DialogResult.OK) {
						break;
					}
					this.SetStoreOptions(2, this.PathBox.Text, dialog.Password);
					this.FillListView(this.CertificateList);
					success = true;
				} catch {
					success = false;
				}
			}
			// The password is copied back only on success, so a cancelled retry leaves PasswordBox
			// unchanged.
			if (success) {
				PasswordBox.Text = dialog.Password;
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
			dialog.Dispose();
		}

		private bool BrowseFileInto(System.Windows.Forms.TextBox output, string credential)
		{
			// The passed string becomes the start of the dialog filter and a fixed suffix follows
			// it.
			OpenDialog.Filter = credential + BufferReader.DecodeTableString(1935163098, 2, null);
			if (OpenDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
				return false;
			}
			output.Text = OpenDialog.FileName;
			return true;
		}

		private void DisplayCertificate(CertificateInfo cert)
		{
			DetailsBox.Text = ControlNames.ႠႼ(cert.GetPayload());
			PathTextBox.Text = cert.GetPassword();
			this.NameBox.Text = cert.GetSubjectName();
			string serialNumber = ControlNames.ႠႼ(cert.ExportData());
			// The serial is appended after a fixed separator only when it is non-empty.
			if (serialNumber.Length > 0) {
				this.NameBox.Text = this.NameBox.Text + KeyContextHolder.Ⴄ(297990661, 6, null) + serialNumber;
			}
			selectedCertificate = cert;
			ImportButton.Enabled = true;
			ApplyButton.Enabled = true;
		}

		private void DisplayCertificateDetails(CertificateInfo privateKey)
		{
			// Same steps as DisplayCertificate, but it fills the other set of text boxes.
			this.CountryTextBox.Text = ControlNames.ႠႼ(privateKey.GetPayload());
			PasswordTextBox.Text = privateKey.GetPassword();
			this.SubjectBox.Text = privateKey.GetSubjectName();
			string serialNumber = ControlNames.ႠႼ(privateKey.ExportData());
			if (serialNumber.Length > 0) {
				this.SubjectBox.Text = this.SubjectBox.Text + KeyContextHolder.Ⴄ(297990661, 6, null) + serialNumber;
			}
			selectedCertificate = privateKey;
			ImportButton.Enabled = true;
			ApplyButton.Enabled = true;
		}

		private void OnLoadClick(object sender, System.EventArgs e)
		{
			// Reacts only to edits the user made, because ShowSelectedCertificate clears Modified
			// after it sets the text itself.
			if (!this.IssuerBox.Modified) {
				return;
			}
			try {
				string value = this.IssuerBox.Text;
				if (value.Length == 0) {
					// Empty text clears the selection, and this disables both buttons.
					ShowSelectedCertificate(null);
				} else {
					ShowSelectedCertificate(new CertificateInfo(ControlNames.ႳႠ(value)));
				}
			} catch (System.Exception error) {
				System.Windows.Forms.MessageBox.Show(this, error.Message, MessageFormatter.Ⴓ(1, '®', 400650836, 2), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		private void ShowSelectedCertificate(CertificateInfo cert)
		{
			if (cert == null) {
				ImportButton.Enabled = false;
				ApplyButton.Enabled = false;
			} else {
				// For store type 8, both the payload and the exported data are shown. Otherwise
				// FileNameBox gets a fixed string and IssuerBox shows the payload.
				if (cert.GetStoreType() == 8) {
					FileNameBox.Text = ControlNames.ႠႼ(cert.GetPayload());
					this.IssuerBox.Text = ControlNames.ႠႼ(cert.ExportData());
				} else {
					FileNameBox.Text = MessageFormatter.Ⴓ(7, 'a', 400652101, 1);
					this.IssuerBox.Text = ControlNames.ႠႼ(cert.GetPayload());
				}
				ImportButton.Enabled = true;
				ApplyButton.Enabled = true;
			}
			// Resetting Modified stops OnLoadClick from handling the text just written here as a
			// user edit.
			this.IssuerBox.Modified = false;
			selectedCertificate = cert;
		}

		private void OnImportKeyClick(object sender, System.EventArgs e)
		{
			if (!this.KeyUsageBox.Modified) {
				return;
			}
			try {
				string value = this.KeyUsageBox.Text;
				if (value.Length == 0) {
					// Empty text passes null instead of building a certificate.
					UpdateControls(null);
				} else {
					// Builds the certificate with store type 10 and two fixed strings.
					UpdateControls(new CertificateInfo(10, ControlNames.ႳႠ(value), MessageFormatter.Ⴓ(12, 'M', 400652100, 0), BufferReader.DecodeTableString(1935161510, 2, null)));
				}
			} catch (System.Exception error) {
				// A parse or build failure only shows a message, so the earlier selection stays in
				// place.
				System.Windows.Forms.MessageBox.Show(this, error.Message, KeyContextHolder.Ⴄ(297990662, 2, null), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}
	}
}
