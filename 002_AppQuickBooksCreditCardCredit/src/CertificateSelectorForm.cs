/*
 * Runs a dialog that lets the user pick a certificate or key from several sources: local machine
 * or current user certificate stores, a PFX file, a PEM file, a certificate file, or SSH public
 * key text. The constructor's session role decides which of the six tabs remain. Each tab change
 * refreshes the matching store-name combo box, and that combo box's selection opens the store and
 * fills a certificate list. Store work goes through one shared CertificateGenerator. The generator
 * is given this form as its ICertificateCallback, and the ReportInfo and AddEncodedName callbacks
 * fill two ArrayList buffers that are read straight after each listing call. Each path that picks
 * an item sets selectedCertificate and enables OK and Clear, and GetSelectedCertificate and
 * SetSelectedCertificate let a caller read or restore that choice.
 */
using System;
using System.Collections;
using System.Security;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CertificateItem = App.Networking.Certificate;
using CertificateGenerator = App.Networking.CertificateManager;
using CertificateGeneratorBase = App.Networking.SecurityProvider;
using ICertificateCallback = App.Networking.EventSink;
using ChangeUserForm = Codec.PasswordDialog;
using UserAccountStore = Codec.Impersonator;

namespace App.QuickBooks.CreditCardCredit
{
	/// <summary>
	/// The form implements ICertificateCallback and hands itself to CertificateGenerator in the
	/// constructor. The buffers filled by ReportInfo and AddEncodedName are read right after the
	/// generator's ListCurrentUserStores, ListLocalMachineStores and GetStoreContents calls, so the
	/// callbacks and those readers must stay paired.
	/// </summary>
	internal class CertificateSelectorForm : System.Windows.Forms.Form, ICertificateCallback
	{
		/// <summary>
		/// Shared by FormatExpirationDate so the month abbreviation is parsed the same way whatever
		/// the user's regional settings are.
		/// </summary>
		private static IFormatProvider invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
		/// <summary>
		/// Parses the generator's expiry text with the exact pattern: a two-digit day, a
		/// three-letter English month, a four-digit year and a 24-hour time. It then reformats the
		/// value with ToShortDateString, which follows the current culture. Text in any other shape
		/// makes ParseExact throw FormatException, which propagates out of LoadCertificates to its
		/// caller.
		/// </summary>
		private static string FormatExpirationDate(string expirationDate)
		{
			string shortDate = System.DateTime.ParseExact(expirationDate, "dd-MMM-yyyy HH:mm:ss", invariantCulture).ToShortDateString();
			return shortDate;
		}

		#region Initialization and Cleanup
		/// <summary>
		/// The parameterless constructor uses session role 1, the public-key mode that keeps all
		/// six tabs.
		/// </summary>
		public CertificateSelectorForm(): this(1) {}
		/// <summary>
		/// The current choice, or null when there is none. List clicks, SelectCertificate and the
		/// Show methods set it. OnClearClick clears it, as do ShowPublicKey and ShowSshKey when
		/// given null. GetSelectedCertificate returns it.
		/// </summary>
		private CertificateItem selectedCertificate = null;
		/// <summary>
		/// Created once in the constructor and shared by every store operation on the form. Its
		/// store type, password and data persist between calls, which is why OpenStore sets all
		/// three before LoadCertificates enumerates.
		/// </summary>
		private CertificateGenerator certificateGenerator = null;

		/// <summary>
		/// Created in the constructor and used only by OnChangeUserClick, before the user store
		/// names are listed again.
		/// </summary>
		private UserAccountStore userAccountStore = null;
		/// <summary>
		/// Scratch buffer for AddEncodedName. LoadCertificates clears it before and after each
		/// enumeration, so it is empty between calls.
		/// </summary>
		private System.Collections.ArrayList loadedCertificates = new System.Collections.ArrayList();
		/// <summary>
		/// Scratch buffer for ReportInfo. LoadStoreNames clears it before and after each listing,
		/// so it is empty between calls.
		/// </summary>
		private System.Collections.ArrayList storeNames = new System.Collections.ArrayList();
		/// <summary>
		/// True for every session role except 1. In this mode AddEncodedName drops entries without
		/// a private key, fewer tabs are shown, and the PEM browse filter offers private key files.
		/// </summary>
		private bool isPrivateKeyMode = false;

		/// <summary>
		/// OK and Clear start disabled and are enabled together whenever an item is chosen. OK and
		/// Cancel close the dialog through their DialogResult values rather than through Click
		/// handlers.
		/// </summary>
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button clearButton;
		private System.Windows.Forms.Button createCertificateButton;

		/// <summary>
		/// Holds six pages. The constructor removes some of them depending on the session role, and
		/// SetSelectedCertificate switches between them by store type.
		/// </summary>
		private System.Windows.Forms.TabControl storeTabs;
		private System.Windows.Forms.TabPage systemStorePage;
		private System.Windows.Forms.TabPage userStorePage;
		private System.Windows.Forms.TabPage pfxStorePage;
		private System.Windows.Forms.TabPage pemPage;
		private System.Windows.Forms.TabPage publicKeyPage;
		private System.Windows.Forms.TabPage sshKeyPage;

		private System.Windows.Forms.GroupBox systemStoreGroup;
		private System.Windows.Forms.GroupBox systemCertificatesGroup;

		/// <summary>
		/// Each store tab pairs a combo box of store names with a list view whose rows carry a
		/// CertificateItem in Tag. Selecting a store name reloads the list.
		/// </summary>
		private System.Windows.Forms.ComboBox systemStoreName;
		private System.Windows.Forms.ListView systemCertificateList;
		private System.Windows.Forms.ColumnHeader systemIssuedToColumn;
		private System.Windows.Forms.ColumnHeader systemIssuedByColumn;
		private System.Windows.Forms.ColumnHeader systemExpirationColumn;

		private System.Windows.Forms.GroupBox userCertificatesGroup;
		private System.Windows.Forms.ListView userCertificateList;
		private System.Windows.Forms.ColumnHeader userIssuedToColumn;
		private System.Windows.Forms.ColumnHeader userIssuedByColumn;
		private System.Windows.Forms.ColumnHeader userExpirationColumn;

		private System.Windows.Forms.GroupBox userStoreGroup;
		private System.Windows.Forms.ComboBox userStoreName;

		private System.Windows.Forms.GroupBox userAccountGroup;
		private System.Windows.Forms.GroupBox pfxCertificatesGroup;

		private System.Windows.Forms.ListView pfxCertificateList;
		private System.Windows.Forms.ColumnHeader pfxIssuedToColumn;
		private System.Windows.Forms.ColumnHeader pfxIssuedByColumn;
		private System.Windows.Forms.ColumnHeader pfxExpirationColumn;
		private System.Windows.Forms.GroupBox pfxFileGroup;
		private System.Windows.Forms.Button pfxBrowseButton;
		private System.Windows.Forms.GroupBox pemKeyGroup;
		/// <summary>
		/// Shows the PEM key text that ShowPemKey writes. No handler is attached to it, so edits
		/// here do not change the choice.
		/// </summary>
		private System.Windows.Forms.TextBox pemKeyData;
		/// <summary>
		/// The path typed or browsed here is passed as the store name when the PFX store is opened
		/// as store type 2.
		/// </summary>
		private System.Windows.Forms.TextBox pfxFileLocation;
		private System.Windows.Forms.Button pfxOpenButton;
		private System.Windows.Forms.GroupBox publicKeyDataGroup;
		/// <summary>
		/// Editable by the user. OnPublicKeyDataChanged parses each user edit into a new item.
		/// </summary>
		private System.Windows.Forms.TextBox publicKeyData;
		private System.Windows.Forms.GroupBox publicKeyFileGroup;
		private System.Windows.Forms.Button publicKeyOpenButton;
		private System.Windows.Forms.Button publicKeyBrowseButton;
		private System.Windows.Forms.TextBox publicKeyLocation;
		/// <summary>
		/// One dialog shared by every Browse button. BrowseForFile resets its Filter each time,
		/// while FileName carries over from the previous use.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFileDialog;

		/// <summary>
		/// Shows the account name reported by Environment; LoadUserStores rebuilds it.
		/// </summary>
		private System.Windows.Forms.Label userAccountLabel;
		private System.Windows.Forms.Button changeUserButton;
		private System.Windows.Forms.Label pfxPasswordLabel;
		private System.Windows.Forms.TextBox pfxPassword;
		private System.Windows.Forms.Label pfxLocationLabel;

		private System.Windows.Forms.GroupBox pemFileGroup;
		private System.Windows.Forms.Label pemPasswordLabel;
		private System.Windows.Forms.TextBox pemPassword;
		private System.Windows.Forms.Label pemLocationLabel;
		private System.Windows.Forms.Button pemOpenButton;
		private System.Windows.Forms.TextBox pemFileLocation;
		private System.Windows.Forms.Button pemBrowseButton;

		private System.Windows.Forms.GroupBox sshKeyDataGroup;
		/// <summary>
		/// Editable by the user. OnSshKeyDataChanged parses each user edit into a store type 10
		/// item.
		/// </summary>
		private System.Windows.Forms.TextBox sshKeyData;

		private System.Windows.Forms.GroupBox sshKeyFileGroup;
		private System.Windows.Forms.Button sshOpenButton;
		private System.Windows.Forms.Button sshBrowseButton;
		private System.Windows.Forms.TextBox sshKeyLocation;
		/// <summary>
		/// Session role 1 gives the public-key dialog with all tabs and the user store tab
		/// selected. Any other value switches to private-key mode, which removes the public key and
		/// SSH tabs. Role 3 also removes the PEM, PFX and user store tabs, leaving only the system
		/// store. For example, role 2 keeps the system, user, PFX and PEM tabs.
		/// </summary>
		public CertificateSelectorForm(int sessionRole)
		{
			this.isPrivateKeyMode = (sessionRole != 1);
			// The controls must exist before the tab pages are removed or selected below.
			this.InitializeComponents();
			// The generator is created before any tab change. Removing or selecting pages can
			// raise SelectedIndexChanged, and OnTabChanged loads store names through this
			// generator.
			this.certificateGenerator = new CertificateGenerator(this, this);
			this.userAccountStore = new UserAccountStore();
			if (this.isPrivateKeyMode)
			{
				this.Name = "PrivateKeySelectorForm";
				this.Text = "Select a Private Key";
				this.storeTabs.TabPages.Remove(this.publicKeyPage);
				this.storeTabs.TabPages.Remove(this.sshKeyPage);
				if (sessionRole == 3)
				{
					this.storeTabs.TabPages.Remove(this.pemPage);
					this.storeTabs.TabPages.Remove(this.pfxStorePage);
					this.storeTabs.TabPages.Remove(this.userStorePage);
				}
				// Private-key mode starts on the system store tab, which every role keeps.
				this.storeTabs.SelectedTab = this.systemStorePage;
			}
			else
			{
				// Public-key mode starts on the user store tab. This moves the selection off index
				// 0, so SelectedIndexChanged loads the user stores.
				this.storeTabs.SelectedTab = this.userStorePage;
			}
			// Called directly so the starting tab's store names load even when the assignment
			// above leaves the selection where it was and raises no event. This happens when the
			// system store page is already the first page.
			this.OnTabChanged(null, null);
		}
		/// <summary>
		/// Builds all controls, sets their layout and wires their event handlers. Layout is
		/// suspended on each container while properties are set and resumed at the end, so
		/// positions are computed once.
		/// </summary>
		private void InitializeComponents()
		{
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.clearButton = new System.Windows.Forms.Button();
			this.createCertificateButton = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.storeTabs = new System.Windows.Forms.TabControl();
			this.userStorePage = new System.Windows.Forms.TabPage();
			this.userAccountGroup = new System.Windows.Forms.GroupBox();
			this.userAccountLabel = new System.Windows.Forms.Label();
			this.changeUserButton = new System.Windows.Forms.Button();
			this.userCertificatesGroup = new System.Windows.Forms.GroupBox();
			this.userCertificateList = new System.Windows.Forms.ListView();
			this.userIssuedToColumn = new System.Windows.Forms.ColumnHeader();
			this.userIssuedByColumn = new System.Windows.Forms.ColumnHeader();
			this.userExpirationColumn = new System.Windows.Forms.ColumnHeader();
			this.userStoreGroup = new System.Windows.Forms.GroupBox();
			this.userStoreName = new System.Windows.Forms.ComboBox();
			this.systemStorePage = new System.Windows.Forms.TabPage();
			this.systemCertificatesGroup = new System.Windows.Forms.GroupBox();
			this.systemCertificateList = new System.Windows.Forms.ListView();
			this.systemIssuedToColumn = new System.Windows.Forms.ColumnHeader();
			this.systemIssuedByColumn = new System.Windows.Forms.ColumnHeader();
			this.systemExpirationColumn = new System.Windows.Forms.ColumnHeader();
			this.systemStoreGroup = new System.Windows.Forms.GroupBox();
			this.systemStoreName = new System.Windows.Forms.ComboBox();
			this.pfxStorePage = new System.Windows.Forms.TabPage();
			this.pfxCertificatesGroup = new System.Windows.Forms.GroupBox();
			this.pfxCertificateList = new System.Windows.Forms.ListView();
			this.pfxIssuedToColumn = new System.Windows.Forms.ColumnHeader();
			this.pfxIssuedByColumn = new System.Windows.Forms.ColumnHeader();
			this.pfxExpirationColumn = new System.Windows.Forms.ColumnHeader();
			this.pfxFileGroup = new System.Windows.Forms.GroupBox();
			this.pfxPasswordLabel = new System.Windows.Forms.Label();
			this.pfxFileLocation = new System.Windows.Forms.TextBox();
			this.pfxPassword = new System.Windows.Forms.TextBox();
			this.pfxBrowseButton = new System.Windows.Forms.Button();
			this.pfxLocationLabel = new System.Windows.Forms.Label();
			this.pfxOpenButton = new System.Windows.Forms.Button();
			this.pemPage = new System.Windows.Forms.TabPage();
			this.pemFileGroup = new System.Windows.Forms.GroupBox();
			this.pemPasswordLabel = new System.Windows.Forms.Label();
			this.pemPassword = new System.Windows.Forms.TextBox();
			this.pemLocationLabel = new System.Windows.Forms.Label();
			this.pemOpenButton = new System.Windows.Forms.Button();
			this.pemFileLocation = new System.Windows.Forms.TextBox();
			this.pemBrowseButton = new System.Windows.Forms.Button();
			this.pemKeyGroup = new System.Windows.Forms.GroupBox();
			this.pemKeyData = new System.Windows.Forms.TextBox();
			this.publicKeyPage = new System.Windows.Forms.TabPage();
			this.publicKeyDataGroup = new System.Windows.Forms.GroupBox();
			this.publicKeyData = new System.Windows.Forms.TextBox();
			this.publicKeyFileGroup = new System.Windows.Forms.GroupBox();
			this.publicKeyOpenButton = new System.Windows.Forms.Button();
			this.publicKeyLocation = new System.Windows.Forms.TextBox();
			this.publicKeyBrowseButton = new System.Windows.Forms.Button();
			this.sshKeyPage = new System.Windows.Forms.TabPage();
			this.sshKeyDataGroup = new System.Windows.Forms.GroupBox();
			this.sshKeyData = new System.Windows.Forms.TextBox();
			this.sshKeyFileGroup = new System.Windows.Forms.GroupBox();
			this.sshOpenButton = new System.Windows.Forms.Button();
			this.sshKeyLocation = new System.Windows.Forms.TextBox();
			this.sshBrowseButton = new System.Windows.Forms.Button();
			this.storeTabs.SuspendLayout();
			this.userStorePage.SuspendLayout();
			this.userAccountGroup.SuspendLayout();
			this.userCertificatesGroup.SuspendLayout();
			this.userStoreGroup.SuspendLayout();
			this.systemStorePage.SuspendLayout();
			this.systemCertificatesGroup.SuspendLayout();
			this.systemStoreGroup.SuspendLayout();
			this.pfxStorePage.SuspendLayout();
			this.pfxCertificatesGroup.SuspendLayout();
			this.pfxFileGroup.SuspendLayout();
			this.pemPage.SuspendLayout();
			this.pemFileGroup.SuspendLayout();
			this.pemKeyGroup.SuspendLayout();
			this.publicKeyPage.SuspendLayout();
			this.publicKeyDataGroup.SuspendLayout();
			this.publicKeyFileGroup.SuspendLayout();
			this.sshKeyPage.SuspendLayout();
			this.sshKeyDataGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			// The Cancel DialogResult closes the dialog without a Click handler.
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(525, 334);
			this.cancelButton.Name = "y";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			// The OK DialogResult closes the dialog with OK; the caller then reads
			// GetSelectedCertificate.
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(444, 334);
			this.okButton.Name = "g";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			// Starts disabled until an item is chosen. OnTabChanged disables it again on every tab
			// switch.
			this.okButton.Enabled = false;
			// 
			// clearButton
			// 
			this.clearButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.clearButton.Location = new System.Drawing.Point(12, 334);
			this.clearButton.Name = "f";
			this.clearButton.Size = new System.Drawing.Size(75, 23);
			this.clearButton.TabIndex = 6;
			this.clearButton.Text = "Clear";
			this.clearButton.Click += new System.EventHandler(this.OnClearClick);
			// Clear starts disabled until there is a selection, and OnClearClick disables it
			// again.
			this.clearButton.Enabled = false;
			// 
			// createCertificateButton
			// 
			this.createCertificateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.createCertificateButton.Location = new System.Drawing.Point(93, 334);
			this.createCertificateButton.Name = "W";
			this.createCertificateButton.Size = new System.Drawing.Size(125, 23);
			this.createCertificateButton.TabIndex = 6;
			this.createCertificateButton.Text = "Create New Certificate";
			// Shown only while the system store tab is selected; OnTabChanged sets its visibility.
			this.createCertificateButton.Click += new System.EventHandler(this.OnCreateCertificateClick);
			// 
			// storeTabs
			// 
			this.storeTabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// Pages are added in this order, so the system store page is index 0, the page that
			// SelectedIndex 0 below refers to.
			this.storeTabs.Controls.Add(this.systemStorePage);
			this.storeTabs.Controls.Add(this.userStorePage);
			this.storeTabs.Controls.Add(this.pfxStorePage);
			this.storeTabs.Controls.Add(this.pemPage);
			this.storeTabs.Controls.Add(this.publicKeyPage);
			this.storeTabs.Controls.Add(this.sshKeyPage);
			this.storeTabs.Location = new System.Drawing.Point(12, 12);
			this.storeTabs.Name = "L";
			// SelectedIndex is set before the SelectedIndexChanged handler is attached below.
			// OnTabChanged therefore does not run here, before certificateGenerator exists.
			this.storeTabs.SelectedIndex = 0;
			this.storeTabs.Size = new System.Drawing.Size(588, 316);
			this.storeTabs.TabIndex = 7;
			this.storeTabs.SelectedIndexChanged += new System.EventHandler(this.OnTabChanged);
			// 
			// systemStorePage
			// 
			this.systemStorePage.Controls.Add(this.systemCertificatesGroup);
			this.systemStorePage.Controls.Add(this.systemStoreGroup);
			this.systemStorePage.Location = new System.Drawing.Point(4, 22);
			this.systemStorePage.Name = "V";
			this.systemStorePage.Size = new System.Drawing.Size(580, 290);
			this.systemStorePage.TabIndex = 0;
			this.systemStorePage.Text = "System Store";
			// 
			// systemCertificatesGroup
			// 
			this.systemCertificatesGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.systemCertificatesGroup.Controls.Add(this.systemCertificateList);
			this.systemCertificatesGroup.Location = new System.Drawing.Point(3, 55);
			this.systemCertificatesGroup.Name = "h";
			this.systemCertificatesGroup.Size = new System.Drawing.Size(574, 232);
			this.systemCertificatesGroup.TabIndex = 1;
			this.systemCertificatesGroup.TabStop = false;
			this.systemCertificatesGroup.Text = "Certificates";
			// 
			// systemCertificateList
			// 
			this.systemCertificateList.AllowColumnReorder = true;
			this.systemCertificateList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.systemCertificateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																				 this.systemIssuedToColumn,
																				 this.systemIssuedByColumn,
																				 this.systemExpirationColumn});
			this.systemCertificateList.Location = new System.Drawing.Point(6, 19);
			this.systemCertificateList.Name = "K";
			// Single selection matches OnCertificateListClick, which reads only SelectedItems[0].
			this.systemCertificateList.MultiSelect = false;
			// Keeps the chosen row highlighted after focus moves to the OK button.
			this.systemCertificateList.HideSelection = false;
			this.systemCertificateList.FullRowSelect = true;
			this.systemCertificateList.Size = new System.Drawing.Size(562, 207);
			this.systemCertificateList.TabIndex = 0;
			this.systemCertificateList.View = System.Windows.Forms.View.Details;
			// The choice is read on Click, so it follows mouse clicks on a row. The same handler
			// serves all three certificate lists.
			this.systemCertificateList.Click += new System.EventHandler(this.OnCertificateListClick);
			// 
			// systemIssuedToColumn
			// 
			this.systemIssuedToColumn.Text = "Issued To";
			this.systemIssuedToColumn.Width = 204;
			// 
			// systemIssuedByColumn
			// 
			this.systemIssuedByColumn.Text = "Issued By";
			this.systemIssuedByColumn.Width = 204;

            this.systemExpirationColumn.Text = "Expiration Date";
            this.systemExpirationColumn.Width = 150;
			// 
			// systemStoreGroup
			// 
			this.systemStoreGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.systemStoreGroup.Controls.Add(this.systemStoreName);
			this.systemStoreGroup.Location = new System.Drawing.Point(3, 3);
			this.systemStoreGroup.Name = "M";
			this.systemStoreGroup.Size = new System.Drawing.Size(574, 46);
			this.systemStoreGroup.TabIndex = 0;
			this.systemStoreGroup.TabStop = false;
			this.systemStoreGroup.Text = "Store";
			// 
			// systemStoreName
			// 
			this.systemStoreName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.systemStoreName.Location = new System.Drawing.Point(6, 19);
			this.systemStoreName.Name = "U";
			this.systemStoreName.Size = new System.Drawing.Size(562, 21);
			this.systemStoreName.TabIndex = 0;
			// DropDownList limits the system store box to names returned by the listing. The user
			// store box keeps the default editable style.
			this.systemStoreName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// Changing the selected store opens it and reloads systemCertificateList.
			// LoadStoreNames triggers this by selecting index 0 after each listing.
			this.systemStoreName.SelectedIndexChanged += new System.EventHandler(this.OnSystemStoreChanged);
			// 
			// userStorePage
			// 
			this.userStorePage.Controls.Add(this.userAccountGroup);
			this.userStorePage.Controls.Add(this.userCertificatesGroup);
			this.userStorePage.Controls.Add(this.userStoreGroup);
			this.userStorePage.Location = new System.Drawing.Point(4, 22);
			this.userStorePage.Name = "J";
			this.userStorePage.Size = new System.Drawing.Size(580, 290);
			this.userStorePage.TabIndex = 1;
			this.userStorePage.Text = "User Store";
	// 
	// userAccountGroup
	// 
	this.userAccountGroup.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.userAccountGroup.Controls.Add(this.userAccountLabel);
	this.userAccountGroup.Controls.Add(this.changeUserButton);
	this.userAccountGroup.Location = new System.Drawing.Point(329, 3);
	this.userAccountGroup.Name = "EI";
	this.userAccountGroup.Size = new System.Drawing.Size(248, 46);
	this.userAccountGroup.TabIndex = 1;
	this.userAccountGroup.TabStop = false;
	this.userAccountGroup.Text = "User Account";
	// 
	// userAccountLabel
	// 
	this.userAccountLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.userAccountLabel.Location = new System.Drawing.Point(6, 22);
	this.userAccountLabel.Name = "EZ";
	this.userAccountLabel.Size = new System.Drawing.Size(155, 18);
	this.userAccountLabel.TabIndex = 0;
	this.userAccountLabel.Text = "Current User";
	// 
	// changeUserButton
	// 
	this.changeUserButton.Location = new System.Drawing.Point(167, 17);
	this.changeUserButton.Name = "XA";
	this.changeUserButton.Size = new System.Drawing.Size(75, 23);
	this.changeUserButton.TabIndex = 1;
	this.changeUserButton.Text = "Change...";
	// Lets the user enter another account, whose user stores are then listed.
	this.changeUserButton.Click += new System.EventHandler(this.OnChangeUserClick);
	// 
	// userCertificatesGroup
	// 
	this.userCertificatesGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.userCertificatesGroup.Controls.Add(this.userCertificateList);
	this.userCertificatesGroup.Location = new System.Drawing.Point(3, 55);
	this.userCertificatesGroup.Name = "Z";
	this.userCertificatesGroup.Size = new System.Drawing.Size(574, 232);
	this.userCertificatesGroup.TabIndex = 2;
	this.userCertificatesGroup.TabStop = false;
	this.userCertificatesGroup.Text = "Certificates";
	// 
	// userCertificateList
	// 
	this.userCertificateList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.userCertificateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																		 this.userIssuedToColumn,
																		 this.userIssuedByColumn,
																		 this.userExpirationColumn});
	this.userCertificateList.Location = new System.Drawing.Point(6, 19);
	this.userCertificateList.Name = "EA";
	this.userCertificateList.MultiSelect = false;
	this.userCertificateList.HideSelection = false;
	this.userCertificateList.FullRowSelect = true;
	this.userCertificateList.Size = new System.Drawing.Size(562, 207);
	this.userCertificateList.TabIndex = 0;
	this.userCertificateList.View = System.Windows.Forms.View.Details;
	this.userCertificateList.Click += new System.EventHandler(this.OnCertificateListClick);
	// 
	// userIssuedToColumn
	// 
	this.userIssuedToColumn.Text = "Issued To";
	this.userIssuedToColumn.Width = 204;
	// 
	// userIssuedByColumn
	// 
	this.userIssuedByColumn.Text = "Issued By";
	this.userIssuedByColumn.Width = 204;

            this.userExpirationColumn.Text = "Expiration Date";
            this.userExpirationColumn.Width = 150;
            // 
	// userStoreGroup
	// 
	this.userStoreGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.userStoreGroup.Controls.Add(this.userStoreName);
	this.userStoreGroup.Location = new System.Drawing.Point(3, 3);
	this.userStoreGroup.Name = "EC";
	this.userStoreGroup.Size = new System.Drawing.Size(320, 46);
	this.userStoreGroup.TabIndex = 0;
	this.userStoreGroup.TabStop = false;
	this.userStoreGroup.Text = "Store";
	// 
	// userStoreName
	// 
	this.userStoreName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.userStoreName.Location = new System.Drawing.Point(6, 19);
	this.userStoreName.Name = "EN";
	this.userStoreName.Size = new System.Drawing.Size(308, 21);
	this.userStoreName.TabIndex = 0;
	// Selecting a name opens that user store as store type 0 and fills userCertificateList.
	this.userStoreName.SelectedIndexChanged += new System.EventHandler(this.OnUserStoreChanged);
	// 
	// pfxStorePage
	// 
	this.pfxStorePage.Controls.Add(this.pfxCertificatesGroup);
	this.pfxStorePage.Controls.Add(this.pfxFileGroup);
	this.pfxStorePage.Location = new System.Drawing.Point(4, 22);
	this.pfxStorePage.Name = "D";
	this.pfxStorePage.Size = new System.Drawing.Size(580, 290);
	this.pfxStorePage.TabIndex = 2;
	this.pfxStorePage.Text = "PFX Store";
	// 
	// pfxCertificatesGroup
	// 
	this.pfxCertificatesGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.pfxCertificatesGroup.Controls.Add(this.pfxCertificateList);
	// The PFX list sits lower and is shorter than the other certificate lists, making room for the
	// two-row file group above it.
	this.pfxCertificatesGroup.Location = new System.Drawing.Point(3, 83);
	this.pfxCertificatesGroup.Name = "Ey";
	this.pfxCertificatesGroup.Size = new System.Drawing.Size(574, 204);
	this.pfxCertificatesGroup.TabIndex = 1;
	this.pfxCertificatesGroup.TabStop = false;
	this.pfxCertificatesGroup.Text = "Certificates";
	// 
	// pfxCertificateList
	// 
	this.pfxCertificateList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.pfxCertificateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																		 this.pfxIssuedToColumn,
																		 this.pfxIssuedByColumn,
																		 this.pfxExpirationColumn});
	this.pfxCertificateList.Location = new System.Drawing.Point(6, 19);
	this.pfxCertificateList.Name = "Eg";
	this.pfxCertificateList.MultiSelect = false;
	this.pfxCertificateList.HideSelection = false;
	this.pfxCertificateList.FullRowSelect = true;
	this.pfxCertificateList.Size = new System.Drawing.Size(562, 179);
	this.pfxCertificateList.TabIndex = 0;
	this.pfxCertificateList.View = System.Windows.Forms.View.Details;
	this.pfxCertificateList.Click += new System.EventHandler(this.OnCertificateListClick);
	// 
	// pfxIssuedToColumn
	// 
	this.pfxIssuedToColumn.Text = "Issued To";
	this.pfxIssuedToColumn.Width = 204;
	// 
	// pfxIssuedByColumn
	// 
	this.pfxIssuedByColumn.Text = "Issued By";
	this.pfxIssuedByColumn.Width = 204;

            this.pfxExpirationColumn.Text = "Expiration Date";
            this.pfxExpirationColumn.Width = 150;
            // 
	// pfxFileGroup
	// 
	this.pfxFileGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.pfxFileGroup.Controls.Add(this.pfxPasswordLabel);
	this.pfxFileGroup.Controls.Add(this.pfxFileLocation);
	this.pfxFileGroup.Controls.Add(this.pfxPassword);
	this.pfxFileGroup.Controls.Add(this.pfxBrowseButton);
	this.pfxFileGroup.Controls.Add(this.pfxLocationLabel);
	this.pfxFileGroup.Controls.Add(this.pfxOpenButton);
	this.pfxFileGroup.Location = new System.Drawing.Point(3, 3);
	this.pfxFileGroup.Name = "EV";
	this.pfxFileGroup.Size = new System.Drawing.Size(574, 74);
	this.pfxFileGroup.TabIndex = 0;
	this.pfxFileGroup.TabStop = false;
	this.pfxFileGroup.Text = "PFX File";
	// 
	// pfxPasswordLabel
	// 
	this.pfxPasswordLabel.Location = new System.Drawing.Point(6, 50);
	this.pfxPasswordLabel.Name = "XE";
	this.pfxPasswordLabel.Size = new System.Drawing.Size(120, 13);
	this.pfxPasswordLabel.TabIndex = 3;
	this.pfxPasswordLabel.Text = "Password (Optional):";
	// 
	// pfxFileLocation
	// 
	this.pfxFileLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.pfxFileLocation.Location = new System.Drawing.Point(132, 18);
	this.pfxFileLocation.Name = "Eb";
	this.pfxFileLocation.Size = new System.Drawing.Size(355, 20);
	this.pfxFileLocation.TabIndex = 1;
	// 
	// pfxPassword
	// 
	this.pfxPassword.Location = new System.Drawing.Point(132, 47);
	this.pfxPassword.Name = "XX";
	// Masks the typed PFX password with asterisks.
	this.pfxPassword.PasswordChar = '*';
	this.pfxPassword.Size = new System.Drawing.Size(200, 20);
	this.pfxPassword.TabIndex = 4;

            // 
            // pfxBrowseButton
            // 
            this.pfxBrowseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.pfxBrowseButton.Location = new System.Drawing.Point(493, 16);
	this.pfxBrowseButton.Name = "EJ";
	this.pfxBrowseButton.Size = new System.Drawing.Size(75, 23);
	this.pfxBrowseButton.TabIndex = 2;
	this.pfxBrowseButton.Text = "Browse...";
	// All Browse buttons share OnBrowseClick, which tells them apart by sender.
	this.pfxBrowseButton.Click += new System.EventHandler(this.OnBrowseClick);
	// 
	// pfxLocationLabel
	// 
	this.pfxLocationLabel.Location = new System.Drawing.Point(6, 21);
	this.pfxLocationLabel.Name = "XP";
	this.pfxLocationLabel.Size = new System.Drawing.Size(120, 13);
	this.pfxLocationLabel.TabIndex = 0;
	this.pfxLocationLabel.Text = "PFX File Location:";
	// 
	// pfxOpenButton
	// 
	this.pfxOpenButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.pfxOpenButton.Location = new System.Drawing.Point(493, 45);
	this.pfxOpenButton.Name = "ES";
	this.pfxOpenButton.Size = new System.Drawing.Size(75, 23);
	this.pfxOpenButton.TabIndex = 5;
	this.pfxOpenButton.Text = "Open";
	// All Open buttons share OnOpenClick, which dispatches by sender.
	this.pfxOpenButton.Click += new System.EventHandler(this.OnOpenClick);
	// 
	// pemPage
	// 
	this.pemPage.Controls.Add(this.pemFileGroup);
	this.pemPage.Controls.Add(this.pemKeyGroup);
	this.pemPage.Location = new System.Drawing.Point(4, 22);
	this.pemPage.Name = "o";
	this.pemPage.Size = new System.Drawing.Size(580, 290);
	this.pemPage.TabIndex = 3;
	this.pemPage.Text = "PEM";
	// 
	// pemFileGroup
	// 
	this.pemFileGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.pemFileGroup.Controls.Add(this.pemPasswordLabel);
	this.pemFileGroup.Controls.Add(this.pemPassword);
	this.pemFileGroup.Controls.Add(this.pemLocationLabel);
	this.pemFileGroup.Controls.Add(this.pemOpenButton);
	this.pemFileGroup.Controls.Add(this.pemFileLocation);
	this.pemFileGroup.Controls.Add(this.pemBrowseButton);
	this.pemFileGroup.Location = new System.Drawing.Point(3, 3);
	this.pemFileGroup.Name = "XC";
	this.pemFileGroup.Size = new System.Drawing.Size(574, 74);
	this.pemFileGroup.TabIndex = 0;
	this.pemFileGroup.TabStop = false;
	this.pemFileGroup.Text = "PEM File";
	// 
	// pemPasswordLabel
	// 
	this.pemPasswordLabel.Location = new System.Drawing.Point(6, 50);
	this.pemPasswordLabel.Name = "XN";
	this.pemPasswordLabel.Size = new System.Drawing.Size(120, 13);
	this.pemPasswordLabel.TabIndex = 3;
	this.pemPasswordLabel.Text = "Password (Optional):";
	// 
	// pemPassword
	// 
	this.pemPassword.Location = new System.Drawing.Point(132, 47);
	this.pemPassword.Name = "XI";
	this.pemPassword.PasswordChar = '*';
	this.pemPassword.Size = new System.Drawing.Size(200, 20);
	this.pemPassword.TabIndex = 4;

            // 
            // pemLocationLabel
            // 
            this.pemLocationLabel.Location = new System.Drawing.Point(6, 21);
	this.pemLocationLabel.Name = "Xy";
	this.pemLocationLabel.Size = new System.Drawing.Size(120, 13);
	this.pemLocationLabel.TabIndex = 0;
	this.pemLocationLabel.Text = "PEM File Location:";
	// 
	// pemOpenButton
	// 
	this.pemOpenButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.pemOpenButton.Location = new System.Drawing.Point(493, 45);
	this.pemOpenButton.Name = "bPEMOpen";
	this.pemOpenButton.Size = new System.Drawing.Size(75, 23);
	this.pemOpenButton.TabIndex = 5;
	this.pemOpenButton.Text = "Open";
	this.pemOpenButton.Click += new System.EventHandler(this.OnOpenClick);
	// 
	// pemFileLocation
	// 
	this.pemFileLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.pemFileLocation.Location = new System.Drawing.Point(132, 18);
	this.pemFileLocation.Name = "Xf";
	this.pemFileLocation.Size = new System.Drawing.Size(355, 20);
	this.pemFileLocation.TabIndex = 1;
	// 
	// pemBrowseButton
	// 
	this.pemBrowseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.pemBrowseButton.Location = new System.Drawing.Point(493, 16);
	this.pemBrowseButton.Name = "bPEMBrowse";
	this.pemBrowseButton.Size = new System.Drawing.Size(75, 23);
	this.pemBrowseButton.TabIndex = 2;
	this.pemBrowseButton.Text = "Browse...";
	this.pemBrowseButton.Click += new System.EventHandler(this.OnBrowseClick);
	// 
	// pemKeyGroup
	// 
	this.pemKeyGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.pemKeyGroup.Controls.Add(this.pemKeyData);
	this.pemKeyGroup.Location = new System.Drawing.Point(3, 83);
	this.pemKeyGroup.Name = "ED";
	this.pemKeyGroup.Size = new System.Drawing.Size(574, 204);
	this.pemKeyGroup.TabIndex = 1;
	this.pemKeyGroup.TabStop = false;
	this.pemKeyGroup.Text = "PEM-Encoded Key";
	// 
	// pemKeyData
	// 
	this.pemKeyData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	// A fixed-width font keeps the lines of encoded key text aligned.
	this.pemKeyData.Font = new System.Drawing.Font("Courier New", 8.25F);
	this.pemKeyData.Location = new System.Drawing.Point(6, 19);
	this.pemKeyData.Multiline = true;
	this.pemKeyData.Name = "Eo";
	this.pemKeyData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
	this.pemKeyData.Size = new System.Drawing.Size(562, 179);
	this.pemKeyData.TabIndex = 0;
	// 
	// publicKeyPage
	// 
	this.publicKeyPage.Controls.Add(this.publicKeyDataGroup);
	this.publicKeyPage.Controls.Add(this.publicKeyFileGroup);
	this.publicKeyPage.Location = new System.Drawing.Point(4, 22);
	this.publicKeyPage.Name = "b";
	this.publicKeyPage.Size = new System.Drawing.Size(580, 290);
	this.publicKeyPage.TabIndex = 4;
	this.publicKeyPage.Text = "Public Key / Certificate";
	// 
	// publicKeyDataGroup
	// 
	this.publicKeyDataGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.publicKeyDataGroup.Controls.Add(this.publicKeyData);
	this.publicKeyDataGroup.Location = new System.Drawing.Point(3, 55);
	this.publicKeyDataGroup.Name = "EM";
	this.publicKeyDataGroup.Size = new System.Drawing.Size(574, 232);
	this.publicKeyDataGroup.TabIndex = 1;
	this.publicKeyDataGroup.TabStop = false;
	this.publicKeyDataGroup.Text = "Public Key Data";
	// 
	// publicKeyData
	// 
	this.publicKeyData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.publicKeyData.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
	this.publicKeyData.Location = new System.Drawing.Point(6, 19);
	this.publicKeyData.Multiline = true;
	this.publicKeyData.Name = "Eh";
	this.publicKeyData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
	this.publicKeyData.Size = new System.Drawing.Size(562, 207);
	this.publicKeyData.TabIndex = 0;
	// ModifiedChanged fires when the Modified flag changes in either direction.
	// OnPublicKeyDataChanged therefore checks Modified before parsing.
	this.publicKeyData.ModifiedChanged += new System.EventHandler(this.OnPublicKeyDataChanged);
	// 
	// publicKeyFileGroup
	// 
	this.publicKeyFileGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.publicKeyFileGroup.Controls.Add(this.publicKeyOpenButton);
	this.publicKeyFileGroup.Controls.Add(this.publicKeyLocation);
	this.publicKeyFileGroup.Controls.Add(this.publicKeyBrowseButton);
	this.publicKeyFileGroup.Location = new System.Drawing.Point(3, 3);
	this.publicKeyFileGroup.Name = "EU";
	this.publicKeyFileGroup.Size = new System.Drawing.Size(574, 46);
	this.publicKeyFileGroup.TabIndex = 0;
	this.publicKeyFileGroup.TabStop = false;
	this.publicKeyFileGroup.Text = "Public Key";
	// 
	// publicKeyOpenButton
	// 
	this.publicKeyOpenButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.publicKeyOpenButton.Location = new System.Drawing.Point(493, 17);
	this.publicKeyOpenButton.Name = "EK";
	this.publicKeyOpenButton.Size = new System.Drawing.Size(75, 23);
	this.publicKeyOpenButton.TabIndex = 2;
	this.publicKeyOpenButton.Text = "Open";
	this.publicKeyOpenButton.Click += new System.EventHandler(this.OnOpenClick);
	// 
	// publicKeyLocation
	// 
	this.publicKeyLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.publicKeyLocation.Location = new System.Drawing.Point(6, 19);
	this.publicKeyLocation.Name = "Er";
	this.publicKeyLocation.Size = new System.Drawing.Size(400, 20);
	this.publicKeyLocation.TabIndex = 0;
	// 
	// publicKeyBrowseButton
	// 
	this.publicKeyBrowseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.publicKeyBrowseButton.Location = new System.Drawing.Point(412, 17);
	this.publicKeyBrowseButton.Name = "ET";
	this.publicKeyBrowseButton.Size = new System.Drawing.Size(75, 23);
	this.publicKeyBrowseButton.TabIndex = 1;
	this.publicKeyBrowseButton.Text = "Browse...";
	this.publicKeyBrowseButton.Click += new System.EventHandler(this.OnBrowseClick);
	// 
	// sshKeyPage
	// 
	this.sshKeyPage.Controls.Add(this.sshKeyFileGroup);
	this.sshKeyPage.Controls.Add(this.sshKeyDataGroup);
	this.sshKeyPage.Location = new System.Drawing.Point(4, 22);
	this.sshKeyPage.Name = "S";
	this.sshKeyPage.Size = new System.Drawing.Size(580, 290);
	this.sshKeyPage.TabIndex = 5;
	this.sshKeyPage.Text = "SSH Public Key";
	// 
	// sshKeyDataGroup
	// 
	this.sshKeyDataGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.sshKeyDataGroup.Controls.Add(this.sshKeyData);
	this.sshKeyDataGroup.Location = new System.Drawing.Point(3, 55);
	this.sshKeyDataGroup.Name = "XL";
	this.sshKeyDataGroup.Size = new System.Drawing.Size(574, 232);
	this.sshKeyDataGroup.TabIndex = 1;
	this.sshKeyDataGroup.TabStop = false;
	this.sshKeyDataGroup.Text = "SSH Public Key Data";
	// 
	// sshKeyData
	// 
	this.sshKeyData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	this.sshKeyData.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
	this.sshKeyData.Location = new System.Drawing.Point(6, 19);
	this.sshKeyData.Multiline = true;
	this.sshKeyData.Name = "XV";
	this.sshKeyData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
	this.sshKeyData.Size = new System.Drawing.Size(562, 207);
	this.sshKeyData.TabIndex = 0;
	// Same ModifiedChanged wiring as the public key box, so programmatic resets of Modified reach
	// the handler and must be filtered there.
	this.sshKeyData.ModifiedChanged += new System.EventHandler(this.OnSshKeyDataChanged);
	// 
	// sshKeyFileGroup
	// 
	this.sshKeyFileGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.sshKeyFileGroup.Controls.Add(this.sshOpenButton);
	this.sshKeyFileGroup.Controls.Add(this.sshKeyLocation);
	this.sshKeyFileGroup.Controls.Add(this.sshBrowseButton);
	this.sshKeyFileGroup.Location = new System.Drawing.Point(3, 3);
	this.sshKeyFileGroup.Name = "XJ";
	this.sshKeyFileGroup.Size = new System.Drawing.Size(574, 46);
	this.sshKeyFileGroup.TabIndex = 0;
	this.sshKeyFileGroup.TabStop = false;
	this.sshKeyFileGroup.Text = "SSH Public Key";
	// 
	// sshOpenButton
	// 
	this.sshOpenButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.sshOpenButton.Location = new System.Drawing.Point(493, 17);
	this.sshOpenButton.Name = "XD";
	this.sshOpenButton.Size = new System.Drawing.Size(75, 23);
	this.sshOpenButton.TabIndex = 2;
	this.sshOpenButton.Text = "Open";
	this.sshOpenButton.Click += new System.EventHandler(this.OnOpenClick);
	// 
	// sshKeyLocation
	// 
	this.sshKeyLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	this.sshKeyLocation.Location = new System.Drawing.Point(6, 19);
	this.sshKeyLocation.Name = "Xb";
	this.sshKeyLocation.Size = new System.Drawing.Size(400, 20);
	this.sshKeyLocation.TabIndex = 0;
	// 
	// sshBrowseButton
	// 
	this.sshBrowseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
	this.sshBrowseButton.Location = new System.Drawing.Point(412, 17);
	this.sshBrowseButton.Name = "Xo";
	this.sshBrowseButton.Size = new System.Drawing.Size(75, 23);
	this.sshBrowseButton.TabIndex = 1;
	this.sshBrowseButton.Text = "Browse...";
	this.sshBrowseButton.Click += new System.EventHandler(this.OnBrowseClick);
	// 
	// CertificateSelectorForm
	// 
	this.AcceptButton = this.okButton;
	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	this.CancelButton = this.cancelButton;
	this.ClientSize = new System.Drawing.Size(612, 369);
	this.Controls.Add(this.storeTabs);
	this.Controls.Add(this.okButton);
	this.Controls.Add(this.createCertificateButton);
	this.Controls.Add(this.clearButton);
	this.Controls.Add(this.cancelButton);
	// The fixed dialog border stops the user from resizing away from ClientSize.
	this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	this.Name = "CertificateSelectorForm";
	this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
	// Default caption for public-key mode; the constructor replaces it in private-key mode.
	this.Text = "Select a Public Key or Certificate";
	this.storeTabs.ResumeLayout(false);
	this.userStorePage.ResumeLayout(false);
	this.userAccountGroup.ResumeLayout(false);
	this.userCertificatesGroup.ResumeLayout(false);
	this.userStoreGroup.ResumeLayout(false);
	this.systemStorePage.ResumeLayout(false);
	this.systemCertificatesGroup.ResumeLayout(false);
	this.systemStoreGroup.ResumeLayout(false);
	this.pfxStorePage.ResumeLayout(false);
	this.pfxCertificatesGroup.ResumeLayout(false);
	this.pfxFileGroup.ResumeLayout(false);
	// PerformLayout after resuming applies the pending layout for the groups that contain text
	// boxes.
	this.pfxFileGroup.PerformLayout();
	this.pemPage.ResumeLayout(false);
	this.pemFileGroup.ResumeLayout(false);
	this.pemFileGroup.PerformLayout();
	this.pemKeyGroup.ResumeLayout(false);
	this.pemKeyGroup.PerformLayout();
	this.publicKeyPage.ResumeLayout(false);
	this.publicKeyDataGroup.ResumeLayout(false);
	this.publicKeyDataGroup.PerformLayout();
	this.publicKeyFileGroup.ResumeLayout(false);
	this.publicKeyFileGroup.PerformLayout();
	this.sshKeyPage.ResumeLayout(false);
	this.sshKeyDataGroup.ResumeLayout(false);
	this.sshKeyDataGroup.PerformLayout();
	this.sshKeyFileGroup.ResumeLayout(false);
	this.sshKeyFileGroup.PerformLayout();
	this.ResumeLayout(false);

}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Deselects rows in all three certificate lists and forgets the choice. The PEM, public
		/// key and SSH text boxes keep their text.
		/// </summary>
		private void OnClearClick(object sender, System.EventArgs e)
		{
			this.systemCertificateList.SelectedItems.Clear();
			this.userCertificateList.SelectedItems.Clear();
			this.pfxCertificateList.SelectedItems.Clear();

			this.selectedCertificate = null;
			this.clearButton.Enabled = false;
		}

		/// <summary>
		/// Runs on every tab switch, and also from the constructor and SetSelectedCertificate with
		/// null arguments, which it does not read. It first disables OK and hides the create
		/// button. Only the system and user store tabs then reload their store names; the file and
		/// key tabs keep whatever they showed.
		/// </summary>
		private void OnTabChanged(object sender, System.EventArgs e)
		{
			this.okButton.Enabled = false;
			this.createCertificateButton.Visible = false;
			if (this.storeTabs.SelectedTab == this.systemStorePage)
			{
				this.createCertificateButton.Visible = true;
				// Store type 1 lists the local machine stores into the system combo box. Selecting
				// the first name then loads its certificates.
				this.LoadStoreNames(1, this.systemStoreName);
			}
			else if (this.storeTabs.SelectedTab == this.userStorePage)
			{
				this.LoadUserStores();
			}
		}

		#endregion

		#region ICertificateCallback Members

		/// <summary>
		/// Callbacks that this dialog has no use for are left empty. Only AddEncodedName and ReportInfo gather data.
		/// </summary>
		void ICertificateCallback.FilterCandidates(byte[] data, string name, string value, string detail, int first, int second) {}
		/// <summary>
		/// Builds a CertificateItem from the generator's current multibyte flag, raw bytes and
		/// password, plus the reported subject. The item is kept unless the form is in private-key
		/// mode and the entry has no private key. For example, in public mode every reported entry
		/// is kept, while in private mode an entry reported with hasPrivateKey false is dropped.
		/// </summary>
		void ICertificateCallback.AddEncodedName(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, bool hasPrivateKey)
		{
			if (!this.isPrivateKeyMode || hasPrivateKey)
			{
				this.loadedCertificates.Add(new CertificateItem(this.certificateGenerator.GetMultibyteFlag(), this.certificateGenerator.GetRawBytes(), this.certificateGenerator.GetPassword(), certSubject));
			}
		}

		void ICertificateCallback.ReportWarning(string text, int code, string detail, int kind) {}
		void ICertificateCallback.ReportProgress(int code, string message, string detail) {}
		void ICertificateCallback.ReportError(int code, string message) {}
		/// <summary>
		/// Collects each reported store name so LoadStoreNames can copy it into the combo box.
		/// </summary>
		void ICertificateCallback.ReportInfo(string storeName)
		{
			this.storeNames.Add(storeName);
		}
		#endregion

		#region Helper Functions

		/// <summary>
		/// Returns the current choice. It is null before any selection, after Clear, or after the
		/// public key or SSH text is emptied.
		/// </summary>
		protected CertificateItem GetSelectedCertificate()
		{
			return this.selectedCertificate;
		}
		/// <summary>
		/// Restores an earlier choice. The first switch picks the tab from the item's GetStoreType() value,
		/// the tab refresh loads store names, and the second switch reselects the item within that
		/// tab. A null item falls back to the system store tab. A GetStoreType() value not listed leaves the
		/// tab unchanged.
		/// </summary>
		protected void SetSelectedCertificate(CertificateItem certificate)
		{
			try
			{
				if (certificate != null)
				{
					switch (certificate.GetStoreType())
					{
						case 0:
							this.storeTabs.SelectedTab = this.userStorePage;
							break;
						case 1:
							this.storeTabs.SelectedTab = this.systemStorePage;
							break;
						case 2:
							this.storeTabs.SelectedTab = this.pfxStorePage;
							break;
						case 6:
							this.storeTabs.SelectedTab = this.pemPage;
							break;
						// Store types 8 and 9 share the public key tab; ShowPublicKey later fills
						// that tab differently for 8.
						case 8:
						case 9:
							this.storeTabs.SelectedTab = this.publicKeyPage;
							break;
						case 10:
							this.storeTabs.SelectedTab = this.sshKeyPage;
							break;
					}
				}
				else
				{
					this.storeTabs.SelectedTab = this.systemStorePage;
				}
				// The tab refresh runs before the reselect. It reloads the store names and,
				// through the combo selection, the certificate rows, which would wipe any
				// selection made earlier.
				this.OnTabChanged(null, null);

				if (certificate != null)
				{
					switch (certificate.GetStoreType())
					{
						case 0:
							this.SelectCertificate(this.userCertificateList, certificate);
							break;
						case 1:
							this.SelectCertificate(this.systemCertificateList, certificate);
							break;
						case 2:
							// The PFX path and password come back from the item. The file is
							// reopened as store type 2 and its rows are reloaded before the item
							// can be matched among them.
							this.pfxFileLocation.Text = CertificateHelper.ToText(certificate.GetPayload());
							this.pfxPassword.Text = certificate.GetPassword();
							this.OpenStore(2, this.pfxFileLocation.Text, this.pfxPassword.Text);
							this.LoadCertificates(this.pfxCertificateList);
							this.SelectCertificate(this.pfxCertificateList, certificate);
							break;
						case 6:
							this.ShowPemKey(certificate);
							break;
						case 8:
						case 9:
							this.ShowPublicKey(certificate);
							break;
						case 10:
							this.ShowSshKey(certificate);
							break;
					}
				}
			}
			catch (System.Exception ex)
			{
				// Any exception while restoring is shown in a message box instead of reaching the
				// caller. Tab and selection changes made before the failure stay in place.
				System.Windows.Forms.MessageBox.Show(this, ex.Message, "Error Reloading Certificate", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		private void LoadUserStores()
		{
			string domainName = System.Environment.UserDomainName;
			string userName = System.Environment.UserName;

			if (domainName.Length > 0)
			{
				this.userAccountLabel.Text = domainName + "\\" + userName;
			}
			else
			{
				this.userAccountLabel.Text = userName;
			}

			this.LoadStoreNames(0, this.userStoreName);
		}

		/// <summary>
		/// Fills a store-name combo box for store type 0, through ListCurrentUserStores, or store
		/// type 1, through ListLocalMachineStores. SetStoreType runs before the switch, so for any
		/// other type the type is still set but nothing is listed and the combo box ends empty.
		/// </summary>
		private void LoadStoreNames(int storeType, System.Windows.Forms.ComboBox storeList)
		{
			// Cleared first so names from an earlier listing do not mix in. The only shown code
			// that adds to storeNames is ReportInfo, the callback this form handed to the
			// generator.
			this.storeNames.Clear();
			storeList.Items.Clear();
			this.certificateGenerator.SetStoreType(storeType);
			switch (storeType)
			{		
				case 0:
					this.certificateGenerator.ListCurrentUserStores();
					break;
				case 1:
					this.certificateGenerator.ListLocalMachineStores();
					break;
			}
			foreach (string storeName in this.storeNames)
			{
				storeList.Items.Add(storeName);
			}
			// Clearing Items leaves no selection, so setting index 0 changes it and raises
			// SelectedIndexChanged, which opens the first store and loads its certificates. With
			// no names, no store is opened and the certificate list keeps its rows.
			if (storeList.Items.Count > 0)
			{
				storeList.SelectedIndex = 0;
			}
			// Cleared again so the buffer is empty between listings.
			this.storeNames.Clear();
		}

		/// <summary>
		/// Points the shared generator at a store by setting the type, then the password, then the
		/// store name converted with CertificateHelper.ToBytes as its data. It opens nothing
		/// itself; LoadCertificates enumerates afterwards. For PFX the store name is the file path
		/// and the password is the file password, while the system and user handlers pass an empty
		/// password.
		/// </summary>
		private void OpenStore(int storeType, string storeName, string password)
		{
			this.certificateGenerator.SetStoreType(storeType);
			this.certificateGenerator.SetPassword(password);
			this.certificateGenerator.SetCertData(CertificateHelper.ToBytes(storeName));
		}

		private void OnUserStoreChanged(object sender, System.EventArgs e)
		{
			// The sender is the user combo box, and its SelectedItem is the chosen store name.
			this.OpenStore(0, (string)((System.Windows.Forms.ComboBox)sender).SelectedItem, "");
			this.LoadCertificates(this.userCertificateList);
		}

		private void OnSystemStoreChanged(object sender, System.EventArgs e)
		{
			// Same as the user handler, but with store type 1 for the local machine stores.
			this.OpenStore(1, (string)((System.Windows.Forms.ComboBox)sender).SelectedItem, "");
			this.LoadCertificates(this.systemCertificateList);
		}

		/// <summary>
		/// Refills a certificate list view from the store the generator was last pointed at by
		/// OpenStore. Each row shows the subject, the GetIdentifier() text and a short expiry date,
		/// and keeps its item in Tag. The first row is then selected, which also sets
		/// selectedCertificate and enables OK and Clear.
		/// </summary>
		private void LoadCertificates(System.Windows.Forms.ListView certificateList)
		{
			// Rows are cleared first, so an enumeration that reports nothing or throws leaves an
			// empty list.
			certificateList.Items.Clear();
			certificateList.Focus();
			// loadedCertificates is shared with the AddEncodedName callback. It is cleared before enumeration
			// so that rows from an earlier store do not reappear, and cleared again afterwards so
			// the items are held only by the list rows' Tag values.
			this.loadedCertificates.Clear();
			// The loop below reads whatever AddEncodedName appended to loadedCertificates during
			// this call.
			this.certificateGenerator.GetStoreContents();
			foreach (CertificateItem certificate in this.loadedCertificates)
			{
				System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
				item.Text = certificate.GetSubjectName();
				item.SubItems.Add(certificate.GetIdentifier());

				// Expiry text that does not match the parse pattern throws here, after the earlier
				// rows were already added.
				item.SubItems.Add(CertificateSelectorForm.FormatExpirationDate(certificate.GetValidTo()));

				// The item travels with its row in Tag, and the selection handlers read it back
				// from there.
				item.Tag = certificate;
				certificateList.Items.Add(item);
			}
			this.loadedCertificates.Clear();
			if (certificateList.Items.Count > 0)
			{
				// Matching in SelectCertificate is by subject. If later rows share the first row's
				// subject, the last of them ends up as selectedCertificate.
				this.SelectCertificate(certificateList, (CertificateItem)certificateList.Items[0].Tag);
			}
		}


		/// <summary>
		/// Takes the clicked list's single selected row as the choice. Unlike SelectCertificate, it
		/// also hands the item to certificateGenerator.SetCertificate. A click that leaves no row
		/// selected changes nothing.
		/// </summary>
		private void OnCertificateListClick(object sender, System.EventArgs e)
		{
		System.Windows.Forms.ListView certificateList = sender as System.Windows.Forms.ListView;
		if (certificateList != null && certificateList.SelectedItems.Count > 0) 
		{
		this.selectedCertificate = (CertificateItem)certificateList.SelectedItems[0].Tag;
		this.certificateGenerator.SetCertificate(this.selectedCertificate);
		clearButton.Enabled = okButton.Enabled = true;
		}
		}
		/// <summary>
		/// Selects rows whose subject matches the given item's subject, compared with
		/// CertificateHelper.SameDistinguishedName, and makes the matched row's item the choice.
		/// With no match, nothing stays selected, while selectedCertificate and the buttons keep
		/// their previous state. With several matches the loop visits each and the last one wins.
		/// The argument must not be null whenever the list has rows, because its subject is read
		/// for each row.
		/// </summary>
		private void SelectCertificate(System.Windows.Forms.ListView certificateList, CertificateItem certificate)
		{
			// The earlier selection is cleared so that only a matching row ends up selected.
			certificateList.SelectedItems.Clear();
			certificateList.Focus();

			foreach (System.Windows.Forms.ListViewItem item in certificateList.Items)
			{
				CertificateItem candidate = (CertificateItem)item.Tag;
				if (CertificateHelper.SameDistinguishedName(certificate.GetSubjectName(), candidate.GetSubjectName()))
				{
					item.Selected = true;
					item.Focused = true;
					// The row's own item is kept rather than the argument, so the choice is the
					// instance stored in Tag.
					this.selectedCertificate = candidate;

					this.clearButton.Enabled = this.okButton.Enabled = true;
				}
			}
		}
		
		/// <summary>
		/// The last branch serves the PEM browse button. In private-key mode it offers .pem and
		/// .priv files; otherwise it offers public .pem and .pub files, with .priv as a second
		/// filter entry.
		/// </summary>
		private void OnBrowseClick(object sender, System.EventArgs e)
		{
			if (sender == this.pfxBrowseButton)
			{
				this.BrowseForFile(this.pfxFileLocation, "PFX Files (*.pfx;*.p12)|*.pfx;*.p12");
			}
			else if (sender == this.publicKeyBrowseButton)
			{
				this.BrowseForFile(this.publicKeyLocation, "Certificate Files (*.cer;*.der)|*.cer;*.der");
			}
			else if (sender == this.sshBrowseButton)
			{
				// The '*' pattern matches any file name.
				this.BrowseForFile(this.sshKeyLocation, "SSH Public Key Files (*)|*");
			}
			else
			{
				if(this.isPrivateKeyMode == true)
				{
					this.BrowseForFile(this.pemFileLocation, "Private Key Files (*.pem;*.priv)|*.pem;*.priv");
				}
				else
				{
					this.BrowseForFile(this.pemFileLocation, "Public Key Files (*.pem;*.pub)|*.pem;*.pub|Private Key Files (*.priv)|*.priv");
				}
			}
		}

		/// <summary>
		/// Appends an all-files entry to the given filter. For example, the PFX filter becomes "PFX
		/// Files (*.pfx;*.p12)|*.pfx;*.p12|All Files (*.*)|*.*". The path goes into the target box
		/// only on OK; Cancel leaves it unchanged. Nothing is opened until the matching Open button
		/// is pressed.
		/// </summary>
		private void BrowseForFile(System.Windows.Forms.TextBox target, string filter)
		{
			this.openFileDialog.Filter = (filter + "|All Files (*.*)|*.*");
			if (this.openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				target.Text = this.openFileDialog.FileName;
			}
		}

		/// <summary>
		/// Fills the PEM tab from an item: the location from GetPayload() converted to text, the
		/// password from GetPassword() and the key text from GetKeyPem(). The item then becomes the
		/// choice, and OK and Clear are enabled.
		/// </summary>
		private void ShowPemKey(CertificateItem certificate)
		{
			this.pemFileLocation.Text = CertificateHelper.ToText(certificate.GetPayload());
			this.pemPassword.Text = certificate.GetPassword();

			this.pemKeyData.Text = certificate.GetKeyPem();
			string encodedKey = CertificateHelper.ToText(certificate.GetCertificateBytes());
			// The encoded key is appended on a new line only when it is not empty, so a key
			// without that part shows just the GetKeyPem() text.
			if (encodedKey.Length > 0)
			{
				this.pemKeyData.Text += "\r\n" + encodedKey;
			}

			this.selectedCertificate = certificate;
			this.clearButton.Enabled = this.okButton.Enabled = true;
		}

		/// <summary>
		/// Acts only when Modified is true, that is after the user edits the text. ShowPublicKey
		/// resets Modified to false, which raises the event again, but that event is ignored here.
		/// Empty text clears the choice; any other text is turned into bytes and wrapped in a
		/// CertificateItem. If that throws, the error is shown and Modified stays true, so later
		/// edits raise no ModifiedChanged until something resets the flag.
		/// </summary>
		private void OnPublicKeyDataChanged(object sender, System.EventArgs e)
		{
			if (this.publicKeyData.Modified)
			{
				try
				{
					string keyText = this.publicKeyData.Text;
					if (keyText.Length == 0)
					{
						this.ShowPublicKey(null);
					}
					else
					{
						this.ShowPublicKey(new CertificateItem(CertificateHelper.ToBytes(keyText)));
					}
				}
				catch (System.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(this, ex.Message, "Error Parsing Public Key Data", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// A null item disables OK and Clear. In every case the Modified flag is reset and the
		/// item, null or not, becomes the choice.
		/// </summary>
		private void ShowPublicKey(CertificateItem certificate)
		{
			if (certificate != null)
			{
				// For GetStoreType() value 8, the location box and the key text come from GetPayload() and GetCertificateBytes(). For
				// any other value, GetPayload() is shown as the key text and the location is blanked.
				if (certificate.GetStoreType() == 8)
				{
					this.publicKeyLocation.Text = CertificateHelper.ToText(certificate.GetPayload());
					this.publicKeyData.Text = CertificateHelper.ToText(certificate.GetCertificateBytes());
				}
				else
				{
					this.publicKeyLocation.Text = "";
					this.publicKeyData.Text = CertificateHelper.ToText(certificate.GetPayload());
				}
				this.clearButton.Enabled = this.okButton.Enabled = true;
			}
			else
			{
				this.clearButton.Enabled = this.okButton.Enabled = false;
			}

			// Resetting Modified re-arms ModifiedChanged, so the next user edit is parsed again.
			this.publicKeyData.Modified = false;
			this.selectedCertificate = certificate;
		}

		/// <summary>
		/// Follows the same pattern as OnPublicKeyDataChanged, but typed text becomes a store type
		/// 10 item with an empty password and the same "*" argument as the SSH Open path.
		/// </summary>
		private void OnSshKeyDataChanged(object sender, System.EventArgs e)
		{
			if (this.sshKeyData.Modified)
			{
				try
				{
					string keyText = this.sshKeyData.Text;
					if (keyText.Length == 0)
					{
						this.ShowSshKey(null);
					}
					else
					{
						this.ShowSshKey(new CertificateItem(10, CertificateHelper.ToBytes(keyText), "", "*"));
					}
				}
				catch (System.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(this, ex.Message, "Error Parsing SSH Public Key Data", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// The text box is rewritten from the item's GetCertificateBytes(). After a file open or a
		/// parse, it shows that text in place of what was there.
		/// </summary>
		private void ShowSshKey(CertificateItem certificate)
		{
			if (certificate != null)
			{
				this.sshKeyData.Text = CertificateHelper.ToText(certificate.GetCertificateBytes());
				this.clearButton.Enabled = this.okButton.Enabled = true;
			}
			else
			{
				this.clearButton.Enabled = this.okButton.Enabled = false;
			}

			this.sshKeyData.Modified = false;
			this.selectedCertificate = certificate;
		}

		/// <summary>
		/// Dispatches by sender. The PFX button opens the file as store type 2 and lists its
		/// certificates. The PEM, public key and SSH buttons build an item straight from the typed
		/// path and show it. Errors from any branch, including bad expiry text while listing,
		/// appear in one message box.
		/// </summary>
		private void OnOpenClick(object sender, System.EventArgs e)
		{
			try
			{
				if (sender == this.pfxOpenButton)
				{
					this.OpenStore(2, this.pfxFileLocation.Text, this.pfxPassword.Text);
					this.LoadCertificates(this.pfxCertificateList);
				}
				else if (sender == this.pemOpenButton)
				{
					// Builds a store type 6 item from the PEM path and password; ShowPemKey then
					// shows its key text.
					this.ShowPemKey(new CertificateItem(6, this.pemFileLocation.Text, this.pemPassword.Text, "*"));
				}
				else if (sender == this.publicKeyOpenButton)
				{
					// The single-string constructor receives the certificate file path typed or
					// browsed on this tab.
					this.ShowPublicKey(new CertificateItem(this.publicKeyLocation.Text));
				}
				else if (sender == this.sshOpenButton)
				{
					// Builds a store type 10 item from the SSH key path with an empty password.
					this.ShowSshKey(new CertificateItem(10, this.sshKeyLocation.Text, "", "*"));
				}
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(this, ex.Message, "Error Opening File", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Asks for an account name and password. On OK it impersonates that account through
		/// userAccountStore and then lists the user stores again; Cancel does nothing. If
		/// ImpersonateUser throws, the store list is not reloaded and the message is shown.
		/// </summary>
		private void OnChangeUserClick(object sender, System.EventArgs e)
		{
			try
			{
				ChangeUserForm changeUserForm = new ChangeUserForm();
				// The dialog is shown owned by this form, and only an OK result continues.
				if (changeUserForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					this.userAccountStore.ImpersonateUser(changeUserForm.EnteredText(), changeUserForm.EnteredPassword());
					this.LoadUserStores();
				}
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(this, ex.Message, "Failed User Change", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// On Windows with major version 5 or lower, which covers XP and Server 2003, it only shows
		/// a message. Otherwise a second generator creates a server-authentication certificate in
		/// the selected system store, valid for 1825 days and signed with SHA-256. The system list
		/// is then reloaded and the new certificate selected.
		/// </summary>
		private void OnCreateCertificateClick(object sender, System.EventArgs e)
		{
			if (System.Environment.OSVersion.Version.Major <= 5)
			{
				System.Windows.Forms.MessageBox.Show("Unable to create a certificate in this version of Windows.  Please use the Windows Certificate Creation Tool (makecert.exe) \r\nto create a certificate with the Enhanced Key Usage OID '1.3.6.1.5.5.7.3.1'.");
			}
			else
			{
				// A separate generator keeps this operation from changing the store type, password
				// or data held by this.certificateGenerator.
				CertificateGenerator generator = new CertificateGenerator(null, new object());
				// UsePlatformSecurityAPI is switched off for the creation steps and switched back
				// on after CreateCertificate returns.
				generator.GetProperty2("UsePlatformSecurityAPI=false");
				// The new item must be set before GetCertificate() is used on the next line.
				generator.SetCertificate(new CertificateItem());
				generator.GetCertificate().SetExtendedKeyUsage("1.3.6.1.5.5.7.3.1"); // EKU server authentication
				generator.SetStoreType(1);
				// The target store name comes from the system store list, matching the store type
				// set above. If it has no selection, SelectedItem is null and that null is passed on.
				generator.SetCertData(CertificateHelper.StoreNameToBytes((string)this.systemStoreName.SelectedItem));

				generator.SetValidityDays(1825); // 5 year
				generator.SetCertSignatureAlgorithm("sha256");
				// The subject is a fixed common name, and the serial is a random non-negative int
				// from CreateSerialNumber.
				generator.CreateCertificate("CN=MelmeTroServer", CreateSerialNumber());
				generator.GetProperty2("UsePlatformSecurityAPI=true");

				// LoadCertificates enumerates the store that this.certificateGenerator was last
				// opened on. The button is visible only on the system tab, where
				// OnSystemStoreChanged opens the selected system store.
				this.LoadCertificates(this.systemCertificateList);
				if (this.systemCertificateList.Items.Count > 0)
				{
					// The new certificate is matched against the list rows by comparing GetSubjectName()
					// values, so a row whose GetSubjectName() value equals that of an existing certificate can
					// be selected in its place.
					this.SelectCertificate(this.systemCertificateList, generator.GetCertificate());
				}
			}
		}

		/// <summary>
		/// Reads four cryptographically random bytes as an Int32 and clears the sign bit, giving a
		/// value from 0 to 2147483647. For example, bytes that read as -1 (all bits set) become
		/// 2147483647, and bytes that read as int.MinValue become 0.
		/// </summary>
		private static int CreateSerialNumber()
		{
			byte[] bytes = new byte[4];
			using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return System.BitConverter.ToInt32(bytes, 0) & int.MaxValue;
		}

#endregion
	}
}
