/*
 * Connects a UDP socket base class to a UDP event sink, which the constructor keeps only if the
 * passed object implements that events interface. Socket callbacks pass data, errors and readiness
 * on to the sink. Open and Close run a relay step when a socket kind or time-to-live is set.
 * ReadString handles one setting name as keep-alive and passes all others to the base.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Threading;

namespace Hashing
{
	internal class UdpPortEventBridge : UdpSocket
	{
		private nsoftware.core.IUdpportEvents udpEvents;
		internal bool isEnabled;
		internal nsoftware.core.ISyslogEvents syslogEvents;

		internal UdpPortEventBridge (object e, object p) : base(p)
		{
			if (e is nsoftware.core.IUdpportEvents)
			{
				udpEvents = (nsoftware.core.IUdpportEvents) e;
			}
		}

		protected override string GetFamilyName()
		{
			return CbcCipher.DecodeString(7, 'Ç', 1103844203) as string;
		}

		protected override void Open()
		{
			base.Open();
			if (socketKind != 0 || timeToLive != 0)
			{
				// This runs after base.Open, so the socket handed over already exists.
				SocketRelay.RelaySockets(null, socket, ref socketHandle, socketKind, ref flags, timeToLive);
			}
		}

		protected override void Close()
		{
			if (socketKind != 0 || timeToLive != 0)
			{
				// This runs before base.Close, while the socket is still valid.
				SocketRelay.RelaySockets(socket, null, ref socketHandle, socketKind, ref flags, timeToLive);
			}
			base.Close();
		}

		protected internal override string ReadString(DataReader e)
		{
			if (!e.IsMatch(AlgorithmInitializer.GetString(1728598128, typeof(IReadableHandle), null, 4) as string))
			{
				return base.ReadString(e);
			}
			// When the flag is set, the current keep-alive value is returned as text; otherwise
			// keep-alive is set from the reader.
			if (e.GetFlag())
			{
				return BlobDecoder.ConvertToText<object>(GetKeepAlive(), 10, 37) as string;
			}
			SetKeepAlive(e.TryValidate());
			return CbcCipher.DecodeString(8, '~', 1103844196) as string;
		}

		public override void OnDataReceived(byte[] e, string p, int @as)
		{
			// Incoming data is dropped while PendingError is set.
			if (udpEvents != null && PendingError == null)
			{
				udpEvents.FireDataIn(e, p, @as);
			}
		}

		public override void OnErrorRaised(int e, string p)
		{
			if (udpEvents != null)
			{
				udpEvents.FireError(e, p);
			}
		}

		public override void OnDisconnected()
		{
			if (udpEvents != null && PendingError == null)
			{
				udpEvents.FireReadyToSend();
			}
		}

		[SecuritySafeCritical]
		static UdpPortEventBridge() { ControlPropertySetters.HookResourceResolve(); }

		[SecuritySafeCritical]
		internal static void WriteChunk<T0>(T0 e, byte[] p, int @as, int by, char @do, int ex) where T0 : System.IO.Stream
		{
			e.Write(p, @as, by);
		}

		[SecuritySafeCritical]
		internal static bool WaitForSignal<T0>(T0 e, int p, char @as, int by)
		{
			// Monitor.Wait needs the caller to hold e's lock; it returns false on timeout.
			return System.Threading.Monitor.Wait((object)e, p);
		}

		[SecuritySafeCritical]
		internal static EndPoint GetLocalEndPoint<T0>(T0 e, short p, char @as) where T0 : Socket
		{
			return e.LocalEndPoint;
		}
	}
}
