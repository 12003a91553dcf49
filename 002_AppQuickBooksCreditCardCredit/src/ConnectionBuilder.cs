/*
 * Holds a data provider's connection settings in a DbConnectionStringBuilder that a property grid
 * can edit. Each of the 54 settings has a typed backing field and a text copy in the base keyword
 * dictionary, and every property setter writes both through SetBaseValue. The constructor runs
 * Clear, which puts each field at the value named in its DefaultValue attribute, and then applies
 * the given connection string or the one GetDefaultConnectionString builds. Keys, Clear and Remove
 * cover the same display-name keywords in the same order. The keyword indexer throws
 * ArgumentException for names that TryGetValue or TrySetValue reject, and two lazily built
 * collections hold extra properties and lowercase undocumented property names.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Data;
using System.Text.RegularExpressions;
namespace App.QuickBooks.CreditCardCredit
{
    [DefaultProperty("AutoStartRemoteConnector"), TypeConverter(typeof(SortedPropertyConverter))]
    internal partial class ConnectionBuilder : DbConnectionStringBuilder
    {
		/// <summary>
		/// Passes an empty string on, so SetConnectionString takes its default branch and the
		/// builder starts from the string GetDefaultConnectionString returns.
		/// </summary>
		public ConnectionBuilder() : this("")
		{
		}
		
		public ConnectionBuilder(string str)
		{
            // Must run before SetConnectionString. Until Clear runs, the backing fields hold CLR
            // zero values (null strings, false flags), so getters such as AutoStartRemoteConnector
            // would report false instead of their declared default of true.
            Clear();
            SetConnectionString(str);
        }
		
		/// <summary>
		/// Null and empty input are treated alike and both are replaced by the default string, so
		/// ConnectionString is never assigned null here. Any other text goes unchanged to the base
		/// class ConnectionString, and parsing, including any error for malformed text, happens
		/// there.
		/// </summary>
		public void SetConnectionString(string str)
		{
			if(string.IsNullOrEmpty(str))
			{
                ConnectionString = GetDefaultConnectionString();
            }
			else
			{
                ConnectionString = str;
            }
		}
		
		 /// <summary>
		 /// Formats the current Offline flag with string.Format, which writes a bool as True or
		 /// False. Right after Clear, offline is false, so the result is "Offline=False".
		 /// </summary>
		 public string GetDefaultConnectionString()
		{
			string str = string.Format("Offline={0}", Offline);
			return str;
		 }

        /// <summary>
        /// Held as a string, not a number, so the setter accepts any text without parsing or range
        /// checks. Clear and Remove put it back to "-1", the same value as the DefaultValue
        /// attribute, so a property grid treats the reset value as unchanged. RefreshProperties.All
        /// makes the grid re-read every property after this one changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), Category(""), DisplayName("Map To Long Varchar"), Description("This property controls whether or not a column is returned as SQL_LONGVARCHAR."), DefaultValue("-1")]
        public string MapToLongVarchar
        {
            // Reads only the backing field, never the base dictionary. Right after Clear it
            // returns "-1" even though the base dictionary then holds no entry for this keyword.
            get
            {
                string str = mapToLongVarchar;
                return str;
            }
            // Updates the field first, then SetBaseValue copies the value as text under "Map To
            // Long Varchar". That key must be spelled as in Keys and Remove, or Remove would
            // compare the right name but find no base entry to delete.
            set
            {
                mapToLongVarchar = value;
                SetBaseValue("Map To Long Varchar", value);
            }
        }

        /// <summary>
        /// For a bool property, SetBaseValue turns true into the text "True" through
        /// Convert.ToString, so the base dictionary, and the connection string built from it,
        /// carries Map To Int=True rather than 1 or yes.
        /// </summary>
        [DefaultValue(false), Category(""), DisplayName("Map To Int"), Description("This property controls whether or not the long type maps to SQL_INTEGER instead of SQL_BIGINT. It is false by default."), RefreshProperties(RefreshProperties.All)]
        public bool MapToInt
        {
            get
            {
                bool str = mapToInt;
                return str;
            }
            set
            {
                mapToInt = value;
                SetBaseValue("Map To Int", value);
            }
        }

        /// <summary>
        /// One of three flags that default to true, along with Auto Start Remote Connector and
        /// Proxy Auto Detect. Clear and Remove restore true, so removing this keyword turns the
        /// mapping back on, not off.
        /// </summary>
        [DefaultValue(true), DisplayName("Map To WVarchar"), Description("This property controls whether or not string types map to SQL_WVARCHAR instead of SQL_VARCHAR. It is set by default."), RefreshProperties(RefreshProperties.All), Category("")]
        public bool MapToWVarchar
        {
            get
            {
                bool str = mapToWVarchar;
                return str;
            }
            set
            {
                mapToWVarchar = value;
                SetBaseValue("Map To WVarchar", value);
            }
        }

        /// <summary>
        /// Numeric in meaning but stored as text. "16000" is restored by Clear and Remove, and a
        /// value such as "abc" is kept as given because nothing in this class parses it.
        /// </summary>
        [DefaultValue("16000"), Category(""), DisplayName("Maximum Column Size"), Description("The maximum column size."), RefreshProperties(RefreshProperties.All)]
        public string MaximumColumnSize
        {
            get
            {
                string str = maximumColumnSize;
                return str;
            }
            set
            {
                maximumColumnSize = value;
                SetBaseValue("Maximum Column Size", value);
            }
        }

        /// <summary>
        /// The class-level DefaultProperty attribute names this property, so a property grid
        /// selects it first. Its default, true, is what Clear and Remove restore.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), Category("Authentication"), Description("When set to true, the QuickBooks Remote Connector will automatically be started."), DefaultValue(true), DisplayName("Auto Start Remote Connector")]
        public bool AutoStartRemoteConnector
        {
            get
            {
                bool str = autoStartRemoteConnector;
                return str;
            }
            set
            {
                autoStartRemoteConnector = value;
                SetBaseValue("Auto Start Remote Connector", value);
            }
        }

        /// <summary>
        /// StandardValues lists XML and JSON as choices for the grid, but the setter itself stores
        /// any string. "XML" is the reset value in Clear and Remove.
        /// </summary>
        [DisplayName("Custom Field Mode"), DefaultValue("XML"), TypeConverter(typeof(DelimitedValuesConverter)), StandardValues("XML,JSON"), Description("How custom fields should display."), RefreshProperties(RefreshProperties.All), Category("")]
        public string CustomFieldMode
        {
            get
            {
                string str = customFieldMode;
                return str;
            }
            set
            {
                customFieldMode = value;
                SetBaseValue("Custom Field Mode", value);
            }
        }

        /// <summary>
        /// A millisecond count kept as text with an empty default. Clear and Remove restore ""
        /// rather than a number, so code reading this value has to cope with an empty string.
        /// </summary>
        [DefaultValue(""), Category(""), Description("A delay in milliseconds to be applied each time a connection to QuickBooks is closed."), DisplayName("Delay After Close"), RefreshProperties(RefreshProperties.All)]
        public string DelayAfterClose
        {
            get
            {
                string str = delayAfterClose;
                return str;
            }
            set
            {
                delayAfterClose = value;
                SetBaseValue("Delay After Close", value);
            }
        }

        /// <summary>
        /// A plain flag reset to false. Remove resets it only when the base dictionary held the
        /// keyword; see the comments on Remove.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DefaultValue(false), DisplayName("Hide Line Totals"), Description("Whether or not to hide line totals on line item tables. This only applies to QuickBooks Online."), Category("")]
        public bool HideLineTotals
        {
            get
            {
                bool str = hideLineTotals;
                return str;
            }
            set
            {
                hideLineTotals = value;
                SetBaseValue("Hide Line Totals", value);
            }
        }

        /// <summary>
        /// Setting false explicitly still writes "False" into the base dictionary, so the keyword
        /// shows up in the connection string even though the value equals the default. Only Clear
        /// or Remove drops the entry.
        /// </summary>
        [DefaultValue(false), RefreshProperties(RefreshProperties.All), Category(""), DisplayName("Include Dual Table"), Description("Set this property to mock the Oracle DUAL table for better compatibility with Oracle database.")]
        public bool IncludeDualTable
        {
            get
            {
                bool str = includeDualTable;
                return str;
            }
            set
            {
                includeDualTable = value;
                SetBaseValue("Include Dual Table", value);
            }
        }

        [RefreshProperties(RefreshProperties.All), DefaultValue(false), Category(""), DisplayName("Include Line Items"), Description("Whether or not to request Line Item responses from QuickBooks when retrieving a base transaction, such as Invoices.")]
        public bool IncludeLineItems
        {
            get
            {
                bool str = includeLineItems;
                return str;
            }
            set
            {
                includeLineItems = value;
                SetBaseValue("Include Line Items", value);
            }
        }

        /// <summary>
        /// The keyword is the display name "Include Linked Txns", with spaces. Remove compares with
        /// a comparer that ignores case but not spaces, so "IncludeLinkedTxns" does not match it
        /// there.
        /// </summary>
        [Description("Whether or not to request Linked Transactions from QuickBooks when retrieving a base transaction, such as Invoices."), Category(""), DefaultValue(false), DisplayName("Include Linked Txns"), RefreshProperties(RefreshProperties.All)]
        public bool IncludeLinkedTxns
        {
            get
            {
                bool str = includeLinkedTxns;
                return str;
            }
            set
            {
                includeLinkedTxns = value;
                SetBaseValue("Include Linked Txns", value);
            }
        }

        /// <summary>
        /// Restored to "255" by Clear and Remove. Because the value is stored as text, "0255" and
        /// "255" are different strings here even though they are equal as numbers.
        /// </summary>
        [Category(""), Description("The maximum length of a primary key column."), RefreshProperties(RefreshProperties.All), DefaultValue("255"), DisplayName("Limit Key Size")]
        public string LimitKeySize
        {
            get
            {
                string str = limitKeySize;
                return str;
            }
            set
            {
                limitKeySize = value;
                SetBaseValue("Limit Key Size", value);
            }
        }

        /// <summary>
        /// The Editor attribute gives a property grid FolderPathEditor for picking the value. The
        /// stored value is still a plain string with an empty default, and this setter does not
        /// check that the folder exists.
        /// </summary>
        [DisplayName("Location"), DefaultValue(""), Editor(typeof(FolderPathEditor), typeof(UITypeEditor)), RefreshProperties(RefreshProperties.All), Description("A path to the directory that contains the schema files defining tables, views, and stored procedures."), Category("Schema")]
        public string Location
        {
            get
            {
                string str = location;
                return str;
            }
            set
            {
                location = value;
                SetBaseValue("Location", value);
            }
        }

        /// <summary>
        /// FileNameEditor from Windows Forms design support gives the grid a file dialog. The path
        /// is stored exactly as chosen or typed, with no existence check.
        /// </summary>
        [DefaultValue(""), Category("Logging"), Editor(typeof(FileNameEditor), typeof(UITypeEditor)), Description("A path to the log file."), RefreshProperties(RefreshProperties.All), DisplayName("Logfile")]
        public string Logfile
        {
            get
            {
                string str = logfile;
                return str;
            }
            set
            {
                logfile = value;
                SetBaseValue("Logfile", value);
            }
        }

        /// <summary>
        /// Text such as "10MB" is accepted as is. Nothing in this class converts it to a byte
        /// count, and the empty string is what Clear and Remove restore.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DefaultValue(""), Category("Logging"), Description("A string specifying the maximum size in bytes for a log file (ex: 10MB).  When the limit is hit, a new log is created in the same folder with the date and time appended to the end."), DisplayName("Max Log File Size")]
        public string MaxLogFileSize
        {
            get
            {
                string str = maxLogFileSize;
                return str;
            }
            set
            {
                maxLogFileSize = value;
                SetBaseValue("Max Log File Size", value);
            }
        }

        /// <summary>
        /// The only property GetDefaultConnectionString reads, so its value at the moment of that
        /// call decides the default string. During construction that value is always false, because
        /// Clear has just run.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DisplayName("Offline"), Description("Use offline mode to get the data from the cache instead of the live source."), Category("Caching"), DefaultValue(false)]
        public bool Offline
        {
            get
            {
                bool str = offline;
                return str;
            }
            set
            {
                offline = value;
                SetBaseValue("Offline", value);
            }
        }

        /// <summary>
        /// A free-form string. This class does not split it into separate keywords, so any
        /// name=value pairs inside it stay a single value under the Other keyword.
        /// </summary>
        [Description("The other parameters necessary to connect to a data source, such as username and password, when applicable."), Category(""), DefaultValue(""), DisplayName("Other"), RefreshProperties(RefreshProperties.All)]
        public string Other
        {
            get
            {
                string str = other;
                return str;
            }
            set
            {
                other = value;
                SetBaseValue("Other", value);
            }
        }

        /// <summary>
        /// "500" is restored by Clear and Remove. The value is stored as text without checking that
        /// it is a positive number.
        /// </summary>
        [Category(""), DisplayName("Pagesize"), RefreshProperties(RefreshProperties.All), Description("The maximum number of results to return per page from QuickBooks."), DefaultValue("500")]
        public string Pagesize
        {
            get
            {
                string str = pagesize;
                return str;
            }
            set
            {
                pagesize = value;
                SetBaseValue("Pagesize", value);
            }
        }

        /// <summary>
        /// A plain flag reset to false. Like every other setter, this one stores the value twice:
        /// in the field, and as "True" or "False" text in the base dictionary.
        /// </summary>
        [Category(""), Description("Report all identifiers in uppercase. This is the default for Oracle databases and thus allows better integration with Oracle tools such as the Oracle Database Gateway."), RefreshProperties(RefreshProperties.All), DefaultValue(false), DisplayName("Upper Case Identifiers")]
        public bool UpperCaseIdentifiers
        {
            get
            {
                bool str = upperCaseIdentifiers;
                return str;
            }
            set
            {
                upperCaseIdentifiers = value;
                SetBaseValue("Upper Case Identifiers", value);
            }
        }

        /// <summary>
        /// Kept as text with the reset value "1". No range is enforced here, so any level text the
        /// caller supplies is stored.
        /// </summary>
        [DefaultValue("1"), Description("The verbosity level that determines the amount of detail included in the log file."), RefreshProperties(RefreshProperties.All), DisplayName("Verbosity"), Category("Logging")]
        public string Verbosity
        {
            get
            {
                string str = verbosity;
                return str;
            }
            set
            {
                verbosity = value;
                SetBaseValue("Verbosity", value);
            }
        }

        /// <summary>
        /// The Authentication category groups this with the connector, company file and credential
        /// settings in a grid. The reset value is the empty string.
        /// </summary>
        [DisplayName("Application Name"), RefreshProperties(RefreshProperties.All), DefaultValue(""), Category("Authentication"), Description("The name of the developer's application.")]
        public string ApplicationName
        {
            get
            {
                string str = applicationName;
                return str;
            }
            set
            {
                applicationName = value;
                SetBaseValue("Application Name", value);
            }
        }

        /// <summary>
        /// Reset to false. This flag is stored without any cross-check against Cache Connection,
        /// Cache Location or Cache Provider.
        /// </summary>
        [Category("Caching"), DisplayName("Auto Cache"), RefreshProperties(RefreshProperties.All), DefaultValue(false), Description("The AutoCache property controls automatic caching of data.")]
        public bool AutoCache
        {
            get
            {
                bool str = autoCache;
                return str;
            }
            set
            {
                autoCache = value;
                SetBaseValue("Auto Cache", value);
            }
        }

        /// <summary>
        /// A whole connection string nested inside this one. When the base class builds
        /// ConnectionString, it quotes a value that contains semicolons, so the inner string does
        /// not split the outer one.
        /// </summary>
        [Description("The connection string for the cache database."), DisplayName("Cache Connection"), DefaultValue(""), RefreshProperties(RefreshProperties.All), Category("Caching")]
        public string CacheConnection
        {
            get
            {
                string str = cacheConnection;
                return str;
            }
            set
            {
                cacheConnection = value;
                SetBaseValue("Cache Connection", value);
            }
        }

        /// <summary>
        /// A path stored as given with an empty default. Setting it does not touch any file or
        /// folder.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), Category("Caching"), Description("Specifies the path to the cache when caching to a file."), DefaultValue(""), DisplayName("Cache Location")]
        public string CacheLocation
        {
            get
            {
                string str = cacheLocation;
                return str;
            }
            set
            {
                cacheLocation = value;
                SetBaseValue("Cache Location", value);
            }
        }

        /// <summary>
        /// Reset to false. The description mentions Cache Connection and Cache Location, but
        /// nothing in this class reads those fields when this flag changes.
        /// </summary>
        [Category("Caching"), Description("Whether or not to cache the table metadata. The cache will be stored in memory unless CacheConnection or CacheLocation are set."), DefaultValue(false), DisplayName("Cache Metadata"), RefreshProperties(RefreshProperties.All)]
        public bool CacheMetadata
        {
            get
            {
                bool str = cacheMetadata;
                return str;
            }
            set
            {
                cacheMetadata = value;
                SetBaseValue("Cache Metadata", value);
            }
        }

        /// <summary>
        /// A provider name kept as text with an empty default. Unlike Firewall Type or Proxy SSL
        /// Type it has no StandardValues list, so a grid offers a free text box.
        /// </summary>
        [DefaultValue(""), Description("The name of the provider to be used to cache data."), Category("Caching"), DisplayName("Cache Provider"), RefreshProperties(RefreshProperties.All)]
        public string CacheProvider
        {
            get
            {
                string str = cacheProvider;
                return str;
            }
            set
            {
                cacheProvider = value;
                SetBaseValue("Cache Provider", value);
            }
        }

        /// <summary>
        /// Uses FileNameEditor like Logfile and Remote Connector Location. The chosen path is
        /// stored without an existence check and is reset to empty.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DefaultValue(""), DisplayName("Company File"), Editor(typeof(FileNameEditor), typeof(UITypeEditor)), Description("The name of the CompanyFile to open."), Category("Authentication")]
        public string CompanyFile
        {
            get
            {
                string str = companyFile;
                return str;
            }
            set
            {
                companyFile = value;
                SetBaseValue("Company File", value);
            }
        }

        /// <summary>
        /// MultilineStringEditor lets a grid edit multi-line text such as a PEM certificate block.
        /// Line breaks are kept both in the field and in the base dictionary entry.
        /// </summary>
        [DefaultValue(""), Category(""), Description("The certificate to be accepted from the server when connecting using TLS/SSL."), RefreshProperties(RefreshProperties.All), DisplayName("SSL Server Cert"), Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string SSLServerCert
        {
            get
            {
                string str = sslServerCert;
                return str;
            }
            set
            {
                sslServerCert = value;
                SetBaseValue("SSL Server Cert", value);
            }
        }

        /// <summary>
        /// The only property in the Data category. It is a plain flag reset to false by Clear and
        /// Remove.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), Category("Data"), Description("If the property is set to true, the provider will be able to handle SQL queries using a temporary database."), DefaultValue(false), DisplayName("Support Enhanced SQL")]
        public bool SupportEnhancedSQL
        {
            get
            {
                bool str = supportEnhancedSQL;
                return str;
            }
            set
            {
                supportEnhancedSQL = value;
                SetBaseValue("Support Enhanced SQL", value);
            }
        }

        /// <summary>
        /// The comma-separated list is kept as one string. This class neither splits nor trims the
        /// names, so "A, B" keeps its space.
        /// </summary>
        [DisplayName("Tables"), Category("Schema"), RefreshProperties(RefreshProperties.All), DefaultValue(""), Description("Comma-separated list of tables to be listed. For example: Tables=TableA,TableB,TableC.")]
        public string Tables
        {
            get
            {
                string str = tables;
                return str;
            }
            set
            {
                tables = value;
                SetBaseValue("Tables", value);
            }
        }

        /// <summary>
        /// A number of seconds kept as text with an empty default. An empty value stays empty and
        /// is not turned into 0.
        /// </summary>
        [Description("The time duration, in seconds, for which the in-memory cached data is reused."), DefaultValue(""), DisplayName("Query Cache"), RefreshProperties(RefreshProperties.All), Category("Caching")]
        public string QueryCache
        {
            get
            {
                string str = queryCache;
                return str;
            }
            set
            {
                queryCache = value;
                SetBaseValue("Query Cache", value);
            }
        }

        /// <summary>
        /// The backing field is called isReadonly because readonly is a C# keyword and cannot be a
        /// field name without @. Clear and Remove set it to false.
        /// </summary>
        [Category(""), Description("You can use this property to enforce read-only access to QuickBooks from the provider."), RefreshProperties(RefreshProperties.All), DefaultValue(false), DisplayName("Readonly")]
        public bool Readonly
        {
            get
            {
                bool str = isReadonly;
                return str;
            }
            set
            {
                isReadonly = value;
                SetBaseValue("Readonly", value);
            }
        }

        /// <summary>
        /// A path picked through FileNameEditor, stored as text and empty by default.
        /// </summary>
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor)), Description("The path to the QuickBooks Remote Connector."), DisplayName("Remote Connector Location"), RefreshProperties(RefreshProperties.All), Category("Authentication"), DefaultValue("")]
        public string RemoteConnectorLocation
        {
            get
            {
                string str = remoteConnectorLocation;
                return str;
            }
            set
            {
                remoteConnectorLocation = value;
                SetBaseValue("Remote Connector Location", value);
            }
        }

        /// <summary>
        /// Stored as text with an empty default. SetBaseValue writes it into the base dictionary,
        /// so it becomes part of the generated connection string like any other value.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DisplayName("RTK"), Description("The runtime key used for licensing."), DefaultValue(""), Category("")]
        public string RTK
        {
            get
            {
                string str = rtk;
                return str;
            }
            set
            {
                rtk = value;
                SetBaseValue("RTK", value);
            }
        }

        /// <summary>
        /// Separate from SSL Server Cert. The two keywords have their own fields and base entries,
        /// and setting one does not change the other.
        /// </summary>
        [Category(""), Description("The SSL certificate being used by the Remote Connector."), RefreshProperties(RefreshProperties.All), DisplayName("SSL Accept Server Cert"), DefaultValue("")]
        public string SSLAcceptServerCert
        {
            get
            {
                string str = sslAcceptServerCert;
                return str;
            }
            set
            {
                sslAcceptServerCert = value;
                SetBaseValue("SSL Accept Server Cert", value);
            }
        }

        /// <summary>
        /// "60" is restored by Clear and Remove. The description's rule that 0 means 60 is not
        /// applied in this setter, so "0" is kept as "0".
        /// </summary>
        [DefaultValue("60"), Description("A timeout, in seconds, for the provider to keep open the connection to the Remote Connector or QuickBooks. The value must be greater than 0. If not set or set to 0, the Timeout will default to 60."), DisplayName("Timeout"), RefreshProperties(RefreshProperties.All), Category("")]
        public string Timeout
        {
            get
            {
                string str = timeout;
                return str;
            }
            set
            {
                timeout = value;
                SetBaseValue("Timeout", value);
            }
        }

        /// <summary>
        /// StandardValues offers the listed version strings with QBDEFAULT first, and Clear and
        /// Remove restore "QBDEFAULT". The setter accepts any text, including versions not on the
        /// list.
        /// </summary>
        [TypeConverter(typeof(DelimitedValuesConverter)), StandardValues("QBDEFAULT,1.0,1.1,2.0,3.0,4.0,4.1,5.0,6.0,7.0,8.0,9.0,10.0,11.0,12.0,13.0,CA2.0,CA3.0,UK2.0,UK3.0,OZ2.0,AU3.0"), DefaultValue("QBDEFAULT"), Description("The version of QBXML used in the outgoing message. This is only applicable to Desktop Edition."), Category(""), DisplayName("QBXML Version"), RefreshProperties(RefreshProperties.All)]
        public string QBXMLVersion
        {
            get
            {
                string str = qbxmlVersion;
                return str;
            }
            set
            {
                qbxmlVersion = value;
                SetBaseValue("QBXML Version", value);
            }
        }

        /// <summary>
        /// Stored as given. No URL parsing happens here, so a value without a scheme or port is
        /// kept unchanged.
        /// </summary>
        [Flag, DisplayName("URL"), RefreshProperties(RefreshProperties.All), DefaultValue(""), Category("Authentication"), Description("The URL for the Remote Connector. For example, http://localhost:2080.")]
        public string URL
        {
            get
            {
                string str = url;
                return str;
            }
            set
            {
                url = value;
                SetBaseValue("URL", value);
            }
        }

        /// <summary>
        /// A plain flag reset to false. The setter does not look at URL or Auto Start Remote
        /// Connector, so both kinds of setting can be stored at the same time.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), Category(""), Description("Whether to connect using Remote Data Sharing (RDS). Cannot be used together with the Remote Connector."), DisplayName("Use RDS"), DefaultValue(false)]
        public bool UseRDS
        {
            get
            {
                bool str = useRDS;
                return str;
            }
            set
            {
                useRDS = value;
                SetBaseValue("Use RDS", value);
            }
        }

        /// <summary>
        /// Text with an empty default, stored exactly as given.
        /// </summary>
        [Category(""), Description("Indicates whether or not to include pseudo columns as columns to the table."), DisplayName("Pseudo Columns"), RefreshProperties(RefreshProperties.All), DefaultValue("")]
        public string PseudoColumns
        {
            get
            {
                string str = pseudoColumns;
                return str;
            }
            set
            {
                pseudoColumns = value;
                SetBaseValue("Pseudo Columns", value);
            }
        }

        /// <summary>
        /// Stored as plain text with an empty default, and kept independently of Password.
        /// </summary>
        [DefaultValue(""), RefreshProperties(RefreshProperties.All), Category("Authentication"), Flag, DisplayName("User"), Description("A username for the Remote Connector connection (if required by the Remote Connector).")]
        public string User
        {
            get
            {
                string str = user;
                return str;
            }
            set
            {
                user = value;
                SetBaseValue("User", value);
            }
        }

        /// <summary>
        /// PasswordPropertyText(true) only changes how a grid shows the value. The field and the
        /// base dictionary entry hold the text as given, and Clear and Remove reset it to the empty
        /// string.
        /// </summary>
        [DefaultValue(""), Description("A password for the Remote Connector connection."), DisplayName("Password"), RefreshProperties(RefreshProperties.All), Category("Authentication"), Flag, PasswordPropertyText(true)]
        public string Password
        {
            get
            {
                string str = password;
                return str;
            }
            set
            {
                password = value;
                SetBaseValue("Password", value);
            }
        }

        /// <summary>
        /// Masked in a grid like Password. It is one of five Firewall settings, each stored
        /// independently of the others.
        /// </summary>
        [Category("Firewall"), Description("A password, if authentication is required to connect through a firewall."), DefaultValue(""), PasswordPropertyText(true), DisplayName("Firewall Password"), RefreshProperties(RefreshProperties.All)]
        public string FirewallPassword
        {
            get
            {
                string str = firewallPassword;
                return str;
            }
            set
            {
                firewallPassword = value;
                SetBaseValue("Firewall Password", value);
            }
        }

        /// <summary>
        /// A port number held as text, empty by default. No range check, such as 1 to 65535, is
        /// made here.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DefaultValue(""), Category("Firewall"), Description("The TCP port for the firewall FirewallServer -- see the description of the FirewallServer option for details."), DisplayName("Firewall Port")]
        public string FirewallPort
        {
            get
            {
                string str = firewallPort;
                return str;
            }
            set
            {
                firewallPort = value;
                SetBaseValue("Firewall Port", value);
            }
        }

        /// <summary>
        /// A server name or address stored as text, empty by default.
        /// </summary>
        [Category("Firewall"), DisplayName("Firewall Server"), RefreshProperties(RefreshProperties.All), DefaultValue(""), Description("Specify a firewall name or IP address to authenticate requested connections, if necessary.")]
        public string FirewallServer
        {
            get
            {
                string str = firewallServer;
                return str;
            }
            set
            {
                firewallServer = value;
                SetBaseValue("Firewall Server", value);
            }
        }

        /// <summary>
        /// The reset value "NONE" comes first in its StandardValues list. The other Firewall
        /// settings are stored whatever this value is.
        /// </summary>
        [DisplayName("Firewall Type"), DefaultValue("NONE"), TypeConverter(typeof(DelimitedValuesConverter)), Category("Firewall"), StandardValues("NONE,TUNNEL,SOCKS4,SOCKS5"), Description("The type of firewall to connect through."), RefreshProperties(RefreshProperties.All)]
        public string FirewallType
        {
            get
            {
                string str = firewallType;
                return str;
            }
            set
            {
                firewallType = value;
                SetBaseValue("Firewall Type", value);
            }
        }

        [DefaultValue(""), RefreshProperties(RefreshProperties.All), Category("Firewall"), DisplayName("Firewall User"), Description("The user name to authenticate with the firewall.")]
        public string FirewallUser
        {
            get
            {
                string str = firewallUser;
                return str;
            }
            set
            {
                firewallUser = value;
                SetBaseValue("Firewall User", value);
            }
        }

        /// <summary>
        /// Masked in a grid, with the empty string as its reset value.
        /// </summary>
        [Description("A password, if authenticating with a proxy server."), Category("Proxy"), DefaultValue(""), PasswordPropertyText(true), DisplayName("Proxy Password"), RefreshProperties(RefreshProperties.All)]
        public string ProxyPassword
        {
            get
            {
                string str = proxyPassword;
                return str;
            }
            set
            {
                proxyPassword = value;
                SetBaseValue("Proxy Password", value);
            }
        }

        /// <summary>
        /// Empty by default. No port number is filled in by this class, so the field stays "" until
        /// a caller sets it.
        /// </summary>
        [Description("The TCP port for the proxy ProxyServer (default: 80)."), DefaultValue(""), RefreshProperties(RefreshProperties.All), Category("Proxy"), DisplayName("Proxy Port")]
        public string ProxyPort
        {
            get
            {
                string str = proxyPort;
                return str;
            }
            set
            {
                proxyPort = value;
                SetBaseValue("Proxy Port", value);
            }
        }

        [Category("Proxy"), Description("If a proxy server is given, then the HTTP request is sent to the proxy instead of the specified server."), DisplayName("Proxy Server"), DefaultValue(""), RefreshProperties(RefreshProperties.All)]
        public string ProxyServer
        {
            get
            {
                string str = proxyServer;
                return str;
            }
            set
            {
                proxyServer = value;
                SetBaseValue("Proxy Server", value);
            }
        }

        /// <summary>
        /// Empty by default even though StandardValues lists AUTO first. Clear leaves "" here, not
        /// "AUTO".
        /// </summary>
        [Category("Proxy"), DisplayName("Proxy SSL Type"), DefaultValue(""), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(DelimitedValuesConverter)), StandardValues("AUTO,ALWAYS,NEVER,TUNNEL"), Description("The SSL type to use when connecting to the proxy server (default: AUTO).")]
        public string ProxySSLType
        {
            get
            {
                string str = proxySSLType;
                return str;
            }
            set
            {
                proxySSLType = value;
                SetBaseValue("Proxy SSL Type", value);
            }
        }

        [Category("Proxy"), Description("A user name, if authentication is to be used for the proxy."), DefaultValue(""), DisplayName("Proxy User"), RefreshProperties(RefreshProperties.All)]
        public string ProxyUser
        {
            get
            {
                string str = proxyUser;
                return str;
            }
            set
            {
                proxyUser = value;
                SetBaseValue("Proxy User", value);
            }
        }

        /// <summary>
        /// Follows the Proxy SSL Type pattern: the reset value is "", and this class fills in no
        /// scheme name of its own.
        /// </summary>
        [DefaultValue(""), Category("Proxy"), DisplayName("Proxy Auth Scheme"), Description("The proxy server authorization scheme (default: BASIC)."), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(DelimitedValuesConverter)), StandardValues("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
        public string ProxyAuthScheme
        {
            get
            {
                string str = proxyAuthScheme;
                return str;
            }
            set
            {
                proxyAuthScheme = value;
                SetBaseValue("Proxy Auth Scheme", value);
            }
        }

        /// <summary>
        /// Defaults to true in Clear and Remove. The setter does not clear the other Proxy settings
        /// when this flag changes, so their stored values remain.
        /// </summary>
        [Category("Proxy"), DisplayName("Proxy Auto Detect"), DefaultValue(true), Description("This indicates whether to use the default system proxy settings or not. Set ProxyAutoDetect to FALSE to use custom proxy settings. This  takes precedence over other proxy settings."), RefreshProperties(RefreshProperties.All)]
        public bool ProxyAutoDetect
        {
            get
            {
                bool str = proxyAutoDetect;
                return str;
            }
            set
            {
                proxyAutoDetect = value;
                SetBaseValue("Proxy Auto Detect", value);
            }
        }

        /// <summary>
        /// Cache for the Keys property. It is built on first read and never reset, not even by
        /// Clear, since the keyword list is fixed in code.
        /// </summary>
        private ReadOnlyCollection<string> keys = null;
        /// <summary>
        /// Case-insensitive ordinal comparison used by Remove, so "offline" and "OFFLINE" both
        /// match "Offline". Spaces still count, so "AutoCache" does not match "Auto Cache".
        /// </summary>
        private StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// Lists the 54 display-name keywords, one per property, in the same order that Clear and
        /// Remove use. It includes neither undocumented names nor entries from GetExtraProperties.
        /// The ReadOnlyCollection wrapper stops callers from adding or removing keywords through
        /// the returned collection.
        /// </summary>
        public override ICollection Keys
        {
            get
            {
                // The first read builds the list, and every later read returns that same instance.
                if (keys == null)
                {
                    List<string> list = new List<string>();
                    list.Add("Application Name");
                    list.Add("Auto Cache");
                    list.Add("Auto Start Remote Connector");
                    list.Add("Cache Connection");
                    list.Add("Cache Location");
                    list.Add("Cache Metadata");
                    list.Add("Cache Provider");
                    list.Add("Company File");
                    list.Add("Custom Field Mode");
                    list.Add("Delay After Close");
                    list.Add("Firewall Password");
                    list.Add("Firewall Port");
                    list.Add("Firewall Server");
                    list.Add("Firewall Type");
                    list.Add("Firewall User");
                    list.Add("Hide Line Totals");
                    list.Add("Include Dual Table");
                    list.Add("Include Line Items");
                    list.Add("Include Linked Txns");
                    list.Add("Limit Key Size");
                    list.Add("Location");
                    list.Add("Logfile");
                    list.Add("Map To Int");
                    list.Add("Map To Long Varchar");
                    list.Add("Map To WVarchar");
                    list.Add("Maximum Column Size");
                    list.Add("Max Log File Size");
                    list.Add("Offline");
                    list.Add("Other");
                    list.Add("Pagesize");
                    list.Add("Password");
                    list.Add("Proxy Auth Scheme");
                    list.Add("Proxy Auto Detect");
                    list.Add("Proxy Password");
                    list.Add("Proxy Port");
                    list.Add("Proxy Server");
                    list.Add("Proxy SSL Type");
                    list.Add("Proxy User");
                    list.Add("Pseudo Columns");
                    list.Add("QBXML Version");
                    list.Add("Query Cache");
                    list.Add("Readonly");
                    list.Add("Remote Connector Location");
                    list.Add("RTK");
                    list.Add("SSL Accept Server Cert");
                    list.Add("SSL Server Cert");
                    list.Add("Support Enhanced SQL");
                    list.Add("Tables");
                    list.Add("Timeout");
                    list.Add("Upper Case Identifiers");
                    list.Add("URL");
                    list.Add("User");
                    list.Add("Use RDS");
                    list.Add("Verbosity");
                    // ToArray copies the names, so the wrapper holds an array of its own rather
                    // than the local list.
                    keys = new ReadOnlyCollection<string>(list.ToArray());
                }

                return keys;
            }
        }

        /// <summary>
        /// Both accessors delegate to TryGetValue and TrySetValue and turn a false result into the
        /// exception from KeywordNotSupported. An unknown keyword therefore raises
        /// ArgumentException instead of returning null or being ignored.
        /// </summary>
        public override object this[string keyword]
        {
            get
            {
                object value = null;

                // On success, value holds what TryGetValue produced. On failure, reading
                // this["Foo"] throws an ArgumentException whose message carries "Foo".
                if (TryGetValue(keyword, out value))
                {
                    return value;
                }
                else
                {
                    throw KeywordNotSupported(keyword);
                }
            }
            set
            {
                // The setter keeps no state of its own. Whatever TrySetValue does is the whole
                // effect, and a false result leads to the exception.
                bool flag = TrySetValue(keyword, value);
                if (!flag)
                {
                    throw KeywordNotSupported(keyword);
                }
            }
        }
		
		/// <summary>
		/// base.Clear runs first to empty the keyword dictionary, and then each backing field gets
		/// the value from its DefaultValue attribute. These assignments bypass the property
		/// setters, so the base dictionary stays empty and ConnectionString reads as empty, while
		/// getters return defaults such as Timeout "60".
		/// </summary>
		public override void Clear() 
		{
            base.Clear();
            applicationName = "";
            autoCache = false;
            autoStartRemoteConnector = true;
            cacheConnection = "";
            cacheLocation = "";
            cacheMetadata = false;
            cacheProvider = "";
            companyFile = "";
            customFieldMode = "XML";
            delayAfterClose = "";
            firewallPassword = "";
            firewallPort = "";
            firewallServer = "";
            firewallType = "NONE";
            firewallUser = "";
            hideLineTotals = false;
            includeDualTable = false;
            includeLineItems = false;
            includeLinkedTxns = false;
            limitKeySize = "255";
            location = "";
            logfile = "";
            mapToInt = false;
            mapToLongVarchar = "-1";
            mapToWVarchar = true;
            maximumColumnSize = "16000";
            maxLogFileSize = "";
            offline = false;
            other = "";
            pagesize = "500";
            password = "";
            proxyAuthScheme = "";
            proxyAutoDetect = true;
            proxyPassword = "";
            proxyPort = "";
            proxyServer = "";
            proxySSLType = "";
            proxyUser = "";
            pseudoColumns = "";
            qbxmlVersion = "QBDEFAULT";
            queryCache = "";
            isReadonly = false;
            remoteConnectorLocation = "";
            rtk = "";
            sslAcceptServerCert = "";
            sslServerCert = "";
            supportEnhancedSQL = false;
            tables = "";
            timeout = "60";
            upperCaseIdentifiers = false;
            url = "";
            user = "";
            useRDS = false;
            verbosity = "1";
            // Dropping the extra-property dictionary means GetExtraProperties hands out a fresh,
            // empty one afterwards. The keys cache and undocumentedProperties are left as they
            // were built.
            extraProperties = null;
        }
		
		/// <summary>
		/// Each branch compares keyword with one display name and only then calls base.Remove, so a
		/// field is reset only when the base dictionary held that keyword. Example: after Timeout =
		/// "30", Remove("timeout") deletes the base entry, sets timeout back to "60" and returns
		/// true. A second Remove("timeout") finds no base entry, resets nothing and returns false.
		/// </summary>
		public override bool Remove(string keyword)
		{
            bool result;

            // If the name matches but base.Remove returns false, the && fails this branch and the
            // chain goes on testing the remaining names. None of them can match, because the names
            // differ, so control ends in the final else.
            if (comparer.Compare(keyword, "Application Name") == 0 && base.Remove(keyword))
            {
                applicationName = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Auto Cache") == 0 && base.Remove(keyword))
            {
                autoCache = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Auto Start Remote Connector") == 0 && base.Remove(keyword))
            {
                autoStartRemoteConnector = true;
                result = true;
            }
            else if (comparer.Compare(keyword, "Cache Connection") == 0 && base.Remove(keyword))
            {
                cacheConnection = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Cache Location") == 0 && base.Remove(keyword))
            {
                cacheLocation = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Cache Metadata") == 0 && base.Remove(keyword))
            {
                cacheMetadata = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Cache Provider") == 0 && base.Remove(keyword))
            {
                cacheProvider = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Company File") == 0 && base.Remove(keyword))
            {
                companyFile = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Custom Field Mode") == 0 && base.Remove(keyword))
            {
                customFieldMode = "XML";
                result = true;
            }
            else if (comparer.Compare(keyword, "Delay After Close") == 0 && base.Remove(keyword))
            {
                delayAfterClose = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Firewall Password") == 0 && base.Remove(keyword))
            {
                firewallPassword = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Firewall Port") == 0 && base.Remove(keyword))
            {
                firewallPort = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Firewall Server") == 0 && base.Remove(keyword))
            {
                firewallServer = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Firewall Type") == 0 && base.Remove(keyword))
            {
                firewallType = "NONE";
                result = true;
            }
            else if (comparer.Compare(keyword, "Firewall User") == 0 && base.Remove(keyword))
            {
                firewallUser = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Hide Line Totals") == 0 && base.Remove(keyword))
            {
                hideLineTotals = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Include Dual Table") == 0 && base.Remove(keyword))
            {
                includeDualTable = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Include Line Items") == 0 && base.Remove(keyword))
            {
                includeLineItems = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Include Linked Txns") == 0 && base.Remove(keyword))
            {
                includeLinkedTxns = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Limit Key Size") == 0 && base.Remove(keyword))
            {
                limitKeySize = "255";
                result = true;
            }
            else if (comparer.Compare(keyword, "Location") == 0 && base.Remove(keyword))
            {
                location = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Logfile") == 0 && base.Remove(keyword))
            {
                logfile = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Map To Int") == 0 && base.Remove(keyword))
            {
                mapToInt = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Map To Long Varchar") == 0 && base.Remove(keyword))
            {
                mapToLongVarchar = "-1";
                result = true;
            }
            else if (comparer.Compare(keyword, "Map To WVarchar") == 0 && base.Remove(keyword))
            {
                mapToWVarchar = true;
                result = true;
            }
            else if (comparer.Compare(keyword, "Maximum Column Size") == 0 && base.Remove(keyword))
            {
                maximumColumnSize = "16000";
                result = true;
            }
            else if (comparer.Compare(keyword, "Max Log File Size") == 0 && base.Remove(keyword))
            {
                maxLogFileSize = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Offline") == 0 && base.Remove(keyword))
            {
                offline = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Other") == 0 && base.Remove(keyword))
            {
                other = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Pagesize") == 0 && base.Remove(keyword))
            {
                pagesize = "500";
                result = true;
            }
            else if (comparer.Compare(keyword, "Password") == 0 && base.Remove(keyword))
            {
                password = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Proxy Auth Scheme") == 0 && base.Remove(keyword))
            {
                proxyAuthScheme = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Proxy Auto Detect") == 0 && base.Remove(keyword))
            {
                proxyAutoDetect = true;
                result = true;
            }
            else if (comparer.Compare(keyword, "Proxy Password") == 0 && base.Remove(keyword))
            {
                proxyPassword = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Proxy Port") == 0 && base.Remove(keyword))
            {
                proxyPort = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Proxy Server") == 0 && base.Remove(keyword))
            {
                proxyServer = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Proxy SSL Type") == 0 && base.Remove(keyword))
            {
                proxySSLType = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Proxy User") == 0 && base.Remove(keyword))
            {
                proxyUser = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Pseudo Columns") == 0 && base.Remove(keyword))
            {
                pseudoColumns = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "QBXML Version") == 0 && base.Remove(keyword))
            {
                qbxmlVersion = "QBDEFAULT";
                result = true;
            }
            else if (comparer.Compare(keyword, "Query Cache") == 0 && base.Remove(keyword))
            {
                queryCache = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Readonly") == 0 && base.Remove(keyword))
            {
                isReadonly = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Remote Connector Location") == 0 && base.Remove(keyword))
            {
                remoteConnectorLocation = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "RTK") == 0 && base.Remove(keyword))
            {
                rtk = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "SSL Accept Server Cert") == 0 && base.Remove(keyword))
            {
                sslAcceptServerCert = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "SSL Server Cert") == 0 && base.Remove(keyword))
            {
                sslServerCert = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Support Enhanced SQL") == 0 && base.Remove(keyword))
            {
                supportEnhancedSQL = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Tables") == 0 && base.Remove(keyword))
            {
                tables = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Timeout") == 0 && base.Remove(keyword))
            {
                timeout = "60";
                result = true;
            }
            else if (comparer.Compare(keyword, "Upper Case Identifiers") == 0 && base.Remove(keyword))
            {
                upperCaseIdentifiers = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "URL") == 0 && base.Remove(keyword))
            {
                url = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "User") == 0 && base.Remove(keyword))
            {
                user = "";
                result = true;
            }
            else if (comparer.Compare(keyword, "Use RDS") == 0 && base.Remove(keyword))
            {
                useRDS = false;
                result = true;
            }
            else if (comparer.Compare(keyword, "Verbosity") == 0 && base.Remove(keyword))
            {
                verbosity = "1";
                result = true;
            }
            else
            {
                // Also reached for names outside the 54 keywords. Such a keyword is never passed
                // to base.Remove, so any base entry under it stays in place.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the exception rather than throwing it, and both indexer accessors throw what it
        /// returns. The keyword is passed as the single argument for the "{0}" placeholder in the
        /// template.
        /// </summary>
        private Exception KeywordNotSupported(string keyword)
        {
            object[] args = new object[] { keyword };
            return new ArgumentException(rqo240H.TextHelper.Format("Keyword not supported: '{0}'", args));
        }

        /// <summary>
        /// Convert.ToString turns a bool into "True" or "False" and returns the empty string for a
        /// null object, so Tables = null leaves the field null but stores "" in the base entry.
        /// base[keyword] calls the base indexer directly, not this class's override, so TrySetValue
        /// is not involved.
        /// </summary>
        private void SetBaseValue(string keyword, object value)
        {
            base[keyword] = Convert.ToString(value);
        }
		
		/// <summary>
		/// Creates the dictionary on the first call and returns that same instance afterwards, so
		/// every caller shares one set of entries until Clear discards it. Its keys use the default
		/// case-sensitive comparison, unlike the case-insensitive comparer field.
		/// </summary>
		internal Dictionary<string, string> GetExtraProperties() {
            return ((extraProperties == null) ? (extraProperties = new Dictionary<string, string>()) : extraProperties);
        }

        /// <summary>
        /// Built once per instance: CreateUndocumentedPropertyList supplies a fresh copy of the
        /// built-in names, and then names from the provider setting UndocumentedProperties, split
        /// with "," as separator, are appended after normalising. For example, a setting of "Max
        /// Rows,Row Scan Depth" adds "maxrows" and "rowscandepth", the same lowercase, space-free
        /// form as the built-in names.
        /// </summary>
        private List<string> GetUndocumentedProperties()
        {
            if (undocumentedProperties == null)
            {
                undocumentedProperties = CreateUndocumentedPropertyList();
                // Read only while the list is first built, so a later change to this setting does
                // not affect an instance that has already built its list.
                string undocumentedProps = ProviderSettings.Current.GetValue("UndocumentedProperties");
                if(!string.IsNullOrEmpty(undocumentedProps))
                {
                    foreach(string p in rqo240H.TextHelper.SplitAny(undocumentedProps, true, ","))
                    {
                        // Lowercasing and then removing each run of whitespace turns " Cache
                        // Command Timeout " into "cachecommandtimeout". A name that repeats a
                        // built-in entry is added a second time, since List.Add does not check for
                        // duplicates.
                        string normalized = Regex.Replace(p.ToLower(), @"\s+", string.Empty);
                        undocumentedProperties.Add(normalized);
                    }
                }
            }

            return undocumentedProperties;
        }

        //Undocumented Properties
        private static List<string> CreateUndocumentedPropertyList()
        {
            // Returns a new list on every call, holding 23 lowercase names without spaces, so each
            // instance can append to its own copy without affecting later copies.
            return new List<string> {
            "allowreadonlycolumnsinupdate",
            "cachecommandtimeout",
            "cachetransactionsize",
            "clientculture",
            "culture",
            "defaultcolumnsize",
            "enablemultiplesyncs",
            "executestoredprocforschema",
            "ignoretypes",
            "initiateoauth",
            "maxlogsize",
            "maxprecision",
            "oauthrefreshtoken",
            "oauthsettingslocation",
            "preloaddatalocation",
            "replaceinvaliddateswithnull",
            "replicateignoredeletederrors",
            "replicateinterval",
            "replicatestartdate",
            "schemacacheduration",
            "sslcert",
            "supportaccesslinkedmode",
            "timeout"
            };
        }

        /// <summary>
        /// Backing fields for the 54 properties, one each. Getters read only these fields, Clear
        /// assigns every one of them, and until the constructor's Clear runs they hold null or
        /// false.
        /// </summary>
        private string applicationName;
        private bool autoCache;
        private bool autoStartRemoteConnector;
        private string cacheConnection;
        private string cacheLocation;
        private bool cacheMetadata;
        private string cacheProvider;
        private string companyFile;
        private string customFieldMode;
        private string delayAfterClose;
        private string firewallPassword;
        private string firewallPort;
        private string firewallServer;
        private string firewallType;
        private string firewallUser;
        private bool hideLineTotals;
        private bool includeDualTable;
        private bool includeLineItems;
        private bool includeLinkedTxns;
        private string limitKeySize;
        private string location;
        private string logfile;
        private bool mapToInt;
        private string mapToLongVarchar;
        private bool mapToWVarchar;
        private string maximumColumnSize;
        private string maxLogFileSize;
        private bool offline;
        private string other;
        private string pagesize;
        private string password;
        private string proxyAuthScheme;
        private bool proxyAutoDetect;
        private string proxyPassword;
        private string proxyPort;
        private string proxyServer;
        private string proxySSLType;
        private string proxyUser;
        private string pseudoColumns;
        private string qbxmlVersion;
        private string queryCache;
        private bool isReadonly;
        private string remoteConnectorLocation;
        private string rtk;
        private string sslAcceptServerCert;
        private string sslServerCert;
        private bool supportEnhancedSQL;
        private string tables;
        private string timeout;
        private bool upperCaseIdentifiers;
        private string url;
        private string user;
        private bool useRDS;
        private string verbosity;
        /// <summary>
        /// Created lazily by GetExtraProperties and set to null by Clear. The code here does not
        /// list it in Keys or copy it into the base dictionary.
        /// </summary>
        private Dictionary<string, string> extraProperties;
        /// <summary>
        /// Built on the first call to GetUndocumentedProperties and kept for the life of the
        /// instance. Clear does not reset it.
        /// </summary>
        private List<string> undocumentedProperties;
    }
}
