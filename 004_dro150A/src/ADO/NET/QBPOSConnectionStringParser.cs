/*
 * Turns the connection attributes that the language service holds under "_connection" into
 * provider settings. A few attributes pass straight through, and most of the rest are folded into
 * one conn string of space-separated Key="value" pairs, with enumerated options mapped to numeric
 * codes. When no URL is given and autostartremoteconnector is "true",
 * BuildRemoteConnectorConnection finds the connector executable and reconciles its side-by-side
 * .ini file with the given port, user, password, app name and company file. It rewrites that file
 * only if something changed, starts or restarts the process, and returns pairs pointing at
 * localhost. The Ini classes parse and hold that file, and QBPOSProviderSettings registers the
 * provider and its operation types from its static constructor.
 */
using System; 
using System.Linq; 
using System.Diagnostics; 
using System.IO; 
using FileWriters;
using rqo240H;
using dro150A;

namespace ADO.NET 
{ 
/// <summary>
/// Stateless: every member is static and reads the attributes again from the context on each call.
/// </summary>
internal class QBPOSConnectionStringParser
{
  /// <summary>
  /// Fills output from the "_connection" bag in a fixed order. Empty attributes are left out rather
  /// than written as blanks, except pagesize, conn and Verbosity, which always get a value.
  /// </summary>
  public static void ApplyConnectionAttributes(OperationContext context, AttributeBag output)
  {
    LanguageService service = (LanguageService)context.GetObject("language.service");
    AttributeBag connection = service.Item("_connection");
    string pageSize;
    string conn;
    string option;
    string proxySsl;
    int verbosity;
    bool skip = TextHelper.IsEmpty(connection.Get("ConnectionObject"));
    if (!skip)
    {
      output.Set("connectionobject", connection.Get("ConnectionObject"));
    }
    skip = TextHelper.IsEmpty(connection.Get("ObjectName"));
    if (!skip)
    {
      output.Set("objectname", connection.Get("ObjectName"));
    }
    skip = TextHelper.IsEmpty(connection.Get("ObjectType"));
    if (!skip)
    {
      output.Set("objecttype", connection.Get("ObjectType"));
    }
    skip = TextHelper.IsEmpty(connection.Get("RefId"));
    if (!skip)
    {
      output.Set("refid", connection.Get("RefId"));
    }
    skip = TextHelper.IsEmpty(connection.Get("RepeatElement"));
    if (!skip)
    {
      output.Set("repeatelement", connection.Get("RepeatElement"));
    }
    skip = TextHelper.IsEmpty(connection.Get("SubRepeatElement"));
    if (!skip)
    {
      output.Set("subrepeatelement", connection.Get("SubRepeatElement"));
    }
    skip = TextHelper.IsEmpty(connection.Get("QBPOSXMLVersion"));
    if (!skip)
    {
      output.Set("qbposxmlversion", connection.Get("QBPOSXMLVersion"));
    }
    skip = TextHelper.IsEmpty(connection.Get("QBPOSVersion"));
    if (!skip)
    {
      output.Set("qbposversion", connection.Get("QBPOSVersion"));
    }
    skip = TextHelper.IsEmpty(connection.Get("QBPOSPractice"));
    if (!skip)
    {
      output.Set("qbpospractice", connection.Get("QBPOSPractice"));
    }
    // Page size falls back to "500" when no PageSize is given.
    pageSize = "500";
    skip = TextHelper.IsEmpty(connection.Get("PageSize"));
    if (!skip)
    {
      pageSize = connection.Get("pagesize");
    }
    output.Set("pagesize", pageSize);
    // Setting both is rejected, because the connection can point either at a URL or at a company
    // file, not at both.
    skip = TextHelper.IsEmpty(connection.Get("url")) || TextHelper.IsEmpty(connection.Get("companyfile"));
    if (!skip)
    {
      throw new OperationFailedException("You may specify only a URL or a company file. If you are using the RemoteConnector, the Company File parameter will be ignored. Set the company file in the Remote Connector.");
    }
    conn = "";
    // The remote-connector branch is taken only when url is empty and autostartremoteconnector
    // equals "true" in any letter case: "TRUE" qualifies, "yes" does not. In that branch the URL,
    // user, password, application name and company file come from the connector's .ini rather than
    // from these attributes.
    skip = !TextHelper.IsEmpty(connection.Get("url")) || TextHelper.IsEmpty(connection.Get("autostartremoteconnector")) || !connection.Get("autostartremoteconnector").ToLower().Equals("true");
    if (!skip)
    {
      conn = conn + BuildRemoteConnectorConnection(connection);
    }
    else
    {
      skip = TextHelper.IsEmpty(connection.Get("url"));
      if (!skip)
      {
        // Each pair ends in a space, so user "a" and password "b" yield User="a" Password="b"
        // followed by a trailing space.
        conn = conn + "URL=\"" + connection.Get("url") + "\" ";
      }
      skip = TextHelper.IsEmpty(connection.Get("user"));
      if (!skip)
      {
        conn = conn + "User=\"" + connection.Get("user") + "\" ";
      }
      skip = TextHelper.IsEmpty(connection.Get("password"));
      if (!skip)
      {
        conn = conn + "Password=\"" + connection.Get("password") + "\" ";
      }
      skip = TextHelper.IsEmpty(connection.Get("applicationname"));
      if (!skip)
      {
        conn = conn + "ApplicationName=\"" + connection.Get("applicationname") + "\" ";
      }
      skip = TextHelper.IsEmpty(connection.Get("companyfile"));
      if (!skip)
      {
        conn = conn + "CompanyFile=\"" + connection.Get("companyfile") + "\" ";
      }
    }
    // The pairs from here on are appended on both branches.
    skip = TextHelper.IsEmpty(connection.Get("timeout"));
    if (!skip)
    {
      conn = conn + "Timeout=\"" + connection.Get("timeout") + "\" ";
    }
    skip = TextHelper.IsEmpty(connection.Get("delayafterclose"));
    if (!skip)
    {
      conn = conn + "DelayAfterClose=\"" + connection.Get("delayafterclose") + "\" ";
    }
    skip = TextHelper.IsEmpty(connection.Get("firewallhost"));
    if (!skip)
    {
      conn = conn + "FirewallHost=\"" + connection.Get("firewallhost") + "\" ";
    }
    skip = TextHelper.IsEmpty(connection.Get("firewallpassword"));
    if (!skip)
    {
      conn = conn + "FirewallPassword=\"" + connection.Get("firewallpassword") + "\" ";
    }
    skip = TextHelper.IsEmpty(connection.Get("firewallport"));
    if (!skip)
    {
      conn = conn + "FirewallPort=\"" + connection.Get("firewallport") + "\" ";
    }
    // firewalltype is matched case-insensitively: TUNNEL gives 1, SOCKS4 gives 2 and SOCKS5 gives
    // 3. Any other value adds no FirewallType pair at all.
    skip = TextHelper.IsEmpty(connection.Get("firewalltype"));
    if (!skip)
    {
      option = connection.Get("firewalltype").ToUpper();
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
    skip = TextHelper.IsEmpty(connection.Get("firewalluser"));
    if (!skip)
    {
      conn = conn + "FirewallUser=\"" + connection.Get("firewalluser") + "\" ";
    }
    // BASIC gives 0, DIGEST 1, NONE 3 and NTLM 4. Code 2 is never produced, and an unrecognized
    // value adds nothing.
    skip = TextHelper.IsEmpty(connection.Get("proxyauthorization"));
    if (!skip)
    {
      option = connection.Get("proxyauthorization").ToUpper();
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
    skip = TextHelper.IsEmpty(connection.Get("proxypassword"));
    if (!skip)
    {
      conn = conn + "ProxyPassword=\"" + connection.Get("proxypassword") + "\" ";
    }
    skip = TextHelper.IsEmpty(connection.Get("proxyport"));
    if (!skip)
    {
      conn = conn + "ProxyPort=\"" + connection.Get("proxyport") + "\" ";
    }
    // AUTO gives 0, ALWAYS 1, NEVER 2 and TUNNEL 3, and an unknown value is dropped without error.
    skip = TextHelper.IsEmpty(connection.Get("proxyssl"));
    if (!skip)
    {
      proxySsl = connection.Get("proxyssl").ToUpper();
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
    skip = TextHelper.IsEmpty(connection.Get("proxyserver"));
    if (!skip)
    {
      conn = conn + "ProxyServer=\"" + connection.Get("proxyserver") + "\" ";
    }
    skip = TextHelper.IsEmpty(connection.Get("proxyuser"));
    if (!skip)
    {
      conn = conn + "ProxyUser=\"" + connection.Get("proxyuser") + "\" ";
    }
    // Stored even when empty, for example when no attribute contributed a pair.
    output.Set("conn", conn);
    skip = TextHelper.IsEmpty(connection.Get("sslacceptservercert"));
    if (!skip)
    {
      output.Set("SSLServerCert", connection.Get("sslacceptservercert"));
    }
    // Verbosity defaults to 1 and is stored as text, e.g. "3".
    verbosity = 1;
    skip = TextHelper.IsEmpty(connection.Get("verbosity"));
    if (!skip)
    {
      verbosity = TextHelper.ToInt(connection.Get("verbosity"));
    }
    output.Set("Verbosity", "" + verbosity);
    // A log file is passed on only above the default verbosity, so logfile with verbosity 1 or
    // unset is ignored.
    skip = TextHelper.IsEmpty(connection.Get("logfile")) || !(verbosity > 1);
    if (!skip)
    {
      output.Set("Logfile", connection.Get("logfile"));
    }
    skip = TextHelper.IsEmpty(connection.Get("Timeout"));
    if (!skip)
    {
      output.Set("timeout", connection.Get("Timeout"));
    }
  }
  /// <summary>
  /// Reads the same attribute bag as ApplyConnectionAttributes and returns the raw connectionobject
  /// value, which may be null or empty.
  /// </summary>
  public static string GetConnectionObject(OperationContext context)
  {
    LanguageService service = (LanguageService)context.GetObject("language.service");
    AttributeBag connection = service.Item("_connection");
    string connectionObject = connection.Get("connectionobject");
    return connectionObject;
  }
  /// <summary>
  /// Returns an empty string when no executable is located, so the caller's conn then carries no
  /// URL or credentials. Otherwise it returns single-quoted URL, User, Password, ApplicationName
  /// and optional CompanyFile pairs.
  /// </summary>
  private static string BuildRemoteConnectorConnection(AttributeBag attributes)
  {
    string conn = "";
    string location = attributes.Get("remoteconnectorlocation");
    location = LocateRemoteConnector(location);
    string result;
    bool skip = location != null && new FileEntry(location).Exists();
    if (!skip)
    {
      result = conn;
    }
    else
    {
      // The .ini sits next to the executable with the same base name, e.g.
      // dir\remoteconnectorservice.exe gives dir\remoteconnectorservice.ini.
      string iniPath = location.Replace(".exe", ".ini");
      IniFile ini;
      ini = null;
      // A missing .ini starts as an empty IniFile, and the file is created when it is written
      // below.
      skip = iniPath == null || iniPath.Length <= 0 || !new FileEntry(iniPath).Exists();
      if (!skip)
      {
        ini = new IniFile(iniPath);
      }
      else
      {
        ini = new IniFile();
      }
      string port = attributes.Get("port");
      string user = attributes.Get("user");
      string password = attributes.Get("password");
      string companyFile = attributes.Get("companyfile");
      string appName = attributes.Get("applicationname");
      IniSection options = null;
      IniSection userSection = null;
      // One pass finds the "options" section and the user section. With no user given, the first
      // non-options section is taken. With a user given, a section whose name matches it
      // case-insensitively is taken, and a later match replaces an earlier one, as it does for
      // options.
      for (int index = 0; index < ini.Sections.Size(); index++)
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
      // changed records whether the .ini must be rewritten, which also decides between -restart
      // and -start below.
      bool changed = false;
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
        // An existing options section takes the given port only when it differs from the stored
        // one.
        skip = port == null || port.Equals(options.Values.Get("port"));
        if (!skip)
        {
          changed = true;
          options.Values.Put("port", port);
        }
      }
      // An empty or absent port becomes "2080", which the URL built below then uses.
      skip = !TextHelper.IsEmpty((string)options.Values.Get("port"));
      if (!skip)
      {
        options.Values.Put("port", "2080");
      }
      // With no matching section a new one is built. A blank user, password or app name gets a
      // default, the password being 10 random bytes as hex text, and the company file is recorded
      // only when it is non-empty.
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
        // An existing section is updated only for values that are non-empty and different, so
        // omitting a password keeps the stored one.
        skip = TextHelper.IsEmpty(password) || password.Equals(userSection.Values.Get("password"));
        if (!skip)
        {
          changed = true;
          userSection.Values.Put("password", password);
        }
        skip = TextHelper.IsEmpty(appName) || appName.Equals(userSection.Values.Get("appname"));
        if (!skip)
        {
          changed = true;
          userSection.Values.Put("appname", appName);
        }
        // The company file has different rules: a differing value replaces the stored one, and an
        // empty given value clears a stored non-empty one. For example, given "" with stored "a",
        // it writes "". A null given value with nothing stored changes nothing.
        string currentCompanyFile = (string)userSection.Values.Get("companyfile");
        skip = (!TextHelper.IsEmpty(companyFile) || TextHelper.IsEmpty(currentCompanyFile)) && (companyFile == null || companyFile.Equals(currentCompanyFile));
        if (!skip)
        {
          changed = true;
          userSection.Values.Put("companyfile", companyFile);
        }
      }
      skip = !changed;
      if (!skip)
      {
        // The whole file is rewritten from Values only, with options first and then every other
        // section in list order; comments kept in Entries are not written back.
        SharedFileWriter output;
        output = null;
        try
        {
          try
          {
            output = new SharedFileWriter(iniPath);
            WriteSection(output, options);
            for (int index = 0; index < ini.Sections.Size(); index++)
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
            throw new OperationFailedException(ex);
          }
        }
        finally
        {
          // Close runs even when writing failed, and an IOException from it is wrapped like the
          // other failures.
          skip = output == null;
          if (!skip)
          {
            try
            {
              output.Close();
            }
            catch (System.IO.IOException ex)
            {
              throw new OperationFailedException(ex);
            }
          }
        }
        // A rewritten file leads to a -restart run, while an unchanged one only needs -start.
        RunRemoteConnector(location, "-restart");
      }
      else
      {
        RunRemoteConnector(location, "-start");
      }
      // These pairs use single quotes, unlike the double-quoted pairs the caller appends. The URL
      // targets localhost on the options port, e.g. localhost:2080.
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
  /// <summary>
  /// Starts the executable hidden, with its own directory as the working directory. It throws
  /// OperationException on a non-zero exit code, using the process's stderr text as the message
  /// when there is any.
  /// </summary>
  private static void RunRemoteConnector(string path, string arguments)
  {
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
    // Standard error is read to its end before waiting, so the child cannot block on a full stderr
    // pipe while this thread waits for it to exit.
    error = process.StandardError.ReadToEnd();
    process.WaitForExit(2000);
    skip = process.ExitCode == 0;
    if (!skip)
    {
      throw new OperationException("RemoteConnector", error.Length > 0 ? error : "Unable to start remote connector.");
    }
  }
  /// <summary>
  /// Writes a blank CRLF line and a "[name]" header, then one key=value line per stored key, all as
  /// UTF-8. Any failure is rethrown as OperationFailedException.
  /// </summary>
  private static void WriteSection(SharedFileWriter output, IniSection section)
  {
    try
    {
      output.Write(StringHelpers.ToUtf8Bytes("\r\n[" + section.Name + "]\r\n"));
      ItemWalker keys = section.Values.WalkKeys();
      while (keys.HasNext())
      {
        string key = (string)keys.Next();
        output.Write(StringHelpers.ToUtf8Bytes(key + "=" + section.Values.Get(key) + "\r\n"));
      }
    }
    catch (System.Exception ex)
    {
      throw new OperationFailedException(ex);
    }
  }
  /// <summary>
  /// Looks in the directory itself and then in a fixed subdirectory of it, returning null when
  /// neither holds a match.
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
  /// <summary>
  /// Not recursive: returns the first file in directory whose trimmed, lowercased full path ends
  /// with fileName, so fileName must be lowercase to match. Returns null for a blank or missing
  /// directory.
  /// </summary>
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
  /// Search order is location itself when it names an existing file, then location treated as a
  /// directory, then the current directory, then the directory of the executing assembly. Returns
  /// null when all fail, and a null location is first turned into "".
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
/// <summary>
/// Holds parsed sections in file order. The parameterless constructor gives an empty file for
/// BuildRemoteConnectorConnection to fill.
/// </summary>
internal sealed class IniFile
{
  private string path = "";
  public WalkableList<IniSection> Sections = new WalkableList<IniSection>();
  public IniFile()
  {
  }
  /// <summary>
  /// Reads the whole file into memory in 4096-byte chunks, closing it in finally, then parses it
  /// line by line. Open, read and close errors become OperationFailedException.
  /// </summary>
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
        throw new OperationFailedException(ex);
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
        throw new OperationFailedException(ex);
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
          throw new OperationFailedException(ex);
        }
      }
    }
    text = buffer.ToText();
    lines = TextHelper.Split(text, "\r\n");
    sectionName = "";
    equalsIndex = -1;
    value = "";
    // Lines before the first header go into this placeholder section, which is never added to
    // Sections and so is dropped.
    section = new IniSection();
    for (int index = 0; index < lines.Length; index++)
    {
      line = lines[index];
      // A trimmed line wrapped in brackets starts a new section, with the brackets stripped and
      // the name trimmed and lowercased, e.g. "[ Options ]" becomes "options".
      skip = !line.Trim().StartsWith("[") || !line.Trim().EndsWith("]");
      if (!skip)
      {
        line = line.Trim();
        sectionName = StringHelpers.Slice(line, 1, line.Length - 1).Trim().ToLower();
        section = new IniSection();
        section.Name = sectionName;
        Sections.Add(section);
      }
      else
      {
        // Every other line, blank ones included, gets an IniEntry. Text from the first ';' onward
        // is kept as its comment and cut from the line, so a value cannot contain ';'.
        entry = new IniEntry();
        section.Entries.Add(entry);
        commentIndex = line.IndexOf(';');
        skip = commentIndex < 0;
        if (!skip)
        {
          entry.Comment = StringHelpers.SliceFrom(line, commentIndex);
          line = StringHelpers.Slice(line, 0, commentIndex).Trim();
        }
        // A line without '=' keeps only its entry. Otherwise the key is lowercased and both sides
        // are trimmed, e.g. "Port = 2080" stores port as 2080, and an empty key is ignored.
        equalsIndex = line.IndexOf('=');
        skip = equalsIndex >= 0;
        if (!skip)
        {
          continue;
        }
        key = StringHelpers.Slice(line, 0, equalsIndex).Trim().ToLower();
        value = StringHelpers.SliceFrom(line, equalsIndex + 1).Trim();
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
/// <summary>
/// Values serves the lookups and writes, while Entries keeps one record per non-header line with
/// its key and comment.
/// </summary>
internal sealed class IniSection
{
  public string Name = "";
  public WalkableList<IniEntry> Entries = new WalkableList<IniEntry>();
  public LookupTable Values = new LookupTable();
  public IniSection()
  {
}
}
/// <summary>
/// Key stays "" for lines that carry no key=value pair.
/// </summary>
internal sealed class IniEntry
{
  public string Key = "";
  public string Comment = "";
  public IniEntry()
  {
}
}
 /// <summary>
 /// Static state for the provider. Its static constructor runs once before first use, registering a
 /// QBPOSProviderItem, adding the ReplicationTimeCheckColumn setting and mapping two upper-case
 /// operation names to their procedure types.
 /// </summary>
 internal class QBPOSProviderSettings
{
  public static bool Initialized;
  public static bool Loaded;
  public static string[] ParameterNames;
  public static string[] ReservedWords;
  public static ValueMap<string, System.Type> Operations;
  public static ValueMap<string, System.Type> CustomOperations;
  public static SimpleList<string> Settings;
   /// <summary>
   /// Until other code sets them, Initialized and Loaded stay false and CustomOperations,
   /// ParameterNames and ReservedWords stay null.
   /// </summary>
   static QBPOSProviderSettings()
  {
    Initialized = false;
    Loaded = false;
    ParameterNames = null;
    ReservedWords = null;
    Operations = new ValueMap<string, System.Type>();
    CustomOperations = null;
    Settings = new SimpleList<string>();
    ProviderRegistry.Register(new QBPOSProviderItem());
    Settings.Add("ReplicationTimeCheckColumn=TimeModified");
    Operations.Set("MELMETRO.QUICKBOOKSPOSADOOPS.QBPOS", typeof(QBPOSAdoProcedure));
    Operations.Set("MELMETRO.QUICKBOOKSPOSADOOPS.TESTCONNECTION", typeof(QBPOSTestConnection));
  }
}
}
