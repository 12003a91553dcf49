/*
 * Wraps a non-blocking UDP socket. Settings wait in fields and in the shared UdpState until
 * SetClosing(true) calls OpenSocket, which creates or adopts the socket, binds it, applies the
 * stored options through ConfigureSocket and arms the first asynchronous receive. Each completed
 * receive goes through OnReceiveCompleted, which copies the datagram, passes it to OnReceive and
 * re-arms through BeginReceive. SendData sends to the endpoint built by GetName, and a would-block
 * error is handed to WaitForWritable on the thread pool. Local names (SetRemoteHost) and remote
 * names (Connect) are parsed as literals or resolved by DNS, and a shared lookupId counter lets
 * only the newest lookup take effect; most members lock Source, and callbacks compare their state
 * with the current socket so that a replaced or closed socket's callbacks return early.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Codec
{
    /// <summary>
    /// Setters guarded by active throw while the socket is open, so local host, local port, buffer
    /// length and state.Connected must be set before SetClosing(true); buffer sizes, TTL and type
    /// of service may still be changed while open.
    /// </summary>
    internal class UdpChannel : ProtocolClient
    {
        /// <summary>
        /// Destination host text given to Connect; after a DNS lookup it is replaced by the chosen
        /// address in text form.
        /// </summary>
        private string remoteHost;
        /// <summary>
        /// True between a successful SetClosing(true) and SetClosing(false); many setters refuse
        /// changes while it is set, and several getters read live socket values only while it is
        /// set.
        /// </summary>
        private bool active;
        /// <summary>
        /// Requested socket receive buffer in bytes; only values above 2048 are pushed to the
        /// socket, and a failed push in ConfigureSocket replaces it with the size the socket
        /// reports.
        /// </summary>
        private int receiveBufferSize;
        protected bool IsIPv6;
        /// <summary>
        /// Cached TTL, kept within 0..255 by SetTtl.
        /// </summary>
        protected int Ttl;
        private bool reuseAddress;
        protected int TypeOfService;
        /// <summary>
        /// Set only through ReadString, where six names map to 0 through 5 and any other text is
        /// parsed as a number.
        /// </summary>
        protected short PacketType;
        protected int Options;
        /// <summary>
        /// Released by OnDispose when nonzero.
        /// </summary>
        protected IntPtr Handle;
        protected int Extra;
        /// <summary>
        /// Built once in the constructor, so every DNS lookup, receive and thread-pool wait reuses
        /// the same delegate instance.
        /// </summary>
        private AsyncCallback remoteLookupCallback;
        private AsyncCallback receiveCallback;
        private WaitCallback writableCallback;
        /// <summary>
        /// Counter incremented by both SetRemoteHost and Connect and passed as the DNS call's
        /// state; a lookup callback whose state no longer equals it returns without touching any
        /// field.
        /// </summary>
        private int lookupId;
        /// <summary>
        /// Null whenever closed; receive and writable callbacks compare their state object with it
        /// to tell whether they still belong to the current socket.
        /// </summary>
        protected Socket UdpSocket;
        protected IPAddress LocalAddress;
        protected EndPoint LocalEndPoint;
        protected IPAddress RemoteAddress;
        protected EndPoint RemoteEndPoint;
        /// <summary>
        /// Filled by each receive with the datagram's source; reset to a wildcard endpoint before
        /// every receive is armed.
        /// </summary>
        protected EndPoint SenderEndPoint;
        /// <summary>
        /// Destination address of the last datagram, set only when ReceivePacketInfo is on;
        /// ReadString exposes it read-only.
        /// </summary>
        private IPAddress packetAddress;
        /// <summary>
        /// Unknown (-1) by default, so Start falls back to IsIPv6; any non-negative value set
        /// through ReadString overrides it.
        /// </summary>
        private AddressFamily addressFamily;
        private IntPtr nativeBuffer;
        private int reserved;
        /// <summary>
        /// Holds the settings and flags that the open, receive and send paths share, such as the
        /// buffer, ports, ReadyToSend and AcceptData.
        /// </summary>
        private UdpState state;

        /// <summary>
        /// Only stores defaults; no socket exists until SetClosing(true).
        /// </summary>
        internal UdpChannel(object e) : base(e)
        {
            this.state = new UdpState();
            this.state.BufferLength = 4096;
            this.state.Buffer = new byte[4096];
            this.remoteHost = Resources.GetString(1631142467, null, 7);
            this.state.RemotePort = 0;
            this.state.LocalHost = Resources.GetString(1631142465, null, 5);
            this.state.LocalPort = 0;
            this.active = false;
            // Both buffer sizes start at 65536 when Defaults.GetMajorVersion() is below 6 and at 0
            // otherwise; since only sizes above 2048 are applied, 0 leaves the socket's own
            // default.
            this.receiveBufferSize = Defaults.GetMajorVersion() < 6 ? 65536 : 0;
            this.state.SendBufferSize = Defaults.GetMajorVersion() < 6 ? 65536 : 0;
            this.state.AcceptData = true;
            this.state.Connected = false;
            this.state.DontRoute = false;
            this.IsIPv6 = false;
            this.state.ReadyToSend = false;
            this.Ttl = 0;
            this.reuseAddress = false;
            this.TypeOfService = 0;
            this.PacketType = 0;
            this.Options = 0;
            this.Handle = IntPtr.Zero;
            this.Extra = 0;
            this.state.HostLookupCallback = null;
            this.remoteLookupCallback = null;
            this.receiveCallback = null;
            this.writableCallback = null;
            this.lookupId = 0;
            this.UdpSocket = null;
            this.LocalAddress = null;
            this.LocalEndPoint = null;
            this.RemoteAddress = null;
            this.RemoteEndPoint = null;
            this.SenderEndPoint = null;
            this.packetAddress = null;
            this.addressFamily = AddressFamily.Unknown;
            this.state.ReceivePacketInfo = false;
            this.nativeBuffer = IntPtr.Zero;
            this.reserved = 0;
            this.state.HostLookupCallback = new AsyncCallback(this.OnHostLookup);
            this.remoteLookupCallback = new AsyncCallback(this.OnRemoteResolved);
            this.receiveCallback = new AsyncCallback(this.OnReceiveCompleted);
            // WaitForWritable receives the socket it was queued for as its argument, which
            // SendData supplies.
            this.writableCallback = new WaitCallback(this.WaitForWritable);
        }

        /// <summary>
        /// Runs the base disposal first, then frees Handle only when it was set;
        /// NativeHandles.Release receives the field by reference.
        /// </summary>
        public override void OnDispose(bool e)
        {
            base.OnDispose(e);
            if (this.Handle != IntPtr.Zero)
            {
                NativeHandles.Release(ref this.Handle);
            }
        }

        /// <summary>
        /// Each branch matches one configuration key: when e.IsEnabled() is true it returns the
        /// current value, usually a Resources prefix joined with the value, and otherwise it
        /// applies a value taken from e through the matching setter and returns a Resources text.
        /// Keys not matched here go to base.ReadString. Setters that refuse changes while active
        /// throw straight out of this method.
        /// </summary>
        protected internal override string ReadString(SettingsValidator e)
        {
            if (e.MatchesKey(global::Codec.Config.GetText(1542654962, null, 1, typeof(EntryRecord))))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142466, null, 6), this.GetBufferLength());
                }
                this.SetBufferLength(e.ParseCount());
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(ExceptionFormatter.GetText(1743227137, 0, 7, 1)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142470, null, 2), this.GetReceiveBufferSize());
                }
                this.SetReceiveBufferSize(e.ParseCount());
                return Resources.GetString(1631142468, null, 0);
            }
            if (e.MatchesKey(global::Codec.Config.GetText(1542654912, null, 3, typeof(TokenTable))))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142476, null, 8), this.GetSendBufferSize());
                }
                this.SetSendBufferSize(e.ParseCount());
                return Resources.GetString(1631142468, null, 0);
            }
            if (e.MatchesKey(nsoftware.core.GenCertDlg.GetText(988552737, 14, 0)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142471, null, 3), this.GetConnected());
                }
                ((ProtocolClient)this).SetConnected(e.Validate());
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(global::Codec.Config.GetText(1542654934, null, 5, typeof(EncodingStage))))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142471, null, 3), this.GetTtl());
                }
                this.SetTtl(e.ParseCount());
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(ExceptionFormatter.GetText(1743227190, 13, 1, 15)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142476, null, 8), this.GetTypeOfService());
                }
                this.SetTypeOfService(e.ParseCount());
                return Resources.GetString(1631142465, null, 5);
            }
            if (e.MatchesKey(global::Codec.Config.GetText(1542654889, null, 7, typeof(AddressHelper))))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142464, null, 4), this.IsConnected());
                }
                // This key toggles reuseAddress, which only affects sockets that OpenSocket
                // creates afterwards.
                this.SetConnected2(e.Validate());
                return Resources.GetString(1631142466, null, 6);
            }
            if (e.MatchesKey(ExceptionFormatter.GetText(1743227194, 2, 6, 5)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142467, null, 7), this.GetSocket());
                }
                // Hands in an existing socket object; OpenSocket then adopts it instead of
                // creating and binding one.
                this.SetSocket(e.GetValue());
                return Resources.GetString(1631142471, null, 3);
            }
            if (e.MatchesKey(ExceptionFormatter.GetText(1743227177, 4, 4, 8)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142470, null, 2), this.IsIPv6);
                }
                // IsIPv6 is stored without a check; it decides the option level, wildcard
                // addresses and preferred DNS family the next time each is used.
                this.IsIPv6 = e.Validate();
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(nsoftware.core.GenCertDlg.GetText(988552364, 15, 2)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142464, null, 4), this.PacketType);
                }
                // Six fixed names map to PacketType 0 through 5, compared without regard to case;
                // any other value is parsed as a number and cast to short.
                if (CodecHelper.EqualsIgnoreCase(e.GetValue(), Labels2.GetText(null, 806254756, 0, null)))
                {
                    this.PacketType = 0;
                }
                else if (CodecHelper.EqualsIgnoreCase(e.GetValue(), Labels2.GetText(null, 806254800, 3, null)))
                {
                    this.PacketType = 1;
                }
                else if (CodecHelper.EqualsIgnoreCase(e.GetValue(), Labels2.GetText(null, 806254795, 5, null)))
                {
                    this.PacketType = 2;
                }
                else if (CodecHelper.EqualsIgnoreCase(e.GetValue(), Labels2.GetText(null, 806254836, 4, null)))
                {
                    this.PacketType = 3;
                }
                else if (CodecHelper.EqualsIgnoreCase(e.GetValue(), Labels2.GetText(null, 806254824, 7, null)))
                {
                    this.PacketType = 4;
                }
                else if (CodecHelper.EqualsIgnoreCase(e.GetValue(), Labels2.GetText(null, 806254816, 7, null)))
                {
                    this.PacketType = 5;
                }
                else
                {
                    this.PacketType = (short)e.ParseCount();
                }
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(ByteArrayStream.GetText(1654760268, null, 4)))
            {
                if (e.IsEnabled())
                {
                    // Reports the flag as one of two fixed texts instead of joining it with a
                    // prefix.
                    return this.state.ReceivePacketInfo
                        ? ExceptionFormatter.GetText(1743227359, 2, 4, 7)
                        : ExceptionFormatter.GetText(1743227355, 13, 8, 6);
                }
                this.state.ReceivePacketInfo = e.Validate();
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(FormatTable.GetText(typeof(SlotTable), 732810409, 3, 'Ö')))
            {
                if (e.IsEnabled())
                {
                    // Until a datagram has arrived with ReceivePacketInfo on, packetAddress is
                    // null and a fixed text is returned.
                    return this.packetAddress != null
                        ? this.packetAddress.ToString()
                        : Resources.GetString(1631142471, null, 3);
                }
                // Setting this key changes nothing; packetAddress only changes when a datagram is
                // received.
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(nsoftware.ZenviRio.UIBinder.GetText(1397092873, typeof(LinkTable), 7)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142466, null, 6), this.Options);
                }
                this.Options = e.ParseCount();
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(ExceptionFormatter.GetText(1743227335, 9, 3, 9)))
            {
                if (e.IsEnabled())
                {
                    // Reading this key gives the local address text, while writing it goes to
                    // SetRemoteHost, which sets the local host and LocalAddress.
                    return this.GetLocalAddressText();
                }
                this.SetRemoteHost(e.GetValue());
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(ExceptionFormatter.GetText(1743227338, 14, 2, 11)))
            {
                if (e.IsEnabled())
                {
                    return string.Concat(Resources.GetString(1631142469, null, 1), this.GetLocalPort());
                }
                this.SetLocalPort(e.ParseCount());
                return Resources.GetString(1631142469, null, 1);
            }
            if (e.MatchesKey(global::Codec.Config.GetText(1542654904, null, 5, typeof(ItemBase))))
            {
                if (e.IsEnabled())
                {
                    // The family is reported and taken as its integer value; for example 23 makes
                    // Start return InterNetworkV6 for the next socket created.
                    return string.Concat((object)Resources.GetString(1631142471, null, 3), (object)(int)this.addressFamily);
                }
                this.addressFamily = (AddressFamily)e.ParseCount();
                return Resources.GetString(1631142469, null, 1);
            }
            return base.ReadString(e);
        }

        /// <summary>
        /// If the channel is active, the current socket is shut down and closed before the new
        /// object, cast to Socket, takes its place; a non-Socket object makes the cast throw.
        /// </summary>
        internal void SetSocket(object e)
        {
            lock (Source)
            {
                if (this.active)
                {
                    this.ShutdownSocket();
                }
                this.UdpSocket = (Socket)e;
            }
        }

        internal object GetSocket() => this.UdpSocket;

        /// <summary>
        /// While active, refreshes Ttl from the socket at the IP or IPv6 level chosen by IsIPv6; a
        /// failed read is ignored and the cached value is returned.
        /// </summary>
        internal virtual int GetTtl()
        {
            if (this.active)
            {
                try
                {
                    this.Ttl = (int)this.UdpSocket.GetSocketOption(!this.IsIPv6 ? SocketOptionLevel.IP : SocketOptionLevel.IPv6, SocketOptionName.IpTimeToLive);
                }
                catch
                {
                }
            }
            return this.Ttl;
        }

        internal virtual void SetTtl(int e)
        {
            // Out-of-range input is stored as 255: for example -1 or 300 both give Ttl 255, while
            // 64 stays 64.
            this.Ttl = e >= 0 && e <= 255 ? e : 255;
            // The socket is touched only while active and for a nonzero input; a failure raises
            // ProtocolException 700 with the socket error text appended.
            if (!this.active || e == 0)
            {
                return;
            }
            try
            {
                this.UdpSocket.SetSocketOption(!this.IsIPv6 ? SocketOptionLevel.IP : SocketOptionLevel.IPv6, SocketOptionName.IpTimeToLive, e);
            }
            catch (Exception ex)
            {
                string local = ExceptionFormatter.GetText(1743227391, e, 3, 2) + ProtocolException.FormatMessage(ex);
                throw new ProtocolException(700, local);
            }
        }

        /// <summary>
        /// Same live-read rule as GetTtl: while active the socket's value replaces the cache, and
        /// read errors are ignored.
        /// </summary>
        internal int GetTypeOfService()
        {
            if (this.active)
            {
                try
                {
                    this.TypeOfService = (int)this.UdpSocket.GetSocketOption(!this.IsIPv6 ? SocketOptionLevel.IP : SocketOptionLevel.IPv6, SocketOptionName.TypeOfService);
                }
                catch
                {
                }
            }
            return this.TypeOfService;
        }

        /// <summary>
        /// Stores the value first, so it is kept even if applying it fails; while active it is
        /// pushed to the socket and errors become ProtocolException 700.
        /// </summary>
        internal void SetTypeOfService(int e)
        {
            this.TypeOfService = e;
            if (!this.active)
            {
                return;
            }
            try
            {
                this.UdpSocket.SetSocketOption(!this.IsIPv6 ? SocketOptionLevel.IP : SocketOptionLevel.IPv6, SocketOptionName.TypeOfService, e);
            }
            catch (Exception ex)
            {
                string local = global::Codec.Config.GetText(1542654857, null, 4, typeof(CallbackRegistry.ResetCallback)) + ProtocolException.FormatMessage(ex);
                throw new ProtocolException(700, local);
            }
        }

        /// <summary>
        /// Resets the base state and closes any socket inside one lock on Source, so callbacks that
        /// take the same lock cannot run between the two steps.
        /// </summary>
        internal override void Initialize()
        {
            lock (Source)
            {
                base.Initialize();
                this.ShutdownSocket();
            }
        }

        /// <summary>
        /// True opens the channel and false closes it. Opening while already active throws 104;
        /// closing while inactive leaves the socket alone. active is assigned only after OpenSocket
        /// returns, so a failed open leaves it false, and OpenSocket can still call setters that
        /// refuse changes while active.
        /// </summary>
        internal void SetClosing(bool e)
        {
            lock (Source)
            {
                if (e)
                {
                    if (this.ThrowPending())
                    {
                        throw new ProtocolException(104, ExceptionFormatter.GetText(1743227280, 0, 0, 14));
                    }
                    this.OpenSocket();
                }
                else if (this.ThrowPending())
                {
                    this.ShutdownSocket();
                }
                this.active = e;
            }
        }

        /// <summary>
        /// Reports active, read under the lock on Source.
        /// </summary>
        internal virtual bool ThrowPending()
        {
            lock (Source)
            {
                return this.active;
            }
        }

        /// <summary>
        /// Called by OpenSocket after binding. Each option is tried on its own; when setting one
        /// fails, the field is reloaded from the socket so later getters report what the socket
        /// uses, and a failed reload is ignored. Only the broadcast step is unguarded, so its
        /// failure reaches OpenSocket, which then shuts the socket down.
        /// </summary>
        protected virtual void ConfigureSocket()
        {
            try
            {
                // Sizes of 2048 or less, including the default 0, are left to the socket.
                if (this.receiveBufferSize > 2048)
                {
                    this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, this.receiveBufferSize);
                }
            }
            catch
            {
                try
                {
                    this.receiveBufferSize = (int)this.UdpSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer);
                }
                catch
                {
                }
            }
            try
            {
                if (this.state.SendBufferSize > 2048)
                {
                    this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, this.state.SendBufferSize);
                }
            }
            catch
            {
                try
                {
                    this.state.SendBufferSize = (int)this.UdpSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer);
                }
                catch
                {
                }
            }
            try
            {
                // DontRoute is only switched on here; false leaves the socket's own setting.
                if (this.state.DontRoute)
                {
                    this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, this.state.DontRoute);
                }
            }
            catch
            {
                try
                {
                    this.state.DontRoute = (bool)this.UdpSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute);
                }
                catch
                {
                }
            }
            try
            {
                // Type of service is always applied, even when 0.
                this.UdpSocket.SetSocketOption(!this.IsIPv6 ? SocketOptionLevel.IP : SocketOptionLevel.IPv6, SocketOptionName.TypeOfService, this.TypeOfService);
            }
            catch
            {
                try
                {
                    this.TypeOfService = (int)this.UdpSocket.GetSocketOption(!this.IsIPv6 ? SocketOptionLevel.IP : SocketOptionLevel.IPv6, SocketOptionName.TypeOfService);
                }
                catch
                {
                }
            }
            try
            {
                // A TTL of 0 is not applied, so the system default stays. Any error instead
                // reloads the field from the socket.
                if (this.Ttl != 0)
                {
                    this.UdpSocket.SetSocketOption(!this.IsIPv6 ? SocketOptionLevel.IP : SocketOptionLevel.IPv6, SocketOptionName.IpTimeToLive, this.Ttl);
                }
            }
            catch
            {
                this.Ttl = this.GetTtl();
            }
            // Broadcast is made to match IsBroadcast, that is whether RemoteAddress is
            // IPAddress.Broadcast; the option is written only when it differs.
            bool broadcast = (int)this.UdpSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast) != 0;
            if (broadcast != this.IsBroadcast())
            {
                this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, this.IsBroadcast() ? 1 : 0);
            }
        }

        /// <summary>
        /// Returns false here, so OpenSocket binds to the wildcard address unless an override
        /// returns true and SelectAddress picks a local address.
        /// </summary>
        protected virtual bool GetCount2() => false;

        /// <summary>
        /// With a positive remote value, returns the local address whose Address equals it;
        /// otherwise it walks the list from ValueFormatter.GetLocalAddresses and returns the first
        /// whose text passes the ItemReader, TextMatcher and ComparisonHelper checks. Every other
        /// outcome, including a remote address matching no local one, ends in ProtocolException
        /// 118.
        /// </summary>
        protected IPAddress SelectAddress()
        {
            // Address is the IPv4 value as a long; no RemoteAddress gives 0, which selects the
            // second search.
            long remote = this.RemoteAddress != null ? this.RemoteAddress.Address : 0L;
            ArrayList addresses = (ArrayList)ValueFormatter.GetLocalAddresses(this.IsIPv6);
            if (remote > 0L)
            {
                for (int index = 0; index < addresses.Count; index++)
                {
                    IPAddress address = (IPAddress)addresses[index];
                    if (remote == address.Address)
                    {
                        return address;
                    }
                }
            }
            else
            {
                for (int index = 0; index < addresses.Count; index++)
                {
                    IPAddress address = (IPAddress)addresses[index];
                    string text = address.ToString();
                    if (!ItemReader.Compare(text, ExceptionFormatter.GetText(1743226007, 13, 7, 10), 550, 530))
                    {
                        continue;
                    }
                    // An address is skipped when TextMatcher.Check matches its text or the
                    // ComparisonHelper.IndexOf search finds a match in it.
                    bool usable = !TextMatcher.Check(text, ExceptionFormatter.GetText(1743227312, 10, 3, 3), '̓', '\u0378')
                        && ComparisonHelper.IndexOf(text, ByteArrayStream.GetText(1654760314, null, 8), '͂', '̉') <= -1;
                    if (!usable)
                    {
                        continue;
                    }
                    if (!ItemReader.Compare(text, nsoftware.ZenviRio.UIBinder.GetText(1397092882, typeof(ActualType), 3), 1017, 973))
                    {
                        return address;
                    }
                }
            }
            throw new ProtocolException(118, FormatTable.GetText(typeof(HostTable), 732810430, 3, 'q'));
        }

        /// <summary>
        /// Returns true in this class.
        /// </summary>
        protected virtual bool DetectShiftJis() => true;

        /// <summary>
        /// True only when RemoteAddress equals IPAddress.Broadcast; a null RemoteAddress gives
        /// false.
        /// </summary>
        protected bool IsBroadcast() => IPAddress.Broadcast.Equals(this.RemoteAddress);

        /// <summary>
        /// Builds RemoteEndPoint once from RemoteAddress and state.RemotePort and keeps it until
        /// Connect or SetRemotePort clears it. Throws 102 without an address and 116 when the port
        /// is 0; a resolved address with port 5000 yields an IPEndPoint on port 5000.
        /// </summary>
        protected virtual void GetName()
        {
            if (this.RemoteEndPoint != null)
            {
                return;
            }
            if (this.RemoteAddress == null)
            {
                throw new ProtocolException(102, Labels2.GetText(null, 806254608, 1, null));
            }
            if (this.state.RemotePort == 0)
            {
                throw new ProtocolException(116, ErrorFactory.GetText(7, 1004557841, typeof(PortTable)));
            }
            this.RemoteEndPoint = new IPEndPoint(this.RemoteAddress, this.state.RemotePort);
        }

        /// <summary>
        /// One fixed text for IPv6 and another for IPv4; OpenSocket passes it to SetRemoteHost when
        /// no local host is set, and GetLocalAddressText returns it while inactive.
        /// </summary>
        protected virtual string GetAddressText() => IsIPv6 ? Resources.GetString(1631142471, null, 3) : TextTable.GetText('\u0085', '¨');

        /// <summary>
        /// AddressFamily.Unknown is -1 and fails the test, so by default IsIPv6 chooses between
        /// InterNetworkV6 and InterNetwork; a value such as 2 (InterNetwork) set through ReadString
        /// is returned as is.
        /// </summary>
        protected virtual AddressFamily Start()
        {
            if ((int)this.addressFamily >= 0)
            {
                return this.addressFamily;
            }
            return this.IsIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Datagram socket type and, below, UDP protocol, passed with Start() to the Socket
        /// constructor in OpenSocket.
        /// </summary>
        protected virtual SocketType GetSocketType() => SocketType.Dgram;

        protected virtual ProtocolType GetProtocolType() => ProtocolType.Udp;

        /// <summary>
        /// An adopted socket keeps its own binding and only its endpoints are copied; otherwise a
        /// new socket is created, optionally marked reusable, and bound to LocalAddress and
        /// state.LocalPort, where port 0 lets the system choose. Any failure closes the socket
        /// through ShutdownSocket and is rethrown wrapped in ProtocolException.
        /// </summary>
        protected virtual void OpenSocket()
        {
            try
            {
                if (this.UdpSocket != null)
                {
                    this.LocalEndPoint = this.UdpSocket.LocalEndPoint;
                    this.RemoteEndPoint = this.UdpSocket.RemoteEndPoint;
                }
                else
                {
                    this.UdpSocket = new Socket(this.Start(), this.GetSocketType(), this.GetProtocolType());
                    if (this.reuseAddress)
                    {
                        // ReuseAddress only affects a bind that comes after it, so it is applied
                        // before Bind rather than in ConfigureSocket.
                        this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                    }
                    if (this.LocalAddress == null && this.state.LocalHost.Length == 0)
                    {
                        // Runs while active is still false, so SetRemoteHost does not refuse; it
                        // fills the local host from GetAddressText.
                        this.SetRemoteHost(this.GetAddressText());
                    }
                    if (this.LocalAddress == null)
                    {
                        if (this.GetCount2())
                        {
                            this.LocalAddress = this.SelectAddress();
                        }
                        else
                        {
                            this.LocalAddress = this.IsIPv6 ? IPAddress.IPv6Any : IPAddress.Any;
                        }
                    }
                    this.LocalEndPoint = new IPEndPoint(this.LocalAddress, this.state.LocalPort);
                    this.UdpSocket.Bind(this.LocalEndPoint);
                }
                // The socket is non-blocking from here on, which is why SendData can see error
                // 10035 (WSAEWOULDBLOCK).
                this.UdpSocket.Blocking = false;
                this.SenderEndPoint = null;
                this.ConfigureSocket();
                if (this.state.Connected)
                {
                    this.GetName();
                    // With state.Connected set, the socket gets a fixed remote endpoint before
                    // receives start; GetName throws if the address or port is missing.
                    this.UdpSocket.Connect(this.RemoteEndPoint);
                }
                // The receive buffer is reallocated on each open, so a BufferLength set while
                // inactive takes effect here.
                this.state.Buffer = new byte[this.state.BufferLength];
                this.BeginReceive();
                // Sending is allowed only after the first receive has been armed.
                this.state.ReadyToSend = true;
            }
            catch (Exception ex)
            {
                this.ShutdownSocket();
                throw new ProtocolException(ex);
            }
        }

        /// <summary>
        /// Shutdown and Close errors are ignored so closing always completes. Clearing UdpSocket
        /// makes pending receive and writable callbacks return early and ends the BeginReceive
        /// loop; ReadyToSend false makes SendData refuse until the next open.
        /// </summary>
        protected virtual void ShutdownSocket()
        {
            if (this.UdpSocket != null)
            {
                try
                {
                    this.UdpSocket.Shutdown(SocketShutdown.Both);
                }
                catch
                {
                }
                try
                {
                    this.UdpSocket.Close();
                }
                catch
                {
                }
            }
            this.UdpSocket = null;
            this.state.ReadyToSend = false;
        }

        /// <summary>
        /// Writes state.Connected and throws 117 while active; OpenSocket reads that flag to decide
        /// whether to call Socket.Connect.
        /// </summary>
        internal void SetDontRoute(bool e)
        {
            lock (Source)
            {
                if (this.active)
                {
                    throw new ProtocolException(117, ByteArrayStream.GetText(1654760301, null, 6));
                }
                this.state.Connected = e;
            }
        }

        internal bool GetDontRoute() => this.state.Connected;

        /// <summary>
        /// Allowed only while inactive (otherwise error 112); the value sizes the buffer OpenSocket
        /// allocates and the count given to each receive, so 8192 makes every receive read into an
        /// 8192-byte buffer.
        /// </summary>
        internal void SetBufferLength(int bytes)
        {
            lock (Source)
            {
                if (this.active)
                {
                    throw new ProtocolException(112, ErrorFactory.GetText(2, 1004558060, typeof(StatusTable)));
                }
                this.state.BufferLength = bytes;
            }
        }

        internal int GetBufferLength() => this.state.BufferLength;

        /// <summary>
        /// Null data or a zero count returns before any check. ReadyToSend is cleared during
        /// SendTo, so a concurrent caller gets error 135, and it is restored after success or any
        /// error other than 10035.
        /// </summary>
        internal virtual void SendData(byte[] data, int offset, int count)
        {
            if (data == null || count == 0)
            {
                return;
            }
            lock (Source)
            {
                if (!this.state.ReadyToSend)
                {
                    throw new ProtocolException(135, FormatTable.GetText(typeof(SecondaryDecoder), 732810338, 1, 'ß'));
                }
                if (!this.active)
                {
                    throw new ProtocolException(109, Labels2.GetText(null, 806254642, 6, null));
                }
                try
                {
                    this.state.ReadyToSend = false;
                    this.GetName();
                    this.UdpSocket.SendTo(data, offset, count, SocketFlags.None, this.RemoteEndPoint);
                    // Tick gets the byte count only after SendTo returns.
                    this.Tick(count);
                    this.state.ReadyToSend = true;
                }
                catch (Exception ex)
                {
                    SocketException socketError = ex as SocketException;
                    // 10035 (WSAEWOULDBLOCK) leaves ReadyToSend false and queues WaitForWritable
                    // with the current socket, then reports error 135; sending resumes once
                    // WaitForWritable sets ReadyToSend.
                    if (socketError != null && socketError.ErrorCode == 10035)
                    {
                        ThreadPool.QueueUserWorkItem(this.writableCallback, this.UdpSocket);
                        throw new ProtocolException(135, FormatTable.GetText(typeof(SendTable), 732810336, 3, '\u001A'));
                    }
                    this.state.ReadyToSend = true;
                    throw new ProtocolException(ex);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and returns at once if the socket it was queued for is no
        /// longer current. Each Poll waits up to 10000 microseconds (10 ms), and base.Pump(1) runs
        /// between passes. When the loop ends, and only if the socket is still current, it marks
        /// sending ready, calls OnOpened as a notice while swallowing its errors, and calls
        /// SystemHelpers.ReleaseObject on Source.
        /// </summary>
        private void WaitForWritable(object socket)
        {
            if (this.UdpSocket == null || socket != (object)this.UdpSocket)
            {
                return;
            }
            // Poll exceptions are ignored, so this loop only ends once the socket reports writable,
            // ReadyToSend is set elsewhere, or the socket is no longer the current one.
            while (!this.state.ReadyToSend && socket == (object)this.UdpSocket)
            {
                try
                {
                    this.state.ReadyToSend = this.UdpSocket.Poll(10000, SelectMode.SelectWrite);
                    base.Pump(1);
                }
                catch (Exception)
                {
                }
            }
            lock (Source)
            {
                if (socket != (object)this.UdpSocket)
                {
                    return;
                }
                this.state.ReadyToSend = true;
                try
                {
                    this.OnOpened();
                }
                catch
                {
                }
                SystemHelpers.ReleaseObject(Source);
            }
        }

        /// <summary>
        /// Sends a whole array; null or empty arrays are skipped before SendData sees them.
        /// </summary>
        internal virtual void SendBytes(byte[] data)
        {
            if (data != null && data.Length != 0)
            {
                this.SendData(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns reuseAddress, which SetConnected2 sets; it applies only when OpenSocket creates
        /// a new socket.
        /// </summary>
        public bool IsConnected() => this.reuseAddress;

        public void SetConnected2(bool e)
        {
            this.reuseAddress = e;
        }

        /// <summary>
        /// While active, sizes above 2048 are applied at once, and a failure raises 700 without
        /// storing the value; while inactive the value is only stored for ConfigureSocket. For
        /// example 1024 is stored but never sent to the socket.
        /// </summary>
        internal void SetReceiveBufferSize(int bytes)
        {
            lock (Source)
            {
                if (this.active)
                {
                    try
                    {
                        if (bytes > 2048)
                        {
                            this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, bytes);
                        }
                    }
                    catch (Exception ex)
                    {
                        string local = Labels2.GetText(null, 806254660, 7, null) + ProtocolException.FormatMessage(ex);
                        throw new ProtocolException(700, local);
                    }
                }
                this.receiveBufferSize = bytes;
            }
        }

        internal int GetReceiveBufferSize() => this.receiveBufferSize;

        /// <summary>
        /// Same rules as SetReceiveBufferSize, for the send buffer, with the value kept in
        /// state.SendBufferSize.
        /// </summary>
        internal void SetSendBufferSize(int bytes)
        {
            lock (Source)
            {
                if (this.active)
                {
                    try
                    {
                        if (bytes > 2048)
                        {
                            this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, bytes);
                        }
                    }
                    catch (Exception ex)
                    {
                        string local = ByteArrayStream.GetText(1654760376, null, 5) + ProtocolException.FormatMessage(ex);
                        throw new ProtocolException(700, local);
                    }
                }
                this.state.SendBufferSize = bytes;
            }
        }

        internal int GetSendBufferSize() => this.state.SendBufferSize;

        /// <summary>
        /// Sets the local host text and the LocalAddress that OpenSocket binds to, and throws 107
        /// while active. Incrementing lookupId first makes any lookup still in flight be ignored. A
        /// null name becomes a fixed Resources text, and an empty result stops here with
        /// LocalAddress null. A literal handled by PageSession.TryResolveAddress fills LocalAddress
        /// directly; otherwise Stop is called, Failure is cleared and a DNS lookup starts with the
        /// new lookupId, to be finished by OnHostLookup.
        /// </summary>
        internal void SetRemoteHost(string name)
        {
            lock (Source)
            {
                if (this.active)
                {
                    throw new ProtocolException(107, Resources.GetString(1631144163, null, 2));
                }
                this.lookupId = this.lookupId + 1;
                this.LocalAddress = null;
                this.LocalEndPoint = null;
                this.state.LocalHost = name ?? Resources.GetString(1631142471, name, 3);
                if (this.state.LocalHost.Length == 0)
                {
                    return;
                }
                if (!PageSession.TryResolveAddress(name, ref this.LocalAddress, 'Ǯ', 'ƫ'))
                {
                    this.Stop();
                    this.Failure = null;
                    Dns.BeginGetHostEntry(this.state.LocalHost, this.state.HostLookupCallback, this.lookupId);
                }
                // This loop ends when LocalAddress is set. On a DNS failure OnHostLookup
                // leaves it null and records Failure, which also ends the loop.
                while (this.LocalAddress == null && this.Failure == null)
                {
                    this.Pump(100);
                }
            }
        }

        /// <summary>
        /// A result tagged with an older lookupId is dropped. Otherwise the first address is taken
        /// and then replaced by the first one of the wanted family, so with IsIPv6 false a list
        /// holding an IPv6 then an IPv4 address yields the IPv4 one, while a list with no IPv4
        /// keeps the IPv6 one. LocalHost is rewritten to that address's text; any lookup error,
        /// including an empty list, is stored in Failure.
        /// </summary>
        internal void OnHostLookup(IAsyncResult ar)
        {
            lock (Source)
            {
                if (!this.lookupId.Equals(ar.AsyncState))
                {
                    return;
                }
                try
                {
                    IPHostEntry entry = Dns.EndGetHostEntry(ar);
                    this.LocalAddress = entry.AddressList[0];
                    AddressFamily family = this.IsIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
                    for (int index = 0; index < entry.AddressList.Length; index++)
                    {
                        if (entry.AddressList[index].AddressFamily == family)
                        {
                            this.LocalAddress = entry.AddressList[index];
                            break;
                        }
                    }
                    this.state.LocalHost = this.LocalAddress.ToString();
                }
                catch (Exception ex)
                {
                    this.Failure = new ProtocolException(ex);
                }
                SystemHelpers.ReleaseObject(Source);
            }
        }

        /// <summary>
        /// While inactive returns GetAddressText rather than the configured local host; while
        /// active reads the bound address from the socket.
        /// </summary>
        internal string GetLocalAddressText()
        {
            lock (Source)
            {
                if (!this.active)
                {
                    return this.GetAddressText();
                }
                return ((IPEndPoint)this.UdpSocket.LocalEndPoint).Address.ToString();
            }
        }

        /// <summary>
        /// Throws 106 while active; clearing LocalEndPoint makes OpenSocket build a new one with
        /// this port, and 0 lets the system pick one.
        /// </summary>
        internal void SetLocalPort(int port)
        {
            lock (Source)
            {
                if (this.active)
                {
                    throw new ProtocolException(106, global::Codec.Config.GetText(1542654829, null, 7, typeof(Sha256Provider)));
                }
                this.LocalEndPoint = null;
                this.state.LocalPort = port;
            }
        }

        /// <summary>
        /// While active the bound port is read from the socket, so a system-chosen port can be seen
        /// once the channel is open.
        /// </summary>
        internal int GetLocalPort()
        {
            lock (Source)
            {
                if (!this.active)
                {
                    return this.state.LocalPort;
                }
                return ((IPEndPoint)this.UdpSocket.LocalEndPoint).Port;
            }
        }

        /// <summary>
        /// Sets the destination used by GetName. It throws 101 only when active with
        /// state.Connected set, so an open channel without a fixed remote endpoint can switch
        /// destinations between sends. The address and endpoint are cleared and lookupId
        /// incremented first, and an empty host returns with no destination, so GetName then throws
        /// 102.
        /// </summary>
        public virtual void Connect(string host)
        {
            lock (Source)
            {
                if (this.active && this.state.Connected)
                {
                    throw new ProtocolException(101, Labels2.GetText(null, 806254695, 7, null));
                }
                this.lookupId = this.lookupId + 1;
                this.RemoteAddress = null;
                this.RemoteEndPoint = null;
                this.remoteHost = host ?? Resources.GetString(1631142476, host, 8);
                if (this.remoteHost.Length == 0)
                {
                    return;
                }
                // Broadcast is switched off on any existing socket before the new host is
                // examined, and switched back on only for the broadcast host text below.
                if (this.UdpSocket != null && (int)this.UdpSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast) != 0)
                {
                    this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0);
                }
                // A host equal to this fixed text selects IPAddress.Broadcast without any lookup.
                if (StringComparer.AreEqual(host, nsoftware.ZenviRio.UIBinder.GetText(1397092903, typeof(UdpChannel), 5), 433, 445))
                {
                    this.RemoteAddress = IPAddress.Broadcast;
                    if (this.UdpSocket != null && (int)this.UdpSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast) != 1)
                    {
                        this.UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                    }
                    return;
                }
                // A literal address is parsed by PageSession.TryResolveAddress straight into
                // RemoteAddress; only other names fall through to DNS.
                if (PageSession.TryResolveAddress(this.remoteHost, ref this.RemoteAddress, '}', '8'))
                {
                    return;
                }
                this.Failure = null;
                Dns.BeginGetHostEntry(this.remoteHost, this.remoteLookupCallback, this.lookupId);
                // Waits, pumping in steps of 100, until OnRemoteResolved sets RemoteAddress or
                // Failure.
                while (this.RemoteAddress == null && this.Failure == null)
                {
                    this.Pump(100);
                }
            }
        }

        /// <summary>
        /// Stale lookupIds are ignored. Unlike OnHostLookup there is no fallback: only an address
        /// of the wanted family is accepted, and if none is found error 102 is raised and caught
        /// into Failure, which ends Connect's wait. On success remoteHost becomes the address text.
        /// </summary>
        internal void OnRemoteResolved(IAsyncResult ar)
        {
            lock (Source)
            {
                if (!this.lookupId.Equals(ar.AsyncState))
                {
                    return;
                }
                try
                {
                    IPHostEntry entry = Dns.EndGetHostEntry(ar);
                    AddressFamily family = this.IsIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
                    for (int index = 0; index < entry.AddressList.Length; index++)
                    {
                        if (entry.AddressList[index].AddressFamily == family)
                        {
                            this.RemoteAddress = entry.AddressList[index];
                            break;
                        }
                    }
                    if (this.RemoteAddress == null)
                    {
                        throw new ProtocolException(102, (this.IsIPv6 ? ExceptionFormatter.GetText(1743227301, 3, 6, 10) : ExceptionFormatter.GetText(1743227322, 11, 7, 6)) + global::Codec.Config.GetText(1542654752, null, 1, typeof(DataTypeThree)));
                    }
                    this.remoteHost = this.RemoteAddress.ToString();
                }
                catch (Exception ex)
                {
                    this.Failure = new ProtocolException(ex);
                }
                SystemHelpers.ReleaseObject(Source);
            }
        }

        /// <summary>
        /// Same guard as Connect, with error 100 when active and connected; clearing RemoteEndPoint
        /// makes the next GetName use the new port.
        /// </summary>
        internal void SetRemotePort(int port)
        {
            lock (Source)
            {
                if (this.active && this.state.Connected)
                {
                    throw new ProtocolException(100, ByteArrayStream.GetText(1654760408, null, 5));
                }
                this.RemoteEndPoint = null;
                this.state.RemotePort = port;
            }
        }

        /// <summary>
        /// Writes state.AcceptData and calls SystemHelpers.ReleaseObject on Source;
        /// OnReceiveCompleted holds each datagram in its wait loop while the flag is false.
        /// </summary>
        public virtual void SetConnected(bool e)
        {
            lock (Source)
            {
                this.state.AcceptData = e;
                SystemHelpers.ReleaseObject(Source);
            }
        }

        /// <summary>
        /// Returns state.AcceptData.
        /// </summary>
        public virtual bool GetAllowAddressReuse() => this.state.AcceptData;

        /// <summary>
        /// Retries until a receive is armed or the socket becomes null. Each failure is passed to
        /// Record and the loop tries again at once, stopping when the same error code repeats
        /// (except 10054, which each ICMP reset of an earlier send raises once, as in the callback).
        /// </summary>
        internal void BeginReceive()
        {
            bool started = false;
            int lastCode = 0;
            while (this.UdpSocket != null && !started)
            {
                try
                {
                    // A fresh wildcard endpoint of the matching family is passed in each time for
                    // the receive call to fill with the sender.
                    this.SenderEndPoint = this.IsIPv6 ? new IPEndPoint(IPAddress.IPv6Any, 0) : new IPEndPoint(IPAddress.Any, 0);
                    if (this.state.ReceivePacketInfo)
                    {
                        // BeginReceiveMessageFrom is used when ReceivePacketInfo is on so the
                        // completion can read the packet's destination address; the socket itself
                        // is the state object that OnReceiveCompleted checks.
                        this.UdpSocket.BeginReceiveMessageFrom(this.state.Buffer, 0, this.state.BufferLength, SocketFlags.None, ref this.SenderEndPoint, this.receiveCallback, this.UdpSocket);
                    }
                    else
                    {
                        this.UdpSocket.BeginReceiveFrom(this.state.Buffer, 0, this.state.BufferLength, SocketFlags.None, ref this.SenderEndPoint, this.receiveCallback, this.UdpSocket);
                    }
                    started = true;
                }
                catch (Exception ex)
                {
                    ProtocolException error = new ProtocolException(ex);
                    this.Record(error.GetErrorCode(), error.GetMessageText());
                    // For example, two failures with the same code end the loop after the second
                    // try with nothing armed, while repeated 10054 failures keep it retrying.
                    if (error.GetErrorCode() == lastCode && lastCode != 10054)
                    {
                        break;
                    }
                    lastCode = error.GetErrorCode();
                }
            }
        }

        /// <summary>
        /// Runs under the lock on Source and drops completions whose state is not the current
        /// socket, such as those from a socket already shut down.
        /// </summary>
        private void OnReceiveCompleted(IAsyncResult ar)
        {
            lock (Source)
            {
                if (ar.AsyncState != (object)this.UdpSocket)
                {
                    return;
                }
                try
                {
                    int count;
                    if (!this.state.ReceivePacketInfo)
                    {
                        // Ends the receive and fills SenderEndPoint with the datagram's source.
                        count = this.UdpSocket.EndReceiveFrom(ar, ref this.SenderEndPoint);
                    }
                    else
                    {
                        SocketFlags flags = SocketFlags.None;
                        IPPacketInformation packetInformation;
                        count = this.UdpSocket.EndReceiveMessageFrom(ar, ref flags, ref this.SenderEndPoint, out packetInformation);
                        // packetAddress is the address the datagram was sent to, taken from the
                        // packet information.
                        this.packetAddress = packetInformation.Address;
                    }
                    // While state.AcceptData is false the datagram is held here, calling
                    // SystemHelpers.ReleaseAt on Source with 100 each pass; if the socket is
                    // replaced meanwhile, the datagram is dropped.
                    while (!this.state.AcceptData)
                    {
                        SystemHelpers.ReleaseAt(Source, 100);
                        if (ar.AsyncState != (object)this.UdpSocket)
                        {
                            return;
                        }
                    }
                    // Copies exactly count bytes so the shared buffer can be refilled by the next
                    // receive while the handler keeps its own array; a zero-length datagram gives
                    // an empty array.
                    byte[] data = new byte[count];
                    Array.Copy(this.state.Buffer, 0, data, 0, count);
                    this.Tick(count);
                    IPEndPoint sender = (IPEndPoint)this.SenderEndPoint;
                    string host = sender.Address.ToString();
                    int port = sender.Port;
                    // OnReceive runs inside the lock; any non-socket exception it throws is
                    // swallowed by the catch below and receiving continues.
                    this.OnReceive(data, host, port);
                    // If the handler closed or replaced the socket, no receive is re-armed here; a
                    // new socket arms its own in OpenSocket.
                    if (ar.AsyncState != (object)this.UdpSocket)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    SocketException socketError = ex as SocketException;
                    if (socketError != null)
                    {
                        int code = socketError.ErrorCode;
                        // 10035 (WSAEWOULDBLOCK) and 10038 (WSAENOTSOCK) are dropped silently;
                        // 10054 (WSAECONNRESET) and every other code go to RaiseError with
                        // different texts.
                        if (code != 10035 && code != 10038)
                        {
                            if (code == 10054)
                            {
                                this.RaiseError(code, ExceptionFormatter.GetText(1743226962, 12, 6, 2));
                            }
                            else
                            {
                                this.RaiseError(code, nsoftware.core.GenCertDlg.GetText(988552378, 28, 5));
                            }
                        }
                    }
                }
                // Re-arms after a datagram or a socket error; BeginReceive does nothing once
                // UdpSocket is null.
                this.BeginReceive();
            }
        }

        /// <summary>
        /// Passes the error to Record, which is empty in this class.
        /// </summary>
        public virtual void RaiseError(int code, string message)
        {
            this.Record(code, message);
        }

        /// <summary>
        /// Receives each datagram's bytes and the sender's address text and port; empty here.
        /// </summary>
        public virtual void OnReceive(
        byte[] data_read,
        string remote_host,
        int remote_port)
        {
        }

        /// <summary>
        /// Called by WaitForWritable when sending is possible again; empty here.
        /// </summary>
        public virtual void OnOpened()
        {
        }

        /// <summary>
        /// Empty here, so errors reported through RaiseError and BeginReceive go nowhere unless a
        /// subclass overrides it.
        /// </summary>
        public override void Record(int action, string notes)
        {
        }

        /// <summary>
        /// Calls Bootstrap.Initialize once, before any member of the type is first used.
        /// </summary>
        static UdpChannel()
        {
            Bootstrap.Initialize();
        }

        /// <summary>
        /// Returns the list's enumerator only when first XOR second equals 121, for example first 0
        /// and second 121; any other pair gives null.
        /// </summary>
        internal static IEnumerator EnumerateAddresses<T0>(T0 list, short first, int second) where T0 : ArrayList
        {
            if ((first ^ second) - 121 == 0)
            {
                return list.GetEnumerator();
            }
            return null;
        }

        /// <summary>
        /// Calls Application.DoEvents only when second XOR first equals 48, for example 16 and 32.
        /// </summary>
        internal static void PumpMessages(int first, int second)
        {
            if ((second ^ first) - 48 == 0)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Sets the style's Alignment only when second XOR the character code of first equals 54;
        /// for example first 'A' (65) needs second 119.
        /// </summary>
        internal static void ApplyAlignment<T0>(
          T0 style,
          DataGridViewContentAlignment alignment,
          char first,
          int second)
          where T0 : DataGridViewCellStyle
        {
            if ((second ^ first) - 54 == 0)
            {
                style.Alignment = alignment;
            }
        }
    }
}
