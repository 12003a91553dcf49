/*
 * Adapts a UDP socket base class to an IUdpportEvents listener. The constructor keeps the event
 * sink only when it implements that interface, and the overridden callbacks pass received
 * datagrams, errors and send-readiness on to it. When pollState or bufferCount is nonzero,
 * worker-thread open and socket close both call ProcessSocketPair, with the socket in opposite
 * argument positions. ReadField handles one matched field itself and passes every other field to
 * the base class.
 */
namespace Codec
{
	internal class UdpPortEventAdapter : UdpSocket
	{
		internal bool isActive2;
		private nsoftware.core.IUdpportEvents events;
		internal bool isBound;
		
		internal nsoftware.core.ISyslogEvents syslogEvents;
		
		internal UdpPortEventAdapter(object eventSink, object owner) : base(owner)
		{
			// Any other sink leaves events null, so every forwarding callback below does nothing.
			if (eventSink is nsoftware.core.IUdpportEvents)
			{
				this.events = (nsoftware.core.IUdpportEvents) eventSink;
			}
		}
		
		protected override string GetLocalHostName()
		{
			return StringPool.Get(20, 1902181551, 2);
		}
		
		protected override void OnWorkerThreadOpen()
		{
			base.OnWorkerThreadOpen();
			if (pollState != 0 || bufferCount != 0)
			{
				InteropHelpers.ProcessSocketPair(null, socket, ref nativeHandle, pollState, ref pendingBytes, bufferCount);
			}
		}
		
		protected override void CloseSocket()
		{
			if (pollState != 0 || bufferCount != 0)
			{
				// This runs before base.CloseSocket, while the socket is still open.
				InteropHelpers.ProcessSocketPair(socket, null, ref nativeHandle, pollState, ref pendingBytes, bufferCount);
			}
			base.CloseSocket();
		}
		
		protected internal override string ReadField(ProtectedValue field)
		{
			if (!field.MatchesValue(NativeStrings.DecodeString(8, 818732049, typeof(SymmetricCipher))))
			{
				return base.ReadField(field);
			}
			if (field.IsActive())
			{
				this.SetListening(field.CheckAccess());
				return StringPool.Get(7, 1902181546, 7);
			}
			return NetworkInterop.ConcatPair<object, object>(StringPool.Get(22, 1902181550, 3), (object) RunCycle(), 'Ǣ', 'Ǘ') as string;
		}
		
		public override void OnDataReceived(byte[] datagram, string sourceAddress, int sourcePort)
		{
			nsoftware.core.IUdpportEvents listener = this.events;
			// Incoming data is dropped while pendingError is set, and OnConnected does the same,
			// but OnError still fires.
			if (listener != null && pendingError == null)
			{
				listener.FireDataIn(datagram, sourceAddress, sourcePort);
			}
		}
		
		public override void OnError(int errorCode, string description)
		{
			if (this.events != null)
			{
				this.events.FireError(errorCode, description);
			}
		}
		
		public override void OnConnected()
		{
			if (this.events != null && pendingError == null)
			{
				this.events.FireReadyToSend();
			}
		}
	}
}
