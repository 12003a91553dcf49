/*
 * Manages certificate selection, file browsing and record display for the form. Button clicks go
 * through OnActionClicked to BrowseForFile, which sets the open-dialog filter and copies the
 * chosen path into a text box. The first button also adds a certificate from that path and
 * refreshes the list, and falls back to a password dialog if adding fails. The Show methods copy a
 * DataRecord's fields into text boxes, store the record in formState.Context and enable the delete
 * and import buttons, while the modified-text handlers build a record from typed text, or pass
 * null when the box is empty.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using Codec;

namespace Codec
{
	internal partial class CertificateForm : System.Windows.Forms.Form, nsoftware.core.ICertmgrEvents
	{
		/// <summary>
		/// Selects only the first item whose Tag record has an equal title; each item's Tag must be
		/// a DataRecord or the cast throws, and with no match nothing is selected and Context and
		/// buttons stay unchanged.
		/// </summary>
		private void SelectMatchingItem(System.Windows.Forms.ListView list, DataRecord record)
		{
			list.SelectedItems.Clear();
			list.Focus();

			foreach (System.Windows.Forms.ListViewItem item in list.Items)
			{
				DataRecord itemRecord = (DataRecord)item.Tag;

				if (StringUtil.AreEqual(record.GetTitle(), itemRecord.GetTitle()))
				{
					item.Selected = item.Focused = true;
					this.formState.Context = itemRecord;
					this.DeleteButton2.Enabled = ImportButton.Enabled = true;

					break;
				}
			}
		}

		private void OnActionClicked(object sender, System.EventArgs args)
		{
			if (sender == BrowseButton)
			{
				// Adding runs only when a file was picked; any exception, such as a wrong password
				// taken from AltNameTextBox, falls through to the interactive password prompt.
				if (BrowseForFile(CountryTextBox, "-config-services"))
				{
					try
					{
						this.AddCertificate(2, CountryTextBox.Text, this.AltNameTextBox.Text);

						this.RefreshList(ExtensionsList);
					}
					catch (Exception)
					{
						LoadCertificateFromStore();
					}
				}
			}

			else if (sender == this.SaveButton)
				BrowseForFile(this.EmailTextBox2, "x509");
			else if (sender == ViewButton)
				BrowseForFile(CommentTextBox, "BrarenoDigital LLC");
			else if (sender == ExportKeyButton)
				BrowseForFile(KeyTextBox, "MyCompanyTest");
			else if (this.formState.IsDirty)
				BrowseForFile(this.IssuerTextBox, "BrarenoSync Proxy");

			else
				BrowseForFile(this.IssuerTextBox, "TremotelySimpleConnector");
		}

		/// <summary>
		/// On OK, retries AddCertificate with the password typed into the dialog; errors are shown
		/// in a message box, and the dialog is disposed whether or not loading succeeded.
		/// </summary>
		private void LoadCertificateFromStore()
		{
			object dialog = null;
			bool loaded = false;

			dialog = new nsoftware.core.LoadCertificateForm();

			try
			{
				if (DialogResult.OK == ((nsoftware.core.LoadCertificateForm)dialog).ShowDialog(this))
				{
					this.AddCertificate(2, CountryTextBox.Text, ((nsoftware.core.LoadCertificateForm)dialog).Password);
					this.RefreshList(ExtensionsList);

					loaded = true;
				}
			}
			catch (Exception ex)
			{
				loaded = false;
				MessageBox.Show(this, ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Stores the password only after a successful add, so later Browse attempts pass it
			// straight to AddCertificate.
			if (loaded == true)
				this.AltNameTextBox.Text = (dialog as nsoftware.core.LoadCertificateForm).Password;

			(dialog as nsoftware.core.LoadCertificateForm).Dispose();
		}

		private bool BrowseForFile(System.Windows.Forms.TextBox target, string extension)
		{
			bool result, selected;

			// For extension "x509" the filter reads "x509 Files (*.x509)|*.x509|All Files
			// (*.*)|*.*".
			this.FileOpenDialog.Filter = extension + " Files (*." + extension + ")|*." + extension + "|All Files (*.*)|*.*";
			selected = (DialogResult.OK == this.FileOpenDialog.ShowDialog());

			// On cancel the target text is left unchanged and false is returned.
			if (true == selected)
			{
				target.Text = this.FileOpenDialog.FileName;

				result = true;
			}
			else
				result = false;

			return result;
		}

		/// <summary>
		/// Appends the record's extra bytes to the alias after a semicolon, so alias "a" with extra
		/// "b" shows "a;b".
		/// </summary>
		private void ShowIssuerRecord(DataRecord record)
		{
			this.IssuerTextBox.Text = StringUtil.FromBytes(record.GetData());
			this.ExpiryTextBox.Text = record.GetText();
			CommonNameTextBox.Text = record.GetAlias();

			string extra = StringUtil.FromBytes(record.GetBytes());

			if (extra.Length > 0)
			{
				CommonNameTextBox.Text = CommonNameTextBox.Text + ";" + extra;
			}

			this.formState.Context = record;

			this.DeleteButton2.Enabled = ImportButton.Enabled = true;
		}

		/// <summary>
		/// Uses the same field layout as ShowIssuerRecord, but fills the key-related boxes.
		/// </summary>
		private void ShowKeyRecord(DataRecord record)
		{
			KeyTextBox.Text = StringUtil.FromBytes(record.GetData());
			this.PasswordTextBox.Text = record.GetText();
			OrganizationTextBox.Text = record.GetAlias();

			string extra = StringUtil.FromBytes(record.GetBytes());

			if (extra.Length > 0)
			{
				OrganizationTextBox.Text = OrganizationTextBox.Text + ";" + extra;
			}

			this.formState.Context = record;

			this.DeleteButton2.Enabled = ImportButton.Enabled = true;
		}

		private void OnEditorModified(object sender, System.EventArgs args)
		{
			// Acts only on edits flagged by Modified, which ShowEditorRecord clears after
			// rewriting the box.
			if (EmailTextBox.Modified)
			{
				try
				{
					string text = EmailTextBox.Text;

					if (text.Length != 0)
					{
						this.ShowEditorRecord(new DataRecord(StringUtil.ToBytes(text)));
					}
					else
						this.ShowEditorRecord(null);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.ToString(), StringDecoder.Decode(typeof(UdpSocket), 195682978, 15, 7), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void ShowEditorRecord(DataRecord record)
		{
			if (record != null)
			{
				// Mode 8 splits the record across both boxes; any other mode fixes EmailTextBox2
				// to "x509".
				if (record.GetMode() == 8)
				{
					this.EmailTextBox2.Text = StringUtil.FromBytes(record.GetData());
					EmailTextBox.Text = StringUtil.FromBytes(record.GetBytes());
				}
				else
				{
					this.EmailTextBox2.Text = "x509";
					EmailTextBox.Text = StringUtil.FromBytes(record.GetData());
				}

				this.DeleteButton2.Enabled = ImportButton.Enabled = true;
			}
			else
			{
				this.DeleteButton2.Enabled = ImportButton.Enabled = false;
			}

			// Cleared after the Text assignments, so the rewritten text is not treated as a new
			// user edit.
			EmailTextBox.Modified = false;
			this.formState.Context = record;
		}

		private void OnNotesModified(object sender, System.EventArgs args)
		{
			if (PathTextBox.Modified)
			{
				try
				{
					string text = PathTextBox.Text;

					if (text.Length != 0)
					{
						// Builds a mode 10 record with fixed separator strings; empty text passes
						// null to BindSettings instead.
						this.BindSettings(new DataRecord(10, StringUtil.ToBytes(text), "\t", "errorRequestV1\r\n"));
					}
					else
						this.BindSettings(null);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}
}
