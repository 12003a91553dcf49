/*
 * Implements a UDP datagram endpoint on System.Net.Sockets.Socket that is configured through named
 * properties and opened or closed by SetActive. Host names are resolved with Dns.BeginGetHostEntry
 * while the setter polls, and a resolve request counter makes callbacks from superseded lookups do
 * nothing. Opening creates and binds a socket (or adopts one given to SetSocket), applies cached
 * options, optionally connects, switches to non-blocking and starts a receive loop in which
 * OnReceive copies each datagram, hands it to OnDataReceived and re-arms through BeginReceive.
 * Sends go through SendDatagram; a would-block error queues WaitForSendReady on the thread pool,
 * which waits for writability and then calls OnSendReady. Most state changes run under SyncRoot,
 * and several setters refuse changes while active.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Threading;



namespace App.Networking
{
	/// <summary>
	/// Subclasses can change the socket type, protocol, address family, link-local requirement and
	/// the event hooks through the virtual members below.
	/// </summary>
	internal class UdpSocket : ExpectSession
	{
		#region " Control Attributes "
		private string remoteHost;
		private int remotePort;
		private string localHost;
		private int localPort;
		private bool active;
		/// <summary>
		/// Requested receive buffer in bytes. It is pushed to the socket only when above 2048, and
		/// it is overwritten with the socket's own value if that push fails during open.
		/// </summary>
		private int inBufferSize;
		private int outBufferSize;
		private bool receiveEnabled;

		protected bool useIPv6;
		/// <summary>
		/// 0 and 1 mirror a boolean UseIPv6 setting; 2 lets the family follow whatever address a
		/// host parses or resolves to, updating useIPv6 to match.
		/// </summary>
		protected int addressFamilyLocked;
		
		// socket options
		protected int timeToLive;
		protected int typeOfService;
		protected short qosTrafficType;
		protected int extraFlags;
		protected IntPtr nativeHandle;
		protected int bufferedCount;
		protected int logLevel;

		// static async callback references
		AsyncCallback remoteHostResolvedCallback;
		/// <summary>
		/// Delegates are built once in the constructor, so every BeginReceive and DNS lookup reuses
		/// the same instance.
		/// </summary>
		AsyncCallback receiveCallback;

		// control variables
		private int resolveRequestId;
		protected Socket socket;
		protected IPAddress localAddress;
		protected EndPoint localEndPoint;
		protected IPAddress remoteAddress;
		protected EndPoint remoteEndPoint;

		protected EndPoint receiveEndPoint;

		private AddressFamily addressFamily;
		/// <summary>
		/// Shared per-socket state. Offset holds the maximum packet size and Buffer the receive
		/// buffer of that length. Closed is true while the socket is open and free to send.
		/// Completed selects connect-on-open. Connected, Disposed and Faulted select the
		/// ReuseAddress, DontFragment and DontRoute options. RemoteAddress holds the destination
		/// address of the last datagram read with packet info.
		/// </summary>
		private DefaultCngProvider.SocketState state;
		private bool capturePacketInfo;
		private WaitCallback sendReadyCallback;
		private new IntPtr InputBuffer;
		#endregion

		#region " Control Members "
		
		/// <summary>
		/// Sets defaults and wires the callbacks. On an OS major version below 6 both socket
		/// buffers default to 65536 bytes, otherwise to 0, and ApplySocketOptions leaves the system
		/// size in place for 0 because it only sets sizes above 2048.
		/// </summary>
		internal UdpSocket(object owner) : base(owner)
		{
			// Attribute variable initializations
			state = new DefaultCngProvider.SocketState();
			state.Offset = 4096;
			state.Buffer = new byte[4096];

			remoteHost = "";
			remotePort = 0;
			localHost = "";
			localPort = 0;
			active = false;
			inBufferSize = (LineConstants.GetOsMajorVersion() < 6) ? 65536 : 0;
			outBufferSize = (LineConstants.GetOsMajorVersion() < 6) ? 65536 : 0;
			receiveEnabled = true;
			state.Completed = false;
			state.Faulted = false;


			useIPv6 = false;
			addressFamilyLocked = 0;
			state.Closed = false;
			timeToLive = 0;
			state.Connected = false;
			state.Disposed = false;
			typeOfService = 0;
			qosTrafficType = 0;
			extraFlags = 0;
			nativeHandle = IntPtr.Zero;
			bufferedCount = 0;
			logLevel = 1;
			state.Callback = null;

			// Static asyncronous variable initializations
			remoteHostResolvedCallback = null;
			receiveCallback = null;

			sendReadyCallback = null;
			resolveRequestId = 0;

			// socket handles
			socket = null;
			
			// local EPs
			localAddress = null;
			localEndPoint = null;

			// remote EPs
			remoteAddress = null;
			remoteEndPoint = null;

			// recv EP
			receiveEndPoint = null;

			// address family
			state.RemoteAddress = null;
			addressFamily = AddressFamily.Unknown;

			capturePacketInfo = false;

			InputBuffer = IntPtr.Zero;

			// static callbacks
			state.Callback = new AsyncCallback(OnLocalHostResolved);
			remoteHostResolvedCallback = new AsyncCallback(OnRemoteHostResolved);
			receiveCallback = new AsyncCallback(OnReceive);

			// static thread pools
			sendReadyCallback = new WaitCallback(WaitForSendReady);
		}

		// Protected/Internal methods

		public virtual void Reset()
		{
			ResetFields();
		}

		/// <summary>
		/// Restores the constructor defaults for most fields. It leaves addressFamilyLocked, the
		/// DontFragment flag in state.Disposed, logLevel and the callback delegates as they are.
		/// </summary>
		protected internal virtual void ResetFields()
		{
			// attribute variable initializations
			state.Offset = 4096;
			state.Buffer = new byte[4096];
            
            remoteHost = "";
			remotePort = 0;
			localHost = "";
			localPort = 0;
			active = false;
			inBufferSize = (LineConstants.GetOsMajorVersion() < 6) ? 65536 : 0;
			outBufferSize = (LineConstants.GetOsMajorVersion() < 6) ? 65536 : 0;
			receiveEnabled = true;
			state.Completed = false;
			state.Faulted = false;


			useIPv6 = false;
			state.Closed = false;
			timeToLive = 0;
			state.Connected = false;
			typeOfService = 0;
			qosTrafficType = 0;
			extraFlags = 0;
			nativeHandle = IntPtr.Zero;
			bufferedCount = 0;

			resolveRequestId = 0;

			// socket handles
			socket = null;
			
			// local EPs
			localAddress = null;
			localEndPoint = null;

			// remote EPs
			remoteAddress = null;
			remoteEndPoint = null;

			// recv EP
			receiveEndPoint = null;

			// address family
			state.RemoteAddress = null;
			addressFamily = AddressFamily.Unknown;

			capturePacketInfo = false;
		}
		
		/// <summary>
		/// Runs base disposal first, then releases the native QoS handle if one is held and zeroes
		/// it so that a second dispose does nothing more.
		/// </summary>
		public override void DisposeCore(bool disposing)
		{
			base.DisposeCore(disposing);
			if (nativeHandle != IntPtr.Zero) { WinNative.CloseQosHandleChecked(nativeHandle); nativeHandle = IntPtr.Zero; }
		}
		/// <summary>
		/// Dispatches on the property name. When property.IsQuery() is true the current value comes
		/// back as text; otherwise the value is applied and an empty string is returned. Names not
		/// matched here fall through to the base class.
		/// </summary>
		protected internal override String ReadProperty(ConfigProperty property)
		{
			string result;
			if (property.NameIs("MaxPacketSize") || property.NameIs("MaxMessageSize"))
			{
				if (!property.IsQuery())
				{
					SetMaxPacketSize(property.IntValue());
					result = "";
				}
				else
					result = this.GetMaxPacketSize() + "";
			}

			else if (property.NameIs("InBufferSize"))
			{
				if (!property.IsQuery())
				{
					SetInBufferSize(property.IntValue());
					result = "";
				}
				else
					result = this.GetInBufferSize() + "";
			}

			else if (property.NameIs("OutBufferSize"))
			{
				if (!property.IsQuery())
				{
					SetOutBufferSize(property.IntValue());
					result = "";
				}
				else
					result = GetOutBufferSize() + "";
			}

			else if (property.NameIs("AbsoluteTimeout"))
			{
				// The cast makes the call resolve against the ExpectSession member rather than the
				// SetAbsoluteTimeout declared in this class, which sets the ReuseAddress flag.
				if (!property.IsQuery())
				{
					((ExpectSession)this).SetAbsoluteTimeout(property.BoolValue());
					result = "";
				}
				else
					result = this.GetAbsoluteTimeout() + "";
			}

			else if (property.NameIs("TimeToLive"))
			{
				// Setting goes through SetTimeToLive and querying through GetSynchronizeEvents;
				// both work on the cached timeToLive field.
				if (!property.IsQuery())
				{
					SetTimeToLive(property.IntValue());
					result = "";
				}
				else
					result = this.GetSynchronizeEvents() + "";
			}

			else if (property.NameIs("QOSFlags"))
			{
				if (!property.IsQuery())
				{
					SetTypeOfService(property.IntValue());
					result = "";
				}
				else
					result = this.GetRecordToFile() + "";
			}

			else if (property.NameIs("ShareLocalPort"))
			{
				// The flag lands in state.Connected through SetAbsoluteTimeout, and OpenSocket
				// applies it as ReuseAddress before binding a new socket.
				if (!property.IsQuery())
				{
					SetAbsoluteTimeout(property.BoolValue());
					result = "";
				}
				else
					result = GetShareLocalPort() + "";
			}

			else if (property.NameIs("SocketHandle"))
			{
				// A query returns the current Socket object from RethrowPendingError, formatted as
				// text.
				if (!property.IsQuery())
				{
					SetSocket(property.StringValue());
					result = "";
				}
				else
					result = this.RethrowPendingError() + "";
			}

			else if (property.NameIs("UseIPv6"))
			{
				if (property.IsQuery())
				{
					result = useIPv6 + "";
				}
				else
				{
					// downstream compat.
					if (property.StringValue().Trim().Equals(2 + ""))
					{
						useIPv6 = true;
						addressFamilyLocked = 2;
					}
					else
					{
						useIPv6 = property.BoolValue();
						addressFamilyLocked = useIPv6 ? 1 : 0;
					}
					result = "";
				}
			}

			else if (property.NameIs("QOSTrafficType"))
			{
				if (property.IsQuery())
				{
					result = qosTrafficType + "";
				}
				else
				{
					// The known names map to codes 0 to 5 without regard to case. Anything else is
					// read as an integer and cast to short, so "7" stores 7.
					if (ByteUtil.EqualsIgnoreCase(property.StringValue(), "BestEffort"))
						qosTrafficType = 0;
					else if (ByteUtil.EqualsIgnoreCase(property.StringValue(), "Background"))
						qosTrafficType = 1;
					else if (ByteUtil.EqualsIgnoreCase(property.StringValue(), "ExcellentEffort"))
						qosTrafficType = 2;
					else if (ByteUtil.EqualsIgnoreCase(property.StringValue(), "AudioVideo"))
						qosTrafficType = 3;
					else if (ByteUtil.EqualsIgnoreCase(property.StringValue(), "Voice"))
						qosTrafficType = 4;
					else if (ByteUtil.EqualsIgnoreCase(property.StringValue(), "Control"))
						qosTrafficType = 5;
					else
						qosTrafficType = (short)property.IntValue();
					result = "";
				}
			}

			else if (property.NameIs("CaptureIPPacketInfo"))
			{
				if (property.IsQuery())
				{
					result = (capturePacketInfo ? "True" : "False");
				}
				else
				{
					// When set, receives use ReceiveMessageFrom, which records the destination
					// address of each datagram for the DestinationAddress query.
					capturePacketInfo = property.BoolValue();
					result = "";
				}
			}

			else if (property.NameIs("DestinationAddress"))
			{
				// Read-only in effect: a set is accepted but changes nothing.
				if (property.IsQuery())
				{
					result = (state.RemoteAddress == null) ? "" : state.RemoteAddress.ToString();
				}
				else
				{
					result = "";
				}
			}

			else if (property.NameIs(""))
			{
				if (property.IsQuery())
				{
					result = extraFlags + "";
				}
				else
				{
					extraFlags = property.IntValue();
					result = "";
				}
			}

			else if (property.NameIs("LocalHost"))
			{
				if (property.IsQuery())
				{
					result = GetLocalAddressText();
				}
				else
				{
					SetLocalHost(property.StringValue());
					result = "";
				}
			}

			else if (property.NameIs("LocalPort"))
			{
				if (property.IsQuery())
				{
					result = GetLocalPort() + "";
				}
				else
				{
					SetLocalPort(property.IntValue());
					result = "";
				}
			}

			else if (property.NameIs("LogLevel"))
			{
				if (property.IsQuery())
				{
					result = GetLogLevel() + "";
				}
				else
				{
					SetLogLevel(property.IntValue());
					result = "";
				}
			}

			else if (property.NameIs("AddressFamily"))
			{
				if (property.IsQuery())
				{
					result = (int)addressFamily + "";
				}
				else
				{
					// The integer is cast to AddressFamily with no check. GetAddressFamily uses it
					// whenever it is 0 or greater.
					addressFamily = (AddressFamily)property.IntValue();
					result = "";
				}
			}

			else if (property.NameIs("DontFragment"))
			{
				if (property.IsQuery())
				{
					// Stored in state.Disposed. OpenSocket applies it as DontFragment only when it
					// creates a new socket.
					result = (state.Disposed ? "True" : "False");
				}
				else
				{
					state.Disposed = property.BoolValue();
					result = "";
				}
			}
				
			else
				return base.ReadProperty(property);

			return result;
		}

		// Access socket class.

		internal void SetSocket(object value)
		{
			// Adopts a socket created elsewhere. When active, the current socket is closed first.
			// OpenSocket then takes the endpoints from the adopted socket instead of creating and
			// binding one.
			lock (SyncRoot)
			{
				if (!active)
				{
					socket = (Socket)value;
				}
				else
				{
					CloseSocket();
					socket = (Socket)value;
				}
			}
		}

		/// <summary>
		/// Returns the held Socket object itself, or null when there is none.
		/// </summary>
		internal object RethrowPendingError()
		{
			return socket;
		}

		internal void SendAll(byte[] data)
		{
			SendDatagram(data, 0, data.Length);
		}
		/// <summary>
		/// When active, refreshes the cache from the socket's ReuseAddress option at the IP or IPv6
		/// level, chosen by the socket's family. Read errors are ignored, and the cached value is
		/// returned either way.
		/// </summary>
		internal virtual int GetSynchronizeEvents()
		{
			if (active)
			{
				try
				{
					timeToLive = (int)socket.GetSocketOption(socket.AddressFamily == AddressFamily.InterNetworkV6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.ReuseAddress);
				}
				catch {};
			}

			return timeToLive;
		}

		internal virtual void SetTimeToLive(int value)
		{
			// Values outside 0 to 255 are cached as 255, so 300 or -1 both become 255. The socket
			// call below passes value as given, and a zero only updates the cache.
			timeToLive = (value >= 0 && value <= 255) ? value : 255;

			if (active && value != 0)
			{
				try
				{
					socket.SetSocketOption(socket.AddressFamily == AddressFamily.InterNetworkV6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.ReuseAddress, value);
				}
				catch (Exception e)
				{
					throw new CryptoException(700, "Could not set TimetoLive: " + CryptoException.DescribeException(e));
				}
			}
		}
		/// <summary>
		/// When active, refreshes typeOfService from the socket's TypeOfService option. Read
		/// failures keep the cached value.
		/// </summary>
		internal int GetRecordToFile()
		{
			if (active)
			{
				try
				{
					typeOfService = (int)socket.GetSocketOption(socket.AddressFamily == AddressFamily.InterNetworkV6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService);
				}
				catch {};
			}

			return typeOfService;
		}

		/// <summary>
		/// Always caches the value. When active it also applies the value at once, and a failure is
		/// raised as error 700.
		/// </summary>
		internal void SetTypeOfService(int value)
		{
			typeOfService = value;

			if (active)
			{
				try
				{
					socket.SetSocketOption(socket.AddressFamily == AddressFamily.InterNetworkV6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, value);
				}
				catch (Exception e)
				{
					throw new CryptoException(700, "Could not set QOSFlags: " + CryptoException.DescribeException(e));
				}
			}
		}

		/// <summary>
		/// Closing the socket under the lock clears the socket field, so any pending receive or
		/// send-ready callback finds a different socket and stops.
		/// </summary>
		internal override void InterruptInternal()
		{
			lock(SyncRoot)
			{
				base.InterruptInternal();
				CloseSocket();
			}		
		}

		#endregion

		#region " udp methods "
		/// <summary>
		/// A second activation throws 104, while deactivating an inactive control does nothing.
		/// active is assigned only after OpenSocket returns, because OpenSocket throws on any
		/// failure.
		/// </summary>
		public virtual void SetActive(bool value)
		{
			lock (SyncRoot)
			{
				if (value)
				{
					if (IsActive()) throw new CryptoException(104, "Control is already Active.");

					OpenSocket();
				}
				else
				{
					if (IsActive()) CloseSocket();
				}

				active = value;
			}
		}

		public virtual bool IsActive()
		{
			lock (SyncRoot)
			{
				return active;
			}
		}

		/// <summary>
		/// Pushes the cached options onto a freshly opened socket. When setting an option fails,
		/// its actual value is read back into the cache so later queries report what is in effect;
		/// errors in that read-back are ignored. Finally, Broadcast is made to match whether the
		/// remote address is 255.255.255.255.
		/// </summary>
		protected virtual void ApplySocketOptions()
		{
			bool broadcastOn;

			try
			{
				// Sizes of 2048 or less, including the default 0, leave the system buffer
				// unchanged.
				if (inBufferSize > 2048)
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, inBufferSize);
			}
			catch 
			{
                try
                {
			        inBufferSize = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer);
                }
                catch
                {
                }
			}

			try
			{
				if (outBufferSize > 2048)
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, outBufferSize);
			}
			catch 
			{
                try
                {
				    outBufferSize = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer);
                }
                catch
                {
                }
			}
			
			try
			{
				if (state.Faulted)
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, state.Faulted);
			}
			catch
			{
                try
                {
				    state.Faulted = (bool)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute);
                }
                catch
                {
                }
            }

			try
			{
				socket.SetSocketOption(socket.AddressFamily == AddressFamily.InterNetworkV6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, typeOfService);
			}
			catch 
			{
				try
				{
					typeOfService = (int)socket.GetSocketOption(useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService);
				}
				catch {}
			}
			try
			{
				// Only way this will fail is if user set off limits.
				if (timeToLive != 0)
					socket.SetSocketOption(socket.AddressFamily == AddressFamily.InterNetworkV6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.ReuseAddress, timeToLive);
			}
			catch 
			{
				// restore off limits
				timeToLive = GetSynchronizeEvents(); 
			}
			
			broadcastOn = ((int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast) != 0);
			
			if (broadcastOn != IsBroadcastAddress()) socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, IsBroadcastAddress() ? 1 : 0);				
		}

		protected virtual bool IsLinkLocalRequired()
		{
			return false;
		}

		/// <summary>
		/// With a scoped remote address (ScopeId above 0), returns the first local address on the
		/// same scope. Otherwise it returns the first local address whose text starts with "f",
		/// skipping ones that end in "::1", contain "::1%" or start with "fe80::5efe". For example,
		/// "fe80::1%4" is accepted. Throws 118 when nothing fits.
		/// </summary>
		protected IPAddress FindLinkLocalAddress()
		{
			long scopeId = (remoteAddress == null) ? 0 : remoteAddress.ScopeId;
			ArrayList addresses = AddressHelper.GetLocalAddresses(true);
			IPAddress ip;

			if (scopeId > 0)
			{
				for (int i = 0; i < addresses.Count; i++)
				{
					ip = (IPAddress)addresses[i];

					if (scopeId == ip.ScopeId)
					{
						return ip;
					}
				}
			}
			else
			{
				for (int i = 0; i < addresses.Count; i++)
				{
					ip = (IPAddress)addresses[i];

					String text = ip.ToString();

					// link-locals.
					if (text.StartsWith("f"))
					{
						// loopback.
						if (text.EndsWith("::1") || text.IndexOf("::1%") > -1 ||
							// teredo, non-preferred.
							text.StartsWith("fe80::5efe"))
							continue;
						
						return ip;
					}
				}
			}
			
			throw new CryptoException(118, "Could not find a valid IPv6 link local address.");
		}

		protected virtual bool UsesManagedSecurity()
		{
			return true;
		}

		/// <summary>
		/// True only when the remote address is the limited broadcast address 255.255.255.255.
		/// </summary>
		protected bool IsBroadcastAddress()
		{
			return IPAddress.Broadcast.Equals(remoteAddress);
		}

		/// <summary>
		/// Builds remoteEndPoint from remoteAddress and remotePort the first time one is needed. It
		/// throws 102 when there is no address and 116 when the port is 0. The remote host and port
		/// setters clear remoteEndPoint so that it is rebuilt here.
		/// </summary>
		protected virtual void IsWindowsPlatform()
		{
			if (remoteEndPoint == null)
			{
				if (remoteAddress == null) throw new CryptoException(102, "The RemoteHost address is invalid.");
				if (remotePort == 0)
				{
					String message = "RemotePort can't be zero. Please specify a valid service port number.";
					
					throw new CryptoException(116, message);
				}

				remoteEndPoint = new IPEndPoint(remoteAddress, remotePort);
			}
		}

		/// <summary>
		/// In IPv6 mode it returns an empty string, which SetLocalHost treats as no host;
		/// OpenSocket then binds to IPv6Any or a link-local address.
		/// </summary>
		protected virtual String GetLocalHostName()
		{
            object name;
            if (useIPv6) name = "";
			else name = Dns.GetHostName();
			return (String)name;
		}

		/// <summary>
		/// addressFamily starts as Unknown (-1), so by default the family follows useIPv6. Any
		/// value of 0 or more set through the AddressFamily property takes precedence.
		/// </summary>
		protected virtual AddressFamily GetAddressFamily()
		{
			if (addressFamily >= 0) return addressFamily;
			if (useIPv6) return AddressFamily.InterNetworkV6;
			return AddressFamily.InterNetwork;
		}

		protected virtual SocketType GetSocketType()
		{
			return SocketType.Dgram;
		}

		protected virtual ProtocolType GetProtocolType()
		{
			return ProtocolType.Udp;
		}

		protected virtual void OpenSocket()
		{
			Exception ex;

			try
			{
				// With no adopted socket, one is created, configured and bound. ReuseAddress has
				// to be set before Bind to have any effect on it.
				if (socket == null)
				{
					socket = new Socket(GetAddressFamily(), GetSocketType(), GetProtocolType());
					
					if (state.Connected)
						socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

					if (state.Disposed)
						socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DontFragment, 1);

					// With no local host configured, a loopback remote binds to the matching
					// loopback address. Otherwise the machine name is resolved, or an empty name
					// is used in IPv6 mode. This runs before active is set, so SetLocalHost does
					// not refuse it.
					if (localAddress == null && localHost.Length == 0)
					{
						if (remoteHost.Equals("127.0.0.1") || remoteHost.Equals("localhost"))
							SetLocalHost("127.0.0.1");
						else if (useIPv6 && (remoteHost.Equals("::1") || remoteHost.Equals("0:0:0:0:0:0:0:1")))
							SetLocalHost("::1");
						else 
							SetLocalHost(GetLocalHostName());
					}

					if (localAddress == null)
					{
						if (useIPv6) {
							if (IsLinkLocalRequired()) {
								localAddress = FindLinkLocalAddress();
							}
							else
								localAddress = IPAddress.IPv6Any;
						}
						else 
							localAddress = IPAddress.Any;
					}

					localEndPoint = new IPEndPoint(localAddress, localPort);

					socket.Bind(localEndPoint);

					ApplySocketOptions();

					// Connect-on-open fixes the peer on the socket, and it also stops the remote
					// host and port from being changed while active.
					if (state.Completed)
					{
						IsWindowsPlatform();

						socket.Connect(remoteEndPoint);
					}
				}
				else
				{
					// For an adopted socket, only the endpoints are read back; no bind or options
					// are applied.
					localEndPoint = socket.LocalEndPoint;
					remoteEndPoint = socket.RemoteEndPoint;
				}

				// In non-blocking mode SendTo raises error 10035 instead of waiting, and
				// SendDatagram turns that into the send-ready wait.
				socket.Blocking = false;

				receiveEndPoint = null;
				// The receive buffer is reallocated at the current MaxPacketSize (4096 by
				// default), so a changed size takes effect on each open.
				state.Buffer = new byte[state.Offset];

				BeginReceive();

				state.Closed = true;
			}
			catch (Exception e)
			{
				// Any failure closes the partly opened socket and rethrows it wrapped, so
				// SetActive leaves active false.
				CloseSocket();
				ex = e;
				throw new CryptoException(ex);
			}
		}

		/// <summary>
		/// Errors from Shutdown and Close are swallowed so that closing always completes. Clearing
		/// socket makes pending callbacks that compare against it stand down, and clearing Closed
		/// blocks further sends.
		/// </summary>
		protected virtual void CloseSocket()
		{
			if (socket != null)
			{
				try
				{
					socket.Shutdown(SocketShutdown.Both);
				}
				catch {}

				try
				{
					socket.Close();
				}
				catch {}
			}

			socket = null;

			state.Closed = false;
		}

		/// <summary>
		/// Refused while active, because the connect happens only inside OpenSocket.
		/// </summary>
		internal void SetConnectOnOpen(bool value)
		{
			lock (SyncRoot)
			{
				if (active) throw new CryptoException(117, "Cannot change the property while control is Active.");

				state.Completed = value;
			}
		}
		internal bool GetConnectOnOpen()
		{
			return state.Completed;
		}

		/// <summary>
		/// Refused while active, because the receive buffer is sized from this value when the
		/// socket opens.
		/// </summary>
		internal void SetMaxPacketSize(int value)
		{
			lock (SyncRoot)
			{
				if (active) throw new CryptoException(112, "Cannot change the MaxPacketSize while control is Active.");

				state.Offset = value;
			}
		}

		internal int GetMaxPacketSize()
		{
			return state.Offset;
		}

		/// <summary>
		/// Sends one datagram to remoteEndPoint. Null data or a zero count returns without doing
		/// anything. state.Closed works as a ready flag: a send made while an earlier one is still
		/// waiting for writability throws 135. On success, OnTick receives the byte count.
		/// </summary>
		internal virtual void SendDatagram(byte[] data, int offset, int count)
		{
			Exception ex;

			if ((data == null) || count == 0) return;

			lock (SyncRoot)
			{
				if (!state.Closed) throw new CryptoException(135, "Operation would block.");
				if (!active) throw new CryptoException(109, "Control must be Active for this operation.");

				try
				{
					state.Closed = false;

					IsWindowsPlatform();

					socket.SendTo(data, offset, count, SocketFlags.None, remoteEndPoint);

					OnTick(count);

					state.Closed = true;
				}
                catch (Exception e)
                {
                    ex = e;
                    // 10035 is the Winsock would-block code. The ready flag stays false, a pool
                    // thread waits for writability, and the caller gets 135; OnSendReady signals
                    // when writing can resume.
                    if ((ex is SocketException) && CryptoException.ErrorCodeOf(ex) == 10035)
                    {
                        ThreadPool.QueueUserWorkItem(sendReadyCallback, socket);

                        throw new CryptoException(135, "Operation would block.");
                    }

                    // Any other error restores the ready flag so that later sends are not refused.
                    state.Closed = true;

                    throw new CryptoException(ex);
                }
			}
		}

		/// <summary>
		/// Runs on a pool thread with the socket that blocked, and returns at once if that socket
		/// has been replaced. It polls for writability in 10 ms steps with a 1 ms pause until the
		/// socket is writable or changes. Under the lock it checks the socket again, marks it
		/// ready, calls OnSendReady (ignoring errors) and wakes waiters on SyncRoot.
		/// </summary>
		void WaitForSendReady(object target)
		{
			if (socket == null || target != socket) return;

			while (!state.Closed && target == socket)
			{
				try
				{
					state.Closed = socket.Poll(10000, SelectMode.SelectWrite);

					WaitForMilliseconds(1);
				}
				catch (Exception) {}
			}

			lock (SyncRoot)
			{
				if (target != socket) return;

				state.Closed = true;

				try
				{
					OnSendReady();
				}
				catch {}
                ;

                NetworkHelpers.PulseAllWaiters(SyncRoot);
			}
		}

		internal virtual void SendIfNotEmpty(byte[] data)
		{
			if ((data == null) || (data.Length == 0)) return;
			SendDatagram(data, 0, data.Length);
		}

		/// <summary>
		/// The ShareLocalPort setting is stored in state.Connected.
		/// </summary>
		public bool GetShareLocalPort()
		{
			return state.Connected;
		}

		public void SetAbsoluteTimeout(bool value)
		{

			state.Connected = value;
		}
		
		public override int GetLogLevel()
		{
			return logLevel;
		}

		public override void SetLogLevel(int value)
		{
			logLevel = value;
		}

		/// <summary>
		/// While active, sizes above 2048 are applied at once, and a failure throws 700 without
		/// updating the cache. While inactive, the size is only cached for ApplySocketOptions.
		/// </summary>
		internal void SetInBufferSize(int value)
		{
			lock (SyncRoot)
			{
				if (active)
					try
					{
						if (value > 2048)
							socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, value);
					}
					catch (Exception ex)
					{
						throw new CryptoException(700, "Could not set InBufferSize: " + CryptoException.DescribeException(ex));
					}

				inBufferSize = value;
			}
		}

		internal int GetInBufferSize()
		{
			return inBufferSize;
		}

		internal void SetOutBufferSize(int value)
		{
			lock (SyncRoot)
			{
				if (active)
					try
					{
						if (value > 2048)
							socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, value);
					}
					catch (Exception ex)
					{
						throw new CryptoException(700, "Could not set OutBufferSize: " + CryptoException.DescribeException(ex));
					}

				outBufferSize = value;
			}
		}

		internal int GetOutBufferSize()
		{
			return outBufferSize;
		}

		/// <summary>
		/// Clears the local address, then takes a literal IP directly or resolves a name.
		/// Incrementing resolveRequestId makes any earlier pending lookup's callback ignore its
		/// result. In the automatic family mode, useIPv6 follows the address that was found.
		/// </summary>
		internal void SetLocalHost(string host)
		{
			lock (SyncRoot)
			{
				if (active) throw new CryptoException(107, "Cannot change the LocalHost while control is Active.");

				resolveRequestId++;

				localAddress = null;
				localEndPoint = null;

				localHost = (host == null) ? "" : host;

				if (localHost.Length == 0)
				{
					return;
				}

				if (IPAddress.TryParse(host, out localAddress))
				{
					if (addressFamilyLocked == 2) useIPv6 = (localAddress.AddressFamily == AddressFamily.InterNetworkV6);

					return;
				}
				
				ResetState();

				Dns.BeginGetHostEntry(localHost, OnLocalHostResolved, resolveRequestId);

                // Polls every 100 ms until OnLocalHostResolved sets localAddress.
                while (localAddress == null)
				{
					WaitForMilliseconds(100);
				}
			}
		}

		internal void OnLocalHostResolved(IAsyncResult result)
		{
			IPHostEntry entry;
			int index;

			lock (SyncRoot)
			{
				if (!resolveRequestId.Equals(result.AsyncState))
				{
					return;
				}

				try
				{
					entry = Dns.EndGetHostEntry(result);

					localAddress = entry.AddressList[0];

					for (index = 0; index < entry.AddressList.Length; index++)
					{
						if (entry.AddressList[index].AddressFamily == (useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							localAddress = entry.AddressList[index];
							break;
						}
					}

					if (addressFamilyLocked == 2) useIPv6 = (localAddress.AddressFamily == AddressFamily.InterNetworkV6);

					localHost = localAddress.ToString();
				}
				catch (Exception e)
				{
					LastError = new CryptoException(e);
				}

                NetworkHelpers.PulseAllWaiters(SyncRoot);
			}
		}

		/// <summary>
		/// While inactive, returns the machine name (or "" in IPv6 mode) rather than the configured
		/// LocalHost. While active, returns the bound address.
		/// </summary>
		internal String GetLocalAddressText()
		{
			lock (SyncRoot)
			{
				if (!active || socket == null)
				{
					return GetLocalHostName();
				}
				else return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
			}
		}

		internal void SetLocalPort(int port)
		{
			lock (SyncRoot)
			{
				if (active) throw new CryptoException(106, "Cannot change the LocalPort at this time. A connection is in progress.");
				
				localEndPoint = null;
				localPort = port;
			}
		}
		
		/// <summary>
		/// While active, returns the port actually bound, which is the one the system assigned when
		/// LocalPort was 0.
		/// </summary>
		internal int GetLocalPort()
		{
			lock (SyncRoot)
			{
				if (active) return ((IPEndPoint)socket.LocalEndPoint).Port;
				else return localPort;
			}
       }
		
		/// <summary>
		/// Refused only while active with connect-on-open. On an existing socket, Broadcast is
		/// switched off before the new host is examined and switched back on only for
		/// 255.255.255.255. Literal addresses are parsed directly; names resolve asynchronously
		/// while this method polls every 100 ms until an address or an error arrives.
		/// </summary>
		public virtual void SetRemoteHost(String host)
		{
			int option;

			lock (SyncRoot)
			{
				if (active && state.Completed)
					throw new CryptoException(101, "Cannot change the RemoteHost at this time. A connection is in progress.");

				resolveRequestId++;

				remoteAddress = null;
				remoteEndPoint = null;

				remoteHost = (host == null) ? "" : host;

				if (remoteHost.Length == 0)
				{
					return;
				}

				if (socket != null)
				{
					option = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast);

					if (option != 0) socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0);
				}

				if (host.Equals("255.255.255.255"))
				{
					remoteAddress = IPAddress.Broadcast;

					if (socket != null)
					{
						option = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast);

						if (option != 1) socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
					}

					return;
				}

				if (IPAddress.TryParse(remoteHost, out remoteAddress))
				{
					if (addressFamilyLocked == 2)
					{
						useIPv6 = (remoteAddress.AddressFamily == AddressFamily.InterNetworkV6);
						// In automatic family mode, a local address of the other family is dropped
						// so that the next open binds one that matches.
						if (localAddress != null && localAddress.AddressFamily != remoteAddress.AddressFamily) localAddress = null;
					}

					return;
				}

				// Cleared so that the wait below ends only on an error from this lookup.
				LastError = null;

				Dns.BeginGetHostEntry(remoteHost, remoteHostResolvedCallback, resolveRequestId);

                while (remoteAddress == null && LastError == null)
				{
					WaitForMilliseconds(100);
				}
			}
		}

		/// <summary>
		/// Unlike the local lookup, only an address of the wanted family is accepted. Finding none
		/// records error 102 in LastError, which ends the wait in SetRemoteHost; for example, a
		/// host with only IPv4 addresses fails when useIPv6 is true.
		/// </summary>
		internal void OnRemoteHostResolved(IAsyncResult result)
		{
			IPHostEntry entry;
			int index;

			lock (SyncRoot)
			{
				if (!resolveRequestId.Equals(result.AsyncState))
				{
					return;
				}

				try
				{
					entry = Dns.EndGetHostEntry(result);

					for (index = 0; index < entry.AddressList.Length; index++)
					{
						if (entry.AddressList[index].AddressFamily == (useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							remoteAddress = entry.AddressList[index];
							break;
						}
					}

					if (addressFamilyLocked == 2 && remoteAddress != null)
					{
						useIPv6 = (remoteAddress.AddressFamily == AddressFamily.InterNetworkV6);
						if (localAddress != null && localAddress.AddressFamily != remoteAddress.AddressFamily) localAddress = null;
					}

					if (remoteAddress == null)
					{
						throw new CryptoException(102, (useIPv6 ? "IPv6 address" : "Address") + " not found for specified host.");
					}

					// Replaced with the address text, so GetRemoteHost reports the resolved
					// address rather than the name.
					remoteHost = remoteAddress.ToString();
				}
				catch (Exception e)
				{
                    LastError = new CryptoException(e);
				}

				NetworkHelpers.PulseAllWaiters(SyncRoot);
			}
		}

		internal String GetRemoteHost()
		{
			string remoteHost = this.remoteHost;
			return remoteHost;
		}

		internal void SetRemotePort(int port)
		{
			lock (SyncRoot)
			{
				if (active && state.Completed)
					throw new CryptoException(100, "Cannot change the RemotePort at this time. A connection is in progress.");

				// Clearing the endpoint makes IsWindowsPlatform rebuild it with the new port.
				remoteEndPoint = null;
				remotePort = port;
			}
		}

		internal int GetRemotePort()
		{
			return remotePort;
		}

		/// <summary>
		/// Pulsing SyncRoot wakes OnReceive when it is holding a datagram while receiving is
		/// disabled.
		/// </summary>
		public virtual void SetReceiveEnabled(bool value)
		{
			lock (SyncRoot)
			{
				receiveEnabled = value;

                NetworkHelpers.PulseAllWaiters(SyncRoot);
			}
		}
		public virtual bool IsReceiveEnabled()
		{
			return receiveEnabled;
		}

		/// <summary>
		/// Starts one asynchronous receive into state.Buffer, passing the socket as state so that
		/// completions for a replaced socket can be told apart. A wildcard endpoint of the current
		/// family collects the sender's address. On failure the error is reported and the start is
		/// retried. The loop gives up when the same code occurs twice in a row, except 10054, which
		/// is always retried.
		/// </summary>
		internal void BeginReceive()
		{
			bool started = false;
			int lastCode = 0;

			while (socket != null && !started)
			{
				try
				{
					if (useIPv6)
					{
						receiveEndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
					}
					else receiveEndPoint = new IPEndPoint(IPAddress.Any, 0);

					if (capturePacketInfo)
					{
						socket.BeginReceiveMessageFrom(state.Buffer, 0, state.Offset, SocketFlags.None, ref receiveEndPoint, receiveCallback, socket);
					}
					else
					{
						socket.BeginReceiveFrom(state.Buffer, 0, state.Offset, SocketFlags.None, ref receiveEndPoint, receiveCallback, socket);
					}

					started = true;
				}
				catch(Exception e)
				{
					CryptoException ex;
					ex = new CryptoException(e);
					FireError(ex.GetErrorCode(), ex.GetMessageText());
					if (ex.GetErrorCode() == lastCode && lastCode != 10054) break;
					lastCode = ex.GetErrorCode();
				}

			}
		}

		/// <summary>
		/// Completes a receive and starts the next one. A completion from a previous socket returns
		/// without re-arming. While receiving is disabled, it holds the datagram and waits on
		/// SyncRoot in 100 ms steps, dropping out if the socket changes. The bytes are copied out
		/// before OnDataReceived runs, because the next receive reuses the shared buffer.
		/// </summary>
		void OnReceive(IAsyncResult result)
		{
			int received;
			SocketFlags flags;
			IPPacketInformation packetInfo;
			Object data;
			IPEndPoint endPoint;
			String address;
			int port;
			Exception error;

			lock (SyncRoot)
			{
				if (result.AsyncState != socket)
				{
					return;
				}

				try
				{
					received = 0;

					if (capturePacketInfo)
					{
						flags = SocketFlags.None;

						received = socket.EndReceiveMessageFrom(result, ref flags, ref receiveEndPoint, out packetInfo);
						
						state.RemoteAddress = packetInfo.Address;
					}
					else
					{
						received = socket.EndReceiveFrom(result, ref receiveEndPoint);
					}

					while (!receiveEnabled)
					{
                        NetworkHelpers.WaitOn(SyncRoot, 100);

						if (result.AsyncState != socket)
						{
							return;
						}
					}

					// get data
					data = new byte[received];

                    Array.Copy(state.Buffer, 0, (Byte[])data, 0, received);
					
					OnTick(received);

					// fire event
					endPoint = (IPEndPoint)receiveEndPoint;
					address = endPoint.Address.ToString();
					port = endPoint.Port;

					OnDataReceived((byte[])data, address, port);

					// loop
					if (result.AsyncState != socket) 
						return;
				}
				catch (Exception ex)
				{
					error = ex;
					if (error is SocketException)
					{
						received = ((SocketException)error).ErrorCode;

						// 10035 and 10038 pass silently, 10054 is reported as unreachable, and any
						// other socket error is reported with its message. Non-socket exceptions
						// are dropped without a report.
						switch (received)
						{
							case 10035:
								break;
							case 10038:
								break;
							case 10054:
								ReportError(received, "Destination unreachable (service unavailable?).");
								break;
							default:
								ReportError(received, "Winsock error in recv(): " + error.Message);
								break;
						}
					}
				}

				// Runs after both success and error so that the receive loop keeps going;
				// BeginReceive itself stops once socket is null.
				BeginReceive();
			}
		}

		public virtual void ReportError(int code, string description)
		{
			FireError(code, description);
		}
		/// <summary>
		/// Hook for subclasses; it receives a private copy of the datagram and the sender's address
		/// and port. By default it does nothing.
		/// </summary>
		public virtual void OnDataReceived(byte[] data, string sourceAddress, int sourcePort)
		{
		}
		public virtual void OnSendReady()
		{
		}
		/// <summary>
		/// Empty by default, so errors reported through ReportError or BeginReceive reach no one
		/// unless a subclass overrides this.
		/// </summary>
		public override void FireError(int code, string description)
		{
		}
		#endregion
	}
}
