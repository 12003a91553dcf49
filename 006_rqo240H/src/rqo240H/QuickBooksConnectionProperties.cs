/*
 * Stores the settings of a QuickBooks connection as typed fields and exposes them by name through
 * ConnectionPropertiesBase overrides. ResetAll and Reset write the defaults, Set converts an
 * incoming object to each field's type, TryGet returns the stored value boxed, and Names, Exists
 * and GetDisplayName answer questions about names without reading any field. Every lookup compares
 * the caller's text to literals with NameComparer.Compare, and a zero result counts as a match.
 * The accepted spellings differ by method: Reset and Names use spaced display names, TryGet and
 * Set use lowercase keys without spaces, and Exists and GetDisplayName take compact or spaced
 * names. Export copies each field as text into a LookupTable.
 */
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
  public override void ResetAll() {
    // ResetAll assigns all 62 fields unconditionally and in the same order Names lists them. Each
    // default here is repeated literally in the matching branch of Reset, so a value changed in
    // only one place makes a full reset and a single-property reset disagree. After this method
    // runs, none of the string fields assigned here is null. Export calls ToString on every field,
    // which would throw on a null string.
    this.applicationName = "EvdeFen QuickBooks Connector";
    this.autoCache = false;
    this.batchSize = 0;
    this.browsableSchemas = "";
    this.cacheConnection = "";
    this.cacheDriver = "";
    // The path is stored exactly as written, with the %APPDATA% token left unexpanded; nothing in
    // this class expands it. The doubled backslashes are C# escapes that yield single backslashes
    // in the stored text. The same literal reappears in Reset. The location default further down
    // uses this path with a further Schema segment appended.
    this.cacheLocation = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider";
    this.cacheMetadata = false;
    this.cacheProvider = "";
    // Numeric defaults such as this one are plain ints. Set replaces them through Convert.ToInt32,
    // so passing the string 900 stores 900. Passing text such as 15m throws FormatException before
    // the assignment, which leaves 600 in place.
    this.cacheTolerance = 600;
    this.companyFile = "";
    this.connectDirectly = false;
    this.customFieldMode = "XML";
    this.defaultDomain = "";
    this.delayAfterClose = "";
    this.enableForeignKeyDetection = false;
    this.firewallPassword = "";
    this.firewallPort = 0;
    this.firewallServer = "";
    // Firewall and proxy mode settings are free text here. The defaults NONE, BASIC and AUTO are
    // only literals, and Set accepts any other string for them without checking it against a list
    // of allowed values.
    this.firewallType = "NONE";
    this.firewallUser = "";
    this.includeDualTable = false;
    this.includeLineItems = false;
    this.includeLinkedTxns = false;
    // Ints such as limitKeySize and maximumColumnSize carry no range checks anywhere in this
    // class. Whatever Set converts, including zero or a negative number, is stored and later
    // exported as given.
    this.limitKeySize = 255;
    this.location = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider\\Schema";
    this.logfile = "";
    this.logModules = "";
    this.mapBigintToVarchar = false;
    this.mapToInt = false;
    // Unlike the ints around it, this default is the string -1. Set therefore stores whatever text
    // Convert.ToString produces, without checking that it is numeric, and TryGet returns a string
    // rather than a boxed int. Passing the int 4000 stores the text 4000.
    this.mapToLongVarchar = "-1";
    this.mapToWVarchar = true;
    this.maximumColumnSize = 16000;
    // maxLogFileCount is an int defaulting to -1, while the next field, maxLogFileSize, holds text
    // such as 100MB. This class stores that size exactly as given and does no parsing or unit
    // checking on it.
    this.maxLogFileCount = -1;
    this.maxLogFileSize = "100MB";
    this.maxRows = -1;
    this.offline = false;
    this.other = "";
    this.pagesize = 500;
    this.password = "";
    this.proxyAuthScheme = "BASIC";
    // Only two booleans start as true: this one and mapToWVarchar. The matching Reset branches
    // also restore true, so copying the false pattern used by the other booleans into either place
    // would change the defaults.
    this.proxyAutoDetect = true;
    this.proxyExceptions = "";
    this.proxyPassword = "";
    // proxyPort defaults to the int 80. firewallPort defaults to 0. Both go through the same
    // unchecked Convert.ToInt32 path in Set.
    this.proxyPort = 80;
    this.proxyServer = "";
    this.proxySslType = "AUTO";
    this.proxyUser = "";
    this.pseudoColumns = "";
    // The QBXML version is stored as free text with the literal default QBDEFAULT. Set takes any
    // string for it.
    this.qbxmlVersion = "QBDEFAULT";
    this.readOnly = false;
    // The value exposed under the property name RTK is held in the field DH. DH is assigned or
    // read in ResetAll, Reset, TryGet, Set and Export, and the RTK spelling appears in every
    // lookup method. Renaming either the field or the property name means updating all of those
    // places together.
    this.DH = "";
    this.sslServerCert = "";
    this.tables = "";
    // timeout defaults to the int 300. It is exported with int.ToString and read back through
    // Convert.ToInt32, so the text 300 round-trips.
    this.timeout = 300;
    this.upperCaseIdentifiers = false;
    this.url = "";
    this.user = "";
    this.userDefinedViews = "";
    this.useRds = false;
    // Verbosity is kept as the string 1 rather than an int. Set therefore accepts any text for it,
    // and Export writes it through unchanged.
    this.verbosity = "1";
    this.views = "";
  }

  /// <summary>
  /// Clears a property value.
  /// </summary>
  public override bool Reset(string propertyName) {
    // Reset tests the argument against each spaced display name in Names order. On the first hit
    // it restores that single field to the same default ResetAll uses and returns true. Only the
    // spaced spelling is listed, so whether a compact name such as AutoCache also matches depends
    // entirely on NameComparer. A name that matches nothing changes no field.
    if (NameComparer.Compare(propertyName, "Application Name") == 0) {
      this.applicationName = "EvdeFen QuickBooks Connector";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Auto Cache") == 0) {
      this.autoCache = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Batch Size") == 0) {
      this.batchSize = 0;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Browsable Schemas") == 0) {
      this.browsableSchemas = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Cache Connection") == 0) {
      this.cacheConnection = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Cache Driver") == 0) {
      this.cacheDriver = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Cache Location") == 0) {
      // This literal must stay identical to the one in ResetAll; otherwise resetting just Cache
      // Location would give a different path than a full reset.
      this.cacheLocation = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Cache Metadata") == 0) {
      this.cacheMetadata = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Cache Provider") == 0) {
      this.cacheProvider = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Cache Tolerance") == 0) {
      // The default 600 here has to match ResetAll; the two methods share no constant, so each
      // literal is edited separately.
      this.cacheTolerance = 600;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Company File") == 0) {
      this.companyFile = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Connect Directly") == 0) {
      this.connectDirectly = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Custom Field Mode") == 0) {
      this.customFieldMode = "XML";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Default Domain") == 0) {
      this.defaultDomain = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Delay After Close") == 0) {
      this.delayAfterClose = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Enable Foreign Key Detection") == 0) {
      this.enableForeignKeyDetection = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Firewall Password") == 0) {
      this.firewallPassword = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Firewall Port") == 0) {
      this.firewallPort = 0;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Firewall Server") == 0) {
      this.firewallServer = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Firewall Type") == 0) {
      // Firewall Type resets to the text NONE rather than to an empty string, unlike most other
      // string properties in this method.
      this.firewallType = "NONE";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Firewall User") == 0) {
      this.firewallUser = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Include Dual Table") == 0) {
      this.includeDualTable = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Include Line Items") == 0) {
      this.includeLineItems = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Include Linked Txns") == 0) {
      this.includeLinkedTxns = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Limit Key Size") == 0) {
      this.limitKeySize = 255;
      return true;
    }
    // Location is a single word, so its display name and compact name are the same text. The
    // lowercase key location used by TryGet and Set differs from it only in letter case.
    if (NameComparer.Compare(propertyName, "Location") == 0) {
      this.location = "%APPDATA%\\EvdeFen\\QuickBooks Data Provider\\Schema";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Logfile") == 0) {
      this.logfile = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Log Modules") == 0) {
      this.logModules = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Map Bigint To Varchar") == 0) {
      this.mapBigintToVarchar = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Map To Int") == 0) {
      this.mapToInt = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Map To Long Varchar") == 0) {
      this.mapToLongVarchar = "-1";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Map To WVarchar") == 0) {
      // This branch and Proxy Auto Detect are the only ones that reset a boolean to true rather
      // than false.
      this.mapToWVarchar = true;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Maximum Column Size") == 0) {
      this.maximumColumnSize = 16000;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Max Log File Count") == 0) {
      this.maxLogFileCount = -1;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Max Log File Size") == 0) {
      this.maxLogFileSize = "100MB";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Max Rows") == 0) {
      this.maxRows = -1;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Offline") == 0) {
      this.offline = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Other") == 0) {
      this.other = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Pagesize") == 0) {
      // Pagesize resets to 500, the same value ResetAll assigns. Its display name is the single
      // word Pagesize rather than two words.
      this.pagesize = 500;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Password") == 0) {
      this.password = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy Auth Scheme") == 0) {
      this.proxyAuthScheme = "BASIC";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy Auto Detect") == 0) {
      this.proxyAutoDetect = true;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy Exceptions") == 0) {
      this.proxyExceptions = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy Password") == 0) {
      this.proxyPassword = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy Port") == 0) {
      // Proxy Port resets to 80 while Firewall Port resets to 0, so port defaults differ between
      // the two groups.
      this.proxyPort = 80;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy Server") == 0) {
      this.proxyServer = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy SSL Type") == 0) {
      this.proxySslType = "AUTO";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Proxy User") == 0) {
      this.proxyUser = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Pseudo Columns") == 0) {
      this.pseudoColumns = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "QBXML Version") == 0) {
      this.qbxmlVersion = "QBDEFAULT";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Readonly") == 0) {
      this.readOnly = false;
      return true;
    }
    // RTK resets DH to empty text, the same value ResetAll gives it.
    if (NameComparer.Compare(propertyName, "RTK") == 0) {
      this.DH = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "SSL Server Cert") == 0) {
      this.sslServerCert = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Tables") == 0) {
      this.tables = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Timeout") == 0) {
      this.timeout = 300;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Upper Case Identifiers") == 0) {
      this.upperCaseIdentifiers = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "URL") == 0) {
      this.url = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "User") == 0) {
      this.user = "";
      return true;
    }
    if (NameComparer.Compare(propertyName, "User Defined Views") == 0) {
      this.userDefinedViews = "";
      return true;
    }
    // The display name is Use RDS. TryGet and Set look this property up under the key userds, and
    // Export writes it under UseRDS.
    if (NameComparer.Compare(propertyName, "Use RDS") == 0) {
      this.useRds = false;
      return true;
    }
    if (NameComparer.Compare(propertyName, "Verbosity") == 0) {
      this.verbosity = "1";
      return true;
    }
    if (NameComparer.Compare(propertyName, "Views") == 0) {
      this.views = "";
      return true;
    }
    // No field changes on this path. An unrecognised name is reported by the false result rather
    // than by an exception.
    return false;
  }

  /// <summary>
  /// Gets the names of all QuickBooks Connector Connection Properties Properties.
  /// </summary>
  public override List<string> Names() {
    // Names builds a fresh list on every call, so a caller may sort or modify the result without
    // affecting later calls. The entries are the spaced display names, which are the same strings
    // Reset tests and GetDisplayName returns.
    System.Collections.Generic.List<string> strList = new System.Collections.Generic.List<string>();

    // The order of these additions matches the order of tests in every other method here. Keeping
    // new names in the same position keeps the methods easy to compare line by line.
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
    // RTK is listed under this name even though its value lives in the field DH.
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
    // Views is the last of the 62 entries; an added property needs a line here as well as branches
    // in every other method.
    strList.Add("Views");

    return strList;
  }

  /// <summary>
  /// Checks for the existence of a connection property.
  /// </summary>
  public override bool Exists(string propertyName) {
    // Exists accepts two spellings of each property, compact name first and spaced display name
    // second, and returns true on the first match. It reads no field, so it only says whether a
    // name is recognised, not whether it has a value. The compact names here match the Export
    // keys, such as BatchSize, but differ from TryGet's and Set's lowercase keys, such as
    // batchsize. Whether one string passes both depends on NameComparer.
    if (NameComparer.Compare(propertyName, "ApplicationName") == 0 || NameComparer.Compare(propertyName, "Application Name") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "AutoCache") == 0 || NameComparer.Compare(propertyName, "Auto Cache") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "BatchSize") == 0 || NameComparer.Compare(propertyName, "Batch Size") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "BrowsableSchemas") == 0 || NameComparer.Compare(propertyName, "Browsable Schemas") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CacheConnection") == 0 || NameComparer.Compare(propertyName, "Cache Connection") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CacheDriver") == 0 || NameComparer.Compare(propertyName, "Cache Driver") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CacheLocation") == 0 || NameComparer.Compare(propertyName, "Cache Location") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CacheMetadata") == 0 || NameComparer.Compare(propertyName, "Cache Metadata") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CacheProvider") == 0 || NameComparer.Compare(propertyName, "Cache Provider") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CacheTolerance") == 0 || NameComparer.Compare(propertyName, "Cache Tolerance") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CompanyFile") == 0 || NameComparer.Compare(propertyName, "Company File") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ConnectDirectly") == 0 || NameComparer.Compare(propertyName, "Connect Directly") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "CustomFieldMode") == 0 || NameComparer.Compare(propertyName, "Custom Field Mode") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "DefaultDomain") == 0 || NameComparer.Compare(propertyName, "Default Domain") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "DelayAfterClose") == 0 || NameComparer.Compare(propertyName, "Delay After Close") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "EnableForeignKeyDetection") == 0 || NameComparer.Compare(propertyName, "Enable Foreign Key Detection") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "FirewallPassword") == 0 || NameComparer.Compare(propertyName, "Firewall Password") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "FirewallPort") == 0 || NameComparer.Compare(propertyName, "Firewall Port") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "FirewallServer") == 0 || NameComparer.Compare(propertyName, "Firewall Server") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "FirewallType") == 0 || NameComparer.Compare(propertyName, "Firewall Type") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "FirewallUser") == 0 || NameComparer.Compare(propertyName, "Firewall User") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "IncludeDualTable") == 0 || NameComparer.Compare(propertyName, "Include Dual Table") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "IncludeLineItems") == 0 || NameComparer.Compare(propertyName, "Include Line Items") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "IncludeLinkedTxns") == 0 || NameComparer.Compare(propertyName, "Include Linked Txns") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "LimitKeySize") == 0 || NameComparer.Compare(propertyName, "Limit Key Size") == 0) {
      return true;
    }
    // For single-word names such as Location, both sides of the OR are the same literal, so the
    // second comparison gives the same result as the first.
    if (NameComparer.Compare(propertyName, "Location") == 0 || NameComparer.Compare(propertyName, "Location") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Logfile") == 0 || NameComparer.Compare(propertyName, "Logfile") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "LogModules") == 0 || NameComparer.Compare(propertyName, "Log Modules") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MapBigintToVarchar") == 0 || NameComparer.Compare(propertyName, "Map Bigint To Varchar") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MapToInt") == 0 || NameComparer.Compare(propertyName, "Map To Int") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MapToLongVarchar") == 0 || NameComparer.Compare(propertyName, "Map To Long Varchar") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MapToWVarchar") == 0 || NameComparer.Compare(propertyName, "Map To WVarchar") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MaximumColumnSize") == 0 || NameComparer.Compare(propertyName, "Maximum Column Size") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MaxLogFileCount") == 0 || NameComparer.Compare(propertyName, "Max Log File Count") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MaxLogFileSize") == 0 || NameComparer.Compare(propertyName, "Max Log File Size") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "MaxRows") == 0 || NameComparer.Compare(propertyName, "Max Rows") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Offline") == 0 || NameComparer.Compare(propertyName, "Offline") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Other") == 0 || NameComparer.Compare(propertyName, "Other") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Pagesize") == 0 || NameComparer.Compare(propertyName, "Pagesize") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Password") == 0 || NameComparer.Compare(propertyName, "Password") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ProxyAuthScheme") == 0 || NameComparer.Compare(propertyName, "Proxy Auth Scheme") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ProxyAutoDetect") == 0 || NameComparer.Compare(propertyName, "Proxy Auto Detect") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ProxyExceptions") == 0 || NameComparer.Compare(propertyName, "Proxy Exceptions") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ProxyPassword") == 0 || NameComparer.Compare(propertyName, "Proxy Password") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ProxyPort") == 0 || NameComparer.Compare(propertyName, "Proxy Port") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ProxyServer") == 0 || NameComparer.Compare(propertyName, "Proxy Server") == 0) {
      return true;
    }
    // The compact form capitalises SSL in ProxySSLType, matching the Export key. The field itself
    // is proxySslType and the TryGet key is proxyssltype.
    if (NameComparer.Compare(propertyName, "ProxySSLType") == 0 || NameComparer.Compare(propertyName, "Proxy SSL Type") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "ProxyUser") == 0 || NameComparer.Compare(propertyName, "Proxy User") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "PseudoColumns") == 0 || NameComparer.Compare(propertyName, "Pseudo Columns") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "QBXMLVersion") == 0 || NameComparer.Compare(propertyName, "QBXML Version") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Readonly") == 0 || NameComparer.Compare(propertyName, "Readonly") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "RTK") == 0 || NameComparer.Compare(propertyName, "RTK") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "SSLServerCert") == 0 || NameComparer.Compare(propertyName, "SSL Server Cert") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Tables") == 0 || NameComparer.Compare(propertyName, "Tables") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Timeout") == 0 || NameComparer.Compare(propertyName, "Timeout") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "UpperCaseIdentifiers") == 0 || NameComparer.Compare(propertyName, "Upper Case Identifiers") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "URL") == 0 || NameComparer.Compare(propertyName, "URL") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "User") == 0 || NameComparer.Compare(propertyName, "User") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "UserDefinedViews") == 0 || NameComparer.Compare(propertyName, "User Defined Views") == 0) {
      return true;
    }
    // UseRDS and Use RDS are accepted here, while TryGet and Set use userds for the same property.
    if (NameComparer.Compare(propertyName, "UseRDS") == 0 || NameComparer.Compare(propertyName, "Use RDS") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Verbosity") == 0 || NameComparer.Compare(propertyName, "Verbosity") == 0) {
      return true;
    }
    if (NameComparer.Compare(propertyName, "Views") == 0 || NameComparer.Compare(propertyName, "Views") == 0) {
      return true;
    }
    // False is returned for any name not listed above. No null check precedes the comparisons, so
    // a null propertyName is handled however NameComparer.Compare treats null.
    return false;
  }

  /// <summary>
  /// Gets the value of a connection property.
  /// </summary>
  public override bool TryGet(string propertyName, out object value) {
    // An out parameter must be assigned on every path, including the final false return. Setting
    // it to null first means a failed lookup always yields null alongside false.
    value = null;

    // TryGet matches only lowercase, space-free keys. A spaced display name such as Application
    // Name therefore finds nothing here unless NameComparer ignores spaces. The stored value is
    // returned directly, with no conversion.
    if (NameComparer.Compare(propertyName, "applicationname") == 0) {
      value = this.applicationName;
      return true;
    }
    if (NameComparer.Compare(propertyName, "autocache") == 0) {
      // Boolean and int fields are boxed into the object out parameter, so at run time the caller
      // receives a bool or an int and must cast or convert it. String fields come back as strings.
      value = this.autoCache;
      return true;
    }
    if (NameComparer.Compare(propertyName, "batchsize") == 0) {
      value = this.batchSize;
      return true;
    }
    if (NameComparer.Compare(propertyName, "browsableschemas") == 0) {
      value = this.browsableSchemas;
      return true;
    }
    if (NameComparer.Compare(propertyName, "cacheconnection") == 0) {
      value = this.cacheConnection;
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachedriver") == 0) {
      value = this.cacheDriver;
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachelocation") == 0) {
      value = this.cacheLocation;
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachemetadata") == 0) {
      value = this.cacheMetadata;
      return true;
    }
    if (NameComparer.Compare(propertyName, "cacheprovider") == 0) {
      value = this.cacheProvider;
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachetolerance") == 0) {
      // cacheTolerance comes back as a boxed int, for example 600 after a reset, and not as text.
      value = this.cacheTolerance;
      return true;
    }
    if (NameComparer.Compare(propertyName, "companyfile") == 0) {
      value = this.companyFile;
      return true;
    }
    if (NameComparer.Compare(propertyName, "connectdirectly") == 0) {
      value = this.connectDirectly;
      return true;
    }
    if (NameComparer.Compare(propertyName, "customfieldmode") == 0) {
      value = this.customFieldMode;
      return true;
    }
    if (NameComparer.Compare(propertyName, "defaultdomain") == 0) {
      value = this.defaultDomain;
      return true;
    }
    if (NameComparer.Compare(propertyName, "delayafterclose") == 0) {
      value = this.delayAfterClose;
      return true;
    }
    if (NameComparer.Compare(propertyName, "enableforeignkeydetection") == 0) {
      value = this.enableForeignKeyDetection;
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewallpassword") == 0) {
      value = this.firewallPassword;
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewallport") == 0) {
      value = this.firewallPort;
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewallserver") == 0) {
      value = this.firewallServer;
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewalltype") == 0) {
      value = this.firewallType;
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewalluser") == 0) {
      value = this.firewallUser;
      return true;
    }
    if (NameComparer.Compare(propertyName, "includedualtable") == 0) {
      value = this.includeDualTable;
      return true;
    }
    if (NameComparer.Compare(propertyName, "includelineitems") == 0) {
      value = this.includeLineItems;
      return true;
    }
    if (NameComparer.Compare(propertyName, "includelinkedtxns") == 0) {
      value = this.includeLinkedTxns;
      return true;
    }
    if (NameComparer.Compare(propertyName, "limitkeysize") == 0) {
      value = this.limitKeySize;
      return true;
    }
    if (NameComparer.Compare(propertyName, "location") == 0) {
      value = this.location;
      return true;
    }
    if (NameComparer.Compare(propertyName, "logfile") == 0) {
      value = this.logfile;
      return true;
    }
    if (NameComparer.Compare(propertyName, "logmodules") == 0) {
      value = this.logModules;
      return true;
    }
    if (NameComparer.Compare(propertyName, "mapbiginttovarchar") == 0) {
      value = this.mapBigintToVarchar;
      return true;
    }
    if (NameComparer.Compare(propertyName, "maptoint") == 0) {
      value = this.mapToInt;
      return true;
    }
    if (NameComparer.Compare(propertyName, "maptolongvarchar") == 0) {
      // Although named like the other map settings, this one returns a string, because its field
      // is a string.
      value = this.mapToLongVarchar;
      return true;
    }
    if (NameComparer.Compare(propertyName, "maptowvarchar") == 0) {
      value = this.mapToWVarchar;
      return true;
    }
    if (NameComparer.Compare(propertyName, "maximumcolumnsize") == 0) {
      value = this.maximumColumnSize;
      return true;
    }
    if (NameComparer.Compare(propertyName, "maxlogfilecount") == 0) {
      value = this.maxLogFileCount;
      return true;
    }
    if (NameComparer.Compare(propertyName, "maxlogfilesize") == 0) {
      value = this.maxLogFileSize;
      return true;
    }
    if (NameComparer.Compare(propertyName, "maxrows") == 0) {
      value = this.maxRows;
      return true;
    }
    if (NameComparer.Compare(propertyName, "offline") == 0) {
      value = this.offline;
      return true;
    }
    if (NameComparer.Compare(propertyName, "other") == 0) {
      value = this.other;
      return true;
    }
    if (NameComparer.Compare(propertyName, "pagesize") == 0) {
      // pagesize is returned as a boxed int; it is 500 unless Set has stored another value.
      value = this.pagesize;
      return true;
    }
    if (NameComparer.Compare(propertyName, "password") == 0) {
      value = this.password;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyauthscheme") == 0) {
      value = this.proxyAuthScheme;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyautodetect") == 0) {
      value = this.proxyAutoDetect;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyexceptions") == 0) {
      value = this.proxyExceptions;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxypassword") == 0) {
      value = this.proxyPassword;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyport") == 0) {
      value = this.proxyPort;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyserver") == 0) {
      value = this.proxyServer;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyssltype") == 0) {
      value = this.proxySslType;
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyuser") == 0) {
      value = this.proxyUser;
      return true;
    }
    if (NameComparer.Compare(propertyName, "pseudocolumns") == 0) {
      value = this.pseudoColumns;
      return true;
    }
    if (NameComparer.Compare(propertyName, "qbxmlversion") == 0) {
      value = this.qbxmlVersion;
      return true;
    }
    if (NameComparer.Compare(propertyName, "readonly") == 0) {
      value = this.readOnly;
      return true;
    }
    // The key rtk returns the field DH.
    if (NameComparer.Compare(propertyName, "rtk") == 0) {
      value = this.DH;
      return true;
    }
    if (NameComparer.Compare(propertyName, "sslservercert") == 0) {
      value = this.sslServerCert;
      return true;
    }
    if (NameComparer.Compare(propertyName, "tables") == 0) {
      value = this.tables;
      return true;
    }
    if (NameComparer.Compare(propertyName, "timeout") == 0) {
      value = this.timeout;
      return true;
    }
    if (NameComparer.Compare(propertyName, "uppercaseidentifiers") == 0) {
      value = this.upperCaseIdentifiers;
      return true;
    }
    if (NameComparer.Compare(propertyName, "url") == 0) {
      value = this.url;
      return true;
    }
    if (NameComparer.Compare(propertyName, "user") == 0) {
      value = this.user;
      return true;
    }
    if (NameComparer.Compare(propertyName, "userdefinedviews") == 0) {
      value = this.userDefinedViews;
      return true;
    }
    // The key is userds, which is Use RDS with the space removed and lowercased. Whether the
    // Exists spelling UseRDS also reaches useRds here depends on NameComparer.
    if (NameComparer.Compare(propertyName, "userds") == 0) {
      value = this.useRds;
      return true;
    }
    if (NameComparer.Compare(propertyName, "verbosity") == 0) {
      value = this.verbosity;
      return true;
    }
    if (NameComparer.Compare(propertyName, "views") == 0) {
      value = this.views;
      return true;
    }
    // An unknown name leaves value as the null assigned at the start and returns false.
    return false;
  }

  /// <summary>
  /// Sets the value of a connection property.
  /// </summary>
  public override bool Set(string propertyName, object value) {
    // Set finds the field by the same lowercase keys as TryGet, converts value with System.Convert
    // into that field's type, stores it and returns true. A failed conversion throws inside the
    // Convert call before the assignment, so the field keeps its earlier value and the exception
    // reaches the caller. An unknown name returns false without looking at value or touching any
    // field.
    if (NameComparer.Compare(propertyName, "applicationname") == 0) {
      // Convert.ToString returns an empty string for a null object, so passing null stores empty
      // text rather than null. A bool true is stored as True and the int 5 as 5.
      this.applicationName = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "autocache") == 0) {
      // Convert.ToBoolean accepts a bool, a number (zero gives false, anything else true) or the
      // strings True and False in any letter case, with surrounding spaces allowed. A string such
      // as yes or 1 throws FormatException, and null gives false.
      this.autoCache = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "batchsize") == 0) {
      // Convert.ToInt32 parses strings such as 250 and rounds a double that falls halfway to the
      // nearest even number, so 2.5 becomes 2 and 3.5 becomes 4. Null gives 0, text such as abc
      // throws FormatException, and 3000000000 throws OverflowException.
      this.batchSize = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "browsableschemas") == 0) {
      this.browsableSchemas = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "cacheconnection") == 0) {
      this.cacheConnection = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachedriver") == 0) {
      this.cacheDriver = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachelocation") == 0) {
      this.cacheLocation = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachemetadata") == 0) {
      this.cacheMetadata = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "cacheprovider") == 0) {
      this.cacheProvider = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "cachetolerance") == 0) {
      // No range check follows the conversion, so 0 or -5 is stored exactly as given.
      this.cacheTolerance = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "companyfile") == 0) {
      this.companyFile = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "connectdirectly") == 0) {
      this.connectDirectly = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "customfieldmode") == 0) {
      this.customFieldMode = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "defaultdomain") == 0) {
      this.defaultDomain = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "delayafterclose") == 0) {
      this.delayAfterClose = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "enableforeignkeydetection") == 0) {
      this.enableForeignKeyDetection = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewallpassword") == 0) {
      this.firewallPassword = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewallport") == 0) {
      // Any int is stored here, including 0, negative numbers or very large values. This class
      // validates none of them.
      this.firewallPort = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewallserver") == 0) {
      this.firewallServer = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewalltype") == 0) {
      this.firewallType = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "firewalluser") == 0) {
      this.firewallUser = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "includedualtable") == 0) {
      this.includeDualTable = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "includelineitems") == 0) {
      this.includeLineItems = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "includelinkedtxns") == 0) {
      this.includeLinkedTxns = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "limitkeysize") == 0) {
      this.limitKeySize = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "location") == 0) {
      this.location = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "logfile") == 0) {
      this.logfile = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "logmodules") == 0) {
      this.logModules = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "mapbiginttovarchar") == 0) {
      this.mapBigintToVarchar = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "maptoint") == 0) {
      this.mapToInt = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "maptolongvarchar") == 0) {
      // Convert.ToString is used here even though the default -1 looks numeric, so the int 8000 is
      // stored as the text 8000.
      this.mapToLongVarchar = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "maptowvarchar") == 0) {
      this.mapToWVarchar = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "maximumcolumnsize") == 0) {
      this.maximumColumnSize = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "maxlogfilecount") == 0) {
      this.maxLogFileCount = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "maxlogfilesize") == 0) {
      this.maxLogFileSize = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "maxrows") == 0) {
      this.maxRows = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "offline") == 0) {
      this.offline = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "other") == 0) {
      this.other = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "pagesize") == 0) {
      // Zero or negative page sizes pass through unchanged, since only the conversion can reject a
      // value.
      this.pagesize = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "password") == 0) {
      this.password = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyauthscheme") == 0) {
      this.proxyAuthScheme = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyautodetect") == 0) {
      this.proxyAutoDetect = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyexceptions") == 0) {
      this.proxyExceptions = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxypassword") == 0) {
      this.proxyPassword = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyport") == 0) {
      // proxyPort uses the same Convert.ToInt32 path, so the string 8080 stores 8080, while 8080a
      // throws and keeps the previous port.
      this.proxyPort = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyserver") == 0) {
      this.proxyServer = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyssltype") == 0) {
      this.proxySslType = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "proxyuser") == 0) {
      this.proxyUser = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "pseudocolumns") == 0) {
      this.pseudoColumns = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "qbxmlversion") == 0) {
      this.qbxmlVersion = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "readonly") == 0) {
      this.readOnly = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "rtk") == 0) {
      // Text given for rtk is stored in DH.
      this.DH = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "sslservercert") == 0) {
      this.sslServerCert = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "tables") == 0) {
      this.tables = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "timeout") == 0) {
      // A double timeout such as 30.5 is rounded by Convert.ToInt32 to 30 before it is stored.
      this.timeout = System.Convert.ToInt32(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "uppercaseidentifiers") == 0) {
      this.upperCaseIdentifiers = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "url") == 0) {
      this.url = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "user") == 0) {
      this.user = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "userdefinedviews") == 0) {
      this.userDefinedViews = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "userds") == 0) {
      // The key userds sets useRds. The Exists spelling UseRDS reaches this branch only if
      // NameComparer ignores letter case.
      this.useRds = System.Convert.ToBoolean(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "verbosity") == 0) {
      // Verbosity accepts any value that Convert.ToString can turn into text, so the int 3 is
      // stored as the string 3.
      this.verbosity = System.Convert.ToString(value);
      return true;
    }
    if (NameComparer.Compare(propertyName, "views") == 0) {
      this.views = System.Convert.ToString(value);
      return true;
    }
    // An unknown name leaves every field unchanged, and value is never converted on this path, so
    // a bad value passed with an unknown name raises no conversion error.
    return false;
  }

  /// <summary>
  /// Gets the name of a connection property.
  /// </summary>
  public override string GetDisplayName(string propertyName) {
    // GetDisplayName maps either spelling of a property to its spaced display name, which is the
    // same text Names lists and Reset accepts. For example, BatchSize and Batch Size both return
    // Batch Size. It reads no field.
    if (NameComparer.Compare(propertyName, "ApplicationName") == 0 || NameComparer.Compare(propertyName, "Application Name") == 0) {
      return "Application Name";
    }
    if (NameComparer.Compare(propertyName, "AutoCache") == 0 || NameComparer.Compare(propertyName, "Auto Cache") == 0) {
      return "Auto Cache";
    }
    if (NameComparer.Compare(propertyName, "BatchSize") == 0 || NameComparer.Compare(propertyName, "Batch Size") == 0) {
      return "Batch Size";
    }
    if (NameComparer.Compare(propertyName, "BrowsableSchemas") == 0 || NameComparer.Compare(propertyName, "Browsable Schemas") == 0) {
      return "Browsable Schemas";
    }
    if (NameComparer.Compare(propertyName, "CacheConnection") == 0 || NameComparer.Compare(propertyName, "Cache Connection") == 0) {
      return "Cache Connection";
    }
    if (NameComparer.Compare(propertyName, "CacheDriver") == 0 || NameComparer.Compare(propertyName, "Cache Driver") == 0) {
      return "Cache Driver";
    }
    if (NameComparer.Compare(propertyName, "CacheLocation") == 0 || NameComparer.Compare(propertyName, "Cache Location") == 0) {
      return "Cache Location";
    }
    if (NameComparer.Compare(propertyName, "CacheMetadata") == 0 || NameComparer.Compare(propertyName, "Cache Metadata") == 0) {
      return "Cache Metadata";
    }
    if (NameComparer.Compare(propertyName, "CacheProvider") == 0 || NameComparer.Compare(propertyName, "Cache Provider") == 0) {
      return "Cache Provider";
    }
    if (NameComparer.Compare(propertyName, "CacheTolerance") == 0 || NameComparer.Compare(propertyName, "Cache Tolerance") == 0) {
      return "Cache Tolerance";
    }
    if (NameComparer.Compare(propertyName, "CompanyFile") == 0 || NameComparer.Compare(propertyName, "Company File") == 0) {
      return "Company File";
    }
    if (NameComparer.Compare(propertyName, "ConnectDirectly") == 0 || NameComparer.Compare(propertyName, "Connect Directly") == 0) {
      return "Connect Directly";
    }
    if (NameComparer.Compare(propertyName, "CustomFieldMode") == 0 || NameComparer.Compare(propertyName, "Custom Field Mode") == 0) {
      return "Custom Field Mode";
    }
    if (NameComparer.Compare(propertyName, "DefaultDomain") == 0 || NameComparer.Compare(propertyName, "Default Domain") == 0) {
      return "Default Domain";
    }
    if (NameComparer.Compare(propertyName, "DelayAfterClose") == 0 || NameComparer.Compare(propertyName, "Delay After Close") == 0) {
      return "Delay After Close";
    }
    if (NameComparer.Compare(propertyName, "EnableForeignKeyDetection") == 0 || NameComparer.Compare(propertyName, "Enable Foreign Key Detection") == 0) {
      return "Enable Foreign Key Detection";
    }
    if (NameComparer.Compare(propertyName, "FirewallPassword") == 0 || NameComparer.Compare(propertyName, "Firewall Password") == 0) {
      return "Firewall Password";
    }
    if (NameComparer.Compare(propertyName, "FirewallPort") == 0 || NameComparer.Compare(propertyName, "Firewall Port") == 0) {
      return "Firewall Port";
    }
    if (NameComparer.Compare(propertyName, "FirewallServer") == 0 || NameComparer.Compare(propertyName, "Firewall Server") == 0) {
      return "Firewall Server";
    }
    if (NameComparer.Compare(propertyName, "FirewallType") == 0 || NameComparer.Compare(propertyName, "Firewall Type") == 0) {
      return "Firewall Type";
    }
    if (NameComparer.Compare(propertyName, "FirewallUser") == 0 || NameComparer.Compare(propertyName, "Firewall User") == 0) {
      return "Firewall User";
    }
    if (NameComparer.Compare(propertyName, "IncludeDualTable") == 0 || NameComparer.Compare(propertyName, "Include Dual Table") == 0) {
      return "Include Dual Table";
    }
    if (NameComparer.Compare(propertyName, "IncludeLineItems") == 0 || NameComparer.Compare(propertyName, "Include Line Items") == 0) {
      return "Include Line Items";
    }
    if (NameComparer.Compare(propertyName, "IncludeLinkedTxns") == 0 || NameComparer.Compare(propertyName, "Include Linked Txns") == 0) {
      return "Include Linked Txns";
    }
    if (NameComparer.Compare(propertyName, "LimitKeySize") == 0 || NameComparer.Compare(propertyName, "Limit Key Size") == 0) {
      return "Limit Key Size";
    }
    // For single-word names the compact and display forms coincide, so the returned text equals
    // the name that was looked up.
    if (NameComparer.Compare(propertyName, "Location") == 0 || NameComparer.Compare(propertyName, "Location") == 0) {
      return "Location";
    }
    if (NameComparer.Compare(propertyName, "Logfile") == 0 || NameComparer.Compare(propertyName, "Logfile") == 0) {
      return "Logfile";
    }
    if (NameComparer.Compare(propertyName, "LogModules") == 0 || NameComparer.Compare(propertyName, "Log Modules") == 0) {
      return "Log Modules";
    }
    if (NameComparer.Compare(propertyName, "MapBigintToVarchar") == 0 || NameComparer.Compare(propertyName, "Map Bigint To Varchar") == 0) {
      return "Map Bigint To Varchar";
    }
    if (NameComparer.Compare(propertyName, "MapToInt") == 0 || NameComparer.Compare(propertyName, "Map To Int") == 0) {
      return "Map To Int";
    }
    if (NameComparer.Compare(propertyName, "MapToLongVarchar") == 0 || NameComparer.Compare(propertyName, "Map To Long Varchar") == 0) {
      return "Map To Long Varchar";
    }
    if (NameComparer.Compare(propertyName, "MapToWVarchar") == 0 || NameComparer.Compare(propertyName, "Map To WVarchar") == 0) {
      return "Map To WVarchar";
    }
    if (NameComparer.Compare(propertyName, "MaximumColumnSize") == 0 || NameComparer.Compare(propertyName, "Maximum Column Size") == 0) {
      return "Maximum Column Size";
    }
    if (NameComparer.Compare(propertyName, "MaxLogFileCount") == 0 || NameComparer.Compare(propertyName, "Max Log File Count") == 0) {
      return "Max Log File Count";
    }
    if (NameComparer.Compare(propertyName, "MaxLogFileSize") == 0 || NameComparer.Compare(propertyName, "Max Log File Size") == 0) {
      return "Max Log File Size";
    }
    if (NameComparer.Compare(propertyName, "MaxRows") == 0 || NameComparer.Compare(propertyName, "Max Rows") == 0) {
      return "Max Rows";
    }
    if (NameComparer.Compare(propertyName, "Offline") == 0 || NameComparer.Compare(propertyName, "Offline") == 0) {
      return "Offline";
    }
    if (NameComparer.Compare(propertyName, "Other") == 0 || NameComparer.Compare(propertyName, "Other") == 0) {
      return "Other";
    }
    if (NameComparer.Compare(propertyName, "Pagesize") == 0 || NameComparer.Compare(propertyName, "Pagesize") == 0) {
      return "Pagesize";
    }
    if (NameComparer.Compare(propertyName, "Password") == 0 || NameComparer.Compare(propertyName, "Password") == 0) {
      return "Password";
    }
    if (NameComparer.Compare(propertyName, "ProxyAuthScheme") == 0 || NameComparer.Compare(propertyName, "Proxy Auth Scheme") == 0) {
      return "Proxy Auth Scheme";
    }
    if (NameComparer.Compare(propertyName, "ProxyAutoDetect") == 0 || NameComparer.Compare(propertyName, "Proxy Auto Detect") == 0) {
      return "Proxy Auto Detect";
    }
    if (NameComparer.Compare(propertyName, "ProxyExceptions") == 0 || NameComparer.Compare(propertyName, "Proxy Exceptions") == 0) {
      return "Proxy Exceptions";
    }
    if (NameComparer.Compare(propertyName, "ProxyPassword") == 0 || NameComparer.Compare(propertyName, "Proxy Password") == 0) {
      return "Proxy Password";
    }
    if (NameComparer.Compare(propertyName, "ProxyPort") == 0 || NameComparer.Compare(propertyName, "Proxy Port") == 0) {
      return "Proxy Port";
    }
    if (NameComparer.Compare(propertyName, "ProxyServer") == 0 || NameComparer.Compare(propertyName, "Proxy Server") == 0) {
      return "Proxy Server";
    }
    if (NameComparer.Compare(propertyName, "ProxySSLType") == 0 || NameComparer.Compare(propertyName, "Proxy SSL Type") == 0) {
      return "Proxy SSL Type";
    }
    if (NameComparer.Compare(propertyName, "ProxyUser") == 0 || NameComparer.Compare(propertyName, "Proxy User") == 0) {
      return "Proxy User";
    }
    if (NameComparer.Compare(propertyName, "PseudoColumns") == 0 || NameComparer.Compare(propertyName, "Pseudo Columns") == 0) {
      return "Pseudo Columns";
    }
    if (NameComparer.Compare(propertyName, "QBXMLVersion") == 0 || NameComparer.Compare(propertyName, "QBXML Version") == 0) {
      return "QBXML Version";
    }
    // Readonly is returned as one word, matching Names, even though the backing field is readOnly.
    if (NameComparer.Compare(propertyName, "Readonly") == 0 || NameComparer.Compare(propertyName, "Readonly") == 0) {
      return "Readonly";
    }
    if (NameComparer.Compare(propertyName, "RTK") == 0 || NameComparer.Compare(propertyName, "RTK") == 0) {
      return "RTK";
    }
    if (NameComparer.Compare(propertyName, "SSLServerCert") == 0 || NameComparer.Compare(propertyName, "SSL Server Cert") == 0) {
      return "SSL Server Cert";
    }
    if (NameComparer.Compare(propertyName, "Tables") == 0 || NameComparer.Compare(propertyName, "Tables") == 0) {
      return "Tables";
    }
    if (NameComparer.Compare(propertyName, "Timeout") == 0 || NameComparer.Compare(propertyName, "Timeout") == 0) {
      return "Timeout";
    }
    if (NameComparer.Compare(propertyName, "UpperCaseIdentifiers") == 0 || NameComparer.Compare(propertyName, "Upper Case Identifiers") == 0) {
      return "Upper Case Identifiers";
    }
    // URL is kept in capitals, matching the Names entry and the Export key.
    if (NameComparer.Compare(propertyName, "URL") == 0 || NameComparer.Compare(propertyName, "URL") == 0) {
      return "URL";
    }
    if (NameComparer.Compare(propertyName, "User") == 0 || NameComparer.Compare(propertyName, "User") == 0) {
      return "User";
    }
    if (NameComparer.Compare(propertyName, "UserDefinedViews") == 0 || NameComparer.Compare(propertyName, "User Defined Views") == 0) {
      return "User Defined Views";
    }
    if (NameComparer.Compare(propertyName, "UseRDS") == 0 || NameComparer.Compare(propertyName, "Use RDS") == 0) {
      return "Use RDS";
    }
    if (NameComparer.Compare(propertyName, "Verbosity") == 0 || NameComparer.Compare(propertyName, "Verbosity") == 0) {
      return "Verbosity";
    }
    if (NameComparer.Compare(propertyName, "Views") == 0 || NameComparer.Compare(propertyName, "Views") == 0) {
      return "Views";
    }
    // An unknown name yields an empty string, not null, so callers must test for empty text to
    // detect a miss.
    return "";
  }

  /// <summary>
  /// Gets all values in a collection.
  /// </summary>
  public override void Export(LookupTable properties) {
    // Export writes each property into properties as text, in Names order. It skips any property
    // for which properties.ContainsKey returns true for the key from TextHelper.gj, so entries
    // already in the table win over the fields here. New entries are stored with properties.Put
    // under the key from TextHelper.gw. Both helpers receive the compact spelling, not the display
    // name.
    if (!properties.ContainsKey(TextHelper.gj("ApplicationName"))) {
      // ToString on a string field returns the same string. It would throw on null, which
      // ResetAll's literals and Convert.ToString of a null value do not produce.
      properties.Put(TextHelper.gw("ApplicationName"), this.applicationName.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("AutoCache"))) {
      // bool.ToString gives True or False with a capital letter, which Convert.ToBoolean in Set
      // reads back, so an exported value can be passed to Set unchanged.
      properties.Put(TextHelper.gw("AutoCache"), this.autoCache.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("BatchSize"))) {
      // Ints are written with their ToString, so the default batch size appears as 0 and the
      // default maxRows as -1.
      properties.Put(TextHelper.gw("BatchSize"), this.batchSize.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("BrowsableSchemas"))) {
      properties.Put(TextHelper.gw("BrowsableSchemas"), this.browsableSchemas.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CacheConnection"))) {
      properties.Put(TextHelper.gw("CacheConnection"), this.cacheConnection.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CacheDriver"))) {
      properties.Put(TextHelper.gw("CacheDriver"), this.cacheDriver.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CacheLocation"))) {
      properties.Put(TextHelper.gw("CacheLocation"), this.cacheLocation.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CacheMetadata"))) {
      properties.Put(TextHelper.gw("CacheMetadata"), this.cacheMetadata.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CacheProvider"))) {
      properties.Put(TextHelper.gw("CacheProvider"), this.cacheProvider.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CacheTolerance"))) {
      // The tolerance is exported as text such as 600, and Set parses it back into the int through
      // Convert.ToInt32.
      properties.Put(TextHelper.gw("CacheTolerance"), this.cacheTolerance.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CompanyFile"))) {
      properties.Put(TextHelper.gw("CompanyFile"), this.companyFile.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ConnectDirectly"))) {
      properties.Put(TextHelper.gw("ConnectDirectly"), this.connectDirectly.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("CustomFieldMode"))) {
      properties.Put(TextHelper.gw("CustomFieldMode"), this.customFieldMode.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("DefaultDomain"))) {
      properties.Put(TextHelper.gw("DefaultDomain"), this.defaultDomain.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("DelayAfterClose"))) {
      properties.Put(TextHelper.gw("DelayAfterClose"), this.delayAfterClose.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("EnableForeignKeyDetection"))) {
      properties.Put(TextHelper.gw("EnableForeignKeyDetection"), this.enableForeignKeyDetection.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("FirewallPassword"))) {
      properties.Put(TextHelper.gw("FirewallPassword"), this.firewallPassword.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("FirewallPort"))) {
      properties.Put(TextHelper.gw("FirewallPort"), this.firewallPort.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("FirewallServer"))) {
      properties.Put(TextHelper.gw("FirewallServer"), this.firewallServer.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("FirewallType"))) {
      properties.Put(TextHelper.gw("FirewallType"), this.firewallType.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("FirewallUser"))) {
      properties.Put(TextHelper.gw("FirewallUser"), this.firewallUser.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("IncludeDualTable"))) {
      properties.Put(TextHelper.gw("IncludeDualTable"), this.includeDualTable.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("IncludeLineItems"))) {
      properties.Put(TextHelper.gw("IncludeLineItems"), this.includeLineItems.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("IncludeLinkedTxns"))) {
      properties.Put(TextHelper.gw("IncludeLinkedTxns"), this.includeLinkedTxns.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("LimitKeySize"))) {
      properties.Put(TextHelper.gw("LimitKeySize"), this.limitKeySize.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Location"))) {
      properties.Put(TextHelper.gw("Location"), this.location.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Logfile"))) {
      properties.Put(TextHelper.gw("Logfile"), this.logfile.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("LogModules"))) {
      properties.Put(TextHelper.gw("LogModules"), this.logModules.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MapBigintToVarchar"))) {
      properties.Put(TextHelper.gw("MapBigintToVarchar"), this.mapBigintToVarchar.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MapToInt"))) {
      properties.Put(TextHelper.gw("MapToInt"), this.mapToInt.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MapToLongVarchar"))) {
      // mapToLongVarchar is already text, so its default is exported as -1 just like the int
      // fields around it. A reader of the table cannot tell the two kinds apart.
      properties.Put(TextHelper.gw("MapToLongVarchar"), this.mapToLongVarchar.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MapToWVarchar"))) {
      properties.Put(TextHelper.gw("MapToWVarchar"), this.mapToWVarchar.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MaximumColumnSize"))) {
      properties.Put(TextHelper.gw("MaximumColumnSize"), this.maximumColumnSize.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MaxLogFileCount"))) {
      properties.Put(TextHelper.gw("MaxLogFileCount"), this.maxLogFileCount.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MaxLogFileSize"))) {
      properties.Put(TextHelper.gw("MaxLogFileSize"), this.maxLogFileSize.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("MaxRows"))) {
      properties.Put(TextHelper.gw("MaxRows"), this.maxRows.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Offline"))) {
      // A false offline flag is exported as the text False; the entry is written even when the
      // value equals its default.
      properties.Put(TextHelper.gw("Offline"), this.offline.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Other"))) {
      properties.Put(TextHelper.gw("Other"), this.other.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Pagesize"))) {
      properties.Put(TextHelper.gw("Pagesize"), this.pagesize.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Password"))) {
      // The password string is written into the table as stored, like every other field; an empty
      // password produces an entry with empty text.
      properties.Put(TextHelper.gw("Password"), this.password.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxyAuthScheme"))) {
      properties.Put(TextHelper.gw("ProxyAuthScheme"), this.proxyAuthScheme.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxyAutoDetect"))) {
      properties.Put(TextHelper.gw("ProxyAutoDetect"), this.proxyAutoDetect.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxyExceptions"))) {
      properties.Put(TextHelper.gw("ProxyExceptions"), this.proxyExceptions.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxyPassword"))) {
      properties.Put(TextHelper.gw("ProxyPassword"), this.proxyPassword.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxyPort"))) {
      properties.Put(TextHelper.gw("ProxyPort"), this.proxyPort.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxyServer"))) {
      properties.Put(TextHelper.gw("ProxyServer"), this.proxyServer.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxySSLType"))) {
      properties.Put(TextHelper.gw("ProxySSLType"), this.proxySslType.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("ProxyUser"))) {
      properties.Put(TextHelper.gw("ProxyUser"), this.proxyUser.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("PseudoColumns"))) {
      properties.Put(TextHelper.gw("PseudoColumns"), this.pseudoColumns.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("QBXMLVersion"))) {
      properties.Put(TextHelper.gw("QBXMLVersion"), this.qbxmlVersion.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Readonly"))) {
      properties.Put(TextHelper.gw("Readonly"), this.readOnly.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("RTK"))) {
      // The RTK entry takes its value from DH.
      properties.Put(TextHelper.gw("RTK"), this.DH.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("SSLServerCert"))) {
      properties.Put(TextHelper.gw("SSLServerCert"), this.sslServerCert.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Tables"))) {
      properties.Put(TextHelper.gw("Tables"), this.tables.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Timeout"))) {
      // The timeout int is exported as text, for example 300 after a reset.
      properties.Put(TextHelper.gw("Timeout"), this.timeout.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("UpperCaseIdentifiers"))) {
      properties.Put(TextHelper.gw("UpperCaseIdentifiers"), this.upperCaseIdentifiers.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("URL"))) {
      properties.Put(TextHelper.gw("URL"), this.url.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("User"))) {
      properties.Put(TextHelper.gw("User"), this.user.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("UserDefinedViews"))) {
      properties.Put(TextHelper.gw("UserDefinedViews"), this.userDefinedViews.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("UseRDS"))) {
      // UseRDS is the key spelling here, the same as the compact name accepted by Exists.
      properties.Put(TextHelper.gw("UseRDS"), this.useRds.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Verbosity"))) {
      properties.Put(TextHelper.gw("Verbosity"), this.verbosity.ToString());
    }
    if (!properties.ContainsKey(TextHelper.gj("Views"))) {
      // Views is the last property exported. A property added elsewhere but not here would be
      // missing from the table without any error.
      properties.Put(TextHelper.gw("Views"), this.views.ToString());
    }
  }


}

}
