/*
 * Sends and receives syslog messages over UDP, with port 514 set as both local and remote port.
 * SendMessage packs facility and severity into a priority byte, adds a timestamp and host name,
 * and sends the text under a lock on state. Incoming datagrams go through OnDataReceived, which
 * matches them against the static regex parser, and then through RaisePacketIn, which adds
 * facility and severity names and forwards everything to an optional ISyslogEvents sink. Two
 * flags, isActive2 and isBound, are set through ReadField and decide how SendMessage gets the host
 * and formats the timestamp.
 */
using System;
using nsoftware.ZenviRio;

namespace Codec {
	internal sealed class SyslogReceiver : UdpPortEventAdapter
	{
		public SyslogReceiver(object e, object p) : base(e, p) {
			// By default the host comes from GetDefaultString and the timestamp from
			// FormatCurrent.
			isActive2 = true;
			isBound = false;
			syslogEvents = null;
			// The sink is optional, so when e does not implement ISyslogEvents, received packets
			// are parsed but reported to no one.
			if(e is nsoftware.core.ISyslogEvents)
				syslogEvents = (nsoftware.core.ISyslogEvents)e;
			// A CodedException during setup is swallowed, so the object is still built with
			// whatever settings were applied before the failure.
			try {
				SetLimit(0);
				SetLocalPort(514);
				SetRemotePort(514);
				Connect(LoginInfo.DecodeString(1162233937, 5, '\u008f'));
			}
			catch(CodedException) {
			}
		}

		/// <summary>
		/// Two field names are handled here: when IsActive is true the current flag value is
		/// reported, otherwise the flag is set from CheckAccess. Any other field is passed to the
		/// base class, and a result that is not a string comes back as null.
		/// </summary>
		protected internal override string ReadField(ProtectedValue field) {
			object result;
			if(field.MatchesValue(StringTables.DecodeString(7L, 1978554873, 8, 8))) {
				if(field.IsActive())
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(18, 1902181551, 2), (object)isActive2, '¥', '\u0090');
				else {
					isActive2 = field.CheckAccess();
					result = CertificateSaveDialog.DecodeString(13, 1902181544, 5);
				}
			}
			else if(field.MatchesValue(ErrorText.DecodeString(null, 7, '\u000F', 1841366411))) {
				if(field.IsActive())
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(30, 1902181541, 8), (object)isBound, 'ǥ', 'ǐ');
				else {
					isBound = field.CheckAccess();
					result = CertificateSaveDialog.DecodeString(13, 1902181544, 5);
				}
			}
			else
				result = base.ReadField(field);
			return result as string;
		}

		public void SendMessage(int facility, int severity, string message)
		{
			// combine facility and severity into the priority value
			byte priority = (byte)((((facility<<3) & 0xF8) | (severity & 0x07)) & 0xFF);

			// timestamp
			DateTimeValue date = new DateTimeValue();
			string format;
			// One of two formats is chosen, depending on whether GetDatePart returns at least 10.
			if(date.GetDatePart() >= 10)
				format = TripleDesTransform.DecodeString(null, 424078547, 8, typeof(ControlHelper));
			else
				format = TripleDesTransform.DecodeString(null, 424078523, 1, typeof(BlockConverter));

			object timestamp;
			if(isBound)
				timestamp = date.FormatValue(format);
			else
				timestamp = date.FormatCurrent(format);

			object host;
			try {
				if(isActive2)
					host = NetworkHelper.GetDefaultString();
				else
					host = NetworkHelper.GetLocalAddress();
			}
			catch (Exception) {
				host = CertificateSaveDialog.DecodeString(7, 1902181551, 2);
			}

			// form event message
			object[] parts = new object[]
				{
					StringDecoder.DecryptString(message, 2, 1527738865), priority, ErrorText.DecodeString(null, 5, 'd', 1841367568), timestamp as string, LoginInfo.DecodeString(1162233744, 5, 'À'), host as string, LoginInfo.DecodeString(1162233749, 0, ','), message
				};
			// The parts are joined in array order, with the message text last.
			object text = nsoftware.ZenviRio.EditUser.ConcatValues(parts, 'Ǝ', 'ǀ');

			// The lock makes the activity check, activation and send a single step for concurrent
			// callers, and SetActive3 activates the port lazily before the first send.
			System.Threading.Monitor.Enter(state);
			try {
				if(!IsActive())
					SetActive3(true);
				Send(ByteCopier.ToBytes((string)(text), buffer.GetSendEncoding()));
			}
			finally {
				System.Threading.Monitor.Exit(state);
			}
		}

		public override void OnDataReceived(byte[] data, string sourceAddress, int sourcePort) {
			// parse the received packet
			MatchCursor match = parser.Search(ByteCopier.ToText(data, buffer.GetReceiveEncoding())) as MatchCursor;
			// When the text does not match, the packet is still reported, with facility 0,
			// severity 0, conforms false and the raw bytes.
			if(!match.IsMatched()) {
				RaisePacketIn(0, 0, CertificateSaveDialog.DecodeString(24, 1902181541, 8), CertificateSaveDialog.DecodeString(6, 1902181551, 2), CertificateSaveDialog.DecodeString(15, 1902181544, 5), false, data, sourceAddress, sourcePort);
			}
			else {
				int priority = ValueConverter.ParseInt<string>(match.GetGroupValue(1), 552, 'ț');
				// Shift binds tighter than &, so 34 decodes back to facility 4 and severity 2, and
				// a parsed facility always falls in 0–31.
				int facility = priority >> 3 & 0x1F, severity = priority & 0x07;
				string timestamp = match.GetGroupValue(2);

				// Conforms is true only when the value returned for group 3 is above zero and
				// groups 4 and 5 are both present.
				bool conforms = TextFileWriter.MeasureLength<string>(match.GetGroupValue(3), 943, 1010) > 0 && match.HasValueAt(4) && match.HasValueAt(5);

				RaisePacketIn(facility, severity, timestamp, match.GetGroupValue(6), match.GetGroupValue(7), conforms, data, sourceAddress, sourcePort);
			}
		}

        public void RaisePacketIn(int facility, int severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort) {
			if(syslogEvents != null) {
				// event parameters
				string facilityName = StringDecoder.DecryptString(null, 4, 1527741618);
				// facilityNames has 24 entries, so facilities 24–31 and negative values keep the
				// fallback name.
				if(facility>-1 && facility<facilityNames.Length)
					facilityName = facilityNames[facility];
				string severityName = StringDecoder.DecryptString(timestamp, 0, 1527741603);
				// severityNames has 8 entries, so every parsed severity (0–7) gets its own name.
				if (severity > -1 && severity < severityNames.Length)
					severityName = severityNames[severity];

				syslogEvents.FirePacketIn(facility, facilityName, severity, severityName, timestamp, hostname, message, conforms, packet, sourceAddress, sourcePort);
			}
		}

		/// <summary>
		/// Runs once, before the first use of the class, and calls EnsureInitialized before the
		/// parser and name tables are built.
		/// </summary>
		static SyslogReceiver() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			parser = new RegexSearcher(NativeStrings.DecodeString(8, 818732497, typeof(Record)), 5);
			facilityNames = new string[] { CertificateTransform.DecodeString(699239049, null, 8, 6), StringDecoder.DecryptString(null, 5, 1527741657), ErrorFormatter.DecodeString(null, 915545055, 4), ErrorText.DecodeString(null, 3, 'Î', 1841366506), StringTables.DecodeString(10L, 1978554818, 13, 7), CertificateTransform.DecodeString(699239047, null, 24, 1), StringDecoder.DecryptString(null, 7, 1527741638), ErrorFormatter.DecodeString(null, 915545068, 5), ErrorText.DecodeString(null, 2, 'Q', 1841366522), CertificateSaveDialog.DecodeString(31, 1902178523, 0), StringTables.DecodeString(6L, 1978554847, 2, 3), LoginInfo.DecodeString(1162233874, 7, 'y'), CertificateTransform.DecodeString(699239095, null, 26, 4), TripleDesTransform.DecodeString(null, 424078538, 3, typeof(Helpers.DataBlock48)), StringDecoder.DecryptString(null, 3, 1527741669), CertificateSaveDialog.DecodeString(4, 1902178527, 4), ErrorFormatter.DecodeString(null, 915544968, 8), NativeStrings.DecodeString(0, 818732378, typeof(ParserFactory)), ErrorText.DecodeString(null, 7, 'Ñ', 1841366476), CertificateSaveDialog.DecodeString(30, 1902178512, 4), StringTables.DecodeString(0L, 1978554815, 15, 4), LoginInfo.DecodeString(1162233864, 7, 'ì'), CertificateTransform.DecodeString(699239072, null, 11, 3), TripleDesTransform.DecodeString(null, 424078530, 7, typeof(SymmetricBase2)) };
			severityNames = new string[] { CertificateTransform.DecodeString(699239006, null, 19, 3), StringDecoder.DecryptString(null, 3, 1527741673), ErrorFormatter.DecodeString(null, 915544975, 1), ErrorText.DecodeString(null, 3, '¼', 1841366490), StringTables.DecodeString(9L, 1978554752, 12, 5), CertificateTransform.DecodeString(699239032, null, 8, 5), StringDecoder.DecryptString(null, 7, 1527741751), ErrorFormatter.DecodeString(null, 915544994, 7) };
		}
		
		// packet parser
		private static RegexSearcher parser;
		// facility and level lookup arrays
		private static string[] facilityNames;
		private static string[] severityNames;
	}
	
}
