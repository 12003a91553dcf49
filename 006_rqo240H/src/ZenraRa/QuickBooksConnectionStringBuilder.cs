using ZenraRa;
using ZenraRa.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Design;
using System.Globalization;
using System.Text.RegularExpressions;
using CandidateValueAttribute = App.QuickBooks.CreditCardCredit.StandardValuesAttribute;
using FileSelector = App.QuickBooks.CreditCardCredit.FileNameEditor;
using FolderSelector = App.QuickBooks.CreditCardCredit.FolderPathEditor;
using QuickBooksConnectionStringBuilderConverter = App.QuickBooks.CreditCardCredit.DelimitedValuesConverter;
using QuickBooksConnectionStringBuilderPropertySorter = App.QuickBooks.CreditCardCredit.SortedPropertyConverter;

namespace ZenraRa
{
    // Class representing the connection properties specified in the connection string for the data provider.
    // Application Name: Specifies the name of the application connecting to QuickBooks.
    // Auto Cache: Specifies whether the content of tables targeted by SELECT queries is automatically cached to the specified cache database.
    // Batch Size: Specifies the maximum number of rows included in each batch operation. Set to 0 to submit the entire batch as a single request.
    // Browsable Schemas: Optional setting that restricts the schemas reported to a subset of all available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC .
    // Cache Connection: The connection string for the specified cache database.
    // Cache Driver: The driver class of a JDBC driver. The specified driver is used to connect to the target database for all caching operations.
    // Cache Location: Specifies the path to the cache when caching to a file.
    // Cache Metadata: Determines whether the provider caches table metadata to a file-based cache database.
    // Cache Provider: The namespace of an ADO.NET provider. The specified provider is used as the target database for all caching operations.
    // Cache Tolerance: The tolerance, in seconds, for stale data in the specified cache database.
    // Company File: Specifies the QuickBooks company file the provider uses during the connection.
    // Connect Directly: Specifies whether to connect directly to QuickBooks without using the QuickBooks Gateway. Use this property for direct communication with QuickBooks under specific conditions, such as matching application bitness and user permissions.
    // Custom Field Mode: Specifies the format used to display custom fields in the data. Choose between the traditional XML format for compatibility with older systems or the compact JSON format for modern tools and databases.
    // Default Domain: This property is used for the Oracle Database Gateway for ODBC.
    // Delay After Close: Specifies the delay, in milliseconds, applied after closing a connection to QuickBooks.
    // Enable Foreign Key Detection: Whether to detect the foreign keys in ODBC.
    // Firewall Password: Specifies the password of the user account authenticating to a proxy-based firewall.
    // Firewall Port: Specifies the TCP port to be used for a proxy-based firewall.
    // Firewall Server: Identifies the IP address, DNS name, or host name of a proxy used to traverse a firewall and relay user queries to network resources.
    // Firewall Type: Specifies the protocol the provider uses to tunnel traffic through a proxy-based firewall.
    // Firewall User: Identifies the user ID of the account authenticating to a proxy-based firewall.
    // Include Dual Table: Set this property to mock the Oracle DUAL table for better compatibility with Oracle database.
    // Include Line Items: Specifies whether to include Line Item details when retrieving base transactions, such as invoices, from QuickBooks.
    // Include Linked Txns: Specifies whether to include Linked Transactions when retrieving base transactions, such as invoices, from QuickBooks.
    // Limit Key Size: The maximum length of a primary key column.
    // Location: Specifies the location of a directory containing schema files that define tables, views, and stored procedures. Depending on your service's requirements, this may be expressed as either an absolute path or a relative path.
    // Logfile: Specifes the file path to the log file where the provider records its activities, such as authentication, query execution, and connection details.
    // Log Modules: Specifies the core modules to include in the log file. Use a semicolon-separated list of module names. By default, all modules are logged.
    // Map Bigint To Varchar: This property controls whether or not the bigint type maps to SQL_VARCHAR instead of SQL_BIGINT. This property is false by default.
    // Map To Int: This property controls whether or not the long type maps to SQL_INTEGER instead of SQL_BIGINT. This property is false by default.
    // Map To Long Varchar: This property controls whether or not a column is returned as SQL_LONGVARCHAR.
    // Map To WVarchar: This property controls whether or not string types map to SQL_WVARCHAR instead of SQL_VARCHAR. This property is set by default.
    // Maximum Column Size: The maximum column size.
    // Max Log File Count: Specifies the maximum number of log files the provider retains. When the limit is reached, the oldest log file is deleted to make space for a new one.
    // Max Log File Size: Specifies the maximum size of a single log file in bytes. For example, '10 MB'. When the file reaches the limit, the provider creates a new log file with the date and time appended to the name.
    // Max Rows: Specifies the maximum rows returned for queries without aggregation or GROUP BY.
    // Offline: Get the data from the specified cache database instead of live QuickBooks data.
    // Other: Specifies additional hidden properties for specific use cases. These are not required for typical provider functionality. Use a semicolon-separated list to define multiple properties.
    // Pagesize: Specifies the maximum number of results to return from QuickBooks, per page. This setting overrides the default page size set by the datasource, which is optimized for most use cases.
    // Password: Specifies the password required to authenticate with the QuickBooks Gateway.
    // Proxy Auth Scheme: Specifies the authentication method the provider uses when authenticating to the proxy server specified in the ProxyServer connection property.
    // Proxy Auto Detect: Specifies whether the provider checks your system proxy settings for existing proxy server configurations, rather than using a manually specified proxy server.
    // Proxy Exceptions: A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the proxy server set in the ProxyServer connection property.
    // Proxy Password: The password associated with the user specified in the ProxyUser connection property.
    // Proxy Port: The TCP port on your specified proxy server (set in the ProxyServer connection property) that has been reserved for routing HTTP traffic to and from the client.
    // Proxy Server: The hostname or IP address of the proxy server that you want to route HTTP traffic through.
    // Proxy SSL Type: The SSL type to use when connecting to the proxy server specified in the ProxyServer connection property.
    // Proxy User: The username of a user account registered with the proxy server specified in the ProxyServer connection property.
    // Pseudo Columns: Specifies the pseudocolumns to expose as table columns. Use the format 'TableName=ColumnName;TableName=ColumnName'. The default is an empty string, which disables this property.
    // QBXML Version: Specifies the version of QBXML used in outgoing messages for interacting with QuickBooks Desktop Edition.
    // Readonly: Toggles read-only access to QuickBooks from the provider.
    // RTK: Specifies the runtime key for licensing the provider. If unset or invalid, the provider defaults to the standard licensing method. Use this property only in environments where the standard licensing method is unsupported or requires a runtime key.
    // SSL Server Cert: Specifies the certificate to be accepted from the server when connecting using TLS/SSL.
    // Tables: Optional setting that restricts the tables reported to a subset of all available tables. For example, Tables=TableA,TableB,TableC .
    // Timeout: Specifies the maximum time, in seconds, that the provider waits for a server response before throwing a timeout error. The default is 60 seconds. Set to 0 to disable the timeout.
    // Upper Case Identifiers: This property reports all identifiers in uppercase. This is the default for Oracle databases and thus allows better integration with Oracle tools such as the Oracle Database Gateway.
    // URL: Specifies the URL where the QuickBooks Gateway is running. This is the endpoint the driver uses to communicate with QuickBooks Desktop.
    // User: Specifies the username required to authenticate the connection to the QuickBooks Gateway.
    // User Defined Views: Specifies a filepath to a JSON configuration file defining custom views. The provider automatically detects and uses the views specified in this file.
    // Use RDS: Specifies whether the provider connects to QuickBooks using Remote Data Sharing (RDS). This setting is incompatible with connections made through the QuickBooks Gateway.
    // Verbosity: Specifies the verbosity level of the log file, which controls the amount of detail logged. Supported values range from 1 to 5.
    // Views: Optional setting that restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC .
    [TypeConverter(typeof(QuickBooksConnectionStringBuilderPropertySorter))]
    [DefaultProperty("CompanyFile")]
    public class QuickBooksConnectionStringBuilder : DbConnectionStringBuilder
    {
        #region "Constructors"
        /// <summary>
        /// An empty string takes the early-return path in the ConnectionString setter. The property
        /// manager is then created lazily, with no platform, the first time a property is read.
        /// </summary>
        public QuickBooksConnectionStringBuilder() : this("")
        {
        }

        #endregion

        #region "Variables"

        /// <summary>
        /// The internal state of the connection string as of it's last parsing, to keep states like Contains from being expensive.
        /// </summary>
        /// <remarks>This variable should be set to null if the connection string is ever updated asynchronously.</remarks>
        ReadOnlyCollection<string> _validKeyWords = null;
        /// <summary>
        /// The internal state of the connection properties, with defaults and values pulled from the connection string. 
        /// </summary>
        private PropertyManager _platPropertyManager;
        private Dictionary<string,string> _undocumentedProperties;
        private UserInputPropertyList _userInputProperties;
        static Regex regex = new Regex(@"\s+");
        StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
        private List<string> _providerUndocumentedPropertyList;

        #endregion
        #region "Constructors"
        public QuickBooksConnectionStringBuilder(string connString)
        {
            // Assigning through the property, not the base, means the platform is detected and
            // every pair is checked against the known keywords at construction time. An
            // unsupported keyword in connString makes the constructor throw.
            ConnectionString = connString;
        }
        #endregion
        #region "Properties"
        [System.ComponentModel.Browsable(false)]
        internal PropertyManager PropertyManagerInternal
        {
            get
            {
                // Lazy creation with a null platform covers builders whose ConnectionString was
                // only ever set to null or empty. Every property getter and setter goes through
                // here, so this field is never read while it is null.
                if (_platPropertyManager == null)
                {
                    _platPropertyManager = PropertyManager.Create(null);
                }
                return _platPropertyManager;
            }
        }
        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>A <see cref="String"/> containing the connection string.</value>
        public string ConnectionString
        {
            get
            {
                // Rebuilds the string from current state, not from the base dictionary text.
                // Documented keywords come first in the order Keys returns them, then the
                // passed-through keywords in list order.
                ConnectionStringBuilder connectionString = new ConnectionStringBuilder();
                foreach (string keyword in Keys)
                {
                    // Keys are lower-cased because TryGetValue and the passed-through dictionary
                    // both use lower-case, whitespace-free keys.
                    string lowerKey = keyword.ToLowerInvariant();
                    // ShouldSerialize decides which known keywords appear at all. Keywords that
                    // were never set are left out, so the output does not list every default
                    // value.
                    if (ShouldSerialize(lowerKey))
                    {
                        object existingValue;
                        if (TryGetValue(lowerKey, out existingValue))
                        {
                            // The value is fetched a second time through the indexer so that it
                            // passes through the same lookup as outside callers. It is formatted
                            // with the invariant culture so numbers come out the same on every
                            // machine. A null value is still appended, and the builder decides how
                            // a null is written.
                            connectionString.AppendKeyValuePair(lowerKey, this[lowerKey] == null ? null :
                                Convert.ToString(this[lowerKey], CultureInfo.InvariantCulture));
                        }
                    }

                }
                // Only passed-through keywords that were actually set are written. TryGetValue
                // reports every keyword in the list as found, even when it was never set, so the
                // presence check here is what keeps unset ones out of the output.
                foreach (string keyword in ProviderUndocumentedPropertyList)
                {
                    string lowerKey = keyword.ToLowerInvariant();
                    if (UndocumentedProperties.ContainsKey(lowerKey))
                    {
                        connectionString.AppendKeyValuePair(lowerKey, UndocumentedProperties[lowerKey]);
                    }
                }

                return connectionString.ToString();
            }
            set
            {
                // Null or empty input is passed straight to the base and the method returns early.
                // GetPlatform cannot run here because IndexOf on a null string throws. On this
                // path the property manager is left as it is, and only the base dictionary is
                // replaced.
                if (String.IsNullOrEmpty(value))
                {
                    base.ConnectionString = value;
                    return;
                }

                // A fresh property manager is created for every non-empty assignment, so values
                // from an earlier connection string do not carry over. It must exist before the
                // base setter below runs, because the base setter assigns each parsed pair through
                // the overridden indexer. That indexer calls TrySetValue, which writes into
                // whichever manager is current at that moment.
                _platPropertyManager = PropertyManager.Create(GetPlatform(value));
                // Each pair goes through the package's own parser and is written back out by its
                // own builder. The string handed to the base is therefore re-quoted in that
                // builder's format, not the caller's raw text.
                ConnectionStringParser csp = new ConnectionStringParser(value);
                KeyedString ks;
                ConnectionStringBuilder sb = new ConnectionStringBuilder();
                // Next returns null once the input is used up. Pairs are copied in the order they
                // were parsed, so a later duplicate key is still present when the base applies
                // them in sequence.
                while ((ks = csp.Next()) != null)
                {
                    sb.AppendKeyValuePair(ks.Key, ks.Value);
                }
                //put it back into the base 
                base.ConnectionString = sb.ToString();
            }
        }
        #endregion

#region Connection Properties
        // Specifies the name of the application connecting to QuickBooks.
        [Category("Authentication")]
        [DefaultValue("EvdeFen QuickBooks Connector")]
        [Description("Specifies the name of the application connecting to QuickBooks.")]
        [DisplayName("Application Name")]
        [RefreshProperties(RefreshProperties.All)]
        public string ApplicationName 
        {
		// Every typed property follows the same pattern. The getter reads from the property
		// manager, so it returns the manager's default until a value is set.
		get 
		{
			string value = PropertyManagerInternal.applicationname;
			return value;
			}
		set 
		{
			// The manager is updated first, then SetValue mirrors the value into the base
			// dictionary under the display name and records it as user input. Skipping SetValue
			// would leave ShouldSerialize and ContainsKey unaware of the change, so the value
			// would be missing from the rebuilt connection string.
			PropertyManagerInternal.applicationname = value;
			SetValue("Application Name", value);
		}
	}
        // Specifies whether the content of tables targeted by SELECT queries is automatically cached to the specified cache database.
        [Category("Caching")]
        [DefaultValue(false)]
        [Description("Specifies whether the content of tables targeted by SELECT queries is automatically cached to the specified cache database.")]
        [DisplayName("Auto Cache")]
        [RefreshProperties(RefreshProperties.All)]
        public bool AutoCache 
        {
		get 
		{
			bool value = PropertyManagerInternal.autocache;
			return value;
			}
		set 
		{
			// Booleans reach the base dictionary as "True" or "False" through Convert.ToString.
			// The ConnectionString getter then re-reads the value from the manager and formats it
			// with the invariant culture.
			PropertyManagerInternal.autocache = value;
			SetValue("Auto Cache", value);
		}
	}
        // Specifies the maximum number of rows included in each batch operation. Set to 0 to submit the entire batch as a single request.
        [DefaultValue(0)]
        [Description("Specifies the maximum number of rows included in each batch operation. Set to 0 to submit the entire batch as a single request.")]
        [DisplayName("Batch Size")]
        [RefreshProperties(RefreshProperties.All)]
        public int BatchSize 
        {
		get 
		{
			int value = PropertyManagerInternal.batchsize;
			return value;
			}
		set 
		{
			// An int reaches the base dictionary as text. The manager holds the typed value that
			// the getter returns.
			PropertyManagerInternal.batchsize = value;
			SetValue("Batch Size", value);
		}
	}
        // Optional setting that restricts the schemas reported to a subset of all available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC .
        [Category("Schema")]
        [DefaultValue("")]
        [Description("Optional setting that restricts the schemas reported to a subset of all available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC .")]
        [DisplayName("Browsable Schemas")]
        [RefreshProperties(RefreshProperties.All)]
        public string BrowsableSchemas 
        {
		get 
		{
			string value = PropertyManagerInternal.browsableschemas;
			return value;
			}
		set 
		{
			PropertyManagerInternal.browsableschemas = value;
			SetValue("Browsable Schemas", value);
		}
	}
        // The connection string for the specified cache database.
        [Category("Caching")]
        [DefaultValue("")]
        [Description("The connection string for the specified cache database.")]
        [DisplayName("Cache Connection")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheConnection 
        {
		get 
		{
			string value = PropertyManagerInternal.cacheconnection;
			return value;
			}
		set 
		{
			PropertyManagerInternal.cacheconnection = value;
			SetValue("Cache Connection", value);
		}
	}
        // The driver class of a JDBC driver. The specified driver is used to connect to the target database for all caching operations.
        [Category("Caching")]
        [DefaultValue("")]
        [Description("The driver class of a JDBC driver. The specified driver is used to connect to the target database for all caching operations.")]
        [DisplayName("Cache Driver")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheDriver 
        {
		get 
		{
			string value = PropertyManagerInternal.cachedriver;
			return value;
			}
		set 
		{
			PropertyManagerInternal.cachedriver = value;
			SetValue("Cache Driver", value);
		}
	}
        // Specifies the path to the cache when caching to a file.
        [Category("Caching")]
        [DefaultValue("%APPDATA%\\EvdeFen\\QuickBooks Data Provider")]
        [Description("Specifies the path to the cache when caching to a file.")]
        [DisplayName("Cache Location")]
        [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheLocation 
        {
		get 
		{
			string value = PropertyManagerInternal.cachelocation;
			return value;
			}
		set 
		{
			PropertyManagerInternal.cachelocation = value;
			SetValue("Cache Location", value);
		}
	}
        // Determines whether the provider caches table metadata to a file-based cache database.
        [Category("Caching")]
        [DefaultValue(false)]
        [Description("Determines whether the provider caches table metadata to a file-based cache database.")]
        [DisplayName("Cache Metadata")]
        [RefreshProperties(RefreshProperties.All)]
        public bool CacheMetadata 
        {
		get 
		{
			bool value = PropertyManagerInternal.cachemetadata;
			return value;
			}
		set 
		{
			PropertyManagerInternal.cachemetadata = value;
			SetValue("Cache Metadata", value);
		}
	}
        // The namespace of an ADO.NET provider. The specified provider is used as the target database for all caching operations.
        [Category("Caching")]
        [DefaultValue("")]
        [Description("The namespace of an ADO.NET provider. The specified provider is used as the target database for all caching operations.")]
        [DisplayName("Cache Provider")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheProvider 
        {
		get 
		{
			string value = PropertyManagerInternal.cacheprovider;
			return value;
			}
		set 
		{
			PropertyManagerInternal.cacheprovider = value;
			SetValue("Cache Provider", value);
		}
	}
        // The tolerance, in seconds, for stale data in the specified cache database.
        [Category("Caching")]
        [DefaultValue(600)]
        [Description("The tolerance, in seconds, for stale data in the specified cache database.")]
        [DisplayName("Cache Tolerance")]
        [RefreshProperties(RefreshProperties.All)]
        public int CacheTolerance 
        {
		get 
		{
			int value = PropertyManagerInternal.cachetolerance;
			return value;
			}
		set 
		{
			PropertyManagerInternal.cachetolerance = value;
			SetValue("Cache Tolerance", value);
		}
	}
        // Specifies the QuickBooks company file the provider uses during the connection.
        [Category("Authentication")]
        [DefaultValue("")]
        [Description("Specifies the QuickBooks company file the provider uses during the connection.")]
        [DisplayName("Company File")]
        [Editor(typeof(FileSelector), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string CompanyFile 
        {
		get 
		{
			string value = PropertyManagerInternal.companyfile;
			return value;
			}
		set 
		{
			PropertyManagerInternal.companyfile = value;
			SetValue("Company File", value);
		}
	}
        // Specifies whether to connect directly to QuickBooks without using the QuickBooks Gateway. Use this property for direct communication with QuickBooks under specific conditions, such as matching application bitness and user permissions.
        [DefaultValue(false)]
        [Description("Specifies whether to connect directly to QuickBooks without using the QuickBooks Gateway. Use this property for direct communication with QuickBooks under specific conditions, such as matching application bitness and user permissions.")]
        [DisplayName("Connect Directly")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ConnectDirectly 
        {
		get 
		{
			bool value = PropertyManagerInternal.connectdirectly;
			return value;
			}
		set 
		{
			PropertyManagerInternal.connectdirectly = value;
			SetValue("Connect Directly", value);
		}
	}
        // Specifies the format used to display custom fields in the data. Choose between the traditional XML format for compatibility with older systems or the compact JSON format for modern tools and databases.
        [CandidateValue("XML,JSON")]
        [DefaultValue("XML")]
        [Description("Specifies the format used to display custom fields in the data. Choose between the traditional XML format for compatibility with older systems or the compact JSON format for modern tools and databases.")]
        [DisplayName("Custom Field Mode")]
        [TypeConverter(typeof(QuickBooksConnectionStringBuilderConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public string CustomFieldMode 
        {
		get 
		{
			string value = PropertyManagerInternal.customfieldmode;
			return value;
			}
		set 
		{
			// CandidateValue only lists choices for the converter. This setter stores whatever
			// string it is given, without checking it against that list.
			PropertyManagerInternal.customfieldmode = value;
			SetValue("Custom Field Mode", value);
		}
	}
        // This property is used for the Oracle Database Gateway for ODBC.
        [Category("Authentication")]
        [DefaultValue("")]
        [Description("This property is used for the Oracle Database Gateway for ODBC.")]
        [DisplayName("Default Domain")]
        [RefreshProperties(RefreshProperties.All)]
        public string DefaultDomain 
        {
		get 
		{
			string value = PropertyManagerInternal.defaultdomain;
			return value;
			}
		set 
		{
			PropertyManagerInternal.defaultdomain = value;
			SetValue("Default Domain", value);
		}
	}
        // Specifies the delay, in milliseconds, applied after closing a connection to QuickBooks.
        [DefaultValue("")]
        [Description("Specifies the delay, in milliseconds, applied after closing a connection to QuickBooks.")]
        [DisplayName("Delay After Close")]
        [RefreshProperties(RefreshProperties.All)]
        public string DelayAfterClose 
        {
		get 
		{
			string value = PropertyManagerInternal.delayafterclose;
			return value;
			}
		set 
		{
			// This delay is kept as a string, not an int, so the setter does not parse or
			// range-check it.
			PropertyManagerInternal.delayafterclose = value;
			SetValue("Delay After Close", value);
		}
	}
        // Whether to detect the foreign keys in ODBC.
        [DefaultValue(false)]
        [Description("Whether to detect the foreign keys in ODBC.")]
        [DisplayName("Enable Foreign Key Detection")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableForeignKeyDetection 
        {
		get 
		{
			bool value = PropertyManagerInternal.enableforeignkeydetection;
			return value;
			}
		set 
		{
			PropertyManagerInternal.enableforeignkeydetection = value;
			SetValue("Enable Foreign Key Detection", value);
		}
	}
        // Specifies the password of the user account authenticating to a proxy-based firewall.
        [Category("Firewall")]
        [DefaultValue("")]
        [Description("Specifies the password of the user account authenticating to a proxy-based firewall.")]
        [DisplayName("Firewall Password")]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallPassword 
        {
		get 
		{
			string value = PropertyManagerInternal.firewallpassword;
			return value;
			}
		set 
		{
			PropertyManagerInternal.firewallpassword = value;
			SetValue("Firewall Password", value);
		}
	}
        // Specifies the TCP port to be used for a proxy-based firewall.
        [Category("Firewall")]
        [DefaultValue(0)]
        [Description("Specifies the TCP port to be used for a proxy-based firewall.")]
        [DisplayName("Firewall Port")]
        [RefreshProperties(RefreshProperties.All)]
        public int FirewallPort 
        {
		get 
		{
			int value = PropertyManagerInternal.firewallport;
			return value;
			}
		set 
		{
			PropertyManagerInternal.firewallport = value;
			SetValue("Firewall Port", value);
		}
	}
        // Identifies the IP address, DNS name, or host name of a proxy used to traverse a firewall and relay user queries to network resources.
        [Category("Firewall")]
        [DefaultValue("")]
        [Description("Identifies the IP address, DNS name, or host name of a proxy used to traverse a firewall and relay user queries to network resources.")]
        [DisplayName("Firewall Server")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallServer 
        {
		get 
		{
			string value = PropertyManagerInternal.firewallserver;
			return value;
			}
		set 
		{
			PropertyManagerInternal.firewallserver = value;
			SetValue("Firewall Server", value);
		}
	}
        // Specifies the protocol the provider uses to tunnel traffic through a proxy-based firewall.
        [Category("Firewall")]
        [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
        [DefaultValue("NONE")]
        [Description("Specifies the protocol the provider uses to tunnel traffic through a proxy-based firewall.")]
        [DisplayName("Firewall Type")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(QuickBooksConnectionStringBuilderConverter))]
        public string FirewallType 
        {
		get 
		{
			string value = PropertyManagerInternal.firewalltype;
			return value;
			}
		set 
		{
			PropertyManagerInternal.firewalltype = value;
			SetValue("Firewall Type", value);
		}
	}
        // Identifies the user ID of the account authenticating to a proxy-based firewall.
        [Category("Firewall")]
        [DefaultValue("")]
        [Description("Identifies the user ID of the account authenticating to a proxy-based firewall.")]
        [DisplayName("Firewall User")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallUser 
        {
		get 
		{
			string value = PropertyManagerInternal.firewalluser;
			return value;
			}
		set 
		{
			PropertyManagerInternal.firewalluser = value;
			SetValue("Firewall User", value);
		}
	}
        // Set this property to mock the Oracle DUAL table for better compatibility with Oracle database.
        [DefaultValue(false)]
        [Description("Set this property to mock the Oracle DUAL table for better compatibility with Oracle database.")]
        [DisplayName("Include Dual Table")]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeDualTable 
        {
		get 
		{
			bool value = PropertyManagerInternal.includedualtable;
			return value;
			}
		set 
		{
			PropertyManagerInternal.includedualtable = value;
			SetValue("Include Dual Table", value);
		}
	}
        // Specifies whether to include Line Item details when retrieving base transactions, such as invoices, from QuickBooks.
        [Category("Data")]
        [DefaultValue(false)]
        [Description("Specifies whether to include Line Item details when retrieving base transactions, such as invoices, from QuickBooks.")]
        [DisplayName("Include Line Items")]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeLineItems 
        {
		get 
		{
			bool value = PropertyManagerInternal.includelineitems;
			return value;
			}
		set 
		{
			PropertyManagerInternal.includelineitems = value;
			SetValue("Include Line Items", value);
		}
	}
        // Specifies whether to include Linked Transactions when retrieving base transactions, such as invoices, from QuickBooks.
        [Category("Data")]
        [DefaultValue(false)]
        [Description("Specifies whether to include Linked Transactions when retrieving base transactions, such as invoices, from QuickBooks.")]
        [DisplayName("Include Linked Txns")]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeLinkedTxns 
        {
		get 
		{
			bool value = PropertyManagerInternal.includelinkedtxns;
			return value;
			}
		set 
		{
			PropertyManagerInternal.includelinkedtxns = value;
			SetValue("Include Linked Txns", value);
		}
	}
        // The maximum length of a primary key column.
        [Category("Data")]
        [DefaultValue(255)]
        [Description("The maximum length of a primary key column.")]
        [DisplayName("Limit Key Size")]
        [RefreshProperties(RefreshProperties.All)]
        public int LimitKeySize 
        {
		get 
		{
			int value = PropertyManagerInternal.limitkeysize;
			return value;
			}
		set 
		{
			PropertyManagerInternal.limitkeysize = value;
			SetValue("Limit Key Size", value);
		}
	}
        // Specifies the location of a directory containing schema files that define tables, views, and stored procedures. Depending on your service's requirements, this may be expressed as either an absolute path or a relative path.
        [Category("Schema")]
        [DefaultValue("%APPDATA%\\EvdeFen\\QuickBooks Data Provider\\Schema")]
        [Description("Specifies the location of a directory containing schema files that define tables, views, and stored procedures. Depending on your service's requirements, this may be expressed as either an absolute path or a relative path.")]
        [DisplayName("Location")]
        [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string Location 
        {
		get 
		{
			string value = PropertyManagerInternal.location;
			return value;
			}
		set 
		{
			PropertyManagerInternal.location = value;
			SetValue("Location", value);
		}
	}
        // Specifes the file path to the log file where the provider records its activities, such as authentication, query execution, and connection details.
        [Category("Logging")]
        [DefaultValue("")]
        [Description("Specifes the file path to the log file where the provider records its activities, such as authentication, query execution, and connection details.")]
        [DisplayName("Logfile")]
        [Editor(typeof(FileSelector), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string Logfile 
        {
		get 
		{
			string value = PropertyManagerInternal.logfile;
			return value;
			}
		set 
		{
			PropertyManagerInternal.logfile = value;
			SetValue("Logfile", value);
		}
	}
        // Specifies the core modules to include in the log file. Use a semicolon-separated list of module names. By default, all modules are logged.
        [Category("Logging")]
        [DefaultValue("")]
        [Description("Specifies the core modules to include in the log file. Use a semicolon-separated list of module names. By default, all modules are logged.")]
        [DisplayName("Log Modules")]
        [RefreshProperties(RefreshProperties.All)]
        public string LogModules 
        {
		get 
		{
			string value = PropertyManagerInternal.logmodules;
			return value;
			}
		set 
		{
			PropertyManagerInternal.logmodules = value;
			SetValue("Log Modules", value);
		}
	}
        // This property controls whether or not the bigint type maps to SQL_VARCHAR instead of SQL_BIGINT. This property is false by default.
        [Category("Schema")]
        [DefaultValue(false)]
        [Description("This property controls whether or not the bigint type maps to SQL_VARCHAR instead of SQL_BIGINT. This property is false by default.")]
        [DisplayName("Map Bigint To Varchar")]
        [RefreshProperties(RefreshProperties.All)]
        public bool MapBigintToVarchar 
        {
		get 
		{
			bool value = PropertyManagerInternal.mapbigint2varchar;
			return value;
			}
		set 
		{
			// This backing member's name differs from the display name "Map Bigint To Varchar".
			// The manager and SetValue use separate names for the same setting, so renaming one
			// does not change the other.
			PropertyManagerInternal.mapbigint2varchar = value;
			SetValue("Map Bigint To Varchar", value);
		}
	}
        // This property controls whether or not the long type maps to SQL_INTEGER instead of SQL_BIGINT. This property is false by default.
        [Category("Schema")]
        [DefaultValue(false)]
        [Description("This property controls whether or not the long type maps to SQL_INTEGER instead of SQL_BIGINT. This property is false by default.")]
        [DisplayName("Map To Int")]
        [RefreshProperties(RefreshProperties.All)]
        public bool MapToInt 
        {
		get 
		{
			bool value = PropertyManagerInternal.maptoint;
			return value;
			}
		set 
		{
			PropertyManagerInternal.maptoint = value;
			SetValue("Map To Int", value);
		}
	}
        // This property controls whether or not a column is returned as SQL_LONGVARCHAR.
        [Category("Schema")]
        [DefaultValue("-1")]
        [Description("This property controls whether or not a column is returned as SQL_LONGVARCHAR.")]
        [DisplayName("Map To Long Varchar")]
        [RefreshProperties(RefreshProperties.All)]
        public string MapToLongVarchar 
        {
		get 
		{
			string value = PropertyManagerInternal.maptolongvarchar;
			return value;
			}
		set 
		{
			// This is a string whose default is "-1", not a boolean, despite the wording of the
			// description.
			PropertyManagerInternal.maptolongvarchar = value;
			SetValue("Map To Long Varchar", value);
		}
	}
        // This property controls whether or not string types map to SQL_WVARCHAR instead of SQL_VARCHAR. This property is set by default.
        [Category("Schema")]
        [DefaultValue(true)]
        [Description("This property controls whether or not string types map to SQL_WVARCHAR instead of SQL_VARCHAR. This property is set by default.")]
        [DisplayName("Map To WVarchar")]
        [RefreshProperties(RefreshProperties.All)]
        public bool MapToWVarchar 
        {
		get 
		{
			bool value = PropertyManagerInternal.maptowvarchar;
			return value;
			}
		set 
		{
			PropertyManagerInternal.maptowvarchar = value;
			SetValue("Map To WVarchar", value);
		}
	}
        // The maximum column size.
        [Category("Schema")]
        [DefaultValue(16000)]
        [Description("The maximum column size.")]
        [DisplayName("Maximum Column Size")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaximumColumnSize 
        {
		get 
		{
			int value = PropertyManagerInternal.maximumcolumnsize;
			return value;
			}
		set 
		{
			PropertyManagerInternal.maximumcolumnsize = value;
			SetValue("Maximum Column Size", value);
		}
	}
        // Specifies the maximum number of log files the provider retains. When the limit is reached, the oldest log file is deleted to make space for a new one.
        [Category("Logging")]
        [DefaultValue(-1)]
        [Description("Specifies the maximum number of log files the provider retains. When the limit is reached, the oldest log file is deleted to make space for a new one.")]
        [DisplayName("Max Log File Count")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxLogFileCount 
        {
		get 
		{
			int value = PropertyManagerInternal.maxlogfilecount;
			return value;
			}
		set 
		{
			PropertyManagerInternal.maxlogfilecount = value;
			SetValue("Max Log File Count", value);
		}
	}
        // Specifies the maximum size of a single log file in bytes. For example, '10 MB'. When the file reaches the limit, the provider creates a new log file with the date and time appended to the name.
        [Category("Logging")]
        [DefaultValue("100MB")]
        [Description("Specifies the maximum size of a single log file in bytes. For example, '10 MB'. When the file reaches the limit, the provider creates a new log file with the date and time appended to the name.")]
        [DisplayName("Max Log File Size")]
        [RefreshProperties(RefreshProperties.All)]
        public string MaxLogFileSize 
        {
		get 
		{
			string value = PropertyManagerInternal.maxlogfilesize;
			return value;
			}
		set 
		{
			// The size is kept as text such as "100MB", and no unit parsing happens in this class.
			PropertyManagerInternal.maxlogfilesize = value;
			SetValue("Max Log File Size", value);
		}
	}
        // Specifies the maximum rows returned for queries without aggregation or GROUP BY.
        [Category("Data")]
        [DefaultValue(-1)]
        [Description("Specifies the maximum rows returned for queries without aggregation or GROUP BY.")]
        [DisplayName("Max Rows")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxRows 
        {
		get 
		{
			int value = PropertyManagerInternal.maxrows;
			return value;
			}
		set 
		{
			PropertyManagerInternal.maxrows = value;
			SetValue("Max Rows", value);
		}
	}
        // Get the data from the specified cache database instead of live QuickBooks data.
        [Category("Caching")]
        [DefaultValue(false)]
        [Description("Get the data from the specified cache database instead of live QuickBooks data.")]
        [DisplayName("Offline")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Offline 
        {
		get 
		{
			bool value = PropertyManagerInternal.offline;
			return value;
			}
		set 
		{
			PropertyManagerInternal.offline = value;
			SetValue("Offline", value);
		}
	}
        // Specifies additional hidden properties for specific use cases. These are not required for typical provider functionality. Use a semicolon-separated list to define multiple properties.
        [Category("Data")]
        [DefaultValue("")]
        [Description("Specifies additional hidden properties for specific use cases. These are not required for typical provider functionality. Use a semicolon-separated list to define multiple properties.")]
        [DisplayName("Other")]
        [RefreshProperties(RefreshProperties.All)]
        public string Other 
        {
		get 
		{
			string value = PropertyManagerInternal.other;
			return value;
			}
		set 
		{
			// Other is stored as one string in the manager. It is separate from the passed-through
			// dictionary that TrySetValue fills for individual listed keywords.
			PropertyManagerInternal.other = value;
			SetValue("Other", value);
		}
	}
        // Specifies the maximum number of results to return from QuickBooks, per page. This setting overrides the default page size set by the datasource, which is optimized for most use cases.
        [Category("Data")]
        [DefaultValue(500)]
        [Description("Specifies the maximum number of results to return from QuickBooks, per page. This setting overrides the default page size set by the datasource, which is optimized for most use cases.")]
        [DisplayName("Pagesize")]
        [RefreshProperties(RefreshProperties.All)]
        public int Pagesize 
        {
		get 
		{
			int value = PropertyManagerInternal.pagesize;
			return value;
			}
		set 
		{
			PropertyManagerInternal.pagesize = value;
			SetValue("Pagesize", value);
		}
	}
        // Specifies the password required to authenticate with the QuickBooks Gateway.
        [Category("Remote")]
        [DefaultValue("")]
        [Description("Specifies the password required to authenticate with the QuickBooks Gateway.")]
        [DisplayName("Password")]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        public string Password 
        {
		get 
		{
			string value = PropertyManagerInternal.password;
			return value;
			}
		set 
		{
			PropertyManagerInternal.password = value;
			SetValue("Password", value);
		}
	}
        // Specifies the authentication method the provider uses when authenticating to the proxy server specified in the ProxyServer connection property.
        [Category("Proxy")]
        [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
        [DefaultValue("BASIC")]
        [Description("Specifies the authentication method the provider uses when authenticating to the proxy server specified in the ProxyServer connection property.")]
        [DisplayName("Proxy Auth Scheme")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(QuickBooksConnectionStringBuilderConverter))]
        public string ProxyAuthScheme 
        {
		get 
		{
			string value = PropertyManagerInternal.proxyauthscheme;
			return value;
			}
		set 
		{
			PropertyManagerInternal.proxyauthscheme = value;
			SetValue("Proxy Auth Scheme", value);
		}
	}
        // Specifies whether the provider checks your system proxy settings for existing proxy server configurations, rather than using a manually specified proxy server.
        [Category("Proxy")]
        [DefaultValue(true)]
        [Description("Specifies whether the provider checks your system proxy settings for existing proxy server configurations, rather than using a manually specified proxy server.")]
        [DisplayName("Proxy Auto Detect")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ProxyAutoDetect 
        {
		get 
		{
			bool value = PropertyManagerInternal.proxyautodetect;
			return value;
			}
		set 
		{
			PropertyManagerInternal.proxyautodetect = value;
			SetValue("Proxy Auto Detect", value);
		}
	}
        // A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the proxy server set in the ProxyServer connection property.
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the proxy server set in the ProxyServer connection property.")]
        [DisplayName("Proxy Exceptions")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyExceptions 
        {
		get 
		{
			string value = PropertyManagerInternal.proxyexceptions;
			return value;
			}
		set 
		{
			PropertyManagerInternal.proxyexceptions = value;
			SetValue("Proxy Exceptions", value);
		}
	}
        // The password associated with the user specified in the ProxyUser connection property.
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("The password associated with the user specified in the ProxyUser connection property.")]
        [DisplayName("Proxy Password")]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyPassword 
        {
		get 
		{
			string value = PropertyManagerInternal.proxypassword;
			return value;
			}
		set 
		{
			PropertyManagerInternal.proxypassword = value;
			SetValue("Proxy Password", value);
		}
	}
        // The TCP port on your specified proxy server (set in the ProxyServer connection property) that has been reserved for routing HTTP traffic to and from the client.
        [Category("Proxy")]
        [DefaultValue(80)]
        [Description("The TCP port on your specified proxy server (set in the ProxyServer connection property) that has been reserved for routing HTTP traffic to and from the client.")]
        [DisplayName("Proxy Port")]
        [RefreshProperties(RefreshProperties.All)]
        public int ProxyPort 
        {
		get 
		{
			int value = PropertyManagerInternal.proxyport;
			return value;
			}
		set 
		{
			PropertyManagerInternal.proxyport = value;
			SetValue("Proxy Port", value);
		}
	}
        // The hostname or IP address of the proxy server that you want to route HTTP traffic through.
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("The hostname or IP address of the proxy server that you want to route HTTP traffic through.")]
        [DisplayName("Proxy Server")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyServer 
        {
		get 
		{
			string value = PropertyManagerInternal.proxyserver;
			return value;
			}
		set 
		{
			PropertyManagerInternal.proxyserver = value;
			SetValue("Proxy Server", value);
		}
	}
        // The SSL type to use when connecting to the proxy server specified in the ProxyServer connection property.
        [Category("Proxy")]
        [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
        [DefaultValue("AUTO")]
        [Description("The SSL type to use when connecting to the proxy server specified in the ProxyServer connection property.")]
        [DisplayName("Proxy SSL Type")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(QuickBooksConnectionStringBuilderConverter))]
        public string ProxySSLType 
        {
		get 
		{
			string value = PropertyManagerInternal.proxysslype;
			return value;
			}
		set 
		{
			// The member proxysslype is used as it stands. The display name "Proxy SSL Type" is
			// the key that SetValue uses.
			PropertyManagerInternal.proxysslype = value;
			SetValue("Proxy SSL Type", value);
		}
	}
        // The username of a user account registered with the proxy server specified in the ProxyServer connection property.
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("The username of a user account registered with the proxy server specified in the ProxyServer connection property.")]
        [DisplayName("Proxy User")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyUser 
        {
		get 
		{
			string value = PropertyManagerInternal.proxyuser;
			return value;
			}
		set 
		{
			PropertyManagerInternal.proxyuser = value;
			SetValue("Proxy User", value);
		}
	}
        // Specifies the pseudocolumns to expose as table columns. Use the format 'TableName=ColumnName;TableName=ColumnName'. The default is an empty string, which disables this property.
        [Category("Reporting")]
        [DefaultValue("")]
        [Description("Specifies the pseudocolumns to expose as table columns. Use the format 'TableName=ColumnName;TableName=ColumnName'. The default is an empty string, which disables this property.")]
        [DisplayName("Pseudo Columns")]
        [RefreshProperties(RefreshProperties.All)]
        public string PseudoColumns 
        {
		get 
		{
			string value = PropertyManagerInternal.pseudocolumns;
			return value;
			}
		set 
		{
			PropertyManagerInternal.pseudocolumns = value;
			SetValue("Pseudo Columns", value);
		}
	}
        // Specifies the version of QBXML used in outgoing messages for interacting with QuickBooks Desktop Edition.
        [Category("SchemaSettings")]
        [CandidateValue("QBDEFAULT,1.0,1.1,2.0,3.0,4.0,4.1,5.0,6.0,7.0,8.0,9.0,10.0,11.0,12.0,13.0,14.0,15.0,16.0,CA2.0,CA3.0,UK2.0,UK3.0,OZ2.0,AU3.0")]
        [DefaultValue("QBDEFAULT")]
        [Description("Specifies the version of QBXML used in outgoing messages for interacting with QuickBooks Desktop Edition.")]
        [DisplayName("QBXML Version")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(QuickBooksConnectionStringBuilderConverter))]
        public string QBXMLVersion 
        {
		get 
		{
			string value = PropertyManagerInternal.qbxmlversion;
			return value;
			}
		set 
		{
			// Any string is accepted. The version list on the attribute only feeds the type
			// converter.
			PropertyManagerInternal.qbxmlversion = value;
			SetValue("QBXML Version", value);
		}
	}
        // Toggles read-only access to QuickBooks from the provider.
        [Category("Data")]
        [DefaultValue(false)]
        [Description("Toggles read-only access to QuickBooks from the provider.")]
        [DisplayName("Readonly")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Readonly 
        {
		get 
		{
			bool value = PropertyManagerInternal.qbreadonly;
			return value;
			}
		set 
		{
			// The backing member is named qbreadonly, so it does not clash with the C# keyword
			// readonly.
			PropertyManagerInternal.qbreadonly = value;
			SetValue("Readonly", value);
		}
	}
        // Specifies the runtime key for licensing the provider. If unset or invalid, the provider defaults to the standard licensing method. Use this property only in environments where the standard licensing method is unsupported or requires a runtime key.
        [DefaultValue("")]
        [Description("Specifies the runtime key for licensing the provider. If unset or invalid, the provider defaults to the standard licensing method. Use this property only in environments where the standard licensing method is unsupported or requires a runtime key.")]
        [DisplayName("RTK")]
        [RefreshProperties(RefreshProperties.All)]
        public string RTK 
        {
		get 
		{
			string value = PropertyManagerInternal.rtk;
			return value;
			}
		set 
		{
			PropertyManagerInternal.rtk = value;
			SetValue("RTK", value);
		}
	}
        // Specifies the certificate to be accepted from the server when connecting using TLS/SSL.
        [Category("SSL")]
        [DefaultValue("")]
        [Description("Specifies the certificate to be accepted from the server when connecting using TLS/SSL.")]
        [DisplayName("SSL Server Cert")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string SSLServerCert 
        {
		get 
		{
			string value = PropertyManagerInternal.sslservercert;
			return value;
			}
		set 
		{
			// Certificate text can span several lines, which is why this property uses the
			// multiline editor. It is stored unchanged as a string.
			PropertyManagerInternal.sslservercert = value;
			SetValue("SSL Server Cert", value);
		}
	}
        // Optional setting that restricts the tables reported to a subset of all available tables. For example, Tables=TableA,TableB,TableC .
        [Category("Schema")]
        [DefaultValue("")]
        [Description("Optional setting that restricts the tables reported to a subset of all available tables. For example, Tables=TableA,TableB,TableC .")]
        [DisplayName("Tables")]
        [RefreshProperties(RefreshProperties.All)]
        public string Tables 
        {
		get 
		{
			string value = PropertyManagerInternal.tables;
			return value;
			}
		set 
		{
			PropertyManagerInternal.tables = value;
			SetValue("Tables", value);
		}
	}
        // Specifies the maximum time, in seconds, that the provider waits for a server response before throwing a timeout error. The default is 60 seconds. Set to 0 to disable the timeout.
        [DefaultValue(300)]
        [Description("Specifies the maximum time, in seconds, that the provider waits for a server response before throwing a timeout error. The default is 60 seconds. Set to 0 to disable the timeout.")]
        [DisplayName("Timeout")]
        [RefreshProperties(RefreshProperties.All)]
        public int Timeout 
        {
		get 
		{
			int value = PropertyManagerInternal.timeout;
			return value;
			}
		set 
		{
			// The stored value is taken as given. The attribute default of 300 is what a property
			// grid treats as the default.
			PropertyManagerInternal.timeout = value;
			SetValue("Timeout", value);
		}
	}
        // This property reports all identifiers in uppercase. This is the default for Oracle databases and thus allows better integration with Oracle tools such as the Oracle Database Gateway.
        [Category("Schema")]
        [DefaultValue(false)]
        [Description("This property reports all identifiers in uppercase. This is the default for Oracle databases and thus allows better integration with Oracle tools such as the Oracle Database Gateway.")]
        [DisplayName("Upper Case Identifiers")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UpperCaseIdentifiers 
        {
		get 
		{
			bool value = PropertyManagerInternal.uppercaseidentifiers;
			return value;
			}
		set 
		{
			PropertyManagerInternal.uppercaseidentifiers = value;
			SetValue("Upper Case Identifiers", value);
		}
	}
        // Specifies the URL where the QuickBooks Gateway is running. This is the endpoint the driver uses to communicate with QuickBooks Desktop.
        [Category("Remote")]
        [DefaultValue("")]
        [Description("Specifies the URL where the QuickBooks Gateway is running. This is the endpoint the driver uses to communicate with QuickBooks Desktop.")]
        [DisplayName("URL")]
        [RefreshProperties(RefreshProperties.All)]
        public string URL 
        {
		get 
		{
			string value = PropertyManagerInternal.url;
			return value;
			}
		set 
		{
			PropertyManagerInternal.url = value;
			SetValue("URL", value);
		}
	}
        // Specifies the username required to authenticate the connection to the QuickBooks Gateway.
        [Category("Remote")]
        [DefaultValue("")]
        [Description("Specifies the username required to authenticate the connection to the QuickBooks Gateway.")]
        [DisplayName("User")]
        [RefreshProperties(RefreshProperties.All)]
        public string User 
        {
		get 
		{
			string value = PropertyManagerInternal.user;
			return value;
			}
		set 
		{
			PropertyManagerInternal.user = value;
			SetValue("User", value);
		}
	}
        // Specifies a filepath to a JSON configuration file defining custom views. The provider automatically detects and uses the views specified in this file.
        [Category("Data")]
        [DefaultValue("")]
        [Description("Specifies a filepath to a JSON configuration file defining custom views. The provider automatically detects and uses the views specified in this file.")]
        [DisplayName("User Defined Views")]
        [RefreshProperties(RefreshProperties.All)]
        public string UserDefinedViews 
        {
		get 
		{
			string value = PropertyManagerInternal.userdefinedviews;
			return value;
			}
		set 
		{
			PropertyManagerInternal.userdefinedviews = value;
			SetValue("User Defined Views", value);
		}
	}
        // Specifies whether the provider connects to QuickBooks using Remote Data Sharing (RDS). This setting is incompatible with connections made through the QuickBooks Gateway.
        [DefaultValue(false)]
        [Description("Specifies whether the provider connects to QuickBooks using Remote Data Sharing (RDS). This setting is incompatible with connections made through the QuickBooks Gateway.")]
        [DisplayName("Use RDS")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseRDS 
        {
		get 
		{
			bool value = PropertyManagerInternal.userds;
			return value;
			}
		set 
		{
			// The backing member userds pairs with the display name "Use RDS". Normalizing "Use
			// RDS" also yields "userds".
			PropertyManagerInternal.userds = value;
			SetValue("Use RDS", value);
		}
	}
        // Specifies the verbosity level of the log file, which controls the amount of detail logged. Supported values range from 1 to 5.
        [Category("Logging")]
        [DefaultValue("1")]
        [Description("Specifies the verbosity level of the log file, which controls the amount of detail logged. Supported values range from 1 to 5.")]
        [DisplayName("Verbosity")]
        [RefreshProperties(RefreshProperties.All)]
        public string Verbosity 
        {
		get 
		{
			string value = PropertyManagerInternal.verbosity;
			return value;
			}
		set 
		{
			// Verbosity is kept as a string, so values outside the documented range are not
			// rejected here.
			PropertyManagerInternal.verbosity = value;
			SetValue("Verbosity", value);
		}
	}
        // Optional setting that restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC .
        [Category("Schema")]
        [DefaultValue("")]
        [Description("Optional setting that restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC .")]
        [DisplayName("Views")]
        [RefreshProperties(RefreshProperties.All)]
        public string Views 
        {
		get 
		{
			string value = PropertyManagerInternal.views;
			return value;
			}
		set 
		{
			// Views, Tables and BrowsableSchemas are each stored as one comma-separated string.
			// This class does not split them.
			PropertyManagerInternal.views = value;
			SetValue("Views", value);
		}
	}
#endregion

        #region "DBCLSC Methods"
        /// <summary>
        /// Gets or sets an indexed property for the connection string.
        /// </summary>
        /// <value>If the <paramref name="key"/> is present in the connection string, a <see cref="Object"/> containing the value for the key; otherwise, a null reference.</value>
        public override object this[string key]
        {
            get
            {
                // Lookup goes through TryGetValue, so the key may be written with any spacing or
                // casing, and passed-through keywords are also found. An unknown key throws
                // ArgumentException instead of returning null.
                object value = null;
                if (TryGetValue(key, out value))
                    return value;
                throw InvalidKeyword(key);
            }
            set
            {
                // TrySetValue returns false both for unknown keys and for keys the Helpers class
                // treats as hideable, so both cases throw here.
                if (!TrySetValue(key, value))
                    throw InvalidKeyword(key);
            }
        }

        /// <summary>
        /// Clears the ConnectionString properties on the class.
        /// </summary>
        public override void Clear()
        {
            // Resets the property manager to its defaults and drops the passed-through values and
            // the record of user input. Both collections are recreated empty by their lazy
            // properties on next use. The base ConnectionString setter calls this before it
            // applies new pairs.
            base.Clear();
            PropertyManagerInternal.Reset();
            _undocumentedProperties = null;
            _userInputProperties = null;
        }

        /// <summary>
        /// Gets an <see cref="ICollection" /> that contains the keys in the <see cref="QuickBooksConnectionStringBuilder" />.
        /// </summary>
        /// <value>An <see cref="ICollection" /> that contains the keys in the <see cref="QuickBooksConnectionStringBuilder" />.</value>
        public override ICollection Keys
        {
            // The keyword list is read from the current property manager once and cached. Later
            // calls return the same read-only collection, even after the ConnectionString setter
            // has replaced the manager.
            get
            {
                if (_validKeyWords == null)
                {
                    List<string> keyWords = PropertyManagerInternal.getValidKeyWords();
                    _validKeyWords = new ReadOnlyCollection<string>(keyWords.ToArray());
                }
                return _validKeyWords;
            }
        }

        /// <summary>
        /// Removes the entry with the specified key from the <see cref="T:System.Data.Common.DbConnectionStringBuilder" />.
        /// </summary>
        /// <param name="key">The key of the key/value pair to be removed from the connection string in this <see cref="T:System.Data.Common.DbConnectionStringBuilder" />.</param>
        /// <returns>
        /// true if the key existed within the connection string and was removed; false if the key did not exist.
        /// </returns>
        public override bool Remove(string key)
        {
            // The key must be removed from the base dictionary first. Because && short-circuits,
            // the property manager is only asked to remove the key when the base actually held it.
            // The method returns true only when both removals succeed.
            if (base.Remove(key) && PropertyManagerInternal.remove(key))
                return true;
            return false;
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Data.Common.DbConnectionStringBuilder" /> contains a specific key.
        /// </summary>
        /// <param name="keyword">The key to locate in the <see cref="T:System.Data.Common.DbConnectionStringBuilder" />.</param>
        /// <returns>
        /// true if the <see cref="T:System.Data.Common.DbConnectionStringBuilder" /> contains an entry that has the given key; otherwise, false.
        /// </returns>
        public override bool ContainsKey(string keyword)
        {
            // A key the user has given a value is reported as present even if the base dictionary
            // does not hold it under that spelling. The property manager tracks user input by
            // normalized key, while the base stores display names such as "Batch Size".
            if (PropertyManagerInternal.keyHasUserInput(keyword))
                return true;
            return base.ContainsKey(keyword);
        }

        #endregion

        #region "Platform-Provided"
        /// <summary>
        /// Picks the platform name handed to PropertyManager.Create before any other key is parsed.
        /// The result is "odbc" unless the string holds the exact, case-sensitive word EvdeFenApp
        /// followed directly by a space or '='. The value runs to the next ';' after the word, or
        /// to the end of the string, and everything after the first '=' is taken. Example:
        /// "User=a;EvdeFenApp=xyz;Pagesize=10" finds the word at index 7, which gives the slice
        /// "EvdeFenApp=xyz", so the platform is "xyz". With "EvdeFenApp = xyz" the result is "
        /// xyz", keeping its leading space, because nothing is trimmed. With "EvdeFenApp=" and
        /// nothing after it, the default stays in place.
        /// </summary>
        static string GetPlatform(string connString)
        {
            string platform = "odbc";

            // IndexOf(string) with no comparison argument is a culture-sensitive, case-sensitive
            // search, so "evdefenapp" in lower case is not recognised as the platform key.
            int index = connString.IndexOf("EvdeFenApp");
            int offset = "EvdeFenApp".Length;

            // The bounds check keeps the index read inside the string when the word ends the
            // string. Requiring a space or '=' right after the word stops longer keys that only
            // start with the word from matching.
            if (index > -1 && index + offset < connString.Length &&
                (connString[index + offset] == ' ' || connString[index + offset] == '='))
            {
                // The search for ';' starts at the word itself, so semicolons in earlier pairs do
                // not cut the slice short.
                int semiColonIndex = connString.IndexOf(";", index);
                string platformKey = String.Empty;
                if (semiColonIndex > -1)
                    platformKey = connString.Substring(index, semiColonIndex - index);
                else platformKey = connString.Substring(index);

                int equalsIndex = platformKey.IndexOf("=");
                // This needs at least one character after '='. Otherwise Substring would return an
                // empty platform name, and "odbc" is kept instead.
                if (equalsIndex > -1 && equalsIndex + 1 < platformKey.Length)
                    platform = platformKey.Substring(equalsIndex + 1);
            }
            return platform;
        }

        /// <summary>
        /// Creates an exception when a property cannot be found.
        /// </summary>
        /// <param name="keyword">The property to create the exception for.</param>
        /// <returns>The constructed exception.</returns>
        Exception InvalidKeyword(string keyword)
        {
            // The message quotes the keyword exactly as the caller passed it, before
            // normalization.
            return new ArgumentException("Keyword not supported: '" + keyword + "'");
        }

        /// <summary>
        /// Function to assign a value to a keyword.
        /// Can either assign an SSP or just the base class.
        /// </summary>
        /// <param name="key">The non-normalized keyword to use.</param>
        /// <param name="value">The object to attribute to the keyword.</param>
        void SetValue(string key, object value)
        {
            // The base dictionary is keyed by the display name, for example "Batch Size". Values
            // are stored as strings, and null is kept as null instead of being turned into an
            // empty string. Convert.ToString without a culture uses the current culture here,
            // unlike the invariant formatting in the ConnectionString getter.
            base[key] = value == null ? null : Convert.ToString(value);

            // The key is reduced to the whitespace-free, lower-case form for user-input tracking,
            // so that "Batch Size" and "batchsize" count as the same keyword. Example: "Max Log
            // File Size" becomes "maxlogfilesize".
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            // we need to track whether the user has entered a value for each key--be sure to use the normalized key
            UserInputProperties.add(key, value);
            
        }


        /// <summary>
        /// Attempts to extract a value from the connection string.
        /// Will pull from the SSPs if they exist, or the base class otherwise.
        /// </summary>
        /// <param name="key">The keyword to retrieve the value for.</param>
        /// <param name="value">The object to return.</param>
        /// <returns>True if the value was found, false otherwise.</returns>
        public override bool TryGetValue(string key, out object value)
        {
            // Every lookup uses the normalized form first, so "Cache Tolerance", "cachetolerance"
            // and "CACHE TOLERANCE" all resolve to the same entry.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            value = null;
            // The property manager is checked first, so a documented keyword always wins over a
            // passed-through one with the same normalized name.
            if (PropertyManagerInternal.tryGet(key, out value))
                    return true;
            // A keyword in the passed-through list counts as found even when no value has been
            // set. In that case it returns true with a null value, so the indexer does not throw
            // for keywords that are merely known.
            if (ProviderUndocumentedPropertyList.Contains(key))
            {
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                else value = null;
                return true;
            }
            else if (key.StartsWith("_persist_")) // auto-persistable values, store these for now
            {

                // Keys with this prefix are accepted without being listed. At this point value is
                // still null, so what gets recorded is the converted null value.
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                else UndocumentedProperties.Add(key, Convert.ToString(value));
                return true;                
            }
            return false;
        }
        /// <summary>
        /// Holds the values of passed-through keywords, keyed by the normalized lower-case name and
        /// always stored as strings. It is created on first use and set back to null by Clear.
        /// </summary>
        internal Dictionary<string, string> UndocumentedProperties
        {
            get
            {
                if (_undocumentedProperties == null)
                    _undocumentedProperties = new Dictionary<string, string>();
                return _undocumentedProperties;
            }
        }


        /// <summary>
        /// Records which keywords the user has explicitly given a value, under normalized keys.
        /// ContainsKey relies on this record. It is created on first use and set back to null by
        /// Clear.
        /// </summary>
        internal UserInputPropertyList UserInputProperties
        {
            get
            {
                if (_userInputProperties == null)
                    _userInputProperties = new UserInputPropertyList();
                return _userInputProperties;
            }
        }
        
        /// <summary>
        /// Built once per builder from the fixed list below. Clear does not reset it, because the
        /// list does not depend on the connection string.
        /// </summary>
        private List<string> ProviderUndocumentedPropertyList
        {
            get
            {
                if (_providerUndocumentedPropertyList == null)
                    _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
                return _providerUndocumentedPropertyList;
            }
        }

        /// <summary>
        /// Keywords accepted and written back out even though they have no public property. Every
        /// entry must be lower case with no whitespace, because lookups compare against the
        /// normalized key with a case-sensitive List.Contains. An entry with a capital letter or a
        /// space could never match. The dot in "serialization.format" is kept, since the
        /// normalization removes only whitespace.
        /// </summary>
        private static List<string> GetDefaultUndocumentedPropertyList()
        {
            return new List<string>(
                new string[] {
                    "allownormalizebitasbool",
"allowreadonlycolumnsinupdate",
"appendzerosuffixtodecimal",
"booleanasbit",
"booleancolumnsize",
"cachecommandtimeout",
"cachedbhaspoolingenabled",
"cacheoptions",
"cacheschema",
"cachestatusconnection",
"cachestatusprovider",
"cachetransactionsize",
"charset",
"checkpromptmode",
"class",
"clientculture",
"connecttimeout",
"contentbidiformatstr",
"convertdatetimetogmt",
"culture",
"customizeddefaultcatalogname",
"customizeddefaultschemaname",
"customizedlog",
"database",
"datestringformat",
"datetimestringformat",
"dbtable",
"defaultbinarysize",
"defaultcolumnsize",
"defaultdecimalprecision",
"defaultdecimalscale",
"defaultlongvarcharcolumnsize",
"defaulttimestampscale",
"delayafteropen",
"disabletelemetry",
"driver",
"driverconfigonly",
"emptydatevalue",
"enabledscripttypes",
"enableexecspschemaonlyquery",
"enableloosecriteriaevaluation",
"enablemultipesyncs",
"enablepowerbicriteriamodifier",
"encalgo",
"enciv",
"enckey",
"enckeylen",
"excludeembeddedschemas",
"executestoredprocforschema",
"fetchsize",
"hideconnectionstringinlog",
"hidecustomerdatainexceptions",
"hideproperties",
"identifierquotestring",
"ignoretypeerrors",
"ignoretypes",
"includesynonyms",
"invariantdecimalstring",
"jar",
"javatruststorepassword",
"javatruststorepath",
"javatruststoreprovider",
"javatruststoretype",
"jdbcdriverclassname",
"jdbcurl",
"logprefix",
"maxbinarysize",
"maxkeycolumnsize",
"maxprecision",
"maxthreads",
"metadatabidiformatstr",
"metadatasources",
"minimumdatetime",
"oauthencryptkey",
"odadriverclass",
"odajndiname",
"odapassword",
"odapropertyconfigid",
"odaurl",
"odauser",
"oemkey",
"pli",
"preferreddateformats",
"preferredtimeformats",
"preloaddatalocation",
"preserveaggregatewhitespace",
"prompt",
"providerpermissions",
"pwd",
"query",
"querycache",
"remarksreporting",
"replaceinvaliddateswithnull",
"replaceinvalidtypeswithnull",
"replaceinvalidvalueswithnull",
"replicateignoredeletederrors",
"replicateinterval",
"replicatestartdate",
"reportmetadataexceptions",
"returncatalog",
"returnschema",
"returnviewsastables",
"schemacacheduration",
"selectmethod",
"serialization.format",
"setbigstringtryclob",
"simplifyaggregates",
"sqldbmsname",
"sslcert",
"supportaccesslinkedmode",
"supportenhancedsql",
"supportnativedatatype",
"supportscatalogsintabledefinitions",
"supportsschemasintabledefinitions",
"testpooledconnection",
"throwskeynotfound",
"timestringformat",
"transactionasbatch",
"uid",
"usecacheinaccesslinkedmode",
"usecolumnlabelascolumnname",
"usedefaultaddress",
"useinternalsecurityapi",
"useplatformsslvalidator",
"useragent",
"username",
"userviewsschemaname",
"validatestoredprocedureparameters",
"webservertimeout",
"writetofile",
                });
        }

        /// <summary>
        /// Function to assign a value to a keyword, useful for SSPs (signified by properties starting with '_') <br/>
        /// Can either assign an SSP or just the base class.
        /// </summary>
        /// <param name="key">The non-normalized keyword to use.</param>
        /// <param name="value">The object to attribute to the keyword.</param>
        /// <returns>True if the value was assigned successfully, false otherwise.</returns>
        bool TrySetValue(string key, object value)
        {
            // Normalizing here lets callers set a value with either the display name or the
            // compact name.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            // The property manager gets the first chance to take the value. A documented keyword
            // is stored there before the hideable check below, so a rejected hideable key has
            // still updated the manager.
            if (PropertyManagerInternal.set(key, value))
            {
                // The normalized key is mapped back to its connection-string spelling, so the base
                // dictionary and the user-input record see the same key that SetValue receives
                // from the typed properties.
                string legitKey = PropertyManagerInternal.getConnectionStringKey(key);
                // A hideable key is refused at this point: the method returns false and the
                // indexer throws, so the key is not written into the base dictionary.
                if (Helpers.IsKeyHideable(legitKey))
                    return false;

                SetValue(legitKey, value);
                return true;
            }
            else if (ProviderUndocumentedPropertyList.Contains(key))
            {
                // A passed-through keyword overwrites any earlier value instead of adding a
                // duplicate. The value is stored as a string through Convert.ToString, so a null
                // value is stored as an empty string. Nothing is written to the base dictionary,
                // and only the ConnectionString getter writes these keywords out.
                if (UndocumentedProperties.ContainsKey(key))
                    UndocumentedProperties[key] = Convert.ToString(value);
                else UndocumentedProperties.Add(key, Convert.ToString(value));
                return true;
            }

            // A keyword unknown to both the manager and the passed-through list is reported as not
            // set, and the indexer turns that into the "Keyword not supported" exception.
            return false;
        }

    }
        #endregion


}
