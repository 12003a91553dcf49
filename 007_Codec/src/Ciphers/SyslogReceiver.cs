/*
 * Sends and receives syslog messages. SendMessage packs facility and severity into one priority
 * byte, builds the text from a timestamp and host name, and sends it while holding a lock.
 * ParsePacket matches an incoming packet against a shared pattern, splits the priority back into
 * facility and severity, and hands the fields to RaisePacketIn. RaisePacketIn maps the codes to
 * names from two static tables and fires the event only when an ISyslogEvents handler was
 * supplied. Two instance flags, changed through ExtractField, choose the timestamp style and the
 * host form used when sending.
 */
using System;
using System.Threading;

namespace Ciphers {
    internal sealed class SyslogReceiver : SyslogBase {
        private static PatternMatcher packetPattern;
        private static string[] facilityNames;
        private static string[] severityNames;
        private bool alternateDateFormat;
        private SyslogCore.ReceiverState state;
        /// <summary>
        /// The handler is kept only when events implements ISyslogEvents; otherwise state.iw stays
        /// null and RaisePacketIn fires nothing.
        /// </summary>
        public SyslogReceiver(object events, object owner) : base(events, owner) {
            state = new SyslogCore.ReceiverState();
            state.Ⴃ = true;
            alternateDateFormat = false;
            state.iw = null;
            if (events is nsoftware.core.ISyslogEvents) {
                this.state.iw = (nsoftware.core.ISyslogEvents)events as nsoftware.core.ISyslogEvents;
            }
            // A DecodeException from any of these setup calls is swallowed, so later calls are
            // skipped and their defaults stay in place.
            try {
                ႷႨ(0);
                // Both calls receive 514, the well-known syslog port.
                this.ႳႳ(Convert.ToInt32("514"));
                this.ႳႨ(Convert.ToInt32("514"));
                this.ႳႰ(SecureChannel.LookupString(262694551, 3, 'u', typeof(DeleteHelper.ႤႷ)));
            }
            catch (DecodeException) {
            }
        }

        /// <summary>
        /// Handles two settings. When reader.ႤႥ() is true, the current flag is appended to a string
        /// and returned; otherwise the flag is replaced with reader.ႥႥ(). Any other key goes to the
        /// base class.
        /// </summary>
        protected internal override string ExtractField(Reader reader) {
            string result = null;
            if (reader.ႷႥ(DiagnosticLog.Ⴃ(968023964, 7, 8))) {
                if (reader.ႤႥ()) {
                    result = TeaTransform.Concatenate<object, object>(ErrorFormatter.Ⴄ(1038540406, null, null, 8), state.Ⴃ, 35, 61) as string;
                }
                else {
                    // This flag later decides whether SendMessage uses the machine name or the
                    // local address as the host.
                    state.Ⴃ = reader.ႥႥ();
                    result = ErrorFormatter.Ⴄ(1038540411, null, null, 5);
                }
            }
            else if (reader.ႷႥ(SecureChannel.LookupString(262694537, 3, 'ó', typeof(ႨႤႷ)))) {
                if (reader.ႤႥ()) {
                    result = TeaTransform.Concatenate<object, object>(ErrorFormatter.Ⴄ(1038540411, null, null, 5), alternateDateFormat, 914, 908) as string;
                }
                else {
                    // This flag later chooses FormatWithPattern over FormatValue for the
                    // timestamp.
                    alternateDateFormat = reader.ႥႥ();
                    result = ErrorFormatter.Ⴄ(1038540411, null, null, 5);
                }
            }
            else {
                result = base.ExtractField(reader);
            }

            return result;
        }
        public void SendMessage(int facility, int severity, string message) {
            // Facility fills the top five bits and severity the low three. For example, facility 4
            // and severity 2 give (32 & 0xF8) | 2 = 34. A facility above 31 loses its high bits,
            // and a severity above 7 is cut to its low three bits.
            byte priority = (byte)(((facility << 3) & 0xF8) | (severity & 0x07));
            FlexibleDate date = new FlexibleDate();
            string format = null;
            // One of two format strings is chosen, depending on whether NextIndex() is at least
            // 10.
            if (date.NextIndex() >= 10) {
                format = DiagnosticLog.Ⴃ(968023949, 8, 17);
            }
            else {
                format = GenericWriter.Ⴐ('¶', 1302886197, 6);
            }

            string timestamp = null;
            if (!alternateDateFormat) {
                timestamp = date.FormatValue(format);
            }
            else {
                timestamp = date.FormatWithPattern(format);
            }

            string host = ErrorFormatter.Ⴄ(1038540412, null, null, 2);
            // If the host lookup throws, a fixed fallback string is used so that the message is
            // still sent.
            try {
                if (state.Ⴃ) {
                    host = NetworkUtility.GetMachineName();
                }
                else {
                    host = NetworkUtility.GetLocalAddress();
                }
            }
            catch (System.Exception) {
                host = ErrorFormatter.Ⴄ(1038540411, null, null, 5);
            }

            object[] parts = new object[8];
            parts[0] = Sha224Algorithm.DecodeString(0, 668917212, null, null);
            parts[1] = priority;
            parts[2] = ErrorFormatter.Ⴄ(1038539001, null, null, 3);
            parts[3] = timestamp;
            parts[4] = Sha224Algorithm.DecodeStringWithKey(9L, 6, 882167518, severity);
            parts[5] = host;
            parts[6] = Sha224Algorithm.DecodeStringWithKey(14L, 1, 882167513, 8);
            parts[7] = message;
            // The eight parts are joined in order: a prefix, the priority, a separator, the
            // timestamp, a severity-keyed piece, the host, another piece, and the message.
            string text = ConversionHelper.ConcatToString(parts, 358, 307) as string;
            object lockObject = kq;
            DecoderBase.ႷႳ<object>(lockObject, 365, 293);
            try {
                // ႥႳ(true) runs first only when ႰႭ() is false, so the send on the next line always
                // follows that check.
                if (!ႰႭ()) {
                    ႥႳ(true);
                }

                ႥႷ(BufferCopier.ႥႭ(text, km.ႭႨ()));
            }

            finally {
                // Releases the monitor on kq even if sending throws. This requires the call before
                // the try to leave the current thread holding that monitor.
                System.Threading.Monitor.Exit(lockObject);
            }
        }
        public override void ParsePacket(byte[] packet, string sourceAddress, int sourcePort)
        {
            // The packet bytes are converted to text with km.ႭႤ() and then matched against the
            // shared static pattern.
            RegexTokenizer match = packetPattern.MatchText(BufferCopier.ႨႼ(packet, km.ႭႤ()));
            if (!match.LastMoveSucceeded())
            {
                // A packet that does not match is still reported, with codes 0 and 0, fixed
                // placeholder fields, conforms set to false and the raw bytes.
                RaisePacketIn(0, 0, ErrorFormatter.Ⴄ(1038540414, null, null, 0), ErrorFormatter.Ⴄ(1038540414, null, null, 0), ErrorFormatter.Ⴄ(1038540406, null, null, 8), false, packet, sourceAddress, sourcePort);
                return;
            }

            int priority = RefArgumentHelper.Ⴗ<string>(match.GetGroupValue(1), 'ˠ', 730);
            // This reverses the packing in SendMessage. For example, priority 34 gives facility 34
            // >> 3 & 31 = 4 and severity 34 & 7 = 2.
            int facility = priority >> 3 & 31;
            int severity = priority & 7;
            string timestamp = match.GetGroupValue(2);
            // A message counts as conforming only if group 3 passes the count check and groups 4
            // and 5 are both non-empty.
            bool conforms = MessageDispatcher.CountString<string>(match.GetGroupValue(3), 226, '\u00AD') > 0 && match.IsGroupNonEmpty(4) && match.IsGroupNonEmpty(5);
            string hostname = match.GetGroupValue(6);
            string message = match.GetGroupValue(7);
            RaisePacketIn(facility, severity, timestamp, hostname, message, conforms, packet, sourceAddress, sourcePort);
        }

        public void RaisePacketIn(int facilityCode, int severityCode, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
        {
            if (state.iw != null)
            {
                string facility = Sha224Algorithm.DecodeStringWithKey(1L, 4, 882164773, 14);
                // Codes outside the table fall back to a default name. Facility codes 24 to 31 can
                // come from parsing, but the table holds only 24 names.
                if (-1 < facilityCode && facilityCode < facilityNames.Length)
                {
                    facility = facilityNames[facilityCode];
                }

                string severity = Sha224Algorithm.DecodeString(2, 668916382, null, null);
                // Codes 0 to 7 cover every value of priority & 7, but other callers may pass any
                // int, so the range is still checked.
                if (-1 < severityCode && severityCode < severityNames.Length)
                {
                    severity = severityNames[severityCode];
                }

                state.iw.FirePacketIn(facilityCode, facility, severityCode, severity, timestamp, hostname, message, conforms, packet, sourceAddress, sourcePort);
            }
        }
        static SyslogReceiver()
        {
            // The resolver is registered before the pattern and name tables are built, so it comes
            // first.
            Session.RegisterResourceResolver();
            packetPattern = new PatternMatcher(GenericWriter.Ⴐ('\u008E', 1302885593, 4), 5);
            // Indexed by facility code from 0 to 23.
            facilityNames = new string[24] {
                Reader.Ⴓ(8, 1252260550, typeof(HeaderPart)),
                SecureChannel.LookupString(262694576, 5, 'k', typeof(BinderItemRecord)),
                Reader.Ⴓ(3, 1252260566, typeof(ႥႠႥ)),
                SecureChannel.LookupString(262694564, 2, '\u008B', typeof(ResourceKeys)),
                Reader.Ⴓ(8, 1252260143, typeof(ႥႥႠ.ႠႣ)),
                SecureChannel.LookupString(262694611, 4, '\u008D', typeof(Crc32)),
                Reader.Ⴓ(2, 1252260156, typeof(QosNative)),
                SecureChannel.LookupString(262694596, 6, 'Ù', typeof(ContentSection)),
                Reader.Ⴓ(5, 1252260112, typeof(ResourceKinds.ႤႥ)),
                SecureChannel.LookupString(262694649, 2, 'Ü', typeof(nsoftware.core.prod)),
                Reader.Ⴓ(2, 1252260198, typeof(nsoftware.core.ISelfDescriptor)),
                SecureChannel.LookupString(262694635, 1, '\u0016', typeof(Item)),
                Reader.Ⴓ(7, 1252260220, typeof(nsoftware.core.IUdpportEvents)),
                SecureChannel.LookupString(262694628, 8, 'P', typeof(ႥႥႠ.ႳႣ)),
                Reader.Ⴓ(1, 1252260170, typeof(ႥႥႠ.ႳႳ)),
                SecureChannel.LookupString(262694643, 8, '\u001F', typeof(CertificateManagerForm)),
                Reader.Ⴓ(8, 1252260183, typeof(NativeHelpers.Layout72)),
                SecureChannel.LookupString(262694427, 3, '^', typeof(TypeStubB)),
                Reader.Ⴓ(5, 1252260260, typeof(RasConnectionLayout)),
                SecureChannel.LookupString(262694409, 3, 'Ö', typeof(WindowsControlHelper)),
                Reader.Ⴓ(5, 1252260278, typeof(ShortContext)),
                SecureChannel.LookupString(262694455, 3, '¾', typeof(nsoftware.ZenviRio.IUIData)),
                Reader.Ⴓ(4, 1252260225, typeof(IBaseSource)),
                SecureChannel.LookupString(262694433, 7, '}', typeof(ResourceKinds.ႤႥ))
            };
            // Indexed by severity code from 0 to 7.
            severityNames = new string[8] {
                DiagnosticLog.Ⴃ(968024061, 6, 11),
                StringDecoder2.DecodeString(1, 12, 711961543),
                DiagnosticLog.Ⴃ(968024031, 4, 9),
                StringDecoder2.DecodeString(4, 3, 711961496),
                DiagnosticLog.Ⴃ(968024015, 1, 17),
                StringDecoder2.DecodeString(7, 5, 711961477),
                DiagnosticLog.Ⴃ(968023846, 4, 19),
                StringDecoder2.DecodeString(7, 11, 711961432)
            };
        }
    }
}
