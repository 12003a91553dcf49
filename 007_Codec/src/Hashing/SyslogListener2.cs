/*
 * Turns log calls into timestamped, level-tagged lines, raises them to subscribers filtered by a
 * configured level, and appends them to a dated file in a configured folder. One shared instance
 * owns a SyslogListener connected to loopback, whose callbacks return through the ISyslogEvents
 * methods at the end. FirePacketIn routes those callbacks by slot code to PacketReceived, to
 * Closed, or to the same LogView path that LogMessage uses. The constructor runs LoadConfig before
 * any logging, so the folder, level, debug switch, port and file-naming mode all come from
 * Configs.Instance.
 */
namespace Hashing {
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;
    using nsoftware.core;
    using nsoftware.ZenviRio;

    sealed class SyslogListener2 : ISyslogEvents, IDisposable {
        #region Objects and Variables

        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        static SyslogListener2 instance = null;
        SyslogListener logSender = null;
        /// <summary>
        /// Handed to the SyslogListener constructor so the listener holds this object; nothing in
        /// this class locks on it directly.
        /// </summary>
        object lockObject = null;
        /// <summary>
        /// Chooses the naming scheme in GetLogFileName: 0, 1 or 2, with any other value keeping the
        /// default name.
        /// </summary>
        int logFileMode = 0;

        bool ZenviRioDebug = false;
        /// <summary>
        /// Messages at or below this level reach PacketReceived subscribers, while higher levels
        /// are still written to file.
        /// </summary>
        int ZenviRioDebugLevel = 0;
        /// <summary>
        /// Used as a folder path, not a file; the constructor replaces this default through
        /// LoadConfig.
        /// </summary>
        string ZenviRioDebugFile = "C:\\Debug.log";
        int ZenviRioDebugPort = 0;

        /// <summary>
        /// Level names indexed by numeric level 0 to 5; levels outside that range get a separate
        /// fallback name in LogMessage.
        /// </summary>
        string[] logLevelList = {
            CbcCipher.DecodeString(0, 'A', 1103844204),
            CbcCipher.DecodeString(5, '[', 1103847269),
            NativeHandle.DecodeString(1883257373, null, 6),
            CbcCipher.DecodeString(7, '\u000B', 1103847324),
            NativeHandle.DecodeString(1883257364, null, 5),
            CbcCipher.DecodeString(0, '\u000E', 1103847309)
        };

        public event EventHandler<SyslogMessageEventArgs> PacketReceived;
        public event EventHandler Closed;
        #endregion

        #region Constructor
        /// <summary>
        /// The listener is connected before LoadConfig runs, and passing false skips the rebind
        /// branch, so the configured local port is applied directly afterwards.
        /// </summary>
        private SyslogListener2() {
            this.lockObject = new object();
            this.logSender = new SyslogListener(this, this.lockObject);
            this.logSender.SetRemoteHost(IPAddress.Loopback.ToString());
            this.logSender.Connect(IPAddress.Loopback.ToString());

            LoadConfig(false);
            this.logSender.SetLocalPort(ZenviRioDebugPort);
        }
        #endregion

        #region Logger Send Start/Stop

        /// <summary>
        /// Returns the shared instance, building it and loading config on first use.
        /// </summary>
        public static SyslogListener2 GetInstance() {
            if (instance == null) {
                instance = new SyslogListener2();
            }
            return instance;
        }

        public void Stop() {
            try {
                this.logSender.SetActive(true);
            }
            catch (Exception ex) {
                ErrorLogger.LogException(ExceptionText.Ⴍ(typeof(ႥႤႥ), 6L, 2089788809, 8), ex);
            }
        }

        public void ReceiveLoop() {
            while (this.logSender.IsConnected()) {
                this.logSender.SetActive(false);
            }
        }

        public void LoadConfig(bool frameExportMode) {
            this.logFileMode = (int)Configs.Instance.GetData(NativeHandle.DecodeString(1883257711, null, 1));
            this.ZenviRioDebug = !(bool)Configs.Instance.GetData("DebugOff");
            this.ZenviRioDebugLevel = (int)Configs.Instance.GetData("PacketExportLevel");
            this.ZenviRioDebugFile = (string)Configs.Instance.GetData("ZenviRioDebugFile");
            this.ZenviRioDebugPort = Configs.Instance.LogPort;

            // The rebind happens only in frame-export mode and only when the configured port
            // differs from the current local port; the listener is deactivated if connected, moved
            // to the new port, then Stop is called.
            if (frameExportMode && logSender.GetLocalPort() != this.ZenviRioDebugPort) {

                if (this.logSender.IsConnected()) {
                    this.logSender.SetActive(false);
                }

                this.logSender.SetLocalPort(ZenviRioDebugPort);
                this.Stop();
            }

        }

        /// <summary>
        /// Switches to sending: the local port becomes 0, the remote port is the configured log
        /// port, and a message with code 25 is sent, the same code FirePacketIn treats as a close
        /// notice.
        /// </summary>
        public void Configure() {
            this.logSender.SetLocalPort(0);
            this.logSender.SetRemotePort(ZenviRioDebugPort);
            this.logSender.LogMessage(25, 0, ByteStringFactory.Ⴗ(null, 3, null, 755721651));
            this.logSender.SetActive(false);
        }

        public int LogLevel {
            get {
                return this.ZenviRioDebugLevel;
            }
        }

        #endregion

        #region Log output

        /// <summary>
        /// The newline is appended first so that each file append ends its own line; the timestamp,
        /// the level name and the text are then combined by a format string and passed to LogView.
        /// </summary>
        public void LogMessage(int DebugLevel, string EventMessage) {
            if (!EventMessage.EndsWith(Environment.NewLine)) {
                EventMessage = EventMessage + Environment.NewLine;
            }
            string DateTime = System.DateTime.Now.ToString(ExceptionText.Ⴍ(typeof(BufferedFrameCodec), 7L, 2089788778, 6));
            string levelName;
            // A negative or too-large level, such as 9, takes the fallback name instead of
            // indexing out of range.
            if (DebugLevel >= 0 && DebugLevel < logLevelList.Length) {
                levelName = logLevelList[DebugLevel];
            }
            else {
                levelName = CbcCipher.DecodeString(6, '¨', 1103844202);
            }
            string DebugMessage = string.Format(ArgumentHelper.Ⴄ(null, 1, 1027070079), DateTime, levelName, EventMessage);
            LogView(DebugLevel, DebugMessage);
        }

        private void LogView(int DebugLevel, string button) {

            // Only the event is level-filtered; FireLogEachOne below runs for every level.
            if (DebugLevel <= this.ZenviRioDebugLevel && PacketReceived != null) {
                PacketReceived(this, new SyslogMessageEventArgs(DebugLevel, button));
            }
            FireLogEachOne(DebugLevel, button);
        }

        /// <summary>
        /// Appends one line to the current log file only when a folder is configured and the
        /// DebugOff setting is false (ZenviRioDebug true); returns silently when either check fails.
        /// </summary>
        private void FireLogEachOne(int DebugLevel, string log) {
            bool NeedListenLog = !string.IsNullOrEmpty(ZenviRioDebugFile) && ZenviRioDebug;
            if (!NeedListenLog) {
                return;
            }

            // A creation failure is logged through LogOnce and swallowed, and the recheck below
            // then skips the write.
            if (!Directory.Exists(ZenviRioDebugFile)) {
                try {
                    Directory.CreateDirectory(ZenviRioDebugFile);
                }
                catch (Exception e) {
                    ErrorLogger.LogOnce("Logger Error " + ZenviRioDebugFile, e);
                }
            }

            if (!Directory.Exists(ZenviRioDebugFile)) {
                return;
            }

            string fileName = GetLogFileName(this.logFileMode);
            if (string.IsNullOrEmpty(fileName)) {
                return;
            }
            string path = Path.Combine(ZenviRioDebugFile, fileName);

            // FileMode.Append creates the file when it is missing, and FileShare.Read lets readers
            // open it during the write; an open failure here is not caught and reaches the caller.
            FileStream fileStream = new FileInfo(path).Open(FileMode.Append, FileAccess.Write, FileShare.Read);
            using (fileStream) {
                // UTF8Encoding(false) emits no byte-order mark, so repeated appends to one file
                // never insert one mid-file.
                byte[] bytes = new UTF8Encoding(false).GetBytes(log);
                fileStream.Write(bytes, 0, bytes.Length);
            }
        }

        private string GetLogFileName(int mode) {
            // The default name is kept for any mode other than 0, 1 or 2.
            string fileName = CbcCipher.DecodeString(1, 'p', 1103844205);

            if (mode == 0) {
                System.DateTime dateTimeNow = System.DateTime.Now;
                fileName = dateTimeNow.ToString(BlobReaderBase.Ⴈ(1284318778, 3, null)) + BlobReaderBase.Ⴈ(1284318724, 0, null);
            }
            else if (mode == 1) {
                System.DateTime dateTimeNow = System.DateTime.Now;
                // Weeks start on Monday, and week 1 is the one containing the first day of the
                // year; subtracting 1 makes the count zero-based, so a day in the third week gives
                // 3 and then 2. Values below 10 choose a different piece before the number.
                int weekNo = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateTimeNow, CalendarWeekRule.FirstDay, DayOfWeek.Monday) - 1;
                fileName = string.Concat(new object[] {
                    dateTimeNow.ToString(StringTable.DecodeString(5, null, 730694243)),
                    weekNo < 10 ? CbcCipher.DecodeString(7, '|', 1103843629) : CbcCipher.DecodeString(8, 'ì', 1103844196),
                    weekNo,
                    BlobReaderBase.Ⴈ(1284318721, 5, null)
                });
            }
            else if (mode == 2) {
                fileName = System.DateTime.Now.ToString(ExceptionText.Ⴍ(typeof(DateRecord), 12L, 2089788741, 1)) + BlobReaderBase.Ⴈ(1284318732, 8, null);
            }

            return fileName;
        }
        #endregion

        #region Event argument class
        /// <summary>
        /// Carries a level and text, but only the text is exposed; the level field has no getter.
        /// </summary>
        internal sealed class SyslogMessageEventArgs : EventArgs {
            string logMessage = "";
            int DebugLevel = 0;
            public SyslogMessageEventArgs(int debugLevel, string log) {
                this.DebugLevel = debugLevel;
                this.logMessage = log;
            }

            public string Message {
                get {
                    return this.logMessage;
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Deactivates the listener only if it is still connected, then disposes it and sets it to
        /// null, so a second Dispose does nothing.
        /// </summary>
        public void Dispose() {

            if (this.logSender != null) {

                if (this.logSender.IsConnected()) {
                    this.logSender.SetActive(false);
                }

                this.logSender.Dispose();
                this.logSender = null;
            }
        }

        #endregion

        /// <summary>
        /// Turns every listener error into a thrown exception carrying the description; ErrorCode
        /// is not used.
        /// </summary>
        public void FireError(int ErrorCode, string Description) {
            throw new Exception(BlobReaderBase.Ⴈ(1284318732, 1, Description) + Description);
        }

        /// <summary>
        /// Dispatches listener callbacks by slot code: 24 raises PacketReceived unfiltered, using
        /// packetId as the level; 25 raises Closed when the data ends with a fixed suffix; 27 goes
        /// through LogView for level filtering and file output. Other codes are ignored.
        /// </summary>
        public void FirePacketIn(int slotcode, string socket, int packetId, string packetType, string message, string packetData, string data, bool available, byte[] rawPacketData, string targetStatus, int localPort) {

            if (slotcode == 24) {
                if (PacketReceived != null) {
                    PacketReceived(this, new SyslogMessageEventArgs(packetId, data));
                }
            }
            else if (slotcode == 25) {
                if (data.EndsWith(ByteStringFactory.Ⴗ(null, 2, null, 755721650)) && Closed != null) {
                    Closed(this, EventArgs.Empty);
                }
            }
            else if (slotcode == 27) {
                LogView(packetId, data);
            }

        }
    }
}
