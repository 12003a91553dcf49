/*
 * Singleton syslog endpoint on the loopback address that receives packets through the
 * ISyslogEvents callbacks and routes each packet by facility code. Depending on the code, a packet
 * goes straight to log subscribers, fires the close handlers, or goes through a severity filter
 * that also appends a timestamped line to a rotating log file. All settings come from Configs. The
 * shared CallState carries the connection context, the log directory (Message), the listening port
 * (Code), the severity labels (Names) and the close event (Changed). LoadSettings(true) rebinds
 * the context only when the configured port has changed.
 */
namespace Codec
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using System.Net;
    using System.IO;
    using System.Globalization;
    using nsoftware.ZenviRio;
    using nsoftware.core;
    sealed class SyslogListener:ISyslogEvents,IDisposable
    {
        /// <summary>
        /// 设置日志文件的命名方式
        /// </summary>
        int fileNameMode;
        /// <summary>
        /// 设置是否将syslog message写入日志文件
        /// </summary>
        bool logToFile;
        /// <summary>
        /// service 设置的日志等级
        /// </summary>
        int maxSeverity;
        static SyslogListener instance;
        EventHandler<LogEventArgs> logReceived;
        ConfigurationHost.CallState state;
        private SyslogListener()
        {
            // Message briefly holds an address here, but LoadSettings replaces it with the
            // configured log directory before it is used.
            this.state = new ConfigurationHost.CallState();
            this.state.Context = null;
            this.state.Payload = null;
            this.fileNameMode = 0;
            this.logToFile = false;
            this.maxSeverity = 0;
            this.state.Message = "127.0.0.1";
            this.state.Code = 0;
            this.state.Names = new string[] { "Notice", "Info", "Debug", "Warning", "Error", "Critical" };
            this.state.Payload = new object();
            this.state.Context = new ConnectionContext(this, this.state.Payload);
            this.state.Context.SetRemoteHost(IPAddress.Loopback.ToString());
            this.state.Context.Open(IPAddress.Loopback.ToString());
            // Settings load without restart so the context is not toggled, and the local port is
            // bound afterwards from the loaded Code.
            LoadSettings(false);
            this.state.Context.SetLocalPort(this.state.Code);
        }
        /// <summary>
        /// Creates the listener on the first call; every later call returns that same object.
        /// </summary>
        public static SyslogListener GetInstance()
        {
            if (null == instance)
                instance = new SyslogListener();
            return instance;
        }
        public void TryStart()
        {
            try
            {
                // Failures to activate, for example a port already in use, are logged rather than
                // thrown, so callers continue with an inactive listener.
                this.state.Context.SetActive(true);
            }
            catch (Exception E)
            {
                ErrorLog.LogException(typeof(ErrorText).FullName, E);
            }
        }
        public void ProcessMessages()
        {
            if (this.state.Context.GetActive())
            {
                this.state.Context.SetActive(false);
            }
        }
        public void LoadSettings(bool restart)
        {
            this.fileNameMode = (int)Configs.Instance.GetData("LogFormat");
            this.logToFile = (bool)Configs.Instance.GetData("SendSyslogEnable");
            this.maxSeverity = (int)Configs.Instance.GetData("SyslogLevel");
            this.state.Message = (string)Configs.Instance.GetData("LogDir");
            this.state.Code = Configs.Instance.LogPort;
            // The context is rebinding only when the port differs. It is deactivated before the
            // port changes and reactivated through TryStart.
            if (restart)
            {
                if (false == this.state.Context.GetLocalPort().Equals(this.state.Code))
                {
                    if (this.state.Context.GetActive())
                    {
                        this.state.Context.SetActive(false);
                    }
                    this.state.Context.SetLocalPort(this.state.Code);
                    this.TryStart();
                }
            }
        }
        public void ProcessInput()
        {
            // Local port 0 unbinds the listener port so that the configured port can be used as
            // the destination for this single send. The context is then left inactive.
            this.state.Context.SetLocalPort(0);
            this.state.Context.SetRemotePort(this.state.Code);
            this.state.Context.SendTo(25, 0, "NSAccessOccurredEventID");
            this.state.Context.SetActive(false);
        }
        public int GetMaxSeverity()
        {
            int level = this.maxSeverity;
            return level;
        }
        public void WriteLog(int severity, string message)
        {
            string text;
            string time;
            // Forces a trailing CRLF so each entry occupies exactly one line in the log file.
            if (!message.EndsWith("\r\n"))
                message = message + "\r\n";
            time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            // Severity indexes Names, so 3 gives "[time] Warning: text". A negative value or a
            // value of 6 or more gets an empty label.
            if (severity >= 0 && severity < this.state.Names.Length)
                text = String.Format("[{0}] {1}: {2}", time, this.state.Names[severity], message);
            else
                text = String.Format("[{0}] {1}: {2}", time, "", message);
            Publish(severity, text);
        }
        void Publish(int severity, string message)
        {
            // Higher numbers are dropped. With maxSeverity 2, a severity 3 entry reaches neither
            // subscribers nor the file.
            if (severity > maxSeverity)
                return;
            if (null != logReceived)
                logReceived(this, new LogEventArgs(severity, message));
            AppendToFile(severity, message);
        }
        void AppendToFile(int severity, string message)
        {
            // File output needs both a directory and the enable flag.
            if (String.IsNullOrEmpty(this.state.Message) || !this.logToFile)
                return;
            if (!Directory.Exists(this.state.Message))
            {
                try
                {
                    Directory.CreateDirectory(this.state.Message);
                }
                catch (Exception E1)
                {
                    // A failed create is logged once per directory path, and the re-check below
                    // then skips the write.
                    ErrorLog.LogErrorOnce("ApplyCurrentSettings" + this.state.Message, E1);
                }
            }
            if (!Directory.Exists(this.state.Message))
                return;
            string fileName = this.GetLogFileName(this.fileNameMode);
            if (String.IsNullOrEmpty(fileName))
                return;
            string filePath = Path.Combine(this.state.Message, fileName);
            // Opening in Append mode creates the file if needed. FileShare.Read lets viewers read
            // the file while it is being written.
            using (FileStream file = File.Open(filePath, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                byte[] data = Encoding.Default.GetBytes(message);
                file.Write(data, 0, data.Length);
            }
        }
        string GetLogFileName(int mode)
        {
            string fileName = "NumberpadSyslogCore";
            if (mode == 0)
                fileName = DateTime.Now.ToString("yyyyMMdd") + ".log";
            else if (mode == 1)
            {
                DateTime now = DateTime.Now;
                // Weeks start on Monday and are counted from 0 after subtracting 1. A week value
                // of 5 becomes "05", giving "<year>05.log".
                int week = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstDay, DayOfWeek.Monday) - 1;
                fileName = now.ToString("yyyy") + (week < 10 ? "0" : "") + week + ".log";
            }
            else if (mode == 2)
                fileName = DateTime.Now.ToString("yyyyMMdd") + ".log";
            // Modes other than 0, 1 and 2 return the fixed default name, which has no extension.
            return fileName;
        }
        public void AddLogHandler(EventHandler<LogEventArgs> handler)
        {
            logReceived += handler;
        }
        public void AddCloseHandler(EventHandler handler)
        {
            // Close handlers are raised from FirePacketIn when a facility 25 message contains
            // "Firewall Block".
            this.state.Changed += handler;
        }
        public void Dispose()
        {
            // Deactivates before disposing, and nulls the context so a second Dispose does
            // nothing.
            if (null != this.state.Context)
            {
                if (this.state.Context.GetActive())
                {
                    this.state.Context.SetActive(false);
                }
                this.state.Context.Dispose();
                this.state.Context = null;
            }
        }
        public void FireError(int errorCode, string description)
        {
            // Library errors become exceptions carrying only the description; the error code is
            // not included.
            throw new Exception("Syslog error: " + description);
        }
        public void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
        {
            // Facility 24 reaches subscribers unfiltered and is not written to file. Facility 27
            // goes through Publish's severity filter and file write. Any other code is ignored.
            if (facilityCode == 24)
            {
                if (logReceived != null)
                    logReceived(this, new LogEventArgs(severityCode, message));
            }
            else if (facilityCode == 25)
            {
                if (message.IndexOf("Firewall Block") != -1 && this.state.Changed != null)
                {
                    this.state.Changed(this, EventArgs.Empty);
                }
            }
            else if (facilityCode == 27)
            {
                Publish(severityCode, message);
            }
        }
        #region Nested Types
        /// <summary>
        /// Carries the message text to log handlers, which read it through GetMessage.
        /// </summary>
        internal sealed class LogEventArgs : EventArgs
        {
            string message;
            public LogEventArgs(int severity, string text)
            {
                this.message = "";
                this.message = text;
            }
            public string GetMessage()
            {
                return this.message;
            }
        }
        #endregion
    }
}
