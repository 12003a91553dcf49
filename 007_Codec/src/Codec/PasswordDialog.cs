/*
 * Shows a fixed-size modal dialog with a user name box and a masked password box, which callers
 * read through EnteredText and EnteredPassword after ShowDialog returns. InitializeComponent
 * builds the layout with default captions, and ApplyResources can then replace them from a
 * ResourceManager. The OK and Cancel buttons set the dialog result and are bound to the Enter and
 * Escape keys.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
    // Basic form to gather user information.
    sealed class PasswordDialog : Form
    {
        private TextBox passwordBox;
        private Button okButton;
        private Button cancelButton;
        private Label passwordLabel;
        /// <summary>
        /// Created by the field initializer, before the constructor body, so InitializeComponent
        /// can assign its label and text box.
        /// </summary>
        private ChainBase.DialogControls controls = new ChainBase.DialogControls();

        // EnteredText returns the text that is displayed in the username textbox.
        [System.Runtime.CompilerServices.SpecialName]
        public string EnteredText()
        {
            return controls.UserNameBox.Text;
        }
        // EnteredPassword returns the text that is displayed in the password textbox.
        [System.Runtime.CompilerServices.SpecialName]
        public string EnteredPassword()
        {
            return passwordBox.Text;
        }
        static PasswordDialog()
        {
            StaticInitializer.Initialize();
        }
        public PasswordDialog()
        {
            InitializeComponent();
        }
        public void ApplyResources(System.Resources.ResourceManager resources)
        {
            // Without a ResourceManager the captions from InitializeComponent stay.
            if (resources != null) {
                Text = resources.GetString(DsaKeyPair.DecodeString(13, 115045589, 5));
                controls.UserNameLabel.Text = resources.GetString(ResourceLookup.Decode(1359357319, null, null, 8));
                passwordLabel.Text = resources.GetString(StringDecoder2.Decode(857409405, 'Å', 6));
                okButton.Text = resources.GetString(ResourceLookup.Decode(1359357436, null, null, 5));
                cancelButton.Text = resources.GetString(ResourceLookup.Decode(1359357381, null, null, 7));
            }
        }
        // InitializeComponent performs most of the form's initialization.
        private void InitializeComponent()
        {
            controls.UserNameLabel = new Label();
            passwordLabel = new Label();
            controls.UserNameBox = new TextBox();
            passwordBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            controls.UserNameLabel.AutoSize = true;
            controls.UserNameLabel.Location = new Point(12, 15);
            controls.UserNameLabel.Name = StringDecoder2.Decode(857409394, 'Ø', 4);
            controls.UserNameLabel.Size = new Size(58, 13);
            controls.UserNameLabel.TabIndex = 0;
            controls.UserNameLabel.Text = DsaKeyPair.DecodeString(5, 115045418, 8);
            // 
            // label2
            // 
            passwordLabel.AutoSize = true;
            passwordLabel.Location = new Point(12, 41);
            passwordLabel.Name = DsaKeyPair.DecodeString(5, 115045427, 5);
            passwordLabel.Size = new Size(56, 13);
            passwordLabel.TabIndex = 1;
            passwordLabel.Text = StringDecoder.Decode(typeof(FileHandle), 195682439, 2, 1);
            // 
            // usernameBox
            // 
            controls.UserNameBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            controls.UserNameBox.Location = new Point(76, 12);
            controls.UserNameBox.Name = Hasher.Decode(447555054, 6, 10);
            controls.UserNameBox.Size = new Size(226, 20);
            controls.UserNameBox.TabIndex = 0;
            // 
            // passwordBox
            // 
            passwordBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            passwordBox.Location = new Point(76, 38);
            passwordBox.Name = ResourceLookup.Decode(1359357313, null, null, 2);
            passwordBox.PasswordChar = ((char)(42));
            passwordBox.Size = new Size(226, 20);
            passwordBox.TabIndex = 1;
            // 
            // okButton
            // 
            okButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(146, 64);
            okButton.Name = DsaKeyPair.DecodeString(4, 115045429, 7);
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 3;
            okButton.Text = ResourceLookup.Decode(1359357434, null, null, 3);
            // 
            // cancelButton
            // 
            cancelButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(227, 64);
            cancelButton.Name = ChainBase.Decode(null, 8, 1432105701, 13);
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 4;
            cancelButton.Text = ResourceLookup.Decode(1359357380, null, null, 6);
            // 
            // UsernamePasswordForm
            // 
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(314, 99);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(passwordBox);
            Controls.Add(controls.UserNameBox);
            Controls.Add(passwordLabel);
            Controls.Add(controls.UserNameLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = ErrorText.Decode(null, 0, 1757175573);
            StartPosition = FormStartPosition.CenterParent;
            Text = ErrorText.Decode(null, 3, 1757175587);
            ResumeLayout(false);
            PerformLayout();
        }
        internal static void SetAutoSizeMode<T0>(T0 column, DataGridViewAutoSizeColumnMode newMode, char first, char second) where T0 : DataGridViewColumn
        {
            // With loc_2 at 0 the condition holds only when first ^ second equals 39. loc_2 then
            // becomes 1 and the condition fails, so the column is set at most once.
            for(int loc_2 = 0; (49742 ^ (first ^ second) - 39 ^ loc_2) - 49742 == 0; loc_2++) {
                column.AutoSizeMode = newMode;
            }
        }
    }
}
