/*
 * Sends and receives syslog-style records over UDP on port 514 on top of UdpPortAdapter.
 * SendRecord packs facility and severity into one priority number, builds a text record with
 * timestamp and hostname, and sends it under a lock on Source. OnReceive parses incoming text with
 * a shared pattern, splits the priority back into facility and severity, and passes everything to
 * RaisePacketIn. RaisePacketIn maps the codes to names and fires FirePacketIn on the sink. The
 * isActive and isReady flags, changed through ReadString, choose how the hostname and the
 * timestamp are produced.
 */
using System;
using System.Threading;

namespace Codec
{
	internal sealed class SyslogClient : UdpPortAdapter
	{
		private static PatternMatcher messagePattern;
		private static string[] facilityNames;
		private static string[] severityNames;
		/// <summary>
		/// Keeps the constructor's sink only when it implements ISyslogEvents; otherwise it stays
		/// null and RaisePacketIn fires nothing.
		/// </summary>
		private EventHolder.SyslogSink events;

		public SyslogClient(object eventSink, object parent) : base(eventSink, parent)
		{
			isActive = true;
			isReady = false;
			events.Ⴀ = null;
			if (eventSink is nsoftware.core.ISyslogEvents)
			{
				events.Ⴀ = (nsoftware.core.ISyslogEvents)eventSink;
			}
			// A ProtocolException from this setup is swallowed, so construction still succeeds
			// when Connect fails.
			try
			{
				this.SetBufferSize(0);
				this.SetLocalPort(514);
				this.SetRemotePort(514);
				this.Connect(nsoftware.ZenviRio.UIBinder.Ⴓ(1397092896, typeof(ArgumentTypes.ႨႼ), 2));
			}
			catch (ProtocolException)
			{
			}
		}

		protected internal override string ReadString(SettingsValidator setting)
		{
			// Each of the two keys either returns its flag's current value when the setting is
			// enabled, or stores setting.Validate() into the flag. Any other key goes to the base
			// class.
			if (setting.MatchesKey(nsoftware.core.GenCertDlg.Ⴈ(988552417, 2, 4)))
			{
				if (setting.IsEnabled())
				{
					return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142464, null, 4), isActive, 'ǉ', 'ƹ') as string;
				}
				isActive = setting.Validate();
				return Resources.Ⴓ(1631142467, null, 7);
			}
			if (setting.MatchesKey(nsoftware.ZenviRio.UIBinder.Ⴓ(1397092914, typeof(nsoftware.core.prod), 2)))
			{
				if (setting.IsEnabled())
				{
					return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142476, null, 8), isReady, 'ɗ', 'ȧ') as string;
				}
				isReady = setting.Validate();
				return Resources.Ⴓ(1631142467, null, 7);
			}
			return base.ReadString(setting);
		}

		public void SendRecord(int facility, int severity, string message)
		{
			// Facility goes in the upper five bits and severity in the low three: facility 4,
			// severity 2 gives 32 | 2 = 34. The 248 mask wraps larger facilities, so 33 << 3 = 264
			// becomes 8, which is facility 1.
			byte priority = (byte)(facility << 3 & 248 | severity & 7);
			DateTimeValue now = new DateTimeValue();
			string format;
			// Picks one of two timestamp formats depending on whether the day number has one digit
			// or two.
			if (now.GetDayNumber() >= 10)
			{
				format = nsoftware.core.GenCertDlg.Ⴈ(988552432, 6, 7);
			}
			else
			{
				format = FormatTable.Ⴅ(typeof(nsoftware.core.AboutBox), 732810248, 2, '\u007F');
			}
			string timestamp = isReady ? now.FormatWith(format) : now.FormatValue(format);

			string hostname;
			// If the hostname lookup throws, a fixed fallback string is sent instead of failing
			// the send.
			try
			{
				hostname = isActive ? SystemHelpers.GetMachineName() : SystemHelpers.GetLocalHostName();
			}
			catch (Exception)
			{
				hostname = Resources.Ⴓ(1631142469, null, 1);
			}

			string record = ErrorFormatter.Ⴍ(new object[]
			{
				Labels2.Ⴍ(null, 806255345, 3, null),
				priority,
				ListHandle.ႭႷ(18, 415822746, 5, typeof(ContainerNode)),
				timestamp,
				ExceptionFormatter.Ⴃ(1743226474, 9, 7, 1),
				hostname,
				ExceptionFormatter.Ⴃ(1743226469, facility, 8, severity),
				message
			}, 369, 317);

			object syncRoot = Source;
			// The finally block releases syncRoot's monitor even when encoding or SendBytes
			// throws.
			ExtendedCodec.LockObject<object>(syncRoot, 948, 922);
			try
			{
				if (!ThrowPending())
				{
					SetClosing(true);
				}
				SendBytes(CodecHelper.EncodeWithEncoding(record, State.ႳႥ()));
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
		}

		public override void OnReceive(byte[] packet, string sourceAddress, int sourcePort)
		{
			MatchCursor match = messagePattern.Match(CodecHelper.DecodeOrThrow(packet, State.ႳႨ()));
			if (!match.GetFound())
			{
				// When the pattern does not match, codes 0 and 0 are reported with fixed strings
				// and conforms set to false, so the raw packet still reaches the sink.
				RaisePacketIn(0, 0, Resources.Ⴓ(1631142468, sourceAddress, 0), Resources.Ⴓ(1631142469, null, 1), Resources.Ⴓ(1631142464, null, 4), false, packet, sourceAddress, sourcePort);
				return;
			}
			int priority = ByteArrayStream.Ⴃ<string>(match.GetGroupValue(1), 'ƿ', 'Ǜ');
			// Inverse of SendRecord: priority 34 gives facility 34 >> 3 = 4 and severity 34 & 7 =
			// 2.
			int facility = priority >> 3 & 31;
			int severity = priority & 7;
			string timestamp = match.GetGroupValue(2);
			// A record conforms only when group 3 yields a positive value and groups 4 and 5 both
			// matched.
			bool conforms = SignedDataReader.ComputeHash<string>(match.GetGroupValue(3), 90, 51) > 0 && match.HasValue(4) && match.HasValue(5);
			string hostname = match.GetGroupValue(6);
			string message = match.GetGroupValue(7);
			RaisePacketIn(facility, severity, timestamp, hostname, message, conforms, packet, sourceAddress, sourcePort);
		}

		public void RaisePacketIn(int facilityCode, int severityCode, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
		{
			if (events.Ⴀ == null)
			{
				return;
			}
			string facility = Config.Ⴃ(1542654726, null, 6, typeof(IDsaParameters));
			// The 31 mask allows codes up to 31, but facilityNames has 24 entries. Priority 200
			// gives facility 25, which falls outside the array and keeps the default name.
			if (facilityCode > -1 && facilityCode < facilityNames.Length)
			{
				facility = facilityNames[facilityCode];
			}
			string severity = Labels2.Ⴍ(null, 806255068, 6, message);
			if (severityCode > -1 && severityCode < severityNames.Length)
			{
				severity = severityNames[severityCode];
			}
			events.Ⴀ.FirePacketIn(facilityCode, facility, severityCode, severity, timestamp, hostname, message, conforms, packet, sourceAddress, sourcePort);
		}

		static SyslogClient()
		{
			Bootstrap.Ⴗ();
			// The pattern is built once per type and shared by every instance's OnReceive.
			messagePattern = new PatternMatcher(FormatTable.Ⴅ(typeof(ႤႼႥ), 732810266, 2, 'f'), 5);
			// Indexed by facility code, from 0 to 23.
			facilityNames = new string[] {
				ErrorFactory.Ⴅ(2, 1004557971, typeof(CharTable)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093063, typeof(PatternMatcher), 4),
				ErrorFactory.Ⴅ(5, 1004557999, typeof(EncryptedChannel)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093084, typeof(PemSection), 8),
				ErrorFactory.Ⴅ(5, 1004558013, typeof(SpanReader)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093094, typeof(ႠႨႰ), 3),
				ErrorFactory.Ⴅ(5, 1004558660, typeof(Bootstrap)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093096, typeof(ResourceTypeC), 0),
				ErrorFactory.Ⴅ(0, 1004558698, typeof(ComparisonDecoder)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397092995, typeof(ႠႤႥ), 2),
				ErrorFactory.Ⴅ(1, 1004558714, typeof(ႠႣႷ)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093016, typeof(ႠႥႤ), 8),
				ErrorFactory.Ⴅ(2, 1004558622, typeof(ManagerStateHolder)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093019, typeof(ItemMarker), 1),
				ErrorFactory.Ⴅ(3, 1004558639, typeof(CodecHelper)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397092994, typeof(ႣႥႰ), 3),
				ErrorFactory.Ⴅ(2, 1004558626, typeof(ItemBase)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093034, typeof(ႠႨႷ), 4),
				ErrorFactory.Ⴅ(1, 1004558647, typeof(LinkChainPair)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397093044, typeof(ႤႼႼ), 4),
				ErrorFactory.Ⴅ(2, 1004558790, typeof(nsoftware.core.IUdpportEvents)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397092678, typeof(CallbackRegistry.CloseCallback), 4),
				ErrorFactory.Ⴅ(7, 1004558813, typeof(Defaults)),
				nsoftware.ZenviRio.UIBinder.Ⴓ(1397092691, typeof(CallbackRegistry.SeekCallback), 7)
			};
			// Indexed by severity code, from 0 to 7, which covers every value that priority & 7
			// can produce.
			severityNames = new string[] {
				nsoftware.core.GenCertDlg.Ⴈ(988549891, 29, 6),
				ByteArrayStream.Ⴀ(1654759949, null, 6),
				nsoftware.core.GenCertDlg.Ⴈ(988549921, 1, 4),
				ByteArrayStream.Ⴀ(1654759973, null, 4),
				nsoftware.core.GenCertDlg.Ⴈ(988549948, 15, 2),
				ByteArrayStream.Ⴀ(1654760023, null, 0),
				nsoftware.core.GenCertDlg.Ⴈ(988549967, 10, 5),
				ByteArrayStream.Ⴀ(1654760041, null, 5)
			};
		}
	}
}
