/*
 * Runs a TLS session over an existing byte stream through the Windows security support provider,
 * using the SSLSockFilter, CertLib and CertMgrLib wrappers. BeginHandshake acquires or reuses
 * credentials and, on the initiating side, sends the first token. Raw socket bytes then arrive
 * through AppendIncoming, which drives ContinueHandshake until the context is established and
 * DecryptBuffered after that, and hands the plaintext to the EncoderState. Outgoing data goes
 * through EncryptAndSend, which splits it into records sized by QueryStreamSizes once encryption
 * is on. One growable buffer in the shared parse state holds received bytes: DecryptedLength marks
 * the plaintext prefix and bufferedLength the total. The IChannelListener must be set through
 * SetLogger before a handshake, because several paths call it without a null check.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace App.Networking
{
	/// <summary>
	/// Session state is split between the ExpectSession base (IsHandshaking, IsEncrypting,
	/// DecryptedLength, Credentials, TrailerSize and the receive lock) and the fields below.
	/// state.isFirst is set when the handshake succeeds and is cleared by BeginHandshake and when
	/// the peer ends the session.
	/// </summary>
	internal sealed class SecureChannel : ExpectSession, ISecureChannel
	{
		/// <summary>
		/// Both flags start false and keep that value if the version query throws, so ALPN is not
		/// offered when the platform version cannot be read.
		/// </summary>
		static SecureChannel()
		{
			SecureChannel.IsWindowsXp = false;
			SecureChannel.SupportsAlpn = false;
			Version version = Environment.OSVersion.Version;
			SecureChannel.IsWindowsXp = (version.Major == 5 && version.Minor == 1);
			try
			{
				// The packed value holds the major version in the high 16 bits and the minor
				// version in the low 16. For example, 0x00060003 gives major 6 and minor 3, which
				// meets the 6.3 threshold; 6.2 does not.
				int ntVersion = RtlLib.GetWin32NTVersion();
				int minorVersion = ntVersion & 65535;
				int majorVersion = ntVersion >> 16;
				SecureChannel.SupportsAlpn = (majorVersion > 6 || (majorVersion == 6 && minorVersion >= 3));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Releases the native security context; exceptions are swallowed because an exception
		/// escaping a finalizer would end the process.
		/// </summary>
		~SecureChannel()
		{
			try
			{
				this.DeleteContext();
			}
			catch
			{
			}
		}

		public void SetTargetHost(string value)
		{
			base.TargetHost = value;
		}

		/// <summary>
		/// targetName is passed to InitializeSecurityContext and is matched against the peer
		/// certificate's common name and alternative names during verification.
		/// </summary>
		public void SetTargetName(string value)
		{
			this.targetName = value;
		}

		/// <summary>
		/// On the server side this adds request flag 2 and turns on peer certificate verification
		/// in ContinueHandshake. The client side always verifies. The value is also part of the
		/// recorded credential settings.
		/// </summary>
		public void SetManualValidation(bool value)
		{
			this.manualValidation = value;
		}

		public void SetClientCertificate(Certificate value)
		{
			this.clientCertificate = value;
		}

		/// <summary>
		/// Exposes Credentials as an opaque object so another channel can be handed the same
		/// SecurityContext. SetSecurityContext casts it back, so an object of any other non-null
		/// type throws InvalidCastException.
		/// </summary>
		public object GetSecurityContext()
		{
			return base.Credentials;
		}

		public void SetSecurityContext(object value)
		{
			base.Credentials = (SecurityContext)value;
		}

		/// <summary>
		/// The protocol mask goes into state.rank, which feeds credential acquisition and is
		/// decoded for logging by DescribeEnabledProtocols.
		/// </summary>
		public void SetProtocols(int value)
		{
			this.state.rank = value;
		}

		public void SetChannelOptions(EntryCache value)
		{
		}

		/// <summary>
		/// Only objects that implement IChannelListener are kept; anything else leaves the previous
		/// listener in place.
		/// </summary>
		public void SetLogger(object value)
		{
			if (value is IChannelListener)
			{
				this.listener = (IChannelListener)value;
			}
		}

		/// <summary>
		/// With resume on, BeginHandshake keeps the existing Credentials when the settings they
		/// were recorded with still match, instead of acquiring new ones.
		/// </summary>
		public void SetSessionResume(bool value)
		{
			this.state.isGrouped = value;
		}

		/// <summary>
		/// Decides whether VerifyCertificate hands the listener the whole PEM chain (true) or only
		/// the peer certificate (false).
		/// </summary>
		public void SetFullChainInfo(bool value)
		{
			this.state.isOptional = value;
		}

		/// <summary>
		/// Read by DecryptBuffered. When true, a renegotiation request from the peer is honoured.
		/// When false, an alert with description 100 is sent instead.
		/// </summary>
		public void SetAllowRenegotiate(bool value)
		{
			this.state.isLast = value;
		}

		public object GetContextHandle()
		{
			return this.contextHandle;
		}

		public void SetAlpnProtocols(string value)
		{
			this.state.label = value;
		}

		/// <summary>
		/// Returns the protocols that ParseServerHello collected from the ServerHello on the client
		/// side, comma-separated; the value is empty after BeginHandshake until then.
		/// </summary>
		public string HasFlags()
		{
			return this.alpnProtocol;
		}

		/// <summary>
		/// When set, a clean system chain check is followed by an extra check in ContinueHandshake;
		/// the flag is also passed to the trusted-CA retry.
		/// </summary>
		public void SetCheckRevocation(bool value)
		{
			this.state.isDone = value;
		}

		/// <summary>
		/// PEM text of extra trusted CA certificates. When it is non-empty, a failed system chain
		/// check is retried against it.
		/// </summary>
		public void SetTrustedCaCertificates(string value)
		{
			this.state.text = value;
		}

		/// <summary>
		/// Resets per-handshake state before anything else: a fresh 64 KB receive buffer, no
		/// pending end of session, encryption off and an empty ALPN result. Any failure inside,
		/// including credential errors already wrapped with code 273, is rethrown as a new
		/// CryptoException built from it.
		/// </summary>
		public void BeginHandshake(EncoderState value)
		{
			this.encoder = value;
			this.state.buffer = new byte[65536];
			this.state.isPending = false;
			base.IsEncrypting = (this.state.isFirst = false);
			this.alpnProtocol = "";
			base.IsHandshaking = true;
			try
			{
				// The client certificate's native handle, or zero when none is set, is one of the
				// settings that cached credentials are compared against.
				IntPtr rootStore = (this.clientCertificate == null) ? IntPtr.Zero : this.clientCertificate.GetNativeHandle();
				// Cached credentials survive only when resume is on and every argument matches
				// what RecordSettings stored, including the target host and the certificate
				// handle. Otherwise they are disposed, so the block below acquires new ones.
				if (this.state.isGrouped && base.Credentials != null)
				{
					if (!base.Credentials.MatchesSettings(this.state.rank, this.state.isMarked, this.manualValidation, this.state.isExplicit, base.CredentialPeerName, base.TargetHost, this.credentialName, rootStore))
					{
						base.Credentials.Dispose();
						base.Credentials = null;
					}
				}
				if (!this.state.isGrouped || base.Credentials == null)
				{
					try
					{
						SecHandle secHandle = null;
						if (base.Credentials != null)
						{
							base.Credentials.Dispose();
							base.Credentials = null;
						}
						// RecordSettings stores exactly these arguments so that a later
						// BeginHandshake with resume on can compare against them.
						secHandle = CertLib.AcquireCredentials(this.state.rank, this.state.isMarked, this.manualValidation, this.state.isExplicit, base.CredentialPeerName, base.TargetHost, this.credentialName, rootStore, null);
						base.Credentials = new SecurityContext(secHandle);
						base.Credentials.RecordSettings(this.state.rank, this.state.isMarked, this.manualValidation, this.state.isExplicit, base.CredentialPeerName, base.TargetHost, this.credentialName, rootStore);
						this.listener.ReportSslStatus(this.DescribeEnabledProtocols(this.state.rank));
					}
					catch (NSSystemException ex)
					{
						throw new CryptoException(ex, 273, ex.Message);
					}
				}
				else
				{
					this.listener.ReportSslStatus("Resuming previous SSL session.");
				}
				// Only the side with state.isMarked set sends the first token; the other side
				// waits for the peer's first message in ProcessIncoming.
				if (this.state.isMarked)
				{
					this.listener.ReportSslStatus("Starting secure channel handshake.");
					this.StartHandshake();
				}
				base.DecryptedLength = this.bufferedLength;
			}
			catch (Exception ex2)
			{
				throw new CryptoException(ex2);
			}
		}

		/// <summary>
		/// While decrypting, only the decrypted prefix counts. When neither decrypting nor
		/// handshaking, every buffered byte is plaintext. During a handshake nothing is readable.
		/// </summary>
		public bool HasBufferedData()
		{
			bool result;
			if (this.state.isFirst)
			{
				result = (base.DecryptedLength > 0);
			}
			else if (!base.IsHandshaking)
			{
				result = (this.bufferedLength > 0);
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Copies from the front of the receive buffer and shifts the rest down, so unread bytes
		/// always start at index 0. Example: with bufferedLength 100, DecryptedLength 30 and a
		/// request for 50, count becomes 30, the other 70 bytes move to the front, and both lengths
		/// drop by 30.
		/// </summary>
		public int ReadDecrypted(byte[] buffer, int offset, int count)
		{
			count = Math.Min(buffer.Length - offset, count);
			if (this.state.isFirst)
			{
				count = Math.Min(base.DecryptedLength, count);
			}
			else
			{
				count = Math.Min(this.bufferedLength, count);
			}
			Array.Copy(this.state.buffer, 0, buffer, offset, count);
			Array.Copy(this.state.buffer, count, this.state.buffer, 0, this.bufferedLength - count);
			this.bufferedLength -= count;
			if (this.state.isFirst)
			{
				base.DecryptedLength -= count;
			}
			// Once the peer has ended the session and the last buffered byte has been read, the
			// close notification is answered and the encoder is told the stream ended.
			if (this.state.isPending && this.bufferedLength == 0)
			{
				this.SendCloseNotify();
				this.encoder.StreamEnded(true);
			}
			return count;
		}

		/// <summary>
		/// The lock serialises appending with the processing that follows, because both use the
		/// shared buffer and lengths. If the bytes do not fit after the current data, the buffer is
		/// replaced by one just large enough plus one byte. For example, a 65536-byte buffer
		/// holding 65000 bytes with 1000 incoming becomes 66001 bytes.
		/// </summary>
		public void AppendIncoming(byte[] data, int offset, int count)
		{
			lock (base.ReceiveLock)
			{
				if (count > this.state.buffer.Length - this.bufferedLength)
				{
					byte[] grown = new byte[this.bufferedLength + count + 1];
					Array.Copy(this.state.buffer, 0, grown, 0, this.state.buffer.Length);
					this.state.buffer = grown;
				}
				Array.Copy(data, offset, this.state.buffer, this.bufferedLength, count);
				this.ProcessIncoming(count);
			}
		}

		/// <summary>
		/// The new bytes already sit after the existing data. This method commits them into
		/// bufferedLength, then advances the handshake or the decryption until a step reports that
		/// it needs more input.
		/// </summary>
		private void ProcessIncoming(int count)
		{
			// A zero count is the end-of-stream signal; during a handshake it only logs the
			// disconnect and clears IsHandshaking.
			if (count == 0)
			{
				if (base.IsHandshaking)
				{
					string message = "Remote end disconnected during SSL handshake.";
					this.listener.ReportSslStatus(message);
					base.IsHandshaking = false;
				}
			}
			else
			{
				this.bufferedLength += count;
				if (base.IsHandshaking)
				{
					this.listener.ReportSslStatus("Receiving " + count + " bytes of handshake data.");
				}
				// The loop runs while a handshake or decryption is active. ContinueHandshake and
				// DecryptBuffered return true only when another pass over the buffered bytes is
				// wanted.
				bool more = this.state.isFirst || base.IsHandshaking;
				while (more)
				{
					// On the non-initiating side, a renegotiation request seen during decryption
					// switches straight back to handshake mode inside the loop, so the remaining
					// bytes go to ContinueHandshake.
					if (this.RenegotiationRequested && !this.state.isMarked)
					{
						base.IsHandshaking = true;
						this.RenegotiationRequested = false;
					}
					if (base.IsHandshaking)
					{
						more = this.ContinueHandshake();
					}
					else if (this.state.isFirst)
					{
						more = this.DecryptBuffered();
					}
				}
			}
			// On the initiating side, a pending renegotiation is started here, after the loop, by
			// sending a fresh first token.
			if (this.RenegotiationRequested)
			{
				if (this.state.isMarked)
				{
					this.StartHandshake();
				}
				base.IsHandshaking = true;
				this.RenegotiationRequested = false;
			}
			// Once no handshake is running, the encoder is offered the plaintext: the prefix while
			// decrypting, otherwise the whole buffer. TakePlaintext returns how many bytes it
			// took, and only those are removed; the rest stays for ReadDecrypted.
			if (!base.IsHandshaking)
			{
				int consumed = this.state.isFirst ? base.DecryptedLength : this.bufferedLength;
				consumed = this.encoder.TakePlaintext(this.state.buffer, 0, consumed);
				if (this.state.isFirst)
				{
					base.DecryptedLength -= consumed;
				}
				this.bufferedLength -= consumed;
				Array.Copy(this.state.buffer, consumed, this.state.buffer, 0, this.bufferedLength);
			}
			// Same end-of-stream condition as in ReadDecrypted, without sending a close
			// notification; DecryptBuffered already answered it when encryption was still on.
			if (this.state.isPending && this.bufferedLength == 0)
			{
				this.encoder.StreamEnded(true);
			}
		}

		/// <summary>
		/// sendLock keeps two senders from sharing the state.bytes work buffer at once. An error
		/// stored by an earlier failure is rethrown before anything is sent.
		/// </summary>
		public void EncryptAndSend(byte[] data, int offset, int count, int mode)
		{
			lock (this.sendLock)
			{
				base.RethrowPendingError();
				if (base.IsHandshaking)
				{
					// Sending while a handshake runs is refused with a SocketException of code
					// 10035 instead of queuing the data.
					throw new SocketException(10035);
				}
				// Plaintext is cut into pieces of at most state.index bytes, the maximum message
				// size read by QueryStreamSizes. With a maximum of 16384, 40000 bytes go out as
				// 16384, 16384 and 7232. Each piece is copied after the header space in
				// state.bytes and encrypted there.
				if (base.IsEncrypting)
				{
					int sent = 0;
					while (count > 0)
					{
						int chunk = Math.Min(count, this.state.index);
						Array.Copy(data, offset, this.state.bytes, this.headerSize, chunk);
						int encryptedLength = 0;
						try
						{
							encryptedLength = SSLSockFilter.Encrypt(this.state.bytes, this.headerSize, base.TrailerSize, chunk, this.contextHandle);
						}
						catch (NSSystemException ex)
						{
							throw new CryptoException(ex, 283, ex.Message);
						}
						this.encoder.SendEncoded(this.state.bytes, 0, encryptedLength, 1, chunk);
						// Modes 2 and 3 also register each piece with the encoder: a copy for mode
						// 2, null for mode 3. Other modes register nothing.
						if (mode == 2)
						{
							byte[] plain = new byte[count];
							Array.Copy(data, offset, plain, 0, chunk);
							this.encoder.RegisterSentPlaintext(plain);
						}
						else if (mode == 3)
						{
							this.encoder.RegisterSentPlaintext(null);
						}
						count -= chunk;
						offset += chunk;
						sent += chunk;
					}
				}
				else
				{
					// Without encryption, that is before a handshake or after the close
					// notification, the bytes are passed on unchanged with the caller's mode.
					this.encoder.SendEncoded(data, offset, count, mode, count);
				}
			}
		}

		/// <summary>
		/// Makes the first InitializeSecurityContext call, with no input from the peer, and sends
		/// the token it returns.
		/// </summary>
		private void StartHandshake()
		{
			SecBuffer token = default(SecBuffer);
			uint contextAttributes = 0u;
			ulong expiry = 0uL;
			uint requestFlags = 49436u;
			int status = 0;
			// When the static check found the platform too old, the ALPN extension is dropped and
			// the listener is warned; the handshake does not fail.
			byte[] alpn = this.BuildAlpnExtension();
			if (alpn != null && !SecureChannel.SupportsAlpn)
			{
				alpn = null;
				if (this.listener != null)
				{
					this.listener.ReportSslStatus("WARNING: The ALPN extension is not supported on this system. The ALPN extension is only supported on Windows 8.1/Windows Server 2012 or later.");
				}
			}
			if (alpn == null)
			{
				status = SSLSockFilter.InitalizeSecurityContext(base.Credentials.GetHandle(), this.targetName, requestFlags, ref contextAttributes, ref expiry, ref this.contextHandle, null, 0u, ref token);
			}
			else
			{
				status = SSLSockFilter.InitalizeSecurityContext(base.Credentials.GetHandle(), this.targetName, requestFlags, ref contextAttributes, ref expiry, ref this.contextHandle, alpn, 18u, ref token);
			}
			// Only status 590610 with a non-empty token leads to sending, and ContinueHandshake
			// accepts the same status as progress. Any other status sends nothing and leaves
			// IsHandshaking unchanged. The native token is freed in finally even if reporting or
			// sending throws.
			if (status == 590610L && token.cbBuffer != 0)
			{
				if (SSLSockFilter.GetPVBuffer(token) != IntPtr.Zero)
				{
					try
					{
						if (this.listener != null)
						{
							// The offered suites are read out of the outgoing token itself, which
							// here is this side's hello message.
							this.listener.ReportSslStatus(this.DescribeOfferedCipherSuites(SSLSockFilter.GetBuffer(token)));
							this.listener.ReportSslStatus("Sending " + token.cbBuffer + " bytes of handshake data.");
						}
						this.SendToken(token);
						base.IsHandshaking = true;
					}
					finally
					{
						SSLSockFilter.FreeContextBuffer(token);
					}
				}
			}
		}

		/// <summary>
		/// Feeds the buffered peer bytes to the security context and sends any reply token. On
		/// completion it verifies the peer certificate and switches to encrypted mode. The return
		/// value tells ProcessIncoming whether to call again without new input.
		/// </summary>
		private bool ContinueHandshake()
		{
			SecBuffer[] buffers = new SecBuffer[2];
			SecBuffer outToken = default(SecBuffer);
			uint contextAttributes = 0u;
			ulong expiry = 0uL;
			int status = 0;
			uint requestFlags = 49436u;
			// The side that did not start the handshake (state.isMarked false) acts as server
			// here, and it adds request flag 2 when manualValidation is set.
			bool isServer = !this.state.isMarked;
			string peer = isServer ? "client" : "server";
			if (isServer && this.manualValidation)
			{
				requestFlags |= 2u;
			}
			status = SSLSockFilter.GetSecurityContext(this.state.buffer, buffers, requestFlags, base.Credentials.GetHandle(), isServer, this.bufferedLength, base.DecryptedLength, ref outToken, ref this.contextHandle, ref contextAttributes, ref expiry);
			// Handshake messages are logged and reply tokens are sent on status 0, on 590610, and
			// on a negative status whose contextAttributes has bit 16384 set. In that last case,
			// any output token is sent before the error is handled below.
			if (status == 0L || status == 590610L || (status < 0 && (contextAttributes & 16384u) != 0u))
			{
				if (isServer)
				{
					// Logging only. On the server, a received ClientHello (type 1) is described
					// together with the version and suite read from the outgoing token. On the
					// client, the received ServerHello (type 2) is described, and ParseServerHello
					// also collects the ALPN result.
					int handshakeType = this.GetHandshakeType(this.state.buffer);
					if (handshakeType == 1)
					{
						int recordLength = 0;
						if (outToken.cbBuffer != 0 && this.ParseClientHello(this.state.buffer, ref recordLength))
						{
							this.listener.ReportSslStatus(this.DescribeOfferedCipherSuites(this.state.buffer));
							this.listener.ReportSslStatus(this.DescribeProtocolVersion(SSLSockFilter.GetBuffer(outToken)));
							this.listener.ReportSslStatus(this.DescribeSelectedCipherSuite(SSLSockFilter.GetBuffer(outToken)));
						}
					}
				}
				else
				{
					int handshakeType = this.GetHandshakeType(this.state.buffer);
					if (handshakeType == 2)
					{
						int recordLength = 0;
						if (this.ParseServerHello(this.state.buffer, ref recordLength))
						{
							this.listener.ReportSslStatus(this.DescribeProtocolVersion(this.state.buffer));
							this.listener.ReportSslStatus(this.DescribeSelectedCipherSuite(this.state.buffer));
							if (recordLength >= 16384)
							{
								this.listener.ReportSslStatus("Error in response record: The server returned a record larger than the maximum supported size (16K).");
							}
						}
					}
				}
				if (outToken.cbBuffer != 0 && SSLSockFilter.GetPVBuffer(outToken) != IntPtr.Zero)
				{
					try
					{
						this.listener.ReportSslStatus("Sending " + outToken.cbBuffer + " bytes of handshake data.");
						this.SendToken(outToken);
					}
					finally
					{
						SSLSockFilter.FreeContextBuffer(outToken);
					}
				}
			}
			// Status -2146893032 stops the loop to wait for more bytes, leaving the buffer as it
			// is. It is checked before the generic negative case so that it is not treated as
			// fatal.
			if (status == -2146893032)
			{
				return false;
			}
			// Any other negative status ends the handshake with error code 276. Abort then
			// attempts a close notification and asks a PacketWriter listener to close the
			// connection.
			if (status < 0)
			{
				string message = "Error during handshake: " + NSSystem.FormatMessage(status);
				base.IsHandshaking = false;
				this.CompleteHandshake(new CryptoException(276, message));
				this.Abort();
			}
			// bufferedLength is reset to DecryptedLength, and SaveExtra, given the buffers filled
			// by the context call, adjusts it for bytes the context did not consume.
			this.bufferedLength = base.DecryptedLength;
			SSLSockFilter.SaveExtra(this.state.buffer, buffers, ref this.bufferedLength);
			// Status 0 completes the handshake: the optional certificate checks run, then
			// encrypted mode is switched on.
			if (status == 0L)
			{
				// The client always checks the peer certificate; the server checks it only with
				// manualValidation. The listener receives the outcome through ReportSslCertificate
				// and can overturn it through accept[0].
				if (!isServer || this.manualValidation)
				{
					IntPtr certContext = IntPtr.Zero;
					string statusText = null;
					string subject = null;
					string issuer = null;
					string encodedCertificate = null;
					string chain = "";
					try
					{
						int result = SSLSockFilter.QueryContextAttributes(this.contextHandle, ref certContext);
						if (result != 0L)
						{
							string message = "Can't find " + peer + " certificate. Error " + result.ToString("X8");
							this.listener.ReportSslStatus(message);
							this.ReportError(new CryptoException(280, message));
						}
						else
						{
							// The client uses policy type 2 with targetName as the server name;
							// the server uses type 1 with an empty name.
							result = this.VerifyCertificate(certContext, isServer ? "" : this.targetName, (uint)((!isServer) ? 2 : 1), ref statusText, ref subject, ref issuer, ref encodedCertificate, ref chain);
							// -2146762481 is 2148204815 as unsigned, the code VerifyCertificate
							// describes as a CN mismatch. If targetName matches the certificate's
							// common name or an alternative name under TlsUtilities, the chain is
							// verified again with the top bit of policyFlags set for that one
							// call. Any exception here keeps the first result.
							if (result == -2146762481 && (this.policyFlags & 2147483648L) == 0L && !ByteUtil.IsEmptyText(this.targetName))
							{
								try
								{
									Certificate peerCertificate = new Certificate(ByteUtil.EncodeUtf8(encodedCertificate));
									if (TlsUtilities.MatchesCommonName(peerCertificate.GetFriendlyName(), this.targetName) || TlsUtilities.MatchesSubjectAltName(peerCertificate.GetSubjectAlternativeNames(), this.targetName))
									{
										this.policyFlags = (int)(this.policyFlags | 2147483648L);
										result = this.VerifyCertificate(certContext, isServer ? "" : this.targetName, (uint)((!isServer) ? 2 : 1), ref statusText, ref subject, ref issuer, ref encodedCertificate, ref chain);
										this.policyFlags = (int)(this.policyFlags & 2147483647L);
									}
								}
								catch (Exception)
								{
								}
							}
							// With revocation checking on and a clean chain, the leaf of the
							// collected PEM chain is passed to KeyUtils.t with the chain. A zero
							// return is taken as passing. Any other return replaces the result
							// with 1359 and reports error 280.
							if (result == 0L && this.state.isDone)
							{
								string[] chainCertificates = KeyUtils.CertificatePemBlocks(chain);
								Certificate leafCertificate = new Certificate(7, chainCertificates[0], "", subject);
								string[] errors = new string[1];
								string[] details = new string[1];
								uint checkResult = KeyUtils.t(leafCertificate, new DataBuffer(), chain, "", 0, "", "", errors, details, true);
								if (checkResult == 0u)
								{
									this.listener.ReportSslStatus("CRL check OK.");
									result = 0;
									statusText = "OK";
								}
								else
								{
									result = 1359;
									statusText = "The certificate was revoked.";
									this.listener.ReportSslStatus("CRL check failed.");
									this.ReportError(new CryptoException(280, "CRL check failed"));
								}
							}
							// If the system chain check failed, the chain is retried against the
							// caller-supplied trusted CA list, with the remaining chain entries
							// used as intermediates, the revocation check when it is on, and the
							// host name. Success overrides the earlier failure.
							if (result != 0 && !ByteUtil.IsEmptyText(this.state.text))
							{
								string[] chainCertificates = KeyUtils.CertificatePemBlocks(chain);
								Certificate leafCertificate = new Certificate(7, chainCertificates[0], "", "*");
								DataBuffer intermediates = new DataBuffer();
								for (int i = 1; i < chainCertificates.Length; i++)
								{
									intermediates.Add(chainCertificates[i]);
								}
								string[] errors = new string[1];
								string[] details = new string[1];
								uint checkResult = KeyUtils.t(leafCertificate, intermediates, this.state.text, "", 0, "", "", errors, details, this.state.isDone);
								// On the client, a chain accepted by the trusted CA list still
								// fails unless targetName matches the leaf's common name or an
								// alternative name. An empty targetName skips this name check.
								if (checkResult == 0u && !isServer && !ByteUtil.IsEmptyText(this.targetName))
								{
									Certificate peerCertificate = new Certificate(ByteUtil.EncodeUtf8(chainCertificates[0]));
									if (!TlsUtilities.MatchesCommonName(peerCertificate.GetFriendlyName(), this.targetName) && !TlsUtilities.MatchesSubjectAltName(peerCertificate.GetSubjectAlternativeNames(), this.targetName))
									{
										checkResult = 1u;
									}
								}
								if (checkResult == 0u)
								{
									this.listener.ReportSslStatus("Verified certificate chain with trusted CA certificates successfully");
									result = 0;
									statusText = "OK";
								}
								else
								{
									this.listener.ReportSslStatus("Verification of certificate chain with trusted CA certificates failed");
								}
							}
							// A remaining failure is reported with code 280 but does not end the
							// handshake by itself; accept[0] below decides.
							if (result != 0)
							{
								string message = "Error verifying " + peer + " certificate: " + result.ToString("X8");
								this.listener.ReportSslStatus(message);
								this.ReportError(new CryptoException(280, message));
							}
						}
						// The one-element array lets the listener change the decision. It starts
						// as whether result is 0.
						bool[] accept = new bool[]
						{
							result == 0
						};
						this.listener.ReportSslCertificate(ByteUtil.EncodeUtf8(encodedCertificate), subject, issuer, statusText, accept);
						// A rejected certificate finishes the handshake with an error and returns
						// false, leaving IsHandshaking set and encryption off.
						if (!accept[0])
						{
							this.listener.ReportSslStatus(peer + " certificate verification failed. Aborting connection...");
							SystemException failure = new SystemException(peer + " certificate verification failed. Connection aborted.");
							this.CompleteHandshake(failure);
							return false;
						}
					}
					finally
					{
						// The certificate context from QueryContextAttributes is released on every
						// path, including the rejection return.
						if (certContext != IntPtr.Zero)
						{
							WinSSL.CertFreeCertificateContext(certContext);
						}
					}
				}
				// IsEncrypting and state.isFirst both become true, and the stream sizes are read
				// so that EncryptAndSend can size its records. Only after that are the listeners
				// told the handshake finished.
				base.IsHandshaking = false;
				base.IsEncrypting = (this.state.isFirst = true);
				this.listener.ReportSslStatus(this.GetConnectionInfo());
				this.QueryStreamSizes();
				this.CompleteHandshake(null);
			}
			// Status 590624 is logged as a client certificate request and returns true, so the
			// loop calls again at once. A missing client certificate on the initiating side is
			// only logged.
			if (status == 590624L)
			{
				this.listener.ReportSslStatus("Client certificate requested from server.");
				if (this.state.isMarked && this.clientCertificate == null)
				{
					this.listener.ReportSslStatus("Client certificate is not specified.");
				}
				return true;
			}
			// Otherwise another pass is needed only if bytes beyond the decrypted prefix are still
			// buffered.
			return this.bufferedLength > base.DecryptedLength;
		}

		/// <summary>
		/// Converts the DER bytes of a certificate context into PEM text. A missing or empty
		/// encoding throws, which aborts the chain walk in VerifyCertificate.
		/// </summary>
		private string GetCertificatePem(IntPtr certContext)
		{
			Array encoded = CertLib.GetDEREncoded(certContext);
			if (!(encoded is byte[]) || (encoded as byte[]).Length == 0)
			{
				throw new Exception();
			}
			byte[] pem = ByteUtil.WrapPem(ByteUtil.CopyOf(encoded as byte[]), "CERTIFICATE");
			return ByteUtil.DecodeUtf8(pem);
		}

		/// <summary>
		/// Decrypts the records held between DecryptedLength and bufferedLength. LocateData then
		/// moves DecryptedLength past the new plaintext, so decrypted bytes accumulate at the front
		/// of the buffer.
		/// </summary>
		private bool DecryptBuffered()
		{
			SecBuffer[] buffers = new SecBuffer[4];
			int status = SSLSockFilter.DecryptData(buffers, this.contextHandle, this.state.buffer, base.DecryptedLength, this.bufferedLength);
			// An incomplete record returns false so that ProcessIncoming waits for more bytes.
			if (status == -2146893032)
			{
				return false;
			}
			// On Windows XP (OSVersion 5.1), a successful call that yields an empty type-1 buffer
			// while the first undecrypted byte is 21 is handled as status 590615, the
			// end-of-session case below.
			if (SecureChannel.IsWindowsXp && status == 0L)
			{
				for (int i = 1; i < buffers.Length; i++)
				{
					if (buffers[i].BufferType == 1u && buffers[i].cbBuffer == 0)
					{
						if (this.state.buffer[base.DecryptedLength] == 21)
						{
							status = 590615;
						}
						break;
					}
				}
			}
			// End of session: state.isPending makes the readers signal end of stream once the
			// buffer drains, and clearing state.isFirst stops the decrypt loop. The close
			// notification is answered only while encryption is still on.
			if (status == 590615L)
			{
				this.state.isPending = true;
				this.state.isFirst = false;
				this.listener.ReportSslStatus("Remote end signaled end of session.");
				if (base.IsEncrypting)
				{
					this.SendCloseNotify();
				}
			}
			else if (status == 590625L)
			{
				// When renegotiation is allowed, only a flag is set here and ProcessIncoming
				// restarts the handshake. Otherwise an alert with description 100 is sent and
				// decryption continues.
				if (this.state.isLast)
				{
					this.RenegotiationRequested = true;
				}
				else
				{
					this.listener.ReportSslStatus("Renegotiate is disabled. Send NO_RENEGOTIATION alert message.");
					this.SendAlert(false, 100);
				}
			}
			else if (status != 0L)
			{
				// Any other nonzero status throws error code 284; when state.isLast is false, the
				// connection is aborted first.
				if (!this.state.isLast)
				{
					this.Abort();
				}
				string message = "Error decrypting data: " + NSSystem.FormatMessage(status);
				throw new CryptoException(284, message);
			}
			SSLSockFilter.LocateData(this.state.buffer, buffers, ref base.DecryptedLength, ref this.bufferedLength);
			// Another pass is wanted only while still decrypting and while undecrypted bytes
			// remain.
			return this.state.isFirst && this.bufferedLength > base.DecryptedLength;
		}

		/// <summary>
		/// Builds the certificate chain, applies the chain policy, turns the policy error into
		/// statusText and collects the chain as PEM. It returns the policy error, 0 when valid.
		/// Failures in chain building or in the policy call are thrown through ThrowError instead.
		/// </summary>
		private int VerifyCertificate(IntPtr certContext, string serverName, uint policyType, ref string statusText, ref string subject, ref string issuer, ref string encodedCertificate, ref string chain)
		{
			IntPtr chainContext = IntPtr.Zero;
			encodedCertificate = "";
			int status = 0;
			subject = CertLib.GetSubject(certContext);
			issuer = CertLib.GetIssuer(certContext);
			int result;
			try
			{
				try
				{
					chainContext = CertMgrLib.GetChainContext(certContext, this.chainFlags);
				}
				catch (NSSystemException ex)
				{
					status = 274;
					this.ThrowError(new CryptoException(ex));
					result = status;
					return result;
				}
				CERT_CHAIN_POLICY_STATUS policyStatus = default(CERT_CHAIN_POLICY_STATUS);
				bool verified = SSLSockFilter.VerifyCertificateChainPolicy(serverName, chainContext, policyType, this.policyFlags, ref policyStatus);
				if (!verified)
				{
					status = 275;
					string message = "Cannot verify certificate chain: " + NSSystem.FormatLastError();
					this.ThrowError(new CryptoException(275, message));
					result = status;
					return result;
				}
				status = (int)policyStatus.dwError;
				// statusText is the server name, the error as eight hex digits, and a description.
				// Example: dwError 2148204809 is 8 above the base 2148204801, so the text ends
				// with the untrusted-root message.
				statusText = serverName + " [" + policyStatus.dwError.ToString("X8") + "] ";
				switch (policyStatus.dwError)
				{
				case 0u:
					statusText = "OK";
					break;
				case 2148081680u:
					statusText += "The certificate or signature has been revoked.";
					break;
				case 2148081683u:
					statusText += "Since the revocation server was offline, the called function was not able to complete the revocation check.";
					break;
				case 2148098052u:
					statusText += "The signature of the certificate cannot be verified.";
					break;
				case 2148098073u:
					statusText += "The certificate's basic constraints are invalid or missing.";
					break;
				default:
					// Subtracting the base maps one contiguous error range onto small case
					// numbers. Values below the base wrap around to large unsigned numbers and get
					// the default text.
					switch (policyStatus.dwError - 2148204801u)
					{
					case 0u:
						statusText += "A required certificate is not within its validity period.";
						break;
					case 1u:
						statusText += "The validity periods of the certification chain do not nest correctly.";
						break;
					case 2u:
						statusText += "A certificate that can only be used as an end-entity is being used as a CA or visa versa.";
						break;
					case 5u:
						statusText += "A certificate is being used for a non permitted purpose.";
						break;
					case 8u:
						statusText += "A certification chain processed correctly but terminated in a root certificate not trusted by the trust provider.";
						break;
					case 9u:
						statusText += "A chain of certificates was not correctly created.";
						break;
					case 11u:
						statusText += "A certificate in the chain has been explicitly revoked by its issuer.";
						break;
					case 12u:
						statusText += "The root certificate is a testing certificate and policy settings disallow test certificates.";
						break;
					case 13u:
						statusText += "The revocation process could not continue. The certificates could not be checked.";
						break;
					case 14u:
						statusText += "The certificate's CN name does not match the passed value.";
						break;
					case 15u:
						statusText += "The certificate is not valid for the requested usage.";
						break;
					default:
						statusText += "(unknown status code)";
						break;
					}
					break;
				}
				// Each simple chain is walked element by element, and each certificate's PEM is
				// appended to whatever chain already holds, with CRLF between entries. The first
				// entry is what ContinueHandshake later treats as the leaf.
				if (chainContext != IntPtr.Zero)
				{
					IntPtr simpleChain = CertMgrLib.GetChain(chainContext);
					int chainCount = CertMgrLib.GetChainCount(chainContext);
					for (int i = 0; i < chainCount; i++)
					{
						IntPtr element = CertMgrLib.GetChainElem(simpleChain);
						int elementCount = CertMgrLib.GetChainElemCount(simpleChain);
						for (int j = 0; j < elementCount && CertMgrLib.GetCertContext(element) != IntPtr.Zero; j++)
						{
							IntPtr elementContext = CertMgrLib.GetCertContext(element);
							if (chain.Length > 0)
							{
								chain += "\r\n";
							}
							chain += this.GetCertificatePem(elementContext);
							element = CertMgrLib.GetNextChainElem(element);
						}
						simpleChain = CertMgrLib.GetNextChain(simpleChain);
					}
				}
				if (this.state.isOptional)
				{
					encodedCertificate = chain;
				}
				else
				{
					encodedCertificate = this.GetCertificatePem(certContext);
				}
			}
			finally
			{
				// The chain context is freed in finally, including on the early returns above.
				if (chainContext != IntPtr.Zero)
				{
					WinSSL.CertFreeCertificateChain(chainContext);
				}
			}
			result = status;
			return result;
		}

		/// <summary>
		/// Reads the header, maximum message and trailer sizes from the established context, then
		/// allocates state.bytes to hold one full record: header plus message plus trailer.
		/// </summary>
		private void QueryStreamSizes()
		{
			SecPkgContext_StreamSizes streamSizes = default(SecPkgContext_StreamSizes);
			int status = SSLSockFilter.QueryContextAttributes(this.contextHandle, ref streamSizes);
			if (status != 0L)
			{
				// A failed query is raised as a SystemException carrying the status in hex.
				this.ThrowError(new SystemException("Could not retrieve needed SSL parameters from the system: 0x" + status.ToString("x")));
				return;
			}
			this.headerSize = streamSizes.cbHeader;
			this.state.index = streamSizes.cbMaximumMessage;
			base.TrailerSize = streamSizes.cbTrailer;
			try
			{
				this.state.bytes = new byte[this.headerSize + this.state.index + base.TrailerSize];
			}
			catch (SystemException ex)
			{
				this.ThrowError(ex);
			}
		}

		/// <summary>
		/// Notifies without throwing. The encoder gets the error as a CryptoException, with other
		/// exception types wrapped, and a SecurityProvider listener gets an error event with the
		/// code and the original message.
		/// </summary>
		private void ReportError(Exception error)
		{
			CryptoException cryptoError = (error as CryptoException) ?? new CryptoException(error);
			if (this.encoder != null)
			{
				this.encoder.ErrorOccurred(cryptoError);
			}
			if (this.listener != null)
			{
				SecurityProvider provider = this.listener as SecurityProvider;
				if (provider != null)
				{
					provider.FireError(cryptoError.GetErrorCode(), error.Message);
				}
			}
		}

		/// <summary>
		/// Copies the native token into a managed array and sends it as mode 1, the same mode
		/// EncryptAndSend uses for records. With no encoder, the token is dropped.
		/// </summary>
		private void SendToken(SecBuffer buffer)
		{
			byte[] token = SSLSockFilter.GetBuffer(buffer);
			if (this.encoder != null)
			{
				this.encoder.SendEncoded(token, 0, token.Length, 1, token.Length);
			}
		}

		/// <summary>
		/// Nulling the handle makes a repeated call do nothing.
		/// </summary>
		private void DeleteContext()
		{
			if (this.contextHandle != null)
			{
				WinSSL.DeleteSecurityContext.Invoke(this.contextHandle);
				this.contextHandle = null;
			}
		}

		/// <summary>
		/// Acts only while encrypting. ApplyControlToken prepares the context, then
		/// InitializeSecurityContext produces the closing message, which is sent if it is
		/// non-empty. IsEncrypting is cleared whenever the control token was applied, even if the
		/// second call failed, so later calls return at once.
		/// </summary>
		private void SendCloseNotify()
		{
			if (base.IsEncrypting)
			{
				SecBuffer token = default(SecBuffer);
				uint contextAttributes = 0u;
				ulong expiry = 0uL;
				if (SSLSockFilter.ApplyControlToken(ref token, ref this.contextHandle) >= 0)
				{
					uint requestFlags = 49436u;
					int status = SSLSockFilter.InitalizeSecurityContext(base.Credentials.GetHandle(), this.targetName, requestFlags, ref contextAttributes, ref expiry, ref this.contextHandle, null, 0u, ref token);
					if (status >= 0)
					{
						if (SSLSockFilter.GetPVBuffer(token) != IntPtr.Zero && token.cbBuffer != 0)
						{
							try
							{
								this.SendToken(token);
							}
							finally
							{
								SSLSockFilter.FreeContextBuffer(token);
							}
						}
					}
					base.IsEncrypting = false;
				}
			}
		}

		/// <summary>
		/// An error from sending the close notification is stored with SetError instead of being
		/// thrown.
		/// </summary>
		public void Shutdown()
		{
			try
			{
				this.SendCloseNotify();
			}
			catch (Exception ex)
			{
				this.SetError(ex);
			}
		}

		/// <summary>
		/// The connection is closed after the close attempt, and only when the listener is also a
		/// PacketWriter.
		/// </summary>
		private void Abort()
		{
			this.Shutdown();
			if (this.listener != null)
			{
				PacketWriter writer = this.listener as PacketWriter;
				if (writer != null)
				{
					writer.CloseConnection();
				}
			}
		}

		/// <summary>
		/// Builds the alert from the current context with the server flag set to the inverse of
		/// state.isMarked, as in ContinueHandshake. A build failure throws; an empty result sends
		/// nothing.
		/// </summary>
		private void SendAlert(bool isFatal, int description)
		{
			SecBuffer token = default(SecBuffer);
			uint requestFlags = 49436u;
			int status = SSLSockFilter.BuildAlertMessage(ref token, base.Credentials.GetHandle(), this.contextHandle, requestFlags, !this.state.isMarked, isFatal, (uint)description);
			if (status < 0)
			{
				throw new CryptoException(string.Format("Error during build alert message: {0}", NSSystem.FormatMessage(status)));
			}
			if (SSLSockFilter.GetPVBuffer(token) != IntPtr.Zero && token.cbBuffer != 0)
			{
				try
				{
					this.SendToken(token);
				}
				finally
				{
					SSLSockFilter.FreeContextBuffer(token);
				}
			}
		}

		/// <summary>
		/// Builds one log line from the negotiated parameters. Each protocol name covers two
		/// adjacent bit values, and unknown codes are printed in hex.
		/// </summary>
		private string GetConnectionInfo()
		{
			SecPkgContext_ConnectionInfo connectionInfo = default(SecPkgContext_ConnectionInfo);
			if (SSLSockFilter.QueryContextAttributes(this.contextHandle, ref connectionInfo) != 0L)
			{
				return "Connection info not available.";
			}
			string text = "Negotiated SSL parameters:";
			uint hashBits = 0u;
			text = text + " Protocol: ";
			switch (connectionInfo.dwProtocol)
			{
			case 1u:
			case 2u:
				text += "PCT1";
				break;
			case 4u:
			case 8u:
				text += "SSL2";
				break;
			case 16u:
			case 32u:
				text += "SSL3";
				break;
			case 64u:
			case 128u:
				text += "TLS1";
				break;
			case 256u:
			case 512u:
				text += "TLS1.1";
				break;
			case 1024u:
			case 2048u:
				text += "TLS1.2";
				break;
			default:
				text += connectionInfo.dwProtocol.ToString("X8");
				break;
			}
			text += " Cipher: ";
			switch (connectionInfo.aiCipher)
			{
			case 26113:
			case 26124:
				text += "DES";
				break;
			case 26114:
				text += "RC2";
				break;
			case 26115:
				text += "Triple DES";
				break;
			case 26122:
				text += "Skipjack";
				break;
			case 26126:
			case 26127:
			case 26128:
			case 26129:
				text += "AES";
				break;
			case 26625:
				text += "RC4";
				break;
			default:
				text += connectionInfo.aiCipher.ToString("X4");
				break;
			}
			text = text + " Cipher strength: " + connectionInfo.dwCipherStrength;
			text += " Hash: ";
			switch (connectionInfo.aiHash)
			{
			case 32771:
				text += "MD5";
				hashBits = 128u;
				break;
			case 32772:
				text += "SHA";
				hashBits = 160u;
				break;
			case 32780:
				text += "SHA256";
				hashBits = 256u;
				break;
			case 32781:
				text += "SHA384";
				hashBits = 384u;
				break;
			case 32782:
				text += "SHA512";
				hashBits = 512u;
				break;
			default:
				text += connectionInfo.aiHash.ToString("X4");
				break;
			}
			// When the reported hash strength is 0, the size implied by the hash algorithm is
			// printed instead: SHA256 with strength 0 prints 256, and an unknown hash prints 0.
			text = text + " Hash strength: " + ((connectionInfo.dwHashStrength != 0u) ? connectionInfo.dwHashStrength : hashBits);
			text += " Key exchange: ";
			switch (connectionInfo.aiExch)
			{
			case 9216:
				text += "RSA";
				break;
			case 41984:
				text += "RSA";
				break;
			case 43522:
				text += "DH Ephemeral";
				break;
			case 43524:
				text += "KEA";
				break;
			case 44550:
				text += "ECDH Ephemeral RSA";
				break;
			default:
				text += connectionInfo.aiExch.ToString("X4");
				break;
			}
			text = text + " Key exchange strength: " + connectionInfo.dwExchStrength;
			return text;
		}

		/// <summary>
		/// Always throws the given exception, so code after a call to it does not run.
		/// </summary>
		private void ThrowError(Exception error)
		{
			throw error;
		}

		/// <summary>
		/// Records a failure through SetError, wrapping it as a CryptoException if needed. It then
		/// tells a PacketWriter listener, passing null on success, and tells the encoder the
		/// handshake is over whether or not it succeeded.
		/// </summary>
		private void CompleteHandshake(Exception error)
		{
			Exception failure = null;
			if (error != null)
			{
				failure = ((error as CryptoException) ?? new CryptoException(error));
				this.SetError(failure);
			}
			if (this.listener != null)
			{
				PacketWriter writer = this.listener as PacketWriter;
				if (writer != null)
				{
					writer.OnFatalError(failure as CryptoException);
				}
			}
			if (this.encoder != null)
			{
				this.encoder.HandshakeFinished();
			}
		}

		/// <summary>
		/// Returns null when no protocols are configured. Each name of up to 255 characters becomes
		/// a length byte followed by its UTF-8 bytes; longer names are skipped. The list is
		/// preceded by an Int32 total (list + 6), an Int32 2 and a UInt16 list length. Example:
		/// "h2,http/1.1" gives a 12-byte list, so the fields are 18, 2 and 12 and the result is 22
		/// bytes.
		/// </summary>
		private byte[] BuildAlpnExtension()
		{
			byte[] result = null;
			if (!ByteUtil.IsEmptyText(this.state.label))
			{
				PacketBuffer extension = new FastPacketBuffer();
				string[] protocols = ByteUtil.SplitOn(this.state.label, ",");
				if (protocols.Length == 0)
				{
					return null;
				}
				PacketBuffer protocolList = new FastPacketBuffer();
				for (int i = 0; i < protocols.Length; i++)
				{
					if (protocols[i].Length <= 255)
					{
						protocolList.WriteByte((byte)(protocols[i].Length & 255));
						protocolList.WriteBytes(ByteUtil.EncodeUtf8(protocols[i]));
					}
				}
				byte[] listBytes = protocolList.ToArray();
				extension.WriteInt32(listBytes.Length + 4 + 2);
				extension.WriteInt32(2);
				extension.WriteUInt16(listBytes.Length);
				extension.WriteBytes(listBytes);
				result = extension.ToArray();
			}
			return result;
		}

		/// <summary>
		/// Walks a TLS record: a 5-byte record header, the handshake type and 24-bit length, the
		/// version, a 32-byte random, the session id, the suite and the compression method. The
		/// extensions must end exactly at handshake length + 9, which counts the 5 record-header
		/// bytes and the 4 handshake-header bytes. The ref parameter ends up holding the handshake
		/// length. A read past the end returns false.
		/// </summary>
		private bool ParseServerHello(byte[] record, ref int length)
		{
			try
			{
				PacketBuffer packet = new PacketBuffer();
				packet.SetBuffer(record);
				packet.ReadByte();
				packet.ReadInt16();
				length = packet.ReadInt16();
				if (length + 5 > record.Length)
				{
					return false;
				}
				if (length >= 16384)
				{
					this.listener.ReportSslStatus("Error in response record: The server returned a record larger than the maximum supported size (16K).");
				}
				packet.ReadByte();
				length = packet.ReadInt24();
				packet.ReadInt16();
				packet.ReadBytes(32);
				packet.ReadBytes(packet.ReadByte());
				packet.ReadInt16();
				packet.ReadByte();
				int extensionsLength = packet.ReadInt16();
				if (packet.GetPosition() + extensionsLength != length + 9)
				{
					return false;
				}
				while (extensionsLength > 0)
				{
					int extensionType = packet.ReadInt16();
					int extensionLength = packet.ReadInt16();
					// Extension type 16 holds the ALPN list. Each name is appended to
					// alpnProtocol, comma-separated, and the remaining count drops by the name
					// length plus its length byte.
					if (extensionType != 16)
					{
						packet.ReadBytes(extensionLength);
					}
					else
					{
						int remaining = packet.ReadInt16();
						while (remaining > 0)
						{
							int nameLength = packet.ReadByte();
							if (this.alpnProtocol.Length > 0)
							{
								this.alpnProtocol += ",";
							}
							this.alpnProtocol += ByteUtil.DecodeUtf8(packet.ReadBytes(nameLength));
							remaining -= nameLength + 1;
						}
					}
					extensionsLength -= 4 + extensionLength;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Makes the same layout check as ParseServerHello, but a ClientHello carries a
		/// cipher-suite list with a 2-byte length and a compression list with a 1-byte length.
		/// Extensions are only skipped, and the walk must consume their total length exactly.
		/// </summary>
		private bool ParseClientHello(byte[] record, ref int length)
		{
			try
			{
				PacketBuffer packet = new PacketBuffer();
				packet.SetBuffer(record);
				packet.ReadByte();
				packet.ReadInt16();
				length = packet.ReadInt16();
				if (length + 5 > record.Length)
				{
					return false;
				}
				if (length >= 16384)
				{
					this.listener.ReportSslStatus("Error in response record: The client returned a record larger than the maximum supported size (16K).");
				}
				packet.ReadByte();
				length = packet.ReadInt24();
				packet.ReadInt16();
				packet.ReadBytes(32);
				packet.ReadBytes(packet.ReadByte());
				packet.ReadBytes(packet.ReadInt16());
				packet.ReadBytes(packet.ReadByte());
				int extensionsLength = packet.ReadInt16();
				if (packet.GetPosition() + extensionsLength != length + 9)
				{
					return false;
				}
				while (extensionsLength > 0)
				{
					int extensionType = packet.ReadInt16();
					int extensionLength = packet.ReadInt16();
					packet.ReadBytes(extensionLength);
					extensionsLength -= 4 + extensionLength;
				}
				if (extensionsLength != 0)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the byte after the 5-byte record header, which is the handshake message type, or
		/// -1 if the buffer is too short.
		/// </summary>
		private int GetHandshakeType(byte[] record)
		{
			try
			{
				PacketBuffer packet = new PacketBuffer();
				packet.SetBuffer(record);
				packet.ReadByte();
				packet.ReadInt16();
				packet.ReadInt16();
				return packet.ReadByte();
			}
			catch
			{
			}
			return -1;
		}

		/// <summary>
		/// Skips to the cipher-suite list. The 2-byte length divided by 2 gives the number of suite
		/// codes, and each code is masked to 16 bits and passed to CipherEngine.n. A malformed
		/// record yields an empty string rather than a partial list.
		/// </summary>
		private string DescribeOfferedCipherSuites(byte[] record)
		{
			TextBuilder builder = new TextBuilder();
			try
			{
				PacketBuffer packet = new PacketBuffer();
				packet.SetBuffer(record);
				packet.ReadByte();
				packet.ReadInt16();
				packet.ReadInt16();
				packet.ReadByte();
				packet.ReadInt24();
				packet.ReadInt16();
				packet.ReadBytes(32);
				packet.ReadBytes(packet.ReadByte());
				int suiteCount = packet.ReadInt16() / 2;
				builder.Add("Cipher Suites:\r\n    ");
				for (int i = 0; i < suiteCount; i++)
				{
					int suite = packet.ReadInt16() & 65535;
					if (i > 0)
					{
						builder.Add(";\r\n    ");
					}
					builder.Add(CipherEngine.n(suite));
				}
			}
			catch
			{
				builder.SetLength(0);
			}
			return builder.Text();
		}

		/// <summary>
		/// In a ServerHello the chosen suite directly follows the session id, so a single 16-bit
		/// read after skipping the session id gives the suite.
		/// </summary>
		private string DescribeSelectedCipherSuite(byte[] record)
		{
			TextBuilder builder = new TextBuilder();
			try
			{
				PacketBuffer packet = new PacketBuffer();
				packet.SetBuffer(record);
				packet.ReadByte();
				packet.ReadInt16();
				packet.ReadInt16();
				packet.ReadByte();
				packet.ReadInt24();
				packet.ReadInt16();
				packet.ReadBytes(32);
				packet.ReadBytes(packet.ReadByte());
				int suite = packet.ReadInt16() & 65535;
				builder.Add("Selected Cipher Suite: ");
				builder.Add(CipherEngine.n(suite));
			}
			catch
			{
				builder.SetLength(0);
			}
			return builder.Text();
		}

		/// <summary>
		/// Reads the version from record-header bytes 1 and 2, not from the handshake body. 771
		/// (0x0303) prints as TLS1.2, and an unknown value prints in decimal.
		/// </summary>
		private string DescribeProtocolVersion(byte[] record)
		{
			TextBuilder builder = new TextBuilder();
			try
			{
				PacketBuffer packet = new PacketBuffer();
				packet.SetBuffer(record);
				packet.ReadByte();
				int version = packet.ReadInt16();
				builder.Add("Selected TLS Version: ");
				switch (version)
				{
				case 768:
					builder.Add("SSL3.0");
					break;
				case 769:
					builder.Add("TLS1.0");
					break;
				case 770:
					builder.Add("TLS1.1");
					break;
				case 771:
					builder.Add("TLS1.2");
					break;
				default:
					builder.Add("Unknown (" + version + ")");
					break;
				}
			}
			catch
			{
				builder.SetLength(0);
			}
			return builder.Text();
		}

		/// <summary>
		/// Tests each version against a two-bit mask, highest version first. Example: 3840 (3072 |
		/// 768) gives "Enabling TLS versions: TLS1.2 TLS1.1 " with a trailing space.
		/// </summary>
		private string DescribeEnabledProtocols(int protocols)
		{
			string text = "Enabling TLS versions: ";
			if ((protocols & 3072L) != 0L)
			{
				text += "TLS1.2 ";
			}
			if ((protocols & 768L) != 0L)
			{
				text += "TLS1.1 ";
			}
			if ((protocols & 192L) != 0L)
			{
				text += "TLS1.0 ";
			}
			if ((protocols & 48L) != 0L)
			{
				text += "SSL3.0 ";
			}
			if ((protocols & 12L) != 0L)
			{
				text += "SSL2.0 ";
			}
			if ((protocols & 3221225472L) != 0L)
			{
				text += "UNI ";
			}
			if ((protocols & 3L) != 0L)
			{
				text += "PCT1";
			}
			return text;
		}

		private bool manualValidation;

		/// <summary>
		/// Passed to chain policy verification; its top bit is set only during the name-mismatch
		/// retry in ContinueHandshake.
		/// </summary>
		private int policyFlags;

		/// <summary>
		/// Count of bytes held at the front of state.buffer, plaintext and undecrypted together;
		/// while decrypting, the base DecryptedLength counts the plaintext prefix.
		/// </summary>
		private int bufferedLength;

		/// <summary>
		/// Record header size from QueryStreamSizes; EncryptAndSend places plaintext this many
		/// bytes into state.bytes.
		/// </summary>
		private int headerSize;

		/// <summary>
		/// Passed unchanged to CertMgrLib.GetChainContext when building the peer chain.
		/// </summary>
		private int chainFlags;

		private string targetName;

		private string credentialName;

		/// <summary>
		/// ALPN result from the ServerHello, reset to empty by BeginHandshake.
		/// </summary>
		private string alpnProtocol;

		private object sendLock = new object();

		/// <summary>
		/// Native security context, filled through the ref arguments of the context calls and
		/// released by DeleteContext.
		/// </summary>
		private SecHandle contextHandle;

		private Certificate clientCertificate;

		private EncoderState encoder;

		private IChannelListener listener;

		/// <summary>
		/// Set once by the static constructor; enables the end-of-session handling in
		/// DecryptBuffered.
		/// </summary>
		public static bool IsWindowsXp;

		public static bool SupportsAlpn;

		/// <summary>
		/// Shared state holding this channel's settings and buffers: rank (protocol mask), label
		/// (ALPN list), text (trusted CAs), the is* flags, buffer (received bytes), and bytes and
		/// index (encryption work buffer and maximum message size).
		/// </summary>
		private ObjectIdentifierValue.ParseState state;
	}
}
