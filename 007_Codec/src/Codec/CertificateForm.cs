/*
 * A tabbed Windows Forms dialog that also implements nsoftware.core.ICertmgrEvents, so it can act
 * as the event sink for the CertificateStore it creates. The constructor sets up a shared state
 * object, builds the controls, and then creates the store and a DataHelper. In service mode it
 * removes the Revocation and Tools tabs before opening on the General tab. FormatMessage turns a
 * date string into display text using a parser and a converter that share one static format
 * provider.
 */
namespace Codec {
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using nsoftware;

	internal partial class CertificateForm : System.Windows.Forms.Form, nsoftware.core.ICertmgrEvents {
		/// <summary>
		/// Because it is static, every instance of the form shares this one provider. FormatMessage
		/// hands it to the date parser.
		/// </summary>
		static System.IFormatProvider formatProvider;
		protected System.Windows.Forms.CheckBox AutoRenewCheckBox;
		/// <summary>
		/// Stays null until the constructor runs past InitializeComponent. It is then created with
		/// this form passed as both of its arguments.
		/// </summary>
		private CertificateStore certificateStore;
		/// <summary>
		/// Also null until after InitializeComponent, when the constructor assigns a fresh
		/// DataHelper.
		/// </summary>
		private DataHelper certificateList;
		protected System.Windows.Forms.Button CloseButton;
		protected System.Windows.Forms.Button ImportButton;
		protected System.Windows.Forms.Button DeleteButton2;
		protected System.Windows.Forms.TabControl MainTabControl;
		protected System.Windows.Forms.TabPage CertificatesTab;
		protected System.Windows.Forms.TabPage GeneralTab;
		protected System.Windows.Forms.TabPage RequestTab;
		protected System.Windows.Forms.TabPage ImportTab;
		protected System.Windows.Forms.TabPage ExportTab;
		protected System.Windows.Forms.TabPage RevocationTab;
		protected System.Windows.Forms.TabPage ToolsTab;
		protected System.Windows.Forms.GroupBox CertificatesGroup;
		protected System.Windows.Forms.GroupBox FilterGroup;
		protected System.Windows.Forms.ComboBox FilterComboBox;
		protected System.Windows.Forms.ListView FilterResultsList;
		protected System.Windows.Forms.ColumnHeader FilterNameColumn;
		protected System.Windows.Forms.ColumnHeader FilterSubjectColumn;
		protected System.Windows.Forms.ColumnHeader FilterExpiryColumn;
		protected System.Windows.Forms.GroupBox StoreGroup;
		protected System.Windows.Forms.ListView CertificateList;
		protected System.Windows.Forms.ColumnHeader StoreNameColumn;
		protected System.Windows.Forms.ColumnHeader ExpiryColumn;
		protected System.Windows.Forms.ColumnHeader StoreDateColumn;
		protected System.Windows.Forms.GroupBox KeyGroup;
		protected System.Windows.Forms.ComboBox KeyAlgorithmComboBox;
		protected System.Windows.Forms.GroupBox SubjectGroup;
		protected System.Windows.Forms.GroupBox ExtensionsGroup;
		protected System.Windows.Forms.ListView ExtensionsList;
		protected System.Windows.Forms.ColumnHeader ExtensionOidColumn;
		protected System.Windows.Forms.ColumnHeader ExtensionNameColumn;
		protected System.Windows.Forms.ColumnHeader ExtensionValueColumn;
		protected System.Windows.Forms.GroupBox ValidityGroup;
		protected System.Windows.Forms.Button BrowseButton;
		protected System.Windows.Forms.GroupBox CommonNameGroup;
		protected System.Windows.Forms.TextBox CommonNameTextBox;
		protected System.Windows.Forms.GroupBox DetailsGroupBox;
		protected System.Windows.Forms.TextBox OrganizationTextBox;
		protected System.Windows.Forms.TextBox CountryTextBox;
		protected System.Windows.Forms.GroupBox EmailGroup;
		protected System.Windows.Forms.TextBox EmailTextBox;
		protected System.Windows.Forms.GroupBox PasswordGroup;
		protected System.Windows.Forms.Button BrowseButton2;
		protected System.Windows.Forms.Button SaveButton;
		protected System.Windows.Forms.TextBox EmailTextBox2;
		protected System.Windows.Forms.OpenFileDialog FileOpenDialog;
		protected System.Windows.Forms.Label FilePathLabel;
		protected System.Windows.Forms.Button ChooseFileButton;
		protected System.Windows.Forms.Label PasswordLabel;
		protected System.Windows.Forms.TextBox AltNameTextBox;
		protected System.Windows.Forms.Label StatusLabel;
		protected System.Windows.Forms.GroupBox FileGroup;
		protected System.Windows.Forms.Label ExpiryLabel;
		protected System.Windows.Forms.TextBox ExpiryTextBox;
		protected System.Windows.Forms.Label IssuerLabel;
		protected System.Windows.Forms.Button DeleteButton;
		protected System.Windows.Forms.TextBox IssuerTextBox;
		protected System.Windows.Forms.Button RenewButton;
		protected System.Windows.Forms.GroupBox RevocationGroup;
		protected System.Windows.Forms.Label ReasonLabel;
		protected System.Windows.Forms.TextBox PasswordTextBox;
		protected System.Windows.Forms.Label SerialLabel;
		protected System.Windows.Forms.Button ChangePasswordButton;
		protected System.Windows.Forms.TextBox KeyTextBox;
		protected System.Windows.Forms.Button ExportKeyButton;
		protected System.Windows.Forms.GroupBox VerifyGroup;
		protected System.Windows.Forms.TextBox PathTextBox;
		protected System.Windows.Forms.GroupBox LogGroup;
		protected System.Windows.Forms.Button ClearLogButton;
		protected System.Windows.Forms.Button ViewButton;
		protected System.Windows.Forms.TextBox CommentTextBox;
		/// <summary>
		/// Per-form state: a context, two ArrayLists (Entries and Pending), and the IsDirty flag,
		/// which the constructor uses to carry the run_as_service choice.
		/// </summary>
		private Hash384Algorithm2.ResourceCache formState;

		private static string FormatMessage(string e) {
			// Parses e into a DateTime with the static formatProvider, then converts that value
			// back to text. The as cast returns null if the converter's result is not a string.
			DateTime @as = ParsingHelper.ParseDate<IFormatProvider, string, string>(e, StringDecoder.Decode(typeof(ResourceKey), 195682472, 9, 5), formatProvider, 406, 469);
			ICloneable text = DateConverter.ToText(ref @as, 293, 338);
			return text as string;
		}


		/// <summary>
		/// Constructors:
		/// </summary>

		public CertificateForm()
			: this(false) { }
		/// <summary>
		/// The parameterless constructor passes false, so callers who don't ask for service mode
		/// keep the full set of tabs.
		/// </summary>
		public CertificateForm(bool run_as_service) {
			// The state object and its lists are set up before InitializeComponent, so they
			// already exist when the controls are built.
			formState = new Hash384Algorithm2.ResourceCache();
			formState.Context = null;
			certificateStore = null;
			certificateList = null;
			formState.Entries = new System.Collections.ArrayList();
			formState.Pending = new System.Collections.ArrayList();
			formState.IsDirty = false;
			// From this point IsDirty holds the run_as_service argument, and it decides the
			// service-mode branch below.
			formState.IsDirty = run_as_service;
			InitializeComponent();
			// Both arguments are this form, which implements ICertmgrEvents. Creating the store
			// after InitializeComponent means the controls already exist when the form is passed
			// in.
			certificateStore = new CertificateStore(this, this);
			certificateList = new DataHelper();
			// In service mode, the constructor looks up a control, sets text on this form, and
			// removes the Revocation and Tools pages from MainTabControl. All other tabs stay.
			if (formState.IsDirty) {
				ControlHelper.FindControl<System.Windows.Forms.Control, string>(this, StringDecoder2.Decode(857409196, 'ö', 0), 'Ɋ', 595);
				ControlTextSetter.SetText<string, System.Windows.Forms.Control>(this, ChainBase.GetText(null, 3, 1432105790, 8), 875, '\u0330');
				(PatternMatcher.GetTabPages<System.Windows.Forms.TabControl>(this.MainTabControl, 88, 'y')).Remove(this.RevocationTab);
				(PatternMatcher.GetTabPages<System.Windows.Forms.TabControl>(this.MainTabControl, 159, '¾')).Remove(this.ToolsTab);
			}

			// Add any initialization after the InitializeComponent () call
			this.MainTabControl.SelectedTab = this.GeneralTab;
			// Calls the tab-selection handler once, with null sender and null arguments, so the
			// initially selected General tab gets handled without a user click. The handler
			// therefore has to tolerate nulls.
			OnTabSelected(null, null);
		}
	}
}
