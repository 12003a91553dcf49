/*
 * Implements the SSH binary packet layer for one connection: version exchange, algorithm
 * negotiation, key derivation, framing with encryption, MAC and zlib, and channel bookkeeping.
 * Subclasses supply the exchange messages and channel callbacks through abstract hooks. Every
 * outgoing packet passes through SendEncryptedPacket, where Context.IsEnabled lets one sender at a
 * time encrypt and write. Incoming bytes go through the OnDataReceived state machine, and each
 * packet is either handled by HandlePacket or queued for ReceivePacket. HandlePacket moves
 * ConnectionState to 1 on KEXINIT and to 4 on NEWKEYS, and ordinary sends wait for 4. Waiting and
 * shared state use the SyncRoot monitor.
 */
namespace App.Networking
{
	using System;
	using System.Collections;
	using System.Security.Cryptography;

	/// <summary>
	/// This internal class contains the base level of logic for the protocol stack.
	/// </summary>
	internal abstract class SshTransport : PacketWriter
	{
		#region Constants

		/// <summary>
		/// Two bytes written once at the start of the outbound compressed stream, ahead of the
		/// first deflated packet; CompressHeaderWritten records that they went out.
		/// </summary>
		private static byte[] ZlibHeader = {0x78, 0x9c};

		#endregion

		#region Fields

		/// <summary>
		/// Received packets that HandlePacket did not consume, kept in arrival order; ReceivePacket
		/// takes them from the front and ProcessQueuedPackets replays them after NEWKEYS.
		/// </summary>
		private DataBuffer PacketQueue;

		protected internal bool FailOnBadSshVersion;
		protected internal string LocalVersion;
		protected internal string NegotiatedKex;
		protected internal string NegotiatedHostKeyAlgorithm;
		/// <summary>
		/// Open channels keyed by the decimal text of their local id, such as "7"; OpenChannel and
		/// HandleChannelOpen add entries and the close handler removes them.
		/// </summary>
		protected internal Hashtable Channels;
		/// <summary>
		/// Last local id handed out; the next search starts one above it and wraps modulo
		/// MaxChannelCount.
		/// </summary>
		protected internal int LastChannelId;
		/// <summary>
		/// Largest data chunk per channel packet, passed to ComputeWriteSize; 32 KiB by default and
		/// advertised for channels opened locally.
		/// </summary>
		private int MaxPacketSize;
		/// <summary>
		/// Key-exchange progress: 0 after a KEXINIT is sent, 1 after the peer's KEXINIT is read, 3
		/// required before NEWKEYS is accepted, and 4 while keys are in use; IsKeyExchangeComplete
		/// tests for 4.
		/// </summary>
		protected internal int ConnectionState;
		/// <summary>
		/// When true, the NEWKEYS handler switches the outbound keys right after the inbound ones.
		/// </summary>
		protected internal bool SendLocalKeysAfterRemote;
		/// <summary>
		/// Set by ReadKexInit when the peer announces a guessed exchange packet whose guess does
		/// not match the negotiated algorithms.
		/// </summary>
		protected internal bool KexGuessWrong;
		/// <summary>
		/// Received bytes after which OnDataReceived starts a rekey; 0 turns automatic rekeying
		/// off. The default is 1024 * 1024 * 1024 bytes.
		/// </summary>
		private long RekeyThreshold;
		/// <summary>
		/// Bytes counted toward RekeyThreshold in both directions, only while ConnectionState is 4;
		/// zeroed on NEWKEYS.
		/// </summary>
		private long BytesSinceRekey;
		/// <summary>
		/// Local key-exchange preference list, in order. The other lists live in Context: Names for
		/// host keys, Values for ciphers, Keys for MACs and Labels for compression.
		/// </summary>
		private string[] KexAlgorithmList;
		/// <summary>
		/// Diffie-Hellman state: GenerateDhKey fills DhModulus and DhGenerator, SendDhPublic stores
		/// DhPrivateExponent, and ComputeExchangeHash hashes LocalKexValue, RemoteKexValue and
		/// SharedSecret.
		/// </summary>
		protected internal BigNumber DhModulus;
		protected internal BigNumber DhGenerator;
		protected internal BigNumber DhPrivateExponent;
		protected internal BigNumber SharedSecret;
		protected internal BigNumber LocalKexValue;
		protected internal BigNumber RemoteKexValue;
		protected internal BigNumber DhSharedValue;
		/// <summary>
		/// Group-exchange sizes; ComputeExchangeHash writes GexMinBits and GexMaxBits around
		/// GexPreferredBits unless GexSkipRange is set.
		/// </summary>
		protected internal int GexPreferredBits;
		protected internal int GssMechanismMask;
		protected internal int GexMinBits;
		protected internal int GexMaxBits;
		protected internal bool GexSkipRange;
		/// <summary>
		/// Hash chosen together with the exchange method; it is used for the exchange hash and for
		/// every DeriveKey round.
		/// </summary>
		protected internal HashAlgorithm KexHash;
		protected internal byte[] ExchangeHash;
		/// <summary>
		/// First exchange hash of the connection; later rekeys leave it unchanged.
		/// </summary>
		protected internal byte[] SessionId;
		/// <summary>
		/// Version text of each side; ComputeExchangeHash trims anything before the first "SSH-".
		/// </summary>
		protected internal string LocalIdentification;
		protected internal string RemoteIdentification;
		/// <summary>
		/// Exact KEXINIT payloads as sent and as received, which ComputeExchangeHash writes into
		/// the exchange hash.
		/// </summary>
		protected internal byte[] LocalKexInit;
		protected internal byte[] RemoteKexInit;
		protected internal byte[] HostKeyBlob;
		protected internal bool DisconnectPending;
		/// <summary>
		/// Negotiated algorithms and derived material for each direction, filled by ReadKexInit and
		/// DeriveKeys; client fields use the first list of each KEXINIT pair.
		/// </summary>
		protected internal string ClientCipherAlgorithm;
		protected internal byte[] ClientEncryptionKey;
		protected internal byte[] ClientIv;
		protected internal string ClientMacAlgorithm;
		protected internal byte[] ClientIntegrityKey;
		/// <summary>
		/// Counter or nonce for CTR and AEAD transforms; null for CBC, which keeps its chaining
		/// state inside the transform.
		/// </summary>
		protected internal byte[] InboundIv;
		protected internal byte[] OutboundIv;
		public string ClientCompressionAlgorithm;
		protected internal string ServerCipherAlgorithm;
		protected internal byte[] ServerEncryptionKey;
		protected internal byte[] ServerIv;
		protected internal string ServerMacAlgorithm;
		protected internal byte[] ServerIntegrityKey;
		protected internal CurveKeyPair LocalEcKey;
		/// <summary>
		/// Byte-string exchange values for the elliptic-curve methods; ComputeExchangeHash writes
		/// ExtraKexValueB before ExtraKexValueA.
		/// </summary>
		protected internal byte[] ExtraKexValueA;
		protected internal byte[] ExtraKexValueB;
		public string ServerCompressionAlgorithm;
		/// <summary>
		/// Outbound padding block size: 8 after ResetSessionState, then the output block size of
		/// the cipher installed by SetupOutboundCrypto.
		/// </summary>
		private int OutBlockSize;
		private ICryptoTransform InboundTransform;
		/// <summary>
		/// Inbound parser state: 0 starts a packet, 4 reads the plaintext length of an ETM packet,
		/// 1 reads the first block, 2 reads the body, and 3 reads and checks the MAC and then
		/// dispatches.
		/// </summary>
		private int ReadState;
		/// <summary>
		/// Bytes of the current packet copied into Context.Buffer; InDecrypted counts how many of
		/// them are already decrypted.
		/// </summary>
		private int InRead;
		private int InDecrypted;
		private KeyedHashAlgorithm InboundMac;
		/// <summary>
		/// True when the MAC covers ciphertext and the length field stays in clear; chosen by an
		/// etm last part in the MAC name.
		/// </summary>
		private bool OutboundEtm;
		private bool InboundEtm;
		/// <summary>
		/// Length in bytes of the MAC appended to each outbound packet; 0 without a MAC.
		/// </summary>
		private int OutMacLength;
		/// <summary>
		/// Holds the received MAC while it arrives; Context.Offset counts its filled bytes.
		/// </summary>
		private byte[] InMacBuffer;
		/// <summary>
		/// Inbound packet sequence number, fed to every inbound MAC and used to seed the chacha
		/// nonce; Context.Total is the outbound counterpart.
		/// </summary>
		private int InSequence;
		/// <summary>
		/// Growable output of the outbound deflater; when compression is on, the packet body is
		/// copied from here instead of from the packet.
		/// </summary>
		private byte[] CompressBuffer;
		/// <summary>
		/// Whether ZlibHeader has already been placed at the front of the outbound compressed
		/// stream.
		/// </summary>
		private bool CompressHeaderWritten;
		private Inflater InboundInflater;
		/// <summary>
		/// Growable output buffer for inbound inflation.
		/// </summary>
		private byte[] InflateBuffer;
		/// <summary>
		/// Set while a locally started rekey waits for the peer's KEXINIT; until then HandlePacket
		/// leaves every other packet unhandled, so it is queued.
		/// </summary>
		protected internal bool RekeyInProgress;
		/// <summary>
		/// Gates incoming channel opens and the delayed compression switch in HandlePacket.
		/// </summary>
		protected internal bool ChannelsEnabled;
		private bool SendEofBeforeClose;
		/// <summary>
		/// When true, channel packets with an unknown recipient id are dropped instead of raising
		/// 1023.
		/// </summary>
		private bool IgnoreInvalidPackets;
		private int KeepAliveCountMax;
		/// <summary>
		/// Tick after which CheckKeepAlive sends the next probe; every handled packet pushes it
		/// forward by the interval.
		/// </summary>
		protected internal long NextKeepAliveTime;
		/// <summary>
		/// Probes sent since the last incoming packet; HandlePacket resets it to 0.
		/// </summary>
		protected internal int KeepAliveMissed;
		private int MaxChannelCount;
		private int LogLevel;
		/// <summary>
		/// Encrypted bytes that a non-blocking write could not send; FlushPendingOutput sends them
		/// before the next packet so the byte stream stays in order.
		/// </summary>
		private ByteBuffer2 PendingOutput;
		internal string AuxiliaryNameA;
		internal string AuxiliaryNameB;
		internal bool AuxiliaryFlag;
		internal int AuxiliaryValueA;
		internal int AuxiliaryValueB;
		internal string AuxiliaryText;
		/// <summary>
		/// Shared state object. This class uses its members for the outbound sequence (Total), the
		/// single-sender flag (IsEnabled) and the reply-wait flag (IsCached). It also holds the
		/// inbound buffer, block size, packet length and MAC index (Buffer, Position, Length,
		/// Offset), and the outbound transform, MAC and deflater (Transform, Hasher, Provider). The
		/// remaining members used are the algorithm lists, the keepalive interval (Limit) and the
		/// version patterns (Source).
		/// </summary>
		private AesDecryptor.CipherContext Context;

		#endregion

		#region Abstract Methods

		/// <summary>
		/// Hooks a subclass supplies. This class passes them computed values (SetSharedSecret
		/// receives g^x mod p), version text, KEXINIT payloads and channel events, calls
		/// ApplyInboundKeys and ApplyOutboundKeys on NEWKEYS, and calls MergeNameLists to pick each
		/// algorithm.
		/// </summary>
		public abstract void SetSharedSecret(BigNumber value);
		public abstract void SetServerSecret(BigNumber value);
		public abstract void SetSharedSecretBytes(byte[] value);
		public abstract void SetServerSecretBytes(byte[] value);
		public abstract void SendLocalVersion(string value);
		public abstract void ReceiveRemoteVersion(string value);
		public abstract string ReadKexString();
		public abstract void SendKexInitPayload(byte[] value);
		public abstract void ReceiveKexInit(byte[] value);
		public abstract void ResetKexState();
		protected internal abstract void ApplyOutboundKeys();
		protected internal abstract void ApplyInboundKeys();
		/// <summary>
		/// Must return null when the two lists share no name; NegotiateAlgorithm turns that into
		/// error 1003.
		/// </summary>
		protected internal abstract string MergeNameLists(string[] local, string[] remote);
		protected internal abstract void OnChannelClosed(SshChannel channel);
		protected internal abstract void OnChannelRequest(SshChannel channel, PacketBuffer packet);
		protected internal abstract void OnChannelOpenRequest(string channelId, string channelType, byte[] data, bool[] accepted);
		protected internal abstract void OnChannelOpened(SshChannel channel);
		protected internal abstract void OnChannelRequestReceived(SshChannel channel, string requestType, PacketBuffer packet, bool[] accepted);
		protected internal abstract void OnChannelRequest(SshChannel channel, string requestType, PacketBuffer packet);
		protected internal abstract void OnDebugMessage(string message);

		#endregion

		/// <summary>
		/// Splits patterns at commas and returns true as soon as one piece matches as a wildcard.
		/// With the default Context.Source, "SSH-2.0-server" passes through the second pattern
		/// while "SSH-1.5-x" matches neither.
		/// </summary>
		public static bool MatchesVersionPattern(string version, string patterns) {
			string[] patternList = ByteUtil.SplitText(patterns, ",", true);
			for (int i = 0; i < patternList.Length; i++) {
				if (WildcardMatcher.IsMatch(version, patternList[i])) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Sets every default, then ResetFields repeats most of them and applies the socket
		/// options, and finally the virtual InitializeSession hook runs; an override of it runs
		/// before the derived class's own constructor body.
		/// </summary>
		public SshTransport(object owner, System.Net.Sockets.Socket socket, object options): base(owner, socket, options) {
			Context = new AesDecryptor.CipherContext();
			PacketQueue = new DataBuffer();
			FailOnBadSshVersion = true;
			LocalVersion = null;
			NegotiatedKex = "";
			NegotiatedHostKeyAlgorithm = "";
			Channels = new Hashtable();
			LastChannelId = 0;
			// Context.ActiveCount is the window advertised for locally opened channels and
			// restored by SendWindowAdjust; it also raises the inbound packet length limit.
			Context.ActiveCount = 1048576;
			MaxPacketSize = 0x8000;
			ConnectionState = 0;
			SendLocalKeysAfterRemote = false;
			KexGuessWrong = false;
			RekeyThreshold = 1024 * 1024 * 1024;
			BytesSinceRekey = 0;
			Context.IsReady = false;
			// IsClosed and IsFinal back the two compatibility options; of the two, only IsClosed
			// is read elsewhere here, by the winadj handling in HandlePacket.
			Context.IsClosed = true;
			Context.IsFinal = true;
			KexAlgorithmList = SshAlgorithmLists.KexAlgorithms;
			Context.Names = SshAlgorithmLists.PublicKeyAlgorithms;
			Context.Values = SshAlgorithmLists.CipherAlgorithms;
			Context.Keys = SshAlgorithmLists.MacAlgorithms;
			Context.Labels = SshAlgorithmLists.CompressionAlgorithms;
			Context.Handler = null;
			DhModulus = null;
			DhGenerator = null;
			DhPrivateExponent = null;
			SharedSecret = null;
			LocalKexValue = null;
			RemoteKexValue = null;
			DhSharedValue = null;
			GexPreferredBits = 0;
			GexMinBits = 1024;
			GexMaxBits = 8192;
			GexSkipRange = false;
			KexHash = null;
			ExchangeHash = null;
			SessionId = null;
			LocalIdentification = "";
			RemoteIdentification = "";
			LocalKexInit = null;
			RemoteKexInit = null;
			HostKeyBlob = null;
			Context.IsEnabled = false;
			Context.IsCached = false;
			DisconnectPending = false;
			ClientCipherAlgorithm = null;
			ClientEncryptionKey = null;
			ClientIv = null;
			ClientMacAlgorithm = null;
			ClientIntegrityKey = null;
			InboundIv = null;
			OutboundIv = null;
			ClientCompressionAlgorithm = null;
			ServerCipherAlgorithm = null;
			ServerEncryptionKey = null;
			ServerIv = null;
			ServerMacAlgorithm = null;
			ServerIntegrityKey = null;
			LocalEcKey = null;
			ExtraKexValueA = SecurityProvider.EmptyBytes;
			ExtraKexValueB = SecurityProvider.EmptyBytes;
			ServerCompressionAlgorithm = null;
			Context.Transform = null;
			OutBlockSize = 0;
			InboundTransform = null;
			Context.Position = 0;
			// The inbound buffer starts at 64 KiB; OnDataReceived replaces it with a larger array
			// when a packet needs one, and with an exact-size array for every ETM packet.
			Context.Buffer = new byte[65536];
			ReadState = 0;
			Context.Length = 0;
			InRead = 0;
			InDecrypted = 0;
			Context.Hasher = null;
			InboundMac = null;
			OutboundEtm = false;
			InboundEtm = false;
			OutMacLength = 0;
			InMacLength = 0;
			InMacBuffer = SecurityProvider.EmptyBytes;
			Context.Offset = 0;
			Context.Total = 0;
			InSequence = 0;
			Context.Provider = null;
			CompressBuffer = SecurityProvider.EmptyBytes;
			CompressHeaderWritten = false;
			InboundInflater = null;
			InflateBuffer = SecurityProvider.EmptyBytes;
			Context.IsDirty = false;
			Context.IsStrict = false;
			Context.UseHash = false;
			RekeyInProgress = false;
			ChannelsEnabled = false;
			SendEofBeforeClose = true;
			IgnoreInvalidPackets = false;
			Context.Limit = 0;
			KeepAliveCountMax = 5;
			NextKeepAliveTime = 0;
			KeepAliveMissed = 0;
			Context.IsLocked = false;
			MaxChannelCount = 1024;
			DefaultChannelIdleTimeout = 0;
			Context.IsValid = true;
			Context.IsSealed = false;
			LogLevel = 1;
			PendingOutput = new ByteBuffer2();
			Context.Descriptor = new ByteBuffer2();
			// Default version patterns accepted from the peer.
			Context.Source = "*SSH-1.99-*,*SSH-2.0-*";
			ResetFields();
			InitializeSession();
		}

		/// <summary>
		/// Restores the constructor defaults and reapplies the socket settings (64 KiB input
		/// buffer, data acceptance off, linger on, timeout value 60). It leaves Context.Source,
		/// Context.IsValid, Context.IsSealed, PendingOutput, Context.Descriptor and LocalEcKey as
		/// they are.
		/// </summary>
		private void ResetFields() {
			PacketQueue = new DataBuffer();
			FailOnBadSshVersion = true;
			LocalVersion = null;
			NegotiatedKex = "";
			NegotiatedHostKeyAlgorithm = "";
			Channels = new Hashtable();
			LastChannelId = 0;
			Context.ActiveCount = 1048576;
			MaxPacketSize = 0x8000;
			ConnectionState = 0;
			SendLocalKeysAfterRemote = false;
			KexGuessWrong = false;
			RekeyThreshold = 1024 * 1024 * 1024;
			BytesSinceRekey = 0;
			Context.IsReady = false;
			Context.IsClosed = true;
			Context.IsFinal = true;
			KexAlgorithmList = SshAlgorithmLists.KexAlgorithms;
			Context.Names = SshAlgorithmLists.PublicKeyAlgorithms;
			Context.Values = SshAlgorithmLists.CipherAlgorithms;
			Context.Keys = SshAlgorithmLists.MacAlgorithms;
			Context.Labels = SshAlgorithmLists.CompressionAlgorithms;
			Context.Handler = null;
			DhModulus = null;
			DhGenerator = null;
			DhPrivateExponent = null;
			SharedSecret = null;
			LocalKexValue = null;
			RemoteKexValue = null;
			DhSharedValue = null;
			GexPreferredBits = 0;
			GexMinBits = 1024;
			GexMaxBits = 8192;
			GexSkipRange = false;
			KexHash = null;
			ExchangeHash = null;
			SessionId = null;
			LocalIdentification = "";
			RemoteIdentification = "";
			LocalKexInit = null;
			RemoteKexInit = null;
			HostKeyBlob = null;
			Context.IsEnabled = false;
			Context.IsCached = false;
			DisconnectPending = false;
			ClientCipherAlgorithm = null;
			ClientEncryptionKey = null;
			ClientIv = null;
			ClientMacAlgorithm = null;
			ClientIntegrityKey = null;
			InboundIv = null;
			OutboundIv = null;
			ClientCompressionAlgorithm = null;
			ServerCipherAlgorithm = null;
			ServerEncryptionKey = null;
			ServerIv = null;
			ExtraKexValueA = SecurityProvider.EmptyBytes;
			ExtraKexValueB = SecurityProvider.EmptyBytes;
			ServerMacAlgorithm = null;
			ServerIntegrityKey = null;
			ServerCompressionAlgorithm = null;
			Context.Transform = null;
			OutBlockSize = 0;
			InboundTransform = null;
			Context.Position = 0;
			Context.Buffer = new byte[65536];
			ReadState = 0;
			Context.Length = 0;
			InRead = 0;
			InDecrypted = 0;
			Context.Hasher = null;
			InboundMac = null;
			OutboundEtm = false;
			InboundEtm = false;
			OutMacLength = 0;
			InMacLength = 0;
			InMacBuffer = SecurityProvider.EmptyBytes;
			Context.Offset = 0;
			Context.Total = 0;
			InSequence = 0;
			Context.Provider = null;
			CompressBuffer = SecurityProvider.EmptyBytes;
			CompressHeaderWritten = false;
			InboundInflater = null;
			InflateBuffer = SecurityProvider.EmptyBytes;
			Context.IsDirty = false;
			Context.IsStrict = false;
			Context.UseHash = false;
			RekeyInProgress = false;
			SendEofBeforeClose = true;
			IgnoreInvalidPackets = false;
			SetFlag(false);
			SetInBufferSize(65536);
			SetAcceptData(false);
			SetLinger(true);
			SetTimeoutMs(60);
			NextKeepAliveTime = 0;
			Context.Limit = 0;
			KeepAliveCountMax = 5;
			KeepAliveMissed = 0;
			Context.IsLocked = false;
			MaxChannelCount = 1024;
			DefaultChannelIdleTimeout = 0;
			LogLevel = 1;
			ChannelsEnabled = false;
		}

		public int GetKeepAliveInterval() {
			return Context.Limit;
		}

		public int GetKeepAliveCountMax() {
			return KeepAliveCountMax;
		}

		public string GetDescription() {
			return GetRemoteHostName();
		}

		public int GetPendingCount() {
			return GetRemotePort();
		}

		public override int GetLogLevel() {
			return LogLevel;
		}

		/// <summary>
		/// The list getters join the current lists with commas, giving the same text form that the
		/// matching setters accept.
		/// </summary>
		public string GetCompressionAlgorithms() {
			return ByteUtil.JoinParts(",", Context.Labels);
		}

		public string GetCipherAlgorithms() {
			return ByteUtil.JoinParts(",", Context.Values);
		}

		public string GetKexAlgorithms() {
			return ByteUtil.JoinParts(",", KexAlgorithmList);
		}

		public string GetMacAlgorithms() {
			return ByteUtil.JoinParts(",", Context.Keys);
		}

		public string GetPublicKeyAlgorithms() {
			return ByteUtil.JoinParts(",", Context.Names);
		}

		public string[] GetPublicKeyList() {
			return Context.Names;
		}

		public Certificate GetPrivateKey() {
			return Context.Handler;
		}

		public string GetLocalVersion() {
			return LocalVersion;
		}

		public Hashtable GetChannels() {
			return Channels;
		}

		/// <summary>
		/// Returns Context.IsEnabled, the flag held while SendEncryptedPacket is encrypting and
		/// writing a packet.
		/// </summary>
		public bool IsKeyExchangeInProgress() {
			return Context.IsEnabled;
		}

		public int GetMaxChannelCount() {
			return MaxChannelCount;
		}

		public int GetChannelIdleTimeout() {
			return DefaultChannelIdleTimeout;
		}

		public void SetKeepAliveInterval(int interval) {
			Context.Limit = interval;
		}

		public void SetRemoteHost(string value) {
			SetRemoteHostName(value);
		}

		public void SetBufferSize(int size) {
			SetRemotePort(size);
		}

		public override void SetLogLevel(int level) {
			LogLevel = level;
		}

		/// <summary>
		/// Each text setter splits at commas and passes the result to the array setter, which keeps
		/// only what the SshAlgorithmLists filter returns.
		/// </summary>
		public void SetCompressionAlgorithms(string value) {
			SetCompressionList(ByteUtil.SplitText(value, ",", true));
		}

		public void SetCipherAlgorithms(string value) {
			SetCipherList(ByteUtil.SplitText(value, ",", true));
		}

		public void SetKexAlgorithms(string value) {
			SetKexList(ByteUtil.SplitText(value, ",", true));
		}

		public void SetMacAlgorithms(string value) {
			SetMacList(ByteUtil.SplitText(value, ",", true));
		}

		public void SetPublicKeyAlgorithms(string value) {
			SetPublicKeyList(ByteUtil.SplitText(value, ",", true));
		}

		public void SetCompressionList(string[] values) {
			Context.Labels = SshAlgorithmLists.FilterCompressionAlgorithms(values);
		}

		public void SetCipherList(string[] values) {
			Context.Values = SshAlgorithmLists.FilterCipherAlgorithms(values);
		}

		public void SetKexList(string[] values) {
			KexAlgorithmList = SshAlgorithmLists.FilterKeyExchangeAlgorithms(values);
		}

		public void SetMacList(string[] values) {
			Context.Keys = SshAlgorithmLists.FilterMacAlgorithms(values);
		}

		public void SetPublicKeyList(string[] values) {
			Context.Names = SshAlgorithmLists.FilterPublicKeyAlgorithms(values);
		}

		/// <summary>
		/// A null key is accepted and clears the key. A key without its private part is rejected
		/// with 223, because SignData reads the private part.
		/// </summary>
		public void SetPrivateKey(Certificate key) {
			if (key != null && !key.IsPrivateKeyAvailable()) {
				throw new CryptoException(223, "SSHCert must have a private key.");
			}
			Context.Handler = key;
		}

		/// <summary>
		/// Checks the text against Context.Source before storing it in LocalVersion, which
		/// ExchangeVersions sends. A non-matching text throws 1002 and leaves LocalVersion
		/// unchanged.
		/// </summary>
		public void SetRemoteVersion(string version) {
			if (!MatchesVersionPattern(version, Context.Source)) {
				throw new CryptoException(1002, "Unrecognized remote SSH version string format: " + version);
			}
			LocalVersion = version;
		}

		public bool IsRekeying() {
			return RekeyInProgress;
		}

		/// <summary>
		/// Resets the base connection first, then this class's fields.
		/// </summary>
		public override void ResetConnection() {
			base.ResetConnection();
			ResetFields();
		}

		/// <summary>
		/// Periodic check that runs after the base class. Once keys are in use and the socket is
		/// connected, it sends keepalives when an interval is set. It also closes channels whose
		/// GetNewLine() is positive and whose GetWindowSize() deadline tick has passed.
		/// </summary>
		internal override void CheckChannelTimeouts(int elapsed) {
			base.CheckChannelTimeouts(elapsed);
			if (IsKeyExchangeComplete() && IsConnected()) {
				if (GetKeepAliveInterval() > 0) {
					lock (SyncRoot) {
						CheckKeepAlive();
					}
				}

				lock (SyncRoot) {
					IEnumerator keys = NetworkHelpers.GetDictionaryKeyEnumerator(Channels);
					// Expired channels are gathered first and released after the enumeration ends,
					// so no channel is released while Channels is being walked.
					DataBuffer expired = new DataBuffer();
					long now = ArrayUtil.TickMilliseconds();
					while (keys.MoveNext()) {
						object value = NetworkHelpers.GetDictionaryValue(Channels, keys.Current);
						SshChannel channel = value as SshChannel;
						if (channel != null && channel.GetNewLine() > 0 && channel.GetWindowSize() > 0 && now > channel.GetWindowSize()) {
							expired.Add(channel);
						}
					}

					for (int i = 0; i < expired.ItemCount(); i++) {
						// A failure on one channel is reported, and the loop goes on with the
						// rest.
						try {
							ReleaseChannel((SshChannel)expired.GetAt(i));
						}
						catch (CryptoException ex) {
							ReportError(ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a global request (type 80) with the keepalive request name and the want-reply
		/// flag. It goes through the normal send path, so like any other packet it waits for key
		/// exchange.
		/// </summary>
		public void SendKeepAlive(bool wantReply) {
			PacketBuffer packet = CreatePacket(80);
			packet.WriteAsciiString("keepalive@openssh.com");
			packet.WriteBool(wantReply);
			SendPacket(packet);
		}

		/// <summary>
		/// Runs under SyncRoot from CheckChannelTimeouts; Context.IsLocked stops a second probe
		/// while one is in progress. Each due check counts a miss first, and only incoming packets
		/// reset the count. With an interval of 10 and KeepAliveCountMax 5, five probes go out
		/// unanswered and the sixth due check sees 6 &gt; 5, raises 1039 and drops the connection.
		/// A count limit of 0 never disconnects.
		/// </summary>
		private void CheckKeepAlive() {
			if (!Context.IsLocked && ArrayUtil.TickMilliseconds() > NextKeepAliveTime) {
				NextKeepAliveTime = ArrayUtil.TickMilliseconds() + GetKeepAliveInterval() * 1000;
				Context.IsLocked = true;
				KeepAliveMissed++;

				try {
					if (GetKeepAliveCountMax() > 0 && KeepAliveMissed > GetKeepAliveCountMax()) {
						FireError(1039, "SSH keep alive limit reached.");
						ChangeConnection(false, false);
					} else {
						SendKeepAlive(true);
					}
				} catch (Exception ex) {
					// Something went wrong. Notify user of error.
					FireError(CryptoException.ErrorCodeOf(ex), CryptoException.DescribeException(ex));
				} finally {
					// Cleared in finally, so an exception does not suppress every later probe.
					Context.IsLocked = false;
				}
			}
		}

		/// <summary>
		/// Name-based getter and setter. An option without a value returns the current setting as
		/// text; one with a value applies it and returns an empty string; an unknown name goes to
		/// the base class. Setters store integers as given, without range checks.
		/// </summary>
		protected internal override string ApplyConfigOption(ConfigProperty option) {
			if (option.NameEquals("X")) {
				if (option.HasNoValue()) {
					// X reads or sets the Diffie-Hellman private value as hex; setting it
					// recomputes the public value at once through SendDhPublic.
					return GetPrivateExponentHex();
				} else {
					SetPrivateExponentFromHex(option.Value());
				}
			} else if (option.NameEquals("SendLocalKeysAfterRemoteKeys")) {

				if (option.HasNoValue()) {
					return "" + GetSendLocalKeys();
				} else {
					SetSendLocalKeys(option.ValueAsBool());
				}
			} else if (option.NameEquals("FailOnBadSSHVersion")) {

				if (option.HasNoValue()) {
					return "" + FailOnBadSshVersion;
				} else {
					FailOnBadSshVersion = option.ValueAsBool();
				}
			} else if (option.NameEquals("SSHVersion")) {

				if (option.HasNoValue()) {
					return GetLocalVersion();
				} else {
					// The SSHVersion setter goes through SetRemoteVersion, so the value must match
					// Context.Source.
					SetRemoteVersion(option.Value());
				}
			} else if (option.NameEquals("KeyRenegotiationThreshold")) {

				if (option.HasNoValue()) {
					return "" + GetRekeyThreshold();
				} else {
					SetRekeyThreshold(option.ValueAsLong());
				}
			} else if (option.NameEquals("MaxWindowSize")) {

				if (option.HasNoValue()) {
					// Changing the window size also moves the inbound length limit in
					// CheckInboundPacketLength.
					return "" + Context.ActiveCount;
				} else {
					Context.ActiveCount = option.ValueAsInt();
				}
			} else if (option.NameEquals("MaxPacketSize")) {

				if (option.HasNoValue()) {
					return "" + MaxPacketSize;
				} else {
					MaxPacketSize = option.ValueAsInt();
				}
			} else if (option.NameEquals("SSHKeyRenegotiate") && option.HasNoValue()) {
				// Only the value-less form starts a rekey, and that call blocks until
				// ConnectionState returns to 4; with a value the name falls through to the base
				// class.
				StartKeyExchange();
			} else if (option.NameEquals("SSHEncryptionAlgorithms")) {

				if (option.HasNoValue()) {
					return GetCipherAlgorithms();
				} else {
					SetCipherAlgorithms(option.Value());
				}
			} else if (option.NameEquals("SSHMacAlgorithms")) {

				if (option.HasNoValue()) {
					return GetMacAlgorithms();
				} else {
					SetMacAlgorithms(option.Value());
				}
			} else if (option.NameEquals("SSHCompressionAlgorithms")) {

				if (option.HasNoValue()) {
					return GetCompressionAlgorithms();
				} else {
					SetCompressionAlgorithms(option.Value());
				}
			} else if (option.NameEquals("SSHKeyExchangeAlgorithms")) {

				if (option.HasNoValue()) {
					return GetKexAlgorithms();
				} else {
					SetKexAlgorithms(option.Value());
				}
			} else if (option.NameEquals("SSHPublicKeyAlgorithms")) {

				if (option.HasNoValue()) {
					return GetPublicKeyAlgorithms();
				} else {
					SetPublicKeyAlgorithms(option.Value());
				}
			} else if (option.NameEquals("PuttyCompatible")) {

				if (option.HasNoValue()) {
					return "" + Context.IsClosed;
				} else {
					Context.IsClosed = option.ValueAsBool();
				}
			} else if (option.NameEquals("OpenSSHCompatible")) {

				if (option.HasNoValue()) {
					return "" + Context.IsFinal;
				} else {
					Context.IsFinal = option.ValueAsBool();
				}
			} else if (option.NameEquals("LogSSHPackets")) {

				if (option.HasNoValue()) {
					return "" + (LogLevel > 1);
				} else {
					// Turning packet logging on sets the highest level, 3. Turning it off lowers a
					// higher level to 1 and leaves 0 or 1 alone, so 3 becomes 1.
					if (option.ValueAsBool()) LogLevel = 3; else LogLevel = LogLevel < 1 ? LogLevel : 1;
				}
			} else if (option.NameEquals("LogSSHPacketsBytes")) {

				if (option.HasNoValue()) {
					return "" + (LogLevel > 2);
				} else {
					// Here turning it off caps the level at 2: 3 becomes 2, bytes stop being
					// dumped, and packet names are still logged.
					if (option.ValueAsBool()) LogLevel = 3; else LogLevel = LogLevel < 2 ? LogLevel : 2;
				}
			} else if (option.NameEquals("LogSFTPPackets")) {

				if (option.HasNoValue()) {
					return "" + (LogLevel > 1);
				} else {
					if (option.ValueAsBool()) LogLevel = 3; else LogLevel = LogLevel < 1 ? LogLevel : 1;
				}
			} else if (option.NameEquals("LogSFTPFileData")) {

				if (option.HasNoValue()) {
					return "" + Context.IsSealed;
				} else {
					Context.IsSealed = option.ValueAsBool();
				}
			} else if (option.NameEquals("LogDebug")) {

				if (option.HasNoValue()) {
					return "" + Context.IsReady;
				} else {
					Context.IsReady = option.ValueAsBool();
				}
			} else if (option.NameEquals("ExpectRawSignature")) {

				if (option.HasNoValue()) {
					return "" + Context.IsStrict;
				} else {
					Context.IsStrict = option.ValueAsBool();
				}
			} else if (option.NameEquals("UseBugCompatibleHMAC")) {

				if (option.HasNoValue()) {
					return "" + Context.UseHash;
				} else {
					Context.UseHash = option.ValueAsBool();
				}
			} else if (option.NameEquals("SSHHostIP") && option.HasNoValue()) {
				// SSHHostIP is read-only; with a value it falls through to the base class.
				return GetRemoteAddress();
			} else if (option.NameEquals("SendEOFBeforeCloseChannel")) {

				if (option.HasNoValue()) {
					return "" + SendEofBeforeClose;
				} else {
					SendEofBeforeClose = option.ValueAsBool();
				}
			} else if (option.NameEquals("IgnoreInvalidPackets")) {

				if (option.HasNoValue()) {
					return "" + IgnoreInvalidPackets;
				} else {
					IgnoreInvalidPackets = option.ValueAsBool();
				}
			} else if (option.NameEquals("SSHKeepAliveInterval")) {

				if (option.HasNoValue()) {
					return "" + Context.Limit;
				} else {
					Context.Limit = option.ValueAsInt();
				}
			} else if (option.NameEquals("SSHKeepAliveCountMax")) {

				if (option.HasNoValue()) {
					return "" + KeepAliveCountMax;
				} else {
					KeepAliveCountMax = option.ValueAsInt();
				}
			} else if (option.NameEquals("MaxChannelCount")) {

				if (option.HasNoValue()) {
					return "" + MaxChannelCount;
				} else {
					MaxChannelCount = option.ValueAsInt();
				}
			} else if (option.NameEquals("DefaultChannelIdleTimeout")) {

				if (option.HasNoValue()) {
					return "" + DefaultChannelIdleTimeout;
				} else {
					DefaultChannelIdleTimeout = option.ValueAsInt();
				}
			} else if (option.NameEquals("LogLevel")) {

				if (option.HasNoValue()) {
					return "" + LogLevel;
				} else {
					LogLevel = option.ValueAsInt();
				}
			} else if (option.NameEquals("AcceptData") && !ByteUtil.IsEmptyText(option.IndexText())) {

				// AcceptData needs a channel id as its index; GetChannel throws 1021 for an
				// unknown id.
				if (option.HasNoValue()) {
					return "" + GetChannel(option.IndexText()).IsActive2();
				} else {
					GetChannel(option.IndexText()).SetActive(option.ValueAsBool());
				}
			} else if (option.NameEquals("SSHVersionPattern")) {

				if (option.HasNoValue()) {
					return Context.Source;
				} else {
					Context.Source = option.ValueText();
				}
			} else {
				return base.ApplyConfigOption(option);
			}
			return "";
		}

		public string BytesToString(byte[] data) {
			return ChannelRequestFormats.BytesToText(data);
		}

		public byte[] StringToBytes(string text) {
			return ChannelRequestFormats.TextToBytes(text);
		}

		/// <summary>
		/// Outgoing packets carry five header bytes for the length and padding length, with the
		/// type at byte 5. SendEncryptedPacket and SendKexInit copy from offset 5, and
		/// DescribePacket reads the outgoing type there.
		/// </summary>
		public static PacketBuffer CreatePacket(byte type) {
			return ChannelRequestFormats.CreateByteWriter(type);
		}

		/// <summary>
		/// Empty hook called at the end of the constructor.
		/// </summary>
		protected internal virtual void InitializeSession() {
		}

		protected internal void SendPacket(PacketBuffer packet) {
			SendPacketEx(packet, false);
		}

		/// <summary>
		/// kexPacket lets exchange messages bypass the wait for an established key exchange.
		/// </summary>
		protected internal void SendPacketEx(PacketBuffer packet, bool kexPacket) {
			SendEncryptedPacket(packet, kexPacket, false);
		}

		/// <summary>
		/// True only in state 4; subclasses may override it.
		/// </summary>
		protected internal virtual bool IsKeyExchangeComplete() {
			return ConnectionState == 4;
		}

		/// <summary>
		/// Frames, compresses, pads, MACs, encrypts and writes one packet. Context.IsEnabled acts
		/// as a single-sender slot: it is claimed under the lock and held through encryption and
		/// writing. This way sequence numbers and cipher state advance in the same order as bytes
		/// reach the socket, and every exit path clears the slot. With nonBlocking, waiting for a
		/// rekey throws 1133, and a short socket write surfaces as 135 after the packet has been
		/// counted as sent.
		/// </summary>
		protected internal void SendEncryptedPacket(PacketBuffer packet, bool kexPacket, bool nonBlocking) {
			lock (SyncRoot) {
				while (Context.IsEnabled) {
					WaitRemaining();
				}

				// Non-exchange packets wait until state 4 is reached and no rekey is pending.
				if (!kexPacket) {
					while (!IsKeyExchangeComplete() || RekeyInProgress) {
						if (nonBlocking) throw new CryptoException(1133, "would block, reason: key reExchange");
						WaitRemaining();
					}
				}

				Context.IsEnabled = true;
			}

			try {
				// Bytes left over from an earlier short write go first, so the stream stays in
				// order; if that fails, the slot is released before rethrowing.
				FlushPendingOutput(nonBlocking);
			} catch (CryptoException) {
				Context.IsEnabled = false;
				throw;
			}

			LogPacket(packet, true);
			byte[] output = null;
			int length = packet.GetLength();
			int totalLength = 0;
			int paddingLength = 0;
			try {
				// The payload after the five-byte header is fed to the deflater. CompressBuffer
				// grows by 64 KiB whenever it fills, and the loop runs until Context.Provider.n()
				// is true, after which the P output is appended. Length becomes 5 plus the
				// compressed size.
				if (Context.Provider != null) {
					int compressedLength = 0;
					if (!CompressHeaderWritten) {
						ArrayUtil.CopyElements(ZlibHeader, 0, CompressBuffer, 0, ZlibHeader.Length);
						compressedLength += ZlibHeader.Length;
						CompressHeaderWritten = true;
					}
					byte[] raw = packet.GetRawBuffer();
					Context.Provider.r(raw, 5, length - 5);
					do {
						if (CompressBuffer.Length == compressedLength) {
							byte[] grown = new byte[compressedLength + 65536];
							ArrayUtil.CopyElements(CompressBuffer, 0, grown, 0, compressedLength);
							CompressBuffer = grown;
						}
						Context.Provider.X();
						compressedLength += Context.Provider.dt(CompressBuffer, compressedLength, CompressBuffer.Length - compressedLength);
					} while (!Context.Provider.n());
					compressedLength += Context.Provider.P(CompressBuffer, compressedLength, CompressBuffer.Length - compressedLength);
					length = 5 + compressedLength;
				}

				// AEAD layout: a 4-byte length, the padded body rounded to the block size, then a
				// 16-byte tag; the length field counts neither itself nor the tag. For a 10-byte
				// payload (length 15) with 16-byte blocks, max(19, 16) = 19 rounds to 32. That
				// gives totalLength = 4 + 32 + 16 = 52, padding = 52 - 15 - 16 = 21, and a length
				// field of 32.
				if (IsOutboundAead()) {
					totalLength = 4 + ByteUtil.RoundUp(Math.Max(length + 4, 16), OutBlockSize) + 16;
					paddingLength = totalLength - length - 16;
					output = new byte[totalLength];
					ByteUtil.WriteBigEndian(totalLength - 4 - 16, output, 0, 4);
					output[4] = (byte)paddingLength;
					if (Context.Provider != null) {
						ArrayUtil.CopyElements(CompressBuffer, 0, output, 5, length - 5);
					} else {
						packet.CopyTo(5, length - 5, output, 5);
					}

					// Random padding fills the space before the tag; the transform then encrypts
					// and tags the whole buffer in place using OutboundIv.
					CryptoHelpers.FillRandomRange(output, totalLength - paddingLength - 16, paddingLength);
					((GcmPacketTransform)Context.Transform).ProcessPacket(OutboundIv, output,
						0, output.Length, output, 0);
				} else {
					// ETM keeps the length field in clear, so only the rest is rounded. Length 15
					// with 16-byte blocks gives max(15, 12) rounded to 16, totalLength 20, and 5
					// padding bytes.
					if (OutboundEtm) {
						int blockLength = ByteUtil.RoundUp(Math.Max(length - 4 + 4, 12), OutBlockSize);
						totalLength = blockLength + 4;
					} else {
						// Otherwise the whole packet becomes a block multiple with at least 4
						// padding bytes. With 8-byte blocks, length 15 gives max(19, 16) = 19
						// rounded to 24, so 9 padding bytes and a length field of 20.
						totalLength = ByteUtil.RoundUp(Math.Max(length + 4, 16), OutBlockSize);
					}

					paddingLength = totalLength - length;
					output = new byte[totalLength + OutMacLength];
					ByteUtil.WriteBigEndian(totalLength - 4, output, 0, 4);
					output[4] = (byte)paddingLength;
					if (Context.Provider != null) {
						ArrayUtil.CopyElements(CompressBuffer, 0, output, 5, length - 5);
					} else {
						packet.CopyTo(5, length - 5, output, 5);
					}

					CryptoHelpers.FillRandomRange(output, totalLength - paddingLength, paddingLength);

					// ETM encrypts everything after the length field before the MAC is computed,
					// so the MAC covers ciphertext.
					if (Context.Transform != null && OutboundEtm) {
						TransformData(Context.Transform, OutboundIv, output, 4, totalLength - 4, output, 4);
					}

					// The MAC covers the 4-byte outbound sequence number followed by the first
					// totalLength bytes. Only its first OutMacLength bytes are appended, which is
					// how the 96-bit variants are cut.
					if (Context.Hasher != null) {
						Context.Hasher.Initialize();
						byte[] sequence = ByteUtil.Int32ToBytes(Context.Total);
						Context.Hasher.TransformBlock(sequence, 0, sequence.Length, sequence, 0);
						Context.Hasher.TransformBlock(output, 0, totalLength, output, 0);
						Context.Hasher.TransformFinalBlock(new byte[0], 0, 0);
						ArrayUtil.CopyElements(CryptoHelpers.GetHashValue(Context.Hasher), 0, output, totalLength, OutMacLength);
					}

					// Without ETM, the MAC is taken over plaintext and the packet is encrypted
					// afterwards; the MAC bytes past totalLength stay unencrypted.
					if (Context.Transform != null && !OutboundEtm) {
						TransformData(Context.Transform, OutboundIv, output, 0, totalLength, output, 0);
					}
				}
			} catch (Exception ex) {
				// On any framing or crypto failure, the connection is dropped, the slot is freed
				// and waiters are woken before the error is rethrown as 1014.
				string message = "Error encrypting packet: " + CryptoException.DescribeException(ex);
				try {
					ChangeConnection(false, false);
				} finally {
					lock (SyncRoot) {
						Context.IsEnabled = false;
						NetworkHelpers.PulseAllWaiters(SyncRoot);
					}
				}

				throw new CryptoException(ex, 1014, message);
			}

			lock (SyncRoot) {
				CryptoException pending = null;
				try {
					// The non-blocking path writes directly and keeps any unsent tail in
					// PendingOutput; the blocking path waits for the whole buffer.
					if (nonBlocking) {
						SendRawData(output, totalLength + OutMacLength);
					} else {
						SendBytes(output, 0, totalLength + OutMacLength, 1);
					}
				} catch (Exception ex) {
					// A would-block error (135) is held until the sequence number and rekey count
					// are updated, because the packet's bytes are already queued and it counts as
					// sent. Any other error drops the connection.
					if (ex is CryptoException && ((CryptoException)ex).GetErrorCode() == 135) {
						pending = (CryptoException)ex;
					} else {
						try {
							ChangeConnection(false, false);
						} finally {
							Context.IsEnabled = false;
						}

						string message = "Error sending packet: " + CryptoException.DescribeException(ex);
						throw new CryptoException(ex, 1000, message);
					}
				}

				// Context.Total is the outbound sequence number used by the next MAC; it advances
				// once per written packet.
				Context.Total++;
				Context.IsEnabled = false;

				// Only packets sent under established keys count toward the rekey threshold.
				if (ConnectionState == 4) {
					BytesSinceRekey += totalLength;
				}

				if (pending != null) throw pending;
				NetworkHelpers.PulseAllWaiters(SyncRoot);
			}
		}

		/// <summary>
		/// Marks a disconnect as pending and waits until no packet is being sent and no reply is
		/// awaited, then lets the base class flush. A caller arriving while a disconnect is already
		/// pending skips that wait.
		/// </summary>
		internal override void FlushOutput() {
			if (!IsConnected()) return;
			lock (SyncRoot) {
				if (!DisconnectPending) {
					DisconnectPending = true;
					while (Context.IsEnabled || Context.IsCached) {
						WaitRemaining();
					}
				}

				base.FlushOutput();
				DisconnectPending = false;
				NetworkHelpers.PulseAllWaiters(SyncRoot);
			}
		}

		/// <summary>
		/// Blocks until a packet is queued, failing with 1001 if the connection drops while
		/// waiting; the head of the queue is removed even if the cast fails.
		/// </summary>
		protected internal PacketBuffer ReceivePacket() {
			PacketBuffer packet;
			lock (SyncRoot) {
				while (PacketQueue.ItemCount() == 0) {
					WaitRemaining();
					if (!IsConnected()) {
						throw new CryptoException(1001, "Encountered error while waiting for packet: remote end disconnected.");
					}
				}

				try {
					packet = (PacketBuffer)PacketQueue.ValueAt(0);
				} finally {
					PacketQueue.DeleteAt(0);
				}
			}

			return packet;
		}

		/// <summary>
		/// Type 1 disconnect carrying a numeric reason, the reason text and an empty language tag.
		/// </summary>
		protected internal void SendDisconnect(int code, string reason) {
			LogInfo(string.Concat(new object[] {"Disconnecting: [", code, "] ", reason}));
			PacketBuffer packet = CreatePacket(1);
			packet.WriteInt32(code);
			packet.WriteAsciiString(reason);
			packet.WriteAsciiString("");
			SendPacket(packet);
		}

		/// <summary>
		/// Checks a signature over data with the certificate's public key. Normally the blob holds
		/// the algorithm name and the signature bytes, and a name that differs from a non-empty
		/// expected algorithm fails with 1010. With Context.IsStrict set, the whole blob is taken
		/// as the raw signature. Curve ids 0, 1 and 2 select SHA256, SHA384 and SHA512, Edwards
		/// keys pass no hash name, and other keys use SHA1.
		/// </summary>
		protected internal bool VerifySignature(Certificate certificate, string algorithm, byte[] signatureBlob, byte[] data) {
			PacketBuffer blob = new PacketBuffer(signatureBlob);
			byte[] signature = null;
			if (Context.IsStrict) {
				signature = signatureBlob;
			} else {
				string found = blob.ReadString();

				if (algorithm.Length > 0 && !algorithm.Equals(found)) {
					string message = string.Concat(new string[] {"Cannot verify signature: found public key algorithm \"", found, "\" while parsing signature blob; expected \"", algorithm, "\"."});
					throw new CryptoException(1010, message);
				}

				signature = blob.ReadLengthPrefixedBytes();
			}

			object keyParameters = GetKeyParameters(certificate, true);
			string hashName = "SHA1";
			if (keyParameters is CurveKeyPair) {
				CurveKeyPair curveKey = (CurveKeyPair)keyParameters;

				if (curveKey.CurveId == 0) {
					hashName = "SHA256";
				} else if (curveKey.CurveId == 1) {
					hashName = "SHA384";
				} else if (curveKey.CurveId == 2) {
					hashName = "SHA512";
				}

				if (curveKey.IsEdwards()) {
					hashName = null;
				} else {
					// An ECDSA signature arrives as two length-prefixed integers. Each one is
					// fitted to the curve's byte length, and the two are joined into one
					// fixed-width value for the verifier.
					PacketBuffer parts = new PacketBuffer(signature);
					ByteBuffer2 joined = new ByteBuffer2();
					joined.Append(CurveKeyPair.FitToLength(parts.ReadLengthPrefixedBytes(), curveKey.GetByteLength()));
					joined.Append(CurveKeyPair.FitToLength(parts.ReadLengthPrefixedBytes(), curveKey.GetByteLength()));
					signature = joined.ToArray();
				}
			}

			return CryptoHelpers.VerifyMessage(keyParameters, signature, data, hashName);
		}

		/// <summary>
		/// Big-endian bytes with a single leading zero byte removed, the unsigned form
		/// RSAParameters and DSAParameters take; 00 80 01 becomes 80 01. Null gives null.
		/// </summary>
		private static byte[] ToUnsignedBytes(BigNumber value) {
			if (value == null) {
				return null;
			}
			byte[] bytes = value.ToBigEndianBytes();

			if (bytes[0] == 0x00) {
				bytes = ByteUtil.CopyRange(bytes, 1, bytes.Length - 1);
			}

			return bytes;
		}

		/// <summary>
		/// Turns a certificate into the object the crypto helpers sign and verify with:
		/// RSAParameters for key type 1, a CurveKeyPair for types 3 and 4, and DSAParameters for
		/// any other type. publicOnly skips the private part, and the result is null when the
		/// certificate has neither part.
		/// </summary>
		public static object GetKeyParameters(Certificate certificate, bool publicOnly) {
			if (certificate.GetKeyType() == 1) {
				PrivateKeyInfo privateKey = null;
				if (!publicOnly) privateKey = (PrivateKeyInfo)certificate.GetCertificateInfo();
				RsaPublicKeyStructure publicKey = (RsaPublicKeyStructure)certificate.GetPublicKey();

				if (privateKey == null && publicKey == null) {
					return null;
				}

				RSAParameters parameters = new RSAParameters();
				if (publicKey != null) {
					parameters.Modulus = ToUnsignedBytes(publicKey.GetModulus());
					parameters.Exponent = ToUnsignedBytes(publicKey.GetPublicExponent());
				}
				// Private values are read after the public ones, so the private key's modulus is
				// the one kept.
				if (privateKey != null) {
					parameters.Modulus = ToUnsignedBytes(privateKey.GetModulus());
					parameters.D = ToUnsignedBytes(privateKey.GetPrivateExponent());

					if (privateKey is RsaPrivateKeyStructure) {
						RsaPrivateKeyStructure rsaKey = (RsaPrivateKeyStructure)privateKey;
						parameters.Exponent = ToUnsignedBytes(rsaKey.GetPublicExponent());
						parameters.P = ToUnsignedBytes(rsaKey.GetPrimeP());
						parameters.Q = ToUnsignedBytes(rsaKey.GetPrimeQ());
						parameters.DP = ToUnsignedBytes(rsaKey.GetPrimeExponentP());
						parameters.DQ = ToUnsignedBytes(rsaKey.GetCrtCoefficient());
						parameters.InverseQ = ToUnsignedBytes(rsaKey.GetPrimeExponentQ());
					}
				}
				return parameters;
			} else if (certificate.GetKeyType() == 3) {
				EcdhKeyBase privateKey = null;
				if (!publicOnly) privateKey = (EcdhKeyBase)certificate.GetCertificateInfo();
				EcdsaKeyBase publicKey = (EcdsaKeyBase)certificate.GetPublicKey();

				if (privateKey != null || publicKey != null) {
					return KeyUtils.EcCurveKey(privateKey, publicKey);
				}
			} else if (certificate.GetKeyType() == 4) {
				EdPrivateKey privateKey = null;
				if (!publicOnly) privateKey = (EdPrivateKey)certificate.GetCertificateInfo();
				EdPublicKey publicKey = (EdPublicKey)certificate.GetPublicKey();

				if (privateKey != null || publicKey != null) {
					return KeyUtils.EdCurveKey(privateKey, publicKey);
				}
			} else {
				DsaPublicKeyInfo privateKey = null;
				if (!publicOnly) privateKey = (DsaPublicKeyInfo)certificate.GetCertificateInfo();
				DsaPublicKeyStructure publicKey = (DsaPublicKeyStructure)certificate.GetPublicKey();

				if (privateKey != null || publicKey != null) {
					DSAParameters parameters = new DSAParameters();
					object domain = null;

					// Domain parameters come from the public key when it is present, otherwise
					// from the private key.
					if (publicKey != null) {
						parameters.Y = ToUnsignedBytes(publicKey.GetY());
						domain = publicKey.GetParameters();
					}

					if (privateKey != null) {
						parameters.X = ToUnsignedBytes(privateKey.GetX());
						if (publicKey == null) {
							domain = privateKey.GetParameters();
						}
					}

					DsaParameterStructure domainParameters = domain as DsaParameterStructure;
					if (domainParameters != null) {
						parameters.P = ToUnsignedBytes(domainParameters.GetP());
						parameters.G = ToUnsignedBytes(domainParameters.GetG());
						parameters.Q = ToUnsignedBytes(domainParameters.GetQ());
					}

					return parameters;
				}
			}
			return null;
		}

		/// <summary>
		/// Signs data with the configured private key and appends a length-prefixed signature blob
		/// to packet: the key algorithm name followed by the signature. The hash follows the curve
		/// for EC keys, is SHA1 by default, and is SHA256 or SHA512 for the rsa-sha2 names.
		/// Certificate algorithm names are reduced to the plain name written into the blob.
		/// </summary>
		protected internal void SignData(PacketBuffer packet, byte[] data, string algorithm) {
			try {
				byte[] signature = null;
				object keyParameters = null;
				string hashName = "SHA1";
				try {
					keyParameters = GetKeyParameters(Context.Handler, false);
					if (keyParameters is CurveKeyPair) {
						CurveKeyPair curveKey = (CurveKeyPair)keyParameters;

						if (curveKey.CurveId == 0) {
							hashName = "SHA256";
						} else if (curveKey.CurveId == 1) {
							hashName = "SHA384";
						} else if (curveKey.CurveId == 2) {
							hashName = "SHA512";
						} else if (curveKey.IsEdwards()) {
							hashName = null;
						}
					}
					if (algorithm.Equals("ssh-rsa-cert-v01@openssh.com")) {
						algorithm = "ssh-rsa";
					} else if (algorithm.Equals("rsa-sha2-256-cert-v01@openssh.com") || algorithm.Equals("rsa-sha2-256")) {
						hashName = "SHA256";
						algorithm = "rsa-sha2-256";
					} else if (algorithm.Equals("rsa-sha2-512-cert-v01@openssh.com") || algorithm.Equals("rsa-sha2-512")) {
						hashName = "SHA512";
						algorithm = "rsa-sha2-512";
					}
					signature = CryptoHelpers.SignMessage(keyParameters, data, hashName);
					// The signer returns r and s joined at equal width. Each half is written as a
					// length-prefixed integer, with a zero byte added when its top bit is set so
					// it is not read as negative; a 64-byte nistp256 result splits into two
					// 32-byte halves.
					if (keyParameters is CurveKeyPair && !((CurveKeyPair)keyParameters).IsEdwards()) {
						PacketBuffer encoded = new PacketBuffer();
						//Split r || s so we can encode the mpint properly
						int half = signature.Length / 2;
						encoded.WriteLengthPrefixed(CryptoHelpers.PrependZeroIfHighBit(ByteUtil.CopyRange(signature, 0, half)));
						encoded.WriteLengthPrefixed(CryptoHelpers.PrependZeroIfHighBit(ByteUtil.CopyRange(signature, half, half)));
						signature = encoded.ToArray();
					}
				} catch (LabeledValue ex) {
					// When a LabeledValue is thrown and the platform security API is on, the data
					// is signed through the key's native handle instead. If that also throws, the
					// first error is rethrown.
					if (SecurityProvider.UsePlatformSecurityApi) {
						try {
							keyParameters = GetKeyParameters(Context.Handler, true);
							if (Context.Handler.GetNativeHandle() != IntPtr.Zero) {
								signature = nsoftware.Sys.Internal.Public.SystemCrypto.SignHash(data, Context.Handler.GetNativeHandle(), 32772);
							}
						} catch {
							throw ex;
						}
					} else {
						throw;
					}
				}

				string keyAlgorithm = "";
				if (keyParameters is RSAParameters) {
					if (!ByteUtil.IsEmptyText(algorithm)) {
						keyAlgorithm = algorithm;
					} else {
						keyAlgorithm = "ssh-rsa";
					}
				} else if (keyParameters is CurveKeyPair) {
					CurveKeyPair curveKey = (CurveKeyPair)keyParameters;
					if (curveKey.CurveId == 0) {
						keyAlgorithm = "ecdsa-sha2-nistp256";
					} else if (curveKey.CurveId == 1) {
						keyAlgorithm = "ecdsa-sha2-nistp384";
					} else if (curveKey.CurveId == 2) {
						keyAlgorithm = "ecdsa-sha2-nistp521";
					} else if (curveKey.CurveId == 3) {
						keyAlgorithm = "ssh-ed25519";
					} else if (curveKey.CurveId == 4) {
						keyAlgorithm = "ssh-ed448";
					}
				} else {
					if (!ByteUtil.IsEmptyText(algorithm)) {
						keyAlgorithm = algorithm;
					} else {
						keyAlgorithm = "ssh-dss";
					}
				}

				// The outer length is the name length plus the signature length plus 8 for their
				// two 4-byte length prefixes; ssh-ed25519 (11 bytes) with a 64-byte signature
				// gives 83.
				packet.WriteInt32(keyAlgorithm.Length + signature.Length + 8);
				packet.WriteAsciiString(keyAlgorithm);
				packet.WriteLengthPrefixed(signature);
			} catch (CryptographicException ex) {
				string message = "Cannot sign data: " + CryptoException.DescribeException(ex);
				throw new CryptoException(1013, message);
			}
		}

		/// <summary>
		/// Sends one data packet to the peer's channel id without checking the window, so callers
		/// size count with ComputeWriteSize. The remote window is reduced by count, and when the
		/// channel has an idle timeout its deadline is pushed forward.
		/// </summary>
		protected internal virtual void SendChannelData(SshChannel channel, byte[] data, int offset, int count) {
			PacketBuffer packet = CreatePacket(94);
			packet.WriteInt32(channel.GetLabel());
			packet.WriteSizedRange(data, offset, count);
			SendPacket(packet);
			channel.ReduceOffset(count);

			if (channel.GetNewLine() > 0) {
				channel.SetWindowSize(ArrayUtil.TickMilliseconds() + channel.GetNewLine() * TimeoutInMilliseconds);
			}
		}

		/// <summary>
		/// Blocking send that splits data into chunks no larger than the remote window and
		/// MaxPacketSize. It waits whenever the window is 0 and fails with 1001 if the connection
		/// or the channel closes meanwhile.
		/// </summary>
		protected internal virtual void SendChannelDataWindowed(SshChannel channel, byte[] data, int offset, int length) {
			int sent = 0;
			int chunk = 0;

			while (sent < length) {
				while (channel.GetOffset() == 0) {
					WaitRemaining();
					if (!IsConnected() || channel.IsClosed()) {
						throw new CryptoException(1001,
							"Cannot send channel data: remote end disconnected before adjusting window.");
					}
				}

				lock (SyncRoot) {
					chunk = channel.ComputeWriteSize(length - sent, MaxPacketSize);
					SendChannelData(channel, data, offset + sent, chunk);
					sent += chunk;
				}
			}
		}

		/// <summary>
		/// Non-blocking send that uses channel.GetExitCode() as the count of bytes sent so far.
		/// Each reason to stop sets a bit in the channel's EOF state and throws 135: bit 1 for key
		/// exchange, bit 0 for an empty remote window, and bit 2 for a socket that would block.
		/// HandleWindowAdjust and ApplyChannelFlags clear these bits again.
		/// </summary>
		protected internal void SendChannelDataNow(SshChannel channel, byte[] data, int offset, int length) {
			channel.SetExitCode(0);

			if (!channel.IsInitialState()) throw new CryptoException(135,
				"The channel is blocked. Please try to send later.");

			while (channel.GetExitCode() < length) {
				if (!IsKeyExchangeComplete()) {
					channel.SetEofState(channel.GetEofState() | 1 << 1);
					throw new CryptoException(135,
						"The channel key-reexchange is started. Please try to send later.");
				}

				if (channel.GetOffset() == 0) {
					channel.SetEofState(channel.GetEofState() | 1 << 0);
					throw new CryptoException(135,
						"The channel's remote window is 0. Please try to send later.");
				}

				int chunk = channel.ComputeWriteSize(length - channel.GetExitCode(), MaxPacketSize);
				PacketBuffer packet = CreatePacket(94);
				packet.WriteInt32(channel.GetLabel());
				packet.WriteSizedRange(data, offset + channel.GetExitCode(), chunk);

				try {
					SendEncryptedPacket(packet, false, true);
				} catch (CryptoException ex) {

					// A 135 from SendEncryptedPacket means the chunk is encrypted and queued, so
					// it is counted as sent before the error goes up. 1133 (rekey wait) and 1130
					// (leftover bytes would block) mean it was not sent, and both are rethrown as
					// 135.
					if (ex.GetErrorCode() == 135) {
						channel.ReduceOffset(chunk);
						channel.SetExitCode(channel.GetExitCode() + chunk);
						channel.SetEofState(channel.GetEofState() | 1 << 2);
					} else if (ex.GetErrorCode() == 1133) {
						channel.SetEofState(channel.GetEofState() | 1 << 1);
						throw new CryptoException(135, "Operation would block");
					} else if (ex.GetErrorCode() == 1130) {
						channel.SetEofState(channel.GetEofState() | 1 << 2);
						throw new CryptoException(135, "Operation would block.");
					}

					throw;
				}

				channel.ReduceOffset(chunk);
				channel.SetExitCode(channel.GetExitCode() + chunk);
			}
		}

		/// <summary>
		/// Writes bytes straight to the socket. On a would-block error, every channel gets bit 2
		/// set and the unwritten tail is kept in PendingOutput: if 60 of 100 bytes went out, the
		/// last 40 are stored. The error is rethrown either way.
		/// </summary>
		protected internal void SendRawData(byte[] data, int length) {
			try {
				Send(data, 0, length);
			} catch (CryptoException ex) {
				if (ex.GetErrorCode() == 135) {
					IEnumerator keys = NetworkHelpers.GetDictionaryKeyEnumerator(Channels);

					while (keys.MoveNext()) {
						SshChannel channel = (SshChannel)NetworkHelpers.GetDictionaryValue(Channels, keys.Current);
						channel.SetEofState(channel.GetEofState() | 1 << 2);
					}

					PendingOutput.Assign(data, InterruptedSendCount(), length - InterruptedSendCount());
				}

				throw;
			}
		}

		/// <summary>
		/// Waits for the next packet whose type is in expectedTypes, passing every other packet to
		/// HandlePacket along the way; an empty list takes the first packet. Context.IsCached marks
		/// that a reply is awaited, which FlushOutput waits on; finally clears it and wakes
		/// waiters.
		/// </summary>
		protected internal PacketBuffer ReceivePacketMatching(byte[] expectedTypes) {
			Context.IsCached = true;
			PacketBuffer packet = null;

			lock (SyncRoot) {
				try {
					while (Context.IsCached) {
						packet = ReceivePacket();
						if (packet != null) {
							// IsCached stays true only if the type matched none of the entries.
							for (int i = 0; i < expectedTypes.Length && Context.IsCached; i++) {
								Context.IsCached = GetPacketType(packet) != expectedTypes[i];
							}

							if (expectedTypes.Length == 0) {
								Context.IsCached = false;
							}

							if (Context.IsCached) {
								HandlePacket(packet);
							}
						}
					}
				} finally {
					Context.IsCached = false;
					NetworkHelpers.PulseAllWaiters(SyncRoot);
				}
			}

			return packet;
		}

		protected internal PacketBuffer SendAndReceive(PacketBuffer packet, byte expectedType) {
			return SendAndExpect(packet, new byte[] {expectedType});
		}

		/// <summary>
		/// The send and the wait happen under one lock acquisition; C# monitors are re-entrant, so
		/// the nested locks in the callees still succeed.
		/// </summary>
		protected internal PacketBuffer SendAndExpect(PacketBuffer packet, byte[] expectedTypes) {
			lock (SyncRoot) {
				SendPacket(packet);
				return ReceivePacketMatching(expectedTypes);
			}
		}

		/// <summary>
		/// Starts a fresh session on the current socket. The algorithm lists are filtered again,
		/// using the FIPS key-exchange filter when that mode is on. Sequence numbers, ciphers,
		/// MACs, compression and parser state return to their unkeyed values with 8-byte blocks,
		/// and all exchange data, channels and queued packets are dropped. The version exchange and
		/// a blocking key exchange then run.
		/// </summary>
		protected internal virtual void ResetSessionState() {
			ChannelsEnabled = false;

			if (SecurityProvider.UseFipsCompliantApi) {
				KexAlgorithmList = SshAlgorithmLists.FilterFipsKeyExchangeAlgorithms(KexAlgorithmList);
			} else {
				KexAlgorithmList = SshAlgorithmLists.FilterKeyExchangeAlgorithms(KexAlgorithmList);
			}

			Context.Names = SshAlgorithmLists.FilterPublicKeyAlgorithms(Context.Names);
			Context.Values = SshAlgorithmLists.FilterCipherAlgorithms(Context.Values);
			Context.Keys = SshAlgorithmLists.FilterMacAlgorithms(Context.Keys);
			Context.Labels = SshAlgorithmLists.FilterCompressionAlgorithms(Context.Labels);

			Context.Total = 0;
			InSequence = 0;
			Context.Transform = null;
			InboundTransform = null;
			Context.Hasher = null;
			InboundMac = null;
			OutMacLength = 0;
			InMacLength = 0;
			Context.Offset = 0;
			CompressBuffer = SecurityProvider.EmptyBytes;
			InflateBuffer = SecurityProvider.EmptyBytes;
			InMacBuffer = SecurityProvider.EmptyBytes;
			Context.Provider = null;
			InboundInflater = null;
			CompressHeaderWritten = false;
			Context.IsDirty = false;
			ReadState = 0;
			Context.Length = 0;
			InRead = 0;
			InDecrypted = 0;
			OutBlockSize = 8;
			Context.Position = 8;

			DhModulus = null;
			DhGenerator = null;
			DhPrivateExponent = null;
			LocalKexValue = null;
			RemoteKexValue = null;
			SharedSecret = null;
			KexHash = null;
			ExchangeHash = null;
			SessionId = null;
			LocalIdentification = "";
			RemoteIdentification = "";
			LocalKexInit = null;
			RemoteKexInit = null;
			HostKeyBlob = null;
			LastChannelId = 0;
			Channels.Clear();
			PacketQueue.Clear();
			ResetState();
			ExchangeVersions();
			StartKeyExchange();
		}

		/// <summary>
		/// Sends LocalVersion as a line, then reads CRLF-terminated lines of up to 1024 characters.
		/// Lines not starting with "SSH-" are collected with their line breaks until a version line
		/// arrives or 64 KiB have built up. A pattern mismatch throws 1002, or is only reported
		/// when FailOnBadSshVersion is off. ReceiveRemoteVersion receives the whole collected text,
		/// including any lines before the version line.
		/// </summary>
		protected internal void ExchangeVersions() {
			SendLocalVersion(LocalVersion);
			LogInfo("Sending local version: \"" + LocalVersion + "\".");
			SendLine(LocalVersion);
			// While single-line mode is on, OnDataReceived ignores incoming bytes, so these text
			// lines never reach the packet parser.
			SetEol(SecurityProvider.CrLfBytes);
			SetSingleLineMode(true);

			string line = null;
			string received = "";
			while (true) {
				line = (string)ReadLine(1024);
				received = received + line;
				if (!line.StartsWith("SSH-") && received.Length < 1024 * 64) {
					received = received + "\r\n";
					continue;
				}

				if (!MatchesVersionPattern(line, Context.Source)) {
					CryptoException error = new CryptoException(1002, "Unrecognized remote SSH version string format: " + line);
					if (FailOnBadSshVersion) {
						throw error;
					}
					ReportError(error);
				}

				break;
			}

			LogInfo("Read remote version string: \"" + line + "\".");
			ReceiveRemoteVersion(received);
			SetSingleLineMode(false);
			SetEol(SecurityProvider.EmptyBytes);
		}

		/// <summary>
		/// Builds KEXINIT: sixteen zero bytes, the name lists (the same cipher, MAC and compression
		/// lists for both directions), two empty language lists, no guessed packet, and an empty
		/// trailing field. The payload from offset 5 goes to SendKexInitPayload before sending.
		/// ConnectionState returns to 0, and the packet is sent as an exchange packet so it does
		/// not wait for state 4.
		/// </summary>
		protected internal void SendKexInit() {
			LogInfo("Preparing algorithm negotiation.");
			PacketBuffer packet = CreatePacket(20);
			packet.WriteZeros(16);
			packet.WriteAsciiString(ByteUtil.JoinWith(KexAlgorithmList, ","));
			packet.WriteAsciiString(ByteUtil.JoinWith(Context.Names, ","));
			packet.WriteAsciiString(ByteUtil.JoinWith(Context.Values, ","));
			packet.WriteAsciiString(ByteUtil.JoinWith(Context.Values, ","));
			packet.WriteAsciiString(ByteUtil.JoinWith(Context.Keys, ","));
			packet.WriteAsciiString(ByteUtil.JoinWith(Context.Keys, ","));
			packet.WriteAsciiString(ByteUtil.JoinWith(Context.Labels, ","));
			packet.WriteAsciiString(ByteUtil.JoinWith(Context.Labels, ","));
			packet.WriteAsciiString("");
			packet.WriteAsciiString("");
			packet.WriteBool(false);
			packet.WriteLengthPrefixed(SecurityProvider.EmptyBytes);
			SendKexInitPayload(packet.CopyFrom(5));
			ConnectionState = 0;
			LogInfo("Sending local enabled algorithm list.");
			LogAlgorithms(true, KexAlgorithmList, Context.Names, Context.Values, Context.Keys, Context.Labels);
			SendPacketEx(packet, true);
		}

		public void SetHostKeyBlob(byte[] blob) {
			HostKeyBlob = blob;
		}

		public BigNumber GetLocalKexValue() {
			return LocalKexValue;
		}

		/// <summary>
		/// Parses the hex text and treats the value as the private exponent, recomputing the public
		/// value at once.
		/// </summary>
		public void SetPrivateExponentFromHex(string hex) {
			SendDhPublic(new BigNumber(hex, 16));
		}

		public string GetPrivateExponentHex() {
			return DhPrivateExponent != null ? DhPrivateExponent.ToRadixString(16) : "";
		}

		/// <summary>
		/// For the fixed-group methods, loads the group's hex modulus, generator 2, its bit size
		/// and the matching hash. It then draws a random private value of bits / 8 bytes, such as
		/// 256 bytes for the 2048-bit groups, and passes it to SendDhPublic.
		/// </summary>
		public void GenerateDhKey() {
			int bits = 0;
			try {
				if (NegotiatedKex.Equals(SshAlgorithmLists.KexGroup1Sha1)) {
					DhModulus = new BigNumber(
						"FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF",
						16);
					DhGenerator = new BigNumber("2", 10);
					bits = 1024;
					KexHash = CryptoHelpers.CreateHashAlgorithm("SHA1");
				} else if (NegotiatedKex.Equals(SshAlgorithmLists.KexGroup14Sha1)) {
					DhModulus = new BigNumber(
						"FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AACAA68FFFFFFFFFFFFFFFF",
						16);
					DhGenerator = new BigNumber("2", 10);
					bits = 2048;
					KexHash = CryptoHelpers.CreateHashAlgorithm("SHA1");
				} else if (NegotiatedKex.Equals(SshAlgorithmLists.KexGroup14Sha256)) {
					DhModulus = new BigNumber(
						"FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AACAA68FFFFFFFFFFFFFFFF",
						16);
					DhGenerator = new BigNumber("2", 10);
					bits = 2048;
					KexHash = CryptoHelpers.CreateHashAlgorithm("SHA256");
				} else if (NegotiatedKex.Equals(SshAlgorithmLists.KexGroup16Sha512)) {
					DhModulus = new BigNumber(
						"FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AAAC42DAD33170D04507A33A85521ABDF1CBA64ECFB850458DBEF0A8AEA71575D060C7DB3970F85A6E1E4C7ABF5AE8CDB0933D71E8C94E04A25619DCEE3D2261AD2EE6BF12FFA06D98A0864D87602733EC86A64521F2B18177B200CBBE117577A615D6C770988C0BAD946E208E24FA074E5AB3143DB5BFCE0FD108E4B82D120A92108011A723C12A787E6D788719A10BDBA5B2699C327186AF4E23C1A946834B6150BDA2583E9CA2AD44CE8DBBBC2DB04DE8EF92E8EFC141FBECAA6287C59474E6BC05D99B2964FA090C3A2233BA186515BE7ED1F612970CEE2D7AFB81BDD762170481CD0069127D5B05AA993B4EA988D8FDDC186FFB7DC90A6C08F4DF435C934063199FFFFFFFFFFFFFFFF",
						16);
					DhGenerator = new BigNumber("2", 10);
					bits = 4096;
					KexHash = CryptoHelpers.CreateHashAlgorithm("SHA512");
				} else if (NegotiatedKex.Equals(SshAlgorithmLists.KexGroup18Sha512)) {
					DhModulus = new BigNumber(
						"FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AAAC42DAD33170D04507A33A85521ABDF1CBA64ECFB850458DBEF0A8AEA71575D060C7DB3970F85A6E1E4C7ABF5AE8CDB0933D71E8C94E04A25619DCEE3D2261AD2EE6BF12FFA06D98A0864D87602733EC86A64521F2B18177B200CBBE117577A615D6C770988C0BAD946E208E24FA074E5AB3143DB5BFCE0FD108E4B82D120A92108011A723C12A787E6D788719A10BDBA5B2699C327186AF4E23C1A946834B6150BDA2583E9CA2AD44CE8DBBBC2DB04DE8EF92E8EFC141FBECAA6287C59474E6BC05D99B2964FA090C3A2233BA186515BE7ED1F612970CEE2D7AFB81BDD762170481CD0069127D5B05AA993B4EA988D8FDDC186FFB7DC90A6C08F4DF435C93402849236C3FAB4D27C7026C1D4DCB2602646DEC9751E763DBA37BDF8FF9406AD9E530EE5DB382F413001AEB06A53ED9027D831179727B0865A8918DA3EDBEBCF9B14ED44CE6CBACED4BB1BDB7F1447E6CC254B332051512BD7AF426FB8F401378CD2BF5983CA01C64B92ECF032EA15D1721D03F482D7CE6E74FEF6D55E702F46980C82B5A84031900B1C9E59E7C97FBEC7E8F323A97A7E36CC88BE0F1D45B7FF585AC54BD407B22B4154AACC8F6D7EBF48E1D814CC5ED20F8037E0A79715EEF29BE32806A1D58BB7C5DA76F550AA3D8A1FBFF0EB19CCB1A313D55CDA56C9EC2EF29632387FE8D76E3C0468043E8F663F4860EE12BF2D5B0B7474D6E694F91E6DBE115974A3926F12FEE5E438777CB6A932DF8CD8BEC4D073B931BA3BC832B68D9DD300741FA7BF8AFC47ED2576F6936BA424663AAB639C5AE4F5683423B4742BF1C978238F16CBE39D652DE3FDB8BEFC848AD922222E04A4037C0713EB57A81A23F0C73473FC646CEA306B4BCBC8862F8385DDFA9D4B7FA2C087E879683303ED5BDD3A062B3CF5B3A278A66D2A13F83F44F82DDF310EE074AB6A364597E899A0255DC164F31CC50846851DF9AB48195DED7EA1B1D510BD7EE74D73FAF36BC31ECFA268359046F4EB879F924009438B481C6CD7889A002ED5EE382BC9190DA6FC026E479558E4475677E9AA9E3050E2765694DFC81F56E880B96E7160C980DD98EDD3DFFFFFFFFFFFFFFFFF",
						16);
					DhGenerator = new BigNumber("2", 10);
					bits = 8192;
					KexHash = CryptoHelpers.CreateHashAlgorithm("SHA512");
				}
			} catch (CryptographicException ex) {
				string message = "Cannot generate X: " + CryptoException.DescribeException(ex);
				throw new CryptoException(1006, message);
			}

			SendDhPublic(new BigNumber(CryptoHelpers.GenerateRandomBytes(bits / 8)));
		}


		/// <summary>
		/// Stores value as DhPrivateExponent and passes DhGenerator^value mod DhModulus to
		/// SetSharedSecret; DhModulus and DhGenerator must already be set.
		/// </summary>
		public void SendDhPublic(BigNumber value) {
			DhPrivateExponent = value;
			SetSharedSecret(DhGenerator.ModPow(DhPrivateExponent, DhModulus));
		}

		/// <summary>
		/// Passes the raw KEXINIT to ReceiveKexInit, skips the 16-byte prefix, negotiates each
		/// algorithm slot against the local list, and reads and ignores the language lists. AEAD
		/// ciphers carry their own authentication, so their MAC is fixed to "none" without
		/// negotiating. If the peer says a guessed packet follows and its first kex or host-key
		/// name is not the negotiated one, KexGuessWrong is set.
		/// </summary>
		protected internal virtual void ReadKexInit(PacketBuffer packet) {
			LogInfo("Reading remote enabled algorithm list.");
			ReceiveKexInit(packet.ToArray());
			packet.ReadBytes(16);
			string[] kexAlgorithms = ByteUtil.SplitOn(packet.ReadString(), ",");
			string[] hostKeyAlgorithms = ByteUtil.SplitOn(packet.ReadString(), ",");
			string[] clientCiphers = ByteUtil.SplitOn(packet.ReadString(), ",");
			string[] serverCiphers = ByteUtil.SplitOn(packet.ReadString(), ",");
			string[] clientMacs = ByteUtil.SplitOn(packet.ReadString(), ",");
			string[] serverMacs = ByteUtil.SplitOn(packet.ReadString(), ",");
			string[] clientCompression = ByteUtil.SplitOn(packet.ReadString(), ",");
			string[] serverCompression = ByteUtil.SplitOn(packet.ReadString(), ",");
			LogAlgorithms(false, kexAlgorithms, hostKeyAlgorithms, clientCiphers, clientMacs, clientCompression);
			NegotiatedKex = NegotiateAlgorithm(KexAlgorithmList, kexAlgorithms, "key exchange");
			NegotiatedHostKeyAlgorithm = NegotiateAlgorithm(Context.Names, hostKeyAlgorithms, "server host key");
			ClientCipherAlgorithm = NegotiateAlgorithm(Context.Values, clientCiphers, "client encryption");
			ServerCipherAlgorithm = NegotiateAlgorithm(Context.Values, serverCiphers, "server encryption");

			if (IsAeadCipher(ClientCipherAlgorithm)) {
				ClientMacAlgorithm = "none";
			} else {
				ClientMacAlgorithm = NegotiateAlgorithm(Context.Keys, clientMacs, "client MAC");
			}

			if (IsAeadCipher(ServerCipherAlgorithm)) {
				ServerMacAlgorithm = "none";
			} else {
				ServerMacAlgorithm = NegotiateAlgorithm(Context.Keys, serverMacs, "server MAC");
			}

			ClientCompressionAlgorithm = NegotiateAlgorithm(Context.Labels, clientCompression, "client compression");
			ServerCompressionAlgorithm = NegotiateAlgorithm(Context.Labels, serverCompression, "server compression");
			packet.ReadString();
			packet.ReadString();
			KexGuessWrong = false;
			bool firstKexFollows = packet.ReadBool();

			if (firstKexFollows) {
				if (!ByteUtil.SameIgnoringCase(NegotiatedKex, kexAlgorithms[0]) ||
					!ByteUtil.SameIgnoringCase(NegotiatedHostKeyAlgorithm, hostKeyAlgorithms[0])) {
					KexGuessWrong = true;
				}
			}

			LogInfo("Algorithm negotiation complete.");
		}

		public void SetSendLocalKeys(bool value) {
			SendLocalKeysAfterRemote = value;
		}

		public bool GetSendLocalKeys() {
			return SendLocalKeysAfterRemote;
		}

		public void SetRekeyThreshold(long value) {
			RekeyThreshold = value;
		}

		public long GetRekeyThreshold() {
			return RekeyThreshold;
		}

		/// <summary>
		/// Sends KEXINIT, turns data acceptance on, and blocks on the monitor until NEWKEYS brings
		/// ConnectionState to 4, throwing 1001 if the connection drops first.
		/// </summary>
		protected internal void StartKeyExchange() {
			if (!IsConnected()) throw new CryptoException(1001, "Action impossible while not connected.");
			lock (SyncRoot) {
				LogInfo("Beginning key exchange.");
				SendKexInit();
				SetAcceptData(true);

				while (ConnectionState != 4) {
					if (!IsConnected()) {
						throw new CryptoException(1001, "Other end disconnected during key negotiation.");
					}

					WaitRemaining();
				}
			}
		}

		/// <summary>
		/// Drops any text before the first "SSH-", found case-insensitively: "Welcome\r\nSSH-2.0-x"
		/// becomes "SSH-2.0-x". Text without it, or starting with it, is returned unchanged.
		/// </summary>
		private string TrimIdentification(string identification) {
			int start = identification.ToUpper().IndexOf("SSH-");

			if (start > 0) {
				return ByteUtil.SubstringFrom(identification, start);
			}

			return identification;
		}

		/// <summary>
		/// After the ResetKexState hook, hashes both trimmed version strings, both KEXINIT payloads
		/// and the host key blob. It then adds method-specific values: for group exchange, the size
		/// request (min and max only without GexSkipRange), modulus, generator, both public values
		/// and the secret; for elliptic-curve methods, the two byte strings and the secret; for
		/// fixed groups, both public values and the secret. The first result also becomes
		/// SessionId.
		/// </summary>
		protected internal void ComputeExchangeHash() {
			ResetKexState();
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteAsciiString(TrimIdentification(LocalIdentification));
			buffer.WriteAsciiString(TrimIdentification(RemoteIdentification));
			buffer.WriteLengthPrefixed(LocalKexInit);
			buffer.WriteLengthPrefixed(RemoteKexInit);
			buffer.WriteLengthPrefixed(HostKeyBlob);
			if (SshAlgorithmLists.IsGroupExchange(NegotiatedKex)) {
				if (!GexSkipRange) {
					buffer.WriteInt32(GexMinBits);
				}
				buffer.WriteInt32(GexPreferredBits);
				if (!GexSkipRange) {
					buffer.WriteInt32(GexMaxBits);
				}
				buffer.WriteLengthPrefixed(DhModulus.ToBigEndianBytes());
				buffer.WriteLengthPrefixed(DhGenerator.ToBigEndianBytes());
				buffer.WriteLengthPrefixed(LocalKexValue.ToBigEndianBytes());
				buffer.WriteLengthPrefixed(RemoteKexValue.ToBigEndianBytes());

				buffer.WriteLengthPrefixed(SharedSecret.ToBigEndianBytes());
			} else if (SshAlgorithmLists.IsEcdhOrCurve25519(NegotiatedKex)) {
				buffer.WriteLengthPrefixed(ExtraKexValueB);
				buffer.WriteLengthPrefixed(ExtraKexValueA);
				buffer.WriteLengthPrefixed(SharedSecret.ToBigEndianBytes());
			} else {
				buffer.WriteLengthPrefixed(LocalKexValue.ToBigEndianBytes());
				buffer.WriteLengthPrefixed(RemoteKexValue.ToBigEndianBytes());
				buffer.WriteLengthPrefixed(SharedSecret.ToBigEndianBytes());
			}

			try {
				ExchangeHash = KexHash.ComputeHash(buffer.ToArray());
			} catch (CryptographicException ex) {
				string message = "Failed to generate exchange hash: " + CryptoException.DescribeException(ex);
				throw new CryptoException(1011, message);
			}

			if (SessionId == null) {
				SessionId = ExchangeHash;
			}
		}

		/// <summary>
		/// Computed lazily on the first call and cached in ExchangeHash afterwards.
		/// </summary>
		public byte[] GetExchangeHash() {
			if (ExchangeHash == null) {
				ComputeExchangeHash();
			}
			return ExchangeHash;
		}

		public byte[] GetSessionId() {
			if (SessionId == null) {
				ComputeExchangeHash();
			}
			return SessionId;
		}

		/// <summary>
		/// Derives six values with the letters A to F: IVs from A and B, encryption keys from C and
		/// D, and MAC keys from E and F, sized by the MAC and Context.UseHash. MAC keys are skipped
		/// for AEAD ciphers.
		/// </summary>
		protected internal void DeriveKeys() {
			ClientIv = DeriveKey('A', CipherSizes.GetBlockSize(ClientCipherAlgorithm));
			ClientEncryptionKey = DeriveKey('C', CipherSizes.GetKeySize(ClientCipherAlgorithm));

			if (!IsAeadCipher(ClientCipherAlgorithm)) ClientIntegrityKey = DeriveKey('E', CipherSizes.GetMacSize(ClientMacAlgorithm, Context.UseHash));

			ServerIv = DeriveKey('B', CipherSizes.GetBlockSize(ServerCipherAlgorithm));
			ServerEncryptionKey = DeriveKey('D', CipherSizes.GetKeySize(ServerCipherAlgorithm));

			if (!IsAeadCipher(ServerCipherAlgorithm)) ServerIntegrityKey = DeriveKey('F', CipherSizes.GetMacSize(ServerMacAlgorithm, Context.UseHash));
		}

		/// <summary>
		/// Hashes the length-prefixed shared secret, the exchange hash, the letter and the session
		/// id. While the result is shorter than size, it hashes the secret, the exchange hash and
		/// all key bytes so far, and appends the new digest. With SHA1 (20 bytes) and size 32, the
		/// first round fills 20, the second adds 12 of its 20 bytes, and the loop ends at 40 ≥ 32.
		/// </summary>
		public byte[] DeriveKey(char letter, int size) {
			try {
				byte[] key = new byte[size];
				byte[] exchangeHash = GetExchangeHash();
				byte[] secret = SharedSecret.ToBigEndianBytes();
				PacketBuffer buffer = new PacketBuffer();
				buffer.WriteLengthPrefixed(secret);
				buffer.WriteBytes(exchangeHash);
				buffer.WriteByte((byte)letter);
				buffer.WriteBytes(SessionId);
				byte[] digest = KexHash.ComputeHash(buffer.ToArray());
				int filled = Math.Min(digest.Length, size);
				ArrayUtil.CopyElements(digest, 0, key, 0, filled);

				while (filled < key.Length) {
					buffer = new PacketBuffer();
					buffer.WriteLengthPrefixed(secret);
					buffer.WriteBytes(exchangeHash);
					buffer.WriteRange(key, 0, filled);
					digest = KexHash.ComputeHash(buffer.ToArray());
					ArrayUtil.CopyElements(digest, 0, key, filled, Math.Min(size - filled, digest.Length));
					filled += digest.Length;
				}

				return key;
			} catch (CryptographicException ex) {
				string message = string.Concat(new object[] {"Failed to calculate key '", letter, "': ", CryptoException.DescribeException(ex)});
				throw new CryptoException(1012, message);
			}
		}

		/// <summary>
		/// Installs an outbound cipher, MAC and compression. MAC names are read by joining the
		/// first two dash parts: "hmac-sha1" gives hmacsha1, "hmac-sha2-512" gives hmacsha512, and
		/// "hmac-sha2-256" gives hmacsha256. An etm last part turns on ETM, and "-96" anywhere cuts
		/// the MAC to 12 bytes; otherwise the length is the hash size in bits divided by 8, 20
		/// bytes for SHA1.
		/// </summary>
		protected internal void SetupOutboundCrypto(string cipher, byte[] iv, byte[] key, string mac, byte[] macKey, string compression) {
			try {
				OutboundIv = null;

				Context.Transform = CreateCipherTransform(cipher, 1, key, iv);
				OutBlockSize = CryptoHelpers.GetOutputBlockSize(Context.Transform);
				// For the arcfour ciphers, the first 1536 keystream bytes are run through and
				// discarded before use; errors in that step are ignored.
				if (cipher.Equals("arcfour128") ||
					cipher.Equals("arcfour256")) {
					try {
						Context.Transform.TransformBlock(new byte[1536], 0, 1536, new byte[1536], 0);
					} catch (Exception) {
					}
				}

				if (mac.Equals("none")) {
					Context.Hasher = null;
					OutMacLength = 0;
				} else {
					string[] parts = ByteUtil.SplitOn(mac, "-");

					string hmacName = ByteUtil.JoinRange("", parts, 0, 2);
					if (hmacName.Equals("hmacsha2")) {
						if (parts.Length >= 3 &&
							!parts[2].Equals("256")) {
							hmacName = "hmacsha" + parts[2];
						} else {
							hmacName = "hmacsha256";
						}
					}
					OutboundEtm = parts[parts.Length - 1].Equals("etm@openssh.com");

					Context.Hasher = null;
					if (CryptoProviderBase.GetProvider() is DefaultCryptoProvider) {
						try {
							Context.Hasher = CryptoHelpers.CreateKeyedHashAlgorithmWithOption(hmacName, true) ;
						} catch (Exception) {
							// HMAC with SHA-2 not implemented!
						}
					}

					if (Context.Hasher == null) {
						Context.Hasher = CryptoHelpers.CreateKeyedHashAlgorithm(hmacName);
					}

					CryptoHelpers.SetHmacKey(Context.Hasher, macKey);
					OutMacLength = CryptoHelpers.GetHashSize(Context.Hasher);

					int truncated = mac.IndexOf("-96");
					if (truncated > -1) {
						OutMacLength = 96;
					}

					OutMacLength /= 8;
				}

				// Only plain "zlib" starts compression here; the delayed variant is switched on
				// later by EnableCompression from the NEWKEYS handler.
				if (compression.Equals("zlib")) {
					Context.Provider = new Deflater();
					CompressBuffer = new byte[65536];
				} else {
					Context.Provider = null;
					CompressBuffer = null;
				}

				CompressHeaderWritten = false;
			} catch (CryptographicException ex) {
				string message = "Error calculating encryption keyset: " + CryptoException.DescribeException(ex);
				throw new CryptoException(1006, message);
			}
		}

		/// <summary>
		/// Builds the transform for one direction (0 inbound, anything else outbound) and sets that
		/// direction's IV field. AES-GCM and chacha20-poly1305 get a GcmPacketTransform, refused
		/// with 702 in FIPS mode; for chacha the IV field is the current sequence number as 8
		/// bytes. A -ctr name loses its suffix ("aes128-ctr" becomes "aes128") and runs in ECB as a
		/// keystream generator, so both directions get an encryptor and the IV field holds the
		/// counter. Other names use CBC without padding and a null IV field.
		/// </summary>
		protected internal ICryptoTransform CreateCipherTransform(string cipher, int direction, byte[] key, byte[] iv) {

			SymmetricAlgorithm algorithm = null;
			bool counterMode = false;
			byte[] effectiveIv = iv;
			if (cipher.EndsWith("-gcm@openssh.com") && cipher.StartsWith("aes")) {
				if (SecurityProvider.UseFipsCompliantApi) throw new CryptoException(702,
						"Could not create symmetric algorithm: " + cipher + ". Not supported in FIPS mode.");

				if (direction == 0) InboundIv = (byte[])iv.Clone(); else OutboundIv = (byte[])iv.Clone();
				return new GcmPacketTransform(key, effectiveIv, 128, direction != 0, false);
			} else if (cipher.ToLower().Equals("chacha20-poly1305@openssh.com")) {
				if (SecurityProvider.UseFipsCompliantApi) throw new CryptoException(702,
						"Could not create symmetric algorithm: " + cipher + ". Not supported in FIPS mode.");

				if (direction == 0) InboundIv = ByteUtil.Int64ToBytes(InSequence & 0xFFFFFFFFL); else OutboundIv = ByteUtil.Int64ToBytes(Context.Total & 0xFFFFFFFFL);
				return new GcmPacketTransform(key, effectiveIv, 128, direction != 0, true);
			} else {
				if (cipher.EndsWith("-ctr")) {
					cipher = ByteUtil.Slice(cipher, 0, cipher.Length - 4);
					// With the default provider, the provider-specific algorithm is tried first;
					// if it throws, the generic one is used.
					if (CryptoProviderBase.GetProvider() is DefaultCryptoProvider) {
						try {
							algorithm = CryptoHelpers.CreateSymmetricAlgorithmWithProvider(cipher, 2);
						} catch (Exception) {
							// CTR mode is not supported!
						}
					}

					if (algorithm == null) algorithm = CryptoHelpers.CreateSymmetricAlgorithm(cipher);

					CryptoHelpers.SetCipherMode(algorithm, CipherMode.ECB);
					effectiveIv = null;
					counterMode = true;
				} else {
					if (CryptoProviderBase.GetProvider() is DefaultCryptoProvider) {
						try {
							algorithm = CryptoHelpers.CreateSymmetricAlgorithmWithProvider(cipher, 2);
						} catch (Exception) {
						}
					}

					if (algorithm == null) algorithm = CryptoHelpers.CreateSymmetricAlgorithm(cipher);

					CryptoHelpers.SetCipherMode(algorithm, CipherMode.CBC);
				}

				CryptoHelpers.SetPaddingMode(algorithm, PaddingMode.None);

				if (direction == 0) {
					if (counterMode) {
						InboundIv = (byte[])iv.Clone();
						return algorithm.CreateEncryptor(key, effectiveIv);
					}

					InboundIv = null;
					return algorithm.CreateDecryptor(key, effectiveIv);
				}

				if (counterMode) {
					OutboundIv = (byte[])iv.Clone();
				} else {
					OutboundIv = null;
				}

				return algorithm.CreateEncryptor(key, effectiveIv);
			}
		}

		/// <summary>
		/// Mirror of SetupOutboundCrypto for received packets. Context.Position becomes the inbound
		/// block size, which the parser reads as the first chunk, and InMacBuffer is sized to the
		/// MAC length. Context.IsDirty is cleared, so the next compressed packet must start with a
		/// valid zlib header.
		/// </summary>
		protected internal void SetupInboundCrypto(string cipher, byte[] iv, byte[] key, string mac, byte[] macKey, string compression) {
			try {
				InboundIv = null;

				InboundTransform = CreateCipherTransform(cipher, 0, key, iv);
				Context.Position = CryptoHelpers.GetOutputBlockSize(InboundTransform);
				if (cipher.Equals("arcfour128") ||
					cipher.Equals("arcfour256")) {
					try {
						InboundTransform.TransformBlock(new byte[1536], 0, 1536, new byte[1536], 0);
					} catch (Exception) {
					}
				}

				if (mac.Equals("none")) {
					InboundMac = null;
					InMacLength = 0;
				} else {
					string[] parts = ByteUtil.SplitOn(mac, "-");

					string hmacName = ByteUtil.JoinRange("", parts, 0, 2);
					if (hmacName.Equals("hmacsha2")) {
						if (parts.Length >= 3 &&
							!parts[2].Equals("256")) {
							hmacName = "hmacsha" + parts[2];
						} else {
							hmacName = "hmacsha256";
						}
					}
					InboundEtm = parts[parts.Length - 1].Equals("etm@openssh.com");

					InboundMac = null;
					if (CryptoProviderBase.GetProvider() is DefaultCryptoProvider) {
						try {
							InboundMac = CryptoHelpers.CreateKeyedHashAlgorithmWithOption(hmacName, true);
						} catch (Exception) {
							// HMAC with SHA-2 not implemented!
						}
					}

					if (InboundMac == null) InboundMac = CryptoHelpers.CreateKeyedHashAlgorithm(hmacName);

					CryptoHelpers.SetHmacKey(InboundMac, macKey);
					InMacLength = CryptoHelpers.GetHashSize(InboundMac);

					int truncated = mac.IndexOf("-96");
					if (truncated > -1) {
						InMacLength = 96;
					}

					InMacLength /= 8;
				}

				InMacBuffer = new byte[InMacLength];

				if (compression.Equals("zlib")) {
					InboundInflater = new Inflater();
					InflateBuffer = new byte[65536];
				} else {
					InboundInflater = null;
					InflateBuffer = null;
				}

				Context.IsDirty = false;
			} catch (CryptographicException ex) {
				string message = "Error calculating decryption keyset: " + CryptoException.DescribeException(ex);
				throw new CryptoException(1006, message);
			}
		}

		/// <summary>
		/// With a counter, builds a keystream from consecutive counter values, encrypts it and XORs
		/// it with the input; without one, hands the data to the transform directly. For count 40
		/// and a 16-byte counter, 3 blocks (48 bytes) are made, the counter advances by 3 and the
		/// last 8 keystream bytes are dropped. The counter therefore stays aligned only when count
		/// is a whole number of blocks.
		/// </summary>
		protected internal int TransformData(ICryptoTransform transform, byte[] counter, byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			if (counter != null) {
				int blocks =
					(count + counter.Length - 1) / counter.Length;
				byte[] keyStream = new byte[blocks * counter.Length];
				for (int i = 0; i < blocks; i++) {
					ArrayUtil.CopyElements(counter, 0, keyStream, counter.Length * i, counter.Length);
					IncrementCounter(counter);
				}
				transform.TransformBlock(keyStream, 0, keyStream.Length, keyStream, 0);

				for (int i = 0; i < count; i++) {
					output[outputOffset + i] = (byte)(keyStream[i] ^ input[inputOffset + i]);
				}

				return count;
			} else {
				return transform.TransformBlock(input, inputOffset, count, output, outputOffset);
			}
		}

		/// <summary>
		/// Adds 1 to a big-endian counter with carry: 00 FF becomes 01 00, and all FF bytes wrap to
		/// all zeros.
		/// </summary>
		public static void IncrementCounter(byte[] counter) {
			for (int i = counter.Length - 1; i >= 0; i--) {
				if ((counter[i] & 0xFF) == 0xFF) {
					counter[i] = 0;
				} else {
					counter[i] = (byte)(counter[i] + 1);
					break;
				}
			}
		}

		/// <summary>
		/// Returns 0 when no key is set or the key lacks a private part, otherwise the key type
		/// GetKeyParameters switches on (1 RSA, 3 EC, 4 Edwards).
		/// </summary>
		protected internal int GetHostKeyKind() {
			if (!(Context.Handler == null ? false : Context.Handler.IsPrivateKeyAvailable())) {
				return 0;
			}

			return Context.Handler.GetKeyType();
		}

		/// <summary>
		/// Encodes a certificate's public key in SSH wire form: ssh-rsa with e then n; Edwards
		/// names with the raw point; ecdsa-sha2-&lt;curve&gt; with the curve name and point; any
		/// other key as its DSA integers p, q, g and y.
		/// </summary>
		protected internal byte[] EncodeHostKey(Certificate certificate) {
			PacketBuffer buffer = new PacketBuffer();
			object keyParameters = GetKeyParameters(certificate, true);
			if (keyParameters is RSAParameters) {
				RSAParameters rsaParameters = (RSAParameters)keyParameters;

				buffer.WriteAsciiString("ssh-rsa");
				buffer.WriteLengthPrefixed(new BigNumber(1, rsaParameters.Exponent).ToBigEndianBytes());
				buffer.WriteLengthPrefixed(new BigNumber(1, rsaParameters.Modulus).ToBigEndianBytes());
			} else if (keyParameters is CurveKeyPair) {
				CurveKeyPair curveKey = (CurveKeyPair)keyParameters;

				if (curveKey.IsEdwards()) {
					buffer.WriteAsciiString(curveKey.CurveId == 3 ? "ssh-ed25519" : "ssh-ed448");
					buffer.WriteLengthPrefixed(curveKey.PublicKey);
				} else {
					string curveName = EcKey.GetCurveName(curveKey.CurveId);
					buffer.WriteAsciiString("ecdsa-sha2-" + curveName);
					buffer.WriteAsciiString(curveName);
					buffer.WriteLengthPrefixed(curveKey.GetSignatureBytes(false));
				}
			} else {
				DSAParameters dsaParameters = (DSAParameters)keyParameters;

				buffer.WriteAsciiString("");
				buffer.WriteLengthPrefixed(new BigNumber(1, dsaParameters.P).ToBigEndianBytes());
				buffer.WriteLengthPrefixed(new BigNumber(1, dsaParameters.Q).ToBigEndianBytes());
				buffer.WriteLengthPrefixed(new BigNumber(1, dsaParameters.G).ToBigEndianBytes());
				buffer.WriteLengthPrefixed(new BigNumber(1, dsaParameters.Y).ToBigEndianBytes());
			}
			return buffer.ToArray();
		}

		/// <summary>
		/// Raw key encoding for the plain RSA and DSA names and for EC and Edwards keys; for any
		/// other case, the certificate's own bytes.
		/// </summary>
		protected internal byte[] GetHostKeyBlob(string algorithm) {
			if (ByteUtil.SameIgnoringCase("ssh-rsa", algorithm) ||
				ByteUtil.SameIgnoringCase("ssh-dss", algorithm) || GetHostKeyKind() == 3 || GetHostKeyKind() == 4) {
				return EncodeHostKey(Context.Handler);
			}

			return GetPrivateKey().GetCertificateBytes();
		}

		/// <summary>
		/// Finds a free local id by counting up from LastChannelId modulo GetMaxChannelCount,
		/// skipping ids in use, and throws 1020 after a full circle. With LastChannelId 1023 and a
		/// limit of 1024, the next candidate is 0; the first channel of a session gets 1. The
		/// channel starts with Context.ActiveCount as its window and MaxPacketSize as its packet
		/// limit.
		/// </summary>
		public virtual SshChannel OpenChannel(string channelType) {
			int channelId = LastChannelId;
			do {
				channelId = (channelId + 1) % GetMaxChannelCount();
				if (channelId == LastChannelId) {
					throw new CryptoException(1020, "No channels available.");
				}
			} while (NetworkHelpers.GetDictionaryValue(Channels, "" + channelId) != null);

			LastChannelId = channelId;

			LogInfo(string.Concat(new object[] {"Attempting to open \"", channelType, "\" channel [", channelId, "]."}));
			SshChannel channel = CreateChannel(this, channelType, "" + channelId);
			channel.InitializeWindow(channelId, Context.ActiveCount, MaxPacketSize);
			NetworkHelpers.SetDictionaryValue(Channels, "" + channelId, channel);
			return channel;
		}

		/// <summary>
		/// Answers a peer's open request. A local id is reserved as in OpenChannel, even if the
		/// request is then refused. OnChannelOpenRequest decides: a refusal sends type 92 with
		/// reason code 2. An acceptance creates the channel with a 1 MiB window and 16 KiB packets,
		/// records the peer's id, window and packet size, and sends type 91.
		/// </summary>
		protected internal virtual void HandleChannelOpen(PacketBuffer packet) {
			int channelId = LastChannelId;
			do {
				channelId = (channelId + 1) % GetMaxChannelCount();
				if (channelId == LastChannelId) {
					throw new CryptoException(1020, "No channels available.");
				}
			} while (NetworkHelpers.GetDictionaryValue(Channels, "" + channelId) != null);

			LastChannelId = channelId;
			string channelType = packet.ReadString();
			int senderChannel = packet.ReadInt32();
			long initialWindow = packet.ReadInt32();
			int maxPacket = packet.ReadInt32();
			byte[] extraData = packet.SliceBytes(packet.GetPosition(), packet.GetLength() -
				packet.GetPosition());
			// One-element array so the callback can set the answer.
			bool[] accepted = new bool[1];

			OnChannelOpenRequest("" + channelId, channelType, extraData, accepted);

			if (!accepted[0]) {
				packet = CreatePacket(92);
				packet.WriteInt32(senderChannel);
				packet.WriteInt32(2);
				packet.WriteAsciiString("Connection denied by software.");
				packet.WriteAsciiString("");
			} else {
				SshChannel channel = CreateChannel(this, channelType, "" + channelId);
				channel.InitializeWindow(LastChannelId, 1048576, 16384);
				channel.SetPacketParameters(senderChannel, initialWindow, maxPacket);
				NetworkHelpers.SetDictionaryValue(Channels, "" + channelId, channel);

				packet = CreatePacket(91);
				packet.WriteInt32(channel.GetLabel());
				packet.WriteInt32(channel.GetRequestCount());
				packet.WriteInt32(channel.GetLocalWindow());
				packet.WriteInt32(channel.GetAvailableBytes());
				OnChannelOpened(channel);
			}

			SendPacket(packet);
		}

		/// <summary>
		/// Factory hook; subclasses may return their own channel type.
		/// </summary>
		protected internal virtual SshChannel CreateChannel(SshTransport transport, string channelType, string channelId) {
			return new SshChannel(transport, channelType, "" + channelId);
		}

		protected internal SshChannel GetChannel(string channelId) {
			if (!Channels.ContainsKey(channelId)) {
				throw new CryptoException(1021, "Invalid channel id.");
			}

			return (SshChannel)NetworkHelpers.GetDictionaryValue(Channels, channelId);
		}

		/// <summary>
		/// Reads the recipient id and finds its channel; an unknown id returns null with
		/// IgnoreInvalidPackets and throws 1023 otherwise. With consumeWindow, the whole packet
		/// length is charged against the local window. Once the window reaches 0 or less, an adjust
		/// is sent at once unless a rekey is running, keys are not in use or the channel is
		/// inactive; in those cases the NEWKEYS handler catches up.
		/// </summary>
		protected internal SshChannel GetChannelFromPacket(PacketBuffer packet, bool consumeWindow) {
			string channelId = "" + packet.ReadInt32();

			if (!Channels.ContainsKey(channelId)) {
				if (IgnoreInvalidPackets) {
					return null;
				} else {
					throw new CryptoException(1023, "Received channel message with an invalid channel id.");
				}
			}

			SshChannel channel = (SshChannel)NetworkHelpers.GetDictionaryValue(Channels, channelId);
			if (consumeWindow) {
				int length = packet.GetLength();
				channel.ConsumeWindow(length);

				if (channel.GetLocalWindow() <= 0) {
					if (!RekeyInProgress && IsKeyExchangeComplete() && channel.IsActive2()) {
						SendWindowAdjust(channel);
					}
				}
			}

			return channel;
		}

		/// <summary>
		/// Tops the local window back up to Context.ActiveCount: with 1048576 and a window at -200,
		/// the increment is 1048776.
		/// </summary>
		protected internal void SendWindowAdjust(SshChannel channel) {
			int increment = Context.ActiveCount - channel.GetLocalWindow();
			PacketBuffer packet = CreatePacket(93);
			packet.WriteInt32(channel.GetLabel());
			packet.WriteInt32(increment);
			SendPacket(packet);
			channel.ExpandWindow(increment);
		}

		/// <summary>
		/// Sends EOF first when configured, then close.
		/// </summary>
		public void ReleaseChannel(SshChannel channel) {
			if (SendEofBeforeClose) channel.SendEof();
			channel.SendChannelClose();
		}

		/// <summary>
		/// Sends a service request (type 5) and blocks until the accept (type 6) arrives, handling
		/// any other packets that come first.
		/// </summary>
		protected internal void RequestService(string service) {
			LogInfo("Requesting service: \"" + service + "\".");

			PacketBuffer packet = CreatePacket(5);
			packet.WriteAsciiString(service);
			SendAndReceive(packet, 6);
			LogInfo("Service request \"" + service + "\" accepted.");
		}

		/// <summary>
		/// Picks a name through the MergeNameLists hook and logs it; with no common name it throws
		/// 1003, listing what the peer offered.
		/// </summary>
		private string NegotiateAlgorithm(string[] local, string[] remote, string description) {

			string selected = MergeNameLists(local, remote);

			if (selected == null) {
				string message = string.Concat(new string[] {
					"Could not negotiate ",
					description,
					" algorithm. Remote host supports the following algorithms: \"",
					ByteUtil.JoinWith(remote, ","),
					"\"."
				});

				throw new CryptoException(1003, message);
			}

			LogInfo(string.Concat(new string[] {"Selected ", description, " algorithm: \"", selected, "\"."}));

			return selected;
		}

		/// <summary>
		/// Returns the first local name, in local order, that the remote list contains ignoring
		/// case: local {a, b} and remote {b, a} give a. Returns null when nothing matches.
		/// </summary>
		protected internal static string FindCommonAlgorithm(string[] local, string[] remote) {

			for (int i = 0; i < local.Length; i++) {
				for (int j = 0; j < remote.Length; j++) {
					if (ByteUtil.SameIgnoringCase(local[i], remote[j])) {
						return local[i];
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Received packets begin with their type byte at index 0.
		/// </summary>
		public static int GetPacketType(PacketBuffer packet) {
			return packet.GetByte(0);
		}

		/// <summary>
		/// Adds the increment to the remote window and uses it first for buffered payload. If room
		/// remains and GetMultibyteFlag() is 0, bit 0 of the EOF state is cleared, and a channel in
		/// its initial state is passed to OnChannelCloseRequested.
		/// </summary>
		protected internal virtual void HandleWindowAdjust(SshChannel channel, int increment) {
			channel.AdvanceOffset(increment);
			FlushChannelPayload(channel);

			if (channel.GetOffset() > 0 && this.GetMultibyteFlag() == 0) {
				channel.SetEofState(channel.GetEofState() & ~(1 << 0));
				if (channel.IsInitialState())
					OnChannelCloseRequested(channel);
			}
		}

		/// <summary>
		/// Sends the channel's buffered payload in chunks sized by ComputeWriteSize, keeping the
		/// unsent rest; a chunk size of 0 ends the loop and leaves the rest for the next adjust.
		/// </summary>
		private void FlushChannelPayload(SshChannel channel) {
			int pending = channel.GetPayload().Length;
			while (pending > 0) {
				int chunk = channel.ComputeWriteSize(pending, MaxPacketSize);
				if (chunk > 0) {
					SendChannelData(channel, channel.GetPayload(), 0, chunk);

					if (pending > chunk) {
						channel.SetPayload(channel.GetPayload(), chunk, pending - chunk);
						pending = channel.GetPayload().Length;
					} else {
						channel.SetPayload(LineConstants.EmptyBytes, 0, 0);
						pending = 0;
					}
				} else {
					break;
				}
			}
		}

		/// <summary>
		/// Sends bytes left from an earlier short write. The non-blocking path empties
		/// PendingOutput before writing, because SendRawData stores whatever is still unsent again.
		/// It reports a would-block as 1130, so callers can tell it apart from a block on the new
		/// packet.
		/// </summary>
		private void FlushPendingOutput(bool nonBlocking) {
			if (PendingOutput.GetLength() > 0) {
				if (nonBlocking) {
					try {
						byte[] pending = PendingOutput.ToArray();
						PendingOutput.Reset();
						SendRawData(pending, pending.Length);
					} catch (CryptoException ex) {
						if (ex.GetErrorCode() == 135) {
							throw new CryptoException(1130, "operation would block");
						}

						throw;
					}
				} else {
					SendAll(PendingOutput.ToArray(), 1);
					PendingOutput.Reset();
				}
			}
		}

		/// <summary>
		/// Clears one blocking reason on every channel (bit 2 for reason 1, bit 1 for reason 2) and
		/// reports channels now in their initial state. If leftover bytes still cannot be written,
		/// it returns without touching the channels.
		/// </summary>
		internal void ApplyChannelFlags(int reason) {
			try {
				FlushPendingOutput(true);
			} catch (CryptoException ex) {
				if (ex.GetErrorCode() == 135) return;
				throw;
			}

			IEnumerator keys = NetworkHelpers.GetDictionaryKeyEnumerator(Channels);

			while (keys.MoveNext()) {
				SshChannel channel = (SshChannel)NetworkHelpers.GetDictionaryValue(Channels, keys.Current);

				if (reason == 1) {
					channel.SetEofState(channel.GetEofState() & ~(1 << 2));
				} else if (reason == 2) {
					channel.SetEofState(channel.GetEofState() & ~(1 << 1));
				}

				if (channel.IsInitialState()) {
					OnChannelCloseRequested(channel);
				}
			}
		}

		/// <summary>
		/// Handles transport and channel packets and returns false for packets it leaves alone,
		/// which OnDataReceived then queues for ReceivePacket. Every packet resets the keepalive
		/// timer and miss count. While a locally started rekey waits, only the peer's KEXINIT is
		/// handled; all other packets return false and are replayed after NEWKEYS by
		/// ProcessQueuedPackets.
		/// </summary>
		protected internal virtual bool HandlePacket(PacketBuffer packet) {

			SshChannel channel = null;
			NextKeepAliveTime = ArrayUtil.TickMilliseconds() + GetKeepAliveInterval() * 1000;
			KeepAliveMissed = 0;

			if (RekeyInProgress && GetPacketType(packet) == 20) {
				ConnectionState = 0;
				RekeyInProgress = false;
			} else if (RekeyInProgress) {
				return false;
			}

			switch (GetPacketType(packet)) {
				case 1: {

						int code = packet.ReadInt32();
						string reason = packet.ReadString();
						packet.ReadString();

						LogInfo(string.Concat(new object[] {"Disconnected: [", code, "] ", reason}));

						ChangeConnection(false, false);

						break;
					}
				case 2: {

						break;
					}

				// State 4 means the peer started a rekey, so a KEXINIT is sent back before
				// reading; state 0 means the local side sent first; any other state is a protocol
				// error.
				case 20: {
						if (ConnectionState == 4) {
							LogInfo(
								"Server requested renegotiation of SSH session keys. Beginning key exchange.");
							SendKexInit();
						} else if (ConnectionState != 0) {
							throw new CryptoException(13003, "Received unexpected message SSH_MSG_KEXINIT during kex exchange.");
						}

						ReadKexInit(packet);

						ConnectionState = 1;
						break;
					}
				case 21: {

						// NEWKEYS is only valid in state 3. It switches the inbound keys, the
						// outbound keys too when configured, and turns on delayed compression when
						// channels are enabled and the server chose the delayed zlib variant.
						if (ConnectionState != 3) {
							throw new CryptoException(13003, "Received unexpected message SSH_MSG_NEWKEYS.");
						}

						ApplyInboundKeys();
						if (SendLocalKeysAfterRemote) {
							ApplyOutboundKeys();
						}

						LogInfo("Key exchange complete.");

						if (ChannelsEnabled && ServerCompressionAlgorithm.Equals("zlib@openssh.com")) EnableCompression();

						// From here on, sends resume: the rekey count restarts, channels blocked
						// by the exchange are released, starved windows are topped up, and packets
						// queued during the exchange are processed in order.
						ConnectionState = 4;

						BytesSinceRekey = 0;
						ApplyChannelFlags(2);
						IEnumerator values = NetworkHelpers.GetCollectionEnumerator(Channels.Values);

						while (values.MoveNext()) {
							SshChannel openChannel = (SshChannel)values.Current;
							if (openChannel.GetLocalWindow() <= 0) {
								SendWindowAdjust(openChannel);
							}
						}

						ProcessQueuedPackets();

						break;
					}
				// Only the keepalive request is answered here, with type 82 when a reply is
				// wanted. For other global requests, the read position is restored and false is
				// returned, so they can be parsed again from the queue.
				case 80: {
						int position = packet.GetPosition();
						string requestName = packet.ReadString();
						bool wantReply = packet.ReadBool();

						if (ByteUtil.SameIgnoringCase(requestName,
							"keepalive@openssh.com")) {
							if (wantReply) {
								SendPacket(CreatePacket(82));
							}
							break;
						} else {
							packet.SetPosition(position);
							return false;
						}
					}
				case 90: {
						// After creating the channel, the handler looks it up by LastChannelId.
						// For a refused request there is no such channel, so GetChannel throws
						// 1021 and that error is reported instead.
						if (!ChannelsEnabled) return false;
						HandleChannelOpen(packet);
						try {
							channel = GetChannel(LastChannelId + "");
							if (GetChannelIdleTimeout() > 0) {
								channel.SetChannelId(GetChannelIdleTimeout());
								channel.SetWindowSize(ArrayUtil.TickMilliseconds() + channel.GetNewLine() *
									TimeoutInMilliseconds);
							}
						} catch (CryptoException ex) {
							ReportError(ex);
						}

						if (channel != null) OnChannelCloseRequested(channel);
						break;
					}
				case 93: {

						channel = GetChannelFromPacket(packet, false);

						if (channel != null) HandleWindowAdjust(channel, packet.ReadInt32());
						break;
					}
				case 94: {
						// Data is left unhandled, and therefore queued, until keys are in use. The
						// body goes to ProcessIncomingData when the channel has buffered data, to
						// OnPacket once Drained is set, and otherwise to the OnChannelRequest
						// hook.
						if (ConnectionState != 4) return false;

						channel = GetChannelFromPacket(packet, true);

						if (channel != null) {
							if (channel.GetNewLine() > 0) {
								channel.SetWindowSize(ArrayUtil.TickMilliseconds() + channel.GetNewLine() * TimeoutInMilliseconds);
							}

							if (channel.GetBufferedCount() > 0) channel.ProcessIncomingData(packet.ReadLengthPrefixedBytes()); else if (
									channel.Drained)
								channel.OnPacket(packet); else
								OnChannelRequest(channel, packet);
						}

						break;
					}
				case 95: {

						channel = GetChannelFromPacket(packet, true);

						if (channel != null) OnChannelExtendedData(channel, packet);

						break;
					}
				case 96: {

						channel = GetChannelFromPacket(packet, false);

						if (channel == null) break;

						LogInfo("Reached end of data channel [" + channel.GetChannelType() + "].");
						OnChannelEof(channel);
						break;
					}
				case 97: {

						// A close is answered with EOF and close through ReleaseChannel; the
						// channel is then removed from Channels under its GetRequestCount() key
						// and reported.
						channel = GetChannelFromPacket(packet, false);

						if (channel == null) break;

						ReleaseChannel(channel);

						Channels.Remove(channel.GetRequestCount() + "");

						LogInfo("SSH channel [" + channel.GetChannelType() + "] closed.");

						OnChannelClosed(channel);
						break;
					}
				case 98: {

						channel = GetChannelFromPacket(packet, false);
						if (channel == null) break;

						string requestType = packet.ReadString();
						bool wantReply = packet.ReadBool();
						bool[] accepted = new bool[1];
						bool isKeepAlive =
							ByteUtil.SameIgnoringCase(requestType, "keepalive@openssh.com");
						// With Context.IsClosed on, a winadj request sets RekeyThreshold to 0,
						// turning off automatic rekeying until the fields are reset; the request
						// itself is not accepted. Keepalives are accepted without the hook, and
						// other requests go to OnChannelRequestReceived.
						if (Context.IsClosed && ByteUtil.SameIgnoringCase(requestType,
							"winadj@putty.projects.tartarus.org")) {
							RekeyThreshold = 0;
						} else if (isKeepAlive) {
							accepted[0] = true;
						} else {
							OnChannelRequestReceived(channel, requestType, packet, accepted);
						}

						// The reply is success (99) or failure (100) and goes through the
						// channel's SendPacket; accepted requests other than keepalives are then
						// passed to OnChannelRequest.
						if (wantReply) {
							PacketBuffer reply = null;
							if (accepted[0]) {
								reply = CreatePacket(99);
							} else {
								reply = CreatePacket(100);
							}
							reply.WriteInt32(channel.GetLabel());
							channel.SendPacket(reply);
						}

						if (accepted[0] &&
							!isKeepAlive) {
							OnChannelRequest(channel, requestType, packet);
						}
						break;
					}
				default: {
						return false;
					}
			}
			return true;
		}

		/// <summary>
		/// Replays queued packets from the front through HandlePacket. An unhandled packet stays at
		/// the head and stops the replay, so ReceivePacket can take it; unhandled type 82 replies
		/// are dropped instead.
		/// </summary>
		private void ProcessQueuedPackets() {
			lock (SyncRoot) {
				while (PacketQueue.ItemCount() > 0) {
					bool unhandled = false;
					try {
						PacketBuffer packet = (PacketBuffer)PacketQueue.ValueAt(0);
						if (!HandlePacket(packet) &&
							GetPacketType(packet) != 82) {
							unhandled = true;
							return;
						}
					}
					finally {
						if (!unhandled) PacketQueue.DeleteAt(0);
					}
				}
			}
		}

		/// <summary>
		/// Switches on zlib in both directions with fresh buffers; the outbound stream starts with
		/// the header again, and the inbound one must as well. Bytes held back in
		/// Context.Descriptor after the authentication success packet are then parsed, and data
		/// acceptance resumes.
		/// </summary>
		protected internal void EnableCompression() {
			InboundInflater = new Inflater();
			InflateBuffer = new byte[65536];
			Context.IsDirty = false;

			Context.Provider = new Deflater();
			CompressBuffer = new byte[65536];
			CompressHeaderWritten = false;
			if (Context.Descriptor.GetLength() > 0) {
				OnDataReceived(Context.Descriptor.ToArray(), false);
				Context.Descriptor.Reset();
			}
			SetAcceptData(true);
		}

		/// <summary>
		/// Copies received bytes into Context.Buffer at InRead and decrypts in place as far as
		/// possible. AEAD transforms process everything not yet processed; block ciphers handle
		/// only whole blocks. With 16-byte blocks and 20 undecrypted bytes, 16 are decrypted now
		/// and 4 wait for more data.
		/// </summary>
		private void AppendInboundData(byte[] data, int offset, int count) {
			try {
				ArrayUtil.CopyElements(data, offset, Context.Buffer, InRead, count);
			} catch (Exception ex) {
				string message = "Packet processing failed: " + CryptoException.DescribeException(ex);
				throw new CryptoException(ex, 1015, message);
			}

			InRead += count;

			if (IsInboundAead()) {
				InDecrypted += ((GcmPacketTransform)InboundTransform).ProcessPacket(InboundIv,
					Context.Buffer, InDecrypted, InRead - InDecrypted, Context.Buffer, InDecrypted);
			} else {

				if (InboundTransform != null) {
					int blockBytes = (InRead - InDecrypted) / Context.Position * Context.Position;

					if (blockBytes > 0) {
						try {
							InDecrypted += TransformData(InboundTransform,
								InboundIv, Context.Buffer, InDecrypted, blockBytes, Context.Buffer, InDecrypted);
						} catch (Exception ex) {
							string message = "Packet decryption failed: " + CryptoException.DescribeException(ex);
							throw new CryptoException(1015, message);
						}
					}
				}
			}
		}

		/// <summary>
		/// Parses the incoming byte stream into packets. Data may arrive in any slicing, so each
		/// state takes only what it needs and loops back when the input runs out mid-field. A
		/// packet passes through state 0, then 1 or 4, then 2 and 3, and is then verified,
		/// decompressed and dispatched. Any exception is stored through SetError instead of being
		/// thrown to the caller.
		/// </summary>
		public override void OnDataReceived(byte[] data, bool flag) {
			try {
				if (Context.IsReady) {
					LogDebug("Received " + data.Length + " bytes:\r\n" + HexDump(data));
					LogDebug("Parameters:\r\n  SingleLineMode:  " + IsSingleLineMode() +
						"\r\n  ProcessState:    " + ReadState + "\r\n  InRead:          " + InRead +
						"\r\n  InDecrypted:     " + InDecrypted + "\r\n  InPacketLength:  " +
						Context.Length + "\r\n  BlockSize:       " + Context.Position + "\r\n  InMacLength:     " +
						InMacLength + "\r\n  InMacIndex:      " + Context.Offset + "\r\n");
				}

				if (IsSingleLineMode()) {
					return;
				}

				int remaining = data.Length;
				int offset = 0;
				while (remaining > 0) {
					int count = 0;

					// State 0 resets the per-packet counters. For ETM, the MAC is started with the
					// sequence number here, since the length field is the next thing fed to it.
					if (ReadState == 0) {
						Context.Offset = 0;
						InDecrypted = 0;
						InRead = 0;
						Context.Length = 0;
						if (InboundEtm) {
							InboundMac.Initialize();
							byte[] sequence = ByteUtil.Int32ToBytes(InSequence);
							InboundMac.TransformBlock(sequence, 0, sequence.Length, sequence, 0);
							ReadState = 4;
						} else {
							ReadState = 1;
						}
					}

					// ETM: the 4-byte length is plaintext. It is fed to the MAC and counted as
					// already decrypted, so AppendInboundData skips it. Context.Length is the
					// length field plus 4, so 36 for a field of 32, and the buffer is replaced by
					// one of exactly that size.
					if (ReadState == 4) {
						int headerCount = Math.Min(4 - InRead, remaining);
						InboundMac.TransformBlock(data, offset, headerCount, Context.Buffer, InRead);
						InRead += headerCount;
						InDecrypted += headerCount;
						remaining -= headerCount;
						offset += headerCount;
						if (InRead < 4) continue;
						Context.Length = ByteUtil.ReadInt32(Context.Buffer, 0) + 4;
						CheckInboundPacketLength(Context.Length);

						if (Context.IsReady) {
							LogDebug("ETM Header Read(" + InRead + ") bytes, Packet Length: " + Context.Length);
						}

						byte[] packetBuffer = new byte[Context.Length];
						ArrayUtil.CopyElements(Context.Buffer, 0, packetBuffer, 0, 4);
						Context.Buffer = packetBuffer;

						ReadState = 2;
					} else if (ReadState == 1) {
						int headerLength = IsInboundAead() ? 4 : Context.Position;
						count = Math.Min(remaining, headerLength - InRead);

						AppendInboundData(data, offset, count);

						offset += count;
						remaining -= count;
						if (InRead < headerLength) continue;

						if (IsInboundAead()) {
							Context.Length = ((GcmPacketTransform)InboundTransform).PacketLength();
						} else {
							Context.Length = ByteUtil.ReadInt32(Context.Buffer, 0) + 4;
						}
						CheckInboundPacketLength(Context.Length);

						if (Context.IsReady) {
							LogDebug("Header Read(" + InRead + ") bytes, Decrypted(" + InDecrypted + ") bytes:\r\n" + HexDump(Context.Buffer, 0, InRead) + "\r\nPacket Length: " + Context.Length);
						}

						if (Context.Length > Context.Buffer.Length) {
							byte[] packetBuffer = new byte[Context.Length];
							ArrayUtil.CopyElements(Context.Buffer, 0, packetBuffer, 0, InRead);
							Context.Buffer = packetBuffer;
						}

						ReadState = 2;
					}

					// Reads the rest of the packet. For ETM, the ciphertext goes into the MAC
					// before AppendInboundData decrypts its copy inside Context.Buffer; data
					// itself is not changed.
					if (ReadState == 2) {
						count = Math.Min(remaining, Context.Length - InRead);

						if (InboundEtm) {
							InboundMac.TransformBlock(data, offset, count, data, offset);
						}

						AppendInboundData(data, offset, count);
						offset += count;
						remaining -= count;

						if (Context.IsReady) {
							LogDebug("Body Read(" + InRead + ") bytes, Decrypted(" + InDecrypted + ") bytes:\r\n" + HexDump(Context.Buffer, 0, InRead));
						}

						if (InRead < Context.Length) {
							continue;
						}

						ReadState = 3;
					}

					// Collects the MAC across as many calls as needed. A non-ETM MAC is computed
					// now over the sequence number and the decrypted packet. Only the first
					// InMacLength bytes are compared, and a mismatch throws 1015 naming the
					// sequence number.
					if (ReadState == 3) {

						if (InMacLength > 0) {
							count = Math.Min(remaining, InMacLength - Context.Offset);
							ArrayUtil.CopyElements(data, offset, InMacBuffer, Context.Offset, count);
							Context.Offset += count;
							offset += count;
							remaining -= count;
						}

						if (Context.Offset < InMacLength) {
							continue;
						}

						if (InboundMac != null) {
							if (!InboundEtm) {
								InboundMac.Initialize();
								byte[] sequence = ByteUtil.Int32ToBytes(InSequence);
								InboundMac.TransformBlock(sequence, 0, sequence.Length, sequence, 0);
								InboundMac.TransformBlock(Context.Buffer, 0, Context.Length, Context.Buffer, 0);
							}

							InboundMac.TransformFinalBlock(SecurityProvider.EmptyBytes, 0, 0);
							byte[] computed = CryptoHelpers.GetHashValue(InboundMac);

							for (int i = 0; i < InMacLength; i++) {
								if (computed[i] != InMacBuffer[i]) {
									throw new CryptoException(1015, "SSH packet verification failed: HMAC mismatch (sequence number " + InSequence + ").");
								}
							}
						}

						// The sequence number advances for every packet, with or without a MAC.
						InSequence++;

						// The payload lies after the 5-byte header and before the padding and, for
						// AEAD, the 16-byte tag: a length of 24 with 9 padding bytes gives 24 - 5
						// - 9 = 10 bytes.
						byte[] payload = ByteUtil.CopyRange(Context.Buffer, 5, Context.Length - 5 - (Context.Buffer[4] & 0xFF) - (IsInboundAead() ? 16 : 0));

						int index = 0;

						if (InboundInflater != null) {
							// The first compressed packet must start with a zlib header, checked
							// once. CMF must have method 8 in its low nibble and be at most 0x7F,
							// FLG must not request a preset dictionary, and CMF * 256 + FLG must
							// divide by 31. For CMF 0x78 and FLG 0x01, 30721 = 31 * 991 passes.
							if (!Context.IsDirty) {
								string error = null;
								int cmf = payload[index++] & 255;
								int flg = payload[index++] & 255;
								if ((cmf & 0x0F) != 0x8) {
									error = "Unsupported compression algorithm, or stream is not in zlib format.";
								} else if (cmf > 0x7F) {
									error = "Unsupported LZ77 window size.";
								} else if ((flg & 0x20) == 0x20) {
									error = "Dictionaries are not supported.";
								} else if ((((cmf << 8) + flg) % 31) != 0) {
									error = "FCHECK value is incorrect.";
								}

								if (error != null) {
									throw new CryptoException(1016, error);
								}

								Context.IsDirty = true;
							}

							InboundInflater.v(payload, index, payload.Length - index);

							int inflated = 0;

							// The inflate buffer grows by 64 KiB whenever it is full, and the loop
							// continues while InboundInflater.U() is above 0.
							do {
								if (InflateBuffer.Length == inflated) {
									byte[] grown = new byte[inflated + 65536];
									ArrayUtil.CopyElements(InflateBuffer, 0, grown, 0, inflated);
									InflateBuffer = grown;
								}

								inflated += InboundInflater.U(InflateBuffer, inflated,
									InflateBuffer.Length - inflated);
							} while (InboundInflater.U() > 0);

							payload = ByteUtil.CopyRange(InflateBuffer, 0, inflated);
						}

						// ReadState returns to 0 before dispatch, so the next bytes start a new
						// packet even if the handler throws.
						ReadState = 0;

						PacketBuffer packet = new PacketBuffer(payload);
						// The type byte is read past so handlers start at the first field;
						// GetPacketType still reads it at index 0.
						packet.ReadByte();

						LogPacket(packet, false);

						if (!HandlePacket(packet)) {
							PacketQueue.AddItem(packet);
						}

						NetworkHelpers.PulseAllWaiters(SyncRoot);

						// After a queued authentication success (type 52), when the server chose
						// delayed zlib, the rest of this input may already be compressed while
						// inflation is still off. It is saved in Context.Descriptor, and data
						// acceptance stops until EnableCompression replays it.
						if (PacketQueue.ItemCount() > 0 && ServerCompressionAlgorithm.Equals("zlib@openssh.com") && GetPacketType(packet) == 52) {
							if (remaining > 0) Context.Descriptor.Append(data, offset, remaining);
							SetAcceptData(false);
							return;
						}

						// Received bytes count toward RekeyThreshold. Crossing it while no rekey
						// or send is under way sends KEXINIT and sets RekeyInProgress.
						// ConnectionState is put back to 4 after SendKexInit zeroed it, so the
						// session stays established until the peer's KEXINIT arrives.
						if (ConnectionState == 4) {
							BytesSinceRekey += Context.Length;
							if (BytesSinceRekey >= RekeyThreshold && RekeyThreshold > 0 && !RekeyInProgress && !Context.IsEnabled) {
								LogInfo("Key renegotiation threshold exceeded. Beginning key renegotiation.");
								SendKexInit();
								RekeyInProgress = true;
								ConnectionState = 4;
							}
						}
					}
				}
			}
			catch (Exception ex) {
				SetError(ex is CryptoException ? (CryptoException)ex : new CryptoException(ex));
			}
		}

		/// <summary>
		/// Accepts lengths from 5 up to the larger of the window size and 1 MiB, plus 64 KiB; with
		/// the defaults that is 1114112. Any other length throws 1015 before a buffer is allocated
		/// for it.
		/// </summary>
		private void CheckInboundPacketLength(long length) {
			long limit = (long)Math.Max(Context.ActiveCount, 1048576) + 65536;
			if (length < 5 || length > limit) {
				throw new CryptoException(1015, "Invalid SSH packet length: " + length + ".");
			}
		}

		private bool IsOutboundAead() {
			return Context.Transform is GcmPacketTransform;
		}

		private bool IsInboundAead() {
			return InboundTransform is GcmPacketTransform;
		}

		/// <summary>
		/// Ciphers that carry their own authentication tag; ReadKexInit and DeriveKeys skip MAC
		/// handling for them.
		/// </summary>
		private bool IsAeadCipher(string cipher) {
			return cipher.Equals("aes128-gcm@openssh.com") ||
				cipher.Equals("aes256-gcm@openssh.com") ||
				cipher.Equals("chacha20-poly1305@openssh.com");
		}

		/// <summary>
		/// Returns a copy of a user-authentication packet with the password bytes overwritten by
		/// 42, the '*' character. It skips offset bytes, the type, the user name and the service
		/// name; if the method is "password", it skips a boolean and blanks the bytes after the
		/// password's length field. Other methods, and packets that end after the service name,
		/// return the original array.
		/// </summary>
		private byte[] MaskPassword(byte[] data, int offset) {
			byte[] copy = new byte[data.Length];
			ArrayUtil.CopyElements(data, 0, copy, 0, copy.Length);

			PacketBuffer reader = new PacketBuffer(copy);
			reader.ReadBytes(offset);
			reader.ReadByte();
			reader.ReadString();
			reader.ReadString();

			if (reader.Remaining() == 0) return data;
			string method = reader.ReadString();

			if (!method.Equals("password")) return data;
			reader.ReadBool();
			int passwordLength = reader.ReadInt32();
			for (int i = 0; i < passwordLength; i++) {
				copy[reader.GetPosition() + i] = 42;
			}

			return copy;
		}

		/// <summary>
		/// Packet logging starts at level 2; level 3 adds the bytes.
		/// </summary>
		private void LogPacket(PacketBuffer packet, bool outgoing) {
			if (LogLevel > 1) WriteLog(LogLevel, DescribePacket(packet, outgoing, LogLevel == 3), "Info");
		}

		private void LogAlgorithms(bool local, string[] kex, string[] hostKey, string[] ciphers, string[] macs, string[] compression) {
			if (LogLevel >= 2) {
				string text =
					local ? "Local Key Exchange Algorithms: " : "Remote Key Exchange Algorithms: ";
				text = text + "\r\n    Key exchange algorithms: \r\n        " + ByteUtil.JoinWith(kex, ",\r\n        ");
				text = text +
					"\r\n    Server host key algorithms: \r\n        " +
					ByteUtil.JoinWith(hostKey, ",\r\n        ");
				text = text +
					"\r\n    Encryption algorithms: \r\n        " +
					ByteUtil.JoinWith(ciphers, ",\r\n        ");
				text = text + "\r\n    MAC algorithms: \r\n        " + ByteUtil.JoinWith(macs, ",\r\n        ");
				text = text +
					"\r\n    Compression algorithms: \r\n        " + ByteUtil.JoinWith(compression, ",\r\n        ");
				LogMessage(2, text);
			}
		}

		/// <summary>
		/// Builds one log line per packet naming its type, plus a byte dump when includeBytes is
		/// set. Outgoing packets have their type at index 5 after the header bytes, incoming ones
		/// at 0. Password requests are masked when IsMaskSensitive() is true, and data packets lose
		/// their dump while Context.IsValid is false. Short type numbers are padded so names line
		/// up: 1 gets two spaces, 20 gets one.
		/// </summary>
		private string DescribePacket(PacketBuffer packet, bool outgoing, bool includeBytes) {
			ByteBuffer builder = new ByteBuffer();

			int typeIndex = outgoing ? 5 : 0;
			byte[] raw = packet.GetRawBuffer();
			if (IsMaskSensitive() && raw[typeIndex] == 50) raw = MaskPassword(raw, typeIndex);

			string typeName = "Unknown";
			switch (raw[typeIndex]) {
				case 1: typeName = "SSH_MSG_DISCONNECT"; break;
				case 2: typeName = "SSH_MSG_IGNORE"; break;
				case 3: typeName = "SSH_MSG_UNIMPLEMENTED"; break;
				case 4: typeName = "SSH_MSG_DEBUG"; break;
				case 5: typeName = "SSH_MSG_SERVICE_REQUEST"; break;
				case 6: typeName = "SSH_MSG_SERVICE_ACCEPT"; break;
				case 20: typeName = "SSH_MSG_KEXINIT"; break;
				case 21: typeName = "SSH_MSG_NEWKEYS"; break;
				case 30: typeName = "SSH_MSG_KEXDH_INIT"; break;
				case 31: typeName = "SSH_MSG_KEXDH_REPLY"; break;
				case 32: typeName = "SSH_MSG_KEX_DH_GEX_INIT"; break;
				case 33: typeName = "SSH_MSG_KEX_DH_GEX_REPLY"; break;
				case 34: typeName = "SSH_MSG_KEX_DH_GEX_REQUEST"; break;
				case 50: typeName = "SSH_MSG_USERAUTH_REQUEST"; break;
				case 51: typeName = "SSH_MSG_USERAUTH_FAILURE"; break;
				case 52: typeName = "SSH_MSG_USERAUTH_SUCCESS"; break;
				case 53: typeName = "SSH_MSG_USERAUTH_BANNER"; break;
				case 60: typeName = "SSH_MSG_USERAUTH_PK_OK (or SSH_MSG_USERAUTH_INFO_REQUEST)"; break;
				case 61: typeName = "SSH_MSG_USERAUTH_INFO_RESPONSE"; break;
				case 63: typeName = "SSH_MSG_USERAUTH_GSSAPI_EXCHANGE_COMPLETE"; break;
				case 64: typeName = "SSH_MSG_USERAUTH_GSSAPI_ERROR"; break;
				case 65: typeName = "SSH_MSG_USERAUTH_GSSAPI_ERRTOK"; break;
				case 66: typeName = "SSH_MSG_USERAUTH_GSSAPI_MIC"; break;
				case 80: typeName = "SSH_MSG_GLOBAL_REQUEST"; break;
				case 81: typeName = "SSH_MSG_REQUEST_SUCCESS"; break;
				case 82: typeName = "SSH_MSG_REQUEST_FAILURE"; break;
				case 90: typeName = "SSH_MSG_CHANNEL_OPEN"; break;
				case 91: typeName = "SSH_MSG_CHANNEL_OPEN_CONFIRMATION"; break;
				case 92: typeName = "SSH_MSG_CHANNEL_OPEN_FAILURE"; break;
				case 93: typeName = "SSH_MSG_CHANNEL_WINDOW_ADJUST"; break;
				case 94: typeName = "SSH_MSG_CHANNEL_DATA"; break;
				case 95: typeName = "SSH_MSG_CHANNEL_EXTENDED_DATA"; break;
				case 96: typeName = "SSH_MSG_CHANNEL_EOF"; break;
				case 97: typeName = "SSH_MSG_CHANNEL_CLOSE"; break;
				case 98: typeName = "SSH_MSG_CHANNEL_REQUEST"; break;
				case 99: typeName = "SSH_MSG_CHANNEL_SUCCESS"; break;
				case 100: typeName = "SSH_MSG_CHANNEL_FAILURE"; break;
			}

			if (raw[typeIndex] == 94 && !Context.IsValid) includeBytes = false;
			string padding = (raw[typeIndex] >= 100) ? "" : ((raw[typeIndex] >= 10) ? " " : "  ");

			builder.n("[SSH] %s packet type (%d)%s%s.", new object[] {
					outgoing ? "Outgoing" : "Incoming", raw[typeIndex], padding, typeName });
			if (includeBytes) {
				builder.k("\r\n");
				builder.b(raw, typeIndex, raw.Length - typeIndex);
			}

			return builder.b();
		}

		private void LogDebug(string message) {
			if (Context.IsReady) {
				if (!message.EndsWith("\r\n")) message += "\r\n";
				OnDebugMessage("[Debug] " + message);
			}
		}

		/// <summary>
		/// Hex text with 16 bytes per line.
		/// </summary>
		private string HexDump(byte[] data) {
			return HexDump(data, 0, data.Length);
		}

		private string HexDump(byte[] data, int offset, int count) {
			TextBuilder builder = new TextBuilder();

			int position = offset;
			int end = Math.Min(data.Length, offset + count);
			while (position < end) {
				for (int i = 0; i < 16 && position < data.Length; i++) {
					builder.Add(ByteUtil.FormatHex(data[position], 1, true));
					builder.Add(" ");
					position++;
				}
				builder.Add("\r\n");
			}

			return builder.Text();
		}

		public void LogInfo(string message) {
			LogMessage(1, message);
		}

		/// <summary>
		/// Writes to the log only up to LogLevel, but always forwards the message to
		/// OnDebugMessage.
		/// </summary>
		public void LogMessage(int level, string message) {
			LogWithLevel(level, message, "Info");
			OnDebugMessage(message);
		}

		public void LogWithLevel(int level, string message, string category) {
			if (level > LogLevel) return;
			WriteLog(level, message, category);
		}

		/// <summary>
		/// True only for the two X.509 signature names, compared ignoring case.
		/// </summary>
		protected internal static bool IsX509Algorithm(string algorithm) {
			if (ByteUtil.IsEmptyText(algorithm)) return false; else return ByteUtil.SameIgnoringCase(algorithm, "x509v3-sign-rsa") || ByteUtil.SameIgnoringCase(algorithm, "x509v3-sign-dss");
		}

		/// <summary>
		/// Runs the base notification first, then clears the keepalive count and the key-exchange
		/// state, so a new connection starts in state 0.
		/// </summary>
		public override void FireDisconnected(int code, string description) {
			base.FireDisconnected(code, description);
			KeepAliveMissed = 0;
			ConnectionState = 0;
		}

		public override void HandleDisconnect(int code, string description) {
			base.HandleDisconnect(code, description);
			KeepAliveMissed = 0;
		}

		/// <summary>
		/// Clears bit 2 on every channel as the connection goes down, through ApplyChannelFlags(1).
		/// </summary>
		public override void OnDisconnecting() {
			ApplyChannelFlags(1);
		}

		/// <summary>
		/// Empty hooks for EOF, extended data and channel state changes; subclasses override the
		/// ones they need.
		/// </summary>
		protected internal virtual void OnChannelEof(SshChannel channel) {
		}

		protected internal virtual void OnChannelExtendedData(SshChannel channel, PacketBuffer packet) {
		}

		protected internal virtual void OnChannelCloseRequested(SshChannel channel) {
		}
	}
}
