/*
 * Wraps a UDP socket so that property strings, QoS settings and socket events reach an owner
 * object. The constructor keeps the owner in binding.J only when it is a MessageSink, and the
 * three event overrides forward to it only when it is set. Received data and send-ready notices
 * are dropped while LastError is set. Errors are forwarded whatever LastError holds.
 */
namespace App.Networking {
	internal class DatagramChannel : UdpSocket {
		internal ByteBuffer SendBuffer;

		internal ByteBuffer ReceiveBuffer;

		internal ByteBuffer RemoteHost;

		internal bool IsBound;

		internal int Port;

		internal ByteBuffer ReadBuffer2;

		internal ByteBuffer WriteBuffer2;

		internal ByteBuffer ErrorBuffer;

		internal ByteBuffer SourceBuffer;

		internal ByteBuffer TargetBuffer;

		internal ByteBuffer OptionBuffer;

		internal OptionSet Options;

		internal int Timeout;

		internal ByteBuffer ConfigBuffer;

		internal int MaxSize;

		internal bool Enabled;

		internal IStatusSink Session;

		internal ByteBuffer HeaderBuffer;

		internal int Retries;

		internal ByteBuffer PayloadBuffer;

		internal int Sequence;

		internal EventListener Listener;

		internal EventListener Dispatcher;

		internal DataBuffer Logger;

		internal bool IsActive4;

		private DsaAlgorithmBase.EventBinding binding = new DsaAlgorithmBase.EventBinding();

		internal DatagramChannel(object owner, object context) : base(context) {
			if (owner is MessageSink) {
				binding.J = (MessageSink)owner;
			}
		}

		protected override string GetLocalHostName() {
			return "";
		}

		/// <summary>
		/// QoS is applied only after the base class has opened the socket, and only when a traffic
		/// type or extra flag is set; with both zero the native call is skipped.
		/// </summary>
		protected override void OpenSocket() {
			base.OpenSocket();
			if (qosTrafficType != 0 || extraFlags != 0)
				WinNative.ApplySocketQos(null, socket, null, ref nativeHandle, qosTrafficType, ref bufferedCount, extraFlags);
		}

		protected override void CloseSocket() {
			// On close the native QoS call runs before the base class closes the socket.
			if (qosTrafficType != 0 || extraFlags != 0)
				WinNative.ApplySocketQos(socket, null, null, ref nativeHandle, qosTrafficType, ref bufferedCount, extraFlags);
			base.CloseSocket();
		}

		/// <summary>
		/// UseConnection and AcceptData each work as getter or setter: with a value they apply it
		/// and return empty text, and without one they return the current setting as text.
		/// DataToSend is set-only; without a value it falls through to the base class.
		/// </summary>
		protected internal override string ReadProperty(ConfigProperty property) {
			if (property.NameEquals("UseConnection")) {
				if (!property.HasNoValue()) {
					SetConnectOnOpen(property.ValueAsBool());
					return "";
				}

				return "" + GetConnectOnOpen();
			}

			if (property.NameEquals("AcceptData")) {
				if (!property.HasNoValue()) {
					SetReceiveEnabled(property.ValueAsBool());
					return "";
				}

				return "" + IsReceiveEnabled();
			}

			if (property.NameEquals("DataToSend") && !property.HasNoValue()) {
				SendAll(ByteUtil.GetUtf8Bytes(property.Value()));
				return "";
			}

			return base.ReadProperty(property);
		}

		public override void OnDataReceived(byte[] data, string host, int port) {
			if (binding.J != null && LastError == null) {
				binding.J.d(data, host, port);
			}
		}

		public override void FireError(int code, string description) {
			if (binding.J != null) {
				binding.J.a(code, description);
			}
		}

		public override void OnSendReady() {
			if (binding.J != null && LastError == null) {
				binding.J.h();
			}
		}
	}
}
