/*
 * Runs a loopback UDP syslog endpoint and a local logger that share one level filter and one set
 * of log files. Settings come from Configs when the single instance is created, and again when
 * LoadConfiguration(true) is called. Local Log calls are formatted, then go through Dispatch,
 * which filters by level, notifies handlers and appends to a rotating file. Incoming packets reach
 * the FirePacketIn callback, which picks a path by facility code. ResetSession sends a
 * "SessionReady" packet to the configured port so that whoever is listening there raises its ready
 * handlers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using nsoftware.ZenviRio;

namespace Codec
{
    /// <summary>
    /// Receives syslog packets and writes them to log files.
    /// </summary>
    internal sealed class SyslogService : nsoftware.core.ISyslogEvents, IDisposable
    {
        /// <summary>
        /// Selects file rotation in GetLogFileName: 0 daily, 1 weekly, 2 monthly; any other value
        /// yields no file name, so nothing is written.
        /// </summary>
        private int _logInterval;
        /// <summary>
        /// Indexed by level in Log, so 0 is "Application" and 5 is "Alert".
        /// </summary>
        private string[] _logCategory;
        private static SyslogService _instance;
        private EventHandler<SyslogEventArgs> _messageReceived;
        private EventHandler _ready;
        private DatagramSocket syslogServer;
        /// <summary>
        /// Handed to the socket at construction as its lock object.
        /// </summary>
        private object _syncRoot;
        private bool _enableLog;
        private int _logLevel;
        private string _logDirectory;
        private int _logPort;

        /// <summary>
        /// SyslogService constructor.
        /// </summary>
        private SyslogService()
        {
            _logInterval = 0;
            _enableLog = false;
            _logLevel = 0;
            _logDirectory = string.Empty;
            _logPort = 0;
            _logCategory = new string[]{"Application", "Database", "Network", "System", "Security", "Alert"};

            _syncRoot = new object();
            syslogServer = new DatagramSocket(this, _syncRoot);
            syslogServer.SetLocalHost(IPAddress.Loopback.ToString());
            syslogServer.SetRemoteHost(IPAddress.Loopback.ToString());

            // Passing false only reads the settings; the listening port is applied on the next
            // line instead of restarting the socket.
            LoadConfiguration(false);
            syslogServer.SetLocalPort(_logPort);
        }

        public static SyslogService Instance()
        {
            // The first call builds the socket and reads configuration; later calls return the
            // same object.
            if (_instance == null)
            {
                _instance = new SyslogService();
            }
            return _instance;
        }

        /// <summary>
        /// SyslogService Start.
        /// </summary>
        public void Start()
        {
            try
            {
                // Opens listening on the port set at construction or by LoadConfiguration; a
                // failure is logged and not rethrown, so callers see no exception.
                syslogServer.SetActive(true);
            }
            catch(Exception ex)
            {
                Logger.LogException("Remote Connect Start failed! ", ex);
            }
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Reconnect()
        {
            // Only deactivates the socket; Start must be called to listen again.
            if (syslogServer.IsActive())
            {
                syslogServer.SetActive(false);
            }
        }

        /// <summary>
        /// Load Config.
        /// </summary>
        /// <param name="reload">reload config.</param>
        public void LoadConfiguration(bool reload)
        {
            _logInterval = (int)Configs.Instance.GetData(Configs.ConfigData.LogInterval);
            _enableLog = (bool)Configs.Instance.GetData(Configs.ConfigData.EnableLog);
            _logLevel = (int)Configs.Instance.GetData(Configs.ConfigData.LogLevel);
            _logDirectory = (string)Configs.Instance.GetData(Configs.ConfigData.LogDir);
            _logPort = Configs.Instance.LogPort;

            // The socket is restarted only on reload and only if the port changed. After
            // ResetSession has left the local port at 0, a reload with a configured port of 514
            // differs from 0, so the socket rebinds to 514 and starts again.
            if (reload && syslogServer.GetLocalPort() != _logPort)
            {
                if (syslogServer.IsActive())
                {
                    syslogServer.SetActive(false);
                }
                syslogServer.SetLocalPort(_logPort);
                Start();
            }
        }

        /// <summary>
        /// Sends a ready notification to the configured port.
        /// </summary>
        public void ResetSession()
        {
            // The local port is cleared to 0 before sending. The packet then goes to the
            // configured port on the loopback host set in the constructor.
            syslogServer.SetLocalPort(0);
            syslogServer.SetRemotePort(_logPort);
            // A listener whose FirePacketIn sees facility 25 with exactly this text raises its
            // ready handlers.
            syslogServer.SendPacket(25, 0, "SessionReady");
            // Leaves the socket inactive, so this instance no longer listens afterward.
            syslogServer.SetActive(false);
        }

        /// <summary>
        /// Highest level that is logged.
        /// </summary>
        public int MaxLevel()
        {
            return _logLevel;
        }

        /// <summary>
        /// Formats and logs a message.
        /// </summary>
        /// <param name="level">log level.</param>
        /// <param name="message">log message.</param>
        public void Log(int level, string message)
        {
            // Appends a line break only when one is missing, so each entry ends with exactly one.
            if (!message.EndsWith(Environment.NewLine))
            {
                message = message + Environment.NewLine;
            }

            DateTime now = DateTime.Now;
            string timestamp = now.ToString("yyyy-MM-dd HH:mm:ss");

            string category;
            // Out-of-range levels are labelled "UNK" rather than throwing. Level 2 gives
            // "[Network]" and level 7 gives "[UNK]"; the line reads "timestamp [category]
            // message".
            if ((level >= 0) && (level < _logCategory.Length))
            {
                category = _logCategory[level];
            }
            else
            {
                category = "UNK";
            }

            string text = string.Format("{0} [{1}] {2}", timestamp, category, message);
            Dispatch(level, text);
        }

        private void Dispatch(int level, string message)
        {
            // Drops levels above the configured maximum. With _logLevel 3, levels 0 to 3 pass and
            // 4 is dropped; negative levels always pass.
            if (level > _logLevel)
            {
                return;
            }

            // Handlers receive the already formatted text before it is written to disk.
            if (_messageReceived != null)
            {
                _messageReceived(this, new SyslogEventArgs(level, message));
            }
            WriteToFile(level, message);
        }

        private void WriteToFile(int level, string message)
        {
            // File output needs both a directory and the enable flag; handlers in Dispatch are
            // still notified when it is off.
            if (string.IsNullOrEmpty(_logDirectory) || !_enableLog)
            {
                return;
            }

            if (!Directory.Exists(_logDirectory))
            {
                try
                {
                    Directory.CreateDirectory(_logDirectory);
                }
                catch (Exception ex)
                {
                    // The failure is only logged, so the existence check below decides whether
                    // writing goes ahead.
                    Logger.LogExceptionOnce(string.Format("Create log folder {0} failed!", _logDirectory), ex);
                }
            }

            if (!Directory.Exists(_logDirectory))
            {
                return;
            }

            string logFileName = GetLogFileName(_logInterval);
            if (string.IsNullOrEmpty(logFileName))
            {
                return;
            }

            string path = Path.Combine(_logDirectory, logFileName);
            // Opens and closes the file for each message. Append mode creates a missing file, and
            // FileShare.Read lets other readers open it during the write.
            using (var fileStream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                // Encoding.UTF8.GetBytes emits no byte order mark, so appended entries stay plain
                // UTF-8 text.
                byte[] strLog = Encoding.UTF8.GetBytes(message);
                fileStream.Write(strLog, 0, strLog.Length);
            }
        }

        /// <summary>
        /// Get Log File Name.
        /// </summary>
        /// <param name="logFolderType">日志文件夹类型</param>
        /// <returns>日志文件名.</returns>
        private string GetLogFileName(int logFolderType)
        {
            string result = string.Empty;
            switch (logFolderType)
            {
                case 0:
                    // Daily files use a two-digit year, month and day.
                    result = DateTime.Now.ToString("yy_MM_dd") + ".log";
                    break;
                case 1:
                    {
                        var now = DateTime.Now;
                        // Weeks start on Monday and week 1 holds January 1 under the current
                        // culture's calendar.
                        var firstDayOfWeek = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                        const int baseWeekNumber = 1;
                        // The result is zero-based, so week 5 becomes 4 and the name ends
                        // "_04.log" after the four-digit year; values below 10 get a leading zero.
                        var currentWeekNumber = firstDayOfWeek - baseWeekNumber;
                        result = string.Concat(new object[] { now.ToString("yyyy_"), currentWeekNumber < 10 ? "0" : "", currentWeekNumber, ".log" });
                    }
                    break;
                case 2:
                    // Monthly files use a two-digit year and month.
                    result = DateTime.Now.ToString("yy_MM") + ".log";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Adds a handler for received messages.
        /// </summary>
        public void AddMessageReceived(EventHandler<SyslogEventArgs> handler)
        {
            // Adds the handler without a lock: if another thread changed the field between the
            // read and the exchange, CompareExchange returns the newer value and the loop combines
            // again from it.
            EventHandler<SyslogEventArgs> current = _messageReceived;
            EventHandler<SyslogEventArgs> previous;
            do
            {
                previous = current;
                var combined = (EventHandler<SyslogEventArgs>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref _messageReceived, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Adds a handler for the ready notification.
        /// </summary>
        public void AddReady(EventHandler handler)
        {
            // Same lock-free combine-and-retry loop as AddMessageReceived, applied to the ready
            // handlers.
            EventHandler current = _ready;
            EventHandler previous;
            do
            {
                previous = current;
                var combined = (EventHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref _ready, combined, previous);
            }
            while (current != previous);
        }

        public void Dispose()
        {
            // The socket is deactivated before it is disposed.
            if (syslogServer != null)
            {
                if (syslogServer.IsActive())
                {
                    syslogServer.SetActive(false);
                }
                syslogServer.Dispose();
            }
            syslogServer = null;
        }

        /// <summary>
        /// Fire Error event.
        /// </summary>
        /// <param name="errorCode">error code.</param>
        /// <param name="description">error desciption.</param>
        /// <exception cref="System.Exception"></exception>
        public void FireError(int errorCode, string description)
        {
            // Turns any error reported through the socket callback into an Exception whose message
            // is the code followed by the description.
            throw new Exception($"{errorCode} {description}");
        }

        /// <summary>
        /// Raise packet in event.
        /// </summary>
        /// <param name="facilityCode">facility code.</param>
        /// <param name="facility">facility name.</param>
        /// <param name="severityCode">log level.</param>
        /// <param name="severity">severity name.</param>
        /// <param name="timestamp">timestamp.</param>
        /// <param name="hostname">host name.</param>
        /// <param name="message">log message.</param>
        /// <param name="conforms">packet conforms.</param>
        /// <param name="packet">raw packet.</param>
        /// <param name="sourceAddress">source address.</param>
        /// <param name="sourcePort">source port.</param>
        public void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
        {
            // Facility 24 goes straight to handlers, skipping the level filter and the log file.
            if (facilityCode == 24)
            {
                if (_messageReceived != null)
                {
                    _messageReceived(this, new SyslogEventArgs(severityCode, message));
                }
            }
            else if (facilityCode == 25)
            {
                // Facility 25 raises ready only for the exact text "SessionReady"; other facility
                // 25 messages are ignored.
                if (string.Equals(message, "SessionReady") && _ready != null)
                {
                    _ready(this, EventArgs.Empty);
                }
            }
            else if (facilityCode == 27)
            {
                // Facility 27 goes through the same filter, handlers and file path as local Log
                // calls, but without the timestamp and category prefix; any other facility is
                // ignored.
                Dispatch(severityCode, message);
            }
        }

        /// <summary>
        /// Data of a received log message.
        /// </summary>
        internal sealed class SyslogEventArgs : EventArgs
        {
            private string _message;
            private EditUser.ErrorData _data;

            /// <summary>
            /// Construct a SyslogEventArgs.
            /// </summary>
            public SyslogEventArgs(int level, string message)
            {
                // The level is stored in the Severity field of _data, and this class has no member
                // that reads it back.
                _data = new EditUser.ErrorData();
                _data.Severity = level;
                _message = message;
            }

            /// <summary>
            /// Gets the message.
            /// </summary>
            public string Message()
            {
                return _message;
            }
        }
    }
}
