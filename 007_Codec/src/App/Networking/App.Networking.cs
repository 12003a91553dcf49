/*
 * Reads and writes Windows IP Helper structures through byte-offset views over native memory, and
 * offers helpers for network parameters, DNS servers, adapter release and renew, and MAC address
 * lookup. Most layout classes chain each field offset from the previous one plus its width, and
 * report the total as Size. IpHelper builds a reader such as NetworkParamsReader, AdapterList or
 * ArpEntry, hands its buffer pointer to a P/Invoke call, then reads fields back by offset.
 * GetNetworkParams and GetInterfaceInfo write back a size, and on one specific result code the
 * buffer is reallocated to that size and the call is retried once.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using nsoftware.Sys.Internal.Public;

namespace App.Networking {
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class AdapterInfoLayout: NativeStructBase {
		/// <summary>
		/// Address and Mask are pointer-sized, and Gateway starts two pointer widths after Mask, so
		/// every offset from Mask on and TotalSize depend on StructBase.PTR_SIZE.
		/// </summary>
		internal static int IndexOffset = 0;
		internal static int NameOffset = IndexOffset + 4;
		internal static int AddressOffset = NameOffset + 4;
		internal static int MaskOffset = AddressOffset + StructBase.PTR_SIZE;
		internal static int GatewayOffset = MaskOffset + StructBase.PTR_SIZE + StructBase.PTR_SIZE;
		internal static int TotalSize = GatewayOffset + 4;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class AdapterNameLayout: NativeStructBase {
		/// <summary>
		/// Description starts one pointer width in and spans 256 bytes, so TotalSize is PTR_SIZE +
		/// 256.
		/// </summary>
		internal static int HeaderOffset = 0;
		internal static int DescriptionOffset = HeaderOffset + StructBase.PTR_SIZE;
		internal static int TotalSize = DescriptionOffset + 256;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class NetworkParamsReader: NativeStructBase {
		/// <summary>
		/// Size starts at TotalSize. If the first call returns 111, ReAlloc grows the buffer to the
		/// size the call wrote back and the call runs once more. Any nonzero result after that
		/// throws CSystemException carrying the code.
		/// </summary>
		internal NetworkParamsReader() : base() {
			int size = TotalSize;
			int result = IpHelper.GetNetworkParams(p, ref size);
			if (result == 111) {
				ReAlloc(size);
				result = IpHelper.GetNetworkParams(p, ref size);
			}
			if (result != 0) {
				throw new CSystemException(result);
			}
		}

		/// <summary>
		/// HostName and DomainName are each 128 + 4 bytes, so DomainName starts at 132 and the
		/// first DNS pointer at 264. NodeType follows a block whose width is IpAddressNode.A.
		/// </summary>
		internal static int HostNameOffset = 0;
		internal static int DomainNameOffset = HostNameOffset + 128 + 4;
		internal static int FirstDnsOffset = DomainNameOffset + 128 + 4;
		internal static int DnsListOffset = FirstDnsOffset + StructBase.PTR_SIZE;
		internal static int NodeTypeOffset = DnsListOffset + IpAddressNode.A;
		internal static int ScopeIdOffset = NodeTypeOffset + 4;
		internal static int RoutingEnabledOffset = ScopeIdOffset + 256 + 4;
		internal static int ProxyEnabledOffset = RoutingEnabledOffset + 4;
		internal static int DnsEnabledOffset = ProxyEnabledOffset + 4;
		internal static int TotalSize = DnsEnabledOffset + 4;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
		internal string HostName() {
			// The read is bounded by the distance to the next field, 132 bytes here, so it cannot
			// run into DomainName.
			string hostName = ReadCString(HostNameOffset, DomainNameOffset - HostNameOffset);
			return hostName;
		}
		internal string DomainName() {
			string domainName = ReadCString(DomainNameOffset, FirstDnsOffset - DomainNameOffset);
			return domainName;
		}
		internal IpAddressNode DnsServerList() {
			// Follows the pointer stored at FirstDnsOffset, so the node lives outside this
			// struct's fixed layout.
			IpAddressNode node = (IpAddressNode)a(ReadIntPtr(FirstDnsOffset));
			return node;
		}
		internal IpAddressNode FallbackDnsServer() {
			// Unlike DnsServerList, this passes the offset itself to F rather than a pointer read
			// from the buffer.
			IpAddressNode node = (IpAddressNode)F(DnsListOffset);
			return node;
		}
		internal int NodeType() {
			int nodeType = ReadInt32(NodeTypeOffset);
			return nodeType;
		}
		internal String ScopeId() {
			// The span is RoutingEnabledOffset - ScopeIdOffset, which is 256 + 4 = 260 bytes.
			String scopeId = (String)ReadCString(ScopeIdOffset, RoutingEnabledOffset - ScopeIdOffset);
			return scopeId;
		}
		internal bool RoutingEnabled() {
			// The flag fields are 32-bit, and any nonzero value reads as true.
			return ReadInt32(RoutingEnabledOffset) != 0;
		}
		internal bool ProxyEnabled() {
			return ReadInt32(ProxyEnabledOffset) != 0;
		}
		internal bool DnsEnabled() {
			return ReadInt32(DnsEnabledOffset) != 0;
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class AdapterEntry: NativeStructBase {
		/// <summary>
		/// Each entry is a 4-byte value followed by a 256-byte name, 260 bytes in all. AdapterList
		/// strides through its buffer by this size.
		/// </summary>
		internal static int NextOffset = 0;
		internal static int NameOffset = NextOffset + 4;
		internal static int TotalSize = NameOffset + 256;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
		/// <summary>
		/// AdapterList passes false for owner, because its entries point into the list's own
		/// buffer.
		/// </summary>
		internal AdapterEntry(bool owner, IntPtr pointer) : base(owner, pointer) {}
		internal string AdapterName() {
			string name = ReadCString(NameOffset, TotalSize - NameOffset, false);
			return name;
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class AdapterList: NativeStructBase {
		private Rc2Decryptor.KeyHolder holder;
		/// <summary>
		/// Slots holds the entry views. It is set to an empty array before the native call and is
		/// replaced once the count is known.
		/// </summary>
		internal AdapterList() {
			this.holder = new Rc2Decryptor.KeyHolder();
			this.holder.Slots = (AdapterEntry[])(new AdapterEntry[0]);
			int size = TotalSize;
			int result = IpHelper.GetInterfaceInfo(p, ref size);
			// Same grow-and-retry pattern as NetworkParamsReader, keyed on result 122. The retry
			// happens at most once.
			if (result == 122) {
				ReAlloc(size);
				result = IpHelper.GetInterfaceInfo(p, ref size);
			}
			if (result != 0) {
				throw new CSystemException(result);
			}
			// The count is read from offset 0 only after a successful call, and one view is made
			// per reported adapter.
			this.holder.Slots = new AdapterEntry[ReadInt32(CountOffset)];
			// Entries sit back to back after the 4-byte count. For example, entry 2 is at p + 4 +
			// 2 * 260 = p + 524.
			long start = (((((IntPtr) p).ToInt64())) + ListOffset);
			for (int index = 0;((index < this.holder.Slots.Length));index++) {
				IntPtr entry = (new IntPtr(start + index * AdapterEntry.TotalSize));
				this.holder.Slots[index] = new AdapterEntry(false, entry);
			}
		}

		internal static int CountOffset = 0;
		internal static int ListOffset = CountOffset + 4;
		/// <summary>
		/// 264 bytes holds the count plus one entry. Room for more entries comes only from the
		/// ReAlloc in the constructor.
		/// </summary>
		internal static int TotalSize = ListOffset + AdapterEntry.TotalSize;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
		internal int AdapterCount() {
			return this.holder.Slots.Length;
		}
		internal AdapterEntry[] Adapters() {
			// The stored array itself is returned, not a copy, so changing an element changes what
			// AdapterCount and later calls see.
			return ((AdapterEntry[])((Object[])this.holder.Slots));
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class IPv4Sockaddr: NativeStructBase {
		/// <summary>
		/// The view spans 16 bytes: a 2-byte family, a 2-byte port, 4 address bytes and 8 trailing
		/// bytes.
		/// </summary>
		internal IPv4Sockaddr(IntPtr pointer) : base(false, pointer) {}

		internal static int FamilyOffset = 0;
		internal static int PortOffset = FamilyOffset + 2;
		internal static int AddressOffset = PortOffset + 2;
		internal static int ZoneOffset = AddressOffset + 4;
		internal static int TotalSize = ZoneOffset + 8;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
		internal void WriteIPv4Address(System.Net.IPAddress address) {
			byte[] bytes = ((byte[])(address.GetAddressBytes()));
			// At most 4 bytes are copied. Given a 16-byte IPv6 address, only its first four bytes
			// would be written.
			WriteBString(AddressOffset, bytes, Math.Min((((byte[]) bytes).Length),4));
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class IPv6Sockaddr: NativeStructBase {
		/// <summary>
		/// The view spans 28 bytes: family, port, flow info, a 16-byte address and a 4-byte scope
		/// id.
		/// </summary>
		internal IPv6Sockaddr(IntPtr pointer) : base(false,  pointer) {}

		internal static int FamilyOffset = 0;
		internal static int PortOffset = FamilyOffset + 2;
		internal static int FlowInfoOffset = PortOffset + 2;
		internal static int AddressOffset = FlowInfoOffset + 4;
		internal static int ScopeIdOffset = AddressOffset + 16;
		internal static int TotalSize = ScopeIdOffset + 4;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
		internal void WriteIPv6Address(System.Net.IPAddress address) {
			byte[] bytes = ((byte[])(address.GetAddressBytes()));
			WriteBString(AddressOffset, bytes, Math.Min((((byte[]) bytes).Length),16));
			// IPAddress.ScopeId is a long and is truncated to 32 bits here.
			WriteInt32(ScopeIdOffset, ((int) address.ScopeId));
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class SocketAddress2: NativeStructBase {
		internal SocketAddress2(IntPtr pointer) : base(false, pointer) {}

		internal static int FamilyOffset = 0;
		/// <summary>
		/// All three offsets are 0, so the IPv4 and IPv6 views overlay the same bytes and share the
		/// family field. The size is the larger of the two, 28 bytes.
		/// </summary>
		internal static int IPv4Offset = 0;
		internal static int IPv6Offset = 0;
		internal static int TotalSize = IPv6Sockaddr.TotalSize;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
		internal IPv4Sockaddr IPv4Address() {
			IPv4Sockaddr sockaddr = (IPv4Sockaddr)(new IPv4Sockaddr(ReadStruct(IPv4Offset, IPv4Sockaddr.TotalSize)));
			return sockaddr;
		}
		internal IPv6Sockaddr IPv6Address() {
			IPv6Sockaddr sockaddr = (IPv6Sockaddr)(new IPv6Sockaddr(ReadStruct(IPv6Offset, IPv6Sockaddr.TotalSize)));
			return sockaddr;
		}
		internal void SetAddress(System.Net.IPAddress address) {
			// The family is written before the switch. For a family other than InterNetwork or
			// InterNetworkV6, only the family field changes.
			WriteInt16(FamilyOffset, System.Convert.ToInt16(address.AddressFamily));
			switch (((Int32) address.AddressFamily)) {
				case ((int) System.Net.Sockets.AddressFamily.InterNetwork):
					IPv4Address().WriteIPv4Address(address);
					break;
				case ((int) System.Net.Sockets.AddressFamily.InterNetworkV6):
					IPv6Address().WriteIPv6Address(address);
					break;
			}
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class ArpEntry: NativeStructBase {
		internal static int ArpAddressOffset = 0;
		/// <summary>
		/// The address view takes 28 bytes, so Index is at 28, Reserved at 32, PhysAddress at 40
		/// and its length at 72. Type is at 76, Protocol at 80 and Flags at 84, for 88 bytes in
		/// total.
		/// </summary>
		internal static int IndexOffset = ArpAddressOffset + SocketAddress2.TotalSize;
		internal static int ReservedOffset = IndexOffset + 4;
		internal static int PhysAddressOffset = ReservedOffset + 8;
		internal static int PhysAddressLengthOffset = PhysAddressOffset + 32;
		internal static int TypeOffset = PhysAddressLengthOffset + 4;
		internal static int ProtocolOffset = TypeOffset + 4;
		internal static int FlagsOffset = ProtocolOffset + 4;
		internal static int TotalSize = FlagsOffset + 4;
		protected override int Size {
			get {
				return TotalSize;
			}
		}
		internal SocketAddress2 Address() {
			// The view covers bytes 0 to 27, which is the 28-byte SocketAddress2 that IndexOffset
			// is built after.
			SocketAddress2 address = (SocketAddress2)(new SocketAddress2(ReadStruct(ArpAddressOffset, SocketAddress2.TotalSize)));
			return address;
		}
		internal void AssignAddress(System.Net.IPAddress address) {
			Address().SetAddress(address);
		}
		internal void SetIndex(int index) {
			WriteInt32(IndexOffset, index);
		}
		internal byte[] GetPhysicalAddress() {
			// The byte count comes from the length field at offset 72, so only the bytes the
			// native call reported are returned.
			byte[] physicalAddress = ((byte[])ReadBString(PhysAddressOffset, GetPhysicalAddressLength()));
			return physicalAddress;
		}
		internal int GetPhysicalAddressLength() {
			return ReadInt32(PhysAddressLengthOffset);
		}
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class IpHelper {
		[DllImport("IPHlpAPI.dll", EntryPoint = "GetNetworkParams", CharSet = CharSet.Auto)]
		internal static extern int GetNetworkParams(IntPtr buffer, ref int size);
		[DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Auto)]
		internal static extern int GetAdaptersInfo(IntPtr buffer, ref int size);
		[DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersAddresses", CharSet = CharSet.Auto)]
		internal static extern uint GetAdaptersAddresses(uint family, uint flags, IntPtr reserved, IntPtr buffer, ref uint size);
		[DllImport("IPHlpAPI.dll", EntryPoint = "IpReleaseAddress", CharSet = CharSet.Auto)]
		internal static extern int IpReleaseAddress(IntPtr adapter);
		[DllImport("IPHlpAPI.dll", EntryPoint = "GetPerAdapterInfo", CharSet = CharSet.Auto)]
		internal static extern int GetPerAdapterInfo(int index, IntPtr buffer, ref int size);
		[DllImport("IPHlpAPI.dll", EntryPoint = "IpRenewAddress", CharSet = CharSet.Auto)]
		internal static extern int IpRenewAddress(IntPtr adapter);
		[DllImport("IPHlpAPI.dll", EntryPoint = "SendARP", CharSet = CharSet.Auto)]
		internal static extern int SendARP(int destination, int source, byte[] macAddress, ref int length);
		[DllImport("IPHlpAPI.dll", EntryPoint = "ResolveIpNetEntry2", CharSet = CharSet.Auto)]
		internal static extern int ResolveIpNetEntry2(IntPtr row, IntPtr source);
		[DllImport("IPHlpAPI.dll", EntryPoint = "GetInterfaceInfo", CharSet = CharSet.Auto)]
		internal static extern int GetInterfaceInfo(IntPtr buffer, ref int size);
		/// <summary>
		/// Names are compared in upper case using IndexOf against each adapter's name. The first
		/// adapter that passes is released or renewed, and then the method returns. A nonzero
		/// native result throws CSystemException. If no adapter passes, a plain Exception is
		/// thrown.
		/// </summary>
		internal static void ReleaseOrRenewAdapter(String name, bool release) {
			object adapters = (new AdapterList());
			name = name.ToUpper();
			for (int index = 0; index < ((AdapterList)(adapters)).AdapterCount(); index++) {
				AdapterEntry entry = ((AdapterEntry)(((AdapterList)(adapters)).Adapters()[index]));
				if (entry.AdapterName().ToUpper().IndexOf(name) > 0) {
					int result = 0;
					if (release) {
						result = IpReleaseAddress((IntPtr) (((AdapterList) adapters).Adapters()[index]));
					}
					else {
						result = IpRenewAddress((IntPtr) (((AdapterList) adapters).Adapters()[index]));
					}
					if (result != 0) {
						throw new CSystemException(result);
					}
					return;
				}
			}
			throw new Exception("Could not find an adapter matching the given name.");
		}
		/// <summary>
		/// Produces a MAC address as dash-separated hex pairs. An empty, null or unparseable
		/// sourceAddress is treated as no source.
		/// </summary>
		internal static String ResolveMacAddress(String address, String sourceAddress) {
			System.Net.IPAddress source = null;
			System.Net.IPAddress target;
			if (!(System.Net.IPAddress.TryParse(address, out target))) {
				target = null;
			}
			if ((sourceAddress == null || sourceAddress.Length == 0) || !(System.Net.IPAddress.TryParse(sourceAddress, out source))) {
				source = null;
			}
			if (target == null) {
				// A target that is not an IP literal is looked up through DNS and the first
				// returned address is used. An empty address list throws.
				object host = (object) (System.Net.Dns.Resolve(address));
				if (((System.Net.IPHostEntry) host).AddressList.Length == 0) {
					throw new Exception("Cannot resolve IP address \"" + address + "\".");
				}
				target = ((System.Net.IPHostEntry) host).AddressList[0];
			}
			// The 32-byte buffer matches the PhysAddress field width. For SendARP, length goes in
			// as the buffer size and comes back as the byte count.
			int length = 32;
			byte[] mac = new byte[length];
			int result = 0;
			// A major OS version above 5 takes the ResolveIpNetEntry2 path, which handles both
			// families. Older versions use SendARP, which accepts IPv4 only.
			if (System.Environment.OSVersion.Version.Major > 5) {
				object entry = (object) (new ArpEntry());
				System.Collections.ICollection adapters = new ArrayList();
				FillAdapterList((IList) adapters, false);
				// With no source, the first adapter's index is used. With a source, the first
				// adapter is used whose IPv4 or IPv6 string equals the source's text form,
				// depending on the source's family.
				foreach (AdapterInfo adapter in (ArrayList) adapters) {
					if (source != null) {
						if (source.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
							if (!(adapter.IpAddress.Equals(source.ToString()))) {
								continue;
							}
						}
						else if (!(adapter.IpV6Address.Equals(source.ToString()))) {
							continue;
						}
					}
					((ArpEntry) entry).SetIndex((short) (adapter.Index));
					break;
				}
				((ArpEntry) entry).AssignAddress(target);
				IntPtr sourcePointer = IntPtr.Zero;
				if (source != null) {
					// The pointer from k is freed after the call whether or not resolution
					// succeeded.
					sourcePointer = NativeStructBase.k(source);
				}
				result = ResolveIpNetEntry2(((StructBase) entry).p, sourcePointer);
				if (sourcePointer != IntPtr.Zero) {
					Marshal.FreeHGlobal((IntPtr) (sourcePointer));
				}
				// On success, length takes the native length field, and that many bytes are copied
				// into mac for formatting.
				if (result == 0) {
					length = ((ArpEntry) entry).GetPhysicalAddressLength();
					Array.Copy(((byte[])(((ArpEntry) entry).GetPhysicalAddress())), 0, ((byte[]) mac), 0, length);
				}
			}
			else {
				if (target.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
					// Both addresses go to SendARP as 32-bit integers taken from
					// IPAddress.Address. With no source, 0 is passed.
					int destinationAddress = ((int) target.Address);
					int sourceValue = 0;
					if (source != null) {
						sourceValue = ((int) source.Address);
					}
					result = SendARP(destinationAddress, sourceValue, ((byte[]) mac), ref length);
				}
				else {
					throw new Exception("IPv6 MAC address resolution is only supported in Windows 6 (Vista) and higher.");
				}
			}
			// A nonzero result from either path throws before any formatting.
			if (result != 0) {
				throw new CSystemException(result);
			}
			object builder = (object) (new System.Text.StringBuilder());
			// Each byte is printed as two hex digits, zero-padded below 16. For example, bytes
			// 0x00, 0x1A, 0xFF give "00-1A-FF". A length of 0 yields an empty string.
			if (length > 0) {
				((System.Text.StringBuilder) builder).Append(((((byte[]) mac)[0] < 16) ? "0" : "")
				+
				(((byte[]) mac)[0]).ToString("X"));
				for (Int32 position = 1; position < length; position++) {
					((System.Text.StringBuilder) builder).Append("-"
					+
					(((((byte[]) mac)[position] < 16) ? "0" : "")
					+
					((((byte[]) mac)[position])).ToString("X")));
				}
			}
			object text = ((System.Text.StringBuilder) builder).ToString();
			return ((String)(text));
		}
		/// <summary>
		/// Takes the first address from the pointer-based list, falls back to the node at
		/// DnsListOffset, and returns null if both are null.
		/// </summary>
		internal static String GetDnsServerAddress() {
			object reader = (new NetworkParamsReader());
			System.IConvertible address;
			if (((NetworkParamsReader) reader).DnsServerList() != null) {
				address = (((NetworkParamsReader) reader).DnsServerList().w().U());
			}
			else if ((((NetworkParamsReader) reader).FallbackDnsServer()) != null) {
				address = (((NetworkParamsReader) reader).FallbackDnsServer().w().U());
			}
			else {
				address = null;
			}
			return ((String)(address));
		}
		/// <summary>
		/// Copies fields from one NetworkParamsReader. dnsServer comes from the first list node if
		/// one exists, otherwise from the fallback node.
		/// </summary>
		internal static NetworkParameters GetNetworkParameters() {
			object reader = (new NetworkParamsReader());
			object parameters = (new NetworkParameters());
			((NetworkParameters) parameters).hostName = ((NetworkParamsReader) reader).HostName();
			((NetworkParameters) parameters).domainName = ((NetworkParamsReader) reader).DomainName();
			((NetworkParameters) parameters).nodeType = ((NetworkParamsReader) reader).NodeType();
			NativeStructBase node = (((NetworkParamsReader) reader).DnsServerList());
			if (((node)) is IpAddressNode) {
				((NetworkParameters) parameters).dnsServer = ((IpAddressNode) ((IpAddressNode) node)).w().U();
				// When the first list exists, the other servers are formatted starting at the
				// fallback node, and that node is included.
				node = (((NetworkParamsReader) reader).FallbackDnsServer());
			}
			else {
				node = (((NetworkParamsReader) reader).FallbackDnsServer());
				if (((node)) is IpAddressNode) {
					((NetworkParameters) parameters).dnsServer = ((IpAddressNode) node).w().U();
				}
				// Without the first list, the fallback node already supplied dnsServer, so
				// formatting starts at the node after it.
				node = (((IpAddressNode) node).F());
			}
			((NetworkParameters) parameters).otherDNSServers = FormatAddressList((IpAddressNode) node);
			((NetworkParameters) parameters).scopeId = ((NetworkParamsReader) reader).ScopeId();
			((NetworkParameters) parameters).routingEnabled = ((NetworkParamsReader) reader).RoutingEnabled();
			((NetworkParameters) parameters).proxyEnabled = ((NetworkParamsReader) reader).ProxyEnabled();
			((NetworkParameters) parameters).dnsEnabled = ((NetworkParamsReader) reader).DnsEnabled();
			object result = ((NetworkParameters) parameters);
			return ((NetworkParameters) result);
		}
		/// <summary>
		/// The list is cleared, then filled by walking the native node chain. The legacy node type
		/// is used when the OS major version is 4 or lower or when legacy is true.
		/// </summary>
		internal static void FillAdapterList(System.Collections.IList list, bool legacy) {
			if (System.Environment.OSVersion.Version.Major <= 4 || legacy) {
				object first = (new LegacyAdapterNode());
				list.Clear();
				// The loop ends when F returns something that is not a LegacyAdapterNode, null
				// included.
				for (object node = ((LegacyAdapterNode) first); ((node) is LegacyAdapterNode); (node = ((LegacyAdapterNode) node).F())) {
					list.Add(AdapterMapper.c(((LegacyAdapterNode) node)));
				}
			}
			else {
				object first = (new AdapterNode());
				list.Clear();
				// The loop ends when w returns null. Each node is converted by AdapterMapper.c
				// before being added.
				for (AdapterNode node = ((AdapterNode) first); node != null; node = node.w()) {
					list.Add(AdapterMapper.c(node));
				}
			}
		}
		/// <summary>
		/// Passes includeFirst as true, so the given node's own address leads the result.
		/// </summary>
		internal static String FormatAddressList(IpAddressNode node) {
			object text = FormatAddressChain(node, true);
			return ((String)(text));
		}
		/// <summary>
		/// Joins the addresses of a node chain with single spaces. A null node or a zero pointer
		/// gives "".
		/// </summary>
		internal static String FormatAddressChain(IpAddressNode node, bool includeFirst) {
			object text;
			if ((node == null) || (((IpAddressNode) node).p == IntPtr.Zero)) {
				text = "";
			}
			else {
				object builder = (new System.Text.StringBuilder());
				if (includeFirst && ((IpAddressNode) node).w() != null) {
					((System.Text.StringBuilder) builder).Append(((IpAddressNode) node).w().U());
				}
				// The walk stops when the next node is null or points at the same address as the
				// current one, so a self-linked node ends the loop. For example, A then B then
				// null with includeFirst gives "A B".
				while (((IpAddressNode) node).F() != null && ((IpAddressNode) node).F().p != ((IpAddressNode) node).p) {
					node = ((IpAddressNode) node).F();
					if (((IpAddressNode) node).w() != null) {
						// The separator is added only after existing text, so there is no leading
						// space when the first address is skipped or empty.
						if (((System.Text.StringBuilder) builder).Length > 0) {
							((System.Text.StringBuilder) builder).Append(" ");
						}
						((System.Text.StringBuilder) builder).Append(((IpAddressNode) node).w().U());
					}
				}
				text = ((System.Text.StringBuilder) builder).ToString();
			}
			return ((String)(text));
		}
	}
}
