/*
 * Certificate dialog handlers that select, load and show certificate records. Browse buttons fill
 * text boxes from a file dialog, and the view button also loads the chosen file into the key list,
 * falling back to a password prompt when loading throws. Edited text boxes are parsed into
 * CryptoRecord objects when their handlers run. Each handler that picks a record stores it in
 * formState.Primary and sets the Remove and Browse buttons enabled together.
 */
using System;
using System.Windows.Forms;
using nsoftware.core;

namespace Hashing {
    /// <summary>
    /// Certificate management dialog.
    /// </summary>
    internal partial class CertificateManagerForm: System.Windows.Forms.Form, ICertmgrEvents{

        /// <summary>
        /// Select the list entry that matches the given certificate.
        /// </summary>
        private void SyncListSelection(ListView list, CryptoRecord record)
        {
            // The old selection is cleared first so that only matching entries stay selected.
            list.SelectedItems.Clear();
            list.Focus();

            // The loop does not stop at the first match, so every entry whose source name matches
            // case-insensitively is selected, and formState.Primary ends up holding the last
            // match.
            foreach (ListViewItem item in list.Items)
            {
                CryptoRecord candidate = (CryptoRecord)item.Tag;
                if (!Transcoder.EqualsIgnoreCase(record.GetSourceName(), candidate.GetSourceName()))
                    continue;

                item.Selected = true;
                item.Focused = true;
                this.formState.Primary = candidate;
                RemoveButton.Enabled = BrowseButton.Enabled = true;
            }
        }

        /// <summary>
        /// Handle the browse buttons of the dialog.
        /// </summary>
        private void OnBrowseClick2(object sender, EventArgs e)
        {
            if (sender == ViewButton)
            {
                // Loading only happens when the user confirms a file; on cancel the subject box
                // and key list stay as they were.
                if (!this.BrowseForFile(SubjectTextBox, ExceptionText.DecodeText(typeof(ResourceAnchor), 3L, 2089788286, 1)))
                    return;

                try
                {
                    // The stored password in AuthUserBox is tried first; any exception from
                    // loading or refreshing is taken as a password problem and leads to the
                    // prompt.
                    this.SetStoreItem(2, SubjectTextBox.Text, AuthUserBox.Text);
                    this.RefreshCertificateList(this.KeyListView);
                }
                catch (Exception)
                {
                    this.PromptForPassword();
                }
            }
            else if (sender == ImportButton)
            {
                // The remaining branches only copy the chosen path into their text box and load
                // nothing.
                this.BrowseForFile(FilePathTextBox, NativeHandle.DecodeString(1883255228, null, 5));
            }
            else if (sender == RefreshButton)
            {
                this.BrowseForFile(PasswordBox, BlobReaderBase.DecodeString(1284319241, 4, null));
            }
            else if (sender == ChallengeButton)
            {
                this.BrowseForFile(ChallengeTextBox, ExceptionText.DecodeText(typeof(nsoftware.Sys.Internal.Public.RasBase), 6L, 2089788193, 4));
            }
            else if (isBusy)
            {
                this.BrowseForFile(this.ExportNameBox, ExceptionText.DecodeText(typeof(NativeBindings.OpenFn), 6L, 2089788170, 7));
            }
            else
            {
                this.BrowseForFile(this.ExportNameBox, StringTable.DecodeString(1, null, 730696677));
            }
        }

        /// <summary>
        /// Ask for the certificate password until the certificate loads or the user cancels.
        /// </summary>
        private void PromptForPassword()
        {
            LoadCertificateForm dialog = new LoadCertificateForm();

            // The loop repeats until a load succeeds or the dialog returns anything but OK, so a
            // failed password shows the dialog again.
            bool dialstat = false;
            while (!dialstat)
            {
                try
                {
                    if (DialogResult.OK != dialog.ShowDialog(this))
                        break;

                    this.SetStoreItem(2, SubjectTextBox.Text, dialog.Password);
                    this.RefreshCertificateList(this.KeyListView);
                    dialstat = true;
                }
                catch
                {
                    dialstat = false;
                }
            }

            if (dialstat)
            {
                // The password that worked is kept in AuthUserBox, so the next file chosen with
                // the view button tries it first.
                AuthUserBox.Text = dialog.Password;
                dialog.Dispose();
            }
        }

        private bool BrowseForFile(TextBox text, String filter)
        {
            // A fixed suffix is appended to every caller's filter.
            openFileDialog.Filter = filter + ByteStringFactory.Decode(null, 0, null, 755723092);

            // On cancel the target box keeps its text and false tells the caller to stop.
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return false;

            text.Text = openFileDialog.FileName;
            return true;
        }

        private void ShowCertificateDetails(CryptoRecord record)
        {
            this.ExportNameBox.Text = Transcoder.BytesToString(record.GetData());
            this.ExportPathBox.Text = record.GetName();
            PasswordTextBox.Text = record.ReadName();
            string extra = Transcoder.BytesToString(record.GetOsMajorVersion());
            // The optional second part and its separator are appended only when non-empty, so a
            // record without it shows only its name.
            if (extra.Length > 0)
                PasswordTextBox.Text = PasswordTextBox.Text + ByteStringFactory.Decode(null, 0, null, 755722869) + extra;

            this.formState.Primary = record;
            RemoveButton.Enabled = BrowseButton.Enabled = true;
        }

        private void ShowSubjectDetails(CryptoRecord record)
        {
            ChallengeTextBox.Text = Transcoder.BytesToString(record.GetData());
            this.CommonNameTextBox.Text = record.GetName();
            ConfirmPasswordTextBox.Text = record.ReadName();
            string extra = Transcoder.BytesToString(record.GetOsMajorVersion());
            if (extra.Length > 0)
                ConfirmPasswordTextBox.Text = ConfirmPasswordTextBox.Text + ByteStringFactory.Decode(null, 8, null, 755722877) + extra;

            this.formState.Primary = record;
            RemoveButton.Enabled = BrowseButton.Enabled = true;
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            // Only text the user has edited is parsed, so leaving the box without changes does not
            // rebuild the record.
            if (PathTextBox.Modified == true)
            {
                try
                {
                    string text = PathTextBox.Text;
                    // An empty box clears the current record instead of building one from empty
                    // bytes.
                    if (text.Length == 0)
                        this.DisplayCertificate(null);
                    else
                        this.DisplayCertificate(new CryptoRecord(Transcoder.GetBytesEncoded(text)));
                }
                catch (Exception ex)
                {
                    // Parse or construction errors are reported in a message box and leave the
                    // current record unchanged.
                    MessageBox.Show(this, ex.Message, BlobReaderBase.DecodeString(1284319720, 0, null), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void DisplayCertificate(CryptoRecord record)
        {
            if (record != null)
            {
                // Mode 8 records show their data and second part, and other modes show a fixed
                // label with the data in the path box.
                if (record.GetMode() == 8)
                {
                    FilePathTextBox.Text = Transcoder.BytesToString(record.GetData());
                    PathTextBox.Text = Transcoder.BytesToString(record.GetOsMajorVersion());
                }
                else
                {
                    FilePathTextBox.Text = CbcCipher.DecodeString(7, 'ð', 1103844203);
                    PathTextBox.Text = Transcoder.BytesToString(record.GetData());
                }
                RemoveButton.Enabled = BrowseButton.Enabled = true;
            }
            else
            {
                RemoveButton.Enabled = BrowseButton.Enabled = false;
            }

            // Clearing Modified means OnAddClick parses the box again only after a new user edit.
            PathTextBox.Modified = false;
            this.formState.Primary = record;
        }

        private void OnCreateClick(object sender, EventArgs e)
        {
            if (SerialTextBox.Modified == true)
            {
                try
                {
                    // As in OnAddClick, an empty box clears the state, while non-empty text builds
                    // a mode 10 record with two fixed strings.
                    string text = SerialTextBox.Text;
                    if (text.Length == 0)
                        this.ApplyItemState(null);
                    else
                        this.ApplyItemState(new CryptoRecord(10, Transcoder.GetBytesEncoded(text), CbcCipher.DecodeString(7, 'Q', 1103844203), ByteStringFactory.Decode(null, 6, null, 755723306)));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, StringTable.DecodeString(7, null, 730696500), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
    }
}
