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
