// The pieces SecureChannel calls that stand nowhere in the tree, written from its use: the SSPI/Schannel layer
// (secur32.dll, crypt32.dll, ntdll.dll; Windows only), the credentials it keeps for resuming, the fields of its
// session base, the stream under it, and the certificate-name and cipher-suite helpers.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace nsoftware.Sys.Internal.Public
{
	/// <summary>An SSPI SecBuffer.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SecBuffer
	{
		public int cbBuffer;
		public uint BufferType;
		public IntPtr pvBuffer;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct SecBufferDesc
	{
		public int ulVersion;
		public int cBuffers;
		public IntPtr pBuffers;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct SecPkgContext_StreamSizes
	{
		public int cbHeader;
		public int cbTrailer;
		public int cbMaximumMessage;
		public int cBuffers;
		public int cbBlockSize;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct SecPkgContext_ConnectionInfo
	{
		public uint dwProtocol;
		public uint aiCipher;
		public uint dwCipherStrength;
		public uint aiHash;
		public uint dwHashStrength;
		public uint aiExch;
		public uint dwExchStrength;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct CERT_CHAIN_POLICY_STATUS
	{
		public int cbSize;
		public uint dwError;
		public int lChainIndex;
		public int lElementIndex;
		public IntPtr pvExtraPolicyStatus;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct CERT_CHAIN_POLICY_PARA
	{
		public int cbSize;
		public int dwFlags;
		public IntPtr pvExtraPolicyPara;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct SSL_EXTRA_CERT_CHAIN_POLICY_PARA
	{
		public int cbSize;
		public uint dwAuthType;
		public int fdwChecks;
		public IntPtr pwszServerName;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct SCHANNEL_CRED
	{
		public int dwVersion;
		public int cCreds;
		public IntPtr paCred;
		public IntPtr hRootStore;
		public int cMappers;
		public IntPtr aphMappers;
		public int cSupportedAlgs;
		public IntPtr palgSupportedAlgs;
		public int grbitEnabledProtocols;
		public int dwMinimumCipherStrength;
		public int dwMaximumCipherStrength;
		public int dwSessionLifespan;
		public int dwFlags;
		public int dwCredFormat;
	}

	/// <summary>An SSPI credential or context handle (SecHandle/CredHandle/CtxtHandle).</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal sealed partial class SecHandle
	{
		internal IntPtr dwLower;
		internal IntPtr dwUpper;
	}

	/// <summary>Windows version (RtlGetVersion).</summary>
	internal static partial class RtlLib
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct OSVERSIONINFOW
		{
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
		}

		[DllImport("ntdll.dll")]
		private static extern int RtlGetVersion(ref OSVERSIONINFOW info);

		/// <summary>The NT version packed as major &lt;&lt; 16 | minor.</summary>
		internal static int GetWin32NTVersion()
		{
			OSVERSIONINFOW info = new OSVERSIONINFOW();
			info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOW));
			RtlGetVersion(ref info);
			return (info.dwMajorVersion << 16) | (info.dwMinorVersion & 65535);
		}
	}

	/// <summary>Schannel credentials and the fields of a CERT_CONTEXT.</summary>
	internal static partial class CertLib
	{
		/// <summary>
		/// Acquires Schannel credentials: protocols is the SP_PROT_* mask, certificate the CERT_CONTEXT sent as
		/// our own (or zero), algorithms the ALG_IDs allowed (null: the system's). peer and host name what the
		/// credentials are kept for (SecurityContext compares them when resuming).
		/// </summary>
		internal static SecHandle AcquireCredentials(int protocols, bool isClient, bool manualValidation, bool noDefaultCredentials, string peer, string host, string principal, IntPtr certificate, int[] algorithms)
		{
			SCHANNEL_CRED credentials = new SCHANNEL_CRED();
			credentials.dwVersion = 4;
			credentials.grbitEnabledProtocols = protocols;
			credentials.dwFlags = (manualValidation ? 8 : 32) | (noDefaultCredentials ? 16 : 0);
			IntPtr certificates = IntPtr.Zero;
			GCHandle algorithmsHandle = default(GCHandle);
			try
			{
				if (certificate != IntPtr.Zero)
				{
					certificates = Marshal.AllocHGlobal(IntPtr.Size);
					Marshal.WriteIntPtr(certificates, certificate);
					credentials.cCreds = 1;
					credentials.paCred = certificates;
				}
				if (algorithms != null)
				{
					algorithmsHandle = GCHandle.Alloc(algorithms, GCHandleType.Pinned);
					credentials.cSupportedAlgs = algorithms.Length;
					credentials.palgSupportedAlgs = algorithmsHandle.AddrOfPinnedObject();
				}
				SecHandle handle = new SecHandle();
				ulong expiry;
				int status = SSLSockFilter.AcquireCredentialsHandle(principal, "Microsoft Unified Security Protocol Provider", isClient ? 2 : 1, IntPtr.Zero, ref credentials, IntPtr.Zero, IntPtr.Zero, handle, out expiry);
				if (status != 0)
				{
					throw new NSSystemException("Cannot acquire security credentials: " + NSSystem.FormatMessage(status));
				}
				return handle;
			}
			finally
			{
				if (certificates != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(certificates);
				}
				if (algorithmsHandle.IsAllocated)
				{
					algorithmsHandle.Free();
				}
			}
		}

		/// <summary>The DER bytes of a CERT_CONTEXT (dwCertEncodingType, pbCertEncoded, cbCertEncoded, …).</summary>
		internal static Array GetDEREncoded(IntPtr certContext)
		{
			IntPtr encoded = Marshal.ReadIntPtr(certContext, IntPtr.Size);
			byte[] result = new byte[Marshal.ReadInt32(certContext, 2 * IntPtr.Size)];
			Marshal.Copy(encoded, result, 0, result.Length);
			return result;
		}

		internal static string GetSubject(IntPtr certContext)
		{
			return new X509Certificate2(certContext).Subject;
		}

		internal static string GetIssuer(IntPtr certContext)
		{
			return new X509Certificate2(certContext).Issuer;
		}
	}

	internal static partial class WinSSL
	{
		[DllImport("secur32.dll", EntryPoint = "DeleteSecurityContext")]
		private static extern int DeleteContext(SecHandle context);

		internal static readonly Func<SecHandle, int> DeleteSecurityContext = DeleteContext;
	}

	/// <summary>
	/// The Schannel calls of SecureChannel over secur32.dll. Input and decrypted buffers point into the caller's
	/// byte array while it is pinned; on return their pvBuffer holds the offset into that array instead.
	/// </summary>
	internal static class SSLSockFilter
	{
		private const uint SECBUFFER_EMPTY = 0, SECBUFFER_DATA = 1, SECBUFFER_TOKEN = 2, SECBUFFER_EXTRA = 5, SECBUFFER_STREAM_TRAILER = 6, SECBUFFER_STREAM_HEADER = 7;

		[DllImport("secur32.dll", CharSet = CharSet.Unicode, EntryPoint = "AcquireCredentialsHandleW")]
		internal static extern int AcquireCredentialsHandle(string principal, string package, int credentialUse, IntPtr logonId, ref SCHANNEL_CRED authData, IntPtr getKey, IntPtr getKeyArgument, SecHandle credential, out ulong expiry);

		[DllImport("secur32.dll", EntryPoint = "FreeCredentialsHandle")]
		internal static extern int FreeCredentialsHandle(SecHandle credential);

		[DllImport("secur32.dll", CharSet = CharSet.Unicode, EntryPoint = "InitializeSecurityContextW")]
		private static extern int InitializeSecurityContextCall(SecHandle credential, SecHandle context, string target, uint flags, int reserved1, int dataRepresentation, IntPtr input, int reserved2, SecHandle newContext, IntPtr output, out uint attributes, out ulong expiry);

		[DllImport("secur32.dll", EntryPoint = "AcceptSecurityContext")]
		private static extern int AcceptSecurityContextCall(SecHandle credential, SecHandle context, IntPtr input, uint flags, int dataRepresentation, SecHandle newContext, IntPtr output, out uint attributes, out ulong expiry);

		[DllImport("secur32.dll", EntryPoint = "EncryptMessage")]
		private static extern int EncryptMessage(SecHandle context, uint qop, IntPtr message, uint sequence);

		[DllImport("secur32.dll", EntryPoint = "DecryptMessage")]
		private static extern int DecryptMessage(SecHandle context, IntPtr message, uint sequence, IntPtr qop);

		[DllImport("secur32.dll", EntryPoint = "ApplyControlToken")]
		private static extern int ApplyControlTokenCall(SecHandle context, IntPtr input);

		[DllImport("secur32.dll", EntryPoint = "FreeContextBuffer")]
		private static extern int FreeContextBufferCall(IntPtr buffer);

		[DllImport("secur32.dll", EntryPoint = "QueryContextAttributesW")]
		private static extern int QueryAttribute(SecHandle context, int attribute, out IntPtr buffer);

		[DllImport("secur32.dll", EntryPoint = "QueryContextAttributesW")]
		private static extern int QueryAttribute(SecHandle context, int attribute, ref SecPkgContext_StreamSizes buffer);

		[DllImport("secur32.dll", EntryPoint = "QueryContextAttributesW")]
		private static extern int QueryAttribute(SecHandle context, int attribute, ref SecPkgContext_ConnectionInfo buffer);

		[DllImport("crypt32.dll", SetLastError = true)]
		private static extern bool CertVerifyCertificateChainPolicy(IntPtr policy, IntPtr chainContext, ref CERT_CHAIN_POLICY_PARA para, ref CERT_CHAIN_POLICY_STATUS status);

		/// <summary>Runs call with a SecBufferDesc of buffers in native memory (zero for a null array) and copies them back.</summary>
		private static int WithBuffers(SecBuffer[] buffers, Func<IntPtr, int> call)
		{
			if (buffers == null)
			{
				return call(IntPtr.Zero);
			}
			int size = Marshal.SizeOf(typeof(SecBuffer));
			IntPtr array = Marshal.AllocHGlobal(size * buffers.Length);
			IntPtr descriptor = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SecBufferDesc)));
			try
			{
				for (int i = 0; i < buffers.Length; i++)
				{
					Marshal.StructureToPtr(buffers[i], IntPtr.Add(array, i * size), false);
				}
				SecBufferDesc desc = new SecBufferDesc();
				desc.cBuffers = buffers.Length;
				desc.pBuffers = array;
				Marshal.StructureToPtr(desc, descriptor, false);
				int status = call(descriptor);
				for (int i = 0; i < buffers.Length; i++)
				{
					buffers[i] = (SecBuffer)Marshal.PtrToStructure(IntPtr.Add(array, i * size), typeof(SecBuffer));
				}
				return status;
			}
			finally
			{
				Marshal.FreeHGlobal(descriptor);
				Marshal.FreeHGlobal(array);
			}
		}

		private static SecBuffer Buffer(int length, uint type, IntPtr data)
		{
			SecBuffer buffer = new SecBuffer();
			buffer.cbBuffer = length;
			buffer.BufferType = type;
			buffer.pvBuffer = data;
			return buffer;
		}

		/// <summary>One handshake step: the server side accepts, the client side initializes; a new context lands in context.</summary>
		private static int Step(SecHandle credential, string target, uint flags, bool isServer, SecBuffer[] input, ref SecBuffer token, ref SecHandle context, ref uint attributes, ref ulong expiry)
		{
			SecHandle current = context;
			SecHandle next = context ?? new SecHandle();
			SecBuffer[] output = new SecBuffer[] { Buffer(0, SECBUFFER_TOKEN, IntPtr.Zero) };
			uint outAttributes = 0;
			ulong outExpiry = 0;
			int status = WithBuffers(input, inDesc => WithBuffers(output, outDesc => isServer
				? AcceptSecurityContextCall(credential, current, inDesc, flags, 0, next, outDesc, out outAttributes, out outExpiry)
				: InitializeSecurityContextCall(credential, current, target, flags, 0, 0, inDesc, 0, next, outDesc, out outAttributes, out outExpiry)));
			attributes = outAttributes;
			expiry = outExpiry;
			if (status >= 0 || (outAttributes & 16384u) != 0)
			{
				context = next;
			}
			token = output[0];
			return status;
		}

		/// <summary>A client handshake step with no peer input; extension (if any) goes in as a buffer of extensionType.</summary>
		internal static int InitalizeSecurityContext(SecHandle credential, string target, uint flags, ref uint attributes, ref ulong expiry, ref SecHandle context, byte[] extension, uint extensionType, ref SecBuffer token)
		{
			if (extension == null)
			{
				return Step(credential, target, flags, false, null, ref token, ref context, ref attributes, ref expiry);
			}
			GCHandle pinned = GCHandle.Alloc(extension, GCHandleType.Pinned);
			try
			{
				SecBuffer[] input = new SecBuffer[] { Buffer(extension.Length, extensionType, pinned.AddrOfPinnedObject()) };
				return Step(credential, target, flags, false, input, ref token, ref context, ref attributes, ref expiry);
			}
			finally
			{
				pinned.Free();
			}
		}

		/// <summary>A handshake step over data[offset, length): buffers[1] tells of the bytes left over (EXTRA, their offset in pvBuffer).</summary>
		internal static int GetSecurityContext(byte[] data, SecBuffer[] buffers, uint flags, SecHandle credential, bool isServer, int length, int offset, ref SecBuffer token, ref SecHandle context, ref uint attributes, ref ulong expiry)
		{
			GCHandle pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				buffers[0] = Buffer(length - offset, SECBUFFER_TOKEN, IntPtr.Add(pinned.AddrOfPinnedObject(), offset));
				buffers[1] = Buffer(0, SECBUFFER_EMPTY, IntPtr.Zero);
				int status = Step(credential, null, flags, isServer, buffers, ref token, ref context, ref attributes, ref expiry);
				buffers[0].pvBuffer = IntPtr.Zero;
				buffers[1].pvBuffer = new IntPtr(length - buffers[1].cbBuffer);
				return status;
			}
			finally
			{
				pinned.Free();
			}
		}

		/// <summary>Moves the bytes the last handshake step left over to data[length] and counts them in.</summary>
		internal static void SaveExtra(byte[] data, SecBuffer[] buffers, ref int length)
		{
			if (buffers[1].BufferType == SECBUFFER_EXTRA && buffers[1].cbBuffer > 0)
			{
				Array.Copy(data, buffers[1].pvBuffer.ToInt32(), data, length, buffers[1].cbBuffer);
				length += buffers[1].cbBuffer;
			}
		}

		/// <summary>Encrypts data[header, header + count) in place, with header and trailer space around it; returns the record length.</summary>
		internal static int Encrypt(byte[] data, int headerSize, int trailerSize, int count, SecHandle context)
		{
			GCHandle pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				IntPtr start = pinned.AddrOfPinnedObject();
				SecBuffer[] buffers = new SecBuffer[]
				{
					Buffer(headerSize, SECBUFFER_STREAM_HEADER, start),
					Buffer(count, SECBUFFER_DATA, IntPtr.Add(start, headerSize)),
					Buffer(trailerSize, SECBUFFER_STREAM_TRAILER, IntPtr.Add(start, headerSize + count)),
					Buffer(0, SECBUFFER_EMPTY, IntPtr.Zero)
				};
				int status = WithBuffers(buffers, desc => EncryptMessage(context, 0, desc, 0));
				if (status != 0)
				{
					throw new NSSystemException("Error encrypting data: " + NSSystem.FormatMessage(status));
				}
				return buffers[0].cbBuffer + buffers[1].cbBuffer + buffers[2].cbBuffer;
			}
			finally
			{
				pinned.Free();
			}
		}

		/// <summary>Decrypts data[offset, length) in place; the DATA and EXTRA buffers then hold their offsets in data.</summary>
		internal static int DecryptData(SecBuffer[] buffers, SecHandle context, byte[] data, int offset, int length)
		{
			GCHandle pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				IntPtr start = pinned.AddrOfPinnedObject();
				buffers[0] = Buffer(length - offset, SECBUFFER_DATA, IntPtr.Add(start, offset));
				for (int i = 1; i < buffers.Length; i++)
				{
					buffers[i] = Buffer(0, SECBUFFER_EMPTY, IntPtr.Zero);
				}
				int status = WithBuffers(buffers, desc => DecryptMessage(context, desc, 0, IntPtr.Zero));
				for (int i = 0; i < buffers.Length; i++)
				{
					bool inData = buffers[i].BufferType == SECBUFFER_DATA || buffers[i].BufferType == SECBUFFER_EXTRA;
					buffers[i].pvBuffer = (inData && buffers[i].pvBuffer != IntPtr.Zero) ? new IntPtr(buffers[i].pvBuffer.ToInt64() - start.ToInt64()) : IntPtr.Zero;
				}
				return status;
			}
			finally
			{
				pinned.Free();
			}
		}

		/// <summary>Moves the decrypted bytes to data[decrypted] and the undecrypted rest after them; updates both counts.</summary>
		internal static void LocateData(byte[] data, SecBuffer[] buffers, ref int decrypted, ref int length)
		{
			int extraLength = 0;
			int extraOffset = 0;
			bool found = false;
			for (int i = 0; i < buffers.Length; i++)
			{
				if (buffers[i].BufferType == SECBUFFER_DATA && !found)
				{
					found = true;
					Array.Copy(data, buffers[i].pvBuffer.ToInt32(), data, decrypted, buffers[i].cbBuffer);
					decrypted += buffers[i].cbBuffer;
				}
				else if (buffers[i].BufferType == SECBUFFER_EXTRA)
				{
					extraLength = buffers[i].cbBuffer;
					extraOffset = buffers[i].pvBuffer != IntPtr.Zero ? buffers[i].pvBuffer.ToInt32() : length - extraLength;
				}
			}
			Array.Copy(data, extraOffset, data, decrypted, extraLength);
			length = decrypted + extraLength;
		}

		/// <summary>Applies the shutdown control token (SCHANNEL_SHUTDOWN); the close_notify then comes from the next handshake step.</summary>
		internal static int ApplyControlToken(ref SecBuffer token, ref SecHandle context)
		{
			return ApplyToken(context, new int[] { 1 });
		}

		private static int ApplyToken(SecHandle context, int[] values)
		{
			GCHandle pinned = GCHandle.Alloc(values, GCHandleType.Pinned);
			try
			{
				SecBuffer[] buffers = new SecBuffer[] { Buffer(values.Length * 4, SECBUFFER_TOKEN, pinned.AddrOfPinnedObject()) };
				return WithBuffers(buffers, desc => ApplyControlTokenCall(context, desc));
			}
			finally
			{
				pinned.Free();
			}
		}

		/// <summary>Builds an alert record (SCHANNEL_ALERT_TOKEN: warning 1 or fatal 2, the description) into token.</summary>
		internal static int BuildAlertMessage(ref SecBuffer token, SecHandle credential, SecHandle context, uint flags, bool isServer, bool isFatal, uint description)
		{
			int status = ApplyToken(context, new int[] { 2, isFatal ? 2 : 1, (int)description });
			if (status < 0)
			{
				return status;
			}
			uint attributes = 0;
			ulong expiry = 0;
			return Step(credential, null, flags, isServer, null, ref token, ref context, ref attributes, ref expiry);
		}

		internal static IntPtr GetPVBuffer(SecBuffer buffer)
		{
			return buffer.pvBuffer;
		}

		internal static byte[] GetBuffer(SecBuffer buffer)
		{
			byte[] result = new byte[buffer.cbBuffer];
			if (buffer.pvBuffer != IntPtr.Zero)
			{
				Marshal.Copy(buffer.pvBuffer, result, 0, result.Length);
			}
			return result;
		}

		internal static void FreeContextBuffer(SecBuffer buffer)
		{
			if (buffer.pvBuffer != IntPtr.Zero)
			{
				FreeContextBufferCall(buffer.pvBuffer);
			}
		}

		/// <summary>The peer's CERT_CONTEXT (SECPKG_ATTR_REMOTE_CERT_CONTEXT).</summary>
		internal static int QueryContextAttributes(SecHandle context, ref IntPtr certContext)
		{
			return QueryAttribute(context, 83, out certContext);
		}

		internal static int QueryContextAttributes(SecHandle context, ref SecPkgContext_StreamSizes sizes)
		{
			return QueryAttribute(context, 4, ref sizes);
		}

		internal static int QueryContextAttributes(SecHandle context, ref SecPkgContext_ConnectionInfo info)
		{
			return QueryAttribute(context, 90, ref info);
		}

		/// <summary>
		/// The SSL chain policy (authType 1 client, 2 server) for serverName; the high bit of checks lets a
		/// name mismatch pass (SECURITY_FLAG_IGNORE_CERT_CN_INVALID).
		/// </summary>
		internal static bool VerifyCertificateChainPolicy(string serverName, IntPtr chainContext, uint authType, int checks, ref CERT_CHAIN_POLICY_STATUS status)
		{
			SSL_EXTRA_CERT_CHAIN_POLICY_PARA extra = new SSL_EXTRA_CERT_CHAIN_POLICY_PARA();
			extra.cbSize = Marshal.SizeOf(typeof(SSL_EXTRA_CERT_CHAIN_POLICY_PARA));
			extra.dwAuthType = authType;
			extra.fdwChecks = (checks & int.MaxValue) | (checks < 0 ? 4096 : 0);
			extra.pwszServerName = Marshal.StringToHGlobalUni(serverName);
			IntPtr extraPointer = Marshal.AllocHGlobal(extra.cbSize);
			try
			{
				Marshal.StructureToPtr(extra, extraPointer, false);
				CERT_CHAIN_POLICY_PARA para = new CERT_CHAIN_POLICY_PARA();
				para.cbSize = Marshal.SizeOf(typeof(CERT_CHAIN_POLICY_PARA));
				para.pvExtraPolicyPara = extraPointer;
				status.cbSize = Marshal.SizeOf(typeof(CERT_CHAIN_POLICY_STATUS));
				return CertVerifyCertificateChainPolicy(new IntPtr(4), chainContext, ref para, ref status);
			}
			finally
			{
				Marshal.FreeHGlobal(extraPointer);
				Marshal.FreeHGlobal(extra.pwszServerName);
			}
		}
	}

	/// <summary>
	/// Schannel credentials a SecureChannel keeps and hands on for resuming a session, with the settings they
	/// were acquired for (RecordSettings records them, MatchesSettings tells whether they still match).
	/// </summary>
	internal sealed class SecurityContext : IDisposable
	{
		private SecHandle credential;
		private object[] settings;

		internal SecurityContext(SecHandle credential)
		{
			this.credential = credential;
		}

		internal void RecordSettings(int protocols, bool isClient, bool manualValidation, bool noDefaultCredentials, string peer, string host, string principal, IntPtr certificate)
		{
			this.settings = new object[] { protocols, isClient, manualValidation, noDefaultCredentials, peer, host, principal, certificate };
		}

		internal bool MatchesSettings(int protocols, bool isClient, bool manualValidation, bool noDefaultCredentials, string peer, string host, string principal, IntPtr certificate)
		{
			object[] current = new object[] { protocols, isClient, manualValidation, noDefaultCredentials, peer, host, principal, certificate };
			if (this.settings == null)
			{
				return false;
			}
			for (int i = 0; i < current.Length; i++)
			{
				if (!object.Equals(current[i], this.settings[i]))
				{
					return false;
				}
			}
			return true;
		}

		internal SecHandle GetHandle()
		{
			return this.credential;
		}

		public void Dispose()
		{
			if (this.credential != null)
			{
				SSLSockFilter.FreeCredentialsHandle(this.credential);
				this.credential = null;
			}
		}
	}
}

namespace App.Networking
{
	/// <summary>The fields of the TLS session base SecureChannel reads.</summary>
	internal partial class ExpectSession
	{
		internal ExpectSession() : this(null)
		{
		}

		/// <summary>The credentials in use.</summary>
		protected internal nsoftware.Sys.Internal.Public.SecurityContext Credentials;
		/// <summary>A handshake is running (IsHandshaking), outgoing data is encrypted (IsEncrypting), the peer asked to renegotiate (RenegotiationRequested).</summary>
		protected internal bool IsHandshaking;
		protected internal bool IsEncrypting;
		protected internal bool RenegotiationRequested;
		/// <summary>Decrypted bytes at the front of the receive buffer (DecryptedLength); the record trailer size (TrailerSize).</summary>
		protected internal int DecryptedLength;
		protected internal int TrailerSize;
		/// <summary>The target host (TargetHost) and the peer name the credentials are kept for (CredentialPeerName).</summary>
		protected internal string TargetHost;
		protected internal string CredentialPeerName;
		/// <summary>Held while received bytes are appended and processed.</summary>
		protected internal object ReceiveLock = new object();
	}

	/// <summary>
	/// The stream under a SecureChannel: SendEncoded sends bytes (mode, plaintext count), TakePlaintext takes plaintext and answers how
	/// many bytes it took, RegisterSentPlaintext registers the plaintext of a sent chunk, StreamEnded tells of the end of the stream, ErrorOccurred of an
	/// error, HandshakeFinished of the finished handshake.
	/// </summary>
	internal abstract class EncoderState
	{
		internal abstract void SendEncoded(byte[] data, int offset, int count, int mode, int plainCount);
		internal abstract int TakePlaintext(byte[] data, int offset, int count);
		internal abstract void RegisterSentPlaintext(byte[] plain);
		internal abstract void StreamEnded(bool closed);
		internal abstract void ErrorOccurred(CryptoException error);
		internal abstract void HandshakeFinished();
	}

	/// <summary>Host-name checks against a certificate's names ("*." matches one leading label).</summary>
	internal static class TlsUtilities
	{
		/// <summary>Whether the CN of subject (a distinguished name) matches host.</summary>
		internal static bool MatchesCommonName(string subject, string host)
		{
			Match match = Regex.Match(subject ?? "", @"(?:^|[,/]\s*)CN=([^,/]+)", RegexOptions.IgnoreCase);
			return match.Success && MatchesHost(match.Groups[1].Value.Trim(), host);
		}

		/// <summary>Whether one of the DNS names of names ("DNS:a, IP:b, …") matches host.</summary>
		internal static bool MatchesSubjectAltName(string names, string host)
		{
			foreach (string name in (names ?? "").Split(','))
			{
				string entry = name.Trim();
				if (entry.StartsWith("DNS:", StringComparison.OrdinalIgnoreCase) && MatchesHost(entry.Substring(4), host))
				{
					return true;
				}
			}
			return false;
		}

		private static bool MatchesHost(string pattern, string host)
		{
			if (pattern.StartsWith("*.") && host.IndexOf('.') > 0)
			{
				return string.Equals(pattern.Substring(2), host.Substring(host.IndexOf('.') + 1), StringComparison.OrdinalIgnoreCase);
			}
			return string.Equals(pattern, host, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>TLS cipher-suite names (the constants of BouncyCastle's CipherSuite).</summary>
	internal partial class CipherEngine
	{
		internal static string n(int suite)
		{
			foreach (FieldInfo field in typeof(Org.BouncyCastle.Tls.CipherSuite).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (field.IsLiteral && field.FieldType == typeof(int) && (int)field.GetRawConstantValue() == suite)
				{
					return field.Name;
				}
			}
			return "Unknown (0x" + suite.ToString("X4") + ")";
		}
	}

	internal sealed partial class KeyUtils
	{
		/// <summary>The PEM certificate blocks of text.</summary>
		internal static string[] CertificatePemBlocks(string text)
		{
			MatchCollection matches = Regex.Matches(text ?? "", "-----BEGIN CERTIFICATE-----[\\s\\S]*?-----END CERTIFICATE-----");
			string[] result = new string[matches.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = matches[i].Value;
			}
			return result;
		}

		/// <summary>
		/// Checks certificate's chain (intermediates: PEM texts) up to one of the PEM certificates of trusted, with the
		/// revocation check when checkRevocation: 0 when it holds, else the chain status flags (the first text in errors[0]).
		/// </summary>
		internal static uint t(Certificate certificate, DataBuffer intermediates, string trusted, string b, int flags, string c, string d, string[] errors, string[] details, bool checkRevocation)
		{
			X509Chain chain = new X509Chain();
			chain.ChainPolicy.RevocationMode = checkRevocation ? X509RevocationMode.Online : X509RevocationMode.NoCheck;
			chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
			X509Certificate2Collection roots = new X509Certificate2Collection();
			foreach (string block in CertificatePemBlocks(trusted))
			{
				roots.Add(new X509Certificate2(PemBody(block)));
			}
			chain.ChainPolicy.ExtraStore.AddRange(roots);
			for (int i = 0; i < intermediates.GetCount(); i++)
			{
				chain.ChainPolicy.ExtraStore.Add(new X509Certificate2(PemBody((string)intermediates.GetItem(i))));
			}
			chain.Build(new X509Certificate2(certificate.GetCertificateBytes()));
			uint status = 0;
			foreach (X509ChainStatus element in chain.ChainStatus)
			{
				if (element.Status != X509ChainStatusFlags.UntrustedRoot)
				{
					status |= (uint)element.Status;
					errors[0] = errors[0] ?? element.StatusInformation;
				}
			}
			if (!roots.Contains(chain.ChainElements[chain.ChainElements.Count - 1].Certificate))
			{
				status |= (uint)X509ChainStatusFlags.UntrustedRoot;
				errors[0] = errors[0] ?? "The chain does not end in a trusted certificate.";
			}
			return status;
		}

		private static byte[] PemBody(string pem)
		{
			return Convert.FromBase64String(Regex.Replace(pem, "-----[A-Z ]+-----|\\s", ""));
		}
	}
}
