/*
 * Holds the connector's settings in one shared instance and moves them between the registry and an
 * INI-style text form. Load asks ReadConfigFromRegistry to turn the registry into text made of
 * "[section]" headers and "key = value" lines. It then parses that text into global option
 * strings, a list of users and a list of tunnel configs. Save rebuilds the same text from memory,
 * and WriteConfigToRegistry replaces the registry tree with it, elevating through
 * Program.RunAsAdmin when access is denied. Callers read and edit options through GetData and
 * SetData, which convert the stored strings to typed values with defaults and raise Changed once
 * per unsaved edit. Load, Reload, LoadUsersFromINI and Save share one lock object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Globalization;
using System.Runtime.InteropServices;

namespace nsoftware.ZenviRio
{
  /// <summary>
  /// GetData and SetData address settings by the CFG_ key names declared below.
  /// </summary>
  public class Configs : IUIData
  {
    public const bool USE_REGISTRY = true;

    /// <summary>
    /// Section name for global settings. Load and WriteConfigToRegistry compare it ignoring case,
    /// but LoadUsersFromINI compares it exactly, so "[Options]" in an imported INI file becomes a
    /// user.
    /// </summary>
    public const string QBCONFIGS_SECTION_GLOBAL = "options";
    /// <summary>
    /// Prefix of tunnel section names. Sections are written as this text, an underscore and the
    /// tunnel name, and WriteConfigToRegistry strips Length + 1 characters to recover the name.
    /// </summary>
    public const string QBCONFIGS_SECTION_SSHRT = "SSHReverseTunnel";

    /// <summary>
    /// Key names here are the text written in config lines and, unchanged, the registry value
    /// names; Load matches them ignoring case.
    /// </summary>
    public const string CFG_PORT = "Port";
    public const string CFG_TIMEOUT = "Timeout";
    public const string CFG_LOCALHOST = "LocalHost";
    public const string CFG_SSLENALED = "SSLEnabled";
    public const string CFG_CERTTYPE = "SSLCertType";
    public const string CFG_CERTSTORE = "SSLCertStore";
    public const string CFG_CERTPASS = "SSLCertPassword";
    public const string CFG_CERTSUBJ = "SSLCertSubject";
    public const string CFG_LOGENABLED = "LogEnabled";
    public const string CFG_LOGLEVEL = "LogLevel";
    public const string CFG_LOGDIR = "LogDir";
    public const string CFG_LOGFORMAT = "LogFormat";
    public const string CFG_LOGPORT = "LogPort";
    public const string CFG_RUNASSERVICE = "RunAsService";
    public const string CFG_AUTHFLAG = "AuthFlags";
    public const string CFG_USEINTERACTIVELOGON = "UseInteractiveLogon";
    /// <summary>
    /// Both PersistentIdleTimeout and IdleTimeout feed m_IdleTimeout in Load, but Save writes only
    /// IdleTimeout.
    /// </summary>
    public const string CFG_PERSISTENTIDLETIMEOUT = "PersistentIdleTimeout";
    public const string CFG_PERSISTENTENABLED = "PersistentEnabled";
    public const string CFG_ALLOWEDCLIENTS = "AllowedClients";
    public const string CFG_CLOSEANDRETRYCONNECT = "CloseAndRetryConnect";
    public const string CFG_CLOSEANDRETRYTIMEOUT = "CloseAndRetryTimeout";
    public const string CFG_CLOSEANDRETRYCOUNT = "CloseAndRetryCount";
    public const string CFG_CLOSEANDRETRYERRORLIST = "CloseAndRetryErrorList";
    public const string CFG_QBINSTANCEFILE = "QBInstanceFile";
    public const string CFG_IDLETIMEOUT = "IdleTimeout";

    //user
    public const string CFG_PASS = "Password";
    /// <summary>
    /// Keys from here to UserAuthFlags are read inside a user section; other keys there are
    /// ignored.
    /// </summary>
    public const string CFG_COMPFILE = "CompanyFile";
    public const string CFG_APPNAME = "AppName";
    public const string CFG_CONNMODE = "ConnectionMode";
    public const string CFG_SOFTWARE = "Software";
    public const string CFG_AUTHMODE = "AuthMode";
    /// <summary>
    /// Stored under the key text ReadOnly and mapped to User.Permission by Load and Save.
    /// </summary>
    public const string CFG_PERMISSION = "ReadOnly";
    public const string CFG_AUTHORIZED = "Authorized";
    public const string CFG_USERAUTHFLAG = "UserAuthFlags";
    public const string CFG_PERMISSIONTEST = "PermissionTest";
    public const string CFG_PROMPTFORREGPERMISSIONS = "PromptForRegPermissions";
    public const string CFG_LOCAL_AUTH = "LocalAuth";
    public const string CFG_PATH = "Path";
    public const string CFG_MAXLOGLINES = "MaxLogLines";

    /// <summary>
    /// Values of the LogFormat setting; GetData falls back to LOGFORMAT_DAILY when the value is
    /// empty or not a number.
    /// </summary>
    public const int LOGFORMAT_DAILY = 0;
    public const int LOGFORMAT_WEEKLY = 1;
    public const int LOGFORMAT_MONTHLY = 2;

    /// <summary>
    /// Fallback for MaxLogLines when the key is absent or its value is not a number.
    /// </summary>
    public const int MAX_LOG_LINES = 1000;
    
    /// <summary>
    /// Fallback for MaxLogSize when the stored value is missing or not a number.
    /// </summary>
    public const int DEFAULT_LOG_SIZE = 10;
    public const string CFG_MAXLOGSIZE = "MaxLogSize";

    public const string CFG_AUTOMATICRESTARTTIME = "AutomaticRestartTime";

    public const string CFG_TRUSTEDSSHHOSTKEYS = "TrustedSSHHostKeys";

    //sshreverseteunnel
    public const string CFG_SSHRT_ENABLED = "SSHReverseTunnelEnabled";
    /// <summary>
    /// Keys read inside a tunnel section. Load takes the tunnel's name from SSHReverseTunnelName,
    /// not from the section header.
    /// </summary>
    public const string CFG_SSHRT_AUTHMODE = "SSHReverseTunnelAuthMode";
    public const string CFG_SSHRT_AUTORECONNECT = "SSHReverseTunnelAutoReconnect";
    public const string CFG_SSHRT_AUTORETRYCOUNT = "SSHReverseTunnelAutoRetryCount";
    public const string CFG_SSHRT_AUTORETRYINTERVAL = "SSHReverseTunnelAutoRetryInterval";
    public const string CFG_SSHRT_LISTENINGPORT = "SSHReverseTunnelListeningPort";
    public const string CFG_SSHRT_NAME = "SSHReverseTunnelName";
    public const string CFG_SSHRT_USER = "SSHReverseTunnelUser";
    public const string CFG_SSHRT_PASSWORD = "SSHReverseTunnelPassword";
    public const string CFG_SSHRT_CERTSTORE = "SSHReverseTunnelCertStore";
    public const string CFG_SSHRT_CERTSTOREPASSWORD = "SSHReverseTunnelCertStorePassword";
    public const string CFG_SSHRT_CERTSTORETYPE = "SSHReverseTunnelCertStoreType";
    public const string CFG_SSHRT_CERTSUBJECT = "SSHReverseTunnelCertSubject";
    public const string CFG_SSHRT_SERVERHOST = "SSHReverseTunnelServerHost";
    public const string CFG_SSHRT_SERVERPORT = "SSHReverseTunnelServerPort";

    /// <summary>
    /// Commented template placed before the global values by both ReadConfigFromRegistry and Save.
    /// It also supplies the "[options]" header, so global settings always land in that section.
    /// </summary>
    public static readonly string[] GLOBAL_HEADER = new string[] {
      "",
      "[options]",
      "",
      ";Port = <port>",
      ";Timeout = <timeout>",
      ";LocalHost = <localhost>",
      ";SSLEnabled = <true|false>",
      ";SSLCertType = <pfx|user|machine>",
      ";SSLCertStore = <store>",
      ";SSLCertPassword = <password>",
      ";SSLCertSubject = <subject>",
      ";LogEnabled = <true|false>",
      ";LogLevel = <0(Off)|1(Error)|2(Warning)|3(Info)|4(Verbose)>",
      ";LogDir = <logdir>",
      ";LogFormat = <0(daily)|1(weekly)|2(monthly)>",
      ";LogPort = <logport>",
      ";RunAsService = <true|false>",
      ";PersistentEnabled = <true|false>",
      ";AllowedClients = <ipAddress,ipaddress>",
      ";AuthFlags = <AuthFlags>",
      ";CloseAndRetryConnect = <true|false>",
      ";CloseAndRetryTimeout = <timeout>",
      ";CloseAndRetryCount = <count>",
      ";CloseAndRetryErrorList = <0x80040402,0x80040408>",
      ";QBInstanceFile = <full path of QBINSTANCEFINDER17.INI>",
      ";LocalAuth = <localpassword>",
      ";MaxLogLines = <max log lines>",
      ";IdleTimeout = <idle timeout>",
      ";MaxLogSize = <max log size>",
    ";AutomaticRestartTime = <automatic restart time>"
    };

    /// <summary>
    /// Template written under each user header. The Software line is built from
    /// Utils.QB_POS_VERSIONS when the class is first used.
    /// </summary>
    public static readonly string[] USER_HEADER = new string[] {
      ";Password = <password>",
      ";CompanyFile = <companyfile>",
      ";Software = <" + String.Join("|", Utils.QB_POS_VERSIONS) + ">",
      ";AppName = <appname>",
      ";ConnectionMode = <dontcare|single|multi>",
      ";AuthMode = <0(normal)|1(windows)>",
      ";ReadOnly = <0(full)|1(readonly)>",
      ";Authorized = <true|false>",
      ";UserAuthFlags = <UserAuthFlags>",
      ""};

    /// <summary>
    /// Template written under each tunnel header; the bracketed numbers match the defaults Load
    /// applies when a value is missing.
    /// </summary>
    public static readonly string[] SSHRT_HEADER = new string[] {
      ";SSHReverseTunnelEnabled = <true|false>",
      ";SSHReverseTunnelAuthMode = <0>",
      ";SSHReverseTunnelAutoReconnect = <true|false>",
      ";SSHReverseTunnelAutoRetryCount = <0>",
      ";SSHReverseTunnelAutoRetryInterval = <5>",
      ";SSHReverseTunnelListeningPort = <listeningport>",
      ";SSHReverseTunnelName = <name>",
      ";SSHReverseTunnelUser = <user>",
      ";SSHReverseTunnelPassword = <password>",
      ";SSHReverseTunnelCertStore = <certstore>",
      ";SSHReverseTunnelCertStorePassword = <certpassword>",
      ";SSHReverseTunnelCertStoreType = <certtype>",
      ";SSHReverseTunnelCertSubject = <certsubject>",
      ";SSHReverseTunnelServerHost = <serverhost>",
      ";SSHReverseTunnelServerPort = <serverport>",
      ""};

    /// <summary>
    /// Keys stored in the registry as DWORD 0 or 1 and turned back into lowercase "true" or "false"
    /// when read. The same list serves global, user and tunnel keys.
    /// </summary>
    public static readonly string[] BOOL_SETTINGS = new string[] {
      CFG_SSLENALED,
      CFG_LOGENABLED,
      CFG_RUNASSERVICE,
      CFG_PERSISTENTENABLED,
      CFG_CLOSEANDRETRYCONNECT,
      CFG_AUTHORIZED,
      CFG_PROMPTFORREGPERMISSIONS,
      CFG_SSHRT_ENABLED,
      CFG_SSHRT_AUTORECONNECT
    };

    /// <summary>
    /// Keys stored as DWORD numbers. Reading turns them into decimal text, and writing uses
    /// Convert.ToInt32, which throws on text that is not a number.
    /// </summary>
    public static readonly string[] INT_SETTINGS = new string[] {
      CFG_PORT,
      CFG_TIMEOUT,
      CFG_LOGLEVEL,
      CFG_LOGFORMAT,
      CFG_LOGPORT,
      CFG_PERSISTENTIDLETIMEOUT,
      CFG_CLOSEANDRETRYTIMEOUT,
      CFG_CLOSEANDRETRYCOUNT,
      CFG_AUTHMODE,
      CFG_PERMISSION,
      CFG_MAXLOGLINES,
      CFG_IDLETIMEOUT,
      CFG_MAXLOGSIZE,
      CFG_USERAUTHFLAG,
      CFG_SSHRT_AUTHMODE,
      CFG_SSHRT_CERTSTORETYPE,
      CFG_SSHRT_AUTORETRYCOUNT,
      CFG_SSHRT_AUTORETRYINTERVAL,
      CFG_SSHRT_LISTENINGPORT,
      CFG_SSHRT_SERVERPORT
    };

    /// <summary>
    /// Global keys with no field of their own that Load still keeps, by parser uniqueID, in
    /// m_CfgNames and m_CfgValues so that Save writes them back. Matching ignores case.
    /// </summary>
    public static readonly string[] SUPPORTED_CFGS = new string[] {
      CFG_USEINTERACTIVELOGON,
      CFG_AUTHFLAG,
      CFG_CLOSEANDRETRYCONNECT,
      CFG_CLOSEANDRETRYTIMEOUT,
      CFG_CLOSEANDRETRYCOUNT,
      CFG_CLOSEANDRETRYERRORLIST,
      CFG_QBINSTANCEFILE
    };

    /// <summary>
    /// Created when the class is first touched; the static registry helpers call the list lookups
    /// through it.
    /// </summary>
    private static Configs m_Instance = new Configs();
    public static Configs Instance
    {
      get
      {
        return m_Instance;
      }
    }

    /// <summary>
    /// Lock for Load, Reload, LoadUsersFromINI and Save. The property setters, GetData and SetData
    /// do not take it.
    /// </summary>
    private object m_SyncObject = new object();

    /// <summary>
    /// Global options are kept as the raw strings read from the config, so malformed text survives
    /// a Load and Save round trip; GetData converts them on demand.
    /// </summary>
    private string m_Port = "8166";
    private string m_Timeout = "";
    private string m_LocalHost = "";
    private string m_Sslenabled = "false";
    private string m_Sslcerttype = "";
    private string m_Sslcertstore = "";
    private string m_Sslcertpassword = "";
    private string m_Sslcertsubject = "";
    private string m_Logenabled = "";
    private string m_Loglevel = "";
    private string m_Logdir = "";
    private string m_Logformat = "";
    private string m_LogPort = "";
    private string m_RunAsService = "true";
    private string m_PersistentEnabled = "";
    private string m_IdleTimeout = "";
    /// <summary>
    /// "*" is the value kept when no AllowedClients key is read.
    /// </summary>
    private string m_AllowedClients = "*";
    private string m_PromptForRegPermissions = "";
    private string m_LocalAuth = "";
    private string m_Path = "";

    /// <summary>
    /// Reload does not reset this field or the two log limits below, so each keeps its previous
    /// value when the reloaded text lacks its key.
    /// </summary>
    private string m_AutomaticRestartTime = "03:00";
    private int m_MaxLogLines = MAX_LOG_LINES;
    private int m_MaxLogSize = DEFAULT_LOG_SIZE;

    /// <summary>
    /// Filled by initExeFilePath during Load, through the ref parameter of Utils.QBFindExeFile.
    /// </summary>
    private string m_ExeFilePath = "";
    private string m_IniFilePath = "";
    private string m_ExeFileName = "";

    /// <summary>
    /// Users in section order. FindUser returns the first match, so a duplicate section name
    /// shadows the later entry.
    /// </summary>
    private List<User> m_Users = new List<User>();
    /// <summary>
    /// Parallel lists: index i of the names pairs with index i of the values, and entries are added
    /// and cleared together.
    /// </summary>
    private List<string> m_CfgNames = new List<string>();
    private List<string> m_CfgValues = new List<string>();
    /// <summary>
    /// Parallel lists of "CFG_"-prefixed entries with the prefix removed; Save puts the prefix
    /// back.
    /// </summary>
    private List<string> m_OtherCfgNames = new List<string>();
    private List<string> m_OtherCfgValues = new List<string>();
    private List<SSHReverseTunnelConfig> m_SSHReverseTunnels = new List<SSHReverseTunnelConfig>();

    /// <summary>
    /// Unsaved-edit flag, set through MarkChanged and cleared by Save and Reload.
    /// </summary>
    private bool m_IsChanged = false;
    private bool m_IgnoreConfigsChanged = false;

    public bool IgnoreConfigsChanged
    {
      get
      {
        return m_IgnoreConfigsChanged;
      }
      set
      {
        m_IgnoreConfigsChanged = value;
      }
    }

    public string WebSite
    {
      get
      {
        return String.Format("http://{0}/help/", "www.support-site.example");
      }
    }

    /// <summary>
    /// Any text other than "true", ignoring case, reads as false, including the empty string; the
    /// setter writes lowercase text.
    /// </summary>
    public bool RunAsService
    {
      get
      {
        return m_RunAsService.Equals("true", StringComparison.OrdinalIgnoreCase);
      }
      set
      {
        m_RunAsService = value ? "true" : "false";
      }
    }

    public bool PromptForRegPermissions
    {
      get
      {
        // An empty value, which is the state after Reload or when the key is absent, counts as
        // true; any text other than "true" counts as false.
        if (string.IsNullOrEmpty(m_PromptForRegPermissions))
          return true;
        return m_PromptForRegPermissions.Equals("true", StringComparison.OrdinalIgnoreCase);
      }
      set
      {
        if (value)
          m_PromptForRegPermissions = "true";
        else
          m_PromptForRegPermissions = "false";
      }
    }

    /// <summary>
    /// Raw text of the idle timeout; GetData(CFG_IDLETIMEOUT) gives it as a number with 30 as the
    /// fallback.
    /// </summary>
    public string IdleTimeout
    {
      get
      {
        return m_IdleTimeout;
      }
      set
      {
        m_IdleTimeout = value;
      }
    }

    public string LocalAuth
    {
      get
      {
        return m_LocalAuth;
      }
    }
    
    public string ServiceName
    {
      get
      {
        return "Remote Connector";
      }
    }

    public string ExeFilePath
    {
      get
      {
        return m_ExeFilePath;
      }
    }

    public string IniFilePath
    {
      get
      {
        return m_IniFilePath;
      }
    }

    public string ExeFileName
    {
      get
      {
        return m_ExeFileName;
      }
    }

    public List<User> Users
    {
      get
      {
        return m_Users;
      }
    }

    public List<SSHReverseTunnelConfig> SSHReverseTunnels
    {
      get
      {
        return m_SSHReverseTunnels;
      }
    }

    public int LogPort
    {
      get
      {
        // Falls back to the server port when LogPort is missing, not a number or negative. For
        // example, an empty LogPort gives -1 here, and an empty Port then gives 8166.
        int port = getIntValue(m_LogPort, -1);
        if (port < 0)
          port = (int)GetData(CFG_PORT);//use server port for logging if not specified
        return port;
      }
    }

    public bool IsChanged
    {
      get
      {
        return m_IsChanged;
      }
    }

    public int MaxLogLines
    {
      get
      {
        return m_MaxLogLines;
      }
    }

    /// <summary>
    /// Exact, case-sensitive match that returns the first user with that name, or null.
    /// </summary>
    public User FindUser(string userName)
    {
      for (int i = 0; i < m_Users.Count; i++)
      {
        if (m_Users[i].Name.Equals(userName, StringComparison.Ordinal))
        {
          return m_Users[i];
        }
      }
      return null;
    }

    /// <summary>
    /// Same match as FindUser, giving the list index or -1.
    /// </summary>
    public int FindUserIndex(string userName)
    {
      for (int i = 0; i < m_Users.Count; i++)
      {
        if (m_Users[i].Name.Equals(userName, StringComparison.Ordinal))
        {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Compares with TunnelName, which Load fills from the SSHReverseTunnelName key rather than the
    /// section header; returns -1 when nothing matches.
    /// </summary>
    public int FindTunnelIndex(string tunnelName)
    {
      for (int i = 0; i < m_SSHReverseTunnels.Count; i++)
      {
        if (m_SSHReverseTunnels[i].TunnelName.Equals(tunnelName, StringComparison.Ordinal))
        {
          return i;
        }
      }
      return -1;
    }

    //user click cancel, revert back changes
    public void Reload()
    {
      // Drops all in-memory edits by clearing fields and lists and reading the registry again. It
      // still holds the lock when Load takes it again, which works because Monitor locks are
      // reentrant on the same thread.
      lock (m_SyncObject)
      {
        // Reinitialize all to defaults
        m_Port = "";
        m_Timeout = "";
        m_LocalHost = "";
        m_Sslenabled = "";
        m_Sslcerttype = "";
        m_Sslcertstore = "";
        m_Sslcertpassword = "";
        m_Sslcertsubject = "";
        m_Logenabled = "";
        m_Loglevel = "";
        m_Logdir = "";
        m_Logformat = "";
        m_LogPort = "";
        m_RunAsService = "true";
        m_PersistentEnabled = "";
        m_IdleTimeout = "";
        m_AllowedClients = "*";
        m_PromptForRegPermissions = "";
        m_LocalAuth = "";
        m_Path = "";
        m_Users.Clear();
        m_SSHReverseTunnels.Clear();
        m_CfgNames.Clear();
        m_CfgValues.Clear();
        m_OtherCfgNames.Clear();
        m_OtherCfgValues.Clear();

        // Set directly rather than through MarkChanged, so no Changed event is raised.
        m_IsChanged = false;

        Load();
      }
    }

    public void Load()
    {
      // Lists are appended to, not cleared, so loading again must go through Reload, which clears
      // them first.
      lock (m_SyncObject)
      {
        bool ok = false;

        string[] arrLines;
        // The text always starts with GLOBAL_HEADER, whose "[options]" line opens the global
        // section.
        string strConfigs = ReadConfigFromRegistry();
        
        // Splitting on each newline character separately leaves an empty entry between CR and LF;
        // any line yielding no section and no key is skipped below.
        arrLines = strConfigs.Split(Environment.NewLine.ToCharArray());

        // Runs before any line is parsed, so a missing exe aborts Load with no settings applied.
        ok = initExeFilePath();
        if (!ok)
          throw new Exception(String.Format("Cannot find {0}.exe file in current directory.", "RemoteConnectorService"));

        // The two flags record the kind of the most recent section header. Lines before any
        // header, and lines under "[options]", fall to the global branch.
        bool newuser = false, newtunnel = false;
        for (int i = 0; i < arrLines.Length; ++i)
        {
          string section, key, val, uniqueID;

          // Each line is split by Utils.QBParseConfig; a non-empty section marks a header line.
          Utils.QBParseConfig(arrLines[i], out section, out key, out uniqueID, out val);
          if (!string.IsNullOrEmpty(section))
          {
            // For example, "SSHReverseTunnel_Office" sets newtunnel, "options" in any case sets
            // neither, and "alice" sets newuser and appends a User named alice.
            newtunnel = section.StartsWith("SSHReverseTunnel_", StringComparison.OrdinalIgnoreCase);
            newuser = !section.Equals(QBCONFIGS_SECTION_GLOBAL, StringComparison.OrdinalIgnoreCase) && !newtunnel;
            if (newuser)
              m_Users.Add(new User(section));

            // The new tunnel starts with its constructor's values; its name only comes from a
            // later SSHReverseTunnelName key.
            if(newtunnel)
              m_SSHReverseTunnels.Add(new SSHReverseTunnelConfig());
            continue;
          }
          if (string.IsNullOrEmpty(key))
          {
            continue;
          }

          if (newuser)
          {
            // Keys always go to the last user appended, which is the one opened by the current
            // section header. Unknown keys in user and tunnel sections are ignored and not kept
            // for Save.
            User user = m_Users[m_Users.Count - 1];
            if (key.Equals(CFG_PASS, StringComparison.OrdinalIgnoreCase))
            {
              user.Password = val;
            }
            else if (key.Equals(CFG_COMPFILE, StringComparison.OrdinalIgnoreCase))
            {
              user.CompanyFile = val;
            }
            else if (key.Equals(CFG_APPNAME, StringComparison.OrdinalIgnoreCase))
            {
              user.AppName = val;
            }
            else if (key.Equals(CFG_CONNMODE, StringComparison.OrdinalIgnoreCase))
            {
              user.ConnMode = val;
            }
            else if (key.Equals(CFG_SOFTWARE, StringComparison.OrdinalIgnoreCase))
            {
              user.Software = val;
            }
            else if (key.Equals(CFG_AUTHMODE, StringComparison.OrdinalIgnoreCase))
            {
              user.AuthMode = val;
            }
            else if (key.Equals(CFG_PERMISSION, StringComparison.OrdinalIgnoreCase))
            {
              user.Permission = val;
            }
            else if (key.Equals(CFG_USERAUTHFLAG, StringComparison.OrdinalIgnoreCase))
            {
              // Non-numeric flags fall back to 0, and any text other than true or false makes
              // Authorized false.
              user.AuthFlag = getIntValue(val, 0);
            }
            else if (key.Equals(CFG_AUTHORIZED, StringComparison.OrdinalIgnoreCase))
            {
              user.Authorized = getBoolValue(val, false);
            }
          }
          else if (newtunnel)
          {
            SSHReverseTunnelConfig tunnelconfig = m_SSHReverseTunnels[m_SSHReverseTunnels.Count - 1];
            if (key.Equals(CFG_SSHRT_ENABLED, StringComparison.OrdinalIgnoreCase))
            {
              // Enabled defaults to true when the value is missing or not true/false text, unlike
              // the other boolean keys.
              tunnelconfig.Enabled = getBoolValue(val, true);
            }
            else if (key.Equals(CFG_SSHRT_AUTHMODE, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.AuthMode = getIntValue(val, 0);
            }
            else if (key.Equals(CFG_SSHRT_AUTORECONNECT, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.AutoReconnect = getBoolValue(val, false);
            }
            else if (key.Equals(CFG_SSHRT_AUTORETRYCOUNT, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.AutoRetryCount = getIntValue(val, 0);
            }
            else if (key.Equals(CFG_SSHRT_AUTORETRYINTERVAL, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.AutoRetryInterval = getIntValue(val, 5);
            }
            else if (key.Equals(CFG_SSHRT_LISTENINGPORT, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.ListeningPort = getIntValue(val, 0);
            }
            else if (key.Equals(CFG_SSHRT_NAME, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.TunnelName = val;
            }
            else if (key.Equals(CFG_SSHRT_USER, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.User = val;
            }
            else if (key.Equals(CFG_SSHRT_CERTSTORE, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.CertStore = val;
            }
            else if (key.Equals(CFG_SSHRT_CERTSTOREPASSWORD, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.CertStorePassword = val;
            }
            else if (key.Equals(CFG_SSHRT_CERTSTORETYPE, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.CertStoreType = getIntValue(val, 0);
            }
            else if (key.Equals(CFG_SSHRT_CERTSUBJECT, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.CertSubject = val;
            }
            else if (key.Equals(CFG_SSHRT_PASSWORD, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.Password = val;
            }
            else if (key.Equals(CFG_SSHRT_SERVERHOST, StringComparison.OrdinalIgnoreCase))
            {
              tunnelconfig.SSHHost = val;
            }
            else if (key.Equals(CFG_SSHRT_SERVERPORT, StringComparison.OrdinalIgnoreCase))
            {
              // A missing or non-numeric server port becomes 22.
              tunnelconfig.SSHPort = getIntValue(val, 22);
            }
          }
          else //options
          {
            // Each global key overwrites its field, so when a key appears twice the last value
            // wins.
            if (key.Equals(CFG_PORT, StringComparison.OrdinalIgnoreCase))
            {
              m_Port = val;
            }
            else if (key.Equals(CFG_TIMEOUT, StringComparison.OrdinalIgnoreCase))
            {
              m_Timeout = val;
            }
            else if (key.Equals(CFG_LOCALHOST, StringComparison.OrdinalIgnoreCase))
            {
              m_LocalHost = val;
            }
            else if (key.Equals(CFG_SSLENALED, StringComparison.OrdinalIgnoreCase))
            {
              m_Sslenabled = val;
            }
            else if (key.Equals(CFG_CERTTYPE, StringComparison.OrdinalIgnoreCase))
            {
              m_Sslcerttype = val;
            }
            else if (key.Equals(CFG_CERTSTORE, StringComparison.OrdinalIgnoreCase))
            {
              m_Sslcertstore = val;
            }
            else if (key.Equals(CFG_CERTPASS, StringComparison.OrdinalIgnoreCase))
            {
              m_Sslcertpassword = val;
            }
            else if (key.Equals(CFG_CERTSUBJ, StringComparison.OrdinalIgnoreCase))
            {
              m_Sslcertsubject = val;
            }
            else if (key.Equals(CFG_LOGENABLED, StringComparison.OrdinalIgnoreCase))
            {
              m_Logenabled = val;
            }
            else if (key.Equals(CFG_LOGLEVEL, StringComparison.OrdinalIgnoreCase))
            {
              m_Loglevel = val;
            }
            else if (key.Equals(CFG_LOGDIR, StringComparison.OrdinalIgnoreCase))
            {
              m_Logdir = val;
            }
            else if (key.Equals(CFG_LOGFORMAT, StringComparison.OrdinalIgnoreCase))
            {
              m_Logformat = val;
            }
            else if (key.Equals(CFG_LOGPORT, StringComparison.OrdinalIgnoreCase))
            {
              m_LogPort = val;
            }
            else if (key.Equals(CFG_RUNASSERVICE, StringComparison.OrdinalIgnoreCase))
            {
              m_RunAsService = val;
            }
            else if (key.Equals(CFG_PERSISTENTENABLED, StringComparison.OrdinalIgnoreCase))
            {
              m_PersistentEnabled = val;
            }
            else if (key.Equals(CFG_PERSISTENTIDLETIMEOUT, StringComparison.OrdinalIgnoreCase))
            {
              // PersistentIdleTimeout always overwrites the idle timeout.
              m_IdleTimeout = val;
            }
            else if (key.Equals(CFG_ALLOWEDCLIENTS, StringComparison.OrdinalIgnoreCase))
            {
              m_AllowedClients = val;
            }
            else if (key.Equals(CFG_PROMPTFORREGPERMISSIONS, StringComparison.OrdinalIgnoreCase))
            {
              m_PromptForRegPermissions = val;
            }
            else if (key.Equals(CFG_LOCAL_AUTH, StringComparison.OrdinalIgnoreCase))
            {
              m_LocalAuth = val;
            }
            else if (key.Equals(CFG_PATH, StringComparison.OrdinalIgnoreCase))
            {
              m_Path = val;
            }
            else if (key.Equals(CFG_MAXLOGLINES, StringComparison.OrdinalIgnoreCase))
            {
              m_MaxLogLines = getIntValue(val, MAX_LOG_LINES);
            }
            else if (key.Equals(CFG_MAXLOGSIZE, StringComparison.OrdinalIgnoreCase))
            {
              m_MaxLogSize = getIntValue(val, DEFAULT_LOG_SIZE);
            }
            else if (key.Equals(CFG_IDLETIMEOUT, StringComparison.OrdinalIgnoreCase) && m_IdleTimeout.Length == 0)//backward compatible
            {
              // Taken only while the field is still empty. PersistentIdleTimeout = 10 followed by
              // IdleTimeout = 20 leaves 10, and the reverse order also ends at 10 because
              // PersistentIdleTimeout overwrites; with two IdleTimeout lines the first wins.
              m_IdleTimeout = val;
            }
            else if(key.Equals(CFG_AUTOMATICRESTARTTIME, StringComparison.OrdinalIgnoreCase))
            {
              m_AutomaticRestartTime = val;
            }
            else
            {
              // Keys not matched above are kept only when the parser's uniqueID starts with "CFG_"
              // (stored without those four characters) or is in SUPPORTED_CFGS. Any other key is
              // dropped on the next Save.
              if (uniqueID.StartsWith("CFG_"))
              {
                m_OtherCfgNames.Add(uniqueID.Substring(4));
                m_OtherCfgValues.Add(val);
              }
              if (isSupportedCfg(uniqueID))
              {
                m_CfgNames.Add(uniqueID);
                m_CfgValues.Add(val);
              }
            }
          }
        }
      }
    }

    //import from INI file
    public void LoadUsersFromINI(string iniFilePath)
    {
      // Imports user sections from an INI file into the current list, merging with the users
      // already loaded. Global settings in the file are ignored, and nothing is stored until Save
      // runs.
      lock (m_SyncObject)
      {
        string[] arrLines;
        // File.ReadAllLines splits on whole line breaks, so no empty CR/LF fragments appear here;
        // a missing file throws out of the method.
        arrLines = File.ReadAllLines(iniFilePath);

        User u = null;
        for (int i = 0; i < arrLines.Length; ++i)
        {
          string section, key, val, uniqueID;

          Utils.QBParseConfig(arrLines[i], out section, out key, out uniqueID, out val);

          if (!string.IsNullOrEmpty(section))
          {
            // Each header resets the target. An exact "options" leaves no target, so its keys are
            // skipped.
            u = null;
            if (!section.Equals(QBCONFIGS_SECTION_GLOBAL, StringComparison.Ordinal))
            {
              u = FindUser(section);
              if (u != null)
              {
                // Answering Yes clears the existing user with Reset and refills it from the file;
                // No leaves that user untouched and skips the section's keys.
                if (MessageBox.Show(String.Format("User \"{0}\" is already configured. Do you want to overwrite the current user settings?", section),
                                     "Remote Connector for QuickBooks", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                  u.Reset();
                else
                  u = null;
              }
              else
              {
                u = new User(section);
                m_Users.Add(u);
              }
            }
            continue;
          }
          if (u == null || string.IsNullOrEmpty(key))
          {
            continue;
          }
          // AppName is not among the imported keys, so an imported user keeps its existing or
          // default AppName.
          if (key.Equals(CFG_PASS, StringComparison.OrdinalIgnoreCase))
          {
            // The file holds the password as typed, and what is kept is its Utils.GetSha256Hash
            // result, whereas Load keeps the registry value as read.
            u.Password = Utils.GetSha256Hash(val);
          }
          else if (key.Equals(CFG_COMPFILE, StringComparison.OrdinalIgnoreCase))
          {
            u.CompanyFile = val;
          }
          else if (key.Equals(CFG_CONNMODE, StringComparison.OrdinalIgnoreCase))
          {
            u.ConnMode = val;
          }
          else if (key.Equals(CFG_SOFTWARE, StringComparison.OrdinalIgnoreCase))
          {
            u.Software = val;
          }
          else if (key.Equals(CFG_AUTHMODE, StringComparison.OrdinalIgnoreCase))
          {
            u.AuthMode = val;
          }
          else if (key.Equals(CFG_PERMISSION, StringComparison.OrdinalIgnoreCase))
          {
            u.Permission = val;
          }
          else if (key.Equals(CFG_USERAUTHFLAG, StringComparison.OrdinalIgnoreCase))
          {
            u.AuthFlag = getIntValue(val, 0);
          }
          else if (key.Equals(CFG_AUTHORIZED, StringComparison.OrdinalIgnoreCase))
          {
            u.Authorized = getBoolValue(val, false);
          }
        }
        // Runs over all users, not only imported ones, and walks backwards so RemoveAt does not
        // shift entries still to be checked. Each user without a password and without Windows
        // authentication is dropped after a warning.
        for (int i = m_Users.Count - 1; i >= 0; i--)
        {
          if (string.IsNullOrEmpty(m_Users[i].Password) && !m_Users[i].IsWindowsAuth())
          {
            MessageBox.Show(String.Format("User \"{0}\" does not have a password and will not be imported.", m_Users[i].Name),
                                     "Remote Connector for QuickBooks", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            m_Users.RemoveAt(i);
          }
        }
      }
    }

    public void Save()
    {
      // Serializes everything into the same text format Load reads, replaces the registry contents
      // with it, then clears the unsaved-edit flag without raising Changed.
      lock (m_SyncObject)
      {
        StringBuilder sb = new StringBuilder();

        sb.Append(String.Join(Environment.NewLine, GLOBAL_HEADER));
        sb.Append(Environment.NewLine);
        // Global values are written in this fixed order as the stored strings, so text read by
        // Load goes back unchanged.
        sb.Append(Utils.QBWriteConfig(CFG_PORT, m_Port));
        sb.Append(Utils.QBWriteConfig(CFG_TIMEOUT, m_Timeout));
        sb.Append(Utils.QBWriteConfig(CFG_LOCALHOST, m_LocalHost));
        sb.Append(Utils.QBWriteConfig(CFG_SSLENALED, m_Sslenabled));
        sb.Append(Utils.QBWriteConfig(CFG_CERTTYPE, m_Sslcerttype));
        sb.Append(Utils.QBWriteConfig(CFG_CERTSTORE, m_Sslcertstore));
        sb.Append(Utils.QBWriteConfig(CFG_CERTPASS, m_Sslcertpassword));
        sb.Append(Utils.QBWriteConfig(CFG_CERTSUBJ, m_Sslcertsubject));
        sb.Append(Utils.QBWriteConfig(CFG_LOGENABLED, m_Logenabled));
        sb.Append(Utils.QBWriteConfig(CFG_LOGLEVEL, m_Loglevel));
        sb.Append(Utils.QBWriteConfig(CFG_LOGDIR, m_Logdir));
        sb.Append(Utils.QBWriteConfig(CFG_LOGFORMAT, m_Logformat));
        sb.Append(Utils.QBWriteConfig(CFG_LOGPORT, m_LogPort));
        sb.Append(Utils.QBWriteConfig(CFG_RUNASSERVICE, m_RunAsService, true));
        sb.Append(Utils.QBWriteConfig(CFG_PERSISTENTENABLED, m_PersistentEnabled));
        sb.Append(Utils.QBWriteConfig(CFG_ALLOWEDCLIENTS, m_AllowedClients));
        // Writes the property, not the field, so an empty value is saved as "true".
        sb.Append(Utils.QBWriteConfig(CFG_PROMPTFORREGPERMISSIONS, PromptForRegPermissions.ToString().ToLower()));
        sb.Append(Utils.QBWriteConfig(CFG_LOCAL_AUTH, m_LocalAuth));
        sb.Append(Utils.QBWriteConfig(CFG_PATH, m_Path));
        sb.Append(Utils.QBWriteConfig(CFG_MAXLOGLINES, m_MaxLogLines.ToString()));
        sb.Append(Utils.QBWriteConfig(CFG_IDLETIMEOUT, m_IdleTimeout));
        sb.Append(Utils.QBWriteConfig(CFG_MAXLOGSIZE, m_MaxLogSize.ToString()));
        sb.Append(Utils.QBWriteConfig(CFG_AUTOMATICRESTARTTIME, m_AutomaticRestartTime));
        // Unrecognised entries follow the known keys: first "CFG_" entries with their prefix
        // restored, then the SUPPORTED_CFGS entries.
        for (int i = 0; i < m_OtherCfgNames.Count; i++)
        {
          sb.Append(Utils.QBWriteConfig("CFG_" + m_OtherCfgNames[i], m_OtherCfgValues[i], true));
        }
        for (int i = 0; i < m_CfgNames.Count; i++)
        {
          sb.Append(Utils.QBWriteConfig(m_CfgNames[i], m_CfgValues[i], true));
        }
        sb.Append(Environment.NewLine);

        for (int i = 0; i < m_Users.Count; i++)
        {
          User u = m_Users[i];
          // The user section header is the bare user name, the form Load treats as a user section.
          sb.Append("[" + u.Name + "]" + Environment.NewLine);
          sb.Append(String.Join(Environment.NewLine, USER_HEADER));
          sb.Append(Environment.NewLine);

          sb.Append(Utils.QBWriteConfig(CFG_PASS, u.Password));
          sb.Append(Utils.QBWriteConfig(CFG_COMPFILE, u.CompanyFile));
          sb.Append(Utils.QBWriteConfig(CFG_APPNAME, u.AppName, true));
          sb.Append(Utils.QBWriteConfig(CFG_CONNMODE, u.ConnMode));
          sb.Append(Utils.QBWriteConfig(CFG_SOFTWARE, u.Software));
          sb.Append(Utils.QBWriteConfig(CFG_AUTHMODE, u.AuthMode));
          sb.Append(Utils.QBWriteConfig(CFG_PERMISSION, u.Permission));
          sb.Append(Utils.QBWriteConfig(CFG_USERAUTHFLAG, Convert.ToString(u.AuthFlag)));
          // Convert.ToString gives "True" or "False", which getBoolValue parses back because
          // bool.TryParse ignores case.
          sb.Append(Utils.QBWriteConfig(CFG_AUTHORIZED, Convert.ToString(u.Authorized), true));
          sb.Append(Environment.NewLine);
        }

        for (int i = 0; i < m_SSHReverseTunnels.Count; i++)
        {
          SSHReverseTunnelConfig tunnelconfig = m_SSHReverseTunnels[i];
          // The tunnel's registry key is named after TunnelName.
          string tunnelKeyPath = Utils.GetKeyPath() + "\\SSHReverseTunnels\\" + tunnelconfig.TunnelName;
          // These three values are read back from the tunnel's existing registry key before
          // writing. What gets saved for them is the registry value, or false, 0 and 5 when the
          // key has none, and not a value set on the object.
          tunnelconfig.AutoReconnect = getBoolValue(Convert.ToString(Convert.ToBoolean(Utils.RegReadValue(tunnelKeyPath, CFG_SSHRT_AUTORECONNECT, "false"))), false);
          tunnelconfig.AutoRetryCount = getIntValue(Convert.ToString(Utils.RegReadValue(tunnelKeyPath, CFG_SSHRT_AUTORETRYCOUNT, "0")), 0);
          tunnelconfig.AutoRetryInterval = getIntValue(Convert.ToString(Utils.RegReadValue(tunnelKeyPath, CFG_SSHRT_AUTORETRYINTERVAL, "5")), 5);
          // A tunnel named Office gets the header "[SSHReverseTunnel_Office]", which Load and
          // WriteConfigToRegistry recognise by its prefix.
          sb.Append("[" + QBCONFIGS_SECTION_SSHRT + "_" + tunnelconfig.TunnelName + "]" + Environment.NewLine);
          sb.Append(String.Join(Environment.NewLine, SSHRT_HEADER));
          sb.Append(Environment.NewLine);

          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_ENABLED, Convert.ToString(tunnelconfig.Enabled)));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_AUTHMODE, Convert.ToString(tunnelconfig.AuthMode)));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_AUTORECONNECT, Convert.ToString(tunnelconfig.AutoReconnect)));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_AUTORETRYCOUNT, Convert.ToString(tunnelconfig.AutoRetryCount)));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_AUTORETRYINTERVAL, Convert.ToString(tunnelconfig.AutoRetryInterval)));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_LISTENINGPORT, Convert.ToString(tunnelconfig.ListeningPort)));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_NAME, tunnelconfig.TunnelName));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_USER, tunnelconfig.User));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_CERTSTORE, tunnelconfig.CertStore));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_CERTSTOREPASSWORD, tunnelconfig.CertStorePassword));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_CERTSTORETYPE, Convert.ToString((object)tunnelconfig.CertStoreType)));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_CERTSUBJECT, tunnelconfig.CertSubject));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_PASSWORD, tunnelconfig.Password));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_SERVERHOST, tunnelconfig.SSHHost));
          sb.Append(Utils.QBWriteConfig(CFG_SSHRT_SERVERPORT, Convert.ToString(tunnelconfig.SSHPort)));
          sb.Append(Environment.NewLine);
        }
        string conf = sb.ToString();
        try
        {
          // A denied registry write is retried through Program.RunAsAdmin, which receives the
          // whole text as Base64 of its Encoding.Default bytes. A nonzero result rethrows the
          // caught exception.
          WriteConfigToRegistry(conf);
        }
        catch (UnauthorizedAccessException ex)
        {
          string base64 = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(conf));
          if (Program.RunAsAdmin(true, "WriteConfigToRegistry", new string[] { base64 }) != 0)
            throw ex;
        }
        catch (System.Security.SecurityException ex)
        {
          string base64 = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(conf));
          if (Program.RunAsAdmin(true, "WriteConfigToRegistry", new string[] { base64 }) != 0)
            throw ex;
        }
        // Reached only after a direct or elevated write succeeded; passing false never raises
        // Changed.
        MarkChanged(false);
      }
    }

    /// <summary>
    /// Raises Changed only on the step from unchanged to changed. Two edits in a row fire once, and
    /// after Save sets false, the next edit fires again.
    /// </summary>
    public void MarkChanged(bool changed)
    {
      bool change = changed && !m_IsChanged;
      m_IsChanged = changed;
      if (change)
      {
        if (Changed != null)
          Changed(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Null, empty or non-numeric text gives defaultValue; for example "abc" with default 5 gives
    /// 5, while "-3" gives -3.
    /// </summary>
    private int getIntValue(string str, int defaultValue)
    {
      int n = 0;
      if (!string.IsNullOrEmpty(str) && int.TryParse(str, out n))
        return n;
      else
        return defaultValue;
    }

    /// <summary>
    /// bool.TryParse accepts "true" and "false" in any case, so "TRUE" gives true while "1" or
    /// "yes" give defaultValue.
    /// </summary>
    private bool getBoolValue(string str, bool defaultValue)
    {
      bool b = false;
      if (!string.IsNullOrEmpty(str) && bool.TryParse(str, out b))
        return b;
      else
        return defaultValue;
    }

    /// <summary>
    /// Case-insensitive invariant match against SUPPORTED_CFGS.
    /// </summary>
    private bool isSupportedCfg(string name)
    {
      for (int i = 0; i < SUPPORTED_CFGS.Length; ++i)
      {
        if (string.Compare(SUPPORTED_CFGS[i], name, true, CultureInfo.InvariantCulture) == 0)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Case-insensitive lookup in BOOL_SETTINGS; the registry code uses it to choose DWORD 0/1
    /// storage.
    /// </summary>
    private bool isBoolSettingsCfg(string name)
    {
      for (int i = 0; i < BOOL_SETTINGS.Length; ++i)
      {
        if (string.Compare(BOOL_SETTINGS[i], name, true, CultureInfo.InvariantCulture) == 0)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Case-insensitive lookup in INT_SETTINGS; the registry code uses it to choose numeric DWORD
    /// storage.
    /// </summary>
    private bool isIntSettingsCfg(string name)
    {
      for (int i = 0; i < INT_SETTINGS.Length; ++i)
      {
        if (string.Compare(INT_SETTINGS[i], name, true, CultureInfo.InvariantCulture) == 0)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Maps the text form of a store type, trimmed and in any case, to its QBCONST number. Null and
    /// unrecognised text both give PFX; for example " Machine " gives the machine type and "file"
    /// gives PFX.
    /// </summary>
    public int ConvertCertTypeToInt(string certType)
    {
      if (certType == null)
        return (int)QBCONST.QB_CERT_STORE_TYPE_PFX;
      certType = certType.Trim().ToLower();
      if (certType.Equals("pfx", StringComparison.OrdinalIgnoreCase))
        return (int)QBCONST.QB_CERT_STORE_TYPE_PFX;
      if (certType.Equals("user", StringComparison.OrdinalIgnoreCase))
        return (int)QBCONST.QB_CERT_STORE_TYPE_USER;
      if (certType.Equals("machine", StringComparison.OrdinalIgnoreCase))
        return (int)QBCONST.QB_CERT_STORE_TYPE_MACHINE;
      return (int)QBCONST.QB_CERT_STORE_TYPE_PFX;
    }

    /// <summary>
    /// Inverse of ConvertCertTypeToInt for the three known types; any other number throws rather
    /// than falling back.
    /// </summary>
    public string ConvertCertTypeToStr(int certType)
    {
      if (certType == (int)QBCONST.QB_CERT_STORE_TYPE_PFX)
        return "pfx";
      if (certType == (int)QBCONST.QB_CERT_STORE_TYPE_USER)
        return "user";
      if (certType == (int)QBCONST.QB_CERT_STORE_TYPE_MACHINE)
        return "machine";

      throw new Exception("Unsupported certificate store type.");
    }

    /// <summary>
    /// Succeeds only when Utils.QBFindIniFile reports success and both resulting files exist on
    /// disk. The exe name is set even when that existence check then fails.
    /// </summary>
    private bool initFilePath()
    {
      if (!Utils.QBFindIniFile(ref m_IniFilePath, ref m_ExeFilePath))
        return false;
      m_ExeFileName = Utils.QBGetFileName(m_ExeFilePath);
      return File.Exists(m_IniFilePath) && File.Exists(m_ExeFilePath);
    }

    /// <summary>
    /// Same as initFilePath but for the exe only; Load throws when this returns false.
    /// </summary>
    private bool initExeFilePath()
    {
      if (!Utils.QBFindExeFile(ref m_ExeFilePath))
        return false;
      m_ExeFileName = Utils.QBGetFileName(m_ExeFilePath);
      return File.Exists(m_ExeFilePath);
    }

    /// <summary>
    /// Raised by MarkChanged on the first edit after a load or save.
    /// </summary>
    public event EventHandler Changed;

    /// <summary>
    /// Returns each setting converted from its raw string, with a fallback when it is missing or
    /// malformed: Port 8166, Timeout 60, LogLevel 3, LogFormat daily, IdleTimeout 30,
    /// PromptForRegPermissions true and other booleans false. Strings come back as stored, and
    /// names without a case throw NotSupportedException.
    /// </summary>
    public object GetData(string name)
    {
      switch (name)
      {
        case Configs.CFG_PORT:
          return getIntValue(m_Port, 8166);
        case Configs.CFG_TIMEOUT:
          return getIntValue(m_Timeout, 60);
        case Configs.CFG_SSLENALED:
          return getBoolValue(m_Sslenabled, false);
        case Configs.CFG_CERTTYPE:
          return m_Sslcerttype;
        case Configs.CFG_CERTSTORE:
          return m_Sslcertstore;
        case Configs.CFG_CERTPASS:
          return m_Sslcertpassword;
        case Configs.CFG_CERTSUBJ:
          return m_Sslcertsubject;
        case Configs.CFG_LOGENABLED:
          return getBoolValue(m_Logenabled, false);
        case Configs.CFG_LOGLEVEL:
          return getIntValue(m_Loglevel, 3);
        case Configs.CFG_LOGDIR:
          return m_Logdir;
        case Configs.CFG_LOGFORMAT:
          return getIntValue(m_Logformat, LOGFORMAT_DAILY);
        case Configs.CFG_LOCALHOST:
          return m_LocalHost;
        case Configs.CFG_RUNASSERVICE:
          return getBoolValue(m_RunAsService, false);
        case Configs.CFG_PERSISTENTENABLED:
          return getBoolValue(m_PersistentEnabled, false);
        case Configs.CFG_IDLETIMEOUT:
          return getIntValue(m_IdleTimeout, 30);
        case Configs.CFG_ALLOWEDCLIENTS:
          return m_AllowedClients;
        case Configs.CFG_PROMPTFORREGPERMISSIONS:
          return getBoolValue(m_PromptForRegPermissions, true);
        case Configs.CFG_MAXLOGSIZE:
          // MaxLogSize is already an int field, so it is returned without conversion.
          return m_MaxLogSize;
      }
      throw new NotSupportedException("Can not find data '" + name + "'.");
    }

    /// <summary>
    /// Edits one setting by name and marks the instance changed only when the new value differs
    /// from GetData's typed result.
    /// </summary>
    public void SetData(string name, object val)
    {
      // Equals compares boxed values, so val must have the type GetData returns. An int 8166
      // against the default port returns early, but the string "8166" does not and is stored and
      // marked changed. Unknown names throw here, from GetData.
      if (GetData(name).Equals(val))
        return;

      switch (name)
      {
        case Configs.CFG_PORT:
          m_Port = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_TIMEOUT:
          m_Timeout = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_SSLENALED:
          // Boolean settings are stored lowercased, matching the "true"/"false" text that
          // RunAsService and getBoolValue compare.
          m_Sslenabled = val.ToString().ToLower();
          MarkChanged(true);
          break;
        case Configs.CFG_CERTTYPE:
          m_Sslcerttype = val.ToString(); 
          MarkChanged(true);
          break;
        case Configs.CFG_CERTSTORE:
          m_Sslcertstore = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_CERTPASS:
          m_Sslcertpassword = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_CERTSUBJ:
          m_Sslcertsubject = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_LOGENABLED:
          m_Logenabled = val.ToString().ToLower();
          MarkChanged(true);
          break;
        case Configs.CFG_LOGLEVEL:
          m_Loglevel = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_LOGDIR:
          m_Logdir = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_LOGFORMAT:
          m_Logformat = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_RUNASSERVICE:
          m_RunAsService = val.ToString().ToLower();
          MarkChanged(true);
          break;
        case Configs.CFG_PERSISTENTENABLED:
          m_PersistentEnabled = val.ToString().ToLower();
          MarkChanged(true);
          break;
        case Configs.CFG_IDLETIMEOUT:
          m_IdleTimeout = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_ALLOWEDCLIENTS:
          m_AllowedClients = val.ToString();
          MarkChanged(true);
          break;
        case Configs.CFG_PROMPTFORREGPERMISSIONS:
          m_PromptForRegPermissions = val.ToString().ToLower();
          MarkChanged(true);
          break;
        case Configs.CFG_MAXLOGSIZE:
          // int.Parse throws on non-numeric text, leaving the field unchanged and no change
          // marked.
          m_MaxLogSize = int.Parse(val.ToString());
          MarkChanged(true);
          break;
        // Reached by names that GetData accepts but this switch lacks, such as LocalHost, so
        // reading them works while setting them throws.
        default:
          throw new NotSupportedException("Can not find data '" + name + "'.");
      }
    }

    /// <summary>
    /// Writes the text to a new temp file and returns its path. On failure the file is removed,
    /// ignoring errors from the delete, and the exception is rethrown.
    /// </summary>
    private static string WriteConfigToTempFile(string configs)
    {
      string tempFile = "";
      try
      {
        // GetTempFileName creates an empty file, which is deleted before WriteAllText creates it
        // again.
        tempFile = Path.GetTempFileName();
        if (File.Exists(tempFile))
          File.Delete(tempFile);
        File.WriteAllText(tempFile, configs);
      }
      catch (Exception ex)
      {
        try { if (File.Exists(tempFile)) File.Delete(tempFile); }
        catch (Exception) {}
        throw ex;
      } 
      return tempFile;
    }

    private string ReadConfigFromRegistry()
    {
      // Rebuilds the INI-style text from the registry: global values under the Utils.GetKeyPath
      // key, then one section per subkey of Users and of SSHReverseTunnels. Boolean keys become
      // lowercase true/false, integer keys become decimal text, and all others are read as
      // strings.
      StringBuilder sb = new StringBuilder();
      sb.Append(String.Join(Environment.NewLine, GLOBAL_HEADER));
      sb.Append(Environment.NewLine);
      //General
      string keypath = Utils.GetKeyPath();
      // A null result leaves only the header in the text, so Load applies no stored values.
      string[] cfgNames = Utils.RegGetValueNames(keypath);
      if (cfgNames == null)//doesn't exist, in upgrade case before first save settings is sall, registry doesn't exist
        return sb.ToString();
      for (int i = 0; i < cfgNames.Length; i++)
      {
        try
        {
          // A global value that fails to convert, such as a non-string value outside both lists
          // where the cast fails, shows an error box and is skipped while the rest continue.
          if (Instance.isBoolSettingsCfg(cfgNames[i]))
          {
            // Convert.ToBoolean turns a stored DWORD into true for any nonzero number, and the
            // result is lowercased to match the text Load expects.
            sb.Append(Utils.QBWriteConfig(cfgNames[i], Convert.ToString(Convert.ToBoolean(Utils.RegReadValue(Utils.GetKeyPath(), cfgNames[i], "false"))).ToLower()));
          }
          else if (Instance.isIntSettingsCfg(cfgNames[i]))
          {
            sb.Append(Utils.QBWriteConfig(cfgNames[i], Convert.ToString(Utils.RegReadValue(Utils.GetKeyPath(), cfgNames[i], "0"))));
          }
          else
          {
            sb.Append(Utils.QBWriteConfig(cfgNames[i], (string)Utils.RegReadValue(Utils.GetKeyPath(), cfgNames[i], "")));
          }
        }
        catch(Exception ex)
        {
          MessageBox.Show(String.Format("Error parsing setting \"{0}\": {1}", cfgNames[i], ex.ToString()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      sb.Append(Environment.NewLine);
      //User
      keypath = Utils.GetKeyPath() + "\\Users";
      cfgNames = Utils.RegGetSubKeyNames(keypath);
      // A missing Users key gives no user sections, and tunnel sections are still read. A user key
      // that has no values returns early.
      if (cfgNames == null)
        cfgNames = new string[0];
      // Unlike the global loop, user values are not wrapped in a try, so a conversion error here
      // ends the whole read and Load.
      for (int i = 0; i < cfgNames.Length; i++)
      {
        string userKeyPath = keypath + "\\" + cfgNames[i];
        // The subkey name becomes the section header, so each user is rebuilt under its own name.
        sb.Append("[" + cfgNames[i] + "]" + Environment.NewLine);
        sb.Append(String.Join(Environment.NewLine, USER_HEADER));
        sb.Append(Environment.NewLine);
        string[] useroptNames = Utils.RegGetValueNames(userKeyPath);
        if (useroptNames == null)
          return sb.ToString();
        for (int j = 0; j < useroptNames.Length; j++)
        {
          if (Instance.isBoolSettingsCfg(useroptNames[j]))
          {
            sb.Append(Utils.QBWriteConfig(useroptNames[j], Convert.ToString(Convert.ToBoolean(Utils.RegReadValue(userKeyPath, useroptNames[j], "false"))).ToLower()));
          }
          else if (Instance.isIntSettingsCfg(useroptNames[j]))
          {
            sb.Append(Utils.QBWriteConfig(useroptNames[j], Convert.ToString(Utils.RegReadValue(userKeyPath, useroptNames[j], "0"))));
          }
          else
          {
            sb.Append(Utils.QBWriteConfig(useroptNames[j], (string)Utils.RegReadValue(userKeyPath, useroptNames[j], "")));
          }
        }
        sb.Append(Environment.NewLine);
      }

      //SSHReverseTunnel
      keypath = Utils.GetKeyPath() + "\\SSHReverseTunnels";
      cfgNames = Utils.RegGetSubKeyNames(keypath);
      // A missing tunnels key ends the text after the users.
      if (cfgNames == null)//doesn't exist, in upgrade case before first save settings is sall, registry doesn't exist
        return sb.ToString();
      for (int i = 0; i < cfgNames.Length; i++)
      {
        string keyPath = keypath + "\\" + cfgNames[i];
        // The header is rebuilt from the subkey name; a tunnel key with no values ends the text
        // there, as for users.
        sb.Append("[" + QBCONFIGS_SECTION_SSHRT + "_" + cfgNames[i] + "]" + Environment.NewLine);
        sb.Append(String.Join(Environment.NewLine, SSHRT_HEADER));
        sb.Append(Environment.NewLine);
        string[] useroptNames = Utils.RegGetValueNames(keyPath);
        if (useroptNames == null)
          return sb.ToString();
        for (int j = 0; j < useroptNames.Length; j++)
        {
          if (Instance.isBoolSettingsCfg(useroptNames[j]))
          {
            sb.Append(Utils.QBWriteConfig(useroptNames[j], Convert.ToString(Convert.ToBoolean(Utils.RegReadValue(keyPath, useroptNames[j], "false"))).ToLower()));
          }
          else if (Instance.isIntSettingsCfg(useroptNames[j]))
          {
            sb.Append(Utils.QBWriteConfig(useroptNames[j], Convert.ToString(Utils.RegReadValue(keyPath, useroptNames[j], "0"))));
          }
          else
          {
            sb.Append(Utils.QBWriteConfig(useroptNames[j], (string)Utils.RegReadValue(keyPath, useroptNames[j], "")));
          }
        }
        sb.Append(Environment.NewLine);
      }

      return sb.ToString();
    }

    public static void WriteConfigToRegistry(string configs)
    {
      // Replaces the whole stored tree with the text's contents. It deletes the tree first,
      // ignoring any error, then walks the lines, creating a key for each user or tunnel section
      // and writing each value under the key of the current section.
      try
      {
        Utils.RegDeleteQBConnectorTree();
      }
      catch(Exception){}
      // Splitting per newline character leaves empty entries, which are skipped along with other
      // lines that give no key.
      string[] arrLines = configs.Split(Environment.NewLine.ToCharArray());

      // Lines before any header and lines under "[options]" leave user and tunnel false, so they
      // go to the root key.
      bool global = false, user = false, tunnel = false;
      string username = "", tunnelname = "", keypath = "", tunnelkeypath = "";
      for (int i = 0; i < arrLines.Length; ++i)
      {
        string section, key, val, uniqueID;

        Utils.QBParseConfig(arrLines[i], out section, out key, out uniqueID, out val);
        if (!string.IsNullOrEmpty(section))
        {
          tunnel = section.StartsWith("SSHReverseTunnel_", StringComparison.OrdinalIgnoreCase);
          global = section.Equals(QBCONFIGS_SECTION_GLOBAL, StringComparison.OrdinalIgnoreCase);
          user = !global && !tunnel;
          if (user)
          {
            username = section;
            keypath = Utils.GetKeyPath() + "\\Users\\" + username;
            Utils.RegCreateKeyPath(keypath);
          }
          if(tunnel)
          {
            // Removes the prefix and its underscore, so "SSHReverseTunnel_Office" gives "Office".
            tunnelname = section.Substring(QBCONFIGS_SECTION_SSHRT.Length + 1);
            tunnelkeypath = Utils.GetKeyPath() + "\\SSHReverseTunnels\\" + tunnelname;
            Utils.RegCreateKeyPath(tunnelkeypath);
          }
          continue;
        }
        if (string.IsNullOrEmpty(key))
        {
          continue;
        }
        if (user || tunnel)
        {
          if (Instance.isBoolSettingsCfg(key))
          {
            // Booleans become DWORD 1 or 0. Convert.ToBoolean and Convert.ToInt32 throw on text
            // they cannot parse, which ends the write after the old tree was already deleted.
            Utils.RegWriteValue((user ? keypath : tunnelkeypath), key, Convert.ToInt32(Convert.ToBoolean(val)));
          }
          else if (Instance.isIntSettingsCfg(key))
          {
            Utils.RegWriteValue((user ? keypath : tunnelkeypath), key, Convert.ToInt32(val));
          }
          else
          {
            Utils.RegWriteValue((user ? keypath : tunnelkeypath), key, val);
          }
        }
        else
        {
          if (Instance.isBoolSettingsCfg(key))
          {
            Utils.RegWriteValue(Utils.GetKeyPath(), key, Convert.ToInt32(Convert.ToBoolean(val)));
          }
          else if (Instance.isIntSettingsCfg(key))
          {
            Utils.RegWriteValue(Utils.GetKeyPath(), key, Convert.ToInt32(val));
          }
          else
          {
            Utils.RegWriteValue(Utils.GetKeyPath(), key, val);
          }
        }
      }
      return;
    }

    internal static void SetTrustedSSHHostKey(string key, string value)
    {
      // Stores a host key under the TrustedSSHHostKeys subkey, creating the subkey first; the
      // value name is what GetTrustedSSHHostKey later splits into host and port.
      Utils.RegCreateSubFolder(CFG_TRUSTEDSSHHOSTKEYS);
      Utils.RegWriteValue(Utils.GetKeyPath() + "\\" + CFG_TRUSTEDSSHHOSTKEYS, key, value);
    }

    internal static string GetTrustedSSHHostKey(string sshuser, string sshhost, string sshport)
    {
      // Looks up a stored host key by host and port using exact string comparison, skipping names
      // that start with "CFG_". Returns null when the subkey is missing or nothing matches.
      string cfgValue = null;
      string keyPath = Utils.GetKeyPath() + "\\" + CFG_TRUSTEDSSHHOSTKEYS;
      string[] cfgNames = Utils.RegGetValueNames(keyPath);
      if (cfgNames == null)
        return null;
      foreach (string name in cfgNames)
      {
        if (name.StartsWith("CFG_"))
          continue;

        cfgValue = (string)Utils.RegReadValue(keyPath, name, "");
        string regSSHHost = "";
        string regSSHPort = "22";
        // A name like "myhost:2222" gives host "myhost" and port "2222". A name with no colon
        // keeps port "22", so the caller must pass sshport as "22" to match it.
        int i = name.LastIndexOf(":");
        // The test is i > 0 rather than >= 0, so a name starting with a colon is used whole as the
        // host, with port 22.
        if (i > 0)
        {
          regSSHHost = name.Substring(0, i);
          regSSHPort = name.Substring(i + 1);
        }
        else
        {
          regSSHHost = name;
        }
        if (regSSHHost == sshhost && regSSHPort == sshport)
        {
          return cfgValue;
        }
      }
      return null;
    }

    public static void RefreshConfigFile(string tempFile, string cfgFile)
    {
      // Replaces cfgFile with tempFile by deleting the old file and then moving the new one; if
      // the move fails, the old file is already gone.
      if (File.Exists(cfgFile))
        File.Delete(cfgFile);
      File.Move(tempFile, cfgFile);
    }
  }
}
