using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace nsoftware.ZenviRio
{
    /// <summary>
    /// The main window: server settings, users, SSH reverse tunnels, the service, the log, and
    /// start/stop of the connector server. Settings are bound to Configs and kept until Save.
    /// </summary>
    internal sealed class ConnectorUI : Form
    {
        public static readonly string[] QB_SERVICE_NAMES = new string[] { "Remote Connector" };
        public static readonly string[] QB_INSTANCE_NAMES = new string[] { Process.GetCurrentProcess().ProcessName };

        private const string TITLE = "Remote Connector for QuickBooks";
        private static readonly string[] CERT_TYPES = new string[] { "pfx", "user", "machine" };

        private UIBinder m_Binder = new UIBinder();
        private ListView m_Users = NewList("Name", "Company file", "Application", "Mode", "Permission");
        private ListView m_Tunnels = NewList("Name", "SSH host", "SSH port", "Listening port", "Enabled");
        private TextBox m_Log = new TextBox();
        private Label m_ServerState = new Label();
        private Label m_ServiceState = new Label();
        private Button m_StartStop = new Button();
        private Timer m_Timer = new Timer();

        public ConnectorUI(string[] args)
        {
            Text = TITLE + (Utils.GetHKCU() ? " (current user)" : "");
            ClientSize = new Size(640, 460);
            StartPosition = FormStartPosition.CenterScreen;

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            tabs.TabPages.Add(SettingsPage());
            tabs.TabPages.Add(ListPage("Users", m_Users, AddUser, EditUser, RemoveUser, ImportUsers));
            tabs.TabPages.Add(ListPage("SSH Tunnels", m_Tunnels, AddTunnel, EditTunnel, RemoveTunnel, null));
            TabPage service = ServicePage();
            tabs.TabPages.Add(service);
            tabs.SelectedIndexChanged += delegate { if (tabs.SelectedTab == service) ServiceAction(null); };
            TabPage log = new TabPage("Log");
            m_Log.Multiline = true;
            m_Log.ReadOnly = true;
            m_Log.ScrollBars = ScrollBars.Vertical;
            m_Log.Dock = DockStyle.Fill;
            log.Controls.Add(m_Log);
            tabs.TabPages.Add(log);

            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 40;
            m_ServerState.SetBounds(10, 12, 300, 20);
            m_StartStop.SetBounds(380, 8, 120, 26);
            m_StartStop.Click += delegate { StartStopServer(); };
            Button save = NewButton("Save", 510, 8, delegate { SaveConfigs(); });
            bottom.Controls.AddRange(new Control[] { m_ServerState, m_StartStop, save });
            Controls.Add(tabs);
            Controls.Add(bottom);

            Configs.Instance.Changed += delegate { Text = "* " + Text.TrimStart('*', ' '); };
            QBConnectorServer.Instance.StateChanged += delegate { ShowServerState(); };
            Commander.Instance.OnLog += Commander_OnLog;
            Commander.Instance.OnActiveMainForm += delegate { BeginInvoke((MethodInvoker)ActivateMainForm); };
            Commander.Instance.OnConfigsChanged += delegate { BeginInvoke((MethodInvoker)FillLists); };
            Commander.Instance.Start();

            m_Timer.Interval = 1000;
            m_Timer.Tick += delegate { QBConnectorServer.Instance.CheckState(); };
            Load += delegate
            {
                Program.PromptRegPermission(this, true);
                FillLists();
                QBConnectorServer.Instance.CheckState();
                ShowServerState();
                m_Timer.Start();
            };
        }

        #region Layout
        private static ListView NewList(params string[] columns)
        {
            ListView list = new ListView();
            list.View = View.Details;
            list.FullRowSelect = true;
            list.MultiSelect = false;
            list.HideSelection = false;
            foreach (string column in columns) list.Columns.Add(column, 95);
            return list;
        }

        private static Button NewButton(string text, int x, int y, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(x, y, 110, 26);
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Adds a label and its control as one row at y, then moves y to the next row.
        /// </summary>
        private static void AddRow(Control parent, string label, Control control, ref int y)
        {
            Label l = new Label();
            l.Text = label;
            l.SetBounds(10, y + 3, 140, 20);
            if (label.Length == 0) control.SetBounds(10, y, 395, control.Height);
            else control.SetBounds(155, y, control is CheckBox ? 20 : 250, 22);
            if (label.Length > 0) parent.Controls.Add(l);
            parent.Controls.Add(control);
            y += control.Height + 6;
        }

        private static NumericUpDown NewNumber(int max)
        {
            NumericUpDown number = new NumericUpDown();
            number.Maximum = max;
            return number;
        }

        private static ComboBox NewCombo(params string[] items)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            return combo;
        }

        private TabPage SettingsPage()
        {
            TabPage page = new TabPage("Settings");
            page.AutoScroll = true;
            int y = 10;
            Bind(page, "Port", Configs.CFG_PORT, NewNumber(65535), ref y);
            Bind(page, "Timeout (seconds)", Configs.CFG_TIMEOUT, NewNumber(86400), ref y);
            Bind(page, "Allowed clients", Configs.CFG_ALLOWEDCLIENTS, new TextBox(), ref y);
            Bind(page, "SSL enabled", Configs.CFG_SSLENALED, new CheckBox(), ref y);
            ComboBox certType = NewCombo(CERT_TYPES);
            certType.SelectedIndex = Math.Max(0, Array.IndexOf(CERT_TYPES, ((string)Configs.Instance.GetData(Configs.CFG_CERTTYPE)).ToLower()));
            certType.SelectedIndexChanged += delegate { Configs.Instance.SetData(Configs.CFG_CERTTYPE, certType.Text); };
            AddRow(page, "Certificate store type", certType, ref y);
            TextBox store = new TextBox(), subject = new TextBox();
            Bind(page, "Certificate store", Configs.CFG_CERTSTORE, store, ref y);
            TextBox password = new TextBox();
            password.UseSystemPasswordChar = true;
            Bind(page, "Certificate password", Configs.CFG_CERTPASS, password, ref y);
            Bind(page, "Certificate subject", Configs.CFG_CERTSUBJ, subject, ref y);
            page.Controls.Add(NewButton("Select...", 410, y - 29, delegate { SelectCertificate(certType, store, password, subject); }));
            Bind(page, "Log enabled", Configs.CFG_LOGENABLED, new CheckBox(), ref y);
            Bind(page, "Log level", Configs.CFG_LOGLEVEL, NewCombo("Off", "Error", "Warning", "Info", "Verbose", "Debug"), ref y);
            Bind(page, "Log folder", Configs.CFG_LOGDIR, new TextBox(), ref y);
            Bind(page, "Log file per", Configs.CFG_LOGFORMAT, NewCombo("Day", "Week", "Month"), ref y);
            Bind(page, "Run as service", Configs.CFG_RUNASSERVICE, new CheckBox(), ref y);
            return page;
        }

        /// <summary>
        /// Opens the certificate picker on the certificate the four fields name (none while the store is empty); OK writes
        /// the chosen one back to them.
        /// </summary>
        private void SelectCertificate(ComboBox type, TextBox store, TextBox password, TextBox subject)
        {
            try
            {
                using (MyCertSelectorDlg dlg = new MyCertSelectorDlg(store.Text.Length == 0 ? null : new App.Networking.Certificate(Configs.Instance.ConvertCertTypeToInt(type.Text), store.Text, password.Text, subject.Text)))
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK || dlg.Cert == null) return;
                    type.Text = Configs.Instance.ConvertCertTypeToStr(dlg.Cert.GetStoreType());
                    store.Text = App.Networking.ByteUtil.GetString(dlg.Cert.GetPayload());
                    password.Text = dlg.Cert.GetPassword();
                    subject.Text = dlg.Cert.GetFriendlyName();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Bind(Control parent, string label, string dataName, Control control, ref int y)
        {
            AddRow(parent, label, control, ref y);
            m_Binder.AddBind(Configs.Instance, dataName, control);
        }

        private TabPage ListPage(string title, ListView list, EventHandler add, EventHandler edit, EventHandler remove, EventHandler import)
        {
            TabPage page = new TabPage(title);
            list.SetBounds(10, 10, 490, 370);
            list.DoubleClick += edit;
            page.Controls.Add(list);
            page.Controls.AddRange(new Control[] { NewButton("Add...", 510, 10, add), NewButton("Edit...", 510, 42, edit), NewButton("Remove", 510, 74, remove) });
            if (import != null) page.Controls.Add(NewButton("Import...", 510, 106, import));
            return page;
        }

        private TabPage ServicePage()
        {
            TabPage page = new TabPage("Service");
            m_ServiceState.SetBounds(10, 14, 470, 20);
            page.Controls.Add(m_ServiceState);
            page.Controls.Add(NewButton("Install", 10, 44, delegate { ServiceAction(MornitorService.Instance.Install); }));
            page.Controls.Add(NewButton("Uninstall", 130, 44, delegate { ServiceAction(MornitorService.Instance.Uninstall); }));
            page.Controls.Add(NewButton("Start", 250, 44, delegate { ServiceAction(MornitorService.Instance.Start); }));
            page.Controls.Add(NewButton("Stop", 370, 44, delegate { ServiceAction(MornitorService.Instance.Stop); }));
            page.Controls.Add(NewButton("Refresh", 490, 44, delegate { ServiceAction(null); }));
            return page;
        }
        #endregion

        #region Server, service, log
        private void ShowServerState()
        {
            QBConnectorServer server = QBConnectorServer.Instance;
            string[] states = { "stopped", "starting", "started", "stopping" };
            m_ServerState.Text = "Connector server: " + (server.State < 0 ? "unknown" : states[server.State]);
            m_StartStop.Text = server.CanStop ? "Stop server" : "Start server";
            m_StartStop.Enabled = server.CanStart || server.CanStop;
        }

        private void StartStopServer()
        {
            try
            {
                if (QBConnectorServer.Instance.CanStop) QBConnectorServer.Instance.Stop();
                else QBConnectorServer.Instance.Start();
                QBConnectorServer.Instance.CheckState();
            }
            catch (Exception ex)
            {
                Log.Exception("Failed to start or stop the connector server", ex);
                MessageBox.Show(this, ex.Message, TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ServiceAction(MethodInvoker action)
        {
            try
            {
                if (action != null) action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            string[] states = { "not installed", "starting", "started", "stopping", "stopped" };
            m_ServiceState.Text = "Service \"" + Configs.Instance.ServiceName + "\": " + states[MornitorService.Instance.GetState()];
        }

        private void Commander_OnLog(object sender, Commander.LogEventArgs e)
        {
            BeginInvoke((MethodInvoker)delegate { m_Log.AppendText(e.Message.TrimEnd() + Environment.NewLine); });
        }

        private void ActivateMainForm()
        {
            if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
            Show();
            Activate();
        }

        private void SaveConfigs()
        {
            Program.PromptRegPermission(this, false);
            try
            {
                Configs.Instance.Save();
                Commander.Instance.LoadConfigs(true);
                // The server reads the settings when it starts, so a running one starts again on the saved ones.
                if (QBConnectorServer.Instance.CanRestart) QBConnectorServer.Instance.Restart();
                Text = Text.TrimStart('*', ' ');
            }
            catch (Exception ex)
            {
                Log.Exception("Failed to save the settings", ex);
                MessageBox.Show(this, ex.Message, TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (Configs.Instance.IsChanged)
            {
                DialogResult dr = MessageBox.Show(this, "Save the changed settings?", TITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes) SaveConfigs();
                e.Cancel = dr == DialogResult.Cancel;
            }
            if (!e.Cancel) m_Timer.Stop();
            base.OnFormClosing(e);
        }
        #endregion

        #region Users and tunnels
        private void FillLists()
        {
            m_Users.Items.Clear();
            foreach (User u in Configs.Instance.Users)
                m_Users.Items.Add(new ListViewItem(new string[] { u.Name, u.CompanyFile, u.AppName, u.ConnMode, u.PermissionString }));
            m_Tunnels.Items.Clear();
            foreach (SSHReverseTunnelConfig t in Configs.Instance.SSHReverseTunnels)
                m_Tunnels.Items.Add(new ListViewItem(new string[] { t.TunnelName, t.SSHHost, t.SSHPort.ToString(), t.ListeningPort.ToString(), t.Enabled.ToString() }));
        }

        private static int Selected(ListView list)
        {
            return list.SelectedIndices.Count == 0 ? -1 : list.SelectedIndices[0];
        }

        /// <summary>
        /// A dialog with the given rows and OK/Cancel; true when OK was pressed.
        /// </summary>
        private bool ShowEditor(string title, string[] labels, Control[] controls)
        {
            using (Form dlg = new Form())
            {
                dlg.Text = title;
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.MaximizeBox = dlg.MinimizeBox = false;
                int y = 10;
                for (int i = 0; i < labels.Length; i++) AddRow(dlg, labels[i], controls[i], ref y);
                Button ok = NewButton("OK", 175, y + 6, null);
                ok.DialogResult = DialogResult.OK;
                Button cancel = NewButton("Cancel", 295, y + 6, null);
                cancel.DialogResult = DialogResult.Cancel;
                dlg.Controls.AddRange(new Control[] { ok, cancel });
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                dlg.ClientSize = new Size(430, y + 44);
                return dlg.ShowDialog(this) == DialogResult.OK;
            }
        }

        private static TextBox NewText(string text)
        {
            TextBox box = new TextBox();
            box.Text = text;
            return box;
        }

        /// <summary>
        /// Edits the user; a password typed in is stored as its SHA-256 hash, an empty one keeps
        /// the stored hash. A new user's name must be new.
        /// </summary>
        private bool EditUser(User u, bool isNew)
        {
            TextBox name = NewText(u.Name);
            name.Enabled = isNew;
            TextBox password = NewText("");
            password.UseSystemPasswordChar = true;
            TextBox companyFile = NewText(u.CompanyFile);
            TextBox appName = NewText(u.AppName);
            ComboBox connMode = NewCombo("dontcare", "single", "multi");
            connMode.SelectedItem = u.ConnMode;
            ComboBox permission = NewCombo("Full", "Read-only");
            permission.SelectedItem = u.PermissionString;
            ComboBox authMode = NewCombo("Basic", "Windows");
            authMode.SelectedItem = u.DisplayAuthMode;
            ComboBox software = NewCombo(Utils.QB_POS_VERSIONS);
            software.SelectedItem = u.DisplaySoftware;
            if (!ShowEditor(isNew ? "Add user" : "Edit user",
                    new string[] { "User name", "Password", "Company file", "Application name", "Connection mode", "Permission", "Authentication", "Software" },
                    new Control[] { name, password, companyFile, appName, connMode, permission, authMode, software }))
                return false;
            if (isNew && (name.Text.Trim().Length == 0 || Configs.Instance.FindUser(name.Text.Trim()) != null))
            {
                MessageBox.Show(this, "The user name is empty or already in use.", TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            u.Name = name.Text.Trim();
            if (password.Text.Length > 0) u.Password = Utils.GetSha256Hash(password.Text);
            u.CompanyFile = companyFile.Text;
            u.AppName = appName.Text;
            u.ConnMode = connMode.Text;
            u.PermissionString = permission.Text;
            u.DisplayAuthMode = authMode.Text;
            u.DisplaySoftware = software.Text;
            Configs.Instance.MarkChanged(true);
            return true;
        }

        private void AddUser(object sender, EventArgs e)
        {
            User u = new User(User.DEFAULT_NAME);
            if (EditUser(u, true)) Configs.Instance.Users.Add(u);
            FillLists();
        }

        private void EditUser(object sender, EventArgs e)
        {
            int i = Selected(m_Users);
            if (i >= 0 && EditUser(Configs.Instance.Users[i], false)) FillLists();
        }

        private void RemoveUser(object sender, EventArgs e)
        {
            int i = Selected(m_Users);
            if (i < 0) return;
            Configs.Instance.Users.RemoveAt(i);
            Configs.Instance.MarkChanged(true);
            FillLists();
        }

        private void ImportUsers(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "INI files (*.ini)|*.ini|All files (*.*)|*.*";
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                Configs.Instance.LoadUsersFromINI(dlg.FileName);
                Configs.Instance.MarkChanged(true);
                FillLists();
            }
        }

        /// <summary>
        /// Edits every setting of the tunnel in a property grid; a new tunnel's name must be new.
        /// </summary>
        private bool EditTunnel(SSHReverseTunnelConfig tunnel, bool isNew)
        {
            PropertyGrid grid = new PropertyGrid();
            grid.SelectedObject = tunnel;
            grid.ToolbarVisible = false;
            grid.Height = 330;
            if (!ShowEditor(isNew ? "Add SSH reverse tunnel" : "Edit SSH reverse tunnel", new string[] { "" }, new Control[] { grid }))
                return false;
            if (isNew && (tunnel.TunnelName.Length == 0 || Configs.Instance.FindTunnelIndex(tunnel.TunnelName) != -1))
            {
                MessageBox.Show(this, "The tunnel name is empty or already in use.", TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            Configs.Instance.MarkChanged(true);
            return true;
        }

        private void AddTunnel(object sender, EventArgs e)
        {
            SSHReverseTunnelConfig tunnel = new SSHReverseTunnelConfig();
            if (EditTunnel(tunnel, true)) Configs.Instance.SSHReverseTunnels.Add(tunnel);
            FillLists();
        }

        private void EditTunnel(object sender, EventArgs e)
        {
            int i = Selected(m_Tunnels);
            if (i >= 0 && EditTunnel(Configs.Instance.SSHReverseTunnels[i], false)) FillLists();
        }

        private void RemoveTunnel(object sender, EventArgs e)
        {
            int i = Selected(m_Tunnels);
            if (i < 0) return;
            Configs.Instance.SSHReverseTunnels.RemoveAt(i);
            Configs.Instance.MarkChanged(true);
            FillLists();
        }
        #endregion
    }
}
