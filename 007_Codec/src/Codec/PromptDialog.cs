using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class PromptDialog : Form
    {
        private TextBox passwordTextBox;
        private Button okButton;
        private Label passwordLabel;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Button cancelButton;

        /// <summary>
        /// Text of the name box, read when the dialog has closed.
        /// </summary>
        public string GetTitle()
        {
            return Sha384Hasher.ReadControlText<Control>(nameTextBox, '\u0302', 768);
        }

        public string GetInputText()
        {
            return Sha384Hasher.ReadControlText<Control>(passwordTextBox, '$', 38);
        }

        /// <summary>
        /// Replaces the designer captions with localized text; a null manager keeps the defaults.
        /// </summary>
        public void ApplyResources(ResourceManager resources)
        {
            if (resources == null)
            {
                // Nothing to localize without a resource manager.
                return;
            }

            ControlSerializer.ApplyTextAndName<Control, string>(this, KeyedCipherBase.GetResourceString<ResourceManager, string>(resources, ResourceLookup.GetString(1476011617, null, 1), 1007, 1017), 'ɩ', 611);
            ControlSerializer.ApplyTextAndName<Control, string>(nameLabel, KeyedCipherBase.GetResourceString<ResourceManager, string>(resources, ChunkWriter.GetString(6L, 85630103, 0, 6), 848, 838), 'ĳ', 313);
            ControlSerializer.ApplyTextAndName<Control, string>(passwordLabel, KeyedCipherBase.GetResourceString<ResourceManager, string>(resources, ArrayHelper.GetString(1387976561, 6, 1), 407, 385), 'ǯ', 485);
            okButton.Text = KeyedCipherBase.GetResourceString<ResourceManager, string>(resources, ChunkWriter.GetString(10L, 85630021, 8, 12), 194, 212);
            cancelButton.Text = resources.GetString(ChunkWriter.GetString(9L, 85630047, 7, 22));
        }

        public PromptDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Layout runs inside a suspend/resume pair so controls are placed in one pass.
        /// </summary>
        private void InitializeComponent()
        {
            nameLabel = new Label();
            passwordLabel = new Label();
            nameTextBox = new TextBox();
            passwordTextBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            ControlUtilities.BeginBatchLayout<Control>(this, 248, '\u008A');

            LayoutHelper.SetAutoSize<Control>(nameLabel, true, 605, 542);
            LocationSetter.SetLocation<Control>(nameLabel, new Point(12, 15), 914, '\u0382');
            ControlSerializer.ApplyTextAndName<Control, string>(nameLabel, ArrayHelper.GetString(1387976355, 26, 1), 'Û', 208);
            TextEntry.SetControlSize<Control>(nameLabel, new Size(58, 13), 141, '\u008E');
            ControlHelper.SetTabIndex<Control>(nameLabel, 0, 'Ƃ', 509);
            ControlSerializer.ApplyTextAndName<Control, string>(nameLabel, PacketSerializer.LookupString('u', 4, 60407676, 6), 'v', 124);

            LayoutHelper.SetAutoSize<Control>(passwordLabel, true, 703, 764);
            LocationSetter.SetLocation<Control>(passwordLabel, new Point(12, 41), 490, 'Ǻ');
            ControlSerializer.ApplyTextAndName<Control, string>(passwordLabel, ChunkWriter.GetString(13L, 85630047, 3, 12), 'Ͷ', 893);
            TextEntry.SetControlSize<Control>(passwordLabel, new Size(56, 13), 696, 'ʻ');
            ControlHelper.SetTabIndex<Control>(passwordLabel, 1, 'ȳ', 588);
            ControlSerializer.ApplyTextAndName<Control, string>(passwordLabel, ErrorMessages.GetString('\n', 5, 2043365413, 4), 'Ǫ', 480);

            AnchorLayout.SetAnchor<Control>(nameTextBox, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, 440, 'ǎ');
            LocationSetter.SetLocation<Control>(nameTextBox, new Point(76, 12), 190, '®');
            ControlSerializer.ApplyTextAndName<Control, string>(nameTextBox, StringFactory.GetString(3, 766306201, null), 'ǘ', 467);
            TextEntry.SetControlSize<Control>(nameTextBox, new Size(226, 20), 933, 'Φ');
            ControlHelper.SetTabIndex<Control>(nameTextBox, 0, '©', 214);

            AnchorLayout.SetAnchor<Control>(passwordTextBox, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, 741, 'ʓ');
            LocationSetter.SetLocation<Control>(passwordTextBox, new Point(76, 38), 478, 'ǎ');
            ControlSerializer.ApplyTextAndName<Control, string>(passwordTextBox, PacketSerializer.LookupString('²', 3, 60407663, 30), 'ǔ', 479);
            SecureSection.ApplyPasswordChar<TextBox>(passwordTextBox, '*', 981, 950);
            TextEntry.SetControlSize<Control>(passwordTextBox, new Size(226, 20), 146, '\u0091');
            ControlHelper.SetTabIndex<Control>(passwordTextBox, 1, 'Ż', 260);

            AnchorLayout.SetAnchor<Control>(okButton, AnchorStyles.Top | AnchorStyles.Right, 953, 'Ϗ');
            CipherTransformBase.SetDialogResult<Button>(okButton, DialogResult.OK, 1007, 1021);
            LocationSetter.SetLocation<Control>(okButton, new Point(146, 64), 454, 'ǖ');
            ControlSerializer.ApplyTextAndName<Control, string>(okButton, PacketSerializer.LookupString(' ', 2, 60407658, 26), '˿', 756);
            TextEntry.SetControlSize<Control>(okButton, new Size(75, 23), 911, 'Ό');
            ControlHelper.SetTabIndex<Control>(okButton, 3, '*', 85);
            ControlSerializer.ApplyTextAndName<Control, string>(okButton, ChunkWriter.GetString(15L, 85630026, 7, 28), 'd', 110);

            AnchorLayout.SetAnchor<Control>(cancelButton, AnchorStyles.Top | AnchorStyles.Right, 869, '\u0343');
            CipherTransformBase.SetDialogResult<Button>(cancelButton, DialogResult.Cancel, 130, 144);
            LocationSetter.SetLocation<Control>(cancelButton, new Point(227, 64), 161, '±');
            ControlSerializer.ApplyTextAndName<Control, string>(cancelButton, StringHelper.Decode(695703573, 7, '\u000C', 7), 'ϼ', 1015);
            TextEntry.SetControlSize<Control>(cancelButton, new Size(75, 23), 619, 'ɨ');
            cancelButton.TabIndex = 4;
            cancelButton.Text = ChunkWriter.GetString(1L, 85630042, 2, 10);

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(314, 99);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(passwordTextBox);
            Controls.Add(nameTextBox);
            Controls.Add(passwordLabel);
            Controls.Add(nameLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = StringFactory.GetString(7, 766306239, null);
            StartPosition = FormStartPosition.CenterParent;
            Text = StringFactory.GetString(7, 766306248, null);
            ResumeLayout(false);
            PerformLayout();
        }

        [System.Security.SecuritySafeCritical]
        static PromptDialog()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        [System.Security.SecuritySafeCritical]
        internal static int ReadHandle(ref IntPtr handle, int value, short key)
        {
            // Returns the handle as a 32-bit value only when key XOR value equals 70; otherwise
            // value comes back unchanged.
            if ((key ^ value) - 70 == 0)
            {
                return handle.ToInt32();
            }
            return value;
        }
    }
}
