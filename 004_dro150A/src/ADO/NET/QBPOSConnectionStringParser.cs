using System; 
using System.Linq; 
using System.Diagnostics; 
using System.IO; 

namespace ADO.NET 
{ 
internal class QBPOSConnectionStringParser
{
  public static void ApplyConnectionAttributes(ScriptContext context, ScriptItem output)
  {
    LanguageService service = (LanguageService)context.GetService("language.service");
    ScriptItem connection = service.GetItem("_connection");
    string pageSize;
    string conn;
    string option;
    string proxySsl;
    int verbosity;
    bool skip = StringUtil.IsNullOrEmpty(connection.GetAttr("ConnectionObject"));
    if (!skip)
    {
      output.SetAttr("connectionobject", connection.GetAttr("ConnectionObject"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("ObjectName"));
    if (!skip)
    {
      output.SetAttr("objectname", connection.GetAttr("ObjectName"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("ObjectType"));
    if (!skip)
    {
      output.SetAttr("objecttype", connection.GetAttr("ObjectType"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("RefId"));
    if (!skip)
    {
      output.SetAttr("refid", connection.GetAttr("RefId"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("RepeatElement"));
    if (!skip)
    {
      output.SetAttr("repeatelement", connection.GetAttr("RepeatElement"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("SubRepeatElement"));
    if (!skip)
    {
      output.SetAttr("subrepeatelement", connection.GetAttr("SubRepeatElement"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("QBPOSXMLVersion"));
    if (!skip)
    {
      output.SetAttr("qbposxmlversion", connection.GetAttr("QBPOSXMLVersion"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("QBPOSVersion"));
    if (!skip)
    {
      output.SetAttr("qbposversion", connection.GetAttr("QBPOSVersion"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("QBPOSPractice"));
    if (!skip)
    {
      output.SetAttr("qbpospractice", connection.GetAttr("QBPOSPractice"));
    }
    // With no PageSize supplied the output always gets "500".
    pageSize = "500";
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("PageSize"));
    if (!skip)
    {
      // The presence check uses "PageSize" but the value is read as "pagesize", so both spellings
      // must resolve to the same attribute for a supplied page size to be used.
      pageSize = connection.GetAttr("pagesize");
    }
    output.SetAttr("pagesize", pageSize);
    // This throws only when both url and companyfile are non-empty; either one alone, or neither,
    // passes.
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("url")) || StringUtil.IsNullOrEmpty(connection.GetAttr("companyfile"));
    if (!skip)
    {
      throw new ConnectorException("You may specify only a URL or a company file. If you are using the RemoteConnector, the Company File parameter will be ignored. Set the company file in the Remote Connector.");
    }
    conn = "";
    // Auto-start applies only when no URL is given and autostartremoteconnector is "true" in any
    // case; otherwise the URL, user, password, application name and company file are copied as
    // given.
    skip = !StringUtil.IsNullOrEmpty(connection.GetAttr("url")) || StringUtil.IsNullOrEmpty(connection.GetAttr("autostartremoteconnector")) || !connection.GetAttr("autostartremoteconnector").ToLower().Equals("true");
    if (!skip)
    {
      conn = conn + BuildRemoteConnectorConnection(connection);
    }
    else
    {
      skip = StringUtil.IsNullOrEmpty(connection.GetAttr("url"));
      if (!skip)
      {
        // Values are wrapped in double quotes unescaped, so a value that holds a double quote
        // changes how the string is split.
        conn = conn + "URL=\"" + connection.GetAttr("url") + "\" ";
      }
      skip = StringUtil.IsNullOrEmpty(connection.GetAttr("user"));
      if (!skip)
      {
        conn = conn + "User=\"" + connection.GetAttr("user") + "\" ";
      }
      skip = StringUtil.IsNullOrEmpty(connection.GetAttr("password"));
      if (!skip)
      {
        conn = conn + "Password=\"" + connection.GetAttr("password") + "\" ";
      }
      skip = StringUtil.IsNullOrEmpty(connection.GetAttr("applicationname"));
      if (!skip)
      {
        conn = conn + "ApplicationName=\"" + connection.GetAttr("applicationname") + "\" ";
      }
      skip = StringUtil.IsNullOrEmpty(connection.GetAttr("companyfile"));
      if (!skip)
      {
        conn = conn + "CompanyFile=\"" + connection.GetAttr("companyfile") + "\" ";
      }
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("timeout"));
    if (!skip)
    {
      conn = conn + "Timeout=\"" + connection.GetAttr("timeout") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("delayafterclose"));
    if (!skip)
    {
      conn = conn + "DelayAfterClose=\"" + connection.GetAttr("delayafterclose") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("firewallhost"));
    if (!skip)
    {
      conn = conn + "FirewallHost=\"" + connection.GetAttr("firewallhost") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("firewallpassword"));
    if (!skip)
    {
      conn = conn + "FirewallPassword=\"" + connection.GetAttr("firewallpassword") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("firewallport"));
    if (!skip)
    {
      conn = conn + "FirewallPort=\"" + connection.GetAttr("firewallport") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("firewalltype"));
    if (!skip)
    {
      // Firewall types map TUNNEL to 1, SOCKS4 to 2 and SOCKS5 to 3; any other value adds nothing
      // to the connection string.
      option = connection.GetAttr("firewalltype").ToUpper();
      skip = !option.Equals("TUNNEL");
      if (!skip)
      {
        conn = conn + "FirewallType=\"1\" ";
      }
      else
      {
        skip = !option.Equals("SOCKS4");
        if (!skip)
        {
          conn = conn + "FirewallType=\"2\" ";
        }
        else
        {
          skip = !option.Equals("SOCKS5");
          if (!skip)
          {
            conn = conn + "FirewallType=\"3\" ";
          }
        }
      }
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("firewalluser"));
    if (!skip)
    {
      conn = conn + "FirewallUser=\"" + connection.GetAttr("firewalluser") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("proxyauthorization"));
    if (!skip)
    {
      // Proxy authorization maps BASIC to 0, DIGEST to 1, NONE to 3 and NTLM to 4; unknown values
      // are dropped without error.
      option = connection.GetAttr("proxyauthorization").ToUpper();
      skip = !option.Equals("BASIC");
      if (!skip)
      {
        conn = conn + "ProxyAuthorization=\"0\" ";
      }
      else
      {
        skip = !option.Equals("DIGEST");
        if (!skip)
        {
          conn = conn + "ProxyAuthorization=\"1\" ";
        }
        else
        {
          skip = !option.Equals("NONE");
          if (!skip)
          {
            conn = conn + "ProxyAuthorization=\"3\" ";
          }
          else
          {
            skip = !option.Equals("NTLM");
            if (!skip)
            {
              conn = conn + "ProxyAuthorization=\"4\" ";
            }
          }
        }
      }
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("proxypassword"));
    if (!skip)
    {
      conn = conn + "ProxyPassword=\"" + connection.GetAttr("proxypassword") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("proxyport"));
    if (!skip)
    {
      conn = conn + "ProxyPort=\"" + connection.GetAttr("proxyport") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("proxyssl"));
    if (!skip)
    {
      // ProxySSL maps AUTO to 0, ALWAYS to 1, NEVER to 2 and TUNNEL to 3; unknown values are
      // dropped.
      proxySsl = connection.GetAttr("proxyssl").ToUpper();
      skip = !proxySsl.Equals("AUTO");
      if (!skip)
      {
        conn = conn + "ProxySSL=\"0\" ";
      }
      else
      {
        skip = !proxySsl.Equals("ALWAYS");
        if (!skip)
        {
          conn = conn + "ProxySSL=\"1\" ";
        }
        else
        {
          skip = !proxySsl.Equals("NEVER");
          if (!skip)
          {
            conn = conn + "ProxySSL=\"2\" ";
          }
          else
          {
            skip = !proxySsl.Equals("TUNNEL");
            if (!skip)
            {
              conn = conn + "ProxySSL=\"3\" ";
            }
          }
        }
      }
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("proxyserver"));
    if (!skip)
    {
      conn = conn + "ProxyServer=\"" + connection.GetAttr("proxyserver") + "\" ";
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("proxyuser"));
    if (!skip)
    {
      conn = conn + "ProxyUser=\"" + connection.GetAttr("proxyuser") + "\" ";
    }
    output.SetAttr("conn", conn);
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("sslacceptservercert"));
    if (!skip)
    {
      output.SetAttr("SSLServerCert", connection.GetAttr("sslacceptservercert"));
    }
    // Verbosity defaults to 1, and a log file is passed on only when verbosity is above 1; with
    // "3" and a logfile both are set, with "1" the logfile is ignored.
    verbosity = 1;
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("verbosity"));
    if (!skip)
    {
      verbosity = StringUtil.ToInt(connection.GetAttr("verbosity"));
    }
    output.SetAttr("Verbosity", "" + verbosity);
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("logfile")) || !(verbosity > 1);
    if (!skip)
    {
      output.SetAttr("Logfile", connection.GetAttr("logfile"));
    }
    skip = StringUtil.IsNullOrEmpty(connection.GetAttr("Timeout"));
    if (!skip)
    {
      output.SetAttr("timeout", connection.GetAttr("Timeout"));
    }
  }
  public static string GetConnectionObject(ScriptContext context)
  {
    LanguageService service = (LanguageService)context.GetService("language.service");
    ScriptItem connection = service.GetItem("_connection");
    string connectionObject = connection.GetAttr("connectionobject");
    return connectionObject;
  }
  private static string BuildRemoteConnectorConnection(ScriptItem attributes)
  {
    string conn = "";
    string location = attributes.GetAttr("remoteconnectorlocation");
    location = LocateRemoteConnector(location);
    string result;
    // The remote-connector path is taken only when the located executable exists; otherwise this
    // returns an empty string and the connection carries no URL, user or password at all.
    bool skip = location != null && new FileEntry(location).Exists();
    if (!skip)
    {
      result = conn;
    }
    else
    {
      // The settings file sits beside the executable with the same base name, such as
      // remoteconnectorservice.ini.
      string iniPath = location.Replace(".exe", ".ini");
      IniFile ini;
      ini = null;
      skip = iniPath == null || iniPath.Length <= 0 || !new FileEntry(iniPath).Exists();
      if (!skip)
      {
        ini = new IniFile(iniPath);
      }
      else
      {
        ini = new IniFile();
      }
      string port = attributes.GetAttr("port");
      string user = attributes.GetAttr("user");
      string password = attributes.GetAttr("password");
      string companyFile = attributes.GetAttr("companyfile");
      string appName = attributes.GetAttr("applicationname");
      IniSection options = null;
      IniSection userSection = null;
      // One pass finds the "options" section and the user section: with no user given the first
      // non-options section is taken; with a user given the section whose name matches it ignoring
      // case is taken.
      for (int index = 0; index < ini.Sections.Count(); index++)
      {
        IniSection section = ini.Sections.Get(index);
        skip = !section.Name.ToLower().Equals("options");
        if (!skip)
        {
          options = section;
        }
        else
        {
          skip = user != null && user.Length != 0 || userSection != null;
          if (!skip)
          {
            userSection = section;
          }
          else
          {
            skip = user == null || !section.Name.ToLower().Equals(user.ToLower());
            if (!skip)
            {
              userSection = section;
            }
          }
        }
      }
      bool changed = false;
      // A missing options section is created and marks the file changed; the given port is applied
      // only to an existing section, and a new section falls back to port 2080.
      skip = !(options == null);
      if (!skip)
      {
        changed = true;
        options = new IniSection();
        options.Name = "options";
        ini.Sections.Add(options);
      }
      else
      {
        skip = port == null || port.Equals(options.Values.Get("port"));
        if (!skip)
        {
          changed = true;
          options.Values.Put("port", port);
        }
      }
      // An empty port is filled with 2080 without marking the file changed, so that alone does not
      // rewrite the file.
      skip = !StringUtil.IsNullOrEmpty((string)options.Values.Get("port"));
      if (!skip)
      {
        options.Values.Put("port", "2080");
      }
      // When no user section matches, one is created from the given values, with a default user
      // name, a random 20-hex-digit password from 10 random bytes, and a default application name.
      skip = !(userSection == null);
      if (!skip)
      {
        changed = true;
        skip = user != null && user.Length != 0;
        if (!skip)
        {
          user = "melmetro";
        }
        skip = password != null && password.Length != 0;
        if (!skip)
        {
          password = TextUtil.ToHex(RandomUtil.NextBytes(10));
        }
        skip = appName != null && appName.Length != 0;
        if (!skip)
        {
          appName = "MelmeTro QuickBooks Connector";
        }
        userSection = new IniSection();
        userSection.Name = user;
        userSection.Values.Put("password", password);
        userSection.Values.Put("appname", appName);
        skip = companyFile == null || !(companyFile.Length > 0);
        if (!skip)
        {
          userSection.Values.Put("companyfile", companyFile);
        }
        ini.Sections.Add(userSection);
      }
      else
      {
        // For an existing user, only non-blank values that differ from the stored ones overwrite
        // it and mark the file changed.
        skip = TextUtil.IsBlank(password) || password.Equals(userSection.Values.Get("password"));
        if (!skip)
        {
          changed = true;
          userSection.Values.Put("password", password);
        }
        skip = TextUtil.IsBlank(appName) || appName.Equals(userSection.Values.Get("appname"));
        if (!skip)
        {
          changed = true;
          userSection.Values.Put("appname", appName);
        }
        string currentCompanyFile = (string)userSection.Values.Get("companyfile");
        // The company file is written when it is non-blank and differs, or when it is given as
        // blank while one is stored, which clears the stored value; a null company file never
        // changes it.
        skip = (!TextUtil.IsBlank(companyFile) || TextUtil.IsBlank(currentCompanyFile)) && (companyFile == null || companyFile.Equals(currentCompanyFile));
        if (!skip)
        {
          changed = true;
          userSection.Values.Put("companyfile", companyFile);
        }
      }
      skip = !changed;
      if (!skip)
      {
        FileOutput output;
        output = null;
        try
        {
          try
          {
            output = new FileOutput(iniPath);
            // The options section is always written first, then every other section in order;
            // entry comments are not written back, so a rewrite drops them.
            WriteSection(output, options);
            for (int index = 0; index < ini.Sections.Count(); index++)
            {
              IniSection section = ini.Sections.Get(index);
              skip = section.Name.ToLower().Equals("options");
              if (!skip)
              {
                WriteSection(output, section);
              }
            }
          }
          catch (System.Exception ex)
          {
            throw new ConnectorException(ex);
          }
        }
        finally
        {
          skip = output == null;
          if (!skip)
          {
            try
            {
              output.Close();
            }
            catch (System.IO.IOException ex)
            {
              throw new ConnectorException(ex);
            }
          }
        }
        // A changed settings file needs a restart so the service reads it; otherwise a plain start
        // is enough.
        RunRemoteConnector(location, "-restart");
      }
      else
      {
        RunRemoteConnector(location, "-start");
      }
      // The connection points at the local service on the configured port, with single-quoted
      // values taken from the user section.
      conn += "URL='http://localhost:" + options.Values.Get("port") + "' ";
      conn += "User='" + userSection.Name + "' ";
      conn += "Password='" + userSection.Values.Get("password") + "' ";
      conn += "ApplicationName='" + userSection.Values.Get("appname") + "' ";
      skip = userSection.Values.Get("companyfile") == null || !(((string)userSection.Values.Get("companyfile")).Length > 0);
      if (!skip)
      {
        conn += "CompanyFile='" + userSection.Values.Get("companyfile") + "' ";
      }
      result = conn;
    }
    return result;
  }
  private static void RunRemoteConnector(string path, string arguments)
  {
    // The service runs hidden with its own directory as working directory so it can find its
    // settings file.
    System.Diagnostics.Process process = new System.Diagnostics.Process();
    process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
    System.IO.FileInfo file = new System.IO.FileInfo(path);
    process.StartInfo.WorkingDirectory = file.Directory.FullName;
    string error;
    bool skip = arguments == null || arguments.Equals("");
    if (!skip)
    {
      process.StartInfo.Arguments = arguments;
    }
    process.StartInfo.CreateNoWindow = true;
    process.StartInfo.FileName = path;
    process.StartInfo.UseShellExecute = false;
    process.StartInfo.RedirectStandardError = true;
    process.Start();
    // Standard error is read to the end before waiting, so a full error pipe cannot block the
    // child; the 2 second wait happens only after stderr closes.
    error = process.StandardError.ReadToEnd();
    process.WaitForExit(2000);
    // Any non-zero exit code throws, using the service's error text when there is some.
    skip = process.ExitCode == 0;
    if (!skip)
    {
      throw new ConnectorComponentException("RemoteConnector", error.Length > 0 ? error : "Unable to start remote connector.");
    }
  }
  private static void WriteSection(FileOutput output, IniSection section)
  {
    try
    {
      // Each section starts with a blank line, and lines end in CRLF to match how the reader
      // splits the file.
      output.Write(ByteConverter.ToBytes("\r\n[" + section.Name + "]\r\n"));
      KeyEnumerator keys = section.Values.Keys();
      while (keys.HasMoreElements())
      {
        string key = (string)keys.NextElement();
        output.Write(ByteConverter.ToBytes(key + "=" + section.Values.Get(key) + "\r\n"));
      }
    }
    catch (System.Exception ex)
    {
      throw new ConnectorException(ex);
    }
  }
  /// <summary>
  /// The directory itself is searched first, then its QuickBooksRemoteConnector subfolder.
  /// </summary>
  private static string FindRemoteConnector(string fileName, string directory)
  {
    string found = FindFileInDirectory(fileName, directory);
    string result;
    bool skip = found == null || !(found.Length > 0);
    if (!skip)
    {
      result = found;
    }
    else
    {
      found = FindFileInDirectory(fileName, directory + "\\QuickBooksRemoteConnector");
      skip = found == null || !(found.Length > 0);
      if (!skip)
      {
        result = found;
      }
      else
      {
        result = null;
      }
    }
    return result;
  }
  private static string FindFileInDirectory(string fileName, string directory)
  {
    System.IO.DirectoryInfo info;
    System.IO.FileInfo[] files;
    bool skip = directory == null || !(directory.Length > 0);
    if (!skip)
    {
      info = new System.IO.DirectoryInfo(directory);
      skip = !info.Exists;
      if (!skip)
      {
        files = info.GetFiles();
        for (int index = 0; index < files.Length; index++)
        {
          // The match is a case-insensitive suffix test on the full path, so any file whose name
          // ends in the searched name counts.
          skip = !files[index].FullName.Trim().ToLower().EndsWith(fileName);
          if (!skip)
          {
            return files[index].FullName;
          }
        }
      }
    }
    return null;
  }
  /// <summary>
  /// The search order is the given path as a file, then the given directory, then the current
  /// directory, then the assembly's directory; null means nothing was found.
  /// </summary>
  private static string LocateRemoteConnector(string location)
  {
    string fileName = "remoteconnectorservice.exe";
    location = location == null ? "" : location;
    FileEntry entry = new FileEntry(location);
    string found;
    string result;
    bool skip = !entry.Exists() || !entry.IsFile();
    if (!skip)
    {
      result = location;
    }
    else
    {
      found = FindRemoteConnector(fileName, location);
      skip = found == null || !(found.Length > 0);
      if (!skip)
      {
        result = found;
      }
      else
      {
        found = FindRemoteConnector(fileName, System.IO.Directory.GetCurrentDirectory());
        skip = found == null || !(found.Length > 0);
        if (!skip)
        {
          result = found;
        }
        else
        {
          // CodeBase is a URI, so LocalPath turns it into a file path before taking its directory.
          string assemblyDirectory = System.IO.Path.GetDirectoryName((new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase)).LocalPath);
          found = FindRemoteConnector(fileName, assemblyDirectory);
          skip = found == null || !(found.Length > 0);
          if (!skip)
          {
            result = found;
          }
          else
          {
            result = null;
          }
        }
      }
    }
    return result;
  }
}
internal sealed class IniFile
{
  private string path = "";
  public ObjectList<IniSection> Sections = new ObjectList<IniSection>();
  public IniFile()
  {
  }
  public IniFile(string path)
  {
    this.path = path;
    ByteBuffer buffer = new ByteBuffer();
    FileInput input = null;
    byte[] chunk;
    int count;
    string text;
    string[] lines;
    string sectionName;
    int commentIndex;
    int equalsIndex;
    string line;
    string key;
    string value;
    IniSection section;
    IniEntry entry;
    bool skip;
    try
    {
      try
      {
        input = new FileInput(path);
      }
      catch (System.IO.IOException ex)
      {
        throw new ConnectorException(ex);
      }
      chunk = new byte[4096];
      count = 0;
      try
      {
        while ((count = input.Read(chunk, 0, chunk.Length)) > 0)
        {
          buffer.Write(chunk, 0, count);
        }
      }
      catch (System.IO.IOException ex)
      {
        throw new ConnectorException(ex);
      }
    }
    finally
    {
      skip = input == null;
      if (!skip)
      {
        try
        {
          input.Close();
        }
        catch (System.IO.IOException ex)
        {
          throw new ConnectorException(ex);
        }
      }
    }
    text = buffer.ToText();
    // The file is split only on CRLF, so a file with bare LF line endings reads as one line.
    lines = StringHelper.Split(text, "\r\n");
    sectionName = "";
    equalsIndex = -1;
    value = "";
    // Entries before the first header go into a section that is never added to Sections, so they
    // are discarded.
    section = new IniSection();
    for (int index = 0; index < lines.Length; index++)
    {
      line = lines[index];
      skip = !line.Trim().StartsWith("[") || !line.Trim().EndsWith("]");
      if (!skip)
      {
        line = line.Trim();
        // Section names are trimmed and lower-cased, so user lookups elsewhere compare in lower
        // case.
        sectionName = StringHelper.Substring(line, 1, line.Length - 1).Trim().ToLower();
        section = new IniSection();
        section.Name = sectionName;
        Sections.Add(section);
      }
      else
      {
        entry = new IniEntry();
        section.Entries.Add(entry);
        // Everything from the first semicolon on is a comment, so a value cannot contain a
        // semicolon.
        commentIndex = line.IndexOf(';');
        skip = commentIndex < 0;
        if (!skip)
        {
          entry.Comment = StringHelper.SubstringFrom(line, commentIndex);
          line = StringHelper.Substring(line, 0, commentIndex).Trim();
        }
        equalsIndex = line.IndexOf('=');
        // Lines without an equals sign are kept only as entries, with no key and no value.
        skip = equalsIndex >= 0;
        if (!skip)
        {
          continue;
        }
        // Keys are lower-cased and trimmed; a repeated key overwrites the earlier value in Values.
        key = StringHelper.Substring(line, 0, equalsIndex).Trim().ToLower();
        value = StringHelper.SubstringFrom(line, equalsIndex + 1).Trim();
        skip = key.Length <= 0;
        if (!skip)
        {
          entry.Key = key;
          section.Values.Put(key, value);
        }
      }
    }
  }
}
internal sealed class IniSection
{
  public string Name = "";
  public ObjectList<IniEntry> Entries = new ObjectList<IniEntry>();
  public PropertyTable Values = new PropertyTable();
  public IniSection()
  {
}
}
internal sealed class IniEntry
{
  public string Key = "";
  public string Comment = "";
  public IniEntry()
  {
}
}
 internal class QBPOSProviderSettings
{
  public static bool Initialized;
  public static bool Loaded;
  public static string[] ParameterNames;
  public static string[] ReservedWords;
  public static TypeMap<string, System.Type> Operations;
  public static TypeMap<string, System.Type> CustomOperations;
  public static SettingList Settings;
   /// <summary>
   /// Loading this type registers the provider and maps the two operation names, written in upper
   /// case, to their types.
   /// </summary>
   static QBPOSProviderSettings()
  {
    Initialized = false;
    Loaded = false;
    ParameterNames = null;
    ReservedWords = null;
    Operations = new TypeMap<string, System.Type>();
    CustomOperations = null;
    Settings = new SettingList();
    ProviderRegistry.Register(new QBPOSProviderItem());
    Settings.Add("ReplicationTimeCheckColumn=TimeModified");
    Operations.Put("MELMETRO.QUICKBOOKSPOSADOOPS.QBPOS", typeof(QBPOSOperation));
    Operations.Put("MELMETRO.QUICKBOOKSPOSADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
  }
}
}
