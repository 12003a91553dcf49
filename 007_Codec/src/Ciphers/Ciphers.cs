/*
 * A Windows Forms dialog part that lets the user pick, view and act on certificates, and that
 * listens for certificate-manager events. Button clicks build a CertificateInfo from the form's
 * text boxes and pass it to a display method, and UpdateControls records the chosen certificate
 * and sets the buttons to match. The details dialog collects credentials and impersonates that
 * user before showing details, and undoes the impersonation if anything throws. The static
 * constructor runs module setup, then sets the shared formatProvider.
 */
using nsoftware.core;
using System;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
namespace Ciphers
{
    internal partial class CertificateManagerForm : Form, nsoftware.core.ICertmgrEvents
    {
        private void UpdateControls(CertificateInfo e)
        {
            // A null certificate means nothing is selected, so the action buttons are disabled and
            // the usage box keeps its old text.
            if (e == null)
            {
                Sha224.SetEnabledState(ImportButton, false, 993, 941);
                ApplyButton.Enabled = false;
            }
            else
            {
                // Only a real certificate fills the usage box, from its exported data.
                ControlTextSetter.SetString(KeyUsageBox, ControlNames.FormatUsage(e.ExportData()), 'ȝ', 623);
                Sha224.SetEnabledState(ImportButton, true, 384, 460);
                Sha224.SetEnabledState(ApplyButton, true, 119, 59);
            }
            // Clearing Modified after the programmatic fill makes the box read as unedited by the
            // user.
            KeyUsageBox.Modified = false;
            // Stored last, even when null, so selectedCertificate always agrees with the button
            // state just set.
            selectedCertificate = e;
        }
        private void HandleButtonClick(object e, EventArgs p)
        {
            try
            {
                // The sender is compared by reference, so one handler serves four buttons, and a
                // sender matching none of them does nothing.
                if (e == PathButton)
                    DisplayCertificate(new CertificateInfo(6, ControlHelper.GetText(DetailsBox, 901, 962), ControlHelper.GetText(PathTextBox, 426, 493), BufferReader.DecodeTableString(1935161505, 5, null)));
                else if (e == ConfirmButton)
                    DisplayCertificateDetails(new CertificateInfo(14, ControlHelper.GetText(this.CountryTextBox, 309, 370), ControlHelper.GetText(PasswordTextBox, 382, 313), BufferReader.DecodeTableString(1935161505, 5, null)));
                else if (e == this.BrowseButton2)
                    ShowSelectedCertificate(new CertificateInfo(ControlHelper.GetText(FileNameBox, 571, 636)));
                else if (e == this.SelectButton)
                    UpdateControls(new CertificateInfo(13, ControlHelper.GetText(this.CityTextBox, 552, 623), MessageFormatter.Decode(9, '\u0012', 400652099, 7), BufferReader.DecodeTableString(1935161505, 5, null)));
            }
            catch (Exception error)
            {
                // Any failure while building or showing a certificate ends in an error box instead
                // of escaping the handler.
                MessageBox.Show(this, error.Message, EnvironmentText.Decode(1064110147, 8, null), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void ShowDetailsDialog(object e, EventArgs p)
        {
            try
            {
                Codec.PasswordDialog dialog = new Codec.PasswordDialog();
                dialog.ApplyResources(GetResourceManager());
                if (FormattingHelpers.ShowFormDialog<IWin32Window, Form>(dialog, this, 107, ' ') == DialogResult.OK)
                {
                    // Impersonation comes first so that ShowCertificateDetails runs under the
                    // entered account.
                    certEvents.ImpersonateUser(dialog.EnteredText(), dialog.EnteredPassword());
                    ShowCertificateDetails();
                }
            }
            catch (Exception error)
            {
                // Reverting here stops the form from staying impersonated after a failed login or
                // display.
                certEvents.RevertImpersonation();
                MessageBox.Show(this, ExceptionFormatter.Format(error, 'ː', '˝'), MessageFormatter.Decode(6, 'Â', 400650868, 2), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void CheckBoxChanged(object e, EventArgs p)
        {
            // The password box gets the inverse of the export check box's checked state.
            if (e == ExportCheck)
                nsoftware.core.GenCertDlg.ApplyInputState(PasswordBox, !DecryptorTransform.GetChecked(ExportCheck, 611, 588), 'Ǎ', 'ǘ');
        }
        [SpecialName]
        public ResourceManager GetResourceManager()
        {
            object resources;
            resources = dataSource.Resources;
            // The "as" cast yields null when the data source's resources are not a
            // ResourceManager.
            return resources as ResourceManager;
        }

#pragma warning disable CA1810 // Initialize reference type static fields inline
        [System.Security.SecuritySafeCritical]
        static CertificateManagerForm()
#pragma warning restore CA1810 // Initialize reference type static fields inline
        {
            // Module setup runs before the culture lookup that fills formatProvider.
            ModuleInit.Initialize();
            formatProvider = FileLocator.GetCulture(999, 946);
        }
    }
}
