/*
 * A dialog that lets the user pick a certificate or key from a named user or system store, a PFX
 * file, a PEM file, public key or certificate data, or SSH public key data. The form implements
 * LVo and passes itself to an LVy instance. Store names and certificates reach it only through the
 * LVo.BH and LVo.i callbacks, which fill scratch lists that LoadStoreNames and Load_Certs copy
 * into combo boxes and list views and then clear. The current choice is kept in sCert and exposed
 * through SelectedCertificate, whose setter can also restore an earlier choice by switching tab
 * and reloading that source. OK starts disabled, is disabled again on every tab change, and is
 * enabled when a row is selected or key data loads.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
namespace dro150Q
{
	/// <summary>
	/// Summary description for CertificateSelectorForm.
	/// </summary>
	internal class LVK : System.Windows.Forms.Form, LVo
	{
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOk;
		private System.Windows.Forms.Button bClear;
		private System.Windows.Forms.Button bCreateCert;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tpSystemStore;
		private System.Windows.Forms.TabPage tpUserStore;
		private System.Windows.Forms.TabPage tpPFXStore;
		private System.Windows.Forms.TabPage tpPEM;
		private System.Windows.Forms.TabPage tpPublicKey;
		private System.Windows.Forms.GroupBox gbSystemStore;
		private System.Windows.Forms.GroupBox gbSystemCerts;
		private System.Windows.Forms.ComboBox cbSystemStoreNames;
		private System.Windows.Forms.ListView lvSystemStore;
		private System.Windows.Forms.ColumnHeader chSystemIssTo;
		private System.Windows.Forms.ColumnHeader chSystemIssBy;
		private System.Windows.Forms.ColumnHeader chSystemExp;
		private System.Windows.Forms.GroupBox gbUserStore;
		private System.Windows.Forms.GroupBox gbUserCerts;
		private System.Windows.Forms.ListView lvUserStore;
		private System.Windows.Forms.ColumnHeader chUserIssTo;
		private System.Windows.Forms.ColumnHeader chUserIssBy;
		private System.Windows.Forms.ColumnHeader chUserExp;
		private System.Windows.Forms.GroupBox gbUserAccount;
		private System.Windows.Forms.Label lblCurUser;
		private System.Windows.Forms.Button bChangeUser;
		private System.Windows.Forms.ComboBox cbUserStoreNames;
		private System.Windows.Forms.GroupBox gbPfxCerts;
		private System.Windows.Forms.ListView lvPfxStore;
		private System.Windows.Forms.ColumnHeader chPfxIssTo;
		private System.Windows.Forms.ColumnHeader chPfxIssBy;
		private System.Windows.Forms.ColumnHeader chPfxExp;
		private System.Windows.Forms.GroupBox gbPfxFile;
		private System.Windows.Forms.Button bPfxBrowse;
		private System.Windows.Forms.TextBox tbPfxLoc;
		private System.Windows.Forms.TextBox tbPfxPasswd;
		private System.Windows.Forms.Button bPfxOpen;
		private System.Windows.Forms.Label lPfxLocation;
		private System.Windows.Forms.GroupBox gbPemStore;
		private System.Windows.Forms.TextBox tbPemKey;
		private System.Windows.Forms.GroupBox gbPemLocation;
		private System.Windows.Forms.TextBox tbPemLoc;
		private System.Windows.Forms.TextBox tbPemPasswd;
		private System.Windows.Forms.Button bPemOpen;
		private System.Windows.Forms.Button bPemBrowse;
		private System.Windows.Forms.Label lPemLocation;
		private System.Windows.Forms.TabPage tpSshPublicKey;
		private System.Windows.Forms.GroupBox gbSshPublicKey;
		private System.Windows.Forms.TextBox tbSshPublicKeyData;
		private System.Windows.Forms.GroupBox gbSshPublicKey2;
		private System.Windows.Forms.TextBox tbSshPublicKeyLoc;
		private System.Windows.Forms.Button bSshPublicKeyOpen;
		private System.Windows.Forms.Button bSshPublicKeyBrowse;
		/// <summary>
		/// One dialog is shared by every Browse button; BrowseFile replaces its filter on each use.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFileDlg;
		private System.Windows.Forms.TextBox tbPubKey;
		private System.Windows.Forms.GroupBox gbPublicKey;
		private System.Windows.Forms.TextBox tbPublicKeyData;
		private System.Windows.Forms.GroupBox gbPubKey;
		private System.Windows.Forms.Button bPublicKeyOpen;
		private System.Windows.Forms.Button bPublicKeyBrowse;
		private System.Windows.Forms.Label lPfxPasswd;
		private System.Windows.Forms.Label lPemPasswd;
		
		/// <summary>
		/// Expects text such as "05-Mar-2030 14:00:00" and returns only the date part in the
		/// current culture's short format; ParseExact throws FormatException for any other layout.
		/// </summary>
		static string FormatDate(string date)
		{
			string newDate = System.DateTime.ParseExact(date, "dd-MMM-yyyy HH:mm:ss", LVK.formatProvider).ToShortDateString();
			return (newDate);
		}

		/// <summary>
		/// Passes 1, which keeps all six tabs and opens on the user store.
		/// </summary>
		public LVK():this(1)
		{}

		/// <summary>
		/// Invariant culture, so abbreviations such as "Mar" parse whatever the user's culture is.
		/// </summary>
		static System.IFormatProvider formatProvider = System.Globalization.CultureInfo.InvariantCulture;
		/// <summary>
		/// The current selection; null when nothing is chosen. Set by row clicks, selectStoreMatch
		/// and the Load* key methods.
		/// </summary>
		private LQB sCert = null;
		private LVy certStoreAccess = null;
		private LVp winApi = null;
		/// <summary>
		/// Filled only by LVo.i; Load_Certs clears it before and after reading it, so it holds
		/// nothing between loads.
		/// </summary>
		private System.Collections.ArrayList certificates = new System.Collections.ArrayList();
		/// <summary>
		/// Filled only by LVo.BH; LoadStoreNames clears it on both sides of its use.
		/// </summary>
		private System.Collections.ArrayList storeNames = new System.Collections.ArrayList();
		private bool isPrivateKeyOnly = false;
		/// <summary>
		/// flags 1 selects public key mode; any other value means private-key-only mode, and 3 also
		/// drops every tab except the system store. For example, flags 3 leaves one tab, while
		/// flags 2 leaves system, user, PFX and PEM.
		/// </summary>
		public LVK(int flags)
		{
			this.isPrivateKeyOnly = (flags == 1) ? false : true;
			this.InitializeComponent();
			// The form is both arguments because it implements LVo and receives the callbacks.
			certStoreAccess = new LVy(this, this);
			winApi = new LVp();

			if (isPrivateKeyOnly)
			{
				this.Name = "PrivateKeySelectorForm";
				this.Text = "Select a Private Key";

				tabControl1.TabPages.Remove(this.tpPublicKey);
				tabControl1.TabPages.Remove(tpSshPublicKey);

				if (flags == 3)
				{
					tabControl1.TabPages.Remove(tpPEM);
					tabControl1.TabPages.Remove(tpPFXStore);
					tabControl1.TabPages.Remove(tpUserStore);
				}
				tabControl1.SelectedTab = this.tpSystemStore;
			}
			else
			{
				tabControl1.SelectedTab = tpUserStore;
			}
			// Called directly because the system store tab is already index 0 in private-key mode,
			// so selecting it raises no SelectedIndexChanged, and the store names would otherwise
			// never load.
			TabControl1_SelectedIndexChanged(null, null);
		}

		private void InitializeComponent()
		{
			this.bCancel = new System.Windows.Forms.Button();
			this.bOk = new System.Windows.Forms.Button();
			this.bClear = new System.Windows.Forms.Button();
			this.bCreateCert = new System.Windows.Forms.Button();
			this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpUserStore = new System.Windows.Forms.TabPage();
			this.gbUserAccount = new System.Windows.Forms.GroupBox();
			this.lblCurUser = new System.Windows.Forms.Label();
			this.bChangeUser = new System.Windows.Forms.Button();
			this.gbUserCerts = new System.Windows.Forms.GroupBox();
			this.lvUserStore = new System.Windows.Forms.ListView();
			this.chUserIssTo = new System.Windows.Forms.ColumnHeader();
			this.chUserIssBy = new System.Windows.Forms.ColumnHeader();
			this.chUserExp = new System.Windows.Forms.ColumnHeader();
			this.gbUserStore = new System.Windows.Forms.GroupBox();
			this.cbUserStoreNames = new System.Windows.Forms.ComboBox();
			this.tpSystemStore = new System.Windows.Forms.TabPage();
			this.gbSystemCerts = new System.Windows.Forms.GroupBox();
			this.lvSystemStore = new System.Windows.Forms.ListView();
			this.chSystemIssTo = new System.Windows.Forms.ColumnHeader();
			this.chSystemIssBy = new System.Windows.Forms.ColumnHeader();
			this.chSystemExp = new System.Windows.Forms.ColumnHeader();
			this.gbSystemStore = new System.Windows.Forms.GroupBox();
			this.cbSystemStoreNames = new System.Windows.Forms.ComboBox();
			this.tpPFXStore = new System.Windows.Forms.TabPage();
			this.gbPfxCerts = new System.Windows.Forms.GroupBox();
			this.lvPfxStore = new System.Windows.Forms.ListView();
			this.chPfxIssTo = new System.Windows.Forms.ColumnHeader();
			this.chPfxIssBy = new System.Windows.Forms.ColumnHeader();
			this.chPfxExp = new System.Windows.Forms.ColumnHeader();
			this.gbPfxFile = new System.Windows.Forms.GroupBox();
			this.lPfxPasswd = new System.Windows.Forms.Label();
			this.tbPfxLoc = new System.Windows.Forms.TextBox();
			this.tbPfxPasswd = new System.Windows.Forms.TextBox();
			this.bPfxBrowse = new System.Windows.Forms.Button();
			this.lPfxLocation = new System.Windows.Forms.Label();
			this.bPfxOpen = new System.Windows.Forms.Button();
			this.tpPEM = new System.Windows.Forms.TabPage();
			this.gbPemLocation = new System.Windows.Forms.GroupBox();
			this.lPemPasswd = new System.Windows.Forms.Label();
			this.tbPemPasswd = new System.Windows.Forms.TextBox();
			this.lPemLocation = new System.Windows.Forms.Label();
			this.bPemOpen = new System.Windows.Forms.Button();
			this.tbPemLoc = new System.Windows.Forms.TextBox();
			this.bPemBrowse = new System.Windows.Forms.Button();
			this.gbPemStore = new System.Windows.Forms.GroupBox();
			this.tbPemKey = new System.Windows.Forms.TextBox();
			this.tpPublicKey = new System.Windows.Forms.TabPage();
			this.gbPublicKey = new System.Windows.Forms.GroupBox();
			this.tbPublicKeyData = new System.Windows.Forms.TextBox();
			this.gbPubKey = new System.Windows.Forms.GroupBox();
			this.tbPubKey = new System.Windows.Forms.TextBox();
			this.bPublicKeyOpen = new System.Windows.Forms.Button();
			this.bPublicKeyBrowse = new System.Windows.Forms.Button();
			this.tpSshPublicKey = new System.Windows.Forms.TabPage();
			this.gbSshPublicKey = new System.Windows.Forms.GroupBox();
			this.tbSshPublicKeyData = new System.Windows.Forms.TextBox();
			this.gbSshPublicKey2 = new System.Windows.Forms.GroupBox();
			this.tbSshPublicKeyLoc = new System.Windows.Forms.TextBox();
			this.bSshPublicKeyOpen = new System.Windows.Forms.Button();
			this.bSshPublicKeyBrowse = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tpUserStore.SuspendLayout();
			this.gbUserAccount.SuspendLayout();
			this.gbUserCerts.SuspendLayout();
			this.gbUserStore.SuspendLayout();
			this.tpSystemStore.SuspendLayout();
			this.gbSystemCerts.SuspendLayout();
			this.gbSystemStore.SuspendLayout();
			this.tpPFXStore.SuspendLayout();
			this.gbPfxCerts.SuspendLayout();
			this.gbPfxFile.SuspendLayout();
			this.tpPEM.SuspendLayout();
			this.gbPemLocation.SuspendLayout();
			this.gbPemStore.SuspendLayout();
			this.tpPublicKey.SuspendLayout();
			this.gbPublicKey.SuspendLayout();
			this.gbPubKey.SuspendLayout();
			this.tpSshPublicKey.SuspendLayout();
			this.gbSshPublicKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(525, 334);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 6;
			this.bCancel.Text = "Cancel";
			// 
			// bOk
			// 
			this.bOk.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOk.Location = new System.Drawing.Point(444, 334);
			this.bOk.Name = "bOk";
			this.bOk.Size = new System.Drawing.Size(75, 23);
			this.bOk.TabIndex = 5;
			this.bOk.Text = "OK";
			this.bOk.Enabled = false;
			// 
			// bClear
			// 
			this.bClear.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.bClear.Location = new System.Drawing.Point(12, 334);
			this.bClear.Name = "bClear";
			this.bClear.Size = new System.Drawing.Size(75, 23);
			this.bClear.TabIndex = 6;
			this.bClear.Text = "Clear";
			this.bClear.Click += new System.EventHandler(this.bClear_Click);
			this.bClear.Enabled = false;
			// 
			// bCreateCert
			// 
			this.bCreateCert.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.bCreateCert.Location = new System.Drawing.Point(93, 334);
			this.bCreateCert.Name = "bCreateCert";
			this.bCreateCert.Size = new System.Drawing.Size(125, 23);
			this.bCreateCert.TabIndex = 6;
			this.bCreateCert.Text = "Create New Certificate";
			this.bCreateCert.Click += new System.EventHandler(this.bCreateCert_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tpSystemStore);
			this.tabControl1.Controls.Add(this.tpUserStore);
			this.tabControl1.Controls.Add(this.tpPFXStore);
			this.tabControl1.Controls.Add(this.tpPEM);
			this.tabControl1.Controls.Add(this.tpPublicKey);
			this.tabControl1.Controls.Add(this.tpSshPublicKey);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(588, 316);
			this.tabControl1.TabIndex = 7;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.TabControl1_SelectedIndexChanged);
			// 
			// tpUserStore
			// 
			this.tpUserStore.Controls.Add(this.gbUserAccount);
			this.tpUserStore.Controls.Add(this.gbUserCerts);
			this.tpUserStore.Controls.Add(this.gbUserStore);
			this.tpUserStore.Location = new System.Drawing.Point(4, 22);
			this.tpUserStore.Name = "tpUserStore";
			this.tpUserStore.Size = new System.Drawing.Size(580, 290);
			this.tpUserStore.TabIndex = 1;
			this.tpUserStore.Text = "User Store";
			// 
			// gbUserAccount
			// 
			this.gbUserAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gbUserAccount.Controls.Add(this.lblCurUser);
			this.gbUserAccount.Controls.Add(this.bChangeUser);
			this.gbUserAccount.Location = new System.Drawing.Point(329, 3);
			this.gbUserAccount.Name = "gbUserAccount";
			this.gbUserAccount.Size = new System.Drawing.Size(248, 46);
			this.gbUserAccount.TabIndex = 1;
			this.gbUserAccount.TabStop = false;
			this.gbUserAccount.Text = "User Account";
			// 
			// lblCurUser
			// 
			this.lblCurUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCurUser.Location = new System.Drawing.Point(6, 22);
			this.lblCurUser.Name = "lblCurUser";
			this.lblCurUser.Size = new System.Drawing.Size(155, 18);
			this.lblCurUser.TabIndex = 0;
			this.lblCurUser.Text = "Current User";
			// 
			// bChangeUser
			// 
			this.bChangeUser.Location = new System.Drawing.Point(167, 17);
			this.bChangeUser.Name = "bChangeUser";
			this.bChangeUser.Size = new System.Drawing.Size(75, 23);
			this.bChangeUser.TabIndex = 1;
			this.bChangeUser.Text = "Change...";
			this.bChangeUser.Click += new System.EventHandler(this.bChangeUser_Click);
			// 
			// gbUserCerts
			// 
			this.gbUserCerts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbUserCerts.Controls.Add(this.lvUserStore);
			this.gbUserCerts.Location = new System.Drawing.Point(3, 55);
			this.gbUserCerts.Name = "gbUserCerts";
			this.gbUserCerts.Size = new System.Drawing.Size(574, 232);
			this.gbUserCerts.TabIndex = 2;
			this.gbUserCerts.TabStop = false;
			this.gbUserCerts.Text = "Certificates";
			// 
			// lvUserStore
			// 
			this.lvUserStore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvUserStore.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.chUserIssTo,
																						  this.chUserIssBy,
																						  this.chUserExp});
			this.lvUserStore.Location = new System.Drawing.Point(6, 19);
			this.lvUserStore.Name = "lvUserStore";
			this.lvUserStore.MultiSelect = false;
			this.lvUserStore.HideSelection = false;
			this.lvUserStore.FullRowSelect = true;
			this.lvUserStore.Size = new System.Drawing.Size(562, 207);
			this.lvUserStore.TabIndex = 0;
			this.lvUserStore.View = System.Windows.Forms.View.Details;
			this.lvUserStore.Click += new System.EventHandler(this.lvStore_Selected);
			// 
			// chUserIssTo
			// 
			this.chUserIssTo.Text = "Issued To";
			this.chUserIssTo.Width = 204;
			// 
			// chUserIssBy
			// 
			this.chUserIssBy.Text = "Issued By";
			this.chUserIssBy.Width = 204;
			// 
			// chUserExp
			// 
			this.chUserExp.Text = "Expiration Date";
			this.chUserExp.Width = 150;
			// 
			// gbUserStore
			// 
			this.gbUserStore.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbUserStore.Controls.Add(this.cbUserStoreNames);
			this.gbUserStore.Location = new System.Drawing.Point(3, 3);
			this.gbUserStore.Name = "gbUserStore";
			this.gbUserStore.Size = new System.Drawing.Size(320, 46);
			this.gbUserStore.TabIndex = 0;
			this.gbUserStore.TabStop = false;
			this.gbUserStore.Text = "Store";
			// 
			// cbUserStoreNames
			// 
			this.cbUserStoreNames.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbUserStoreNames.Location = new System.Drawing.Point(6, 19);
			this.cbUserStoreNames.Name = "cbUserStoreNames";
			this.cbUserStoreNames.Size = new System.Drawing.Size(308, 21);
			this.cbUserStoreNames.TabIndex = 0;
			this.cbUserStoreNames.SelectedIndexChanged += new System.EventHandler(this.cbUserStoreNames_SelectedIndexChanged);
			// 
			// tpSystemStore
			// 
			this.tpSystemStore.Controls.Add(this.gbSystemCerts);
			this.tpSystemStore.Controls.Add(this.gbSystemStore);
			this.tpSystemStore.Location = new System.Drawing.Point(4, 22);
			this.tpSystemStore.Name = "tpSystemStore";
			this.tpSystemStore.Size = new System.Drawing.Size(580, 290);
			this.tpSystemStore.TabIndex = 0;
			this.tpSystemStore.Text = "System Store";
			// 
			// gbSystemCerts
			// 
			this.gbSystemCerts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSystemCerts.Controls.Add(this.lvSystemStore);
			this.gbSystemCerts.Location = new System.Drawing.Point(3, 55);
			this.gbSystemCerts.Name = "gbSystemCerts";
			this.gbSystemCerts.Size = new System.Drawing.Size(574, 232);
			this.gbSystemCerts.TabIndex = 1;
			this.gbSystemCerts.TabStop = false;
			this.gbSystemCerts.Text = "Certificates";
			// 
			// lvSystemStore
			// 
			this.lvSystemStore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvSystemStore.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.chSystemIssTo,
																							 this.chSystemIssBy,
																							 this.chSystemExp});
			this.lvSystemStore.Location = new System.Drawing.Point(6, 19);
			this.lvSystemStore.Name = "lvSystemStore";
			this.lvSystemStore.AllowColumnReorder = true;
			this.lvSystemStore.MultiSelect = false;
			this.lvSystemStore.HideSelection = false;
			this.lvSystemStore.FullRowSelect = true;
			this.lvSystemStore.Size = new System.Drawing.Size(562, 207);
			this.lvSystemStore.TabIndex = 0;
			this.lvSystemStore.View = System.Windows.Forms.View.Details;
			this.lvSystemStore.Click += new System.EventHandler(this.lvStore_Selected);
			// 
			// chSystemIssTo
			// 
			this.chSystemIssTo.Text = "Issued To";
			this.chSystemIssTo.Width = 204;
			// 
			// chSystemIssBy
			// 
			this.chSystemIssBy.Text = "Issued By";
			this.chSystemIssBy.Width = 204;
			// 
			// chSystemExp
			// 
			this.chSystemExp.Text = "Expiration Date";
			this.chSystemExp.Width = 150;
			// 
			// gbSystemStore
			// 
			this.gbSystemStore.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSystemStore.Controls.Add(this.cbSystemStoreNames);
			this.gbSystemStore.Location = new System.Drawing.Point(3, 3);
			this.gbSystemStore.Name = "gbSystemStore";
			this.gbSystemStore.Size = new System.Drawing.Size(574, 46);
			this.gbSystemStore.TabIndex = 0;
			this.gbSystemStore.TabStop = false;
			this.gbSystemStore.Text = "Store";
			// 
			// cbSystemStoreNames
			// 
			this.cbSystemStoreNames.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbSystemStoreNames.Location = new System.Drawing.Point(6, 19);
			this.cbSystemStoreNames.Name = "cbSystemStoreNames";
			this.cbSystemStoreNames.Size = new System.Drawing.Size(562, 21);
			this.cbSystemStoreNames.TabIndex = 0;
			this.cbSystemStoreNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSystemStoreNames.SelectedIndexChanged += new System.EventHandler(this.cbSystemStoreNames_SelectedIndexChanged);
			// 
			// tpPFXStore
			// 
			this.tpPFXStore.Controls.Add(this.gbPfxCerts);
			this.tpPFXStore.Controls.Add(this.gbPfxFile);
			this.tpPFXStore.Location = new System.Drawing.Point(4, 22);
			this.tpPFXStore.Name = "tpPFXStore";
			this.tpPFXStore.Size = new System.Drawing.Size(580, 290);
			this.tpPFXStore.TabIndex = 2;
			this.tpPFXStore.Text = "PFX Store";
			// 
			// gbPfxCerts
			// 
			this.gbPfxCerts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPfxCerts.Controls.Add(this.lvPfxStore);
			this.gbPfxCerts.Location = new System.Drawing.Point(3, 83);
			this.gbPfxCerts.Name = "gbPfxCerts";
			this.gbPfxCerts.Size = new System.Drawing.Size(574, 204);
			this.gbPfxCerts.TabIndex = 1;
			this.gbPfxCerts.TabStop = false;
			this.gbPfxCerts.Text = "Certificates";
			// 
			// lvPfxStore
			// 
			this.lvPfxStore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvPfxStore.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.chPfxIssTo,
																						 this.chPfxIssBy,
																						 this.chPfxExp});
			this.lvPfxStore.Location = new System.Drawing.Point(6, 19);
			this.lvPfxStore.Name = "lvPfxStore";
			this.lvPfxStore.MultiSelect = false;
			this.lvPfxStore.HideSelection = false;
			this.lvPfxStore.FullRowSelect = true;
			this.lvPfxStore.Size = new System.Drawing.Size(562, 179);
			this.lvPfxStore.TabIndex = 0;
			this.lvPfxStore.View = System.Windows.Forms.View.Details;
			this.lvPfxStore.Click += new System.EventHandler(this.lvStore_Selected);
			// 
			// chPfxIssTo
			// 
			this.chPfxIssTo.Text = "Issued To";
			this.chPfxIssTo.Width = 204;
			// 
			// chPfxIssBy
			// 
			this.chPfxIssBy.Text = "Issued By";
			this.chPfxIssBy.Width = 204;
			// 
			// chPfxExp
			// 
			this.chPfxExp.Text = "Expiration Date";
			this.chPfxExp.Width = 150;
			// 
			// gbPfxFile
			// 
			this.gbPfxFile.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPfxFile.Controls.Add(this.lPfxPasswd);
			this.gbPfxFile.Controls.Add(this.tbPfxLoc);
			this.gbPfxFile.Controls.Add(this.tbPfxPasswd);
			this.gbPfxFile.Controls.Add(this.bPfxBrowse);
			this.gbPfxFile.Controls.Add(this.lPfxLocation);
			this.gbPfxFile.Controls.Add(this.bPfxOpen);
			this.gbPfxFile.Location = new System.Drawing.Point(3, 3);
			this.gbPfxFile.Name = "gbPfxFile";
			this.gbPfxFile.Size = new System.Drawing.Size(574, 74);
			this.gbPfxFile.TabIndex = 0;
			this.gbPfxFile.TabStop = false;
			this.gbPfxFile.Text = "PFX File";
			// 
			// lPfxPasswd
			// 
			this.lPfxPasswd.Location = new System.Drawing.Point(6, 50);
			this.lPfxPasswd.Name = "lPfxPasswd";
			this.lPfxPasswd.Size = new System.Drawing.Size(120, 13);
			this.lPfxPasswd.TabIndex = 3;
			this.lPfxPasswd.Text = "Password (Optional):";
			// 
			// tbPfxLoc
			// 
			this.tbPfxLoc.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbPfxLoc.Location = new System.Drawing.Point(132, 18);
			this.tbPfxLoc.Name = "tbPfxLoc";
			this.tbPfxLoc.Size = new System.Drawing.Size(355, 20);
			this.tbPfxLoc.TabIndex = 1;
			// 
			// tbPfxPasswd
			// 
			this.tbPfxPasswd.Location = new System.Drawing.Point(132, 47);
			this.tbPfxPasswd.Name = "tbPfxPasswd";
			this.tbPfxPasswd.PasswordChar = '*';
			this.tbPfxPasswd.Size = new System.Drawing.Size(200, 20);
			this.tbPfxPasswd.TabIndex = 4;
			// 
			// bPfxBrowse
			// 
			this.bPfxBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bPfxBrowse.Location = new System.Drawing.Point(493, 16);
			this.bPfxBrowse.Name = "bPfxBrowse";
			this.bPfxBrowse.Size = new System.Drawing.Size(75, 23);
			this.bPfxBrowse.TabIndex = 2;
			this.bPfxBrowse.Text = "Browse...";
			this.bPfxBrowse.Click += new System.EventHandler(this.bBrowse_Click);
			// 
			// lPfxLocation
			// 
			this.lPfxLocation.Location = new System.Drawing.Point(6, 21);
			this.lPfxLocation.Name = "lPfxLocation";
			this.lPfxLocation.Size = new System.Drawing.Size(120, 13);
			this.lPfxLocation.TabIndex = 0;
			this.lPfxLocation.Text = "PFX File Location:";
			// 
			// bPfxOpen
			// 
			this.bPfxOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bPfxOpen.Location = new System.Drawing.Point(493, 45);
			this.bPfxOpen.Name = "bPfxOpen";
			this.bPfxOpen.Size = new System.Drawing.Size(75, 23);
			this.bPfxOpen.TabIndex = 5;
			this.bPfxOpen.Text = "Open";
			this.bPfxOpen.Click += new System.EventHandler(this.bOpen_Click);
			// 
			// tpPEM
			// 
			this.tpPEM.Controls.Add(this.gbPemLocation);
			this.tpPEM.Controls.Add(this.gbPemStore);
			this.tpPEM.Location = new System.Drawing.Point(4, 22);
			this.tpPEM.Name = "tpPEM";
			this.tpPEM.Size = new System.Drawing.Size(580, 290);
			this.tpPEM.TabIndex = 3;
			this.tpPEM.Text = "PEM";
			// 
			// gbPemLocation
			// 
			this.gbPemLocation.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPemLocation.Controls.Add(this.lPemPasswd);
			this.gbPemLocation.Controls.Add(this.tbPemPasswd);
			this.gbPemLocation.Controls.Add(this.lPemLocation);
			this.gbPemLocation.Controls.Add(this.bPemOpen);
			this.gbPemLocation.Controls.Add(this.tbPemLoc);
			this.gbPemLocation.Controls.Add(this.bPemBrowse);
			this.gbPemLocation.Location = new System.Drawing.Point(3, 3);
			this.gbPemLocation.Name = "gbPemLocation";
			this.gbPemLocation.Size = new System.Drawing.Size(574, 74);
			this.gbPemLocation.TabIndex = 0;
			this.gbPemLocation.TabStop = false;
			this.gbPemLocation.Text = "PEM File";
			// 
			// lPemPasswd
			// 
			this.lPemPasswd.Location = new System.Drawing.Point(6, 50);
			this.lPemPasswd.Name = "lPemPasswd";
			this.lPemPasswd.Size = new System.Drawing.Size(120, 13);
			this.lPemPasswd.TabIndex = 3;
			this.lPemPasswd.Text = "Password (Optional):";
			// 
			// tbPemPasswd
			// 
			this.tbPemPasswd.Location = new System.Drawing.Point(132, 47);
			this.tbPemPasswd.Name = "tbPemPasswd";
			this.tbPemPasswd.PasswordChar = '*';
			this.tbPemPasswd.Size = new System.Drawing.Size(200, 20);
			this.tbPemPasswd.TabIndex = 4;
			// 
			// lPemLocation
			// 
			this.lPemLocation.Location = new System.Drawing.Point(6, 21);
			this.lPemLocation.Name = "lPemLocation";
			this.lPemLocation.Size = new System.Drawing.Size(120, 13);
			this.lPemLocation.TabIndex = 0;
			this.lPemLocation.Text = "PEM File Location:";
			// 
			// bPemOpen
			// 
			this.bPemOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bPemOpen.Location = new System.Drawing.Point(493, 45);
			this.bPemOpen.Name = "bPEMOpen";
			this.bPemOpen.Size = new System.Drawing.Size(75, 23);
			this.bPemOpen.TabIndex = 5;
			this.bPemOpen.Text = "Open";
			this.bPemOpen.Click += new System.EventHandler(this.bOpen_Click);
			// 
			// tbPemLoc
			// 
			this.tbPemLoc.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbPemLoc.Location = new System.Drawing.Point(132, 18);
			this.tbPemLoc.Name = "tbPemLoc";
			this.tbPemLoc.Size = new System.Drawing.Size(355, 20);
			this.tbPemLoc.TabIndex = 1;
			// 
			// bPemBrowse
			// 
			this.bPemBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bPemBrowse.Location = new System.Drawing.Point(493, 16);
			this.bPemBrowse.Name = "bPEMBrowse";
			this.bPemBrowse.Size = new System.Drawing.Size(75, 23);
			this.bPemBrowse.TabIndex = 2;
			this.bPemBrowse.Text = "Browse...";
			this.bPemBrowse.Click += new System.EventHandler(this.bBrowse_Click);
			// 
			// gbPemStore
			// 
			this.gbPemStore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPemStore.Controls.Add(this.tbPemKey);
			this.gbPemStore.Location = new System.Drawing.Point(3, 83);
			this.gbPemStore.Name = "gbPemStore";
			this.gbPemStore.Size = new System.Drawing.Size(574, 204);
			this.gbPemStore.TabIndex = 1;
			this.gbPemStore.TabStop = false;
			this.gbPemStore.Text = "PEM-Encoded Key";
			// 
			// tbPemKey
			// 
			this.tbPemKey.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbPemKey.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.tbPemKey.Location = new System.Drawing.Point(6, 19);
			this.tbPemKey.Multiline = true;
			this.tbPemKey.Name = "tbPemKey";
			this.tbPemKey.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbPemKey.Size = new System.Drawing.Size(562, 179);
			this.tbPemKey.TabIndex = 0;
			// 
			// tpPublicKey
			// 
			this.tpPublicKey.Controls.Add(this.gbPublicKey);
			this.tpPublicKey.Controls.Add(this.gbPubKey);
			this.tpPublicKey.Location = new System.Drawing.Point(4, 22);
			this.tpPublicKey.Name = "tpPublicKey";
			this.tpPublicKey.Size = new System.Drawing.Size(580, 290);
			this.tpPublicKey.TabIndex = 4;
			this.tpPublicKey.Text = "Public Key / Certificate";
			// 
			// gbPublicKey
			// 
			this.gbPublicKey.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPublicKey.Controls.Add(this.tbPublicKeyData);
			this.gbPublicKey.Location = new System.Drawing.Point(3, 55);
			this.gbPublicKey.Name = "gbPublicKey";
			this.gbPublicKey.Size = new System.Drawing.Size(574, 232);
			this.gbPublicKey.TabIndex = 1;
			this.gbPublicKey.TabStop = false;
			this.gbPublicKey.Text = "Public Key Data";
			// 
			// tbPublicKeyData
			// 
			this.tbPublicKeyData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbPublicKeyData.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbPublicKeyData.Location = new System.Drawing.Point(6, 19);
			this.tbPublicKeyData.Multiline = true;
			this.tbPublicKeyData.Name = "tbPublicKeyData";
			this.tbPublicKeyData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbPublicKeyData.Size = new System.Drawing.Size(562, 207);
			this.tbPublicKeyData.TabIndex = 0;
			this.tbPublicKeyData.ModifiedChanged += new System.EventHandler(this.tbPublicKeyData_ModifiedChanged);
			// 
			// gbPubKey
			// 
			this.gbPubKey.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPubKey.Controls.Add(this.bPublicKeyOpen);
			this.gbPubKey.Controls.Add(this.tbPubKey);
			this.gbPubKey.Controls.Add(this.bPublicKeyBrowse);
			this.gbPubKey.Location = new System.Drawing.Point(3, 3);
			this.gbPubKey.Name = "gbPubKey";
			this.gbPubKey.Size = new System.Drawing.Size(574, 46);
			this.gbPubKey.TabIndex = 0;
			this.gbPubKey.TabStop = false;
			this.gbPubKey.Text = "Public Key";
			// 
			// tbPubKey
			// 
			this.tbPubKey.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbPubKey.Location = new System.Drawing.Point(6, 19);
			this.tbPubKey.Name = "tbPubKey";
			this.tbPubKey.Size = new System.Drawing.Size(400, 20);
			this.tbPubKey.TabIndex = 0;
			// 
			// bPublicKeyOpen
			// 
			this.bPublicKeyOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bPublicKeyOpen.Location = new System.Drawing.Point(493, 17);
			this.bPublicKeyOpen.Name = "bPublicKeyOpen";
			this.bPublicKeyOpen.Size = new System.Drawing.Size(75, 23);
			this.bPublicKeyOpen.TabIndex = 2;
			this.bPublicKeyOpen.Text = "Open";
			this.bPublicKeyOpen.Click += new System.EventHandler(this.bOpen_Click);
			// 
			// bPublicKeyBrowse
			// 
			this.bPublicKeyBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bPublicKeyBrowse.Location = new System.Drawing.Point(412, 17);
			this.bPublicKeyBrowse.Name = "bPublicKeyBrowse";
			this.bPublicKeyBrowse.Size = new System.Drawing.Size(75, 23);
			this.bPublicKeyBrowse.TabIndex = 1;
			this.bPublicKeyBrowse.Text = "Browse...";
			this.bPublicKeyBrowse.Click += new System.EventHandler(this.bBrowse_Click);
			// 
			// tpSshPublicKey
			// 
			this.tpSshPublicKey.Controls.Add(this.gbSshPublicKey2);
			this.tpSshPublicKey.Controls.Add(this.gbSshPublicKey);
			this.tpSshPublicKey.Location = new System.Drawing.Point(4, 22);
			this.tpSshPublicKey.Name = "tpSshPublicKey";
			this.tpSshPublicKey.Size = new System.Drawing.Size(580, 290);
			this.tpSshPublicKey.TabIndex = 5;
			this.tpSshPublicKey.Text = "SSH Public Key";
			// 
			// gbSshPublicKey
			// 
			this.gbSshPublicKey.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSshPublicKey.Controls.Add(this.tbSshPublicKeyData);
			this.gbSshPublicKey.Location = new System.Drawing.Point(3, 55);
			this.gbSshPublicKey.Name = "gbSshPublicKey";
			this.gbSshPublicKey.Size = new System.Drawing.Size(574, 232);
			this.gbSshPublicKey.TabIndex = 1;
			this.gbSshPublicKey.TabStop = false;
			this.gbSshPublicKey.Text = "SSH Public Key Data";
			// 
			// tbSshPublicKeyData
			// 
			this.tbSshPublicKeyData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbSshPublicKeyData.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbSshPublicKeyData.Location = new System.Drawing.Point(6, 19);
			this.tbSshPublicKeyData.Multiline = true;
			this.tbSshPublicKeyData.Name = "tbSshPublicKeyData";
			this.tbSshPublicKeyData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbSshPublicKeyData.Size = new System.Drawing.Size(562, 207);
			this.tbSshPublicKeyData.TabIndex = 0;
			this.tbSshPublicKeyData.ModifiedChanged += new System.EventHandler(this.tbSshPublicKeyData_ModifiedChanged);
			// 
			// gbSshPublicKey2
			// 
			this.gbSshPublicKey2.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSshPublicKey2.Controls.Add(this.bSshPublicKeyOpen);
			this.gbSshPublicKey2.Controls.Add(this.tbSshPublicKeyLoc);
			this.gbSshPublicKey2.Controls.Add(this.bSshPublicKeyBrowse);
			this.gbSshPublicKey2.Location = new System.Drawing.Point(3, 3);
			this.gbSshPublicKey2.Name = "gbSshPublicKey2";
			this.gbSshPublicKey2.Size = new System.Drawing.Size(574, 46);
			this.gbSshPublicKey2.TabIndex = 0;
			this.gbSshPublicKey2.TabStop = false;
			this.gbSshPublicKey2.Text = "SSH Public Key";
			// 
			// tbSshPublicKeyLoc
			// 
			this.tbSshPublicKeyLoc.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbSshPublicKeyLoc.Location = new System.Drawing.Point(6, 19);
			this.tbSshPublicKeyLoc.Name = "tbSshPublicKeyLoc";
			this.tbSshPublicKeyLoc.Size = new System.Drawing.Size(400, 20);
			this.tbSshPublicKeyLoc.TabIndex = 0;
			// 
			// bSshPublicKeyOpen
			// 
			this.bSshPublicKeyOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bSshPublicKeyOpen.Location = new System.Drawing.Point(493, 17);
			this.bSshPublicKeyOpen.Name = "bSshPublicKeyOpen";
			this.bSshPublicKeyOpen.Size = new System.Drawing.Size(75, 23);
			this.bSshPublicKeyOpen.TabIndex = 2;
			this.bSshPublicKeyOpen.Text = "Open";
			this.bSshPublicKeyOpen.Click += new System.EventHandler(this.bOpen_Click);
			// 
			// bSshPublicKeyBrowse
			// 
			this.bSshPublicKeyBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bSshPublicKeyBrowse.Location = new System.Drawing.Point(412, 17);
			this.bSshPublicKeyBrowse.Name = "bSshPublicKeyBrowse";
			this.bSshPublicKeyBrowse.Size = new System.Drawing.Size(75, 23);
			this.bSshPublicKeyBrowse.TabIndex = 1;
			this.bSshPublicKeyBrowse.Text = "Browse...";
			this.bSshPublicKeyBrowse.Click += new System.EventHandler(this.bBrowse_Click);
			// 
			// CertificateSelectorForm
			// 
			this.AcceptButton = this.bOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(612, 369);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.bOk);
			this.Controls.Add(this.bCreateCert);
			this.Controls.Add(this.bClear);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "CertificateSelectorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select a Public Key or Certificate";
			this.tabControl1.ResumeLayout(false);
			this.tpUserStore.ResumeLayout(false);
			this.gbUserAccount.ResumeLayout(false);
			this.gbUserCerts.ResumeLayout(false);
			this.gbUserStore.ResumeLayout(false);
			this.tpSystemStore.ResumeLayout(false);
			this.gbSystemCerts.ResumeLayout(false);
			this.gbSystemStore.ResumeLayout(false);
			this.tpPFXStore.ResumeLayout(false);
			this.gbPfxCerts.ResumeLayout(false);
			this.gbPfxFile.ResumeLayout(false);
			this.gbPfxFile.PerformLayout();
			this.tpPEM.ResumeLayout(false);
			this.gbPemLocation.ResumeLayout(false);
			this.gbPemLocation.PerformLayout();
			this.gbPemStore.ResumeLayout(false);
			this.gbPemStore.PerformLayout();
			this.tpPublicKey.ResumeLayout(false);
			this.gbPublicKey.ResumeLayout(false);
			this.gbPublicKey.PerformLayout();
			this.gbPubKey.ResumeLayout(false);
			this.gbPubKey.PerformLayout();
			this.tpSshPublicKey.ResumeLayout(false);
			this.gbSshPublicKey.ResumeLayout(false);
			this.gbSshPublicKey.PerformLayout();
			this.gbSshPublicKey2.ResumeLayout(false);
			this.gbSshPublicKey2.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// OK is left enabled; only the Clear button and sCert are reset.
		/// </summary>
		private void bClear_Click(object sender, System.EventArgs e)
		{
			lvSystemStore.SelectedItems.Clear();
			lvUserStore.SelectedItems.Clear();
			lvPfxStore.SelectedItems.Clear();
			this.sCert = null;
			this.bClear.Enabled = false;
		}
		/// <summary>
		/// Store names load again on every visit to the system or user tab. Create New Certificate
		/// is shown only on the system tab, since it writes into the system store chosen there.
		/// </summary>
		private void TabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bOk.Enabled = false;
			bCreateCert.Visible = false;

			if (tabControl1.SelectedTab == tpSystemStore)
			{
				bCreateCert.Visible = true;
				// Filling the combo box sets index 0, which raises its SelectedIndexChanged and
				// loads that store's certificates.
				LoadStoreNames(1, cbSystemStoreNames);
			}
			else if (tabControl1.SelectedTab == tpUserStore)
			{
				LoadUserStoreNames();
			}
		}

		#region LVo Members

		/// <summary>
		/// Y, c and dm are LVo callbacks that this form ignores; it takes only certificates and
		/// store names.
		/// </summary>
		void LVo.Y(byte[] encoded, string encodedStr, string keyFormat, string keyStore, int privateSize, int publicSize)
		{
		}

		void LVo.i(byte[] encoded, string certSubject, string certIssuer, string certSerialNumber, bool hasPrivateKey)
		{
			// Adds the certificate unless the form is in private-key-only mode and this
			// certificate has no private key.
			if (!(this.isPrivateKeyOnly && !hasPrivateKey))
			{
				// The encoded argument is not used; the entry is built from certStoreAccess state
				// together with the subject.
				certificates.Add(new LQB(certStoreAccess.G(), certStoreAccess.E(), certStoreAccess.X(), certSubject));
			}
		}

		void LVo.c(string oid, int ProviderType, string SignatureAlgorithm, int Flags)
		{
		}

		void LVo.dm(int pctDone, string comment)
		{
		}

		void LVo.BH(string name)
		{
			storeNames.Add(name);
		}

		#endregion

		/// <summary>
		/// Values of b() map to tabs: 0 user, 1 system, 2 PFX, 6 PEM, 8 and 9 public key, 10 SSH.
		/// Any other value leaves the tab unchanged, and any exception is shown in a message box.
		/// </summary>
		protected LQB SelectedCertificate
		{
			get
			{
				return (this.sCert);
			}
			set
			{
				try 
				{
					if (value != null) 
					{
						switch (value.b()) 
						{
							case 0 :
								this.tabControl1.SelectedTab = tpUserStore;
								break;
							case 1 :
								this.tabControl1.SelectedTab = tpSystemStore;
								break;
							case 2 :
								this.tabControl1.SelectedTab = tpPFXStore;
								break;
							case 6 :
								this.tabControl1.SelectedTab = tpPEM;
								break;
							case 8 :
							case 9 :
								this.tabControl1.SelectedTab = tpPublicKey;
								break;
							case 10 :
								this.tabControl1.SelectedTab = tpSshPublicKey;
								break;
						}
					}
					else 
					{
						this.tabControl1.SelectedTab = tpSystemStore;
					}
					// Reloads the chosen tab so that the second switch finds its list filled. For
					// stores this lists only the first store name's certificates.
					this.TabControl1_SelectedIndexChanged(null, null);
					if (value != null) 
					{
						switch (value.b()) 
						{
							case 0 :
								selectStoreMatch(lvUserStore, value);
								break;
							case 1 :
								selectStoreMatch(lvSystemStore, value);
								break;
							case 2 :
								// A PFX choice is restored by reopening the file with its saved
								// password and matching in the new list.
								tbPfxLoc.Text = Kyf.n(value.U());
								tbPfxPasswd.Text = value.h();
								LoadStoreFromFile(2, tbPfxLoc.Text, tbPfxPasswd.Text);
								Load_Certs(lvPfxStore);
								selectStoreMatch(lvPfxStore, value);
								break;
							case 6 :
								LoadPemKey(value);
								break;
							case 8 :
							case 9:
								LoadPublicKey(value);
								break;
							case 10 :
								LoadSshPublicKey(value);
								break;
						}
					}
				}
				catch (System.Exception ex) 
				{
					MessageBox.Show(this, ex.Message, "Error Reloading Certificate", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void LoadUserStoreNames() 
		{
			string userDomain = System.Environment.UserDomainName;
			string userName = System.Environment.UserName;

			// Shows "DOMAIN\name" when a domain is known, otherwise only the user name.
			if (userDomain.Length > 0) 
			{
				lblCurUser.Text = userDomain + "\\" + userName;
			}
			else 
			{
				lblCurUser.Text = userName;
			}
			this.LoadStoreNames(0, cbUserStoreNames);
		}

		/// <summary>
		/// certStoreType 0 lists user store names and 1 lists system store names; any other value
		/// lists nothing.
		/// </summary>
		private void LoadStoreNames(int certStoreType, System.Windows.Forms.ComboBox cb) 
		{
			storeNames.Clear();
			cb.Items.Clear();
			certStoreAccess.a(certStoreType);
			switch (certStoreType) 
			{
				case 0 :
					certStoreAccess.r();
					break;
				case 1 :
					certStoreAccess.Z();
					break;
			}
			System.Collections.IEnumerator enumerator = storeNames.GetEnumerator();
			while (enumerator.MoveNext()) 
			{
				string type = (string) (enumerator.Current);
				cb.Items.Add(type);
			}
			// An empty list leaves no selection, so no certificates load.
			if (0 < cb.Items.Count) 
			{
				cb.SelectedIndex = 0;
			}
			storeNames.Clear();
		}

		/// <summary>
		/// Serves named stores, which the combo handlers open with an empty password, as well as
		/// PFX files.
		/// </summary>
		private void LoadStoreFromFile(int certType, string f, string pw) 
		{
			certStoreAccess.a(certType);
			certStoreAccess.n(pw);
			certStoreAccess.k(Kyf.kS(f));
		}

		private void cbUserStoreNames_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedItem is the store name chosen from the list that LoadStoreNames filled.
			this.LoadStoreFromFile(0, (string) (((System.Windows.Forms.ComboBox) (sender)).SelectedItem), "");
			this.Load_Certs(lvUserStore);
		}

		private void cbSystemStoreNames_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.LoadStoreFromFile(1, (string) (((System.Windows.Forms.ComboBox) (sender)).SelectedItem), "");
			this.Load_Certs(lvSystemStore);
		}

		private void Load_Certs(System.Windows.Forms.ListView store)
		{
			store.Items.Clear();
			store.Focus();
			certificates.Clear();
			// After this call, certificates holds whatever LVo.i added, and each entry becomes one
			// row.
			certStoreAccess.aI();
			System.Collections.IEnumerator enumerator = certificates.GetEnumerator();
			while (enumerator.MoveNext()) 
			{
				LQB cert = (LQB) (enumerator.Current);
				System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
				item.Text = cert.dI();
				item.SubItems.Add(cert.dW());
				item.SubItems.Add(LVK.FormatDate(cert.dn()));
				// The Tag is how a clicked row maps back to its LQB in lvStore_Selected and
				// selectStoreMatch.
				item.Tag = cert;
				store.Items.Add(item);
			}
			certificates.Clear();
			if (0 < store.Items.Count) 
			{
				// Selects the first row, and any row whose dI() matches it, so OK is enabled as
				// soon as a list has certificates.
				selectStoreMatch(store, (LQB) (store.Items[0].Tag));
			}
		}
	
		/// <summary>
		/// Runs on Click; a click that leaves no row selected changes nothing.
		/// </summary>
		private void lvStore_Selected(object sender, System.EventArgs e)
		{
			System.Windows.Forms.ListView _lvStore = sender as System.Windows.Forms.ListView;
			if (_lvStore != null && _lvStore.SelectedItems.Count > 0) 
			{
				this.sCert = (LQB) (_lvStore.SelectedItems[0].Tag);
				certStoreAccess.p(this.sCert);
				bClear.Enabled = bOk.Enabled = true;
			}
		}

		/// <summary>
		/// Compares dI() values with Kyf.cG and does not stop at the first hit, so when several
		/// rows match, sCert ends as the last of them. With no match, the selection is cleared and
		/// sCert keeps its old value.
		/// </summary>
		private void selectStoreMatch(System.Windows.Forms.ListView store, LQB match) 
		{
			store.SelectedItems.Clear();
			store.Focus();
			System.Collections.IEnumerator enumerator = store.Items.GetEnumerator();
			while (enumerator.MoveNext()) 
			{
				System.Windows.Forms.ListViewItem item = (System.Windows.Forms.ListViewItem) (enumerator.Current);
				LQB cert = (LQB) (item.Tag);
				if (Kyf.cG(match.dI(), cert.dI())) 
				{
					item.Selected = true;
					item.Focused = true;
					this.sCert = cert;
					bClear.Enabled = bOk.Enabled = true;
				}
			}
		}

		private void bBrowse_Click(object sender, System.EventArgs e)
		{
			if (sender == this.bPfxBrowse) 
			{
				this.BrowseFile(tbPfxLoc, "PFX Files (*.pfx;*.p12)|*.pfx;*.p12");
			}
			else if (sender == this.bPublicKeyBrowse) 
			{
				this.BrowseFile(this.tbPubKey, "Certificate Files (*.cer;*.der)|*.cer;*.der");
			}
			else if (sender == bSshPublicKeyBrowse) 
			{
				this.BrowseFile(this.tbSshPublicKeyLoc, "SSH Public Key Files (*)|*");
			}
			else if (this.isPrivateKeyOnly) 
			{
				this.BrowseFile(this.tbPemLoc, "Private Key Files (*.pem;*.priv)|*.pem;*.priv");
			}
			else 
			{
				this.BrowseFile(this.tbPemLoc, "Public Key Files (*.pem;*.pub)|*.pem;*.pub|Private Key Files (*.priv)|*.priv");
			}
		}

		private void BrowseFile(System.Windows.Forms.TextBox tb, string filter) 
		{
			// For example, the PFX filter becomes "PFX Files (*.pfx;*.p12)|*.pfx;*.p12|All Files
			// (*.*)|*.*". Cancelling leaves the text box unchanged.
			this.openFileDlg.Filter = filter + "|All Files (*.*)|*.*";
			if (this.openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
			{
				tb.Text = this.openFileDlg.FileName;
			}
		}

		private void LoadPemKey(LQB pemKey) 
		{
			tbPemLoc.Text = Kyf.n(pemKey.U());
			tbPemPasswd.Text = pemKey.h();
			string pemEncPvtKey = pemKey.dh();
			tbPemKey.Text = pemKey.dh();
			string pemEncPubKey = Kyf.n(pemKey.v());
			// When a public part exists, it goes below the private key text after a CRLF.
			if (pemEncPubKey.Length > 0) 
			{
				System.Windows.Forms.TextBox textBox1 = tbPemKey;
				textBox1.Text = textBox1.Text + "\r\n" + pemEncPubKey;
			}
			this.sCert = pemKey;
			bClear.Enabled = bOk.Enabled = true;
		}

		private void tbPublicKeyData_ModifiedChanged(object sender, System.EventArgs e)
		{
			// The Modified check stops a loop: LoadPublicKey resets Modified to false, which
			// raises ModifiedChanged again, and this handler then does nothing.
			if (this.tbPublicKeyData.Modified) 
			{
				try 
				{
					string txt = this.tbPublicKeyData.Text;
					if (txt.Length == 0) 
					{
						// Clearing the text box also clears sCert and disables OK and Clear.
						this.LoadPublicKey(null);
					}
					else 
					{
						this.LoadPublicKey(new LQB(Kyf.kS(txt)));
					}
				}
				catch (System.Exception ex) 
				{
					MessageBox.Show(this, ex.Message, "Error Parsing Public Key Data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void LoadPublicKey(LQB cert) 
		{
			if (cert != null) 
			{
				// For kind 8 the location box gets U() and the data box gets v(); other kinds
				// clear the location and put U() in the data box.
				if (cert.b() == 8) 
				{
					this.tbPubKey.Text = Kyf.n(cert.U());
					this.tbPublicKeyData.Text = Kyf.n(cert.v());
				}
				else 
				{
					this.tbPubKey.Text = "";
					this.tbPublicKeyData.Text = Kyf.n(cert.U());
				}
				bClear.Enabled = bOk.Enabled = true;
			}
			else 
			{
				bClear.Enabled = bOk.Enabled = false;
			}
			this.tbPublicKeyData.Modified = false;
			this.sCert = cert;
		}

		private void tbSshPublicKeyData_ModifiedChanged(object sender, System.EventArgs e)
		{
			if (this.tbSshPublicKeyData.Modified) 
			{
				try 
				{
					string txt = this.tbSshPublicKeyData.Text;
					if (txt.Length == 0) 
					{
						this.LoadSshPublicKey(null);
					}
					else 
					{
						// Pasted text goes through Kyf.kS, whereas the Open button passes the
						// location text as it is.
						this.LoadSshPublicKey(new LQB(10, Kyf.kS(txt), "", "*"));
					}
				}
				catch (System.Exception ex) 
				{
					MessageBox.Show(this, ex.Message, "Error Parsing SSH Public Key Data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void LoadSshPublicKey(LQB sshPublicKey) 
		{
			if (sshPublicKey != null) 
			{
				this.tbSshPublicKeyData.Text = Kyf.n(sshPublicKey.v());
				bClear.Enabled = bOk.Enabled = true;
			}
			else 
			{
				bClear.Enabled = bOk.Enabled = false;
			}
			this.tbSshPublicKeyData.Modified = false;
			this.sCert = sshPublicKey;
		}

		/// <summary>
		/// Chooses the source by which Open button sent the click; a failed load is reported and
		/// leaves sCert unchanged.
		/// </summary>
		private void bOpen_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if (sender == bPfxOpen) 
				{
					this.LoadStoreFromFile(2, this.tbPfxLoc.Text, this.tbPfxPasswd.Text);
					this.Load_Certs(lvPfxStore);
				}
				else if (sender == bPemOpen) 
				{
					this.LoadPemKey(new LQB(6, this.tbPemLoc.Text, this.tbPemPasswd.Text, "*"));
				}
				else if (sender == bPublicKeyOpen) 
				{
					this.LoadPublicKey(new LQB(this.tbPubKey.Text));
				}
				else if (sender == bSshPublicKeyOpen) 
				{
					this.LoadSshPublicKey(new LQB(10, this.tbSshPublicKeyLoc.Text, "", "*"));
				}
			}
			catch (System.Exception ex) 
			{
				MessageBox.Show(this, ex.Message, "Error Opening File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void bChangeUser_Click(object sender, System.EventArgs e)
		{
			try 
			{
				LVm frmCreds = new LVm();
				if (frmCreds.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) 
				{
					// The credential dialog's r() and U() go to winApi before the user store names
					// reload; Cancel changes nothing.
					winApi.k(frmCreds.r(), frmCreds.U());
					LoadUserStoreNames();
				}
			}
			catch (System.Exception ex) 
			{
				MessageBox.Show(this, ex.Message, "Failed User Change", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void bCreateCert_Click(object sender, System.EventArgs e)
		{
			// Major version 5 or lower shows only a message and creates nothing.
			if (System.Environment.OSVersion.Version.Major <= 5) 
			{
				MessageBox.Show("Unable to create a certificate in this version of Windows.  Please use the Windows Certificate Creation Tool (makecert.exe) \r\nto create a certificate with the Enhanced Key Usage OID '1.3.6.1.5.5.7.3.1'.");
			}
			else 
			{
				// A separate LVy with no LVo receiver, so creating the certificate raises no
				// callbacks into this form.
				LVy lvy = new LVy(null, new object());

				((KyN)lvy).o("UsePlatformSecurityAPI=false");

				lvy.p(new LQB());
				lvy.a().f("1.3.6.1.5.5.7.3.1");
				lvy.a(1);
				// The target store comes from the system combo box, matching the store type set
				// above.
				lvy.k(Kyf.kk((string) (cbSystemStoreNames.SelectedItem)));
				lvy.M(1825);
				lvy.o("sha256");
				byte[] serialBytes = new byte[4];
				using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
				{
					rng.GetBytes(serialBytes);
				}
				// The mask clears the sign bit, keeping the serial in 0 to int.MaxValue; bytes FF
				// FF FF FF give -1 and then 2147483647.
				lvy.W("CN=MelmeTroServer", System.BitConverter.ToInt32(serialBytes, 0) & int.MaxValue);

				((KyN)lvy).o("UsePlatformSecurityAPI=true");

				// Reloads the system list and selects the new entry by comparing its dI() with
				// each row.
				this.Load_Certs(lvSystemStore);
				if (0 < lvSystemStore.Items.Count) 
				{
					selectStoreMatch(lvSystemStore, lvy.a());
				}
			}
		}	
	}
}
