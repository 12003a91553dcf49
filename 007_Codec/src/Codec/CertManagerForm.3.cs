using System;
using System.Resources;
using System.Windows.Forms;

namespace Codec
{
    internal partial class CertManagerForm : Form, nsoftware.core.ICertmgrEvents
    {
        /// <summary>
        /// One handler serves four buttons; the sender picks which session is built, and a click
        /// from any other control does nothing.
        /// </summary>
        private void HandleAddClick(object sender, EventArgs e)
        {
            // Any failure while reading fields or building a session ends in an error box instead
            // of escaping the UI event.
            try
            {
                if (sender == ViewButton)
                {
                    ShowCertificateDetails(new Session(6,
                        Sha384Hasher.ReadControlText<Control>(ViewTextBox, 'Ⱦ', 572),
                        Sha384Hasher.ReadControlText<Control>(ValidityTextBox, 'ϟ', 989),
                        StringHelper.Decode(695703711, 6, 'è', 3)));
                }
                else if (sender == ImportButton2)
                {
                    ShowRecordDetails(new Session(14,
                        Sha384Hasher.ReadControlText<Control>(RenewTextBox, 'ı', 307),
                        Sha384Hasher.ReadControlText<Control>(RevokeTextBox, 'Ν', 927),
                        StringHelper.Decode(695703708, 10, '\\', 0)));
                }
                else if (sender == GenerateButton)
                {
                    ApplyRecordToForm(new Session(Sha384Hasher.ReadControlText<Control>(ImportTextBox, 'ϻ', 1017)));
                }
                else if (sender == TrustButton)
                {
                    ApplyCertificateFields(new Session(13,
                        Sha384Hasher.ReadControlText<Control>(VerifyTextBox, '\u001D', 31),
                        ErrorMessages.GetString('#', 5, 2043365929, 6),
                        StringHelper.Decode(695703710, 13, 'x', 2)));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ArrayHelper.GetString(1387976365, 7, 3), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Reads a name and password from a modal dialog, applies them to the model and reloads the
        /// subject details.
        /// </summary>
        private void HandleImportClick(object sender, EventArgs e)
        {
            try
            {
                PromptDialog dialog = new PromptDialog();
                dialog.ApplyResources(GetResources());
                // Only an OK result applies the input; Cancel or closing the dialog leaves the
                // model untouched.
                if (DialogHelpers.ShowDialogResult<IWin32Window, Form>(dialog, this, 'x', 51) == DialogResult.OK)
                {
                    certificateModel.Apply(dialog.GetTitle(), dialog.GetInputText());
                    // Reload runs after Apply so the shown details match the new name and
                    // password.
                    LoadSubjectDetails();
                }
            }
            catch (Exception ex)
            {
                // On failure the model is reset before the error box, so a half-applied entry is
                // not kept.
                certificateModel.Reset();
                MessageBox.Show(this, ExceptionHelper.GetMessage<Exception>(ex, 60, 61), ErrorMessages.GetString('T', 6, 2043365632, 0), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// The password field is masked while the check box is clear and unmasked while it is
        /// checked.
        /// </summary>
        private void OnOptionCheckedChanged(object sender, EventArgs e)
        {
            if (sender == OptionCheckBox)
            {
                XteaTransform.SetPasswordMask<TextBox>(ExportTextBox, !ControlState.IsChecked<CheckBox>(OptionCheckBox, 43, 120), '\u0012', 'X');
            }
        }

        /// <summary>
        /// Shared with the prompt dialog so both forms take text from the same resources.
        /// </summary>
        public ResourceManager GetResources()
        {
            return resources;
        }

        [System.Security.SecuritySafeCritical]
        static CertManagerForm()
        {
            ResourceDecoder.RegisterResourceResolver();
            formatProvider = ItemList.GetCulture(259, 331);
        }
    }
}
