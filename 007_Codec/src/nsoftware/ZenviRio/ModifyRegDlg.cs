using System.Drawing;
using System.Windows.Forms;

namespace nsoftware.ZenviRio
{
    /// <summary>
    /// Asks whether the user is to be given full control of the settings key: Yes modifies, No
    /// leaves it. PromptRegPermissions is whether to ask again next time.
    /// </summary>
    internal sealed class ModifyRegDlg : Form
    {
        private CheckBox m_Prompt = new CheckBox();

        public ModifyRegDlg(string user)
        {
            Text = "Registry permissions";
            ClientSize = new Size(420, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            Label label = new Label();
            label.Text = string.Format("\"{0}\" may not read or change the Remote Connector settings in the registry. Give this user full control of them?", user);
            label.SetBounds(12, 12, 396, 48);
            m_Prompt.Text = "Ask again next time";
            m_Prompt.Checked = true;
            m_Prompt.SetBounds(12, 64, 396, 24);
            Button yes = new Button();
            yes.Text = "Yes";
            yes.DialogResult = DialogResult.Yes;
            yes.SetBounds(252, 96, 75, 24);
            Button no = new Button();
            no.Text = "No";
            no.DialogResult = DialogResult.No;
            no.SetBounds(333, 96, 75, 24);
            Controls.AddRange(new Control[] { label, m_Prompt, yes, no });
            AcceptButton = yes;
            CancelButton = no;
        }

        public bool PromptRegPermissions
        {
            get { return m_Prompt.Checked; }
        }
    }
}
