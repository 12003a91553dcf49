namespace Hashing
{
	internal partial class CertificateManagerForm : System.Windows.Forms.Form, nsoftware.core.ICertmgrEvents
	{

		private static System.IFormatProvider formatProvider;
		protected System.Windows.Forms.CheckBox EnableAuthCheck;
		private ImpersonationHelper certificateCatalog;
		private System.Collections.ArrayList pendingItems;
		private System.Collections.ArrayList loadedItems;
		private bool isBusy;
		protected new System.Windows.Forms.Button CancelButton;
		protected System.Windows.Forms.Button BrowseButton;
		protected System.Windows.Forms.Button RemoveButton;
		protected System.Windows.Forms.TabControl mainTabs;
		protected System.Windows.Forms.TabPage GeneralTab;
		protected System.Windows.Forms.TabPage CertificatesTab;
		protected System.Windows.Forms.TabPage RequestTab;
		protected System.Windows.Forms.TabPage KeysTab;
		protected System.Windows.Forms.TabPage ImportTab;
		protected System.Windows.Forms.TabPage ExportTab;
		protected System.Windows.Forms.TabPage AdvancedTab;
		protected System.Windows.Forms.GroupBox GeneralGroupBox;
		protected System.Windows.Forms.GroupBox StoreGroupBox;
		protected System.Windows.Forms.ComboBox StoreComboBox;
		protected System.Windows.Forms.ListView CertificateList;
		protected System.Windows.Forms.ColumnHeader StoreNameHeader;
		protected System.Windows.Forms.ColumnHeader StoreTypeHeader;
		protected System.Windows.Forms.ColumnHeader StoreStatusHeader;
		protected System.Windows.Forms.GroupBox CertificateGroupBox;
		protected System.Windows.Forms.ListView CertificateListView;
		protected System.Windows.Forms.ColumnHeader CertificateNameHeader;
		protected System.Windows.Forms.ColumnHeader CertificateIssuerHeader;
		protected System.Windows.Forms.ColumnHeader CertificateExpiryHeader;
		protected System.Windows.Forms.GroupBox KeyGroupBox;
		protected System.Windows.Forms.ComboBox KeyComboBox;
		protected System.Windows.Forms.GroupBox DetailsGroup;
		protected System.Windows.Forms.GroupBox KeyListGroupBox;
		protected System.Windows.Forms.ListView KeyListView;
		protected System.Windows.Forms.ColumnHeader KeyNameHeader;
		protected System.Windows.Forms.ColumnHeader KeyAlgorithmHeader;
		protected System.Windows.Forms.ColumnHeader KeySizeHeader;
		protected System.Windows.Forms.GroupBox KeyUsageGroupBox;
		protected System.Windows.Forms.Button ViewButton;
		protected System.Windows.Forms.GroupBox PasswordGroupBox;
		protected System.Windows.Forms.TextBox PasswordTextBox;
		protected System.Windows.Forms.GroupBox ConfirmGroupBox;
		protected System.Windows.Forms.TextBox ConfirmPasswordTextBox;
		protected System.Windows.Forms.TextBox SubjectTextBox;
		protected System.Windows.Forms.GroupBox IssuerGroup;
		protected System.Windows.Forms.TextBox PathTextBox;
		protected System.Windows.Forms.GroupBox OutputGroupBox;
		protected System.Windows.Forms.Button IssuerBrowseButton;
		protected System.Windows.Forms.Button ImportButton;
		protected System.Windows.Forms.TextBox FilePathTextBox;
		protected System.Windows.Forms.OpenFileDialog openFileDialog;
		protected System.Windows.Forms.Label FileLabel;
		protected System.Windows.Forms.Button ExportButton;
		protected System.Windows.Forms.Label KeyPathLabel;
		protected System.Windows.Forms.TextBox AuthUserBox;
		protected System.Windows.Forms.Label AuthLabel;
		protected System.Windows.Forms.GroupBox DetailsGroupBox;
		protected System.Windows.Forms.Label ValidityLabel;
		protected System.Windows.Forms.TextBox ExportPathBox;
		protected System.Windows.Forms.Label IssuerLabel;
		protected System.Windows.Forms.Button CollectionUtil;
		protected System.Windows.Forms.TextBox ExportNameBox;
		protected System.Windows.Forms.Button RenewButton;
		protected System.Windows.Forms.GroupBox RequestGroupBox;
		protected System.Windows.Forms.Label CommonNameLabel;
		protected System.Windows.Forms.TextBox CommonNameTextBox;
		protected System.Windows.Forms.Label KeyLengthLabel;
		protected System.Windows.Forms.Button deleteButton;
		protected System.Windows.Forms.TextBox ChallengeTextBox;
		protected System.Windows.Forms.Button ChallengeButton;
		protected System.Windows.Forms.GroupBox ChallengeGroupBox;
		protected System.Windows.Forms.TextBox SerialTextBox;
		protected System.Windows.Forms.GroupBox SerialGroupBox;
		protected System.Windows.Forms.Button CloseButton;
		protected System.Windows.Forms.Button RefreshButton;
		protected System.Windows.Forms.TextBox PasswordBox;

		private System.Resources.ResourceManager resourceManager;
		private TeaAlgorithm.KeyMaterial formState;

		/// <summary>
		/// Parses the given text as a date and returns it reformatted as a string; the same static
		/// formatProvider is used for every call.
		/// </summary>
		private static string ResolveText(string e)
		{
			unchecked
			{
				System.DateTime parsed;

				System.IConvertible formatted;

				parsed = DateRecord.ParseDate<System.IFormatProvider, string, string>(e, BlobReaderBase.DecodeString(1284320978, 0, e), formatProvider, 357, 319);

				formatted = BlockHasher.FormatDate(ref parsed, 212, '\u0096');
				// FormatDate returns an IConvertible, and the cast to string throws
				// InvalidCastException if the value is not a string.
				return (string)formatted;
			}
		}

		/// <summary>
		/// Parameterless form opens in normal mode; all setup runs through the bool constructor.
		/// </summary>
		public CertificateManagerForm() : this(false) {}


		/// <summary>
		/// When e is true the form runs in restricted mode: it is renamed, retitled, and loses the
		/// export and advanced tabs.
		/// </summary>
		public CertificateManagerForm(bool e)
		{
			unchecked
			{
				formState.Primary = null;
				formState.Secondary = null;
				certificateCatalog = null;
				pendingItems = new System.Collections.ArrayList();
				loadedItems = new System.Collections.ArrayList();
				isBusy = false;

				// isBusy holds the restricted-mode flag from here on; the false assignment above
				// is overwritten before anything reads it.
				isBusy = e;
				// Controls must exist before anything below touches mainTabs or passes this form
				// on, so InitializeComponent comes first.
				InitializeComponent();

				// The form is passed twice, once for each constructor parameter of
				// CertificateManager; the form implements ICertmgrEvents, so it can serve as the
				// event sink.
				formState.Secondary = new CertificateManager(this, this);

				certificateCatalog = new ImpersonationHelper();

				// Restricted mode changes both the control name and the visible text, then drops
				// the two tabs from the tab control.
				if (isBusy)
				{
					AesEncryptor.SetControlName<System.Windows.Forms.Control, string>(this, ArgumentHelper.DecodeString(null, 7, 1027068562), 100, 'V');
					ControlTextApplier.ApplyText<System.Windows.Forms.Control, string>(this, BlobReaderBase.DecodeString(1284320941, 6, null), 752, '\u0296');
					// Removing a tab page from mainTabs.Controls takes it out of the tab strip;
					// the field still holds the page, so code using ExportTab or AdvancedTab must
					// not assume they are shown.
					mainTabs.Controls.Remove(ExportTab);
					mainTabs.Controls.Remove(AdvancedTab);
				}
				// Selecting the certificates tab after the removals keeps the starting tab the
				// same in both modes.
				mainTabs.SelectedTab = CertificatesTab;
				// The load handler is called directly with null sender and args, so OnFormLoad
				// must not dereference either.
				OnFormLoad(null, null);
			}
		}
	}
}
