/*
 * Collects the application's log output and carries simple commands between processes over a
 * syslog client bound to the loopback address. Log formats a line with a timestamp and a level
 * tag, and InnerLog drops the line when its level is above the configured one. Otherwise InnerLog
 * raises OnLog and appends the line to a dated text file under the configured directory. Incoming
 * packets arrive through the ISyslogEvents callbacks, and FirePacketIn routes them by facility
 * code to logging, to OnActiveMainForm or to a configuration reload. The constructor reads the
 * settings before binding the local port, and nothing is received until Start activates the
 * client.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace nsoftware.ZenviRio
{
    internal sealed class Commander : App.Networking.ISyslogEvents, IDisposable
    {
        /// <summary>
        /// Syslog facility codes that FirePacketIn switches on. A sending process has to use the
        /// same numbers for its messages to be routed.
        /// </summary>
        public const int FACILITY_QBSERVICE_LOG = 24;
        public const int FACILITY_QBCONNECTOR_COMMAND = 25;
        public const int FACILITY_QBSERVICE_NOTIFICATION = 26;
        public const int FACILITY_QBMONITOR_LOG = 27;

        /// <summary>
        /// Texts compared against incoming packet text: COMMAND_ACTIVE by exact match,
        /// COMMAND_CONFIGS_CHANGED ignoring case.
        /// </summary>
        public const string COMMAND_ACTIVE = "Remote Connector Active.";
        public const string COMMAND_CONFIGS_CHANGED = "Remote Connector registry configs changed.";

        /// <summary>
        /// Carries one message and its numeric level to OnLog subscribers. Lines from Log already
        /// hold the timestamp, the tag and a trailing newline, while packets on facility 24 pass
        /// their raw text.
        /// </summary>
        internal sealed class LogEventArgs : EventArgs
        {
            private int m_Level = 0;
            private string m_Msg = "";

            public LogEventArgs(int level, string msg)
            {
                m_Level = level;
                m_Msg = msg;
            }

            public int Level
            {
                get { return m_Level; }
            }

            public string Message
            {
                get { return m_Msg; }
            }
        }

        public event EventHandler<LogEventArgs> OnLog;
        public event EventHandler OnActiveMainForm;
        public event EventHandler OnConfigsChanged;

        /// <summary>
        /// Single shared instance, created on first access to Instance; the getter takes no lock.
        /// </summary>
        private static Commander m_Instance = null;

        private App.Networking.SyslogClient m_SysLog = null;
        /// <summary>
        /// Handed to the syslog client at construction; this class never locks on it itself.
        /// </summary>
        private object m_SyncObj = null;

        private int m_LogFormat = 0;
        private bool m_LogToFile = false;
        private int m_LogLevel = 0;
        private string m_LogDir = "";
        private int m_LogPort = 0;

        /// <summary>
        /// Tags indexed by level number 0 to 5. Log uses an empty tag for any level outside this
        /// range.
        /// </summary>
        string[] m_LogLevels = { "", //QBCONNECTOR_LOG_OFF
                        "[ERROR] ", //QBCONNECTOR_LOG_ERROR
                        "[WARN] ", //QBCONNECTOR_LOG_WARN
                        "[INFO] ", //QBCONNECTOR_LOG_INFO
                        "[VERB] "  , //QBCONNECTOR_LOG_VERB
                        "[DEBUG]"};

        /// <summary>
        /// Order matters here. The client is created with this object as its event sink,
        /// LoadConfigs(false) fills m_LogPort without restarting anything, and only then is the
        /// local port set. The client is not activated here.
        /// </summary>
        Commander()
        {
            m_SyncObj = new object();
            m_SysLog = new App.Networking.SyslogClient(this, m_SyncObj);              
            m_SysLog.SetLocalHost(System.Net.IPAddress.Loopback.ToString());
            m_SysLog.SetRemoteHost(System.Net.IPAddress.Loopback.ToString());
            LoadConfigs(false);
            m_SysLog.SetLocalPort(m_LogPort);
        }

        public static Commander Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new Commander();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Activates the client on its current local port. A failure is logged through
        /// Log.Exception and swallowed, so the caller carries on without incoming packets.
        /// </summary>
        public void Start()
        {
            try
            {
                m_SysLog.SetActive(true);
            }
            catch (Exception ex)
            {
                string msg = "Failed to start listen log port.";
                nsoftware.ZenviRio.Log.Exception(msg, ex);
            }
        }

        public void Stop()
        {
            if (m_SysLog.IsActive()) m_SysLog.SetActive(false);
        }

        /// <summary>
        /// Reads the log settings from Configs, and each cast throws InvalidCastException if a
        /// stored value has another type. With reload true and a changed port, the client is
        /// deactivated if it was listening, rebound to the new port and activated through Start, so
        /// it ends up listening even if it was stopped before.
        /// </summary>
        public void LoadConfigs(bool reload)
        {
            m_LogFormat = (int)Configs.Instance.GetData("LogFormat");
            m_LogToFile = (bool)Configs.Instance.GetData("LogEnabled");
            m_LogLevel = (int)Configs.Instance.GetData("LogLevel");
            m_LogDir = (string)Configs.Instance.GetData("LogDir");
            m_LogPort = Configs.Instance.LogPort;
            if (reload && m_SysLog.GetLocalPort() != m_LogPort)
            {
                bool isListening = m_SysLog.IsActive();
                if (isListening) m_SysLog.SetActive(false);
                m_SysLog.SetLocalPort(m_LogPort);
                Start();
            }
        }

        /// <summary>
        /// Uses the client as a sender: with local port 0 and the log port as remote port, it sends
        /// COMMAND_ACTIVE to loopback, so a Commander listening on that port in another process
        /// raises OnActiveMainForm. The client is then deactivated, and its local port stays 0.
        /// </summary>
        public void ActiveMainForm()
        {
            m_SysLog.SetLocalPort(0);
            m_SysLog.SetRemotePort(m_LogPort);
            m_SysLog.SendMessage(FACILITY_QBCONNECTOR_COMMAND, 0, COMMAND_ACTIVE);
            m_SysLog.SetActive(false);
        }

        public int LogLevel { get { return m_LogLevel; } }

        /// <summary>
        /// Trim strips any trailing CR/LF before the EndsWith test, so a newline is appended to
        /// every message. Example: level 2 with "Disk full" gives "[MM/dd/yyyy hh:mm:ss] [WARN]
        /// Disk full" plus a newline, with hh on a 12-hour clock. Level 5 puts "[DEBUG]" directly
        /// before the text with no space.
        /// </summary>
        public void Log(int level, string msg)
        {
            if (!msg.Trim().EndsWith(Environment.NewLine)) msg = msg + Environment.NewLine;
            string timeStr = DateTime.Now.ToString("[MM/dd/yyyy hh:mm:ss]");
            string levelStr = level < 0 || level >= m_LogLevels.Length ? "" : m_LogLevels[level];
            string msgFinal = string.Format("{0} {1}{2}", timeStr, levelStr, msg);
            InnerLog(level, msgFinal);
        }

        /// <summary>
        /// With a configured level of 3 (INFO), lines at levels 4 and 5 are discarded and levels 0
        /// to 3 pass. A passing line goes to OnLog subscribers first and then to the file.
        /// </summary>
        private void InnerLog(int level, string msgs)
        {
            if (level > m_LogLevel) return;
            if (OnLog != null)
            {
                OnLog(this, new LogEventArgs(level, msgs));
            }
            writeLogToLogFile(level, msgs);
        }

        /// <summary>
        /// Writes only when file logging is enabled and a directory is set, and a missing directory
        /// is created first. If creation fails, SingleException logs the error at level 1, which
        /// can lead back here. That second pass tries creation once more, its repeat report is
        /// suppressed, and no write happens. Text is encoded as ASCII, so non-ASCII characters
        /// become '?'. The file is opened for append and shared for reading.
        /// </summary>
        private void writeLogToLogFile(int level, string msg)
        {
            if (string.IsNullOrEmpty(m_LogDir) || !m_LogToFile) return;
            if (!Directory.Exists(m_LogDir))
            {
                try
                {
                    Directory.CreateDirectory(m_LogDir);
                }
                catch (Exception ex)
                {
                    string errMsg = string.Format("Failed to create log directory '{0}'", m_LogDir);
                    nsoftware.ZenviRio.Log.SingleException(errMsg, ex);
                }
            }

            if (Directory.Exists(m_LogDir))
            {
                //Write logs.
                string logFile = GetLogFileName(m_LogFormat);
                if (string.IsNullOrEmpty(logFile)) return;
                FileStream fs = File.Open(logFile, FileMode.Append, FileAccess.Write, FileShare.Read);
                try
                {
                    byte[] data = Encoding.ASCII.GetBytes(msg);
                    fs.Write(data, 0, data.Length);
                }
                finally
                {
                    if (fs != null) fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns 0 when the file does not exist and -1 when reading its size fails; either value
        /// ends the rollover loop in GetLogFileName.
        /// </summary>
        private long GetFileSize(string fileName)
        {
            try
            {
                if (File.Exists(fileName)) return new FileInfo(fileName).Length;
            }
            catch (Exception)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Format 0 gives yyyy_MM_dd.txt, format 1 gives yyyy_ plus a week number of at least two
        /// digits, and format 2 gives yyyy_MM.txt. Any other format leaves the name empty, so the
        /// path is just ".txt" in the directory.
        /// </summary>
        private string GetLogFileName(int logFormat)
        {
            //yyyy_MM_dd
            //yyyy_wk
            //yyyy_MM
            string file = "";
            string fullName = "";
            if (logFormat == 0)
            {
                file = DateTime.Now.ToString("yyyy_MM_dd");
            }
            else if (logFormat == 1)
            {
                DateTime now = DateTime.Now;
                // The week containing January 1 (weeks start on Monday) counts as 0, so week 7 of
                // the calendar yields a name ending "_06".
                int week = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday) - 1;
                file = now.ToString("yyyy_") + (week < 10 ? "0" : "") + week;
            }
            else if (logFormat == 2)
            {
                file = DateTime.Now.ToString("yyyy_MM");
            }

            file = Path.Combine(m_LogDir, file);
            fullName = file + ".txt";
            // The limit is MaxLogLines times 1024*1024 bytes, so 2 gives 2097152. While the
            // candidate file is larger than that, name-1.txt, name-2.txt and so on are tried.
            // Every call restarts this search from the base name.
            if (Configs.Instance.MaxLogLines > 0)
            {
                long maxBytes = Configs.Instance.MaxLogLines * 1024 * 1024;
                for (int i = 1; GetFileSize(fullName) > maxBytes; i++)
                {
                    fullName = file + "-" + i + ".txt";
                }
            }
            return fullName;
        }



        #region Implement the component.
        /// <summary>
        /// Raised by the syslog client on an error and turned into a thrown exception whose message
        /// holds only the description, not the code.
        /// </summary>
        public void FireError(int errorCode, string description)
        {
            throw new Exception("Error in commander:" + description);
        }

        /// <summary>
        /// Facility 24 goes straight to OnLog with its severity as the level, with no filtering and
        /// no file output. Facility 27 goes through InnerLog, so it is filtered and written to the
        /// file. Facility 25 raises OnActiveMainForm only for the exact COMMAND_ACTIVE text.
        /// Facility 26 with the configs-changed text reloads Configs, then reloads this instance's
        /// settings (possibly rebinding the port) and raises OnConfigsChanged, unless Configs says
        /// to ignore the change. Other facilities are ignored.
        /// </summary>
        public void FirePacketIn(int facilityCode,
                                    string facility,
                                    int severityCode,
                                    string severity,
                                    string timestamp,
                                    string hostname,
                                    string message,
                                    bool conforms,
                                    byte[] packet,
                                    string sourceAddress,
                                    int sourcePort)
        {
            if (facilityCode == FACILITY_QBSERVICE_LOG)
            {
                if (OnLog != null)
                {
                    OnLog(this, new LogEventArgs(severityCode, message));
                }
            }
            else if (facilityCode == FACILITY_QBCONNECTOR_COMMAND)
            {
                if (message == COMMAND_ACTIVE && OnActiveMainForm != null)
                {
                    OnActiveMainForm(this, EventArgs.Empty);
                }
            }
            else if (facilityCode == FACILITY_QBMONITOR_LOG)
            {
                InnerLog(severityCode, message);
            }
            else if (facilityCode == FACILITY_QBSERVICE_NOTIFICATION)
            {
                if (message.Equals(COMMAND_CONFIGS_CHANGED, StringComparison.OrdinalIgnoreCase))
                {
                    if (Configs.Instance.IgnoreConfigsChanged) return;
                    Configs.Instance.Reload();
                    Instance.LoadConfigs(true);
                    if (OnConfigsChanged != null) OnConfigsChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The connection and SSL callbacks have no handling here.
        /// </summary>
        public void FireConnected(string remoteAddress, int remotePort, int statusCode, string description)
        {
        }

        public void FireDisconnected(string remoteAddress, int remotePort, int statusCode, string description)
        {
        }

        public void FireConnectionStatus(string connectionEvent, int statusCode, string description)
        {
        }

        public void FireSSLServerAuthentication(string remoteAddress, int remotePort, byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept)
        {
        }

        public void FireSSLClientAuthentication(string remoteAddress, int remotePort, byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept)
        {
        }

        public void FireSSLStatus(string remoteAddress, int remotePort, string message)
        {
        }
        #endregion

        /// <summary>
        /// Deactivates and disposes the client, then clears the reference, so repeated calls do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_SysLog != null)
            {
                if (m_SysLog.IsActive()) m_SysLog.SetActive(false);
                m_SysLog.Dispose();
                m_SysLog = null;
            }
        }
    }
}
