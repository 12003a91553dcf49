/*
 * Formats log lines with a timestamp and level name, hands them to PacketIn subscribers and
 * appends them to a file in a configured folder, and owns a SyslogReceiver bound to the loopback
 * address. One lazily created instance reads its settings from the shared configuration at
 * construction and again through LoadConfiguration, which rebinds the receiver's local port when
 * the configured port changes. LogMessage builds the line, Publish filters it by the configured
 * maximum level, and WriteToFile picks a file name from the configured naming mode. The receiver
 * calls back through FirePacketIn, which dispatches by direction code to PacketIn, Notify or
 * Publish.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;

namespace Ciphers
{
	internal sealed class SyslogClient : nsoftware.core.ISyslogEvents, IDisposable
	{
		/// <summary>
		/// Lock object handed to the receiver; it is created before the receiver so the receiver
		/// never gets null.
		/// </summary>
		private object syncRoot;
		/// <summary>
		/// Selects the naming scheme in GetFileName: 0, 1 or 2; any other value yields an empty
		/// name, so nothing is written.
		/// </summary>
		private int fileNameMode;
		private bool isLoggable;
		/// <summary>
		/// Messages with a level above this are dropped by Publish; also exposed as Facility.
		/// </summary>
		private int maxLogLevel;
		private int logPort;
		private static SyslogClient instance = null;
		private EventHandler<SyslogEventArgs> packetIn;
		private ClientSettings settings;

		private SyslogClient()
		{
			settings = new ClientSettings();
			settings.LogFolder = ErrorFormatter.Decode(1038540408, null, null, 6);
			settings.LevelNames = new string[]
			{
				ErrorFormatter.Decode(1038540406, null, null, 8),
				GenericWriter.Decode('\u00EA', 1302886940, 5),
				ErrorFormatter.Decode(1038539574, null, null, 0),
				GenericWriter.Decode('~', 1302886938, 8),
				ErrorFormatter.Decode(1038539572, null, null, 8),
				GenericWriter.Decode('\u00C8', 1302886949, 1)
			};
			syncRoot = new object();
			settings.Receiver = new SyslogReceiver(this, syncRoot);
			settings.Receiver.SetLocalHost(ChannelFactory.FormatValue<object>(IPAddress.Loopback, '\u02DB', '\u0290'));
			settings.Receiver.SetRemoteHost(ChannelFactory.FormatValue<object>(IPAddress.Loopback, '\u0121', '\u016A'));
			// Called with false, so it only reads values and the port is applied on the next line
			// instead.
			LoadConfiguration(false);
			settings.Receiver.SetLocalPort(logPort);
		}

		/// <summary>
		/// Creates the instance on the first call; later calls return the same object.
		/// </summary>
		public static SyslogClient GetInstance()
		{
			{
				if (instance == null)
				{
					instance = new SyslogClient();
				}
				return instance;
			}
		}

		public void Shutdown()
		{
			try
			{
				settings.Receiver.SetActive(true);
			}
			catch (Exception ex)
			{
				Exception ts = ex;
				ErrorLog.Error("ZenviRioLogClient", ts);
			}
		}

		public void ReceiveLoop()
		{
			while (settings.Receiver.IsActive())
				settings.Receiver.SetActive(false);
		}

		/// <summary>
		/// With true, a changed port deactivates the receiver, rebinds it and calls Shutdown; with
		/// false only the fields change.
		/// </summary>
		public void LoadConfiguration(bool fromOnConnection)
		{
			fileNameMode = (int)nsoftware.ZenviRio.Configs.Instance.GetData("ZenviRioLogFormat");
			isLoggable = (bool)nsoftware.ZenviRio.Configs.Instance.GetData("ZenviRioIsLoggable");
			maxLogLevel = (int)nsoftware.ZenviRio.Configs.Instance.GetData("ZenviRioLogLevel");
			settings.LogFolder = (string)nsoftware.ZenviRio.Configs.Instance.GetData("REConnectZenvirioLogFilePath");
			logPort = nsoftware.ZenviRio.Configs.Instance.LogPort;

			if (fromOnConnection && settings.Receiver.GetLocalPort() != logPort)
			{
				if (settings.Receiver.IsActive())
					settings.Receiver.SetActive(false);
				settings.Receiver.SetLocalPort(logPort);

				Shutdown();
			}
		}

		public void Initialize()
		{
			// Sends one message from an ephemeral local port to the configured log port, then
			// deactivates the receiver.
			settings.Receiver.SetLocalPort(0);
			settings.Receiver.SetRemotePort(logPort);
			settings.Receiver.SendMessage(25, 0, Sha224Algorithm.DecodeStringWithKey(7L, 8, 882166379, 3));

			settings.Receiver.SetActive(false);
		}

		public int Facility{get{return maxLogLevel;}}

		public void LogMessage(int logLevel, string message)
		{
			// Unless the trimmed message passes the Matches check, a suffix is appended before
			// formatting.
			if (!DerEncoder.Matches<string, string>(TextHelper.TrimToText<string>(message, 669, '\u02CC'), DictionaryFactory.Decode(738, 663), 313, 284))
				message = MessageDecoder.JoinText<string, string>(message, DictionaryFactory.Decode(368, 261), 342, 298);

			DateTime now = CipherStubs.GetTimestamp(847, '\u034F');
			string time = ChainWalker.FormatDate<string>(ref now, StringDecoder2.DecodeString(3, logLevel, 711961845), 994, 1008);

			string ts;
			// Only 0 to 5 index the six LevelNames entries; e.g. -1 or 6 get the fallback label
			// instead of an out-of-range exception, while 2 uses LevelNames[2].
			if (logLevel < 0 || logLevel >= settings.LevelNames.Length)
				ts = ErrorFormatter.Decode(1038540414, null, null, 0);
			else
				ts = settings.LevelNames[logLevel];

			string tp = string.Format("[{0}][{1}]{2}", time, ts, message);
			Publish(logLevel, tp);
		}

		private void Publish(int logLevel, string message)
		{
			// With maxLogLevel 3, level 4 is dropped and level 3 passes; subscribers run before
			// the file write, so an exception from one skips the write.
			if(logLevel > maxLogLevel)
				return;

			if(packetIn != null)
				packetIn(this,new SyslogEventArgs(logLevel,message));

			WriteToFile(logLevel, message);
		}

		private void WriteToFile(int logLevel, string message)
		{
			// Nothing is written when no folder is set or logging is switched off.
			if (string.IsNullOrEmpty(settings.LogFolder) || !isLoggable)
				return;

			// A failed create is only logged as a warning; the second existence check then decides
			// whether to continue.
			if (!nsoftware.core.AboutBox.FolderExists<string>(settings.LogFolder, 619, '\u022B'))
			{
				try
				{
					FolderCreator.Create<string>(settings.LogFolder, 58, 122);
				}
				catch (Exception ex)
				{
					ErrorLog.Warning(StreamProcessor2.FormatString<string, object>(Sha224Algorithm.DecodeString(8, 668913996, null, null), settings.LogFolder, 976, 1009), ex);
				}
			}

			if (!nsoftware.core.AboutBox.FolderExists<string>(settings.LogFolder, 556, '\u026C'))
				return;

			// The name comes from fileNameMode, not from the message level; an empty name skips
			// writing.
			string ts = GetFileName(fileNameMode);
			if(!string.IsNullOrEmpty(ts))
			{
				string path = PathHelper.Combine<string, string>(settings.LogFolder, ts, '\u01C1', 438);
				// The file is opened in append mode for each message and closed by using;
				// FileShare.Read lets others read it meanwhile.
				using(var tp = FileHelper.OpenFile<string>(path,
					                   System.IO.FileMode.Append, 
					                   System.IO.FileAccess.Write,
					                   System.IO.FileShare.Read,
					                   '\u03C7', 939))
				{
					var tl = ByteArraySerializer.GetEncoding(132, 227)
						.GetBytes(message);
					
					tp.Write(tl, 0, tl.Length);
				}
			}
		}

		/// <summary>
		/// Mode 0 uses a formatted date plus a suffix, mode 1 a date, a two-digit week number and
		/// an underscore, mode 2 a timestamp down to ten-millionths of a second and an underscore.
		/// </summary>
		private string GetFileName(int logLevel)
		{
			string ts = "";

			switch (logLevel)
			{
				case 0:
				{
					DateTime now = CipherStubs.GetTimestamp(1009, '\u03F1');
					ts = MessageDecoder.JoinText<string, string>(ChainWalker.FormatDate<string>(ref now, ErrorFormatter.Decode(1038539529, null, null, 3), 830, 812), ErrorFormatter.Decode(1038539536, null, null, 7), 831, 835);
					break;
				}
				case 1:
				{
					DateTime now = CipherStubs.GetTimestamp(500, '\u01F4');
					// Weeks start Monday with FirstDay, then one is subtracted; e.g. week 1
					// becomes 0 and parts[1] pads it to "00".
					var tp = FolderLoader.GetWeekNumber<Calendar>(ListEntry.GetCalendar<CultureInfo>(NodePair.GetCulture(301, 276), 347, '\u0134'), now, CalendarWeekRule.FirstDay, DayOfWeek.Monday, 144, 249)-1;
					object[] parts = new object[4];
					parts[0] = ChainWalker.FormatDate<string>(ref now, MessageHelper.Decode(1335963257, 7, null), 840, 858);
					parts[1] = tp<10?"0":"";
					parts[2] = tp;
					parts[3] = "_";
					ts = ConversionHelper.ConcatToString(parts, 229, 176);
					break;
				}
				case 2:
					// The name changes with every tick, so each message usually lands in its own
					// file.
					ts = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fffffff") + "_";
					break;
			}
			
			return ts;
		}

		public event System.EventHandler<SyslogEventArgs> PacketIn
		{
			// Synchronized locks the instance so concurrent subscribe and unsubscribe calls don't
			// lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				packetIn = (System.EventHandler<SyslogEventArgs>) System.Delegate.Combine(packetIn,value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				packetIn = (System.EventHandler<SyslogEventArgs>) System.Delegate.Remove(packetIn,value);
			}
		}

		public event EventHandler Notify
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// Notify handlers live in settings, where FirePacketIn raises them.
				settings.NotifyHandler = (EventHandler)System.Delegate.Combine(settings.NotifyHandler,value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				settings.NotifyHandler = (EventHandler)System.Delegate.Remove(settings.NotifyHandler,value);
			}
		}

		/// <summary>
		/// Clears Receiver after disposing it, so a second Dispose does nothing.
		/// </summary>
		public void Dispose()
		{
			if (settings.Receiver != null)
			{
				if (settings.Receiver.IsActive())
					settings.Receiver.SetActive(false);
				settings.Receiver.Dispose();
				settings.Receiver = null;
			}
		}

		public void FireError(int errorCode, string description)
		{
			// Every error reported by the receiver surfaces as an exception with a fixed prefix;
			// the error code is dropped.
			throw new System.Exception("[LOG_COMMON_ERROR]:" + description);
		}

		public void FirePacketIn(int direction, string protocol, int srcPort, string srcAddress, string srcDevice, string srcFacility, string srcPriority, bool BOM, byte[] packet, string timestamp, int dstPort)
		{
			// Code 24 sends srcPort and srcPriority to PacketIn unfiltered, 25 raises Notify only
			// when srcPriority matches, 27 routes them through Publish for level filtering and
			// file output, and other codes are ignored.
			if (direction == 24)
			{
				if (packetIn != null)
					packetIn(this, new SyslogEventArgs(srcPort, srcPriority));
			}
			else if (direction == 25)
			{
				if (TextMatch.IsMatch<string, string>(srcPriority, Sha224Algorithm.DecodeStringWithKey(15L, 6, 882166373, 7), '\u0350', 804))
				{
					if(settings.NotifyHandler != null)
						settings.NotifyHandler(this, System.EventArgs.Empty);
				}
			}
			else if (direction == 27)
			{
				Publish(srcPort, srcPriority);
			}
		}

		/// <summary>
		/// Holds a level and a message, but only the message is readable.
		/// </summary>
		internal sealed class SyslogEventArgs : EventArgs
		{
			private int level;
			private string message;

			public SyslogEventArgs(int level, string message)
			{
				this.level = level;
				this.message = message;
			}

			public string Message
			{
				get
				{
					return message;
				}
			}
		}
	}
}
