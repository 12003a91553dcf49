/*
 * Wraps a UDP socket whose settings live in fields and in asyncState while it is inactive, and are
 * pushed to the socket when SetActive3(true) calls OnWorkerThreadOpen. That method creates the
 * socket, binds it, optionally connects it and starts the first asynchronous receive. Each
 * finished receive goes through OnReceiveComplete, which copies the datagram, raises
 * OnDataReceived and starts the next receive, so one receive is outstanding at a time. Host names
 * given to SetHost and Connect are resolved by asynchronous lookups whose callbacks are matched to
 * the request through lookupId, while the caller waits for an address or an error in kd. SendData
 * uses asyncState.IsFailed as a ready flag and hands would-block cases to OnSendReady, and most
 * setters and callbacks run under the monitor on kg.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using nsoftware.ZenviRio;
using System.Runtime.InteropServices;
using nsoftware;
using nsoftware.core;

namespace Codec {
	/// <summary>
	/// Subclasses can replace the address family, socket type, protocol and event hooks; here they
	/// give a datagram socket using UDP.
	/// </summary>
	internal class UdpSocket : WorkerTask
	{
		/// <summary>
		/// Reallocated at asyncState.Offset bytes on each open and reused by every receive, which
		/// is why OnReceiveComplete copies each datagram out before starting the next receive.
		/// </summary>
		private byte[] receiveBuffer;
		private string remoteHost; //destination address
		private int remotePort; //destination port
		private string localHost; //local host name or address
		/// <summary>
		/// True from a successful SetActive3(true) until SetActive3(false). Setters check it to
		/// refuse changes while open, or to decide whether to apply an option to the live socket.
		/// </summary>
		private bool active;
		/// <summary>
		/// Set through SetListening. When true, OnWorkerThreadOpen connects the socket to
		/// remoteEndPoint after binding, and Connect and SetRemotePort refuse changes while the
		/// socket is active.
		/// </summary>
		private bool connected;
		/// <summary>
		/// Only sent to the socket by Run when true; a false value leaves the system setting alone.
		/// </summary>
		private bool dontRoute;
		protected bool useIPv6;
		/// <summary>
		/// Zero means "leave the system TTL": neither SetTtl nor Run sends 0 to a socket.
		/// </summary>
		protected int ttl;
		private bool reuseAddress;
		protected int typeOfService;
		/// <summary>
		/// Set from ReadField, either by one of six recognized values, which map to 0 through 5, or
		/// by a number.
		/// </summary>
		protected short pollState;
		protected int bufferCount;
		protected IntPtr nativeHandle;
		protected int pendingBytes;
		private AsyncCallback remoteLookupCallback;
		private WaitCallback sendReadyCallback; //queued when a send would block
		/// <summary>
		/// Incremented by SetHost and Connect and passed as the lookup state. A callback carrying a
		/// different value belongs to an older request and is ignored.
		/// </summary>
		private int lookupId;
		
		protected Socket socket; //service socket
		protected IPAddress localAddress;
		protected EndPoint localEndPoint;
		protected IPAddress remoteAddress;
		protected EndPoint remoteEndPoint;
		protected EndPoint receiveEndPoint;
		/// <summary>
		/// Holds several settings beside its named purpose. Offset is the receive buffer length,
		/// Length the local port, and Count and Position the socket receive and send buffer sizes.
		/// IsComplete lets received data be delivered, IsFailed marks the socket ready to send,
		/// IsConnected selects packet-information receives, Address holds the packet address and
		/// Family the requested family.
		/// </summary>
		private BatchProcessor.SocketAsyncState asyncState;
		
		/// <summary>
		/// Only sets defaults and callbacks; no socket exists until OnWorkerThreadOpen runs.
		/// </summary>
		internal UdpSocket(object owner) : base(owner)
		{
			asyncState = new BatchProcessor.SocketAsyncState();
			int bufferSize = 4096;
			asyncState.Offset = bufferSize;
			
			receiveBuffer = new byte[4096];
			remoteHost = CertificateSaveDialog.Ⴅ(7, 1902181546, 7);
			remotePort = 0;
			localHost = CertificateSaveDialog.Ⴅ(0, 1902181548, 1);
			int localPort = 0;
			// A local port of 0 lets the system pick a port at bind time; UpdateElapsed reports
			// the actual port while active.
			asyncState.Length = localPort;
			active = false;
			
			// On systems whose major version is below 6, both socket buffers default to 65536.
			// Elsewhere they default to 0, which Run skips because it only applies sizes above
			// 2048, so the system default stays.
			int receiveSize = NewlineConstants.GetMajorOsVersion() < 6 ? 65536 : 0;
			asyncState.Count = receiveSize;
			int sendSize = NewlineConstants.GetMajorOsVersion() < 6 ? 65536 : 0;
			asyncState.Position = sendSize;
			bool acceptData = true;
			// While true, received data is delivered at once. While false, OnReceiveComplete holds
			// each datagram until SetOptionFlag(true).
			asyncState.IsComplete = acceptData;
			
			connected = false;
			dontRoute = false;
			useIPv6 = false;
			bool readyToSend = false;
			// The ready flag starts false, so SendData rejects calls with code 135 until an open
			// succeeds.
			asyncState.IsFailed = readyToSend;
			ttl = 0;
			reuseAddress = false;
			typeOfService = 0;
			pollState = 0;
			bufferCount = 0;
			nativeHandle = IntPtr.Zero;
			pendingBytes = 0;
			AsyncCallback lookupCallback = null;
			asyncState.ReadCallback = lookupCallback;
			remoteLookupCallback = null;
			AsyncCallback receiveCallback = null;
			asyncState.WriteCallback = receiveCallback;
			sendReadyCallback = null;
			lookupId = 0;
			
			socket = null;
			localAddress = null;
			localEndPoint = null; //generic end point
			remoteAddress = null;
			remoteEndPoint = null; //used for sending
			receiveEndPoint = null; //used for receiving from multiple sources
			IPAddress packetAddress = null;
			asyncState.Address = packetAddress;
			AddressFamily family = AddressFamily.Unknown;
			asyncState.Family = family;
			bool usePacketInfo = false;
			asyncState.IsConnected = usePacketInfo;
			IntPtr handle = IntPtr.Zero;
			asyncState.Handle = handle;
			
			Version = 0;
			
			// These replace the null callbacks set above. ReadCallback serves SetHost lookups,
			// remoteLookupCallback serves Connect, and WriteCallback finishes receives.
			AsyncCallback localLookup = new AsyncCallback(OnLocalLookupComplete);
			asyncState.ReadCallback = localLookup;
			
			remoteLookupCallback = new AsyncCallback(OnRemoteLookupComplete);
			AsyncCallback receiveComplete = new AsyncCallback(OnReceiveComplete);
			asyncState.WriteCallback = receiveComplete;
			
			sendReadyCallback = new WaitCallback(OnSendReady);
		}
		
		/// <summary>
		/// Runs base disposal first, then releases nativeHandle through InteropHelpers when the
		/// check against IntPtr.Zero passes.
		/// </summary>
		public override void OnDispose(bool disposing)
		{
			base.OnDispose(disposing);
			if (HandleChecker.Ⴀ(nativeHandle, IntPtr.Zero, 126, 'P'))
			{
				InteropHelpers.ReleaseHandle(ref nativeHandle);
			}
		}
		
		/// <summary>
		/// Each branch compares the entry's key. When entry.IsActive() is true it reports the
		/// current value; otherwise it applies a value taken from the entry and returns a fixed
		/// reply. Values go through the class's own setters, so their rules hold here, e.g. setting
		/// the buffer size while active throws 112. Keys that match no branch go to the base class.
		/// </summary>
		protected internal override string ReadField(ProtectedValue entry)
		{
			object result;
			if (entry.MatchesValue(ErrorFormatter.Ⴅ(null, 915544345, 6)))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(28, 1902181541, 8), (object)GetActive(), '[', 'n');
				}
				else
				{
					this.SetBufferSize(entry.ReadLength());
					result = CertificateSaveDialog.Ⴅ(21, 1902181551, 2);
				}
			}
			else if (entry.MatchesValue(LoginInfo.DecodeString(1162234068, 3, '§')))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(25, 1902181548, 1), (object)Shutdown(), 'r', 'G');
				}
				else
				{
					this.SetReceiveBuffer(entry.ReadLength());
					result = CertificateSaveDialog.Ⴅ(12, 1902181545, 4);
				}
			}
			else if (entry.MatchesValue(ErrorFormatter.Ⴅ(null, 915544366, 1)))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(13, 1902181546, 7), (object)IsOptionEnabled(), 'ĥ', 'Đ');
				}
				else
				{
					SetSendBuffer(entry.ReadLength());
					result = CertificateSaveDialog.Ⴅ(27, 1902181544, 5);
				}
			}
			else if (entry.MatchesValue(NativeStrings.DecodeString(3, 818729646, typeof(SafeSyslogHandle))))
			{
				if (entry.IsActive())
				{
					// The cast selects the WorkerTask member instead of this class's GetEnabled,
					// which returns an address family.
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(29, 1902181545, 4), (object)((WorkerTask)this).GetEnabled(), 'Ɇ', 'ɳ');
				}
				else
				{
					this.SetEnabled(entry.CheckAccess());
					result = CertificateSaveDialog.Ⴅ(1, 1902181551, 2);
				}
			}
			else if (entry.MatchesValue(ErrorFormatter.Ⴅ(null, 915544383, 0)))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(23, 1902181547, 6), (object)GetTtl(), '\u0087', '²');
				}
				else
				{
					this.SetTtl(entry.ReadLength());
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(LoginInfo.DecodeString(1162234052, 2, 'ê')))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(26, 1902181548, 1), (object)GetTypeOfService(), 'ʛ', 'ʮ');
				}
				else
				{
					this.SetTypeOfService(entry.ReadLength());
					result = CertificateSaveDialog.Ⴅ(0, 1902181545, 4);
				}
			}
			else if (entry.MatchesValue(ErrorFormatter.Ⴅ(null, 915544781, 7)))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(31, 1902181547, 6), (object)GetStateName(), 'ȉ', 'ȼ');
				}
				else
				{
					this.SetReuseAddress(entry.CheckAccess());
					result = CertificateSaveDialog.Ⴅ(2, 1902181550, 3);
				}
			}
			else if (entry.MatchesValue(LoginInfo.DecodeString(1162234101, 8, 'Å')))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(3, 1902181544, 5), GetSocket(), 'ë', 'Þ');
				}
				else
				{
					this.SetSocket(entry.GetRawValue());
					result = CertificateSaveDialog.Ⴅ(4, 1902181550, 3);
				}
			}
			else if (entry.MatchesValue(LoginInfo.DecodeString(1162234091, 7, '\u009A')))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(1, 1902181548, 1), (object)useIPv6, 'Ι', 'ά');
				}
				else
				{
					useIPv6 = entry.CheckAccess();
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(NativeStrings.DecodeString(5, 818732124, typeof(ႤႥႷ))))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(6, 1902181544, 5), (object)pollState, '̈', '̽');
				}
				else
				{
					// The six recognized values map to poll states 0 through 5 in order. Any other
					// value is read as a number through ReadLength.
					if (ByteCopier.ႤႣ(entry.GetRawValue(), StringDecoder.DecryptString(null, 2, 1527742392)))
					{
						pollState = 0;
					}
					else if (ByteCopier.ႤႣ(entry.GetRawValue(), StringDecoder.DecryptString(null, 7, 1527742376)))
					{
						pollState = 1;
					}
					else if (ByteCopier.ႤႣ(entry.GetRawValue(), StringDecoder.DecryptString(null, 8, 1527742424)))
					{
						pollState = 2;
					}
					else if (ByteCopier.ႤႣ(entry.GetRawValue(), StringDecoder.DecryptString(null, 0, 1527742414)))
					{
						pollState = 3;
					}
					else if (ByteCopier.ႤႣ(entry.GetRawValue(), StringDecoder.DecryptString(null, 4, 1527742455)))
					{
						pollState = 4;
					}
					else if (ByteCopier.ႤႣ(entry.GetRawValue(), StringDecoder.DecryptString(null, 6, 1527742461)))
					{
						pollState = 5;
					}
					else
					{
						pollState = (short)entry.ReadLength();
					}
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(CertificateTransform.DecodeString(699239170, null, 28, 2)))
			{
				if (entry.IsActive())
				{
					// Reports one of two fixed values, depending on whether packet-information
					// receives are on.
					if (asyncState.IsConnected)
						result = LoginInfo.DecodeString(1162234006, 4, '&');
					else
						result = LoginInfo.DecodeString(1162234008, 2, '\u009C');
				}
				else
				{
					asyncState.IsConnected = entry.CheckAccess();
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(TripleDesTransform.DecodeString(null, 424076257, 4, typeof(nsoftware.core.ICertmgrEvents))))
			{
				if (entry.IsActive())
				{
					// This setting is read-only. The address comes from the last datagram received
					// with packet information, and a set request changes nothing.
					if (asyncState.Address == null)
						result = CertificateSaveDialog.Ⴅ(30, 1902181550, 3);
					else
						result = global::Codec.ႳႥ.Ⴃ<object>(asyncState.Address, 948, 982);
				}
				else
				{
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(TripleDesTransform.DecodeString(null, 424078344, 6, typeof(ႤႥႷ))))
			{
				if (entry.IsActive())
				{
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(27, 1902181548, 1), (object)bufferCount, '͠', '͕');
				}
				else
				{
					bufferCount = entry.ReadLength();
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(CertificateSaveDialog.Ⴅ(17, 1902178392, 4)))
			{
				if (entry.IsActive())
				{
					// Setting goes through SetHost, which may block while a name lookup runs.
					result = GetTitle();
				}
				else
				{
					SetHost(entry.GetRawValue());
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(CertificateSaveDialog.Ⴅ(5, 1902178412, 4)))
			{
				if (entry.IsActive())
				{
					// Reports the bound port while active and the configured port otherwise.
					result = NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.Ⴅ(13, 1902181545, 4), (object)UpdateElapsed(), 'ʮ', 'ʛ');
				}
				else
				{
					SetLocalPort(entry.ReadLength());
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else if (entry.MatchesValue(StringDecoder.DecryptString(null, 0, 1527742433)))
			{
				if (entry.IsActive())
				{
					// Reports the requested family as an integer. A negative value, such as
					// AddressFamily.Unknown (-1), means the family follows useIPv6.
					result = string.Concat((object)CertificateSaveDialog.Ⴅ(20, 1902181550, 3), (object)(int)asyncState.Family);
				}
				else
				{
					asyncState.Family = (AddressFamily)entry.ReadLength();
					result = CertificateSaveDialog.Ⴅ(21, 1902181547, 6);
				}
			}
			else
			{
				result = base.ReadField(entry);
			}
			return result as string;
		}
	
		/// <summary>
		/// Adopts an externally created socket, closing the current one first if active.
		/// OnWorkerThreadOpen then skips creating and binding and only reads back the endpoints.
		/// The cast throws if the value is not a Socket.
		/// </summary>
		internal void SetSocket(object value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 161, 151);
			try
			{
				if (active)
				{
					this.CloseSocket();
				}
				socket = (Socket)value;
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 958, 920);
			}
		}
		
		internal object GetSocket()
		{
			object result = socket;
			return result;
		}
		
		/// <summary>
		/// While active, reads the live TTL and caches it, keeping the cached value if the read
		/// fails. While inactive, returns the stored value.
		/// </summary>
		internal virtual int GetTtl()
		{
			int result;
			if (active)
			{
				try
				{
					ttl = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, (useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP), SocketOptionName.IpTimeToLive, 610, 'ɱ');
				}
				catch
				{
				}
			}
			result = ttl;
			return result;
		}
		
		internal virtual void SetTtl(int value)
		{
			// Out-of-range values are stored as 255, e.g. 300 or -1 both store 255. A value of 0
			// is kept and is not sent to an open socket.
			ttl = (value >= 0 && value <= 255) ? value : 255;
			if (active && value != 0)
			{
				try
				{
					LoaderBase.ApplySocketOption<Socket>(socket, (useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP), SocketOptionName.IpTimeToLive, value, 'ƅ', 'ǌ');
				}
				catch (Exception ex)
				{
					// Failures surface as code 700 with the socket's error text appended.
					throw new CodedException(700, CipherEncryptor2.ConcatStrings<string, string>(LoginInfo.DecodeString(1162234006, 3, 'à'), CodedException.FormatMessage(ex), 'Μ', 'Ϙ'));
				}
			}
		}
		
		/// <summary>
		/// Same pattern as GetTtl: a live read when active, and the cached value if the read fails
		/// or the socket is inactive.
		/// </summary>
		internal int GetTypeOfService()
		{
			int result;
			if (active)
			{
				try
				{
					typeOfService = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, (useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP), SocketOptionName.TypeOfService, 191, '¬');
				}
				catch
				{
				}
			}
			result = typeOfService;
			return result;
		}
		
		internal void SetTypeOfService(int value)
		{
			// Stored before the apply, so even when applying to an active socket fails, Run
			// retries the value on the next open.
			typeOfService = value;
			if (active)
			{
				try
				{
					LoaderBase.ApplySocketOption<Socket>(socket, (useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP), SocketOptionName.TypeOfService, value, 'ɸ', 'ȱ');
				}
				catch (Exception ex)
				{
					throw new CodedException(700, CipherEncryptor2.ConcatStrings<string, string>(ErrorFormatter.Ⴅ(null, 915544829, 7), CodedException.FormatMessage(ex), '+', 'o'));
				}
			}
		}
		
		/// <summary>
		/// Runs the base step, then closes the socket under the lock; the active flag is not
		/// changed here.
		/// </summary>
		internal override void Execute()
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 890, 844);
			try
			{
				base.Execute();
				this.CloseSocket();
			} 
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 880, 854);
			}
		}
		
		/// <summary>
		/// Opening while already active fails with code 104. active is assigned last, so if
		/// OnWorkerThreadOpen throws (it closes the socket and rethrows), the object stays
		/// inactive. Closing an inactive object only sets the flag.
		/// </summary>
		internal void SetActive3(bool value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 769, 823);
			try
			{
				if (value)
				{
					if (IsActive())
					{
						throw new CodedException(104, LoginInfo.DecodeString(1162234041, 8, 'ó'));
					}
					else
					{
						this.OnWorkerThreadOpen();
					}
				}
				else
				{
					if (IsActive())
					{
						this.CloseSocket();
					}
				}
				active = value;
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 321, 359);
			}
		}
		
		internal virtual bool IsActive()
		{
			bool result;
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 58, 12);
			try
			{
				// Read under the lock, so the value is consistent with setters that change it
				// under the same lock.
				result = active;
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 192, 230);
			}
			return result;
		}
		
		/// <summary>
		/// Pushes stored options onto a freshly bound socket. When the system rejects an option,
		/// the field is refreshed from the socket, so later reads report what is really in effect.
		/// Buffer sizes of 2048 or below are skipped, e.g. the default 0 on newer systems.
		/// </summary>
		protected virtual void Run()
		{
			if (asyncState.Count > 2048)
			{
				try
				{
					LoaderBase.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, asyncState.Count, 'ɠ', 'ȩ');
				}
				catch
				{
					try
					{
						asyncState.Count = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 145, '\u0082');
					}
					catch
					{
					}
				}
			}
			if (asyncState.Position > 2048)
			{
				try
				{
					LoaderBase.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.SendBuffer, asyncState.Position, 'δ', 'Ͻ');
				}
				catch
				{
					try
					{
						asyncState.Position = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.SendBuffer, 840, '͛');
					}
					catch
					{
					}
				}
			}
			
			try
			{
				if (dontRoute)
				{
					ႥႤႷ.Ⴍ<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.DontRoute, dontRoute, 670, 'ʗ');
				}
			}
			catch
			{
				try
				{
					dontRoute = (bool)PacketDecoder.GetSocketOptionValue<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.DontRoute, 49, '"');
				}
				catch
				{
				}
			}
			try
			{
				LoaderBase.ApplySocketOption<Socket>(socket, (useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP), SocketOptionName.TypeOfService, typeOfService, 'Ψ', 'ϡ');
			}
			catch
			{
				try
				{
					typeOfService = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, (useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP), SocketOptionName.TypeOfService, 113, 'b');
				}
				catch
				{
				}
			}
			
			try
			{
				if (ttl != 0)
				{
					LoaderBase.ApplySocketOption<Socket>(socket, (useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP), SocketOptionName.IpTimeToLive, ttl, 'ƅ', 'ǌ');
				}
			}
			catch
			{
				// GetTtl only queries the socket when active, so during a first open this returns
				// the cached value.
				ttl = GetTtl();
			}
			// This read sits outside any try, so a failure reaches OnWorkerThreadOpen's handler,
			// which closes the socket. Broadcast is turned on exactly when the destination is
			// IPAddress.Broadcast.
			bool broadcastEnabled = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 303, 'ļ') != 0;
			if (broadcastEnabled != this.IsBroadcastAddress())
			{
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, this.IsBroadcastAddress() ? 1 : 0);
			}
		}
		
		/// <summary>
		/// Returns false here, so OnWorkerThreadOpen picks IPv6Any instead of calling
		/// ResolveAddress unless a subclass returns true.
		/// </summary>
		protected virtual bool IsMulticastCapable()
		{
			bool result = false;
			return result;
		}
		
		/// <summary>
		/// Picks a local address from the list returned by TypeMarker.ႭႤ(useIPv6). When the remote
		/// address has a nonzero scope id, the first candidate with the same scope id wins.
		/// Otherwise each candidate's text is tested in order: it must pass the first check, must
		/// neither match the second string nor contain the third, and is returned if the last check
		/// fails. No match throws 118.
		/// </summary>
		protected IPAddress ResolveAddress()
		{
			long scopeId = (remoteAddress != null) ? SlotPair.GetScopeId<IPAddress>(remoteAddress, 1016, 902) : 0L;
			object addresses = TypeMarker.ႭႤ(useIPv6);
			if (scopeId > 0L)
			{
				for (int index = 0; index < BodyWriter.CountItems<ArrayList>((ArrayList)addresses, 484, 389); index++)
				{
					IPAddress candidate = (IPAddress)ByteBuffer.ItemAt<ArrayList>(addresses as ArrayList, index, 991, 951);
					if (scopeId == SlotPair.GetScopeId<IPAddress>(candidate, 76, 50))
					{
						return candidate;
					}
				}
			}
			else
			{
				for (int index = 0; index < ((ArrayList)addresses).Count; index++)
				{
					IPAddress candidate = (IPAddress)ByteBuffer.ItemAt<ArrayList>(addresses as ArrayList, index, 669, 757);
					string text = global::Codec.ႳႥ.Ⴃ<object>(candidate, 494, 396);
					if (!CipherConfigurator.Ⴓ<string, string>(text, CertificateSaveDialog.Ⴅ(9, 1902179653, 8), 667, 'ʑ'))
					{
						continue;
					}
					bool usable = nsoftware.core.AboutBox.Ⴓ<string, string>(text, LoginInfo.DecodeString(1162233943, 5, 'ï'), 'Ʀ', 429)
						? false
						: CbcCipher.IndexOfString<string, string>(text, CertificateTransform.DecodeString(699239212, null, 2, 6), 688, 697) <= -1;
					if (!usable)
					{
						continue;
					}
					if (!CipherConfigurator.Ⴓ<string, string>(text, EnumHelper.Ⴄ(null, 1536491888, null, 4), 395, 'Ɓ'))
					{
						return candidate;
					}
				}
			}
			throw new CodedException(118, TripleDesTransform.DecodeString(null, 424078399, 6, typeof(FileEntry)));
		}
		
		/// <summary>
		/// Reports true for this datagram socket; subclasses can override it.
		/// </summary>
		protected virtual bool IsDatagramOriented()
		{
			bool result = true;
			return result;
		}
		
		protected bool IsBroadcastAddress()
		{
			bool result;
			result = IPAddress.Broadcast.Equals(remoteAddress);
			return result;
		}
		
		/// <summary>
		/// Only builds remoteEndPoint from remoteAddress and remotePort, and only when none is
		/// cached. It throws 102 if no address is resolved and 116 if the port is 0. Connect and
		/// SetRemotePort clear the cache so the next call rebuilds it.
		/// </summary>
		protected virtual void BindSocket()
		{
			if (remoteEndPoint == null)
			{
				if (remoteAddress == null)
				{
					throw new CodedException(102, StringDecoder.DecryptString(null, 3, 1527741458));
				}
				else
				{
					if (remotePort == 0)
					{
						throw new CodedException(116, ErrorFormatter.Ⴅ(null, 915544722, 5));
					}
					else
					{
						remoteEndPoint = new IPEndPoint(remoteAddress, remotePort);
					}
				}
			}
		}
		
		/// <summary>
		/// Chooses one of two defaults by useIPv6. It is used when no local host is set, and by
		/// GetTitle while inactive.
		/// </summary>
		protected virtual string GetLocalHostName()
		{
			string result;
			result = useIPv6 ? CertificateSaveDialog.Ⴅ(6, 1902181544, 5) : ႥႥႼ.ႭႣ(245, 204);
			return result;
		}
		
		/// <summary>
		/// A negative stored family, such as the default AddressFamily.Unknown (-1), follows
		/// useIPv6: InterNetworkV6 when true, InterNetwork otherwise. Any other stored value is
		/// used as given.
		/// </summary>
		protected virtual AddressFamily GetEnabled()
		{
			AddressFamily result;
			if ((int)asyncState.Family < 0)
			{
				if (useIPv6)
					result = AddressFamily.InterNetworkV6;
				else
					result = AddressFamily.InterNetwork;
			}
			else
			{
				result = asyncState.Family;
			}
			return result;
		}
		
		/// <summary>
		/// Socket type passed to the Socket constructor in OnWorkerThreadOpen.
		/// </summary>
		protected virtual SocketType GetFilePath()
		{
			SocketType result = SocketType.Dgram;
			return result;
		}
		
		/// <summary>
		/// Protocol passed to the Socket constructor in OnWorkerThreadOpen.
		/// </summary>
		protected virtual ProtocolType GetCancelRequested()
		{
			ProtocolType result;
			result = ProtocolType.Udp;
			return result;
		}
		
		/// <summary>
		/// Opens in a fixed order: create the socket, set ReuseAddress (which must come before bind
		/// to matter), choose and bind the local endpoint, apply stored options through Run, then
		/// connect if requested. Any failure closes the socket and is rethrown as a CodedException.
		/// </summary>
		protected virtual void OnWorkerThreadOpen()
		{
			try
			{
				bool readEndPoints = true;
				if (socket == null)
				{
					socket = new Socket(this.GetEnabled(), this.GetFilePath(), this.GetCancelRequested());
					
					if (reuseAddress)
					{
						LoaderBase.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1, 'ä', '\u00AD');
					}
					
					// With neither an address nor a host name set, SetHost fills in the default
					// name for the family.
					if (localAddress == null && TextFileWriter.MeasureLength<string>(localHost, 547, 638) == 0)
					{
						SetHost(this.GetLocalHostName());
					}
					
					// Fallback when SetHost left no address, e.g. for an empty host name:
					// IPAddress.Any for IPv4, IPv6Any for IPv6, or ResolveAddress for subclasses
					// that report multicast capability.
					if (localAddress == null)
					{
						if (!useIPv6)
						{
							localAddress = IPAddress.Any;
						}
						else if (!IsMulticastCapable())
						{
							localAddress = IPAddress.IPv6Any;
						}
						else
						{
							localAddress = this.ResolveAddress();
						}
					}
					
					localEndPoint = new IPEndPoint(localAddress, asyncState.Length);
					global::Codec.ႭႣ.Ⴍ<EndPoint, Socket>(socket, localEndPoint, 5, 107);
					
					this.Run();
					
					// A socket created here and left unconnected keeps the endpoints set above. A
					// supplied socket or a connected one has its actual endpoints read back.
					readEndPoints = connected;
					if (connected)
					{
						this.BindSocket();
						ChannelHelpers.ConnectSocket<EndPoint, Socket>(socket, remoteEndPoint, 472, 405);
					}
				}

				if (readEndPoints)
				{
					localEndPoint = ConnectionInfo.GetLocalEndPoint<Socket>(socket, 944, 897);
					remoteEndPoint = EnumHelper.ႨႣ<Socket>(socket, 681, 691);
				}
				
				// In non-blocking mode a send can fail with would-block, which SendData hands to
				// OnSendReady.
				SocketPacket.SetBlocking<Socket>(socket, false, 318, 292);
				receiveEndPoint = null;

				// Allocated on each open, so a size set through SetBufferSize while inactive takes
				// effect here.
				receiveBuffer = new byte[asyncState.Offset];
				this.StartReceive(); //begin receiving
				// The socket is marked ready for SendData only after the receive loop has started.
				asyncState.IsFailed = true;
			}
			catch (Exception ex)
			{
				this.CloseSocket();
				throw new CodedException(ex);
			}
		}
		
		/// <summary>
		/// Shuts down and closes the socket, ignoring errors from either step. Once socket is null,
		/// pending receive and send-ready callbacks see a different state and stop, and the cleared
		/// ready flag makes SendData reject calls with code 135.
		/// </summary>
		protected virtual void CloseSocket()
		{
			if (socket != null)
			{
				try
				{
					nsoftware.ZenviRio.User.Ⴜ<Socket>(socket, SocketShutdown.Both, '\u0344', '̌');
				}
				catch
				{
					
				}
				try
				{
					StreamWrapper.Ⴗ<Socket>(socket, 84, 3);
				}
				catch
				{
					
				}
			}
			socket = null;
			asyncState.IsFailed = false;
		}
		
		/// <summary>
		/// Chooses whether the next open connects the socket; refused with 117 while active.
		/// </summary>
		internal void SetListening(bool value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 501, 451);
			try
			{
				if (active)
				{
					throw new CodedException(117, CertificateTransform.DecodeString(699239202, null, 8, 1));
				}
				connected = value;
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 872, 846);
			}
		}
		
		/// <summary>
		/// Returns the flag set by SetListening.
		/// </summary>
		internal bool RunCycle()
		{
			bool result = connected;
			return result;
		}
		
		/// <summary>
		/// Sets the receive buffer length used from the next open on; refused with 112 while
		/// active.
		/// </summary>
		internal void SetBufferSize(int value)
		{ 
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 174, 152);
			try
			{
				if (active)
				{
					throw new CodedException(112, StringTables.DecodeString(5L, 1978553967, 11, 1));
				}
				asyncState.Offset = value;
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 168, 142);
			}
		}
		
		/// <summary>
		/// Returns the receive buffer length, not the active flag.
		/// </summary>
		internal int GetActive()
		{
			int result = asyncState.Offset;
			return result;
		}
		
		/// <summary>
		/// A null buffer or a zero count returns at once. Otherwise the call needs the ready flag
		/// (else code 135) and an active socket (else code 109). The flag is cleared for the send
		/// and set again on success or on any failure other than would-block.
		/// </summary>
		internal virtual void SendData(byte[] buffer, int offset, int count)
		{
			if (buffer != null && count != 0)
			{
				object lockObject;
				SyncHelper.Ⴍ<object>(lockObject = kg, 111, 89);
				try
				{
					if (!asyncState.IsFailed)
					{
						throw new CodedException(135, TripleDesTransform.DecodeString(null, 424078410, 5, typeof(ႤႰႠ)));
					}
					else if (!active)
					{
						throw new CodedException(109, StringDecoder.DecryptString(null, 6, 1527741500)); 
					}
					try
					{
						asyncState.IsFailed = false;
						this.BindSocket();
						ControlSizer.SendDatagram<Socket, EndPoint>(socket, buffer, offset, count, SocketFlags.None, remoteEndPoint, 892, 'ͱ');
						// Tick is given the byte count of each datagram sent here and of each one
						// received.
						this.Tick(count);
						asyncState.IsFailed = true;
					}
					catch (Exception ex)
					{
						// SocketException 10035 (would block) leaves the flag clear and passes
						// sendReadyCallback, with the current socket as state, to
						// ErrorFormatter.ႨႷ. It then reports 135, so the caller can retry once
						// OnConnected is raised. Other errors restore the flag and are rethrown.
						if (!(ex is SocketException) || (nsoftware.core.prod.Ⴃ<ExternalException>((SocketException)ex, 'j', 59) != 10035)) 
						{
							asyncState.IsFailed = true;
							throw new CodedException(ex);
						}
						ErrorFormatter.ႨႷ<object, WaitCallback>(sendReadyCallback, socket, 'Ȋ', 'ɜ'); 
						throw new CodedException(135, TripleDesTransform.DecodeString(null, 424078410, 5, typeof(ListItemConverter)));
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(lockObject);
				}
			}
		}
		
		/// <summary>
		/// Gets the socket captured at the failed send and does nothing if that socket has since
		/// been closed or replaced. It polls for writability until the flag is set or the socket
		/// changes. Then, under the lock, it checks the socket again, sets the ready flag, raises
		/// OnConnected (whose exceptions are swallowed) and calls NetworkHelper.DisposeValue(kg).
		/// </summary>
		private void OnSendReady(object state)
		{
			if (socket == null || state != socket)
			{
				return;
			}
			while (!asyncState.IsFailed && state == socket)
			{
				try
				{
					// A poll that throws is ignored and the loop tries again; ApplyLimitLocked(1)
					// runs between polls.
					asyncState.IsFailed = StreamAndResourceHelper.PollSocket<Socket>(socket, 10000, SelectMode.SelectWrite, 971, 'Ϋ');
					base.ApplyLimitLocked(1);
				}
				catch (Exception) {}
			}
			
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 106, 92);
			try
			{
				if (state != socket)
				{
					return;
				}
				asyncState.IsFailed = true;
				try
				{
					this.OnConnected();
				}
				catch {}
				NetworkHelper.DisposeValue(kg);
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// Sends the whole array; a null or empty array is ignored.
		/// </summary>
		internal virtual void Send(byte[] data)
		{
			if (data != null && data.Length > 0)
			{
				this.SendData(data, 0, data.Length);
			}
		}
		
		/// <summary>
		/// Returns reuseAddress. It is read only when OnWorkerThreadOpen creates a socket, so a
		/// change takes effect on the next open.
		/// </summary>
		public bool GetStateName()
		{
			bool result;
			result = reuseAddress;
			return result;
		}
		
		public void SetReuseAddress(bool value)
		{
			reuseAddress = value;
		}
		
		/// <summary>
		/// While active, sizes above 2048 are applied at once. Smaller sizes are stored but not
		/// sent, and Run skips them too, so 1024 leaves the system size in place. A failed apply
		/// throws 700 before the value is stored.
		/// </summary>
		internal void SetReceiveBuffer(int value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 75, 125);
			try
			{
				if (active)
				{
					try
					{
						if (value > 2048)
						{
							LoaderBase.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, value, 'Y', '\u0010');
						}
					}
					catch (Exception ex)
					{
						throw new CodedException(700, CipherEncryptor2.ConcatStrings<string, string>(StringDecoder.DecryptString(null, 6, 1527741513), CodedException.FormatMessage(ex), 'ˮ', 'ʪ'));
					}
				}
				asyncState.Count = value;
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// Returns the stored receive buffer size, which Run may have replaced with the size the
		/// socket reported.
		/// </summary>
		internal int Shutdown()
		{
			int result = asyncState.Count;
			return result;
		}
		
		/// <summary>
		/// Same rules as SetReceiveBuffer, for the send buffer.
		/// </summary>
		internal void SetSendBuffer(int value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 623, 601);
			try
			{
				if (active)
				{
					try
					{
						if (value > 2048)
						{
							LoaderBase.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.SendBuffer, value, 'Ǜ', 'ƒ');
						}
					}
					catch (Exception ex)
					{
						throw new CodedException(700, CipherEncryptor2.ConcatStrings<string, string>(CertificateTransform.DecodeString(699239154, null, 8, 7), CodedException.FormatMessage(ex), 'Ν', 'ϙ'));
					}
				}
				asyncState.Position = value;
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// Returns the stored send buffer size, possibly refreshed by Run.
		/// </summary>
		internal int IsOptionEnabled()
		{
			int result = asyncState.Position;
			return result;
		}
		
		/// <summary>
		/// Sets the local host used at the next open; refused with 107 while active.
		/// </summary>
		internal void SetHost(string value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 619, 605);
			try
			{
				if (active)
				{
					throw new CodedException(107, CertificateSaveDialog.Ⴅ(30, 1902178401, 5));
				}
				// Bumping lookupId makes OnLocalLookupComplete ignore any lookup still running
				// from an earlier call.
				lookupId++;
				localAddress = null;
				localEndPoint = null;
				// A null value is replaced by a default. An empty host returns with localAddress
				// null, so OnWorkerThreadOpen falls back to a wildcard address.
				localHost = value ?? CertificateSaveDialog.Ⴅ(8, 1902181549, 0);
				if (TextFileWriter.MeasureLength<string>(localHost, 223, 130) == 0)
				{
					return;
				}
				else if (NativeApi.ႭႤ<string>(value, ref localAddress, 'Ώ', 'Ό'))
				{
					return;
				}
				base.Shutdown();
				// kd is cleared so that the wait loop below ends only on this lookup's outcome.
				kd = null;
				// The lookup state is the current lookupId, which the callback compares before
				// writing anything.
				CipherDecryptor.Ⴍ<string, object, AsyncCallback>(localHost, asyncState.ReadCallback, (object)lookupId, 724, 'ˇ');
				// Blocks, in steps of 100, until the lookup callback sets localAddress or stores an
				// error in kd.
				while (localAddress == null && kd == null)
				{
					this.ApplyLimitLocked(100);
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// Takes the first address of the result, then prefers the first one in the family chosen
		/// by useIPv6. For a name with both address kinds and useIPv6 false, the IPv4 one wins.
		/// localHost becomes that address's text. An empty result or a failed lookup stores the
		/// error in kd instead, and DisposeValue(kg) follows either outcome.
		/// </summary>
		internal void OnLocalLookupComplete(IAsyncResult result)
		{
			object hostEntry;
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 840, 894);
			try
			{
				if (!lookupId.Equals(result.AsyncState))
				{
					return;
				}
				
				try
				{
					hostEntry = ResourceLoader.Ⴀ<IAsyncResult>(result, 702, 699);
					localAddress = CharMapper.Ⴃ<IPHostEntry>((IPHostEntry)hostEntry, 861, 840)[0];
					for (int index = 0; index < CharMapper.Ⴃ<IPHostEntry>((IPHostEntry)hostEntry, 63, 42).Length; index++)
					{
						if ((int)XteaEncryptor.GetAddressFamily<IPAddress>(CharMapper.Ⴃ<IPHostEntry>(hostEntry as IPHostEntry, 296, 317)[index], '\u008F', '\u009E') == (int)(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							localAddress = CharMapper.Ⴃ<IPHostEntry>(hostEntry as IPHostEntry, 767, 746)[index];
							break;
						}
					}
					localHost = global::Codec.ႳႥ.Ⴃ<object>(localAddress, 725, 695);
				}
				catch (Exception ex)
				{
					kd = new CodedException(ex);
				}
				NetworkHelper.DisposeValue(kg);
			}
			finally 
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// While active, returns the address part of the socket's bound local endpoint. While
		/// inactive, returns the GetLocalHostName default rather than localHost.
		/// </summary>
		internal string GetTitle()
		{
			string result;
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 933, 915);
			try
			{
				if (active)
				{
					result = global::Codec.ႳႥ.Ⴃ<object>(SocketAddressHelper.Ⴀ<IPEndPoint>((IPEndPoint)(object)ConnectionInfo.GetLocalEndPoint<Socket>(socket, 956, 909), ']', '+'), 247, 149);
				}
				else
				{
					result = this.GetLocalHostName();
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
			return result;
		}

		/// <summary>
		/// Refused with 106 while active. Clearing localEndPoint makes the next open rebuild it
		/// with the new port.
		/// </summary>
		internal void SetLocalPort(int value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 47, 25);
			try
			{
				if (active)
				{
					throw new CodedException(106, ErrorFormatter.Ⴅ(null, 915544665, 6));
				}
				else
				{
					localEndPoint = null;
					asyncState.Length = value;
				}
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 668, 698);
			}
		}

		/// <summary>
		/// While active, returns the port actually bound, so a configured 0 shows the port the
		/// system assigned. Otherwise returns the configured port.
		/// </summary>
		internal int UpdateElapsed()
		{
			int result;
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 589, 635);
			try
			{
				if (active)
				{
					result = XteaCore3.ReadPort<IPEndPoint>((IPEndPoint)(object)ConnectionInfo.GetLocalEndPoint<Socket>(socket, 746, 731), 'ε', 967);
				}
				else
				{
					result = asyncState.Length;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
			return result;
		}
		
		/// <summary>
		/// Refused with 101 only when active and connected, so an open but unconnected socket can
		/// change its destination between sends. Like SetHost, it bumps lookupId and clears the
		/// cached address and endpoint. An empty host leaves no destination, so the next send fails
		/// in BindSocket with 102.
		/// </summary>
		public virtual void Connect(string host)
		{
			int broadcastValue;
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 811, 797);
			try
			{
				if (active && connected)
				{
					throw new CodedException(101, StringTables.DecodeString(6L, 1978553897, 0, 2));
				}
				lookupId++;
				remoteAddress = null;
				remoteEndPoint = null;
				remoteHost = host ?? CertificateSaveDialog.Ⴅ(27, 1902181545, 4);
				if (TextFileWriter.MeasureLength<string>(remoteHost, 181, 232) == 0)
				{
					return;
				}
				// Broadcast is switched off first so a new destination does not inherit it; the
				// branch below turns it back on only for the broadcast name.
				if (socket != null)
				{
					broadcastValue = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 571, 'Ȩ');
					if (broadcastValue != 0)
					{
						LoaderBase.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0, '\u007F', '6');
					}
				}
				// One particular host value selects IPAddress.Broadcast without any lookup.
				if (nsoftware.core.AboutBox.Ⴓ<string, string>(host, LoginInfo.DecodeString(1162233942, 2, '\u001B'), ':', 48))
				{
					remoteAddress = IPAddress.Broadcast;
					if (socket != null)
					{
						broadcastValue = (int)PacketDecoder.GetSocketOptionValue<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 397, 'ƞ');
						if (broadcastValue != 1)
						{
							LoaderBase.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1, '\u0098', 'Ñ');
						}
					}
					return;
				}
				if (NativeApi.ႭႤ<string>(remoteHost, ref remoteAddress, 'ʘ', 'ʛ'))
				{
					return;
				}
				kd = null;
				CipherDecryptor.Ⴍ<string, object, AsyncCallback>(remoteHost, remoteLookupCallback, (object)lookupId, 162, '±');
				// Waits, as in SetHost, until OnRemoteLookupComplete sets remoteAddress or stores
				// an error in kd.
				while (remoteAddress == null && kd == null)
				{
					this.ApplyLimitLocked(100);
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// Unlike the local lookup, this accepts only an address in the family chosen by useIPv6
		/// and stores code 102 in kd when there is none. On success remoteHost becomes the resolved
		/// address text. Results with an old lookupId are ignored.
		/// </summary>
		internal void OnRemoteLookupComplete(IAsyncResult result)
		{
			object hostEntry;
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 239, 217);
			try
			{
				if (!lookupId.Equals(result.AsyncState))
				{	
					return;
				}

				try
				{
					hostEntry = ResourceLoader.Ⴀ<IAsyncResult>(result, 927, 922);
					for (int index = 0; index < CharMapper.Ⴃ<IPHostEntry>((IPHostEntry)hostEntry, 640, 661).Length; index++)
					{
						if ((int)XteaEncryptor.GetAddressFamily<IPAddress>(CharMapper.Ⴃ<IPHostEntry>((IPHostEntry)hostEntry, 864, 885)[index], 'ƨ', 'ƹ') == (int)(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							remoteAddress = CharMapper.Ⴃ<IPHostEntry>(hostEntry as IPHostEntry, 909, 920)[index];
							break;
						}
					}
					if (remoteAddress == null)
					{
						throw new CodedException(102, CipherEncryptor2.ConcatStrings<string, string>(useIPv6 ? LoginInfo.DecodeString(1162233974, 6, '}') : LoginInfo.DecodeString(1162233977, 3, '\r'), ErrorFormatter.Ⴅ(null, 915544614, 0), 'Ș', 'ɜ'));
					}
						
					remoteHost = global::Codec.ႳႥ.Ⴃ<object>(remoteAddress, 383, 285);
				}
				catch (Exception ex)
				{
					kd = new CodedException(ex);
				}
				NetworkHelper.DisposeValue(kg);
			}
			finally 
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// Refused with 100 when active and connected. Clearing remoteEndPoint makes BindSocket
		/// pair the new port with the address on the next send.
		/// </summary>
		internal void SetRemotePort(int value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 454, 496);
			try
			{
				if (active && connected)
				{
					throw new CodedException(100, global::Codec.ErrorText.Ⴃ(null, 7, 'g', 1841366133));
				}
				else
				{
					remoteEndPoint = null;
					remotePort = value;
				}
			}
			finally 
			{
				SyncBlock.ReleaseLock<object>(lockObject, 471, 497);
			}
		}
		
		/// <summary>
		/// Sets whether received datagrams are delivered. The loop in OnReceiveComplete that waits
		/// while this is false ends once it sees true; NetworkHelper.DisposeValue(kg) is called
		/// after the change.
		/// </summary>
		public virtual void SetOptionFlag(bool value)
		{
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 328, 382);
			try
			{
				UdpSocket self = this;
				bool acceptData = value;
				self.asyncState.IsComplete = acceptData;
				NetworkHelper.DisposeValue(kg);
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 375, 337);
			}
		}
		
		/// <summary>
		/// Returns the delivery flag set by SetOptionFlag.
		/// </summary>
		public virtual bool GetNonBlocking()
		{
			bool result = asyncState.IsComplete;
			return result;
		}
		
		/// <summary>
		/// Each attempt resets receiveEndPoint to the wildcard address with port 0, because the
		/// receive call fills it with the sender. The socket is passed as state so
		/// OnReceiveComplete can spot completions for an old socket. For example, two failures in a
		/// row with 10050 stop after the second, while repeated 10054 keeps retrying.
		/// </summary>
		internal void StartReceive()
		{
			bool started = false;
			int lastCode = 0;
			// Retries until a receive is started or the socket is gone, raising OnError for each
			// failed attempt; the same error code twice in a row (but 10054) ends the retries.
			while (!started && socket != null)
			{
				try
				{
					if (useIPv6)
					{
						receiveEndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
					}
					else
					{
						receiveEndPoint = new IPEndPoint(IPAddress.Any, 0);
					}

					// IsConnected selects the packet-information receive, which lets
					// OnReceiveComplete record the packet address.
					if (asyncState.IsConnected)
						CertificateTransform.ႷႨ<Socket, AsyncCallback, object>(
							socket, receiveBuffer, 0, asyncState.Offset, 
							SocketFlags.None, ref receiveEndPoint, 
							asyncState.WriteCallback, socket, 317, 267);
					else
						ExtendedNode.ႣႣ<AsyncCallback, Socket, object>(
							socket, receiveBuffer, 0, asyncState.Offset, 
							SocketFlags.None, ref receiveEndPoint, 
							asyncState.WriteCallback, socket, '̙', '̔');
					started = true;
				}
				catch (Exception ex)
				{
					CodedException error = new CodedException(ex);
					OnError(error.GetCode(), error.GetMessage());
					if (error.GetCode() == lastCode && lastCode != 10054)
					{
						break;
					}
					lastCode = error.GetCode();
				}
			}
		}
		
		/// <summary>
		/// Completes one receive under the lock, delivers the data, then starts the next receive. A
		/// completion for a closed or replaced socket returns early without restarting, which ends
		/// the receive loop for that socket.
		/// </summary>
		private void OnReceiveComplete(IAsyncResult result)
		{
			int count = 0;
			IPPacketInformation packetInfo = default(IPPacketInformation);
			object lockObject;
			SyncHelper.Ⴍ<object>(lockObject = kg, 48, 6);
			try
			{
				if (result.AsyncState != socket) //this event is not for us
				{
					return;
				}
				try
				{
					if (!asyncState.IsConnected)
					{
						count = EntryFactory.FinishReceiveFrom<Socket, IAsyncResult>(socket, result, ref receiveEndPoint, 393, 'Ƕ');
					}
					else
					{
						SocketFlags flags = SocketFlags.None;
						count = CertificateWorker.ReceiveFromEndpoint<Socket, IAsyncResult>(socket, result, ref flags, ref receiveEndPoint, ref packetInfo, 'Ƨ', 499);
						asyncState.Address = ႳႼ.Ⴄ(ref packetInfo, 458, 496) as IPAddress;
					}

					// Holds delivery while receives are paused by SetOptionFlag(false), and leaves
					// the loop if the socket is closed in the meantime.
					while (!asyncState.IsComplete)
					{
						NetworkHelper.SetValueAt(kg, 100);
						if (result.AsyncState != socket)
						{
							return;
						}
					}

					// Copied out so the shared receiveBuffer can be reused by the next receive
					// while handlers keep their own array.
					byte[] data = new byte[count];
					nsoftware.ZenviRio.UIBinder.BinderItem.Ⴗ<Array, Array>(receiveBuffer, 0, data, 0, count, 463, 497);

					this.Tick(count);
					EndPoint source = (IPEndPoint)receiveEndPoint;
					string sourceHost = global::Codec.ႳႥ.Ⴃ<object>(SocketAddressHelper.Ⴀ<IPEndPoint>((IPEndPoint)source, 'ɛ', 'ȭ'), 414, 508);
					int sourcePort = XteaCore3.ReadPort<IPEndPoint>(source as IPEndPoint, 'ŗ', 293);
					// If a handler closes the socket, the check below returns without restarting
					// the receive.
					OnDataReceived(data, sourceHost, sourcePort); //raise event

					if (result.AsyncState != socket)
					{
						return;
					}
				}
				catch (Exception ex)
				{
					// 10035 (would block) and 10038 are dropped silently. 10054 and other socket
					// codes are reported through RaiseError with different descriptions, and
					// non-socket exceptions are dropped. In all these cases receiving restarts
					// below.
					if (ex is SocketException)
					{
						int errorCode = nsoftware.core.prod.Ⴃ<ExternalException>((SocketException)ex, 'ʽ', 748);
						if (errorCode != 10035 && errorCode != 10038)
						{
							if (errorCode == 10054)
							{
								RaiseError(errorCode, TripleDesTransform.DecodeString(null, 424078453, 1, typeof(DelegateRegistry.ႭႼ)));
							}
							else
							{
								RaiseError(errorCode, CertificateSaveDialog.Ⴅ(17, 1902178350, 3));
							}
						}
					}
				}
				StartReceive();
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		/// <summary>
		/// Forwards to OnError, which subclasses can override.
		/// </summary>
		public virtual void RaiseError(int code, string description)
		{
			this.OnError(code, description);
		}
		
		/// <summary>
		/// Empty hook, raised with each datagram's copy, source host and source port; subclasses
		/// override it.
		/// </summary>
		public virtual void OnDataReceived(byte[] data, string sourceHost, int sourcePort)
		{
		}
		
		/// <summary>
		/// Empty hook, raised when a deferred send finds the socket writable again.
		/// </summary>
		public virtual void OnConnected()
		{

		}
		
		/// <summary>
		/// Empty override; errors from receive attempts and completions end here unless a subclass
		/// handles them.
		/// </summary>
		public override void OnError(int code, string description)
		{
		}
	}
}
