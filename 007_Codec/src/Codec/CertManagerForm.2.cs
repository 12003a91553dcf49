/*
 * Handles the form's browse buttons, certificate loading with a password retry and the text boxes
 * that show or accept session values. Browse clicks fill text boxes through one shared open-file
 * dialog. Only the BrowseButton path then loads through ApplyFilter and PopulateListView, falling
 * back to a password dialog loop if that throws. The display and apply methods copy a Session's
 * values into text boxes and store it in formState, which is shared with PopulateItems. Each one
 * that has a Session enables CancelButton and DeleteButton. The parse handlers act only when the
 * user has edited their box, and they reset Modified afterwards so the same text is not parsed
 * twice.
 */
namespace Codec
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    
    internal partial class CertManagerForm : Form, nsoftware.core.ICertmgrEvents
    {
        /// <summary>
        /// Clears the selection, then selects every item whose Tag endpoint equals p's, using
        /// static object.Equals so two null endpoints also count as equal; each Tag must be a
        /// Session or the cast throws, and when several items match, the last one becomes
        /// formState.
        /// </summary>
        private void PopulateItems(ListView e, Session p)
        {
            e.SelectedItems.Clear();
            e.Focus();
            foreach (ListViewItem item in e.Items)
            {
                Session session = (Session) item.Tag;
                if (Equals(p.GetEndpoint(), session.GetEndpoint()))
                {
                    item.Selected = true;
                    item.Focused = true;
                    this.formState = session;
                    this.CancelButton.Enabled = true;
                    this.DeleteButton.Enabled = true;
                }
            }
        }
        
        /// <summary>
        /// One click handler for several buttons, chosen by comparing the sender by reference; any
        /// sender that matches none of the named buttons writes into ViewTextBox, with a title that
        /// depends on isBusy.
        /// </summary>
        private void HandleBrowseClick(object e, EventArgs p)
        {
            if (e == this.BrowseButton)
            {
                if (this.BrowseForFile(this.ConfirmTextBox, "Load certificate from file"))
                {
                    try
                    {
                        // Uses the password kept in ExportTextBox from an earlier successful
                        // prompt; any exception from loading or listing opens the password dialog
                        // instead.
                        this.ApplyFilter(2, this.ConfirmTextBox.Text, this.ExportTextBox.Text);
                        this.PopulateListView(this.KeyList);
                    }
                    catch (Exception)
                    {
                        this.PromptForPassword();
                    }
                }
            }
            else if (e == this.ImportButton)
            {
                this.BrowseForFile(this.ImportTextBox, "Select a file");
            }
            else if (e == this.VerifyButton)
            {
                this.BrowseForFile(this.VerifyTextBox, "Filter by BC");
            }
            else if (e == this.DeleteButton2)
            {
                this.BrowseForFile(this.RenewTextBox, "Filter by EKU");
            }
            else if (this.isBusy)
            {
                this.BrowseForFile(this.ViewTextBox, "Designer is dirty");
            }
            else
            {
                this.BrowseForFile(this.ViewTextBox, "Changes not supported yet");
            }
        }
        
        /// <summary>
        /// Shows the password dialog again each time loading throws, and stops when the user closes
        /// it without OK or a load succeeds; only a successful password is kept in ExportTextBox
        /// for later loads.
        /// </summary>
        private void PromptForPassword()
        {
            nsoftware.core.LoadCertificateForm form = new nsoftware.core.LoadCertificateForm();
            bool flag = false;
            while (true)
            {
                try
                {
                    if (DialogResult.OK == form.ShowDialog(this))
                    {
                        this.ApplyFilter(2, this.ConfirmTextBox.Text, form.Password);
                        this.PopulateListView(this.KeyList);
                        flag = true;
                    }
                    // Reached after a successful OK or any other dialog result; an exception skips
                    // it, so the loop asks again.
                    break;
                }
                catch
                {
                    flag = false;
                }
            }
            if (flag)
            {
                this.ExportTextBox.Text = form.Password;
            }
            // Runs on every exit from the loop, because the catch swallows every exception.
            form.Dispose();
        }
        
        /// <summary>
        /// The shared ImportFileDialog gets a new Title on each call; the text box changes, and the
        /// method returns true, only when the user picks a file with OK.
        /// </summary>
        private bool BrowseForFile(TextBox e, string p)
        {
            this.ImportFileDialog.Title = p;
            if (this.ImportFileDialog.ShowDialog() == DialogResult.OK)
            {
                e.Text = this.ImportFileDialog.FileName;
                return true;
            }
            return false;
        }
        
        private void ShowCertificateDetails(Session e)
        {
            this.ViewTextBox.Text = string.Format("{0:g}", e.GetLineBreakText());
            this.ValidityTextBox.Text = e.GetTarget();
            this.PathTextBox.Text = e.GetDisplayName();
            // A value that formats to an empty string adds nothing, so no trailing ", " appears;
            // for example, display name "A" and payload 5 give "A, 5".
            string payload = string.Format("{0:g}", e.GetPayload());
            if (payload.Length > 0)
            {
                this.PathTextBox.Text = this.PathTextBox.Text + ", " + payload;
            }
            this.formState = e;
            this.CancelButton.Enabled = true;
            this.DeleteButton.Enabled = true;
        }
        
        /// <summary>
        /// Works the same way as ShowCertificateDetails but fills the second set of text boxes.
        /// </summary>
        private void ShowRecordDetails(Session e)
        {
            this.RenewTextBox.Text = string.Format("{0:g}", e.GetLineBreakText());
            this.RevokeTextBox.Text = e.GetTarget();
            this.PasswordTextBox.Text = e.GetDisplayName();
            string payload = string.Format("{0:g}", e.GetPayload());
            if (payload.Length > 0)
            {
                this.PasswordTextBox.Text = this.PasswordTextBox.Text + ", " + payload;
            }
            this.formState = e;
            this.CancelButton.Enabled = true;
            this.DeleteButton.Enabled = true;
        }
        
        /// <summary>
        /// Empty text clears the form state; other text must parse as an int, so "12" builds new
        /// Session(12), while "x" or an overflowing number throws and is shown in a message box,
        /// leaving formState unchanged.
        /// </summary>
        private void ParseEnteredValue(object e, EventArgs p)
        {
            if (!this.SubjectTextBox.Modified)
            {
                return;
            }
            try
            {
                string text = this.SubjectTextBox.Text;
                if (text.Length != 0)
                {
                    this.ApplyRecordToForm(new Session(int.Parse(text)));
                }
                else
                {
                    this.ApplyRecordToForm(null);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        
        /// <summary>
        /// A null record disables Cancel and Delete but is still stored in formState.
        /// </summary>
        private void ApplyRecordToForm(Session e)
        {
            if (e == null)
            {
                this.CancelButton.Enabled = false;
                this.DeleteButton.Enabled = false;
            }
            else
            {
                // When GetVersionText() is 8, ImportTextBox gets the line-break text and
                // SubjectTextBox the payload; otherwise ImportTextBox is cleared and
                // SubjectTextBox gets the line-break text.
                if (e.GetVersionText() == 8)
                {
                    this.ImportTextBox.Text = string.Format("{0:g}", e.GetLineBreakText());
                    this.SubjectTextBox.Text = string.Format("{0:g}", e.GetPayload());
                }
                else
                {
                    this.ImportTextBox.Text = "";
                    this.SubjectTextBox.Text = string.Format("{0:g}", e.GetLineBreakText());
                }
                this.CancelButton.Enabled = true;
                this.DeleteButton.Enabled = true;
            }
            // Clearing Modified after these writes stops ParseEnteredValue from parsing the text
            // again until the user edits it.
            this.SubjectTextBox.Modified = false;
            this.formState = e;
        }
        
        /// <summary>
        /// Follows the same pattern as ParseEnteredValue for DeleteTextBox, building the Session
        /// from the fixed value 10, the parsed int and two empty strings.
        /// </summary>
        private void ParseSubjectFields(object e, EventArgs p)
        {
            if (!this.DeleteTextBox.Modified)
            {
                return;
            }
            try
            {
                string text = this.DeleteTextBox.Text;
                if (text.Length != 0)
                {
                    this.ApplyCertificateFields(new Session(10, int.Parse(text), "", ""));
                }
                else
                {
                    this.ApplyCertificateFields(null);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        
        private void ApplyCertificateFields(Session e)
        {
            if (e == null)
            {
                this.CancelButton.Enabled = false;
                this.DeleteButton.Enabled = false;
            }
            else
            {
                // Replaces the typed text with the Session's formatted payload before Modified is
                // cleared.
                this.DeleteTextBox.Text = string.Format("{0:g}", e.GetPayload());
                this.CancelButton.Enabled = true;
                this.DeleteButton.Enabled = true;
            }
            this.DeleteTextBox.Modified = false;
            this.formState = e;
        }
    }
}
