/*
 * Builds and parses syslog messages on top of the datagram channel. SendMessage packs facility and
 * severity into a priority and adds a timestamp and host name. It then sends the packet as one
 * datagram or, when state.isReady is set, through router with the delimiter held in state.index.
 * OnDataReceived splits incoming datagrams with MessagePattern, and FirePacket hands the fields,
 * with readable facility and severity names, to the ISyslogEvents owner. With state.isReady set,
 * activation, property reads and sending go to router, and waiting and disposal reach it as well.
 */
namespace App.Networking {
	internal sealed class SyslogClient : DatagramChannel {
		private static AlgorithmNamePattern MessagePattern;

		private static string[] FacilityNames;

		private static string[] SeverityNames;

		private bool useHostname;

		private ISyslogEvents packetSink;

		private SyslogRouter router;

		private XteaCore.BlockCounter state;

		public SyslogClient(object owner, object context) : base(owner, context) {
			state = new XteaCore.BlockCounter();
			useHostname = true;
			IsActive4 = false;
			state.index = 0;
			packetSink = null;
			state.isReady = false;
			router = null;
			state.count = 0;
			if (owner is ISyslogEvents) {
				packetSink = (ISyslogEvents)owner;
			}

			ResetDefaults();
		}

		public override void DisposeCore(bool disposing) {
			if (state.isReady)
				router.SetLogging(disposing);
			base.DisposeCore(disposing);
		}

		public override void Reset() {
			ResetDefaults();
		}

		/// <summary>
		/// Restores the defaults: host-name mode on, UTC timestamps, port 514 at both ends and the
		/// limited broadcast address as target. A CryptoException from a setter is swallowed, which
		/// also skips the setters after it.
		/// </summary>
		private void ResetDefaults() {
			useHostname = true;
			IsActive4 = false;
			try {
				SetTimeoutMs(0);
				SetLocalPort(514);
				SetRemotePort(514);
				SetRemoteHost("255.255.255.255");
			} catch (CryptoException) {
			}
		}

		public override bool IsActive() {
			return state.isReady ? router.IsActive() : base.IsActive();
		}

		public override void SetActive(bool active) {
			if (state.isReady) {
				router.SetControl(active);
			} else {
				base.SetActive(active);
			}
		}

		internal override void WaitForMilliseconds(int milliseconds) {
			if (state.isReady) {
				base.WaitForMilliseconds(milliseconds);
				router.SetLogLevel(milliseconds);
			} else {
				base.WaitForMilliseconds(milliseconds);
			}
		}

		/// <summary>
		/// UseHostname, UseLocalTime and TCPMessageDelimiter return their value when asked without
		/// one, and otherwise store the value and return empty text. Any other name goes to router
		/// when state.isReady is set, else to the base class.
		/// </summary>
		protected internal override string ReadProperty(ConfigProperty property) {
			if (property.NameEquals("UseHostname")) {
				if (property.HasNoValue()) {
					return "" + useHostname;
				}

				useHostname = property.ValueAsBool();
			} else if (property.NameEquals("UseLocalTime")) {
				if (property.HasNoValue()) {
					return "" + IsActive4;
				}

				IsActive4 = property.ValueAsBool();
			} else if (property.NameEquals("TCPMessageDelimiter")) {
				if (property.HasNoValue()) {
					return "" + state.index;
				}

				state.index = property.ValueAsInt();
			} else {
				return state.isReady ? router.GetConfigValue(property) : base.ReadProperty(property);
			}

			return "";
		}

		public void SendMessage(int facility, int severity, string message) {
			// Facility fills bits 3 to 7 and severity bits 0 to 2, so facility 16 with severity 6
			// gives 128 | 6 = 134. Facilities above 31 lose their high bits.
			int priority = facility << 3 & 248 | severity & 7;
			DateTimeUtil now = new DateTimeUtil();
			string format;
			// Days below 10 are padded with a space instead of a zero, e.g. "Mar  5 14:02:09".
			if (now.DayOfMonth() >= 10) {
				format = "MMM dd HH:mm:ss";
			} else {
				format = "MMM  d HH:mm:ss";
			}

			string timestamp;
			if (IsActive4) {
				timestamp = now.Format(format);
			} else {
				timestamp = now.FormatUtc(format);
			}

			string hostName = "";
			// Without useHostname the bound local address is sent, falling back to
			// NetworkHelpers.GetLocalAddress when it is empty or 0.0.0.0. If the lookup throws,
			// the host field is left empty.
			try {
				if (useHostname) {
					hostName = NetworkHelpers.GetHostName();
				} else {
					hostName = GetLocalAddressText();
					if (hostName.Length == 0 || hostName.Equals("0.0.0.0"))
						hostName = NetworkHelpers.GetLocalAddress();
				}
			} catch (System.Exception) {
				hostName = "";
			}

			string packet = "<" + priority + ">" + timestamp + " " + hostName + " " + message;
			// Under SyncRoot the channel is activated on first use, so callers need not call
			// SetActive first.
			lock (SyncRoot) {
				if (!IsActive()) {
					SetActive(true);
				}

				if (state.isReady)
					router.SendLogMessage(ByteUtil.EncodeCharset(packet, TextConverter.CharsetName()), state.index);
				else
					SendIfNotEmpty(ByteUtil.EncodeCharset(packet, TextConverter.CharsetName()));
			}
		}

		public override void OnDataReceived(byte[] data, string host, int port) {
			RegexReplacer match = MessagePattern.FindAll(ByteUtil.DecodeCharset(data, TextConverter.EncodingName()));
			if (match.IsAtEnd()) {
				// Priority 999 gives facility 124 & 31 = 28, past the name table, which FirePacket
				// then reports as an unknown facility.
				int priority = int.Parse(match.GetGroupValue(1));
				int facility = priority >> 3 & 31;
				int severity = priority & 7;
				string timestamp = match.GetGroupValue(2);
				// A message conforms only when the timestamp has a day and has neither a year nor
				// the trailing extra field.
				bool conforms = !match.IsGroupEmpty(3) && match.IsGroupEmpty(4) && match.IsGroupEmpty(5);
				string hostName = match.GetGroupValue(6);
				string text = match.GetGroupValue(7);
				if (timestamp == null)
					timestamp = "";
				if (hostName == null)
					hostName = "";
				if (text == null)
					text = "";
				FirePacket(facility, severity, timestamp, hostName, text, conforms, data, host, port);
			} else {
				// Text the pattern does not accept is still delivered raw, with zero facility and
				// severity, empty fields and conforms false.
				FirePacket(0, 0, "", "", "", false, data, host, port);
			}
		}

		public void FirePacket(int facility, int severity, string timestamp, string hostName, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort) {
			if (packetSink != null) {
				string facilityName = "<unknown facility>";
				if (facility > -1 && facility < FacilityNames.Length) {
					facilityName = FacilityNames[facility];
				}

				string severityName = "<unknown severity>";
				if (severity > -1 && severity < SeverityNames.Length) {
					severityName = SeverityNames[severity];
				}

				packetSink.FirePacketIn(facility, facilityName, severity, severityName, timestamp, hostName, message, conforms, packet, sourceAddress, sourcePort);
			}
		}

		static SyslogClient() {
			MessagePattern = new AlgorithmNamePattern(
			    "<(\\d{1,3})>((?:Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec) ([ \\d]?\\d)( \\d{4})? \\d{2}:\\d{2}:\\d{2}(:\\d{2,3})?)? ([^ ]+)? (.*)", 5);
			FacilityNames = new string[] {
				"Kernel",
				"User-level",
				"Mail System",
				"System Daemons",
				"Security/authorization",
				"Internal",
				"Line Printer Subsystem",
				"Network News Subsystem",
				"UUCP Subsystem",
				"Clock Daemon",
				"Security/Authorization",
				"FTP",
				"NTP Subsystem",
				"Log Audit",
				"Log Alert",
				"Clock Daemon",
				"Local Use 0",
				"Local Use 1",
				"Local Use 2",
				"Local Use 3",
				"Local Use 4",
				"Local Use 5",
				"Local Use 6",
				"Local Use 7"
			};
			SeverityNames = new string[] {
				"Emergency: System Is Unusable",
				"Alert: Action Must Be Taken Immediately",
				"Critical Condition",
				"Error Condition",
				"Warning Condition",
				"Notice: Normal But Significant Condition",
				"Informational Message",
				"Debug-level Messages"
			};
		}
	}
}
