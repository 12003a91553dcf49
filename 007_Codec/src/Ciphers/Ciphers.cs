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
        /// <summary>
        /// A null certificate disables the import and apply buttons, and a non-null one fills the
        /// key usage box and enables both buttons. Either way the box is marked unmodified and the
        /// argument becomes the selected certificate.
        /// </summary>
        private void UpdateControls(CertificateInfo e)
        {
            if (e == null)
            {
                Sha224.SetEnabledState(ImportButton, false, 993, 941);
                ApplyButton.Enabled = false;
            }
            else
            {
                ControlTextSetter.SetString(KeyUsageBox, ControlNames.FormatUsage(e.GetKeyUsage()), 'ȝ', 623);
                Sha224.SetEnabledState(ImportButton, true, 384, 460);
                Sha224.SetEnabledState(ApplyButton, true, 119, 59);
            }
            // Clearing Modified after the text is set ensures that the programmatic update is not
            // seen as a user edit.
            KeyUsageBox.Modified = false;
            selectedCertificate = e;
        }
        private void HandleButtonClick(object e, EventArgs p)
        {
            // Any exception from building or showing a certificate is reported in a message box
            // rather than propagating out of the click handler.
            try
            {
                // One handler serves several buttons, and the sender decides which certificate
                // source is read; a click from any other sender does nothing.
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
                MessageBox.Show(this, error.Message, EnvironmentText.Decode(1064110147, 8, null), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void ShowDetailsDialog(object e, EventArgs p)
        {
            try
            {
                InputDialog dialog = new InputDialog();
                dialog.ApplyResources(GetResourceManager());
                if (FormattingHelpers.ShowFormDialog<IWin32Window, Form>(dialog, this, 107, ' ') == DialogResult.OK)
                {
                    // The first dialog value is passed as the account name and the second, typed
                    // into the masked box, as its password; impersonation begins only when the
                    // dialog closes with OK.
                    certEvents.BeginImpersonation(dialog.GetInputValue(), dialog.GetSecondaryValue());
                    ShowCertificateDetails();
                }
            }
            catch (Exception error)
            {
                // Ending impersonation here ensures that a failure after BeginImpersonation, such
                // as one raised while showing details, does not leave the tool acting as the other
                // account.
                certEvents.EndImpersonation();
                MessageBox.Show(this, ExceptionFormatter.Format(error, 'ː', '˝'), MessageFormatter.Decode(6, 'Â', 400650868, 2), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void CheckBoxChanged(object e, EventArgs p)
        {
            // The password box switches on or off opposite to the export check box's checked
            // state.
            if (e == ExportCheck)
                nsoftware.core.GenCertDlg.ApplyInputState(PasswordBox, !DecryptorTransform.GetChecked(ExportCheck, 611, 588), 'Ǎ', 'ǘ');
        }
        [SpecialName]
        public ResourceManager GetResourceManager()
        {
            object resources;
            resources = dataSource.Resources;
            // The as cast returns null when the data source's resources are not a ResourceManager,
            // and ApplyResources accepts that null.
            return resources as ResourceManager;
        }

#pragma warning disable CA1810 // Initialize reference type static fields inline
        [System.Security.SecuritySafeCritical]
        static CertificateManagerForm()
#pragma warning restore CA1810 // Initialize reference type static fields inline
        {
            ModuleInit.Initialize();
            formatProvider = FileLocator.GetCulture(999, 946);
        }
    }
    internal sealed class InputDialog : Form
    {
        private Button cancelButton;
        private Label secretLabel;
        private DialogParts.Fields parts;

        [SpecialName]
        public string GetInputValue()
        {
            return ((IConvertible)ControlHelper.GetText(parts.InputBox, 515, 580)) as string;
        }

        [SpecialName]
        public string GetSecondaryValue()
        {
            return ControlHelper.GetText(parts.SecretBox, 427, 492) as string;
        }
        public void ApplyResources(ResourceManager e)
        {
            // A null resource manager leaves the captions set in InitializeComponent unchanged.
            if (e == null)
                return;
            ControlTextSetter.SetString(this, ResourceHelper.GetString(e, KeyContextHolder.Decode(297991289, 0, null), 'ȶ', 537), '˩', 667);
            ControlTextSetter.SetString(parts.PromptLabel, ResourceHelper.GetString(e, BufferReader.DecodeTableString(1935161460, 6, null), 'Ǌ', 485), '\0', 114);
            ControlTextSetter.SetString(secretLabel, ResourceHelper.GetString(e, ResourceLookup.Decode(21, 0, typeof(ResourceKeyOwner), 54518322), 'ņ', 361), 'ɩ', 539);
            parts.OkButton.Text = e.GetString(BufferReader.DecodeTableString(1935162323, 2, null));
            cancelButton.Text = e.GetString(BufferReader.DecodeTableString(1935162310, 4, null));
        }
        public InputDialog()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            parts.PromptLabel = new Label();
            secretLabel = new Label();
            parts.InputBox = new TextBox();
            parts.SecretBox = new TextBox();
            parts.OkButton = new Button();
            cancelButton = new Button();
            LayoutHelper.Suspend(this, 550, 564);
            AutoSizeHelper.SetAutoSize(parts.PromptLabel, true, 139, '\u0099');
            ControlPlacement.SetLocation(parts.PromptLabel, new Point(12, 15), 1010, 998);
            ControlTextSetter.SetString(parts.PromptLabel, BufferReader.DecodeTableString(1935161455, 1, null), 'ǳ', 384);
            ListViewStyler.SetSize(parts.PromptLabel, new Size(58, 13), 365, 380);
            NativeHelpers.SetTabIndex(parts.PromptLabel, 0, 833, 892);
            ControlTextSetter.SetString(parts.PromptLabel, BufferReader.DecodeKeyedString(null, 1881472553, null, 2), 'η', 965);
            AutoSizeHelper.SetAutoSize(secretLabel, true, 54, '$');
            ControlPlacement.SetLocation(secretLabel, new Point(12, 41), 0, 20);
            ControlTextSetter.SetString(secretLabel, BufferReader.DecodeKeyedString(null, 1881472559, null, 8), 'ā', 370);
            ListViewStyler.SetSize(secretLabel, new Size(56, 13), 177, 160);
            NativeHelpers.SetTabIndex(secretLabel, 1, 278, 299);
            ControlTextSetter.SetString(secretLabel, MessageFormatter.Decode(1, '\u0097', 400651666, 8), '\u0378', 778);
            ControlHelper.SetAnchor(parts.InputBox, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, 'Ɛ', 'ǰ');
            ControlPlacement.SetLocation(parts.InputBox, new Point(76, 12), 931, 951);
            ControlTextSetter.SetString(parts.InputBox, EnvironmentText.Decode(1064111736, 8, null), '̡', 850);
            ListViewStyler.SetSize(parts.InputBox, new Size(226, 20), 912, 897);
            NativeHelpers.SetTabIndex(parts.InputBox, 0, 330, 375);
            ControlHelper.SetAnchor(parts.SecretBox, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, 'Å', '¥');
            ControlPlacement.SetLocation(parts.SecretBox, new Point(76, 38), 48, 36);
            ControlTextSetter.SetString(parts.SecretBox, EnvironmentText.Decode(1064111740, 8, null), '\u0093', 224);
            TextBoxHelper.SetPasswordChar(parts.SecretBox, '*', 474, 'ǚ');
            ListViewStyler.SetSize(parts.SecretBox, new Size(226, 20), 820, 805);
            NativeHelpers.SetTabIndex(parts.SecretBox, 1, 270, 307);
            ControlHelper.SetAnchor(parts.OkButton, AnchorStyles.Top | AnchorStyles.Right, 'ɡ', 'ȁ');
            ButtonHelper.SetDialogResult(parts.OkButton, DialogResult.OK, '\u0010', 'a');
            ControlPlacement.SetLocation(parts.OkButton, new Point(146, 64), 316, 296);
            ControlTextSetter.SetString(parts.OkButton, BufferReader.DecodeKeyedString(null, 1881472600, null, 3), '˰', 643);
            ListViewStyler.SetSize(parts.OkButton, new Size(75, 23), 655, 670);
            NativeHelpers.SetTabIndex(parts.OkButton, 3, 632, 581);
            ControlTextSetter.SetString(parts.OkButton, BufferReader.DecodeTableString(1935162320, 1, null), 'ǉ', 443);
            ControlHelper.SetAnchor(cancelButton, AnchorStyles.Top | AnchorStyles.Right, 'ę', 'Ź');
            ButtonHelper.SetDialogResult(cancelButton, DialogResult.Cancel, '͊', '̻');
            ControlPlacement.SetLocation(cancelButton, new Point(227, 64), 795, 783);
            ControlTextSetter.SetString(cancelButton, EnvironmentText.Decode(1064111736, 0, null), 'Ȗ', 613);
            ListViewStyler.SetSize(cancelButton, new Size(75, 23), 210, 195);
            cancelButton.TabIndex = 4;
            cancelButton.Text = BufferReader.DecodeTableString(1935162310, 4, null);
            AcceptButton = parts.OkButton;
            CancelButton = cancelButton;
            ClientSize = new Size(314, 99);
            this.Controls.Add(cancelButton);
            this.Controls.Add(parts.OkButton);
            this.Controls.Add(parts.SecretBox);
            this.Controls.Add(parts.InputBox);
            this.Controls.Add(secretLabel);
            this.Controls.Add(parts.PromptLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = MessageFormatter.Decode(8, 'æ', 400651720, 4);
            StartPosition = FormStartPosition.CenterParent;
            this.Text = MessageFormatter.Decode(9, '!', 400651761, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        [System.Security.SecuritySafeCritical]
        static InputDialog()
        {
            ModuleInit.Initialize();
        }
        [System.Security.SecuritySafeCritical]
        internal static byte[] ExtractRawData<T0>(T0 data, short key, int salt) where T0 : AsnEncodedData
        {
            object rawData = data.RawData;
            return rawData as byte[];
        }
    }
}
