using System.Collections.Generic;
using System.Text.RegularExpressions;
using rqo240H;

namespace ZenraRa.Internal
{
	/// <summary>
	/// The connection properties behind the builder: the driver's QuickBooksConnectionProperties
	/// (defaults, names, get and set by key), a typed member for each, and which keys the user set.
	/// Keys are compared without whitespace and ignoring case.
	/// </summary>
	internal sealed class PropertyManager
	{
		private static readonly Regex whitespace = new Regex(@"\s+");
		private readonly QuickBooksConnectionProperties properties = new QuickBooksConnectionProperties();
		private readonly HashSet<string> userInput = new HashSet<string>();
		private readonly string platform;

		private PropertyManager(string platform)
		{
			this.platform = platform;
			properties.ResetAll();
		}

		public static PropertyManager Create(string platform)
		{
			return new PropertyManager(platform);
		}

		private static string Normalize(string key)
		{
			return whitespace.Replace(key, string.Empty).ToLowerInvariant();
		}

		public void Reset()
		{
			properties.ResetAll();
			userInput.Clear();
		}

		/// <summary>The display names of the properties, in catalogue order.</summary>
		public List<string> getValidKeyWords()
		{
			return properties.Names();
		}

		public bool remove(string key)
		{
			string name = properties.GetDisplayName(key);
			if (name.Length == 0 || !properties.Reset(name))
			{
				return false;
			}
			userInput.Remove(Normalize(key));
			return true;
		}

		public bool keyHasUserInput(string key)
		{
			return userInput.Contains(Normalize(key));
		}

		public bool tryGet(string key, out object value)
		{
			return properties.TryGet(Normalize(key), out value);
		}

		public bool set(string key, object value)
		{
			if (!properties.Set(Normalize(key), value))
			{
				return false;
			}
			userInput.Add(Normalize(key));
			return true;
		}

		/// <summary>The key as the connection string writes it (the display name).</summary>
		public string getConnectionStringKey(string key)
		{
			return properties.GetDisplayName(key);
		}

		private object Get(string key)
		{
			object value;
			properties.TryGet(key, out value);
			return value;
		}

		private void Set(string key, object value)
		{
			set(key, value);
		}

		public string applicationname { get { return (string) Get("applicationname"); } set { Set("applicationname", value); } }
		public bool autocache { get { return (bool) Get("autocache"); } set { Set("autocache", value); } }
		public int batchsize { get { return (int) Get("batchsize"); } set { Set("batchsize", value); } }
		public string browsableschemas { get { return (string) Get("browsableschemas"); } set { Set("browsableschemas", value); } }
		public string cacheconnection { get { return (string) Get("cacheconnection"); } set { Set("cacheconnection", value); } }
		public string cachedriver { get { return (string) Get("cachedriver"); } set { Set("cachedriver", value); } }
		public string cachelocation { get { return (string) Get("cachelocation"); } set { Set("cachelocation", value); } }
		public bool cachemetadata { get { return (bool) Get("cachemetadata"); } set { Set("cachemetadata", value); } }
		public string cacheprovider { get { return (string) Get("cacheprovider"); } set { Set("cacheprovider", value); } }
		public int cachetolerance { get { return (int) Get("cachetolerance"); } set { Set("cachetolerance", value); } }
		public string companyfile { get { return (string) Get("companyfile"); } set { Set("companyfile", value); } }
		public bool connectdirectly { get { return (bool) Get("connectdirectly"); } set { Set("connectdirectly", value); } }
		public string customfieldmode { get { return (string) Get("customfieldmode"); } set { Set("customfieldmode", value); } }
		public string defaultdomain { get { return (string) Get("defaultdomain"); } set { Set("defaultdomain", value); } }
		public string delayafterclose { get { return (string) Get("delayafterclose"); } set { Set("delayafterclose", value); } }
		public bool enableforeignkeydetection { get { return (bool) Get("enableforeignkeydetection"); } set { Set("enableforeignkeydetection", value); } }
		public string firewallpassword { get { return (string) Get("firewallpassword"); } set { Set("firewallpassword", value); } }
		public int firewallport { get { return (int) Get("firewallport"); } set { Set("firewallport", value); } }
		public string firewallserver { get { return (string) Get("firewallserver"); } set { Set("firewallserver", value); } }
		public string firewalltype { get { return (string) Get("firewalltype"); } set { Set("firewalltype", value); } }
		public string firewalluser { get { return (string) Get("firewalluser"); } set { Set("firewalluser", value); } }
		public bool includedualtable { get { return (bool) Get("includedualtable"); } set { Set("includedualtable", value); } }
		public bool includelineitems { get { return (bool) Get("includelineitems"); } set { Set("includelineitems", value); } }
		public bool includelinkedtxns { get { return (bool) Get("includelinkedtxns"); } set { Set("includelinkedtxns", value); } }
		public int limitkeysize { get { return (int) Get("limitkeysize"); } set { Set("limitkeysize", value); } }
		public string location { get { return (string) Get("location"); } set { Set("location", value); } }
		public string logfile { get { return (string) Get("logfile"); } set { Set("logfile", value); } }
		public string logmodules { get { return (string) Get("logmodules"); } set { Set("logmodules", value); } }
		public bool mapbigint2varchar { get { return (bool) Get("mapbiginttovarchar"); } set { Set("mapbiginttovarchar", value); } }
		public bool maptoint { get { return (bool) Get("maptoint"); } set { Set("maptoint", value); } }
		public string maptolongvarchar { get { return (string) Get("maptolongvarchar"); } set { Set("maptolongvarchar", value); } }
		public bool maptowvarchar { get { return (bool) Get("maptowvarchar"); } set { Set("maptowvarchar", value); } }
		public int maximumcolumnsize { get { return (int) Get("maximumcolumnsize"); } set { Set("maximumcolumnsize", value); } }
		public int maxlogfilecount { get { return (int) Get("maxlogfilecount"); } set { Set("maxlogfilecount", value); } }
		public string maxlogfilesize { get { return (string) Get("maxlogfilesize"); } set { Set("maxlogfilesize", value); } }
		public int maxrows { get { return (int) Get("maxrows"); } set { Set("maxrows", value); } }
		public bool offline { get { return (bool) Get("offline"); } set { Set("offline", value); } }
		public string other { get { return (string) Get("other"); } set { Set("other", value); } }
		public int pagesize { get { return (int) Get("pagesize"); } set { Set("pagesize", value); } }
		public string password { get { return (string) Get("password"); } set { Set("password", value); } }
		public string proxyauthscheme { get { return (string) Get("proxyauthscheme"); } set { Set("proxyauthscheme", value); } }
		public bool proxyautodetect { get { return (bool) Get("proxyautodetect"); } set { Set("proxyautodetect", value); } }
		public string proxyexceptions { get { return (string) Get("proxyexceptions"); } set { Set("proxyexceptions", value); } }
		public string proxypassword { get { return (string) Get("proxypassword"); } set { Set("proxypassword", value); } }
		public int proxyport { get { return (int) Get("proxyport"); } set { Set("proxyport", value); } }
		public string proxyserver { get { return (string) Get("proxyserver"); } set { Set("proxyserver", value); } }
		public string proxysslype { get { return (string) Get("proxyssltype"); } set { Set("proxyssltype", value); } }
		public string proxyuser { get { return (string) Get("proxyuser"); } set { Set("proxyuser", value); } }
		public string pseudocolumns { get { return (string) Get("pseudocolumns"); } set { Set("pseudocolumns", value); } }
		public string qbxmlversion { get { return (string) Get("qbxmlversion"); } set { Set("qbxmlversion", value); } }
		public bool qbreadonly { get { return (bool) Get("readonly"); } set { Set("readonly", value); } }
		public string rtk { get { return (string) Get("rtk"); } set { Set("rtk", value); } }
		public string sslservercert { get { return (string) Get("sslservercert"); } set { Set("sslservercert", value); } }
		public string tables { get { return (string) Get("tables"); } set { Set("tables", value); } }
		public int timeout { get { return (int) Get("timeout"); } set { Set("timeout", value); } }
		public bool uppercaseidentifiers { get { return (bool) Get("uppercaseidentifiers"); } set { Set("uppercaseidentifiers", value); } }
		public string url { get { return (string) Get("url"); } set { Set("url", value); } }
		public string user { get { return (string) Get("user"); } set { Set("user", value); } }
		public string userdefinedviews { get { return (string) Get("userdefinedviews"); } set { Set("userdefinedviews", value); } }
		public bool userds { get { return (bool) Get("userds"); } set { Set("userds", value); } }
		public string verbosity { get { return (string) Get("verbosity"); } set { Set("verbosity", value); } }
		public string views { get { return (string) Get("views"); } set { Set("views", value); } }
	}

	/// <summary>The keys the user gave a value, with that value.</summary>
	internal sealed class UserInputPropertyList
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void add(string key, object value)
		{
			values[key] = value;
		}
	}

	internal static class Helpers
	{
		/// <summary>Keys beginning with '_' are the provider's own and are not set from outside.</summary>
		public static bool IsKeyHideable(string key)
		{
			return key != null && key.StartsWith("_");
		}
	}
}
