/*
 * Keeps the settings for a data-provider connection in two places at once: as typed fields and as
 * string entries in the DbConnectionStringBuilder dictionary. Each property setter writes its
 * field and then, through SetValue, writes the text form into the base dictionary under a
 * display-name keyword; getters read only the field. Clear and Remove put fields back to their
 * defaults, and Keys reports a fixed list of 48 keyword names. The indexer sends string-keyed
 * access through TryGetValue and k and throws ArgumentException for keywords they reject. Beside
 * this sit two lazily built collections: a map for extra properties that Clear discards, and a
 * list of lowercased names built from defaults plus a configured setting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace dro150Q {
    [TypeConverter(typeof(St))]
    [DefaultProperty("CompanyFile")]
    partial class Sy: DbConnectionStringBuilder {
        /// <summary>
        /// Passes an empty string, which SetConnectionString treats like null and replaces with the
        /// string n() returns.
        /// </summary>
        public Sy():
            this("") {
        }
        /// <summary>
        /// Each of these 48 fields backs one public property and is tied to four other places: its
        /// default in Clear, its keyword in Keys, its branch in Remove, and the keyword its setter
        /// passes to SetValue. All four must use the same spelling, and a new setting needs an
        /// entry in each of them.
        /// </summary>
        string applicationName;
        bool autoCache;
        bool autoStartRemoteConnector;
        string cacheConnection;
        string cacheLocation;
        bool cacheMetadata;
        string companyFile;
        string delayAfterClose;
        string firewallPassword;
        string firewallPort;
        string firewallServer;
        string firewallType;
        string firewallUser;
        bool includeDualTable;
        string limitKeySize;
        string location;
        string logfile;
        bool mapToInt;
        string mapToLongVarchar;
        bool mapToWVarchar;
        string maximumColumnSize;
        string maxLogFileSize;
        bool offline;
        string other;
        string pagesize;
        string password;
        string proxyAuthScheme;
        bool proxyAutoDetect;
        string proxyPassword;
        string proxyPort;
        string proxyServer;
        string proxySSLType;
        string proxyUser;
        string pseudoColumns;
        bool qbposPractice;
        string qbposVersion;
        string qbposXmlVersion;
        string queryCache;
        bool readOnly;
        string remoteConnectorLocation;
        string rtk;
        string sslCert;
        string tables;
        string timeout;
        bool upperCaseIdentifiers;
        string url;
        string user;
        string verbosity;
        /// <summary>
        /// Null until Uy first asks for it, and set back to null by Clear; no other member of this
        /// class reads or writes it.
        /// </summary>
        Dictionary<string, string> additionalProperties;
        /// <summary>
        /// Null until Uj first builds it; Clear does not touch it, so the list is built at most
        /// once per instance.
        /// </summary>
        List<string> undocumentedProperties;
        /// <summary>
        /// Cache for the Keys property, filled on its first read and never reset, not even by
        /// Clear.
        /// </summary>
        ReadOnlyCollection<string> keys = null;
        /// <summary>
        /// OrdinalIgnoreCase lets Remove match keywords whatever their letter case, so "COMPANY
        /// FILE" removes "Company File". Spacing must still be exact: "CompanyFile" matches no
        /// branch and Remove returns false.
        /// </summary>
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
        /// <summary>
        /// Clear runs first so every typed field holds its default, not null, before any keyword
        /// from the string is applied.
        /// </summary>
        public Sy(string connectionString) {
            Clear();
            SetConnectionString(connectionString);
        }
        /// <summary>
        /// The base ConnectionString setter calls the Clear override and then assigns each parsed
        /// keyword/value pair through this class's indexer. A keyword that the indexer rejects
        /// therefore makes the whole assignment throw ArgumentException.
        /// </summary>
        [SpecialName]
        public void SetConnectionString(string value) {
            // Null and empty input are handled the same way: both are replaced by the string n()
            // returns.
            if (!string.IsNullOrEmpty(value))
                ConnectionString = value;
            else ConnectionString = n();
        }
        /// <summary>
        /// All the properties follow this pattern. The field is written first, so the getter sees
        /// the new value; then SetValue stores its text under the display-name keyword. Setting
        /// null leaves null in the field but stores "" in the base dictionary, because
        /// Convert.ToString of a null object gives the empty string.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The name of the developer's application.")]
        [Category("Connection")]
        [DisplayName("Application Name")]
        public string ApplicationName {
            get {
                return applicationName;
            }
            set {
                applicationName = value;
                SetValue("Application Name", value);
            }
        }
        /// <summary>
        /// For bool properties SetValue stores the Convert.ToString text. AutoCache = true
        /// therefore puts "True" under "Auto Cache", and ConnectionString then contains Auto
        /// Cache=True.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("The AutoCache property controls automatic caching of data.")]
        [Category("Caching")]
        [DisplayName("Auto Cache")]
        public bool AutoCache {
            get {
                return autoCache;
            }
            set {
                autoCache = value;
                SetValue("Auto Cache", value);
            }
        }
        /// <summary>
        /// Unlike most flags here, this one defaults to true, and Clear and Remove both restore
        /// true. Removing its keyword leaves the property reading true, not false.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [Description("When set to true, the QuickBooks Remote Connector will automatically be started.")]
        [Category("")]
        [DisplayName("Auto Start Remote Connector")]
        public bool AutoStartRemoteConnector {
            get {
                return autoStartRemoteConnector;
            }
            set {
                autoStartRemoteConnector = value;
                SetValue("Auto Start Remote Connector", value);
            }
        }
        /// <summary>
        /// The value is stored as one piece of text even if it is itself a connection string. When
        /// ConnectionString is rebuilt, the base builder quotes a value that contains separators
        /// such as semicolons, so it round-trips as a single entry.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The connection string for the cache database.")]
        [Category("Caching")]
        [DisplayName("Cache Connection")]
        public string CacheConnection {
            get {
                return cacheConnection;
            }
            set {
                cacheConnection = value;
                SetValue("Cache Connection", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("Specifies the path to the cache when caching to a file.")]
        [Category("Caching")]
        [DisplayName("Cache Location")]
        public string CacheLocation {
            get {
                return cacheLocation;
            }
            set {
                cacheLocation = value;
                SetValue("Cache Location", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("Whether or not to cache the table metadata. The cache will be stored in memory unless CacheConnection or CacheLocation are set.")]
        [Category("Caching")]
        [DisplayName("Cache Metadata")]
        public bool CacheMetadata {
            get {
                return cacheMetadata;
            }
            set {
                cacheMetadata = value;
                SetValue("Cache Metadata", value);
            }
        }
        /// <summary>
        /// This is the class's DefaultProperty, so a property grid selects it first.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The name of the CompanyFile to open.")]
        [Category("Connection")]
        [DisplayName("Company File")]
        public string CompanyFile {
            get {
                return companyFile;
            }
            set {
                companyFile = value;
                SetValue("Company File", value);
            }
        }
        /// <summary>
        /// The delay is kept as text; nothing here parses it into milliseconds or checks its range.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A delay in milliseconds to be applied each time a connection to QuickBooks POS is closed.")]
        [Category("")]
        [DisplayName("Delay After Close")]
        public string DelayAfterClose {
            get {
                return delayAfterClose;
            }
            set {
                delayAfterClose = value;
                SetValue("Delay After Close", value);
            }
        }
        /// <summary>
        /// PasswordPropertyText only masks the value in a property grid. SetValue still writes it
        /// into the base dictionary as plain text, so it appears in ConnectionString like every
        /// other entry.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A password, if authentication is required to connect through a firewall.")]
        [PasswordPropertyText(true)]
        [Category("Firewall")]
        [DisplayName("Firewall Password")]
        public string FirewallPassword {
            get {
                return firewallPassword;
            }
            set {
                firewallPassword = value;
                SetValue("Firewall Password", value);
            }
        }
        [DefaultValue("")]
        [Description("The TCP port for the firewall FirewallServer -- see the description of the FirewallServer option for details.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Firewall")]
        [DisplayName("Firewall Port")]
        public string FirewallPort {
            get {
                return firewallPort;
            }
            set {
                firewallPort = value;
                SetValue("Firewall Port", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("Specify a firewall name or IP address to authenticate requested connections, if necessary.")]
        [Category("Firewall")]
        [DisplayName("Firewall Server")]
        public string FirewallServer {
            get {
                return firewallServer;
            }
            set {
                firewallServer = value;
                SetValue("Firewall Server", value);
            }
        }
        /// <summary>
        /// Defaults to "NONE" rather than the empty string, both in Clear and in Remove. The setter
        /// itself compares nothing against the comma list in the attribute and stores any text
        /// given.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("NONE")]
        [Description("The type of firewall to connect through.")]
        [Category("Firewall")]
        [DisplayName("Firewall Type")]
        [TypeConverter(typeof(SI))]
        [SA("NONE,TUNNEL,SOCKS4,SOCKS5")]
        public string FirewallType {
            get {
                return firewallType;
            }
            set {
                firewallType = value;
                SetValue("Firewall Type", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The user name to authenticate with the firewall.")]
        [Category("Firewall")]
        [DisplayName("Firewall User")]
        public string FirewallUser {
            get {
                return firewallUser;
            }
            set {
                firewallUser = value;
                SetValue("Firewall User", value);
            }
        }
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Set this property to mock the Oracle DUAL table for better compatibility with Oracle database.")]
        [Category("")]
        [DisplayName("Include Dual Table")]
        public bool IncludeDualTable {
            get {
                return includeDualTable;
            }
            set {
                includeDualTable = value;
                SetValue("Include Dual Table", value);
            }
        }
        /// <summary>
        /// Numeric-looking settings such as this one are held as strings, so no parsing or range
        /// check happens here. LimitKeySize = "abc" is stored and written into ConnectionString
        /// unchanged.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("255")]
        [Description("The maximum length of a primary key column.")]
        [Category("")]
        [DisplayName("Limit Key Size")]
        public string LimitKeySize {
            get {
                return limitKeySize;
            }
            set {
                limitKeySize = value;
                SetValue("Limit Key Size", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
        [Category("Schema")]
        [DisplayName("Location")]
        [Editor(typeof(SD), typeof(System.Drawing.Design.UITypeEditor))]
        public string Location {
            get {
                return location;
            }
            set {
                location = value;
                SetValue("Location", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A path to the log file.")]
        [Category("Logging")]
        [DisplayName("Logfile")]
        [Editor(typeof(Sc), typeof(System.Drawing.Design.UITypeEditor))]
        public string Logfile {
            get {
                return logfile;
            }
            set {
                logfile = value;
                SetValue("Logfile", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("This property controls whether or not the long type maps to SQL_INTEGER instead of SQL_BIGINT. It is false by default.")]
        [Category("")]
        [DisplayName("Map To Int")]
        public bool MapToInt {
            get {
                return mapToInt;
            }
            set {
                mapToInt = value;
                SetValue("Map To Int", value);
            }
        }
        /// <summary>
        /// Its default is the text "-1", not a number, and Clear and Remove restore that same text.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("-1")]
        [Description("This property controls whether or not a column is returned as SQL_LONGVARCHAR.")]
        [Category("")]
        [DisplayName("Map To Long Varchar")]
        public string MapToLongVarchar {
            get {
                return mapToLongVarchar;
            }
            set {
                mapToLongVarchar = value;
                SetValue("Map To Long Varchar", value);
            }
        }
        /// <summary>
        /// One of the three flags whose default is true; clearing or removing it turns it back on
        /// rather than off.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [Description("This property controls whether or not string types map to SQL_WVARCHAR instead of SQL_VARCHAR. It is set by default.")]
        [Category("")]
        [DisplayName("Map To WVarchar")]
        public bool MapToWVarchar {
            get {
                return mapToWVarchar;
            }
            set {
                mapToWVarchar = value;
                SetValue("Map To WVarchar", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("16000")]
        [Description("The maximum column size.")]
        [Category("")]
        [DisplayName("Maximum Column Size")]
        public string MaximumColumnSize {
            get {
                return maximumColumnSize;
            }
            set {
                maximumColumnSize = value;
                SetValue("Maximum Column Size", value);
            }
        }
        /// <summary>
        /// Stored verbatim, for example "10MB"; nothing in this class turns it into a byte count.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A string specifying the maximum size in bytes for a log file (ex: 10MB).  When the limit is hit, a new log is created in the same folder with the date and time appended to the end.")]
        [Category("Logging")]
        [DisplayName("Max Log File Size")]
        public string MaxLogFileSize {
            get {
                return maxLogFileSize;
            }
            set {
                maxLogFileSize = value;
                SetValue("Max Log File Size", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("Use offline mode to get the data from the cache instead of the live source.")]
        [Category("Caching")]
        [DisplayName("Offline")]
        public bool Offline {
            get {
                return offline;
            }
            set {
                offline = value;
                SetValue("Offline", value);
            }
        }
        /// <summary>
        /// Free text that may itself hold several settings. As a single value it is quoted in
        /// ConnectionString when it contains semicolons, so its parts are not read back as separate
        /// keywords.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The other parameters necessary to connect to a data source, such as username and password, when applicable.")]
        [Category("")]
        [DisplayName("Other")]
        public string Other {
            get {
                return other;
            }
            set {
                other = value;
                SetValue("Other", value);
            }
        }
        /// <summary>
        /// Kept as the text "500" by default; any conversion to a page count happens outside this
        /// class.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("500")]
        [Description("The maximum number of results to return per page from QuickBooks POS.")]
        [Category("")]
        [DisplayName("Pagesize")]
        public string Pagesize {
            get {
                return pagesize;
            }
            set {
                pagesize = value;
                SetValue("Pagesize", value);
            }
        }
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A password for the Remote Connector connection.")]
        [Category("Remote Connector")]
        [DisplayName("Password")]
        [Sx]
        public string Password {
            get {
                return password;
            }
            set {
                password = value;
                SetValue("Password", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The proxy server authorization scheme (default: BASIC).")]
        [Category("Proxy")]
        [DisplayName("Proxy Auth Scheme")]
        [TypeConverter(typeof(SI))]
        [SA("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
        public string ProxyAuthScheme {
            get {
                return proxyAuthScheme;
            }
            set {
                proxyAuthScheme = value;
                SetValue("Proxy Auth Scheme", value);
            }
        }
        /// <summary>
        /// The third flag that defaults to true; after Remove("Proxy Auto Detect") the property
        /// reads true again.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [Description("This indicates whether to use the default system proxy settings or not. Set ProxyAutoDetect to FALSE to use custom proxy settings. This  takes precedence over other proxy settings.")]
        [Category("Proxy")]
        [DisplayName("Proxy Auto Detect")]
        public bool ProxyAutoDetect {
            get {
                return proxyAutoDetect;
            }
            set {
                proxyAutoDetect = value;
                SetValue("Proxy Auto Detect", value);
            }
        }
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A password, if authenticating with a proxy server.")]
        [Category("Proxy")]
        [DisplayName("Proxy Password")]
        public string ProxyPassword {
            get {
                return proxyPassword;
            }
            set {
                proxyPassword = value;
                SetValue("Proxy Password", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The TCP port for the proxy ProxyServer (default: 80).")]
        [Category("Proxy")]
        [DisplayName("Proxy Port")]
        public string ProxyPort {
            get {
                return proxyPort;
            }
            set {
                proxyPort = value;
                SetValue("Proxy Port", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("If a proxy server is given, then the HTTP request is sent to the proxy instead of the specified server.")]
        [Category("Proxy")]
        [DisplayName("Proxy Server")]
        public string ProxyServer {
            get {
                return proxyServer;
            }
            set {
                proxyServer = value;
                SetValue("Proxy Server", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The SSL type to use when connecting to the proxy server (default: AUTO).")]
        [Category("Proxy")]
        [DisplayName("Proxy SSL Type")]
        [TypeConverter(typeof(SI))]
        [SA("AUTO,ALWAYS,NEVER,TUNNEL")]
        public string ProxySSLType {
            get {
                return proxySSLType;
            }
            set {
                proxySSLType = value;
                SetValue("Proxy SSL Type", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A user name, if authentication is to be used for the proxy.")]
        [Category("Proxy")]
        [DisplayName("Proxy User")]
        public string ProxyUser {
            get {
                return proxyUser;
            }
            set {
                proxyUser = value;
                SetValue("Proxy User", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("Indicates whether or not to include pseudo columns as columns to the table.")]
        [Category("")]
        [DisplayName("Pseudo Columns")]
        public string PseudoColumns {
            get {
                return pseudoColumns;
            }
            set {
                pseudoColumns = value;
                SetValue("Pseudo Columns", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("Specifies whether to use practice mode within QuickBooks Point Of Sale.")]
        [Category("Connection")]
        [DisplayName("QBPOS Practice")]
        public bool QBPOSPractice {
            get {
                return qbposPractice;
            }
            set {
                qbposPractice = value;
                SetValue("QBPOS Practice", value);
            }
        }
        /// <summary>
        /// The default is the text "12", restored by both Clear and Remove.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("12")]
        [Description("The QuickBooks Point Of Sale software version.")]
        [Category("Connection")]
        [DisplayName("QBPOS Version")]
        public string QBPOSVersion {
            get {
                return qbposVersion;
            }
            set {
                qbposVersion = value;
                SetValue("QBPOS Version", value);
            }
        }
        /// <summary>
        /// Defaults to "3.0"; as with the other listed-value settings, the setter stores any string
        /// without checking it.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("3.0")]
        [Description("The version of QBPOSXML used in the outgoing message.")]
        [Category("")]
        [DisplayName("QBPOSXML Version")]
        [SA("1.0,1.1,1.2,2.0,2.5,3.0")]
        [TypeConverter(typeof(SI))]
        public string QBPOSXMLVersion {
            get {
                return qbposXmlVersion;
            }
            set {
                qbposXmlVersion = value;
                SetValue("QBPOSXML Version", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The time duration, in seconds, for which the in-memory cached data is reused.")]
        [Category("Caching")]
        [DisplayName("Query Cache")]
        public string QueryCache {
            get {
                return queryCache;
            }
            set {
                queryCache = value;
                SetValue("Query Cache", value);
            }
        }
        /// <summary>
        /// The field is named readOnly, but the keyword everywhere is "Readonly". Comparisons in
        /// Remove ignore case, so "ReadOnly" still matches.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("You can use this property to enforce read-only access to QuickBooks POS from the provider.")]
        [Category("")]
        [DisplayName("Readonly")]
        public bool Readonly {
            get {
                return readOnly;
            }
            set {
                readOnly = value;
                SetValue("Readonly", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The path to the QuickBooks Remote Connector.")]
        [Category("")]
        [DisplayName("Remote Connector Location")]
        [Editor(typeof(Sc), typeof(System.Drawing.Design.UITypeEditor))]
        public string RemoteConnectorLocation {
            get {
                return remoteConnectorLocation;
            }
            set {
                remoteConnectorLocation = value;
                SetValue("Remote Connector Location", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The runtime key used for licensing.")]
        [Category("")]
        [DisplayName("RTK")]
        public string RTK {
            get {
                return rtk;
            }
            set {
                rtk = value;
                SetValue("RTK", value);
            }
        }
        /// <summary>
        /// MultilineStringEditor gives a multi-line text box in a property grid, so a certificate
        /// spanning several lines can be entered. It is still stored as one string value.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The certificate to be accepted from the server when connecting using SSL.")]
        [Category("")]
        [DisplayName("SSL Cert")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SSLCert {
            get {
                return sslCert;
            }
            set {
                sslCert = value;
                SetValue("SSL Cert", value);
            }
        }
        /// <summary>
        /// The comma list is kept as one string; nothing here splits it into table names.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("Comma-separated list of tables to be listed. For example: Tables=TableA,TableB,TableC.")]
        [Category("Schema")]
        [DisplayName("Tables")]
        public string Tables {
            get {
                return tables;
            }
            set {
                tables = value;
                SetValue("Tables", value);
            }
        }
        /// <summary>
        /// Stored as the text "30" by default. The lowercased name "timeout" also appears in
        /// DefaultUndocumentedProperties, so it belongs both to this keyword set and to that list.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("30")]
        [Description("A timeout, in seconds, for the provider to keep open the connection to the Remote Connector or QuickBooks POS. The value must be greater than 0. If not set or set to 0, the Timeout will default to 30.")]
        [Category("Remote Connector")]
        [DisplayName("Timeout")]
        public string Timeout {
            get {
                return timeout;
            }
            set {
                timeout = value;
                SetValue("Timeout", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [Description("Report all identifiers in uppercase. This is the default for Oracle databases and thus allows better integration with Oracle tools such as the Oracle Database Gateway.")]
        [Category("")]
        [DisplayName("Upper Case Identifiers")]
        public bool UpperCaseIdentifiers {
            get {
                return upperCaseIdentifiers;
            }
            set {
                upperCaseIdentifiers = value;
                SetValue("Upper Case Identifiers", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("The URL for the Remote Connector. For example, http://localhost:2080.")]
        [Category("Remote Connector")]
        [DisplayName("URL")]
        [Sx]
        public string URL {
            get {
                return url;
            }
            set {
                url = value;
                SetValue("URL", value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("A username for the Remote Connector connection (if required by the Remote Connector).")]
        [Category("Remote Connector")]
        [DisplayName("User")]
        [Sx]
        public string User {
            get {
                return user;
            }
            set {
                user = value;
                SetValue("User", value);
            }
        }
        /// <summary>
        /// Defaults to the text "1"; no level range is enforced here.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("1")]
        [Description("The verbosity level that determines the amount of detail included in the log file.")]
        [Category("Logging")]
        [DisplayName("Verbosity")]
        public string Verbosity {
            get {
                return verbosity;
            }
            set {
                verbosity = value;
                SetValue("Verbosity", value);
            }
        }
        /// <summary>
        /// Reads go through TryGetValue and writes go through k. When either one fails, the
        /// ArgumentException from KeywordNotSupported is thrown with the keyword in its message.
        /// </summary>
        public override object this[string keyword] {
            get {
                object value = null;
                // value is only returned when TryGetValue reports success; on failure the lookup
                // throws instead of returning null.
                if (TryGetValue(keyword, out value))
                    return value;
                throw KeywordNotSupported(keyword);
            }
            set {
                // Only the boolean that k returns decides the outcome here; on false the call
                // throws before anything else in this method runs.
                if (!k(keyword, value))
                    throw KeywordNotSupported(keyword);
            }
        }
        /// <summary>
        /// This resets the typed fields and the additional-property map. It also calls base.Clear,
        /// so entries already in the base dictionary are removed together with the typed values.
        /// Each default here must match the DefaultValue attribute
        /// on its property and the value restored in Remove. Otherwise the property grid shows a
        /// reset value as modified.
        /// </summary>
        public override void Clear() {
            applicationName = "";
            autoCache = false;
            // Not every bool default is false: this one, mapToWVarchar and proxyAutoDetect start
            // true, and all the other flags start false.
            autoStartRemoteConnector = true;
            cacheConnection = "";
            cacheLocation = "";
            cacheMetadata = false;
            companyFile = "";
            delayAfterClose = "";
            firewallPassword = "";
            firewallPort = "";
            firewallServer = "";
            // String defaults are mostly empty. The exceptions are "NONE" here, "255", "-1",
            // "16000", "500", "12", "3.0", "30" and "1".
            firewallType = "NONE";
            firewallUser = "";
            includeDualTable = false;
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
            qbposPractice = false;
            qbposVersion = "12";
            qbposXmlVersion = "3.0";
            queryCache = "";
            readOnly = false;
            remoteConnectorLocation = "";
            rtk = "";
            sslCert = "";
            tables = "";
            timeout = "30";
            upperCaseIdentifiers = false;
            url = "";
            user = "";
            verbosity = "1";
            // The map is dropped rather than emptied. A caller that kept the dictionary returned
            // by Uy keeps its old contents, while the next Uy call creates a new, empty one.
            additionalProperties = null;
            base.Clear();
        }
        /// <summary>
        /// Returns the same 48 documented keyword names in declaration order, whatever the base
        /// dictionary holds, so names stored through the additional-property map never appear here.
        /// </summary>
        public override System.Collections.ICollection Keys {
            get {
                // The list is built only on the first read; later reads return the cached
                // instance.
                if (keys == null) {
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
                    // The read-only wrapper sits over a fresh array copy, so no other reference
                    // can change the cached names.
                    keys = new ReadOnlyCollection<string>(list.ToArray());
                }
                return keys;
            }
        }
        /// <summary>
        /// Each branch first matches the keyword ignoring case and only then asks the base
        /// dictionary to drop the entry; the field is reset only when base.Remove reports the entry
        /// was present. Example: Remove("pagesize") matches "Pagesize", base.Remove succeeds,
        /// pagesize returns to "500" and the call returns true. If that entry was never set,
        /// base.Remove returns false, no other branch matches, and the method returns false with
        /// the field untouched.
        /// </summary>
        public override bool Remove(string keyword) {
            // Because && short-circuits, base.Remove is called at most once per call, and only for
            // the one documented name that matches.
            if (comparer.Compare(keyword, "Application Name") == 0 && base.Remove(keyword)) {
                applicationName = "";
                return true;
            } else if (comparer.Compare(keyword, "Auto Cache") == 0 && base.Remove(keyword)) {
                autoCache = false;
                return true;
            } else if (comparer.Compare(keyword, "Auto Start Remote Connector") == 0 && base.Remove(keyword)) {
                autoStartRemoteConnector = true;
                return true;
            } else if (comparer.Compare(keyword, "Cache Connection") == 0 && base.Remove(keyword)) {
                cacheConnection = "";
                return true;
            } else if (comparer.Compare(keyword, "Cache Location") == 0 && base.Remove(keyword)) {
                cacheLocation = "";
                return true;
            } else if (comparer.Compare(keyword, "Cache Metadata") == 0 && base.Remove(keyword)) {
                cacheMetadata = false;
                return true;
            } else if (comparer.Compare(keyword, "Company File") == 0 && base.Remove(keyword)) {
                companyFile = "";
                return true;
            } else if (comparer.Compare(keyword, "Delay After Close") == 0 && base.Remove(keyword)) {
                delayAfterClose = "";
                return true;
            } else if (comparer.Compare(keyword, "Firewall Password") == 0 && base.Remove(keyword)) {
                firewallPassword = "";
                return true;
            } else if (comparer.Compare(keyword, "Firewall Port") == 0 && base.Remove(keyword)) {
                firewallPort = "";
                return true;
            } else if (comparer.Compare(keyword, "Firewall Server") == 0 && base.Remove(keyword)) {
                firewallServer = "";
                return true;
            } else if (comparer.Compare(keyword, "Firewall Type") == 0 && base.Remove(keyword)) {
                firewallType = "NONE";
                return true;
            } else if (comparer.Compare(keyword, "Firewall User") == 0 && base.Remove(keyword)) {
                firewallUser = "";
                return true;
            } else if (comparer.Compare(keyword, "Include Dual Table") == 0 && base.Remove(keyword)) {
                includeDualTable = false;
                return true;
            } else if (comparer.Compare(keyword, "Limit Key Size") == 0 && base.Remove(keyword)) {
                limitKeySize = "255";
                return true;
            } else if (comparer.Compare(keyword, "Location") == 0 && base.Remove(keyword)) {
                location = "";
                return true;
            } else if (comparer.Compare(keyword, "Logfile") == 0 && base.Remove(keyword)) {
                logfile = "";
                return true;
            } else if (comparer.Compare(keyword, "Map To Int") == 0 && base.Remove(keyword)) {
                mapToInt = false;
                return true;
            } else if (comparer.Compare(keyword, "Map To Long Varchar") == 0 && base.Remove(keyword)) {
                mapToLongVarchar = "-1";
                return true;
            } else if (comparer.Compare(keyword, "Map To WVarchar") == 0 && base.Remove(keyword)) {
                mapToWVarchar = true;
                return true;
            } else if (comparer.Compare(keyword, "Maximum Column Size") == 0 && base.Remove(keyword)) {
                maximumColumnSize = "16000";
                return true;
            } else if (comparer.Compare(keyword, "Max Log File Size") == 0 && base.Remove(keyword)) {
                maxLogFileSize = "";
                return true;
            } else if (comparer.Compare(keyword, "Offline") == 0 && base.Remove(keyword)) {
                offline = false;
                return true;
            } else if (comparer.Compare(keyword, "Other") == 0 && base.Remove(keyword)) {
                other = "";
                return true;
            } else if (comparer.Compare(keyword, "Pagesize") == 0 && base.Remove(keyword)) {
                pagesize = "500";
                return true;
            } else if (comparer.Compare(keyword, "Password") == 0 && base.Remove(keyword)) {
                password = "";
                return true;
            } else if (comparer.Compare(keyword, "Proxy Auth Scheme") == 0 && base.Remove(keyword)) {
                proxyAuthScheme = "";
                return true;
            } else if (comparer.Compare(keyword, "Proxy Auto Detect") == 0 && base.Remove(keyword)) {
                proxyAutoDetect = true;
                return true;
            } else if (comparer.Compare(keyword, "Proxy Password") == 0 && base.Remove(keyword)) {
                proxyPassword = "";
                return true;
            } else if (comparer.Compare(keyword, "Proxy Port") == 0 && base.Remove(keyword)) {
                proxyPort = "";
                return true;
            } else if (comparer.Compare(keyword, "Proxy Server") == 0 && base.Remove(keyword)) {
                proxyServer = "";
                return true;
            } else if (comparer.Compare(keyword, "Proxy SSL Type") == 0 && base.Remove(keyword)) {
                proxySSLType = "";
                return true;
            } else if (comparer.Compare(keyword, "Proxy User") == 0 && base.Remove(keyword)) {
                proxyUser = "";
                return true;
            } else if (comparer.Compare(keyword, "Pseudo Columns") == 0 && base.Remove(keyword)) {
                pseudoColumns = "";
                return true;
            } else if (comparer.Compare(keyword, "QBPOS Practice") == 0 && base.Remove(keyword)) {
                qbposPractice = false;
                return true;
            } else if (comparer.Compare(keyword, "QBPOS Version") == 0 && base.Remove(keyword)) {
                qbposVersion = "12";
                return true;
            } else if (comparer.Compare(keyword, "QBPOSXML Version") == 0 && base.Remove(keyword)) {
                qbposXmlVersion = "3.0";
                return true;
            } else if (comparer.Compare(keyword, "Query Cache") == 0 && base.Remove(keyword)) {
                queryCache = "";
                return true;
            } else if (comparer.Compare(keyword, "Readonly") == 0 && base.Remove(keyword)) {
                readOnly = false;
                return true;
            } else if (comparer.Compare(keyword, "Remote Connector Location") == 0 && base.Remove(keyword)) {
                remoteConnectorLocation = "";
                return true;
            } else if (comparer.Compare(keyword, "RTK") == 0 && base.Remove(keyword)) {
                rtk = "";
                return true;
            } else if (comparer.Compare(keyword, "SSL Cert") == 0 && base.Remove(keyword)) {
                sslCert = "";
                return true;
            } else if (comparer.Compare(keyword, "Tables") == 0 && base.Remove(keyword)) {
                tables = "";
                return true;
            } else if (comparer.Compare(keyword, "Timeout") == 0 && base.Remove(keyword)) {
                timeout = "30";
                return true;
            } else if (comparer.Compare(keyword, "Upper Case Identifiers") == 0 && base.Remove(keyword)) {
                upperCaseIdentifiers = false;
                return true;
            } else if (comparer.Compare(keyword, "URL") == 0 && base.Remove(keyword)) {
                url = "";
                return true;
            } else if (comparer.Compare(keyword, "User") == 0 && base.Remove(keyword)) {
                user = "";
                return true;
            } else if (comparer.Compare(keyword, "Verbosity") == 0 && base.Remove(keyword)) {
                verbosity = "1";
                return true;
            }
            // A keyword outside the 48 documented names reaches this line without any base.Remove
            // call. Any base entry under that name, and the additional-property map, are left as
            // they are.
            return false;
        }
        /// <summary>
        /// Builds the exception without throwing it, so the indexer throws it at the failing
        /// access. The message comes from GB.p, with the keyword as the only format argument.
        /// </summary>
        System.Exception KeywordNotSupported(string keyword) {
            return new System.ArgumentException(GB.p("Keyword not supported: '{0}'", new object[] { keyword }));
        }
        /// <summary>
        /// Convert.ToString turns bools into "True" or "False" and a null string into "", so a
        /// property set to null still leaves an entry rather than removing it. Writing through
        /// base[...] calls the base indexer directly, so k is never consulted for values coming
        /// from the typed properties.
        /// </summary>
        void SetValue(string keyword, object value) {
            base[keyword] = System.Convert.ToString(value);
        }
        /// <summary>
        /// Creates the map on the first call and then returns the same live instance, so callers in
        /// the assembly add entries straight into it. After Clear, the next call starts a fresh,
        /// empty map.
        /// </summary>
        [SpecialName]
        internal Dictionary<string, string> Uy() {
            if (additionalProperties == null)
                additionalProperties = new Dictionary<string, string>();
            return additionalProperties;
        }
        /// <summary>
        /// Builds the list once: the built-in names first, then each name from the
        /// "UndocumentedProperties" setting. Each configured name is lowercased and stripped of all
        /// whitespace so it has the same shape as the built-ins; for example " Max Rows " becomes
        /// "maxrows". Duplicates are not filtered, so a configured "Timeout" adds a second
        /// "timeout".
        /// </summary>
        [SpecialName]
        List<string> Uj() {
            if (undocumentedProperties == null) {
                undocumentedProperties = DefaultUndocumentedProperties();
                // A null or empty setting leaves only the built-in names in the list.
                string setting = KGE.G.v("UndocumentedProperties");
                if (!string.IsNullOrEmpty(setting)) {
                    string[] names = Kty.v(setting, true, ",");
                    foreach (string value in names)
                        undocumentedProperties.Add(Regex.Replace(value.ToLower(), "\\s+", string.Empty));
                }
            }
            return undocumentedProperties;
        }
        /// <summary>
        /// Returns a new list on each call, so Uj can append configured names without altering a
        /// shared copy. Every entry is already lowercase with no spaces, the same form Uj produces
        /// for configured names.
        /// </summary>
        static List<string> DefaultUndocumentedProperties() {
            return new List<string>(new string[]{"allowreadonlycolumnsinupdate","cachecommandtimeout","cachetransactionsize","clientculture","culture","defaultcolumnsize","enablemultiplesyncs","executestoredprocforschema","ignoretypes","initiateoauth","maxlogsize","maxprecision","oauthrefreshtoken","oauthsettingslocation","preloaddatalocation","replaceinvaliddateswithnull","replicateignoredeletederrors","replicateinterval","replicatestartdate","schemacacheduration","supportaccesslinkedmode","timeout"}
                );
        }
    }
}
