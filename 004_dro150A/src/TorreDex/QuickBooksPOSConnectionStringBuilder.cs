/*
 * Maps a QuickBooks POS connection string onto typed, grid-editable settings. Each setting is kept
 * twice: once in a private field that the getters, TryGetValue and the indexer read, and once as a
 * string entry in the base DbConnectionStringBuilder dictionary under its spaced display name,
 * which is what ConnectionString renders. Writes by name go through the indexer to TrySetValue,
 * which strips whitespace from the key, matches it without regard to case and calls the matching
 * property setter, so both copies change together. Clear and Remove reset the fields to the same
 * defaults as the DefaultValue attributes. Keys outside the documented set are accepted only when
 * they appear in a provider list of extra names, and they are kept in a separate dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.Common;
using System.Collections;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Drawing;
using App.QuickBooks.CreditCardCredit;
using rqo240H;

namespace TorreDex {
    /// <summary>
    /// Each property below follows the same pattern: the setter stores the typed value in its
    /// field, then SetValue writes the string form into the base dictionary under the same text as
    /// the DisplayName attribute. Keys and Remove use those spaced names too, so a renamed display
    /// name has to be changed in the setter, Keys, Remove, TryGetValue and TrySetValue together.
    /// </summary>
    [DefaultProperty("CompanyFile")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class QuickBooksPOSConnectionStringBuilder : DbConnectionStringBuilder {
        /// <summary>
        /// Typed backing fields, one per property. TryGetValue returns these rather than the base
        /// dictionary's strings, so bool settings come back as boxed bools. Clear and Remove must
        /// restore the same defaults the DefaultValue attributes declare.
        /// </summary>
        private string _ApplicationName;
        private bool _AutoCache;
        private bool _AutoStartRemoteConnector;
        private string _CacheConnection;
        private string _CacheLocation;
        private bool _CacheMetadata;
        private string _CompanyFile;
        private string _DelayAfterClose;
        private string _FirewallPassword;
        private string _FirewallPort;
        private string _FirewallServer;
        private string _FirewallType;
        private string _FirewallUser;
        private bool _IncludeDualTable;
        private string _LimitKeySize;
        private string _Location;
        private string _Logfile;
        private bool _MapToInt;
        private string _MapToLongVarchar;
        private bool _MapToWVarchar;
        private string _MaximumColumnSize;
        private string _MaxLogFileSize;
        private bool _Offline;
        private string _Other;
        private string _Pagesize;
        private string _Password;
        private string _ProxyAuthScheme;
        private bool _ProxyAutoDetect;
        private string _ProxyPassword;
        private string _ProxyPort;
        private string _ProxyServer;
        private string _ProxySSLType;
        private string _ProxyUser;
        private string _PseudoColumns;
        private bool _QBPOSPractice;
        private string _QBPOSVersion;
        private string _QBPOSXMLVersion;
        private string _QueryCache;
        private bool _Readonly;
        private string _RemoteConnectorLocation;
        private string _RTK;
        private string _SSLCert;
        private string _Tables;
        private string _Timeout;
        private bool _UpperCaseIdentifiers;
        private string _URL;
        private string _User;
        private string _Verbosity;
        /// <summary>
        /// Holds values for keys accepted only through TrySetValue's fallback, keyed in lowercase
        /// with whitespace removed. These entries never reach the base dictionary, so they are
        /// absent from ConnectionString, Keys and TryGetValue. Clear sets this back to null, and
        /// UndocumentedProperties recreates it empty on the next access.
        /// </summary>
        private Dictionary<string, string> _undocumentedProperties;
        /// <summary>
        /// Cached list of extra key names accepted by TrySetValue, built on first use. Clear does
        /// not reset it, so the provider setting is read once per instance.
        /// </summary>
        private List<string> _providerUndocumentedPropertyList;

        /// <summary>
        /// Passing "" routes through the ConnectionString setter's empty-string branch, so a new
        /// builder starts from GetDefaultConnectionString rather than from an empty string.
        /// </summary>
        public QuickBooksPOSConnectionStringBuilder() : this("") { }

        /// <summary>
        /// Cache for Keys, filled on the first read and reused after that.
        /// </summary>
        private ReadOnlyCollection<string> _validKeyWords = null;
        /// <summary>
        /// Field initializers run before any constructor body, so this comparer is ready when the
        /// constructor calls Clear and assigns ConnectionString. OrdinalIgnoreCase compares
        /// characters without culture rules, so "OFFLINE" matches "offline".
        /// </summary>
        private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// Clear runs first so every field holds its declared default before the string is applied.
        /// Without it, settings missing from connString would keep the CLR defaults instead, null
        /// and false, for example Timeout would be null rather than "30" for a string that holds
        /// only "Company File=x".
        /// </summary>
        public QuickBooksPOSConnectionStringBuilder(string connString) {
            this.Clear();
            this.ConnectionString = connString;
        }

		/// <summary>
		/// Declared with new, so it hides the base property and does not override it. The
		/// empty-string substitution happens only when the caller's reference is typed as this
		/// class. Through a DbConnectionStringBuilder reference, the base setter runs directly.
		/// </summary>
		public new string ConnectionString {
            get { return base.ConnectionString; }
			set {
				// Null and "" both take the default branch. A string of spaces is not empty, so it
				// goes to the base class as it is.
				if (string.IsNullOrEmpty(value)) {
					base.ConnectionString = GetDefaultConnectionString();
				} else {
					base.ConnectionString = value;
				}
			}
        }

        /// <summary>
        /// Formats the current Offline flag with bool.ToString, so right after Clear the result is
        /// "Offline=False". If Offline was set to true before the call, it gives "Offline=True".
        /// </summary>
        public string GetDefaultConnectionString() {
			return string.Format("Offline={0}", Offline);
		}

        /// <summary>
        /// The DefaultValue here matches what Clear assigns, so the property grid shows the value
        /// as unchanged after a reset. RefreshProperties.All makes the grid re-read every property
        /// after this one changes, which keeps it in line with values that the connection string
        /// may have set at the same time.
        /// </summary>
        [DisplayName("Application Name")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The name of the developer's application.")]
        [Category("Connection")]
        public string ApplicationName {
            get { return _ApplicationName; }
            set {
                _ApplicationName = value;
                SetValue("Application Name", value);
            }
        }
        /// <summary>
        /// Bool settings pass through SetValue, which turns true into "True". The base dictionary
        /// therefore holds a string, while this getter, TryGetValue and the indexer return a bool.
        /// </summary>
        [DisplayName("Auto Cache")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Category("Caching")]
        [Description("The AutoCache property controls automatic caching of data.")]
        public bool AutoCache {
            get { return _AutoCache; }
            set {
                _AutoCache = value;
                SetValue("Auto Cache", value);
            }
        }
        /// <summary>
        /// This bool defaults to true rather than false, and both Clear and Remove restore true.
        /// All three places have to agree, or a reset value would show in the grid as different
        /// from its declared default.
        /// </summary>
        [DisplayName("Auto Start Remote Connector")]
        [Category("")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("When set to true, the QuickBooks Remote Connector will automatically be started.")]
        public bool AutoStartRemoteConnector {
            get { return _AutoStartRemoteConnector; }
            set {
                _AutoStartRemoteConnector = value;
                SetValue("Auto Start Remote Connector", value);
            }
        }
        /// <summary>
        /// Holds a whole connection string as one value. It is stored as given, and the base class
        /// decides how to quote it when it renders ConnectionString.
        /// </summary>
        [Description("The connection string for the cache database.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Caching")]
        [DefaultValue("")]
        [DisplayName("Cache Connection")]
        public string CacheConnection {
            get { return _CacheConnection; }
            set {
                _CacheConnection = value;
                SetValue("Cache Connection", value);
            }
        }
        [Category("Caching")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Cache Location")]
        [Description("Specifies the path to the cache when caching to a file.")]
        public string CacheLocation {
            get { return _CacheLocation; }
            set {
                _CacheLocation = value;
                SetValue("Cache Location", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("Whether or not to cache the table metadata. The cache will be stored in memory unless CacheConnection or CacheLocation are set.")]
        [DisplayName("Cache Metadata")]
        [Category("Caching")]
        public bool CacheMetadata {
            get { return _CacheMetadata; }
            set {
                _CacheMetadata = value;
                SetValue("Cache Metadata", value);
            }
        }
        /// <summary>
        /// Setting this to null leaves the field null, which the getter returns, but SetValue
        /// stores "" in the base dictionary because Convert.ToString of a null object gives an
        /// empty string.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Company File")]
        [Category("Connection")]
        [DefaultValue("")]
        [Description("The name of the CompanyFile to open.")]
        public string CompanyFile {
            get { return _CompanyFile; }
            set {
                _CompanyFile = value;
                SetValue("Company File", value);
            }
        }
        /// <summary>
        /// Numeric in meaning but kept as a string: the setter accepts any text, and nothing in
        /// this class parses or checks a range.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("")]
        [Description("A delay in milliseconds to be applied each time a connection to QuickBooks POS is closed.")]
        [DisplayName("Delay After Close")]
        [DefaultValue("")]
        public string DelayAfterClose {
            get { return _DelayAfterClose; }
            set {
                _DelayAfterClose = value;
                SetValue("Delay After Close", value);
            }
        }
        /// <summary>
        /// PasswordPropertyText only masks the value in the grid. The base entry holds the text as
        /// given, so it appears unmasked in ConnectionString.
        /// </summary>
        [DefaultValue("")]
        [Description("A password, if authentication is required to connect through a firewall.")]
        [Category("Firewall")]
        [DisplayName("Firewall Password")]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        public string FirewallPassword {
            get { return _FirewallPassword; }
            set {
                _FirewallPassword = value;
                SetValue("Firewall Password", value);
            }
        }
        [DisplayName("Firewall Port")]
        [DefaultValue("")]
        [Description("The TCP port for the firewall FirewallServer -- see the description of the FirewallServer option for details.")]
        [Category("Firewall")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallPort {
            get { return _FirewallPort; }
            set {
                _FirewallPort = value;
                SetValue("Firewall Port", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Firewall Server")]
        [Category("Firewall")]
        [Description("Specify a firewall name or IP address to authenticate requested connections, if necessary.")]
        [DefaultValue("")]
        public string FirewallServer {
            get { return _FirewallServer; }
            set {
                _FirewallServer = value;
                SetValue("Firewall Server", value);
            }
        }
        /// <summary>
        /// The type converter and StandardValues together offer the listed values as choices in the
        /// grid. The setter itself accepts any string.
        /// </summary>
        [DisplayName("Firewall Type")]
        [DefaultValue("NONE")]
        [Description("The type of firewall to connect through.")]
        [Category("Firewall")]
        [RefreshProperties(RefreshProperties.All)]
        [StandardValues("NONE,TUNNEL,SOCKS4,SOCKS5")]
        [TypeConverter(typeof(DelimitedValuesConverter))]
        public string FirewallType {
            get { return _FirewallType; }
            set {
                _FirewallType = value;
                SetValue("Firewall Type", value);
            }
        }
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Firewall")]
        [DisplayName("Firewall User")]
        [Description("The user name to authenticate with the firewall.")]
        public string FirewallUser {
            get { return _FirewallUser; }
            set {
                _FirewallUser = value;
                SetValue("Firewall User", value);
            }
        }
        [Description("Set this property to mock the Oracle DUAL table for better compatibility with Oracle database.")]
        [DefaultValue(false)]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Include Dual Table")]
        public bool IncludeDualTable {
            get { return _IncludeDualTable; }
            set {
                _IncludeDualTable = value;
                SetValue("Include Dual Table", value);
            }
        }
        /// <summary>
        /// The default is the string "255", not a number. Clear and Remove assign the same literal,
        /// so a change here must be made in all three places.
        /// </summary>
        [DefaultValue("255")]
        [DisplayName("Limit Key Size")]
        [Description("The maximum length of a primary key column.")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public string LimitKeySize {
            get { return _LimitKeySize; }
            set {
                _LimitKeySize = value;
                SetValue("Limit Key Size", value);
            }
        }
        /// <summary>
        /// The editor attribute only changes how the design-time grid edits this value. The setter
        /// stores any string and does no path check.
        /// </summary>
        [DisplayName("Location")]
        [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
        [Category("Schema")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof(FolderPathEditor), typeof(UITypeEditor))]
        public string Location {
            get { return _Location; }
            set {
                _Location = value;
                SetValue("Location", value);
            }
        }
        /// <summary>
        /// As with Location, the file-name editor affects only the grid, and the setter stores the
        /// path text unchanged.
        /// </summary>
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Logging")]
        [Description("A path to the log file.")]
        [DefaultValue("")]
        [DisplayName("Logfile")]
        public string Logfile {
            get { return _Logfile; }
            set {
                _Logfile = value;
                SetValue("Logfile", value);
            }
        }
        /// <summary>
        /// When assigned by name, this takes any text that Convert.ToBoolean accepts, such as
        /// "true" or "False". Text like "1" throws a FormatException from TrySetValue instead of
        /// returning false.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("This property controls whether or not the long type maps to SQL_INTEGER instead of SQL_BIGINT. It is false by default.")]
        [Category("")]
        [DisplayName("Map To Int")]
        public bool MapToInt {
            get { return _MapToInt; }
            set {
                _MapToInt = value;
                SetValue("Map To Int", value);
            }
        }
        /// <summary>
        /// The default is the string "-1". Clear and Remove restore that literal, so -1 is the "not
        /// set" form of this setting here.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Map To Long Varchar")]
        [Description("This property controls whether or not a column is returned as SQL_LONGVARCHAR.")]
        [Category("")]
        [DefaultValue("-1")]
        public string MapToLongVarchar {
            get { return _MapToLongVarchar; }
            set {
                _MapToLongVarchar = value;
                SetValue("Map To Long Varchar", value);
            }
        }
        [Description("This property controls whether or not string types map to SQL_WVARCHAR instead of SQL_VARCHAR. It is set by default.")]
        [DefaultValue(true)]
        [Category("")]
        [DisplayName("Map To WVarchar")]
        [RefreshProperties(RefreshProperties.All)]
        public bool MapToWVarchar {
            get { return _MapToWVarchar; }
            set {
                _MapToWVarchar = value;
                SetValue("Map To WVarchar", value);
            }
        }
        [Category("")]
        [DefaultValue("16000")]
        [Description("The maximum column size.")]
        [DisplayName("Maximum Column Size")]
        [RefreshProperties(RefreshProperties.All)]
        public string MaximumColumnSize {
            get { return _MaximumColumnSize; }
            set {
                _MaximumColumnSize = value;
                SetValue("Maximum Column Size", value);
            }
        }
        /// <summary>
        /// Takes free text such as "10MB". This class never interprets the unit or the size.
        /// </summary>
        [Description("A string specifying the maximum size in bytes for a log file (ex: 10MB).  When the limit is hit, a new log is created in the same folder with the date and time appended to the end.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Category("Logging")]
        [DisplayName("Max Log File Size")]
        public string MaxLogFileSize {
            get { return _MaxLogFileSize; }
            set {
                _MaxLogFileSize = value;
                SetValue("Max Log File Size", value);
            }
        }
        /// <summary>
        /// GetDefaultConnectionString reads this field, so its value decides the connection string
        /// used when the caller supplies null or "".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Offline")]
        [Description("Use offline mode to get the data from the cache instead of the live source.")]
        [Category("Caching")]
        public bool Offline {
            get { return _Offline; }
            set {
                _Offline = value;
                SetValue("Offline", value);
            }
        }
        [DefaultValue("")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Other")]
        [Description("The other parameters necessary to connect to a data source, such as username and password, when applicable.")]
        public string Other {
            get { return _Other; }
            set {
                _Other = value;
                SetValue("Other", value);
            }
        }
        /// <summary>
        /// The default is the string "500". Clear and Remove restore it, and the setter accepts any
        /// text, including non-numeric values.
        /// </summary>
        [DefaultValue("500")]
        [Description("The maximum number of results to return per page from QuickBooks POS.")]
        [Category("")]
        [DisplayName("Pagesize")]
        [RefreshProperties(RefreshProperties.All)]
        public string Pagesize {
            get { return _Pagesize; }
            set {
                _Pagesize = value;
                SetValue("Pagesize", value);
            }
        }
        /// <summary>
        /// Masked in the grid through PasswordPropertyText, but the base entry still holds the
        /// plain value, like FirewallPassword.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
		[Flag]
        [DisplayName("Password")]
        [Category("Remote Connector")]
        [Description("A password for the Remote Connector connection.")]
		[PasswordPropertyText(true)]
        public string Password {
            get { return _Password; }
            set {
                _Password = value;
                SetValue("Password", value);
            }
        }
        /// <summary>
        /// The default declared here and the one Clear and Remove assign are both "". The standard
        /// values are offered as choices in the grid, and an empty string is stored as any other.
        /// </summary>
        [DefaultValue("")]
        [TypeConverter(typeof(DelimitedValuesConverter))]
        [Description("The proxy server authorization scheme (default: BASIC).")]
        [Category("Proxy")]
        [DisplayName("Proxy Auth Scheme")]
        [RefreshProperties(RefreshProperties.All)]
        [StandardValues("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
        public string ProxyAuthScheme {
            get { return _ProxyAuthScheme; }
            set {
                _ProxyAuthScheme = value;
                SetValue("Proxy Auth Scheme", value);
            }
        }
        /// <summary>
        /// Another bool setting that defaults to true. Clear and Remove restore true to match the
        /// attribute.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy Auto Detect")]
        [Description("This indicates whether to use the default system proxy settings or not. Set ProxyAutoDetect to FALSE to use custom proxy settings. This  takes precedence over other proxy settings.")]
        [Category("Proxy")]
        [DefaultValue(true)]
        public bool ProxyAutoDetect {
            get { return _ProxyAutoDetect; }
            set {
                _ProxyAutoDetect = value;
                SetValue("Proxy Auto Detect", value);
            }
        }
        [DefaultValue("")]
        [Description("A password, if authenticating with a proxy server.")]
        [Category("Proxy")]
        [DisplayName("Proxy Password")]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        public string ProxyPassword {
            get { return _ProxyPassword; }
            set {
                _ProxyPassword = value;
                SetValue("Proxy Password", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The TCP port for the proxy ProxyServer (default: 80).")]
        [Category("Proxy")]
        [DisplayName("Proxy Port")]
        public string ProxyPort {
            get { return _ProxyPort; }
            set {
                _ProxyPort = value;
                SetValue("Proxy Port", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("If a proxy server is given, then the HTTP request is sent to the proxy instead of the specified server.")]
        [DisplayName("Proxy Server")]
        [Category("Proxy")]
        public string ProxyServer {
            get { return _ProxyServer; }
            set {
                _ProxyServer = value;
                SetValue("Proxy Server", value);
            }
        }
        /// <summary>
        /// StandardValues offers four choices in the grid. The default is "", which Clear and
        /// Remove also assign.
        /// </summary>
        [DisplayName("Proxy SSL Type")]
        [TypeConverter(typeof(DelimitedValuesConverter))]
        [Description("The SSL type to use when connecting to the proxy server (default: AUTO).")]
        [Category("Proxy")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [StandardValues("AUTO,ALWAYS,NEVER,TUNNEL")]
        public string ProxySSLType {
            get { return _ProxySSLType; }
            set {
                _ProxySSLType = value;
                SetValue("Proxy SSL Type", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy User")]
        [Description("A user name, if authentication is to be used for the proxy.")]
        [DefaultValue("")]
        [Category("Proxy")]
        public string ProxyUser {
            get { return _ProxyUser; }
            set {
                _ProxyUser = value;
                SetValue("Proxy User", value);
            }
        }
        [DisplayName("Pseudo Columns")]
        [Description("Indicates whether or not to include pseudo columns as columns to the table.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Category("")]
        public string PseudoColumns {
            get { return _PseudoColumns; }
            set {
                _PseudoColumns = value;
                SetValue("Pseudo Columns", value);
            }
        }
        [DisplayName("QBPOS Practice")]
        [Category("Connection")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("Specifies whether to use practice mode within QuickBooks Point Of Sale.")]
        public bool QBPOSPractice {
            get { return _QBPOSPractice; }
            set {
                _QBPOSPractice = value;
                SetValue("QBPOS Practice", value);
            }
        }
        /// <summary>
        /// The default is the string "12". It is a plain string with no check against the versions
        /// the grid or other code may expect.
        /// </summary>
        [DisplayName("QBPOS Version")]
        [Description("The QuickBooks Point Of Sale software version.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Connection")]
        [DefaultValue("12")]
        public string QBPOSVersion {
            get { return _QBPOSVersion; }
            set {
                _QBPOSVersion = value;
                SetValue("QBPOS Version", value);
            }
        }
        /// <summary>
        /// The listed versions are grid choices only. A value outside them, such as "4.0", is
        /// stored by the setter without complaint. The default "3.0" matches Clear and Remove.
        /// </summary>
        [DisplayName("QBPOSXML Version")]
        [TypeConverter(typeof(DelimitedValuesConverter))]
        [StandardValues("1.0,1.1,1.2,2.0,2.5,3.0")]
		[DefaultValue("3.0")]
        [Description("The version of QBPOSXML used in the outgoing message.")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public string QBPOSXMLVersion {
            get { return _QBPOSXMLVersion; }
            set {
                _QBPOSXMLVersion = value;
                SetValue("QBPOSXML Version", value);
            }
        }
        [DisplayName("Query Cache")]
        [Category("Caching")]
        [Description("The time duration, in seconds, for which the in-memory cached data is reused.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        public string QueryCache {
            get { return _QueryCache; }
            set {
                _QueryCache = value;
                SetValue("Query Cache", value);
            }
        }
        [Category("")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("You can use this property to enforce read-only access to QuickBooks POS from the provider.")]
        [DisplayName("Readonly")]
        public bool Readonly {
            get { return _Readonly; }
            set {
                _Readonly = value;
                SetValue("Readonly", value);
            }
        }
        /// <summary>
        /// The file-name editor applies only in the grid, and the path is stored as typed.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [DisplayName("Remote Connector Location")]
        [DefaultValue("")]
        [Description("The path to the QuickBooks Remote Connector.")]
        [Category("")]
        public string RemoteConnectorLocation {
            get { return _RemoteConnectorLocation; }
            set {
                _RemoteConnectorLocation = value;
                SetValue("Remote Connector Location", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [Description("The runtime key used for licensing.")]
        [DefaultValue("")]
        [Category("")]
        [DisplayName("RTK")]
        public string RTK {
            get { return _RTK; }
            set {
                _RTK = value;
                SetValue("RTK", value);
            }
        }
        /// <summary>
        /// MultilineStringEditor lets the grid edit several lines of text. Line breaks stay in the
        /// stored string and reach the base dictionary unchanged.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSL Cert")]
        [Category("")]
        [DefaultValue("")]
        [Description("The certificate to be accepted from the server when connecting using SSL.")]
        public string SSLCert {
            get { return _SSLCert; }
            set {
                _SSLCert = value;
                SetValue("SSL Cert", value);
            }
        }
        /// <summary>
        /// Stores the comma-separated list as one string. This class never splits it.
        /// </summary>
        [Category("Schema")]
        [DisplayName("Tables")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("Comma-separated list of tables to be listed. For example: Tables=TableA,TableB,TableC.")]
        public string Tables {
            get { return _Tables; }
            set {
                _Tables = value;
                SetValue("Tables", value);
            }
        }
        /// <summary>
        /// "timeout" is also on the default undocumented list, but TrySetValue tests this
        /// property's name first, so assignments by that name always land here. The default is the
        /// string "30", which Clear and Remove restore.
        /// </summary>
        [Category("Remote Connector")]
        [DefaultValue("30")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("A timeout, in seconds, for the provider to keep open the connection to the Remote Connector or QuickBooks POS. The value must be greater than 0. If not set or set to 0, the Timeout will default to 30.")]
        [DisplayName("Timeout")]
        public string Timeout {
            get { return _Timeout; }
            set {
                _Timeout = value;
                SetValue("Timeout", value);
            }
        }
        [DisplayName("Upper Case Identifiers")]
        [DefaultValue(false)]
        [Description("Report all identifiers in uppercase. This is the default for Oracle databases and thus allows better integration with Oracle tools such as the Oracle Database Gateway.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("")]
        public bool UpperCaseIdentifiers {
            get { return _UpperCaseIdentifiers; }
            set {
                _UpperCaseIdentifiers = value;
                SetValue("Upper Case Identifiers", value);
            }
        }
        /// <summary>
        /// Stored as plain text, with no URL parsing or checking here.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("URL")]
        [DefaultValue("")]
        [Flag]
        [Category("Remote Connector")]
        [Description("The URL for the Remote Connector. For example, http://localhost:2080.")]
        public string URL {
            get { return _URL; }
            set {
                _URL = value;
                SetValue("URL", value);
            }
        }
        [DefaultValue("")]
        [Flag]
        [Category("Remote Connector")]
        [Description("A username for the Remote Connector connection (if required by the Remote Connector).")]
        [DisplayName("User")]
        [RefreshProperties(RefreshProperties.All)]
        public string User {
            get { return _User; }
            set {
                _User = value;
                SetValue("User", value);
            }
        }
        /// <summary>
        /// The default is the string "1", restored by Clear and Remove like the other
        /// numeric-looking strings.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("Logging")]
        [DisplayName("Verbosity")]
        [DefaultValue("1")]
        [Description("The verbosity level that determines the amount of detail included in the log file.")]
        public string Verbosity {
            get { return _Verbosity; }
            set {
                _Verbosity = value;
                SetValue("Verbosity", value);
            }
        }

        /// <summary>
        /// Reading resolves the key through TryGetValue, so "Auto Cache", "autocache" and "AUTO
        /// CACHE" all return the field's typed value, such as a boxed bool. Writing goes through
        /// TrySetValue and ends in the property setter. Either way, a name that is not matched
        /// raises the ArgumentException built by InvalidKeyword.
        /// </summary>
        public override object this[string key] {
            get {
                object value = null; object returnedValue;
                // Keys stored only in UndocumentedProperties are not found by TryGetValue, so
                // reading one of them through this indexer throws even after it was assigned.
                if (TryGetValue(key, out value)) {
                    returnedValue = value;
                } else {
                    throw InvalidKeyword(key);
                }
                return returnedValue;
            }
            set {
                // TrySetValue returns false only when the name is unknown. A known bool key with
                // text Convert.ToBoolean rejects throws a FormatException instead, not the
                // invalid-keyword error.
                if (!TrySetValue(key, value)) {
                    throw InvalidKeyword(key);
                }
            }
        }

        /// <summary>
        /// base.Clear empties the dictionary first, then each field gets its default directly, not
        /// through its setter. As a result no defaults are written back to the base, so right after
        /// Clear ConnectionString is empty even though, for example, Timeout reports "30". These
        /// defaults must stay the same as the DefaultValue attributes and the ones Remove assigns.
        /// </summary>
        public override void Clear() {
            base.Clear();
            _ApplicationName = "";
            _AutoCache = false;
            _AutoStartRemoteConnector = true;
            _CacheConnection = "";
            _CacheLocation = "";
            _CacheMetadata = false;
            _CompanyFile = "";
            _DelayAfterClose = "";
            _FirewallPassword = "";
            _FirewallPort = "";
            _FirewallServer = "";
            _FirewallType = "NONE";
            _FirewallUser = "";
            _IncludeDualTable = false;
            _LimitKeySize = "255";
            _Location = "";
            _Logfile = "";
            _MapToInt = false;
            _MapToLongVarchar = "-1";
            _MapToWVarchar = true;
            _MaximumColumnSize = "16000";
            _MaxLogFileSize = "";
            _Offline = false;
            _Other = "";
            _Pagesize = "500";
            _Password = "";
            _ProxyAuthScheme = "";
            _ProxyAutoDetect = true;
            _ProxyPassword = "";
            _ProxyPort = "";
            _ProxyServer = "";
            _ProxySSLType = "";
            _ProxyUser = "";
            _PseudoColumns = "";
            _QBPOSPractice = false;
            _QBPOSVersion = "12";
            _QBPOSXMLVersion = "3.0";
            _QueryCache = "";
            _Readonly = false;
            _RemoteConnectorLocation = "";
            _RTK = "";
            _SSLCert = "";
            _Tables = "";
            _Timeout = "30";
            _UpperCaseIdentifiers = false;
            _URL = "";
            _User = "";
            _Verbosity = "1";
            // Only the undocumented values are dropped here. The cached provider name list and the
            // Keys cache stay, because they do not depend on the current values.
            _undocumentedProperties = null;
        }

        /// <summary>
        /// Returns all 48 spaced display names whether or not they are set, not just the keys
        /// present in the base dictionary. Undocumented keys never appear. The list is built on
        /// first access and then reused.
        /// </summary>
        public override ICollection Keys {
            get {
                if (_validKeyWords == null) {
                    List<string> list = new List<string>();
                    list.Add("Application Name");
                    list.Add("Auto Cache");
                    list.Add("Auto Start Remote Connector");
                    list.Add("Cache Connection");
                    list.Add("Cache Location");
                    list.Add("Cache Metadata");
                    list.Add("Company File");
                    list.Add("Delay After Close");
                    list.Add("Firewall Password");
                    list.Add("Firewall Port");
                    list.Add("Firewall Server");
                    list.Add("Firewall Type");
                    list.Add("Firewall User");
                    list.Add("Include Dual Table");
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
                    list.Add("QBPOS Practice");
                    list.Add("QBPOS Version");
                    list.Add("QBPOSXML Version");
                    list.Add("Query Cache");
                    list.Add("Readonly");
                    list.Add("Remote Connector Location");
                    list.Add("RTK");
                    list.Add("SSL Cert");
                    list.Add("Tables");
                    list.Add("Timeout");
                    list.Add("Upper Case Identifiers");
                    list.Add("URL");
                    list.Add("User");
                    list.Add("Verbosity");
                    // Wrapping the array in a ReadOnlyCollection keeps callers from changing the
                    // cached list that later calls return.
                    _validKeyWords = new ReadOnlyCollection<string>(list.ToArray());
                }
                return _validKeyWords;
            }
        }

        /// <summary>
        /// Unlike TryGetValue and TrySetValue, this compares the key against the spaced display
        /// names without stripping whitespace, so "Company File" matches while "CompanyFile" does
        /// not and returns false. Each &amp;&amp; stops before base.Remove unless the name matches.
        /// If the base has no such entry, base.Remove returns false, the field is left as it is and
        /// the next test runs.
        /// </summary>
        public override bool Remove(string key) {
            // On success the field is reset to the same default Clear uses, so the removed setting
            // reads back as its default, not as the last value.
            if (_comparer.Compare(key, "Application Name") == 0 && base.Remove(key)) {
                _ApplicationName = "";
                return true;
            }
            if (_comparer.Compare(key, "Auto Cache") == 0 && base.Remove(key)) {
                _AutoCache = false;
                return true;
            }
            if (_comparer.Compare(key, "Auto Start Remote Connector") == 0 && base.Remove(key)) {
                _AutoStartRemoteConnector = true;
                return true;
            }
            if (_comparer.Compare(key, "Cache Connection") == 0 && base.Remove(key)) {
                _CacheConnection = "";
                return true;
            }
            if (_comparer.Compare(key, "Cache Location") == 0 && base.Remove(key)) {
                _CacheLocation = "";
                return true;
            }
            if (_comparer.Compare(key, "Cache Metadata") == 0 && base.Remove(key)) {
                _CacheMetadata = false;
                return true;
            }
            if (_comparer.Compare(key, "Company File") == 0 && base.Remove(key)) {
                _CompanyFile = "";
                return true;
            }
            if (_comparer.Compare(key, "Delay After Close") == 0 && base.Remove(key)) {
                _DelayAfterClose = "";
                return true;
            }
            if (_comparer.Compare(key, "Firewall Password") == 0 && base.Remove(key)) {
                _FirewallPassword = "";
                return true;
            }
            if (_comparer.Compare(key, "Firewall Port") == 0 && base.Remove(key)) {
                _FirewallPort = "";
                return true;
            }
            if (_comparer.Compare(key, "Firewall Server") == 0 && base.Remove(key)) {
                _FirewallServer = "";
                return true;
            }
            if (_comparer.Compare(key, "Firewall Type") == 0 && base.Remove(key)) {
                _FirewallType = "NONE";
                return true;
            }
            if (_comparer.Compare(key, "Firewall User") == 0 && base.Remove(key)) {
                _FirewallUser = "";
                return true;
            }
            if (_comparer.Compare(key, "Include Dual Table") == 0 && base.Remove(key)) {
                _IncludeDualTable = false;
                return true;
            }
            if (_comparer.Compare(key, "Limit Key Size") == 0 && base.Remove(key)) {
                _LimitKeySize = "255";
                return true;
            }
            if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
                _Location = "";
                return true;
            }
            if (_comparer.Compare(key, "Logfile") == 0 && base.Remove(key)) {
                _Logfile = "";
                return true;
            }
            if (_comparer.Compare(key, "Map To Int") == 0 && base.Remove(key)) {
                _MapToInt = false;
                return true;
            }
            if (_comparer.Compare(key, "Map To Long Varchar") == 0 && base.Remove(key)) {
                _MapToLongVarchar = "-1";
                return true;
            }
            if (_comparer.Compare(key, "Map To WVarchar") == 0 && base.Remove(key)) {
                _MapToWVarchar = true;
                return true;
            }
            if (_comparer.Compare(key, "Maximum Column Size") == 0 && base.Remove(key)) {
                _MaximumColumnSize = "16000";
                return true;
            }
            if (_comparer.Compare(key, "Max Log File Size") == 0 && base.Remove(key)) {
                _MaxLogFileSize = "";
                return true;
            }
            if (_comparer.Compare(key, "Offline") == 0 && base.Remove(key)) {
                _Offline = false;
                return true;
            }
            if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
                _Other = "";
                return true;
            }
            if (_comparer.Compare(key, "Pagesize") == 0 && base.Remove(key)) {
                _Pagesize = "500";
                return true;
            }
            if (_comparer.Compare(key, "Password") == 0 && base.Remove(key)) {
                _Password = "";
                return true;
            }
            if (_comparer.Compare(key, "Proxy Auth Scheme") == 0 && base.Remove(key)) {
                _ProxyAuthScheme = "";
                return true;
            }
            if (_comparer.Compare(key, "Proxy Auto Detect") == 0 && base.Remove(key)) {
                _ProxyAutoDetect = true;
                return true;
            }
            if (_comparer.Compare(key, "Proxy Password") == 0 && base.Remove(key)) {
                _ProxyPassword = "";
                return true;
            }
            if (_comparer.Compare(key, "Proxy Port") == 0 && base.Remove(key)) {
                _ProxyPort = "";
                return true;
            }
            if (_comparer.Compare(key, "Proxy Server") == 0 && base.Remove(key)) {
                _ProxyServer = "";
                return true;
            }
            if (_comparer.Compare(key, "Proxy SSL Type") == 0 && base.Remove(key)) {
                _ProxySSLType = "";
                return true;
            }
            if (_comparer.Compare(key, "Proxy User") == 0 && base.Remove(key)) {
                _ProxyUser = "";
                return true;
            }
            if (_comparer.Compare(key, "Pseudo Columns") == 0 && base.Remove(key)) {
                _PseudoColumns = "";
                return true;
            }
            if (_comparer.Compare(key, "QBPOS Practice") == 0 && base.Remove(key)) {
                _QBPOSPractice = false;
                return true;
            }
            if (_comparer.Compare(key, "QBPOS Version") == 0 && base.Remove(key)) {
                _QBPOSVersion = "12";
                return true;
            }
            if (_comparer.Compare(key, "QBPOSXML Version") == 0 && base.Remove(key)) {
                _QBPOSXMLVersion = "3.0";
                return true;
            }
            if (_comparer.Compare(key, "Query Cache") == 0 && base.Remove(key)) {
                _QueryCache = "";
                return true;
            }
            if (_comparer.Compare(key, "Readonly") == 0 && base.Remove(key)) {
                _Readonly = false;
                return true;
            }
            if (_comparer.Compare(key, "Remote Connector Location") == 0 && base.Remove(key)) {
                _RemoteConnectorLocation = "";
                return true;
            }
            if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
                _RTK = "";
                return true;
            }
            if (_comparer.Compare(key, "SSL Cert") == 0 && base.Remove(key)) {
                _SSLCert = "";
                return true;
            }
            if (_comparer.Compare(key, "Tables") == 0 && base.Remove(key)) {
                _Tables = "";
                return true;
            }
            if (_comparer.Compare(key, "Timeout") == 0 && base.Remove(key)) {
                _Timeout = "30";
                return true;
            }
            if (_comparer.Compare(key, "Upper Case Identifiers") == 0 && base.Remove(key)) {
                _UpperCaseIdentifiers = false;
                return true;
            }
            if (_comparer.Compare(key, "URL") == 0 && base.Remove(key)) {
                _URL = "";
                return true;
            }
            if (_comparer.Compare(key, "User") == 0 && base.Remove(key)) {
                _User = "";
                return true;
            }
            if (_comparer.Compare(key, "Verbosity") == 0 && base.Remove(key)) {
                _Verbosity = "1";
                return true;
            }
            // Unknown names and undocumented keys both end here. UndocumentedProperties is never
            // changed by Remove.
            return false;
        }

        /// <summary>
        /// Builds the exception instead of throwing it, so callers write "throw
        /// InvalidKeyword(key)". The message repeats the key as the caller passed it, before any
        /// whitespace was stripped.
        /// </summary>
        private Exception InvalidKeyword(string keyword) {
            return new ArgumentException(string.Format("Keyword not supported: '{0}'", keyword));
        }

        /// <summary>
        /// Convert.ToString turns a bool into "True" or "False" and a null object into "".
        /// Assigning through the base indexer adds the entry or replaces the existing one under
        /// that key.
        /// </summary>
        private void SetValue(string key, object value) {
            base[key] = Convert.ToString(value);
        }

        /// <summary>
        /// Removes every run of whitespace from the key, then tests each compact lowercase name in
        /// turn with the case-blind comparer. For example, "Proxy  SSL type" becomes
        /// "ProxySSLtype", which matches "proxyssltype" and returns ProxySSLType. A null key makes
        /// Regex.Replace throw ArgumentNullException before any test runs.
        /// </summary>
        public override bool TryGetValue(string key, out object value) {
            key = Regex.Replace(key, "\\s+", string.Empty);
            // Gives the out parameter a defined value for the false path at the end.
            value = null;
            if (_comparer.Compare(key, "applicationname") == 0) {
                value = ApplicationName;
                return true;
            }
            if (_comparer.Compare(key, "autocache") == 0) {
                value = AutoCache;
                return true;
            }
            if (_comparer.Compare(key, "autostartremoteconnector") == 0) {
                value = AutoStartRemoteConnector;
                return true;
            }
            if (_comparer.Compare(key, "cacheconnection") == 0) {
                value = CacheConnection;
                return true;
            }
            if (_comparer.Compare(key, "cachelocation") == 0) {
                value = CacheLocation;
                return true;
            }
            if (_comparer.Compare(key, "cachemetadata") == 0) {
                value = CacheMetadata;
                return true;
            }
            if (_comparer.Compare(key, "companyfile") == 0) {
                value = CompanyFile;
                return true;
            }
            if (_comparer.Compare(key, "delayafterclose") == 0) {
                value = DelayAfterClose;
                return true;
            }
            if (_comparer.Compare(key, "firewallpassword") == 0) {
                value = FirewallPassword;
                return true;
            }
            if (_comparer.Compare(key, "firewallport") == 0) {
                value = FirewallPort;
                return true;
            }
            if (_comparer.Compare(key, "firewallserver") == 0) {
                value = FirewallServer;
                return true;
            }
            if (_comparer.Compare(key, "firewalltype") == 0) {
                value = FirewallType;
                return true;
            }
            if (_comparer.Compare(key, "firewalluser") == 0) {
                value = FirewallUser;
                return true;
            }
            if (_comparer.Compare(key, "includedualtable") == 0) {
                value = IncludeDualTable;
                return true;
            }
            if (_comparer.Compare(key, "limitkeysize") == 0) {
                value = LimitKeySize;
                return true;
            }
            if (_comparer.Compare(key, "location") == 0) {
                value = Location;
                return true;
            }
            if (_comparer.Compare(key, "logfile") == 0) {
                value = Logfile;
                return true;
            }
            if (_comparer.Compare(key, "maptoint") == 0) {
                value = MapToInt;
                return true;
            }
            if (_comparer.Compare(key, "maptolongvarchar") == 0) {
                value = MapToLongVarchar;
                return true;
            }
            if (_comparer.Compare(key, "maptowvarchar") == 0) {
                value = MapToWVarchar;
                return true;
            }
            if (_comparer.Compare(key, "maximumcolumnsize") == 0) {
                value = MaximumColumnSize;
                return true;
            }
            if (_comparer.Compare(key, "maxlogfilesize") == 0) {
                value = MaxLogFileSize;
                return true;
            }
            if (_comparer.Compare(key, "offline") == 0) {
                value = Offline;
                return true;
            }
            if (_comparer.Compare(key, "other") == 0) {
                value = Other;
                return true;
            }
            if (_comparer.Compare(key, "pagesize") == 0) {
                value = Pagesize;
                return true;
            }
            if (_comparer.Compare(key, "password") == 0) {
                value = Password;
                return true;
            }
            if (_comparer.Compare(key, "proxyauthscheme") == 0) {
                value = ProxyAuthScheme;
                return true;
            }
            if (_comparer.Compare(key, "proxyautodetect") == 0) {
                value = ProxyAutoDetect;
                return true;
            }
            if (_comparer.Compare(key, "proxypassword") == 0) {
                value = ProxyPassword;
                return true;
            }
            if (_comparer.Compare(key, "proxyport") == 0) {
                value = ProxyPort;
                return true;
            }
            if (_comparer.Compare(key, "proxyserver") == 0) {
                value = ProxyServer;
                return true;
            }
            if (_comparer.Compare(key, "proxyssltype") == 0) {
                value = ProxySSLType;
                return true;
            }
            if (_comparer.Compare(key, "proxyuser") == 0) {
                value = ProxyUser;
                return true;
            }
            if (_comparer.Compare(key, "pseudocolumns") == 0) {
                value = PseudoColumns;
                return true;
            }
            if (_comparer.Compare(key, "qbpospractice") == 0) {
                value = QBPOSPractice;
                return true;
            }
            if (_comparer.Compare(key, "qbposversion") == 0) {
                value = QBPOSVersion;
                return true;
            }
            if (_comparer.Compare(key, "qbposxmlversion") == 0) {
                value = QBPOSXMLVersion;
                return true;
            }
            if (_comparer.Compare(key, "querycache") == 0) {
                value = QueryCache;
                return true;
            }
            if (_comparer.Compare(key, "readonly") == 0) {
                value = Readonly;
                return true;
            }
            if (_comparer.Compare(key, "remoteconnectorlocation") == 0) {
                value = RemoteConnectorLocation;
                return true;
            }
            if (_comparer.Compare(key, "rtk") == 0) {
                value = RTK;
                return true;
            }
            if (_comparer.Compare(key, "sslcert") == 0) {
                value = SSLCert;
                return true;
            }
            if (_comparer.Compare(key, "tables") == 0) {
                value = Tables;
                return true;
            }
            if (_comparer.Compare(key, "timeout") == 0) {
                value = Timeout;
                return true;
            }
            if (_comparer.Compare(key, "uppercaseidentifiers") == 0) {
                value = UpperCaseIdentifiers;
                return true;
            }
            if (_comparer.Compare(key, "url") == 0) {
                value = URL;
                return true;
            }
            if (_comparer.Compare(key, "user") == 0) {
                value = User;
                return true;
            }
            if (_comparer.Compare(key, "verbosity") == 0) {
                value = Verbosity;
                return true;
            }
            // Undocumented keys are not looked up, so a name accepted by TrySetValue's fallback
            // still returns false here.
            return false;
        }

        /// <summary>
        /// Created on demand so a builder that never sees an undocumented key holds no dictionary.
        /// After Clear nulls the field, the next access starts a new empty one. It is internal, so
        /// other code in this assembly can read the stored values.
        /// </summary>
        internal Dictionary<string, string> UndocumentedProperties {
            get {
                if (_undocumentedProperties == null) {
                    _undocumentedProperties = new Dictionary<string, string>();
                }
                return _undocumentedProperties;
            }
        }

        /// <summary>
        /// Starts from the built-in names, then adds any extra names listed in the provider
        /// setting. Each extra name is lowercased and has its whitespace removed, so it takes the
        /// same compact form TrySetValue compares against. For example, " Max Precision" becomes
        /// "maxprecision". Duplicates are kept and do no harm, because the list is used only for
        /// Contains.
        /// </summary>
        private List<string> ProviderUndocumentedPropertyList {
            get {
                if (_providerUndocumentedPropertyList == null) {
                    _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
                    // Read only while the list is being built. Later changes to the setting are
                    // not seen by this instance.
                    var undocList = ProviderSettings.Current.GetValue("UndocumentedProperties");
                    // A missing or empty setting leaves just the built-in names.
                    if (!string.IsNullOrEmpty(undocList)) {
                        foreach (var item in TextHelper.SplitAny(undocList, true,",")) {
                            _providerUndocumentedPropertyList.Add(Regex.Replace(item.ToLower(), "\\s+", string.Empty));
                        }
                    }
                }

                return _providerUndocumentedPropertyList;
            }
        }

        /// <summary>
        /// Each call returns a new list, so the entries the instance appends never change the
        /// built-in set. The entries have no whitespace because TrySetValue strips it from the key
        /// before the lookup, and a name containing a space could never match.
        /// </summary>
        private static List<string> GetDefaultUndocumentedPropertyList() {
            return new List<string>(new string[] {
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
				"supportaccesslinkedmode",
				"timeout"});
        }

        /// <summary>
        /// Like TryGetValue, removes all whitespace first and matches names without regard to case.
        /// Each branch calls the property setter, so the field and the base entry change together.
        /// Bool keys use Convert.ToBoolean: "true" and "FALSE" parse, null gives false, and "1"
        /// throws a FormatException. String keys use Convert.ToString, which turns null into "".
        /// The documented names are tested before the undocumented list, so a name on both lists,
        /// such as "timeout", always sets the property.
        /// </summary>
        private bool TrySetValue(string key, object value) {
            key = Regex.Replace(key, "\\s+", string.Empty);
            if (_comparer.Compare(key, "applicationname") == 0) {
                ApplicationName = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "autocache") == 0) {
                // For example, "True" or "true" both set AutoCache to true, and SetValue then
                // stores "True" under "Auto Cache".
                AutoCache = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "autostartremoteconnector") == 0) {
                AutoStartRemoteConnector = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "cacheconnection") == 0) {
                CacheConnection = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "cachelocation") == 0) {
                CacheLocation = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "cachemetadata") == 0) {
                CacheMetadata = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "companyfile") == 0) {
                CompanyFile = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "delayafterclose") == 0) {
                DelayAfterClose = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "firewallpassword") == 0) {
                FirewallPassword = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "firewallport") == 0) {
                FirewallPort = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "firewallserver") == 0) {
                FirewallServer = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "firewalltype") == 0) {
                FirewallType = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "firewalluser") == 0) {
                FirewallUser = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "includedualtable") == 0) {
                IncludeDualTable = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "limitkeysize") == 0) {
                LimitKeySize = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "location") == 0) {
                Location = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "logfile") == 0) {
                Logfile = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "maptoint") == 0) {
                MapToInt = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "maptolongvarchar") == 0) {
                MapToLongVarchar = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "maptowvarchar") == 0) {
                MapToWVarchar = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "maximumcolumnsize") == 0) {
                MaximumColumnSize = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "maxlogfilesize") == 0) {
                MaxLogFileSize = Convert.ToString(value);
                return true;
            }
            // Changing Offline here also changes what GetDefaultConnectionString returns on the
            // next empty ConnectionString assignment.
            if (_comparer.Compare(key, "offline") == 0) {
                Offline = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "other") == 0) {
                Other = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "pagesize") == 0) {
                Pagesize = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "password") == 0) {
                Password = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "proxyauthscheme") == 0) {
                ProxyAuthScheme = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "proxyautodetect") == 0) {
                ProxyAutoDetect = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "proxypassword") == 0) {
                ProxyPassword = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "proxyport") == 0) {
                ProxyPort = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "proxyserver") == 0) {
                ProxyServer = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "proxyssltype") == 0) {
                ProxySSLType = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "proxyuser") == 0) {
                ProxyUser = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "pseudocolumns") == 0) {
                PseudoColumns = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "qbpospractice") == 0) {
                QBPOSPractice = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "qbposversion") == 0) {
                QBPOSVersion = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "qbposxmlversion") == 0) {
                QBPOSXMLVersion = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "querycache") == 0) {
                QueryCache = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "readonly") == 0) {
                Readonly = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "remoteconnectorlocation") == 0) {
                RemoteConnectorLocation = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "rtk") == 0) {
                RTK = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "sslcert") == 0) {
                SSLCert = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "tables") == 0) {
                Tables = Convert.ToString(value);
                return true;
            }
            // Reached before the undocumented fallback, so "timeout" always ends up in the Timeout
            // property and never in UndocumentedProperties.
            if (_comparer.Compare(key, "timeout") == 0) {
                Timeout = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "uppercaseidentifiers") == 0) {
                UpperCaseIdentifiers = Convert.ToBoolean(value);
                return true;
            }
            if (_comparer.Compare(key, "url") == 0) {
                URL = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "user") == 0) {
                User = Convert.ToString(value);
                return true;
            }
            if (_comparer.Compare(key, "verbosity") == 0) {
                Verbosity = Convert.ToString(value);
                return true;
            }
            // The lookup ignores case, like every other name comparison in this class, and the
            // key is stored lowercased, such as "maxprecision".
            if (ProviderUndocumentedPropertyList.Contains(key, _comparer)) {
                // Lowercasing gives one dictionary entry per name whatever case the caller used.
                // "MaxPrecision" and "maxprecision" both land on "maxprecision", and a later write
                // replaces the earlier value.
                key = key.ToLower();
                // Stored only in the side dictionary, so the value does not show in
                // ConnectionString or Keys.
                UndocumentedProperties[key] = Convert.ToString(value);
                return true;
            } else {
                // An unknown name. The indexer turns this false into the "Keyword not supported"
                // ArgumentException.
                return false;
            }
        }
    }
}
