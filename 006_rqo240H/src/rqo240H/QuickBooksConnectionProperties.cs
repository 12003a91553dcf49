using System;
using System.Collections.Generic;

namespace rqo240H {
/// <summary>
/// Holds the QuickBooks connector connection properties.
/// </summary>
internal sealed partial class QuickBooksConnectionProperties : ConnectionPropertiesBase {
  /// <summary>
  /// Resets the connection properties to their default values.
  /// </summary>
  public override void d() {
    // These defaults must match the values in the reset method L(string). Some of them are not
    // empty or zero: Cache Tolerance 600, Limit Key Size 255, Maximum Column Size 16000, Pagesize
    // 500, Proxy Port 80, Timeout 300, Map To WVarchar and Proxy Auto Detect true.
    this.applicationName = "EvdeFen QuickBooks Connector";
    this.autoCache = false;
    this.h = 0;
    this.D = "";
    this.y = "";
    this.H = "";
    // The path is stored with %APPDATA% unexpanded. The shown code does not expand the variable.
    this.A = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider";
    this.cacheMetadata = false;
    this.cacheProvider = "";
    this.x = 600;
    this.s = "";
    this.o = false;
    this.customFieldMode = "XML";
    this.t = "";
    this.c = "";
    this.S = false;
    this.Q = "";
    this.T = 0;
    this.n = "";
    this.firewallType = "NONE";
    this.l = "";
    this.k = false;
    this.q = false;
    this.includeLinkedTxns = false;
    this.limitKeySize = 255;
    this.location = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider\\Schema";
    this.m = "";
    this.V = "";
    this.p = false;
    this.mapToInt = false;
    // Map To Long Varchar is stored as the string "-1", not as an integer.
    this.w = "-1";
    this.mapToWVarchar = true;
    this.U = 16000;
    // Max Log File Count and Max Rows both default to -1.
    this.M = -1;
    this.maxLogFileSize = "100MB";
    this.K = -1;
    this.offline = false;
    this.u = "";
    this.C = 500;
    this.G = "";
    this.P = "BASIC";
    this.b = true;
    this.proxyExceptions = "";
    this.e = "";
    this.proxyPort = 80;
    this.zk = "";
    this.z = "AUTO";
    this.proxyUser = "";
    this.DD = "";
    this.Dy = "QBDEFAULT";
    this.X = false;
    this.DH = "";
    this.sslServerCert = "";
    this.tables = "";
    this.zl = 300;
    this.W = false;
    this.url = "";
    this.Do = "";
    this.userDefinedViews = "";
    this.useRds = false;
    this.verbosity = "1";
    this.DQ = "";
  }

  /// <summary>
  /// Clears a property value.
  /// </summary>
  public override bool L(string propertyName) {
    // Reset accepts only the spaced names that B lists. Each branch writes the same default that d
    // assigns, so the two methods must change together.
    if (v.Compare(propertyName, "Application Name") == 0) {
      this.applicationName = "EvdeFen QuickBooks Connector";
      return true;
    }
    if (v.Compare(propertyName, "Auto Cache") == 0) {
      this.autoCache = false;
      return true;
    }
    if (v.Compare(propertyName, "Batch Size") == 0) {
      this.h = 0;
      return true;
    }
    if (v.Compare(propertyName, "Browsable Schemas") == 0) {
      this.D = "";
      return true;
    }
    if (v.Compare(propertyName, "Cache Connection") == 0) {
      this.y = "";
      return true;
    }
    if (v.Compare(propertyName, "Cache Driver") == 0) {
      this.H = "";
      return true;
    }
    if (v.Compare(propertyName, "Cache Location") == 0) {
      this.A = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider";
      return true;
    }
    if (v.Compare(propertyName, "Cache Metadata") == 0) {
      this.cacheMetadata = false;
      return true;
    }
    if (v.Compare(propertyName, "Cache Provider") == 0) {
      this.cacheProvider = "";
      return true;
    }
    if (v.Compare(propertyName, "Cache Tolerance") == 0) {
      this.x = 600;
      return true;
    }
    if (v.Compare(propertyName, "Company File") == 0) {
      this.s = "";
      return true;
    }
    if (v.Compare(propertyName, "Connect Directly") == 0) {
      this.o = false;
      return true;
    }
    if (v.Compare(propertyName, "Custom Field Mode") == 0) {
      this.customFieldMode = "XML";
      return true;
    }
    if (v.Compare(propertyName, "Default Domain") == 0) {
      this.t = "";
      return true;
    }
    if (v.Compare(propertyName, "Delay After Close") == 0) {
      this.c = "";
      return true;
    }
    if (v.Compare(propertyName, "Enable Foreign Key Detection") == 0) {
      this.S = false;
      return true;
    }
    if (v.Compare(propertyName, "Firewall Password") == 0) {
      this.Q = "";
      return true;
    }
    if (v.Compare(propertyName, "Firewall Port") == 0) {
      this.T = 0;
      return true;
    }
    if (v.Compare(propertyName, "Firewall Server") == 0) {
      this.n = "";
      return true;
    }
    if (v.Compare(propertyName, "Firewall Type") == 0) {
      this.firewallType = "NONE";
      return true;
    }
    if (v.Compare(propertyName, "Firewall User") == 0) {
      this.l = "";
      return true;
    }
    if (v.Compare(propertyName, "Include Dual Table") == 0) {
      this.k = false;
      return true;
    }
    if (v.Compare(propertyName, "Include Line Items") == 0) {
      this.q = false;
      return true;
    }
    if (v.Compare(propertyName, "Include Linked Txns") == 0) {
      this.includeLinkedTxns = false;
      return true;
    }
    if (v.Compare(propertyName, "Limit Key Size") == 0) {
      this.limitKeySize = 255;
      return true;
    }
    if (v.Compare(propertyName, "Location") == 0) {
      this.location = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider\\Schema";
      return true;
    }
    if (v.Compare(propertyName, "Logfile") == 0) {
      this.m = "";
      return true;
    }
    if (v.Compare(propertyName, "Log Modules") == 0) {
      this.V = "";
      return true;
    }
    if (v.Compare(propertyName, "Map Bigint To Varchar") == 0) {
      this.p = false;
      return true;
    }
    if (v.Compare(propertyName, "Map To Int") == 0) {
      this.mapToInt = false;
      return true;
    }
    if (v.Compare(propertyName, "Map To Long Varchar") == 0) {
      this.w = "-1";
      return true;
    }
    if (v.Compare(propertyName, "Map To WVarchar") == 0) {
      this.mapToWVarchar = true;
      return true;
    }
    if (v.Compare(propertyName, "Maximum Column Size") == 0) {
      this.U = 16000;
      return true;
    }
    if (v.Compare(propertyName, "Max Log File Count") == 0) {
      this.M = -1;
      return true;
    }
    if (v.Compare(propertyName, "Max Log File Size") == 0) {
      this.maxLogFileSize = "100MB";
      return true;
    }
    if (v.Compare(propertyName, "Max Rows") == 0) {
      this.K = -1;
      return true;
    }
    if (v.Compare(propertyName, "Offline") == 0) {
      this.offline = false;
      return true;
    }
    if (v.Compare(propertyName, "Other") == 0) {
      this.u = "";
      return true;
    }
    if (v.Compare(propertyName, "Pagesize") == 0) {
      this.C = 500;
      return true;
    }
    if (v.Compare(propertyName, "Password") == 0) {
      this.G = "";
      return true;
    }
    if (v.Compare(propertyName, "Proxy Auth Scheme") == 0) {
      this.P = "BASIC";
      return true;
    }
    if (v.Compare(propertyName, "Proxy Auto Detect") == 0) {
      this.b = true;
      return true;
    }
    if (v.Compare(propertyName, "Proxy Exceptions") == 0) {
      this.proxyExceptions = "";
      return true;
    }
    if (v.Compare(propertyName, "Proxy Password") == 0) {
      this.e = "";
      return true;
    }
    if (v.Compare(propertyName, "Proxy Port") == 0) {
      this.proxyPort = 80;
      return true;
    }
    if (v.Compare(propertyName, "Proxy Server") == 0) {
      this.zk = "";
      return true;
    }
    if (v.Compare(propertyName, "Proxy SSL Type") == 0) {
      this.z = "AUTO";
      return true;
    }
    if (v.Compare(propertyName, "Proxy User") == 0) {
      this.proxyUser = "";
      return true;
    }
    if (v.Compare(propertyName, "Pseudo Columns") == 0) {
      this.DD = "";
      return true;
    }
    if (v.Compare(propertyName, "QBXML Version") == 0) {
      this.Dy = "QBDEFAULT";
      return true;
    }
    if (v.Compare(propertyName, "Readonly") == 0) {
      this.X = false;
      return true;
    }
    if (v.Compare(propertyName, "RTK") == 0) {
      this.DH = "";
      return true;
    }
    if (v.Compare(propertyName, "SSL Server Cert") == 0) {
      this.sslServerCert = "";
      return true;
    }
    if (v.Compare(propertyName, "Tables") == 0) {
      this.tables = "";
      return true;
    }
    if (v.Compare(propertyName, "Timeout") == 0) {
      this.zl = 300;
      return true;
    }
    if (v.Compare(propertyName, "Upper Case Identifiers") == 0) {
      this.W = false;
      return true;
    }
    if (v.Compare(propertyName, "URL") == 0) {
      this.url = "";
      return true;
    }
    if (v.Compare(propertyName, "User") == 0) {
      this.Do = "";
      return true;
    }
    if (v.Compare(propertyName, "User Defined Views") == 0) {
      this.userDefinedViews = "";
      return true;
    }
    if (v.Compare(propertyName, "Use RDS") == 0) {
      this.useRds = false;
      return true;
    }
    if (v.Compare(propertyName, "Verbosity") == 0) {
      this.verbosity = "1";
      return true;
    }
    if (v.Compare(propertyName, "Views") == 0) {
      this.DQ = "";
      return true;
    }
    // The name is unknown, so no field is reset.
    return false;
  }

  /// <summary>
  /// Gets the names of all QuickBooks Connector Connection Properties Properties.
  /// </summary>
  public override List<string> B() {
    // The list is rebuilt on every call, so callers can change it freely. The order here is the
    // order in which the names are shown.
    System.Collections.Generic.List<string> strList = new System.Collections.Generic.List<string>();

    // Every name listed here needs a matching branch in the reset, existence, name, getter, setter
    // and collection methods.
    strList.Add("Application Name");
    strList.Add("Auto Cache");
    strList.Add("Batch Size");
    strList.Add("Browsable Schemas");
    strList.Add("Cache Connection");
    strList.Add("Cache Driver");
    strList.Add("Cache Location");
    strList.Add("Cache Metadata");
    strList.Add("Cache Provider");
    strList.Add("Cache Tolerance");
    strList.Add("Company File");
    strList.Add("Connect Directly");
    strList.Add("Custom Field Mode");
    strList.Add("Default Domain");
    strList.Add("Delay After Close");
    strList.Add("Enable Foreign Key Detection");
    strList.Add("Firewall Password");
    strList.Add("Firewall Port");
    strList.Add("Firewall Server");
    strList.Add("Firewall Type");
    strList.Add("Firewall User");
    strList.Add("Include Dual Table");
    strList.Add("Include Line Items");
    strList.Add("Include Linked Txns");
    strList.Add("Limit Key Size");
    strList.Add("Location");
    strList.Add("Logfile");
    strList.Add("Log Modules");
    strList.Add("Map Bigint To Varchar");
    strList.Add("Map To Int");
    strList.Add("Map To Long Varchar");
    strList.Add("Map To WVarchar");
    strList.Add("Maximum Column Size");
    strList.Add("Max Log File Count");
    strList.Add("Max Log File Size");
    strList.Add("Max Rows");
    strList.Add("Offline");
    strList.Add("Other");
    strList.Add("Pagesize");
    strList.Add("Password");
    strList.Add("Proxy Auth Scheme");
    strList.Add("Proxy Auto Detect");
    strList.Add("Proxy Exceptions");
    strList.Add("Proxy Password");
    strList.Add("Proxy Port");
    strList.Add("Proxy Server");
    strList.Add("Proxy SSL Type");
    strList.Add("Proxy User");
    strList.Add("Pseudo Columns");
    strList.Add("QBXML Version");
    strList.Add("Readonly");
    strList.Add("RTK");
    strList.Add("SSL Server Cert");
    strList.Add("Tables");
    strList.Add("Timeout");
    strList.Add("Upper Case Identifiers");
    strList.Add("URL");
    strList.Add("User");
    strList.Add("User Defined Views");
    strList.Add("Use RDS");
    strList.Add("Verbosity");
    strList.Add("Views");

    return strList;
  }

  /// <summary>
  /// Checks for the existence of a connection property.
  /// </summary>
  public override bool j(string propertyName) {
    // Unlike the getter and setter, this check accepts the compact and the spaced spelling of each
    // name.
    if (v.Compare(propertyName, "ApplicationName") == 0 || v.Compare(propertyName, "Application Name") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "AutoCache") == 0 || v.Compare(propertyName, "Auto Cache") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "BatchSize") == 0 || v.Compare(propertyName, "Batch Size") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "BrowsableSchemas") == 0 || v.Compare(propertyName, "Browsable Schemas") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CacheConnection") == 0 || v.Compare(propertyName, "Cache Connection") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CacheDriver") == 0 || v.Compare(propertyName, "Cache Driver") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CacheLocation") == 0 || v.Compare(propertyName, "Cache Location") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CacheMetadata") == 0 || v.Compare(propertyName, "Cache Metadata") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CacheProvider") == 0 || v.Compare(propertyName, "Cache Provider") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CacheTolerance") == 0 || v.Compare(propertyName, "Cache Tolerance") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CompanyFile") == 0 || v.Compare(propertyName, "Company File") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ConnectDirectly") == 0 || v.Compare(propertyName, "Connect Directly") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "CustomFieldMode") == 0 || v.Compare(propertyName, "Custom Field Mode") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "DefaultDomain") == 0 || v.Compare(propertyName, "Default Domain") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "DelayAfterClose") == 0 || v.Compare(propertyName, "Delay After Close") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "EnableForeignKeyDetection") == 0 || v.Compare(propertyName, "Enable Foreign Key Detection") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "FirewallPassword") == 0 || v.Compare(propertyName, "Firewall Password") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "FirewallPort") == 0 || v.Compare(propertyName, "Firewall Port") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "FirewallServer") == 0 || v.Compare(propertyName, "Firewall Server") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "FirewallType") == 0 || v.Compare(propertyName, "Firewall Type") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "FirewallUser") == 0 || v.Compare(propertyName, "Firewall User") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "IncludeDualTable") == 0 || v.Compare(propertyName, "Include Dual Table") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "IncludeLineItems") == 0 || v.Compare(propertyName, "Include Line Items") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "IncludeLinkedTxns") == 0 || v.Compare(propertyName, "Include Linked Txns") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "LimitKeySize") == 0 || v.Compare(propertyName, "Limit Key Size") == 0) {
      return true;
    }
    // Single-word names appear twice with the same text, so both sides of the test are identical.
    if (v.Compare(propertyName, "Location") == 0 || v.Compare(propertyName, "Location") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Logfile") == 0 || v.Compare(propertyName, "Logfile") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "LogModules") == 0 || v.Compare(propertyName, "Log Modules") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MapBigintToVarchar") == 0 || v.Compare(propertyName, "Map Bigint To Varchar") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MapToInt") == 0 || v.Compare(propertyName, "Map To Int") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MapToLongVarchar") == 0 || v.Compare(propertyName, "Map To Long Varchar") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MapToWVarchar") == 0 || v.Compare(propertyName, "Map To WVarchar") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MaximumColumnSize") == 0 || v.Compare(propertyName, "Maximum Column Size") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MaxLogFileCount") == 0 || v.Compare(propertyName, "Max Log File Count") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MaxLogFileSize") == 0 || v.Compare(propertyName, "Max Log File Size") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "MaxRows") == 0 || v.Compare(propertyName, "Max Rows") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Offline") == 0 || v.Compare(propertyName, "Offline") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Other") == 0 || v.Compare(propertyName, "Other") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Pagesize") == 0 || v.Compare(propertyName, "Pagesize") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Password") == 0 || v.Compare(propertyName, "Password") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxyAuthScheme") == 0 || v.Compare(propertyName, "Proxy Auth Scheme") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxyAutoDetect") == 0 || v.Compare(propertyName, "Proxy Auto Detect") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxyExceptions") == 0 || v.Compare(propertyName, "Proxy Exceptions") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxyPassword") == 0 || v.Compare(propertyName, "Proxy Password") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxyPort") == 0 || v.Compare(propertyName, "Proxy Port") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxyServer") == 0 || v.Compare(propertyName, "Proxy Server") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxySSLType") == 0 || v.Compare(propertyName, "Proxy SSL Type") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "ProxyUser") == 0 || v.Compare(propertyName, "Proxy User") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "PseudoColumns") == 0 || v.Compare(propertyName, "Pseudo Columns") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "QBXMLVersion") == 0 || v.Compare(propertyName, "QBXML Version") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Readonly") == 0 || v.Compare(propertyName, "Readonly") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "RTK") == 0 || v.Compare(propertyName, "RTK") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "SSLServerCert") == 0 || v.Compare(propertyName, "SSL Server Cert") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Tables") == 0 || v.Compare(propertyName, "Tables") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Timeout") == 0 || v.Compare(propertyName, "Timeout") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "UpperCaseIdentifiers") == 0 || v.Compare(propertyName, "Upper Case Identifiers") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "URL") == 0 || v.Compare(propertyName, "URL") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "User") == 0 || v.Compare(propertyName, "User") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "UserDefinedViews") == 0 || v.Compare(propertyName, "User Defined Views") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "UseRDS") == 0 || v.Compare(propertyName, "Use RDS") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Verbosity") == 0 || v.Compare(propertyName, "Verbosity") == 0) {
      return true;
    }
    if (v.Compare(propertyName, "Views") == 0 || v.Compare(propertyName, "Views") == 0) {
      return true;
    }
    // Returns false for any name not in the list.
    return false;
  }

  /// <summary>
  /// Gets the value of a connection property.
  /// </summary>
  public override bool R(string propertyName, out object value) {
    // The value is set to null before any match, so the out parameter is null whenever false is
    // returned.
    value = null;

    // The getter and setter keys are lowercase with no spaces. Whether a spaced or mixed-case name
    // matches depends on v.Compare.
    if (v.Compare(propertyName, "applicationname") == 0) {
      value = this.applicationName;
      return true;
    }
    if (v.Compare(propertyName, "autocache") == 0) {
      value = this.autoCache;
      return true;
    }
    if (v.Compare(propertyName, "batchsize") == 0) {
      value = this.h;
      return true;
    }
    if (v.Compare(propertyName, "browsableschemas") == 0) {
      value = this.D;
      return true;
    }
    if (v.Compare(propertyName, "cacheconnection") == 0) {
      value = this.y;
      return true;
    }
    if (v.Compare(propertyName, "cachedriver") == 0) {
      value = this.H;
      return true;
    }
    if (v.Compare(propertyName, "cachelocation") == 0) {
      value = this.A;
      return true;
    }
    if (v.Compare(propertyName, "cachemetadata") == 0) {
      value = this.cacheMetadata;
      return true;
    }
    if (v.Compare(propertyName, "cacheprovider") == 0) {
      value = this.cacheProvider;
      return true;
    }
    if (v.Compare(propertyName, "cachetolerance") == 0) {
      value = this.x;
      return true;
    }
    if (v.Compare(propertyName, "companyfile") == 0) {
      value = this.s;
      return true;
    }
    if (v.Compare(propertyName, "connectdirectly") == 0) {
      value = this.o;
      return true;
    }
    if (v.Compare(propertyName, "customfieldmode") == 0) {
      value = this.customFieldMode;
      return true;
    }
    if (v.Compare(propertyName, "defaultdomain") == 0) {
      value = this.t;
      return true;
    }
    if (v.Compare(propertyName, "delayafterclose") == 0) {
      value = this.c;
      return true;
    }
    if (v.Compare(propertyName, "enableforeignkeydetection") == 0) {
      value = this.S;
      return true;
    }
    if (v.Compare(propertyName, "firewallpassword") == 0) {
      value = this.Q;
      return true;
    }
    if (v.Compare(propertyName, "firewallport") == 0) {
      value = this.T;
      return true;
    }
    if (v.Compare(propertyName, "firewallserver") == 0) {
      value = this.n;
      return true;
    }
    if (v.Compare(propertyName, "firewalltype") == 0) {
      value = this.firewallType;
      return true;
    }
    if (v.Compare(propertyName, "firewalluser") == 0) {
      value = this.l;
      return true;
    }
    if (v.Compare(propertyName, "includedualtable") == 0) {
      value = this.k;
      return true;
    }
    if (v.Compare(propertyName, "includelineitems") == 0) {
      value = this.q;
      return true;
    }
    if (v.Compare(propertyName, "includelinkedtxns") == 0) {
      value = this.includeLinkedTxns;
      return true;
    }
    if (v.Compare(propertyName, "limitkeysize") == 0) {
      value = this.limitKeySize;
      return true;
    }
    if (v.Compare(propertyName, "location") == 0) {
      value = this.location;
      return true;
    }
    if (v.Compare(propertyName, "logfile") == 0) {
      value = this.m;
      return true;
    }
    if (v.Compare(propertyName, "logmodules") == 0) {
      value = this.V;
      return true;
    }
    if (v.Compare(propertyName, "mapbiginttovarchar") == 0) {
      value = this.p;
      return true;
    }
    if (v.Compare(propertyName, "maptoint") == 0) {
      value = this.mapToInt;
      return true;
    }
    if (v.Compare(propertyName, "maptolongvarchar") == 0) {
      value = this.w;
      return true;
    }
    if (v.Compare(propertyName, "maptowvarchar") == 0) {
      value = this.mapToWVarchar;
      return true;
    }
    if (v.Compare(propertyName, "maximumcolumnsize") == 0) {
      value = this.U;
      return true;
    }
    if (v.Compare(propertyName, "maxlogfilecount") == 0) {
      value = this.M;
      return true;
    }
    if (v.Compare(propertyName, "maxlogfilesize") == 0) {
      value = this.maxLogFileSize;
      return true;
    }
    if (v.Compare(propertyName, "maxrows") == 0) {
      value = this.K;
      return true;
    }
    if (v.Compare(propertyName, "offline") == 0) {
      value = this.offline;
      return true;
    }
    if (v.Compare(propertyName, "other") == 0) {
      value = this.u;
      return true;
    }
    if (v.Compare(propertyName, "pagesize") == 0) {
      value = this.C;
      return true;
    }
    if (v.Compare(propertyName, "password") == 0) {
      value = this.G;
      return true;
    }
    if (v.Compare(propertyName, "proxyauthscheme") == 0) {
      value = this.P;
      return true;
    }
    if (v.Compare(propertyName, "proxyautodetect") == 0) {
      value = this.b;
      return true;
    }
    if (v.Compare(propertyName, "proxyexceptions") == 0) {
      value = this.proxyExceptions;
      return true;
    }
    if (v.Compare(propertyName, "proxypassword") == 0) {
      value = this.e;
      return true;
    }
    if (v.Compare(propertyName, "proxyport") == 0) {
      value = this.proxyPort;
      return true;
    }
    if (v.Compare(propertyName, "proxyserver") == 0) {
      value = this.zk;
      return true;
    }
    if (v.Compare(propertyName, "proxyssltype") == 0) {
      value = this.z;
      return true;
    }
    if (v.Compare(propertyName, "proxyuser") == 0) {
      value = this.proxyUser;
      return true;
    }
    if (v.Compare(propertyName, "pseudocolumns") == 0) {
      value = this.DD;
      return true;
    }
    if (v.Compare(propertyName, "qbxmlversion") == 0) {
      value = this.Dy;
      return true;
    }
    if (v.Compare(propertyName, "readonly") == 0) {
      value = this.X;
      return true;
    }
    if (v.Compare(propertyName, "rtk") == 0) {
      value = this.DH;
      return true;
    }
    if (v.Compare(propertyName, "sslservercert") == 0) {
      value = this.sslServerCert;
      return true;
    }
    if (v.Compare(propertyName, "tables") == 0) {
      value = this.tables;
      return true;
    }
    if (v.Compare(propertyName, "timeout") == 0) {
      value = this.zl;
      return true;
    }
    if (v.Compare(propertyName, "uppercaseidentifiers") == 0) {
      value = this.W;
      return true;
    }
    if (v.Compare(propertyName, "url") == 0) {
      value = this.url;
      return true;
    }
    if (v.Compare(propertyName, "user") == 0) {
      value = this.Do;
      return true;
    }
    if (v.Compare(propertyName, "userdefinedviews") == 0) {
      value = this.userDefinedViews;
      return true;
    }
    // "userds" reads the Use RDS flag and is not the same key as "user".
    if (v.Compare(propertyName, "userds") == 0) {
      value = this.useRds;
      return true;
    }
    if (v.Compare(propertyName, "verbosity") == 0) {
      value = this.verbosity;
      return true;
    }
    if (v.Compare(propertyName, "views") == 0) {
      value = this.DQ;
      return true;
    }
    // No key matched. The value stays null.
    return false;
  }

  /// <summary>
  /// Sets the value of a connection property.
  /// </summary>
  public override bool L(string propertyName, object value) {
    // Values go through System.Convert, so a null value stores "" for string settings, 0 for
    // integer settings and false for boolean settings. A string that cannot be parsed throws
    // FormatException, and a number outside the Int32 range throws OverflowException. The field is
    // then left unchanged and nothing is returned.
    if (v.Compare(propertyName, "applicationname") == 0) {
      this.applicationName = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "autocache") == 0) {
      this.autoCache = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "batchsize") == 0) {
      this.h = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "browsableschemas") == 0) {
      this.D = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "cacheconnection") == 0) {
      this.y = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "cachedriver") == 0) {
      this.H = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "cachelocation") == 0) {
      this.A = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "cachemetadata") == 0) {
      this.cacheMetadata = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "cacheprovider") == 0) {
      this.cacheProvider = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "cachetolerance") == 0) {
      this.x = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "companyfile") == 0) {
      this.s = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "connectdirectly") == 0) {
      this.o = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "customfieldmode") == 0) {
      this.customFieldMode = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "defaultdomain") == 0) {
      this.t = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "delayafterclose") == 0) {
      this.c = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "enableforeignkeydetection") == 0) {
      this.S = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "firewallpassword") == 0) {
      this.Q = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "firewallport") == 0) {
      this.T = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "firewallserver") == 0) {
      this.n = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "firewalltype") == 0) {
      this.firewallType = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "firewalluser") == 0) {
      this.l = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "includedualtable") == 0) {
      this.k = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "includelineitems") == 0) {
      this.q = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "includelinkedtxns") == 0) {
      this.includeLinkedTxns = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "limitkeysize") == 0) {
      this.limitKeySize = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "location") == 0) {
      this.location = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "logfile") == 0) {
      this.m = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "logmodules") == 0) {
      this.V = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "mapbiginttovarchar") == 0) {
      this.p = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "maptoint") == 0) {
      this.mapToInt = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "maptolongvarchar") == 0) {
      this.w = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "maptowvarchar") == 0) {
      this.mapToWVarchar = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "maximumcolumnsize") == 0) {
      this.U = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "maxlogfilecount") == 0) {
      this.M = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "maxlogfilesize") == 0) {
      this.maxLogFileSize = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "maxrows") == 0) {
      this.K = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "offline") == 0) {
      this.offline = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "other") == 0) {
      this.u = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "pagesize") == 0) {
      this.C = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "password") == 0) {
      this.G = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "proxyauthscheme") == 0) {
      this.P = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "proxyautodetect") == 0) {
      this.b = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "proxyexceptions") == 0) {
      this.proxyExceptions = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "proxypassword") == 0) {
      this.e = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "proxyport") == 0) {
      this.proxyPort = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "proxyserver") == 0) {
      this.zk = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "proxyssltype") == 0) {
      this.z = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "proxyuser") == 0) {
      this.proxyUser = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "pseudocolumns") == 0) {
      this.DD = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "qbxmlversion") == 0) {
      this.Dy = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "readonly") == 0) {
      this.X = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "rtk") == 0) {
      this.DH = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "sslservercert") == 0) {
      this.sslServerCert = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "tables") == 0) {
      this.tables = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "timeout") == 0) {
      this.zl = System.Convert.ToInt32(value);
      return true;
    }
    if (v.Compare(propertyName, "uppercaseidentifiers") == 0) {
      this.W = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "url") == 0) {
      this.url = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "user") == 0) {
      this.Do = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "userdefinedviews") == 0) {
      this.userDefinedViews = System.Convert.ToString(value);
      return true;
    }
    // "userds" is the key for the Use RDS boolean. It is a separate entry from "user", which sets
    // the user name string.
    if (v.Compare(propertyName, "userds") == 0) {
      this.useRds = System.Convert.ToBoolean(value);
      return true;
    }
    if (v.Compare(propertyName, "verbosity") == 0) {
      this.verbosity = System.Convert.ToString(value);
      return true;
    }
    if (v.Compare(propertyName, "views") == 0) {
      this.DQ = System.Convert.ToString(value);
      return true;
    }
    // No key matched, so no field was changed.
    return false;
  }

  /// <summary>
  /// Gets the name of a connection property.
  /// </summary>
  public override string I(string propertyName) {
    // Both the compact and the spaced form of a name map to the spaced display name that B lists.
    // For example, "CacheTolerance" and "Cache Tolerance" both return "Cache Tolerance".
    if (v.Compare(propertyName, "ApplicationName") == 0 || v.Compare(propertyName, "Application Name") == 0) {
      return "Application Name";
    }
    if (v.Compare(propertyName, "AutoCache") == 0 || v.Compare(propertyName, "Auto Cache") == 0) {
      return "Auto Cache";
    }
    if (v.Compare(propertyName, "BatchSize") == 0 || v.Compare(propertyName, "Batch Size") == 0) {
      return "Batch Size";
    }
    if (v.Compare(propertyName, "BrowsableSchemas") == 0 || v.Compare(propertyName, "Browsable Schemas") == 0) {
      return "Browsable Schemas";
    }
    if (v.Compare(propertyName, "CacheConnection") == 0 || v.Compare(propertyName, "Cache Connection") == 0) {
      return "Cache Connection";
    }
    if (v.Compare(propertyName, "CacheDriver") == 0 || v.Compare(propertyName, "Cache Driver") == 0) {
      return "Cache Driver";
    }
    if (v.Compare(propertyName, "CacheLocation") == 0 || v.Compare(propertyName, "Cache Location") == 0) {
      return "Cache Location";
    }
    if (v.Compare(propertyName, "CacheMetadata") == 0 || v.Compare(propertyName, "Cache Metadata") == 0) {
      return "Cache Metadata";
    }
    if (v.Compare(propertyName, "CacheProvider") == 0 || v.Compare(propertyName, "Cache Provider") == 0) {
      return "Cache Provider";
    }
    if (v.Compare(propertyName, "CacheTolerance") == 0 || v.Compare(propertyName, "Cache Tolerance") == 0) {
      return "Cache Tolerance";
    }
    if (v.Compare(propertyName, "CompanyFile") == 0 || v.Compare(propertyName, "Company File") == 0) {
      return "Company File";
    }
    if (v.Compare(propertyName, "ConnectDirectly") == 0 || v.Compare(propertyName, "Connect Directly") == 0) {
      return "Connect Directly";
    }
    if (v.Compare(propertyName, "CustomFieldMode") == 0 || v.Compare(propertyName, "Custom Field Mode") == 0) {
      return "Custom Field Mode";
    }
    if (v.Compare(propertyName, "DefaultDomain") == 0 || v.Compare(propertyName, "Default Domain") == 0) {
      return "Default Domain";
    }
    if (v.Compare(propertyName, "DelayAfterClose") == 0 || v.Compare(propertyName, "Delay After Close") == 0) {
      return "Delay After Close";
    }
    if (v.Compare(propertyName, "EnableForeignKeyDetection") == 0 || v.Compare(propertyName, "Enable Foreign Key Detection") == 0) {
      return "Enable Foreign Key Detection";
    }
    if (v.Compare(propertyName, "FirewallPassword") == 0 || v.Compare(propertyName, "Firewall Password") == 0) {
      return "Firewall Password";
    }
    if (v.Compare(propertyName, "FirewallPort") == 0 || v.Compare(propertyName, "Firewall Port") == 0) {
      return "Firewall Port";
    }
    if (v.Compare(propertyName, "FirewallServer") == 0 || v.Compare(propertyName, "Firewall Server") == 0) {
      return "Firewall Server";
    }
    if (v.Compare(propertyName, "FirewallType") == 0 || v.Compare(propertyName, "Firewall Type") == 0) {
      return "Firewall Type";
    }
    if (v.Compare(propertyName, "FirewallUser") == 0 || v.Compare(propertyName, "Firewall User") == 0) {
      return "Firewall User";
    }
    if (v.Compare(propertyName, "IncludeDualTable") == 0 || v.Compare(propertyName, "Include Dual Table") == 0) {
      return "Include Dual Table";
    }
    if (v.Compare(propertyName, "IncludeLineItems") == 0 || v.Compare(propertyName, "Include Line Items") == 0) {
      return "Include Line Items";
    }
    if (v.Compare(propertyName, "IncludeLinkedTxns") == 0 || v.Compare(propertyName, "Include Linked Txns") == 0) {
      return "Include Linked Txns";
    }
    if (v.Compare(propertyName, "LimitKeySize") == 0 || v.Compare(propertyName, "Limit Key Size") == 0) {
      return "Limit Key Size";
    }
    if (v.Compare(propertyName, "Location") == 0 || v.Compare(propertyName, "Location") == 0) {
      return "Location";
    }
    if (v.Compare(propertyName, "Logfile") == 0 || v.Compare(propertyName, "Logfile") == 0) {
      return "Logfile";
    }
    if (v.Compare(propertyName, "LogModules") == 0 || v.Compare(propertyName, "Log Modules") == 0) {
      return "Log Modules";
    }
    if (v.Compare(propertyName, "MapBigintToVarchar") == 0 || v.Compare(propertyName, "Map Bigint To Varchar") == 0) {
      return "Map Bigint To Varchar";
    }
    if (v.Compare(propertyName, "MapToInt") == 0 || v.Compare(propertyName, "Map To Int") == 0) {
      return "Map To Int";
    }
    if (v.Compare(propertyName, "MapToLongVarchar") == 0 || v.Compare(propertyName, "Map To Long Varchar") == 0) {
      return "Map To Long Varchar";
    }
    if (v.Compare(propertyName, "MapToWVarchar") == 0 || v.Compare(propertyName, "Map To WVarchar") == 0) {
      return "Map To WVarchar";
    }
    if (v.Compare(propertyName, "MaximumColumnSize") == 0 || v.Compare(propertyName, "Maximum Column Size") == 0) {
      return "Maximum Column Size";
    }
    if (v.Compare(propertyName, "MaxLogFileCount") == 0 || v.Compare(propertyName, "Max Log File Count") == 0) {
      return "Max Log File Count";
    }
    if (v.Compare(propertyName, "MaxLogFileSize") == 0 || v.Compare(propertyName, "Max Log File Size") == 0) {
      return "Max Log File Size";
    }
    if (v.Compare(propertyName, "MaxRows") == 0 || v.Compare(propertyName, "Max Rows") == 0) {
      return "Max Rows";
    }
    if (v.Compare(propertyName, "Offline") == 0 || v.Compare(propertyName, "Offline") == 0) {
      return "Offline";
    }
    if (v.Compare(propertyName, "Other") == 0 || v.Compare(propertyName, "Other") == 0) {
      return "Other";
    }
    if (v.Compare(propertyName, "Pagesize") == 0 || v.Compare(propertyName, "Pagesize") == 0) {
      return "Pagesize";
    }
    if (v.Compare(propertyName, "Password") == 0 || v.Compare(propertyName, "Password") == 0) {
      return "Password";
    }
    if (v.Compare(propertyName, "ProxyAuthScheme") == 0 || v.Compare(propertyName, "Proxy Auth Scheme") == 0) {
      return "Proxy Auth Scheme";
    }
    if (v.Compare(propertyName, "ProxyAutoDetect") == 0 || v.Compare(propertyName, "Proxy Auto Detect") == 0) {
      return "Proxy Auto Detect";
    }
    if (v.Compare(propertyName, "ProxyExceptions") == 0 || v.Compare(propertyName, "Proxy Exceptions") == 0) {
      return "Proxy Exceptions";
    }
    if (v.Compare(propertyName, "ProxyPassword") == 0 || v.Compare(propertyName, "Proxy Password") == 0) {
      return "Proxy Password";
    }
    if (v.Compare(propertyName, "ProxyPort") == 0 || v.Compare(propertyName, "Proxy Port") == 0) {
      return "Proxy Port";
    }
    if (v.Compare(propertyName, "ProxyServer") == 0 || v.Compare(propertyName, "Proxy Server") == 0) {
      return "Proxy Server";
    }
    if (v.Compare(propertyName, "ProxySSLType") == 0 || v.Compare(propertyName, "Proxy SSL Type") == 0) {
      return "Proxy SSL Type";
    }
    if (v.Compare(propertyName, "ProxyUser") == 0 || v.Compare(propertyName, "Proxy User") == 0) {
      return "Proxy User";
    }
    if (v.Compare(propertyName, "PseudoColumns") == 0 || v.Compare(propertyName, "Pseudo Columns") == 0) {
      return "Pseudo Columns";
    }
    if (v.Compare(propertyName, "QBXMLVersion") == 0 || v.Compare(propertyName, "QBXML Version") == 0) {
      return "QBXML Version";
    }
    if (v.Compare(propertyName, "Readonly") == 0 || v.Compare(propertyName, "Readonly") == 0) {
      return "Readonly";
    }
    if (v.Compare(propertyName, "RTK") == 0 || v.Compare(propertyName, "RTK") == 0) {
      return "RTK";
    }
    if (v.Compare(propertyName, "SSLServerCert") == 0 || v.Compare(propertyName, "SSL Server Cert") == 0) {
      return "SSL Server Cert";
    }
    if (v.Compare(propertyName, "Tables") == 0 || v.Compare(propertyName, "Tables") == 0) {
      return "Tables";
    }
    if (v.Compare(propertyName, "Timeout") == 0 || v.Compare(propertyName, "Timeout") == 0) {
      return "Timeout";
    }
    if (v.Compare(propertyName, "UpperCaseIdentifiers") == 0 || v.Compare(propertyName, "Upper Case Identifiers") == 0) {
      return "Upper Case Identifiers";
    }
    if (v.Compare(propertyName, "URL") == 0 || v.Compare(propertyName, "URL") == 0) {
      return "URL";
    }
    if (v.Compare(propertyName, "User") == 0 || v.Compare(propertyName, "User") == 0) {
      return "User";
    }
    if (v.Compare(propertyName, "UserDefinedViews") == 0 || v.Compare(propertyName, "User Defined Views") == 0) {
      return "User Defined Views";
    }
    if (v.Compare(propertyName, "UseRDS") == 0 || v.Compare(propertyName, "Use RDS") == 0) {
      return "Use RDS";
    }
    if (v.Compare(propertyName, "Verbosity") == 0 || v.Compare(propertyName, "Verbosity") == 0) {
      return "Verbosity";
    }
    if (v.Compare(propertyName, "Views") == 0 || v.Compare(propertyName, "Views") == 0) {
      return "Views";
    }
    // An unknown name returns an empty string rather than null, so callers test for "" to detect
    // it.
    return "";
  }

  /// <summary>
  /// Gets all values in a collection.
  /// </summary>
  public override void Y(lVj properties) {
    // A key is added only if the collection does not already hold it, so values the caller put
    // there first are kept. Each value is passed as text: booleans become "True" or "False", and
    // integers use the current culture's format.
    if (!properties.ContainsKey(Ro.gj("ApplicationName"))) {
      // ToString is called on every string field. The setter stores Convert.ToString results,
      // which are never null, so it does not throw for values that came in through it.
      properties.y(Ro.gw("ApplicationName"), this.applicationName.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("AutoCache"))) {
      properties.y(Ro.gw("AutoCache"), this.autoCache.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("BatchSize"))) {
      properties.y(Ro.gw("BatchSize"), this.h.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("BrowsableSchemas"))) {
      properties.y(Ro.gw("BrowsableSchemas"), this.D.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CacheConnection"))) {
      properties.y(Ro.gw("CacheConnection"), this.y.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CacheDriver"))) {
      properties.y(Ro.gw("CacheDriver"), this.H.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CacheLocation"))) {
      properties.y(Ro.gw("CacheLocation"), this.A.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CacheMetadata"))) {
      properties.y(Ro.gw("CacheMetadata"), this.cacheMetadata.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CacheProvider"))) {
      properties.y(Ro.gw("CacheProvider"), this.cacheProvider.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CacheTolerance"))) {
      properties.y(Ro.gw("CacheTolerance"), this.x.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CompanyFile"))) {
      properties.y(Ro.gw("CompanyFile"), this.s.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ConnectDirectly"))) {
      properties.y(Ro.gw("ConnectDirectly"), this.o.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("CustomFieldMode"))) {
      properties.y(Ro.gw("CustomFieldMode"), this.customFieldMode.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("DefaultDomain"))) {
      properties.y(Ro.gw("DefaultDomain"), this.t.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("DelayAfterClose"))) {
      properties.y(Ro.gw("DelayAfterClose"), this.c.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("EnableForeignKeyDetection"))) {
      properties.y(Ro.gw("EnableForeignKeyDetection"), this.S.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("FirewallPassword"))) {
      properties.y(Ro.gw("FirewallPassword"), this.Q.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("FirewallPort"))) {
      properties.y(Ro.gw("FirewallPort"), this.T.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("FirewallServer"))) {
      properties.y(Ro.gw("FirewallServer"), this.n.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("FirewallType"))) {
      properties.y(Ro.gw("FirewallType"), this.firewallType.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("FirewallUser"))) {
      properties.y(Ro.gw("FirewallUser"), this.l.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("IncludeDualTable"))) {
      properties.y(Ro.gw("IncludeDualTable"), this.k.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("IncludeLineItems"))) {
      properties.y(Ro.gw("IncludeLineItems"), this.q.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("IncludeLinkedTxns"))) {
      properties.y(Ro.gw("IncludeLinkedTxns"), this.includeLinkedTxns.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("LimitKeySize"))) {
      properties.y(Ro.gw("LimitKeySize"), this.limitKeySize.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Location"))) {
      properties.y(Ro.gw("Location"), this.location.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Logfile"))) {
      properties.y(Ro.gw("Logfile"), this.m.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("LogModules"))) {
      properties.y(Ro.gw("LogModules"), this.V.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MapBigintToVarchar"))) {
      properties.y(Ro.gw("MapBigintToVarchar"), this.p.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MapToInt"))) {
      properties.y(Ro.gw("MapToInt"), this.mapToInt.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MapToLongVarchar"))) {
      properties.y(Ro.gw("MapToLongVarchar"), this.w.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MapToWVarchar"))) {
      properties.y(Ro.gw("MapToWVarchar"), this.mapToWVarchar.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MaximumColumnSize"))) {
      properties.y(Ro.gw("MaximumColumnSize"), this.U.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MaxLogFileCount"))) {
      properties.y(Ro.gw("MaxLogFileCount"), this.M.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MaxLogFileSize"))) {
      properties.y(Ro.gw("MaxLogFileSize"), this.maxLogFileSize.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("MaxRows"))) {
      properties.y(Ro.gw("MaxRows"), this.K.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Offline"))) {
      properties.y(Ro.gw("Offline"), this.offline.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Other"))) {
      properties.y(Ro.gw("Other"), this.u.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Pagesize"))) {
      properties.y(Ro.gw("Pagesize"), this.C.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Password"))) {
      properties.y(Ro.gw("Password"), this.G.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxyAuthScheme"))) {
      properties.y(Ro.gw("ProxyAuthScheme"), this.P.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxyAutoDetect"))) {
      properties.y(Ro.gw("ProxyAutoDetect"), this.b.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxyExceptions"))) {
      properties.y(Ro.gw("ProxyExceptions"), this.proxyExceptions.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxyPassword"))) {
      properties.y(Ro.gw("ProxyPassword"), this.e.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxyPort"))) {
      properties.y(Ro.gw("ProxyPort"), this.proxyPort.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxyServer"))) {
      properties.y(Ro.gw("ProxyServer"), this.zk.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxySSLType"))) {
      properties.y(Ro.gw("ProxySSLType"), this.z.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("ProxyUser"))) {
      properties.y(Ro.gw("ProxyUser"), this.proxyUser.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("PseudoColumns"))) {
      properties.y(Ro.gw("PseudoColumns"), this.DD.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("QBXMLVersion"))) {
      properties.y(Ro.gw("QBXMLVersion"), this.Dy.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Readonly"))) {
      properties.y(Ro.gw("Readonly"), this.X.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("RTK"))) {
      properties.y(Ro.gw("RTK"), this.DH.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("SSLServerCert"))) {
      properties.y(Ro.gw("SSLServerCert"), this.sslServerCert.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Tables"))) {
      properties.y(Ro.gw("Tables"), this.tables.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Timeout"))) {
      properties.y(Ro.gw("Timeout"), this.zl.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("UpperCaseIdentifiers"))) {
      properties.y(Ro.gw("UpperCaseIdentifiers"), this.W.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("URL"))) {
      properties.y(Ro.gw("URL"), this.url.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("User"))) {
      properties.y(Ro.gw("User"), this.Do.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("UserDefinedViews"))) {
      properties.y(Ro.gw("UserDefinedViews"), this.userDefinedViews.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("UseRDS"))) {
      properties.y(Ro.gw("UseRDS"), this.useRds.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Verbosity"))) {
      properties.y(Ro.gw("Verbosity"), this.verbosity.ToString());
    }
    if (!properties.ContainsKey(Ro.gj("Views"))) {
      properties.y(Ro.gw("Views"), this.DQ.ToString());
    }
  }


}

}
