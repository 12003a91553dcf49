/*
 * Builds a certificate-manager window. The constructor prepares an event buffer with empty error
 * and certificate lists and lays out the controls. It then attaches a CertificateManager, which
 * takes this form as its event interface, and a Codec.Impersonator. When built as restricted, it
 * sets form text from looked-up strings and drops two tabs. It then selects the keys tab and runs
 * the load handler directly. FormatText parses a date string using a looked-up format and the
 * shared formatProvider, then reformats it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using nsoftware.core;
using CertificateManager = App.Networking.CertificateManager;

namespace Ciphers
{
    internal partial class CertificateManagerForm : Form, ICertmgrEvents
    {
        private static IFormatProvider formatProvider;

        protected CheckBox ExportCheck;
        private CertificateInfo selectedCertificate;
        private CertificateManager activeFilter;
        private Codec.Impersonator certEvents;
        /// <summary>
        /// Ends up equal to the constructor's restricted argument; when true, the constructor trims
        /// the tab set and rewrites form text.
        /// </summary>
        private bool isBusy;

        protected Button closeButton;
        protected Button ImportButton;
        protected Button ApplyButton;
        protected TabControl mainTabs;
        protected TabPage TabCertificates;
        protected TabPage TabKeys;
        protected TabPage TabRequests;
        protected TabPage CertificatesTab;
        protected TabPage ImportTab;
        protected TabPage AdvancedTab;
        protected TabPage TabAbout;
        protected GroupBox storeGroup;
        protected GroupBox certListGroup;
        protected ComboBox FormatCombo;
        protected ListView certList;
        protected ColumnHeader subjectColumn;
        protected ColumnHeader NameColumn;
        protected ColumnHeader certNameHeader;
        protected GroupBox keyGroup;
        protected ListView keyList;
        protected ColumnHeader keyNameColumn;
        protected ColumnHeader NameColumn2;
        protected ColumnHeader IssuerColumn;
        protected GroupBox requestGroup;
        protected ComboBox keyStoreComboBox;
        protected GroupBox revocationGroup;
        protected GroupBox crlGroup;
        protected ListView CertificateList;
        protected ColumnHeader ExpiryColumn;
        protected ColumnHeader StatusColumn;
        protected ColumnHeader crlReasonColumn;
        protected GroupBox PasswordGroup;
        protected Button BrowseButton;
        protected GroupBox pathGroup;
        protected TextBox NameBox;
        protected GroupBox passwordGroup;
        protected TextBox SubjectBox;
        protected TextBox PathBox;
        protected GroupBox optionsGroup;
        protected TextBox IssuerBox;
        protected GroupBox FileGroup;
        protected Button BrowseButton2;
        protected Button OpenButton;
        protected TextBox FileNameBox;
        protected OpenFileDialog OpenDialog;
        protected Label NameLabel;
        protected Button chooseFileButton;
        protected Label ValueLabel;
        protected TextBox PasswordBox;
        protected Label ExpiryLabel;
        protected GroupBox hashGroup;
        protected Label statusLabel;
        protected TextBox PathTextBox;
        protected Label commonNameLabel;
        protected Button PathButton;
        protected TextBox DetailsBox;
        protected Button ExtractButton;
        protected GroupBox subjectGroup;
        protected Label countryLabel;
        protected TextBox PasswordTextBox;
        protected Label emailLabel;
        protected Button ConfirmButton;
        protected TextBox CountryTextBox;
        protected Button RemoveButton;
        protected GroupBox importGroupBox;
        protected TextBox KeyUsageBox;
        protected GroupBox DetailsGroup;
        protected Button SelectButton;
        protected Button ExportButton;
        protected TextBox CityTextBox;

        /// <summary>
        /// Holds the Errors and Certificates lists; each constructor call gives it a new buffer
        /// with fresh, empty ArrayLists.
        /// </summary>
        private CertificateManager.EventBuffers dataSource;

        /// <summary>
        /// Parses text into a DateTime using a looked-up format string and formatProvider, then
        /// passes it by reference to CertificateUtilities.FormatDate. The result comes back as
        /// IEquatable&lt;string&gt;, and the as cast yields null rather than throwing if it is not
        /// a string.
        /// </summary>
        private static string FormatText(string text)
        {
            DateTime date = FormatHelper.ParseDate<IFormatProvider, string, string>(text, MessageFormatter.GetString(8, 'à', 400651636, 1), formatProvider, 1023, 952);
            IEquatable<string> result = CertificateUtilities.FormatDate(ref date, 14, 115);
            return result as string;
        }

        /// <summary>
        /// Chains with restricted set to false, so every tab stays and no form text is rewritten.
        /// </summary>
        public CertificateManagerForm() : this(false) { }
        public CertificateManagerForm(bool restricted)
        {
            this.dataSource = new CertificateManager.EventBuffers();
            selectedCertificate = null;
            activeFilter = null;
            certEvents = null;
            {
                // Both lists are created before InitializeComponent, so the buffer holds no null
                // list for the rest of the constructor; the casts back to ArrayList succeed
                // because both objects are ArrayLists.
                IEnumerable errors = new ArrayList();
                this.dataSource.Errors = (ArrayList)errors;
            }
            {
                object certificates = new ArrayList();
                this.dataSource.Certificates = certificates as ArrayList;
            }
            isBusy = false;
            isBusy = restricted;
            // mainTabs and the tab pages are first dereferenced after this call; nothing earlier
            // in the constructor assigns them.
            this.InitializeComponent();
            // The form goes in as both constructor arguments; it implements ICertmgrEvents, so it
            // can serve as the manager's event interface.
            activeFilter = new CertificateManager(this, this);
            certEvents = new Codec.Impersonator();
            if (isBusy)
            {
                ControlBinder.Apply<string, Control>(this, ResourceLookup.GetString(16, 0, typeof(CertificateToolStrip), 54518244), 400, 458);
                ControlTextSetter.Apply<string, Control>(this, ResourceStrings.GetString(1595533379, null, 8), '\u000C', 126);
                // Restricted mode removes the advanced and about pages from mainTabs' page
                // collection, leaving the other pages in place.
                TabPageCollections.GetTabPages<TabControl>(mainTabs, 131, 154).Remove(this.AdvancedTab);
                TabPageCollections.GetTabPages<TabControl>(mainTabs, 499, 490).Remove(this.TabAbout);
            }
            // Runs in both modes, so TabKeys must not be among the pages removed above.
            mainTabs.SelectedTab = TabKeys;
            // Calls the load handler directly with a null sender and null arguments, so the
            // handler must accept nulls; it runs during construction, before the form can be
            // shown.
            OnFormLoad(null, null);
        }
    }
}
