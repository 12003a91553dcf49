/*
 * Wraps one datagram socket whose settings live in fields and in a shared ConnectionState; while
 * state.IsSecure is false they are only stored, and once it is true the setters also push them
 * onto the live socket. SetBound(true) runs Open, which adopts or creates the socket, binds it,
 * applies the options, optionally connects it and posts an asynchronous receive. OnReceive copies
 * each datagram, hands it to OnDataReceived and posts the next receive. Host names are resolved
 * asynchronously: the setter bumps Offset as a request token and spins until the matching callback
 * stores an address or an error in ko. Setters that touch the live socket, and the receive and
 * resolve callbacks, serialise on the lock object kr.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Hashing
{
	// Datagram socket with asynchronous receive, host resolution and socket option handling.
	internal class UdpSocket : NetcodeClient
	{
		/// <summary>
		/// Port used for the local bind in Open; it can change only while inactive. Zero lets the
		/// system choose a port, which GetLocalPort then reports from the live socket.
		/// </summary>
		private int localPort;
		/// <summary>
		/// Receive buffer size; the constructor sets it to 65536 when the OS major version is below
		/// 6, otherwise 0. Only values above 2048 are ever applied to a socket.
		/// </summary>
		private int receiveBufferSize;
		/// <summary>
		/// When true, Open connects the socket to remoteEndPoint after binding; SetKeepAlive
		/// refuses to change it while active.
		/// </summary>
		private bool useConnection;
		private bool dontRoute;
		protected bool useIPv6;
		/// <summary>
		/// Send gate: false while a send is in progress or after Close, true once Open has posted
		/// its first receive; WaitUntilWritable restores it after a would-block send.
		/// </summary>
		private bool readyToSend;
		/// <summary>
		/// Value for the IP-level ReuseAddress option, stored by SetStatus within 0..255.
		/// </summary>
		protected int reuseAddressOption;
		/// <summary>
		/// Socket-level ReuseAddress flag, applied in Open before the bind.
		/// </summary>
		private bool reuseAddress;
		protected int typeOfService;
		/// <summary>
		/// Kind code 0..5 set by name through ReadString, or any other number parsed from the text.
		/// </summary>
		protected short socketKind;
		protected int timeToLive;
		protected IntPtr socketHandle;
		protected int flags;
		private AsyncCallback hostResolvedCallback;
		private AsyncCallback remoteHostResolvedCallback;
		protected Socket socket;
		protected IPAddress localAddress;
		protected EndPoint localEndPoint;
		protected IPAddress remoteAddress;
		protected EndPoint remoteEndPoint;
		/// <summary>
		/// Wildcard endpoint passed by ref to each receive; completing the receive overwrites it
		/// with the sender's endpoint.
		/// </summary>
		protected EndPoint anyEndPoint;
		/// <summary>
		/// Unknown (value -1) means "not set", so GetAddressFamily derives the family from useIPv6.
		/// </summary>
		private AddressFamily addressFamily;
		/// <summary>
		/// Shared state used across the class: Flags is the datagram buffer size, Buffer the
		/// receive buffer, Host the remote host text, Path the local host text, Timeout the remote
		/// port, Attempts the send buffer size, IsSecure the active flag and IsClosed the gate for
		/// delivering received data.
		/// </summary>
		private HashHelper.ConnectionState state;

		internal UdpSocket(object owner) : base(owner)
		{
			state = new HashHelper.ConnectionState();
			state.Flags = 4096;
			// The buffer matches Flags here, but Open allocates it again from Flags, so a later
			// SetBufferSize takes effect at the next Open.
			state.Buffer = new byte[4096];
			state.Host = CbcCipher.DecodeString(4, 'í', 1103844200);
			state.Timeout = 0;
			state.Path = CbcCipher.DecodeString(4, '\u0016', 1103844200);
			localPort = 0;
			state.IsSecure = false;
			// A zero leaves the system default in place, because ConfigureSocket skips any size of
			// 2048 or less.
			receiveBufferSize = RuntimeSettings.GetOsMajorVersion() < 6 ? 65536 : 0;
			state.Attempts = RuntimeSettings.GetOsMajorVersion() < 6 ? 65536 : 0;
			state.IsClosed = true;
			useConnection = false;
			dontRoute = false;
			useIPv6 = false;
			readyToSend = false;
			reuseAddressOption = 0;
			reuseAddress = false;
			typeOfService = 0;
			socketKind = 0;
			timeToLive = 0;
			socketHandle = IntPtr.Zero;
			flags = 0;
			hostResolvedCallback = null;
			remoteHostResolvedCallback = null;
			state.ConnectCallback = null;
			state.WorkCallback = null;
			Offset = 0;
			socket = null;
			localAddress = null;
			localEndPoint = null;
			remoteAddress = null;
			remoteEndPoint = null;
			anyEndPoint = null;
			state.Address = null;
			addressFamily = AddressFamily.Unknown;
			Enabled2 = false;
			state.Handle = IntPtr.Zero;
			Priority = 0;
			// The callbacks are bound last, after every field has its default, so no callback can
			// observe a half-set object.
			hostResolvedCallback = new AsyncCallback(OnHostResolved);
			remoteHostResolvedCallback = new AsyncCallback(OnRemoteHostResolved);
			state.ConnectCallback = new AsyncCallback(OnReceive);
			state.WorkCallback = new WaitCallback(WaitUntilWritable);
		}

		public override void OnDisposing(bool disposing)
		{
			// The base class is disposed first; the native handle is released afterwards, and only
			// when ComparePointers says it differs from IntPtr.Zero.
			base.OnDisposing(disposing);
			if (InteropHelpers.ComparePointers(socketHandle, IntPtr.Zero, 'Õ', 242))
			{
				SocketRelay.ReleaseHandle(ref socketHandle);
			}
		}

		/// <summary>
		/// Dispatches a named text setting: each branch matches one name, then returns the current
		/// value as text when reader.GetFlag() is true, or parses the reader's value, applies it
		/// and returns a fixed text when it is false. Names that match no branch go to
		/// base.ReadString.
		/// </summary>
		protected internal override string ReadString(DataReader reader)
		{
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 1, null, 755722156)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(GetBufferSize(), 563, 540);
				}
				SetBufferSize(reader.ParseCount());
				return CbcCipher.DecodeString(6, 'g', 1103844202);
			}
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 7, null, 755722138)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(GetReceiveBufferSize(), 419, 396);
				}
				SetReceiveBufferSize(reader.ParseCount());
				return CbcCipher.DecodeString(5, '[', 1103844201);
			}
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 4, null, 755722120)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(GetSendBufferSize(), 322, 365);
				}
				SetSendBufferSize(reader.ParseCount());
				return CbcCipher.DecodeString(0, '¦', 1103844204);
			}
			if (reader.IsMatch(AlgorithmInitializer.Ⴍ(1728601441, typeof(HeaderLink), null, 3)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(IsActive(), 854, 889);
				}
				SetActive(reader.TryValidate());
				return CbcCipher.DecodeString(0, 'b', 1103844204);
			}
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 4, null, 755722104)))
			{
				if (!reader.GetFlag())
				{
					SetStatus(reader.ParseCount());
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				return BlobDecoder.ConvertToText<object>(GetReuseAddressOption(), 546, 525);
			}
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 3, null, 755722098)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(GetTypeOfService(), 613, 586);
				}
				Throttle(reader.ParseCount());
				return CbcCipher.DecodeString(8, 'e', 1103844196);
			}
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 5, null, 755722081)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(GetReuseAddress(), 757, 730);
				}
				SetReuseAddress(reader.TryValidate());
				return CbcCipher.DecodeString(0, 'u', 1103844204);
			}
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 4, null, 755722065)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(GetSocket(), 722, 765);
				}
				// The parsed text is handed to SetSocket as an object, and SetSocket casts it to
				// Socket.
				SetSocket((object)reader.GetSecondaryText());
				return CbcCipher.DecodeString(1, '³', 1103844205);
			}
			if (reader.IsMatch(StringTable.DecodeString(3, null, 730695258)))
			{
				if (!reader.GetFlag())
				{
					useIPv6 = reader.TryValidate();
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				return BlobDecoder.ConvertToText<object>(useIPv6, 295, 264);
			}
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(ႷႠ), 8L, 2089787405, 2)))
			{
				if (reader.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(socketKind, 995, 972);
				}
				// Named forms map to codes 0..5; any other text is parsed as a number, so text "7"
				// stores 7.
				if (Transcoder.EqualsIgnoreCase(reader.GetSecondaryText(), NativeHandle.DecodeString(1883258243, null, 2)))
				{
					socketKind = 0;
				}
				else if (Transcoder.EqualsIgnoreCase(reader.GetSecondaryText(), NativeHandle.DecodeString(1883258352, null, 4)))
				{
					socketKind = 1;
				}
				else if (Transcoder.EqualsIgnoreCase(reader.GetSecondaryText(), NativeHandle.DecodeString(1883258336, null, 7)))
				{
					socketKind = 2;
				}
				else if (Transcoder.EqualsIgnoreCase(reader.GetSecondaryText(), NativeHandle.DecodeString(1883258322, null, 7)))
				{
					socketKind = 3;
				}
				else if (Transcoder.EqualsIgnoreCase(reader.GetSecondaryText(), NativeHandle.DecodeString(1883258314, null, 2)))
				{
					socketKind = 4;
				}
				else if (Transcoder.EqualsIgnoreCase(reader.GetSecondaryText(), NativeHandle.DecodeString(1883258312, null, 8)))
				{
					socketKind = 5;
				}
				else
				{
					socketKind = (short)reader.ParseCount();
				}
				return CbcCipher.DecodeString(8, '\u0013', 1103844196);
			}
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(LayoutTables.Block15), 2L, 2089787421, 5)))
			{
				if (!reader.GetFlag())
				{
					Enabled2 = reader.TryValidate();
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				if (Enabled2)
				{
					return AlgorithmInitializer.Ⴍ(1728598019, typeof(nsoftware.core.ICertmgrEvents), null, 7);
				}
				return AlgorithmInitializer.Ⴍ(1728598028, typeof(KeyBuilder.PairKeySource), null, 0);
			}
			// Read-only setting: a write changes nothing, and a read returns the destination
			// address captured by OnReceive when Enabled2 is on, or a fixed text when none has
			// been captured.
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(AsnStructure), 0L, 2089789426, 4)))
			{
				if (!reader.GetFlag())
				{
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				if (state.Address != null)
				{
					return ValueConverter.ToText<object>(state.Address, 42, '[');
				}
				return CbcCipher.DecodeString(0, '´', 1103844204);
			}
			if (reader.IsMatch(StringTable.DecodeString(3, null, 730695248)))
			{
				if (!reader.GetFlag())
				{
					timeToLive = reader.ParseCount();
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				return BlobDecoder.ConvertToText<object>(timeToLive, 822, 793);
			}
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(TypeMarkerA), 12L, 2089789382, 5)))
			{
				if (!reader.GetFlag())
				{
					// The write path sets the local host through SetRemoteHost, but the read path
					// returns GetLocalHost, which is the bound address while active and the family
					// default text otherwise.
					SetRemoteHost(reader.GetSecondaryText());
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				return GetLocalHost();
			}
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(SyslogListener2.SyslogMessageEventArgs), 13L, 2089789392, 7)))
			{
				if (!reader.GetFlag())
				{
					SetLocalPort(reader.ParseCount());
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				return BlobDecoder.ConvertToText<object>(GetLocalPort(), 794, 821);
			}
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(ႼႥ), 9L, 2089789367, 7)))
			{
				if (!reader.GetFlag())
				{
					addressFamily = (AddressFamily)reader.ParseCount();
					return CbcCipher.DecodeString(8, '\u0013', 1103844196);
				}
				// The family is returned as its raw number, so InterNetwork gives "2".
				return string.Concat((object)(int)addressFamily);
			}
			return base.ReadString(reader);
		}

		/// <summary>
		/// Replaces the socket that Open will adopt. If the object is active, the current socket is
		/// closed first and nothing is reopened, so a later SetBound(true) is needed to use the new
		/// one.
		/// </summary>
		internal void SetSocket(object value)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 422, 492);
				if (state.IsSecure)
				{
					Close();
				}
				socket = (Socket)value;
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, 'â', 252);
				}
			}
		}

		internal object GetSocket()
		{
			return socket;
		}

		/// <summary>
		/// While active, reads the live option into the cache; if the read fails the cached value
		/// is returned unchanged.
		/// </summary>
		internal virtual int GetReuseAddressOption()
		{
			if (state.IsSecure)
			{
				try
				{
					reuseAddressOption = (int)KeyCryptoHelper.Ⴅ<Socket>(socket, useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.ReuseAddress, 221, 243);
				}
				catch
				{
				}
			}
			return reuseAddressOption;
		}

		internal virtual void SetStatus(int value)
		{
			// Out-of-range values are stored as 255: 300 and -1 both give 255, and 10 stays 10.
			reuseAddressOption = value >= 0 && value <= 255 ? value : 255;
			// A zero is stored but not pushed to a live socket; a failure to apply the value
			// surfaces as AppException 700 with the socket error text appended.
			if (!state.IsSecure || value == 0)
			{
				return;
			}
			try
			{
				DocumentNode.ApplySocketOption<Socket>(socket, useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.ReuseAddress, value, 'S', 70);
			}
			catch (Exception ex)
			{
				string message = (string)NodeListBase.JoinValues<string, string>(ExceptionText.Ⴍ(typeof(AppException), 8L, 2089789320, 8), AppException.ExtractMessage(ex), 367, 347);
				throw new AppException(700, message);
			}
		}

		internal int GetTypeOfService()
		{
			if (state.IsSecure)
			{
				try
				{
					typeOfService = (int)KeyCryptoHelper.Ⴅ<Socket>(socket, useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, 448, 494);
				}
				catch
				{
				}
			}
			return typeOfService;
		}

		/// <summary>
		/// Same pattern as SetStatus but with no clamping, and zero is applied to a live socket
		/// too.
		/// </summary>
		internal void Throttle(int value)
		{
			typeOfService = value;
			if (!state.IsSecure)
			{
				return;
			}
			try
			{
				DocumentNode.ApplySocketOption<Socket>(socket, useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, value, 'ȼ', 553);
			}
			catch (Exception ex)
			{
				string message = (string)NodeListBase.JoinValues<string, string>(CbcCipher.DecodeString(7, '5', 1103845841), AppException.ExtractMessage(ex), 910, 954);
				throw new AppException(700, message);
			}
		}

		internal override void Process()
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 820, 894);
				// The socket is closed under kr after the base processing, so no receive callback
				// can run between the two steps.
				base.Process();
				Close();
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, '\u001A', 4);
				}
			}
		}

		/// <summary>
		/// Activates or deactivates the object. On activation, IsSecure is set only after Open
		/// returns, so a failing Open leaves the object inactive; Open also relies on this order
		/// because the setters it calls reject an active object. Activating twice throws 104.
		/// </summary>
		internal void SetBound(bool bound)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 136, 194);
				if (bound)
				{
					if (IsConnected())
					{
						throw new AppException(104, BlobReaderBase.Ⴈ(1284318344, 4, null));
					}
					Open();
				}
				else if (IsConnected())
				{
					Close();
				}
				state.IsSecure = bound;
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, '˧', 761);
				}
			}
		}

		internal virtual bool IsConnected()
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 397, 455);
				return state.IsSecure;
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, '\u0308', 790);
				}
			}
		}

		/// <summary>
		/// Each option is attempted on its own. When applying one fails, the actual value is read
		/// back into its field so the getters report what the socket really has; a failed read-back
		/// is ignored.
		/// </summary>
		protected virtual void ConfigureSocket()
		{
			try
			{
				if (receiveBufferSize > 2048)
				{
					DocumentNode.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, receiveBufferSize, 'é', 252);
				}
			}
			catch
			{
				try
				{
					receiveBufferSize = (int)KeyCryptoHelper.Ⴅ<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 182, 152);
				}
				catch
				{
				}
			}
			try
			{
				if (state.Attempts > 2048)
				{
					DocumentNode.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.SendBuffer, state.Attempts, 'ɇ', 594);
				}
			}
			catch
			{
				try
				{
					state.Attempts = (int)KeyCryptoHelper.Ⴅ<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.SendBuffer, 579, 621);
				}
				catch
				{
				}
			}
			try
			{
				if (dontRoute)
				{
					ConfigurationException.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.DontRoute, dontRoute, 140, 143);
				}
			}
			catch
			{
				try
				{
					dontRoute = (bool)KeyCryptoHelper.Ⴅ<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.DontRoute, 96, 78);
				}
				catch
				{
				}
			}
			try
			{
				DocumentNode.ApplySocketOption<Socket>(socket, useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, typeOfService, 'Ή', 924);
			}
			catch
			{
				try
				{
					typeOfService = (int)KeyCryptoHelper.Ⴅ<Socket>(socket, useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, 417, 399);
				}
				catch
				{
				}
			}
			try
			{
				if (reuseAddressOption != 0)
				{
					DocumentNode.ApplySocketOption<Socket>(socket, useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.ReuseAddress, reuseAddressOption, 'S', 70);
				}
			}
			catch
			{
				reuseAddressOption = GetReuseAddressOption();
			}
			// This read sits outside any try, so its failure reaches Open's catch, which closes
			// the socket. The Broadcast option is switched to match whether remoteAddress is the
			// broadcast address.
			bool broadcastEnabled = (int)KeyCryptoHelper.Ⴅ<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 418, 396) != 0;
			if (broadcastEnabled != IsBroadcastAddress())
			{
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, IsBroadcastAddress() ? 1 : 0);
			}
		}

		/// <summary>
		/// Returns false here; an override that returns true makes Open choose an IPv6 local
		/// address through ResolveAddress instead of IPv6Any.
		/// </summary>
		protected virtual bool IsAddressReusable()
		{
			return false;
		}

		/// <summary>
		/// Picks a local address from AddressResolver's list. With a remote address whose
		/// GetScopeId value is above zero, it returns the first local address with the same value.
		/// Otherwise it skips addresses whose text starts with one fixed prefix and also equals or
		/// contains other fixed texts, then returns the first address not starting with a second
		/// fixed prefix. If nothing is found it throws 118.
		/// </summary>
		protected IPAddress ResolveAddress()
		{
			long remoteValue = remoteAddress != null ? Sha256Hash.GetScopeId<IPAddress>(remoteAddress, 583, 'ɼ') : 0L;
			ArrayList addresses = (ArrayList)(object)AddressResolver.ResolveAddresses(useIPv6);
			if (remoteValue > 0L)
			{
				for (int i = 0; i < StructReader.CountItems<ArrayList>(addresses, 838, 808); i++)
				{
					IPAddress address = (IPAddress)Decoder.GetListItem<ArrayList>(addresses, i, 'ƽ', 428);
					if (remoteValue == Sha256Hash.GetScopeId<IPAddress>(address, 909, 'ζ'))
					{
						return address;
					}
				}
			}
			else
			{
				for (int i = 0; i < addresses.Count; i++)
				{
					IPAddress address = (IPAddress)Decoder.GetListItem<ArrayList>(addresses, i, 'ʲ', 675);
					string text = ValueConverter.ToText<object>(address, 830, '\u034F');
					if (StreamWrapper.StartsWithText<string, string>(text, CbcCipher.DecodeString(7, '\u0093', 1103844353), 487, 'Ƈ')
						&& (HashHelper.CompareStrings<string, string>(text, ErrorMessages.Ⴃ(null, 92632203, 2), 455, 444)
							|| BlockCipherTransform.Ⴗ<string, string>(text, StringTable.DecodeString(0, null, 730695266), 'ȝ', 'Ⱦ') > -1))
					{
						continue;
					}
					if (!StreamWrapper.StartsWithText<string, string>(text, ArgumentHelper.Ⴄ(null, 7, 1027070933), 441, 'Ǚ'))
					{
						return address;
					}
				}
			}
			throw new AppException(118, StringTable.DecodeString(5, null, 730695292));
		}

		protected virtual bool IsReady()
		{
			return true;
		}

		protected bool IsBroadcastAddress()
		{
			// Value comparison: true for IPAddress.Broadcast as Connect assigns it and for an equal
			// address parsed from text or resolved.
			return IPAddress.Broadcast.Equals(remoteAddress);
		}

		/// <summary>
		/// Builds the destination once and caches it. Connect and SetRemotePort clear the cache, so
		/// the next send rebuilds it. A remote address is required (102) and a non-zero port in
		/// state.Timeout is required (116).
		/// </summary>
		protected virtual void CreateRemoteEndPoint()
		{
			if (remoteEndPoint != null)
			{
				return;
			}
			if (remoteAddress == null)
			{
				throw new AppException(102, NativeHandle.DecodeString(1883258164, null, 2));
			}
			if (state.Timeout == 0)
			{
				throw new AppException(116, ErrorMessages.Ⴃ(null, 92633976, 1));
			}
			remoteEndPoint = new IPEndPoint(remoteAddress, state.Timeout);
		}

		/// <summary>
		/// Fixed default host text per family. Open uses it when no local host was set, and
		/// GetLocalHost returns it while inactive.
		/// </summary>
		protected virtual string GetFamilyName()
		{
			if (useIPv6)
			{
				return CbcCipher.DecodeString(1, '\u009B', 1103844205);
			}
			return Sha256Hash.GetLocationInfo('ɂ', 598);
		}

		protected virtual AddressFamily GetAddressFamily()
		{
			// Unknown is -1, so an unset family gives InterNetworkV6 when useIPv6 is set and
			// InterNetwork otherwise; any explicit value is returned as stored.
			if ((int)addressFamily < 0)
			{
				return useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
			}
			return addressFamily;
		}

		protected virtual SocketType GetSocketType()
		{
			return SocketType.Dgram;
		}

		protected virtual ProtocolType GetProtocolType()
		{
			return ProtocolType.Udp;
		}

		protected virtual void Open()
		{
			try
			{
				// An adopted socket is used as it is: only its endpoints are read, and no bind,
				// option or connect step is applied.
				if (socket != null)
				{
					localEndPoint = UdpPortEventBridge.GetLocalEndPoint<Socket>(socket, 483, 'Ƴ');
					remoteEndPoint = ႳႠႤ.Ⴀ<Socket>(socket, 842, 846);
				}
				else
				{
					socket = new Socket(GetAddressFamily(), GetSocketType(), GetProtocolType());
					if (reuseAddress)
					{
						// ReuseAddress has to be set before the bind below for the bind to honour
						// it.
						DocumentNode.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1, 'ˡ', 756);
					}
					// With no local host given, the family's default text is resolved. This call
					// doesn't trip SetRemoteHost's active check, because SetBound sets IsSecure
					// only after Open returns.
					if (localAddress == null && ChunkWriter.ComputeKey<string>(state.Path, 'Ɉ', 590) == 0)
					{
						SetRemoteHost(GetFamilyName());
					}
					if (localAddress == null)
					{
						if (!useIPv6)
						{
							localAddress = IPAddress.Any;
						}
						else if (!IsAddressReusable())
						{
							localAddress = IPAddress.IPv6Any;
						}
						else
						{
							localAddress = ResolveAddress();
						}
					}
					// The bind happens before ConfigureSocket and before any connect, so the
					// options are applied to a bound socket.
					localEndPoint = new IPEndPoint(localAddress, localPort);
					BlockHasher.BindSocket<EndPoint, Socket>(socket, localEndPoint, 'ɢ', 579);
					ConfigureSocket();
					if (useConnection)
					{
						CreateRemoteEndPoint();
						MatchCursor.ConnectSocket<EndPoint, Socket>(socket, remoteEndPoint, 803, '\u035E');
					}
				}
				// The socket is made non-blocking so that a full send buffer raises error 10035 in
				// SendData instead of blocking while kr is held.
				ControlPropertySetters.SetBlocking<Socket>(socket, false, '>', '~');
				anyEndPoint = null;
				state.Buffer = new byte[state.Flags];
				BeginReceive();
				// Sending is allowed only after the first receive has been posted.
				readyToSend = true;
			}
			catch (Exception ex)
			{
				// Any failure closes the socket and is rethrown wrapped in AppException, leaving
				// readyToSend false.
				Close();
				throw new AppException(ex);
			}
		}

		/// <summary>
		/// Shutdown and close errors are ignored. Clearing socket makes pending receive and wait
		/// callbacks see a different socket and stop.
		/// </summary>
		protected virtual void Close()
		{
			if (socket != null)
			{
				try
				{
					StreamDecoder3.ShutdownSocket<Socket>(socket, SocketShutdown.Both, 73, 'Q');
				}
				catch
				{
				}
				try
				{
					StructReader.CloseSocket<Socket>(socket, 618, 516);
				}
				catch
				{
				}
			}
			socket = null;
			readyToSend = false;
		}

		/// <summary>
		/// Sets useConnection, which can only change while inactive (error 117).
		/// </summary>
		internal void SetKeepAlive(bool value)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 975, 901);
				if (state.IsSecure)
				{
					throw new AppException(117, ArgumentHelper.Ⴄ(null, 7, 1027070886));
				}
				useConnection = value;
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, 'ȧ', 569);
				}
			}
		}

		internal bool GetKeepAlive()
		{
			return useConnection;
		}

		/// <summary>
		/// Sets the size of each receive, and so the largest datagram that is read whole. It is
		/// rejected while active (112) and takes effect at the next Open.
		/// </summary>
		internal void SetBufferSize(int size)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 728, 658);
				if (state.IsSecure)
				{
					throw new AppException(112, StringTable.DecodeString(8, null, 730695587));
				}
				state.Flags = size;
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, 'έ', 947);
				}
			}
		}

		internal int GetBufferSize()
		{
			return state.Flags;
		}

		/// <summary>
		/// Sends one datagram to the current remote endpoint. A null buffer or a zero count returns
		/// without doing anything. It throws 135 while another send is pending or a would-block
		/// wait is running, and 109 while inactive.
		/// </summary>
		internal virtual void SendData(byte[] buffer, int offset, int count)
		{
			if (buffer == null || count == 0)
			{
				return;
			}
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 164, 238);
				if (!readyToSend)
				{
					throw new AppException(135, ErrorMessages.Ⴐ(null, 1655476053, 7));
				}
				if (!state.IsSecure)
				{
					throw new AppException(109, ErrorMessages.Ⴃ(null, 92634084, 1));
				}
				try
				{
					readyToSend = false;
					CreateRemoteEndPoint();
					// A successful send is counted with Tick(count) before readyToSend is set back
					// to true.
					ByteStringFactory.Ⴐ<Socket, EndPoint>(socket, buffer, offset, count, SocketFlags.None, remoteEndPoint, '\u0379', '\u0354');
					Tick(count);
					readyToSend = true;
				}
				catch (Exception ex)
				{
					// Error 10035 is WSAEWOULDBLOCK. state.WorkCallback (WaitUntilWritable) is
					// passed on with this socket, readyToSend stays false until that wait
					// finishes, and the caller gets 135. Any other error restores readyToSend and
					// is rethrown wrapped.
					if (ex is SocketException && ValueCodec.ErrorCodeOf<ExternalException>((SocketException)ex, 507, 484) == 10035)
					{
						ႷႳ.Ⴅ<WaitCallback, object>(state.WorkCallback, socket, 154, 183);
						throw new AppException(135, ErrorMessages.Ⴐ(null, 1655476055, 5));
					}
					readyToSend = true;
					throw new AppException(ex);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Waits for a socket that failed to send to become writable. It stops as soon as the
		/// socket is replaced, and polling errors are swallowed, so the loop keeps going until the
		/// poll succeeds or the socket changes.
		/// </summary>
		private void WaitUntilWritable(object target)
		{
			if (socket == null || target != (object)socket)
			{
				return;
			}
			while (!readyToSend && target == (object)socket)
			{
				try
				{
					readyToSend = TeaCore.PollSocket<Socket>(socket, 10000, SelectMode.SelectWrite, 459, 'Ƨ');
					base.Throttle(1);
				}
				catch (Exception)
				{
				}
			}
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 33, 107);
				// Checked again under the lock, because Close or SetSocket may have swapped the
				// socket while polling. On a match, readyToSend is restored and OnDisconnected is
				// called, with its exceptions ignored.
				if (target != (object)socket)
				{
					return;
				}
				readyToSend = true;
				try
				{
					OnDisconnected();
				}
				catch
				{
				}
				SystemHelpers.ReleaseObject(kr);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Sends a whole array; a null or empty array sends nothing.
		/// </summary>
		internal virtual void SendBytes(byte[] data)
		{
			if (data != null && data.Length != 0)
			{
				SendData(data, 0, data.Length);
			}
		}

		public bool GetReuseAddress()
		{
			return reuseAddress;
		}

		public void SetReuseAddress(bool value)
		{
			reuseAddress = value;
		}

		/// <summary>
		/// While active, a size above 2048 is applied to the live socket first, and a failure
		/// throws 700 without changing the field. While inactive the size is only stored, and
		/// ConfigureSocket applies it at Open.
		/// </summary>
		internal void SetReceiveBufferSize(int size)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 632, 562);
				if (state.IsSecure)
				{
					try
					{
						if (size > 2048)
						{
							DocumentNode.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, size, 'Ǉ', 466);
						}
					}
					catch (Exception ex)
					{
						string message = (string)NodeListBase.JoinValues<string, string>(ErrorMessages.Ⴐ(null, 1655476019, 6), AppException.ExtractMessage(ex), 386, 438);
						throw new AppException(700, message);
					}
				}
				receiveBufferSize = size;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		internal int GetReceiveBufferSize()
		{
			return receiveBufferSize;
		}

		/// <summary>
		/// Same rules as SetReceiveBufferSize, but for the send buffer held in state.Attempts.
		/// </summary>
		internal void SetSendBufferSize(int size)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 37, 111);
				if (state.IsSecure)
				{
					try
					{
						if (size > 2048)
						{
							DocumentNode.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.SendBuffer, size, 'ʥ', 688);
						}
					}
					catch (Exception ex)
					{
						string message = (string)NodeListBase.JoinValues<string, string>(ArgumentHelper.Ⴄ(null, 7, 1027070872), AppException.ExtractMessage(ex), 448, 500);
						throw new AppException(700, message);
					}
				}
				state.Attempts = size;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		internal int GetSendBufferSize()
		{
			return state.Attempts;
		}

		/// <summary>
		/// Sets the local host used for binding, which is rejected while active (107). Incrementing
		/// Offset makes any earlier pending resolve stale. A null host becomes a fixed text. When
		/// ComputeKey of the host text gives zero, or the text parses directly into localAddress,
		/// it returns at once; otherwise it starts an asynchronous resolve and waits.
		/// </summary>
		internal void SetRemoteHost(string host)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 32, 106);
				if (state.IsSecure)
				{
					throw new AppException(107, ErrorMessages.Ⴃ(null, 92634075, 3));
				}
				Offset++;
				localAddress = null;
				localEndPoint = null;
				state.Path = host != null ? host : CbcCipher.DecodeString(4, 'r', 1103844200);
				if (ChunkWriter.ComputeKey<string>(state.Path, 'ά', 938) == 0)
				{
					return;
				}
				if (ႳႠႤ.Ⴓ<string>(host, ref localAddress, 803, '\u0356'))
				{
					return;
				}
				GetStatus();
				ko = null;
				ByteBuffer3.Ⴅ<AsyncCallback, object, string>(state.Path, hostResolvedCallback, (object)Offset, 928, 1002);
				// Blocks until OnHostResolved stores an address or records a failure in ko; a
				// parsed literal or an empty name returns earlier without waiting.
				while (localAddress == null && ko == null)
				{
					((NetcodeClient)this).Throttle(100);
				}
				// The loop has ended with no address, so the error stored by OnHostResolved is
				// thrown.
				if (localAddress == null)
				{
					throw (Exception)ko;
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Completes a local-name resolve. A result whose state doesn't equal the current Offset is
		/// dropped. It takes the first address and then prefers the first one matching the chosen
		/// family, so an IPv4-only list with useIPv6 still yields its first address. An empty list
		/// fails the indexing, and that error lands in ko. On success Path becomes the address
		/// text.
		/// </summary>
		internal void OnHostResolved(IAsyncResult result)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 84, 30);
				if (!Offset.Equals(result.AsyncState))
				{
					return;
				}
				try
				{
					IPHostEntry entry = (IPHostEntry)ConnectionPair.EndResolveHost<IAsyncResult>(result, 'Ì', '¡');
					localAddress = ModuleRecord.GetAddressList<IPHostEntry>(entry, 699, 641)[0];
					for (int i = 0; i < ModuleRecord.GetAddressList<IPHostEntry>(entry, 1020, 966).Length; i++)
					{
						if ((int)NumericHelpers.ResolveFamily<IPAddress>(ModuleRecord.GetAddressList<IPHostEntry>(entry, 721, 747)[i], 'ϑ', 935) == (int)(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							localAddress = ModuleRecord.GetAddressList<IPHostEntry>(entry, 538, 544)[i];
							break;
						}
					}
					state.Path = ValueConverter.ToText<object>(localAddress, 924, 'ϭ');
				}
				catch (Exception ex)
				{
					ko = new AppException(ex);
				}
				SystemHelpers.ReleaseObject(kr);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// While active, reports the address the socket is actually bound to; otherwise the family
		/// default text, not the stored host.
		/// </summary>
		internal string GetLocalHost()
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 356, 302);
				if (state.IsSecure)
				{
					return ValueConverter.ToText<object>(ႷႠ.Ⴍ<IPEndPoint>((IPEndPoint)(object)UdpPortEventBridge.GetLocalEndPoint<Socket>(socket, 648, '˘'), 950, 974), 500, 'ƅ');
				}
				return GetFamilyName();
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		internal void SetLocalPort(int port)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 134, 204);
				if (state.IsSecure)
				{
					throw new AppException(106, AlgorithmInitializer.Ⴍ(1728598227, typeof(LayoutTables.Block72), null, 6));
				}
				localEndPoint = null;
				localPort = port;
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, 'å', 251);
				}
			}
		}

		/// <summary>
		/// While active, reads the port from the live socket, so a bind to port 0 reports the port
		/// the system assigned.
		/// </summary>
		internal int GetLocalPort()
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 781, 839);
				if (state.IsSecure)
				{
					return CipherDecryptor.GetPort<IPEndPoint>((IPEndPoint)(object)UdpPortEventBridge.GetLocalEndPoint<Socket>(socket, 371, 'ģ'), 235, 227);
				}
				return localPort;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Sets the destination host. Changing it while active is allowed unless the socket is
		/// connected (101). Incrementing Offset makes older resolves stale, and clearing
		/// remoteEndPoint forces a rebuild on the next send. A null host becomes a fixed text, and
		/// a zero ComputeKey result returns without an address.
		/// </summary>
		public virtual void Connect(string host)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 392, 450);
				if (state.IsSecure && useConnection)
				{
					throw new AppException(101, ErrorMessages.Ⴃ(null, 92634007, 0));
				}
				Offset++;
				remoteAddress = null;
				remoteEndPoint = null;
				state.Host = host != null ? host : CbcCipher.DecodeString(3, 'Ü', 1103844207);
				if (ChunkWriter.ComputeKey<string>(state.Host, 'ͷ', 881) == 0)
				{
					return;
				}
				// One fixed host text selects IPAddress.Broadcast and turns on the Broadcast
				// option of a live socket when the option doesn't already read 1.
				if (MessageDecoder.ValuesEqual<string, string>(host, ErrorMessages.Ⴃ(null, 92632125, 0), 745, 647))
				{
					remoteAddress = IPAddress.Broadcast;
					if (socket == null)
					{
						return;
					}
					if ((int)KeyCryptoHelper.Ⴅ<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 741, 715) != 1)
					{
						DocumentNode.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1, '\u0364', 881);
					}
					return;
				}
				// Text that parses straight into an address returns here, without waiting and
				// without changing the Broadcast option.
				if (ႳႠႤ.Ⴓ<string>(state.Host, ref remoteAddress, 233, '\u009C'))
				{
					return;
				}
				ko = null;
				ByteBuffer3.Ⴅ<AsyncCallback, object, string>(state.Host, remoteHostResolvedCallback, (object)Offset, 933, 1007);
				while (remoteAddress == null && ko == null)
				{
					((NetcodeClient)this).Throttle(100);
				}
				if (remoteAddress == null)
				{
					throw (Exception)ko;
				}
				if (socket == null)
				{
					return;
				}
				// After a name has been resolved, broadcasting is switched off on a live socket.
				if ((int)KeyCryptoHelper.Ⴅ<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 303, 257) != 0)
				{
					DocumentNode.ApplySocketOption<Socket>(socket, SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0, 'ř', 332);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Completes a remote-name resolve, dropping results whose token no longer equals Offset.
		/// Unlike the local resolve there is no fallback: only an address of the chosen family is
		/// accepted, and none gives error 102 stored in ko. On success Host becomes the address
		/// text.
		/// </summary>
		internal void OnRemoteHostResolved(IAsyncResult result)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 1014, 956);
				if (!Offset.Equals(result.AsyncState))
				{
					return;
				}
				try
				{
					IPHostEntry entry = (IPHostEntry)ConnectionPair.EndResolveHost<IAsyncResult>(result, '\u008D', 'à');
					for (int i = 0; i < ModuleRecord.GetAddressList<IPHostEntry>(entry, 776, 818).Length; i++)
					{
						if ((int)NumericHelpers.ResolveFamily<IPAddress>(ModuleRecord.GetAddressList<IPHostEntry>(entry, 849, 875)[i], 'ƾ', 456) == (int)(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							remoteAddress = ModuleRecord.GetAddressList<IPHostEntry>(entry, 28, 38)[i];
							break;
						}
					}
					if (remoteAddress == null)
					{
						string family = useIPv6 ? AlgorithmInitializer.Ⴍ(1728598891, typeof(EncryptProcessor), null, 7) : AlgorithmInitializer.Ⴍ(1728598854, typeof(ႨႳ), null, 8);
						throw new AppException(102, (string)NodeListBase.JoinValues<string, string>(family, StringTable.DecodeString(4, null, 730695649), 350, 362));
					}
					state.Host = ValueConverter.ToText<object>(remoteAddress, 514, 'ɳ');
				}
				catch (Exception ex)
				{
					ko = new AppException(ex);
				}
				SystemHelpers.ReleaseObject(kr);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Stores the destination port in state.Timeout; it is rejected while active and connected
		/// (100). Clearing remoteEndPoint makes the next send use the new port.
		/// </summary>
		internal void SetRemotePort(int port)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 368, 314);
				if (state.IsSecure && useConnection)
				{
					throw new AppException(100, BlobReaderBase.Ⴈ(1284318316, 3, null));
				}
				remoteEndPoint = null;
				state.Timeout = port;
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, '˗', 713);
				}
			}
		}

		/// <summary>
		/// Sets the delivery gate: while IsClosed is false, OnReceive holds each completed datagram
		/// and polls every 100 ms, so false pauses delivery and true releases it.
		/// </summary>
		public virtual void SetExclusiveAddress(bool value)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 236, 166);
				state.IsClosed = value;
				SystemHelpers.ReleaseObject(kr);
			}
			finally
			{
				if (lockTaken)
				{
					ItemList.ExitLock<object>(lockObject, '˱', 751);
				}
			}
		}

		public virtual bool GetExclusiveAddress()
		{
			return state.IsClosed;
		}

		/// <summary>
		/// Uses a fresh wildcard endpoint on each try because the receive overwrites it with the
		/// sender. Enabled2 selects the receive variant whose completion also yields packet
		/// information.
		/// </summary>
		internal void BeginReceive()
		{
			bool started = false;
			int lastCode = 0;
			// Retries until a receive is posted or the socket is gone; each failed attempt is
			// reported through OnErrorRaised, and the same error code twice in a row (but 10054)
			// ends the retries.
			while (socket != null && !started)
			{
				try
				{
					if (!useIPv6)
					{
						anyEndPoint = new IPEndPoint(IPAddress.Any, 0);
					}
					else
					{
						anyEndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
					}
					if (!Enabled2)
					{
						DispatchStage.Ⴈ<object, Socket, AsyncCallback>(socket, state.Buffer, 0, state.Flags, SocketFlags.None, ref anyEndPoint, state.ConnectCallback, socket, 265, 'Č');
					}
					else
					{
						LocalizedResources.Ⴃ<Socket, object, AsyncCallback>(socket, state.Buffer, 0, state.Flags, SocketFlags.None, ref anyEndPoint, state.ConnectCallback, socket, 697, 657);
					}
					started = true;
				}
				catch (Exception ex)
				{
					AppException error = new AppException(ex);
					OnErrorRaised(error.GetErrorCode(), error.GetMessageText());
					// If the same code fails twice running, e.g. 10050 then 10050, the retries
					// stop with no receive posted. 10054 repeats are retried, and a first failure
					// with code 0 stops at once because lastCode starts at 0.
					if (error.GetErrorCode() == lastCode && lastCode != 10054)
					{
						break;
					}
					lastCode = error.GetErrorCode();
				}
			}
		}

		/// <summary>
		/// Completion for a posted receive. Results for a socket that has since been closed or
		/// replaced are dropped without posting a new receive.
		/// </summary>
		private void OnReceive(IAsyncResult result)
		{
			object lockObject = kr;
			bool lockTaken = false;
			try
			{
				MonitorHelper.EnterMonitor<object>(lockObject, ref lockTaken, 960, 906);
				if (result.AsyncState != (object)socket)
				{
					return;
				}
				try
				{
					int received = 0;
					if (!Enabled2)
					{
						received = EndReceiveFrom<IAsyncResult, Socket>(socket, result, ref anyEndPoint, 54, 'h');
					}
					else
					{
						SocketFlags receiveFlags = SocketFlags.None;
						IPPacketInformation packetInfo = default(IPPacketInformation);
						received = TeaEncryptTransform.EndReceiveFrom<IAsyncResult, Socket>(socket, result, ref receiveFlags, ref anyEndPoint, ref packetInfo, 'ʟ', 710);
						// With Enabled2, the datagram's destination address is kept in
						// state.Address for ReadString to report.
						state.Address = (IPAddress)nsoftware.ZenviRio.User.Ⴍ(ref packetInfo, 283, 'ŉ');
					}
					while (!state.IsClosed)
					{
						SystemHelpers.PauseFor(kr, 100);
						if (result.AsyncState != (object)socket)
						{
							return;
						}
					}
					// Exactly the received byte count is copied out, so the shared buffer can be
					// reused by the next receive.
					byte[] data = new byte[received];
					NetworkInterop.Ⴍ<Array, Array>(state.Buffer, 0, data, 0, received, '`', '\u000E');
					Tick(received);
					IPEndPoint sender = (IPEndPoint)anyEndPoint;
					string host = ValueConverter.ToText<object>(ႷႠ.Ⴍ<IPEndPoint>(sender, 402, 490), 49, '@');
					int port = CipherDecryptor.GetPort<IPEndPoint>(sender, 433, 441);
					OnDataReceived(data, host, port);
					// OnDataReceived may close or replace the socket; in that case no new receive
					// is posted on the old one.
					if (result.AsyncState != (object)socket)
					{
						return;
					}
				}
				catch (Exception ex)
				{
					if (ex is SocketException)
					{
						int code = ValueCodec.ErrorCodeOf<ExternalException>((SocketException)ex, 48, 47);
						// 10035 (would block) and 10038 (not a socket) are ignored. 10054 is
						// reported with its own text and other socket codes with a general one,
						// while non-socket errors are dropped. In every such case the next receive
						// is still posted.
						if (code != 10035 && code != 10038)
						{
							if (code == 10054)
							{
								RaiseError(code, ErrorMessages.Ⴃ(null, 92633691, 2));
							}
							else
							{
								RaiseError(code, ByteStringFactory.Ⴗ(null, 1, null, 755722053));
							}
						}
					}
				}
				BeginReceive();
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Forwards to OnErrorRaised; like OnDataReceived and OnDisconnected, it does nothing here
		/// until a derived class overrides it.
		/// </summary>
		public virtual void RaiseError(int code, string message)
		{
			OnErrorRaised(code, message);
		}

		public virtual void OnDataReceived(byte[] data, string host, int port)
		{
		}

		public virtual void OnDisconnected()
		{
		}

		public override void OnErrorRaised(int code, string message)
		{
		}

		/// <summary>
		/// Calls ControlPropertySetters.HookResourceResolve once, before the type is first used.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		static UdpSocket()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		/// <summary>
		/// Completes a ReceiveFrom on the socket and writes the sender into endPoint, returning the
		/// byte count.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		internal static int EndReceiveFrom<T0, T1>(T1 target, T0 asyncResult, ref EndPoint endPoint, short key, char check) where T0 : IAsyncResult where T1 : Socket
		{
			return target.EndReceiveFrom(asyncResult, ref endPoint);
		}

		/// <summary>
		/// Path.GetTempFileName creates an empty, uniquely named file on disk and returns its full
		/// path.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		internal static string GetTempFileName(short key, char check)
		{
			return System.IO.Path.GetTempFileName();
		}
	}
}
