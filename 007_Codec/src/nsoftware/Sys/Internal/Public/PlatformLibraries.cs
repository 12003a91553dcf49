// Stands in for the parts of the platform interop library (namespace nsoftware.Sys.Internal.Public, not in the
// tree) that the component library calls: CFLib (chain trust off Windows), RtlLib/CertLib (field holders), the
// Kerberos credential-cache settings and SystemCrypto (CryptoAPI signing). Own code, called members only.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace nsoftware.Sys.Internal.Public
{
	/// <summary>Platform certificate-trust calls of CertificateManager (the chain check off Windows).</summary>
	internal static class CFLib
	{
		/// <summary>Whether the Core Foundation security framework (macOS) is on this machine.</summary>
		internal static bool IsCFAvailable()
		{
			return File.Exists("/System/Library/Frameworks/Security.framework/Security");
		}

		/// <summary>Evaluates the trust of a chain (leaf first): 0 when it builds to a trusted root, else the chain status flags.</summary>
		internal static int ClientTrustEvaluate(byte[][] chain)
		{
			X509Chain builder = new X509Chain();
			builder.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			for (int i = 1; i < chain.Length; i++)
			{
				builder.ChainPolicy.ExtraStore.Add(new X509Certificate2(chain[i]));
			}
			if (builder.Build(new X509Certificate2(chain[0])))
			{
				return 0;
			}
			int status = 0;
			foreach (X509ChainStatus element in builder.ChainStatus)
			{
				status |= (int)element.Status;
			}
			return status;
		}
	}

	/// <summary>The settings of one Certificate (store type and password, subject, encoded form, the parsed info).</summary>
	internal static partial class RtlLib
	{
		internal sealed class CertificateState
		{
			internal string Config;
			internal byte[] EncodedCertificate;
			internal App.Networking.CertificateInfo2 Info;
			internal bool IsNew;
			internal bool PersistPfxKey;
			internal string StorePassword;
			internal int StoreType;
			internal string Subject;
			internal string Thumbprint;
			internal bool UseInternalSecurity;
		}
	}

	/// <summary>The holder KerberosSession keeps its Kerberos object in.</summary>
	internal static partial class CertLib
	{
		internal sealed class F
		{
			internal Kerberos J;
		}
	}

	/// <summary>The process-wide Kerberos credential cache settings of the SSPI Kerberos classes.</summary>
	internal sealed class Kerberos : IDisposable
	{
		private static bool cacheCredentials;
		private static int credentialExpiration;
		private static readonly System.Collections.Hashtable cachedCredentials = new System.Collections.Hashtable();

		internal static void SetCacheCredentials(bool value) { cacheCredentials = value; }
		internal static bool GetCacheCredentials() { return cacheCredentials; }
		internal static int GetCredentialExpiration() { return credentialExpiration; }
		internal static void SetCredentialExpiration(int value) { credentialExpiration = value; }
		internal static void ReleaseCachedCredentials() { lock (cachedCredentials) { cachedCredentials.Clear(); } }

		// The SSPI Kerberos client itself (credentials, security context, signing) is not written: each
		// member throws the library's "Not implemented." error (702).
		internal bool IsKerberos() { throw new App.Networking.CryptoException(702, "Not implemented."); }
		internal void SetProtocol(string protocol) { throw new App.Networking.CryptoException(702, "Not implemented."); }
		internal void SetCredentials(string user, string password, string domain) { throw new App.Networking.CryptoException(702, "Not implemented."); }
		internal void AcquireCredentials(string target, bool flag) { throw new App.Networking.CryptoException(702, "Not implemented."); }
		internal string GetUserName() { throw new App.Networking.CryptoException(702, "Not implemented."); }
		internal bool Authenticate(string target, bool first, bool second, byte[] input, out byte[] output) { throw new App.Networking.CryptoException(702, "Not implemented."); }
		internal byte[] Sign(byte[] data) { throw new App.Networking.CryptoException(702, "Not implemented."); }
		internal string GetDefaultRealm(string host) { throw new App.Networking.CryptoException(702, "Not implemented."); }

		public void Dispose() { }
	}

	/// <summary>CryptoAPI signing with a key container handle (Windows).</summary>
	internal static class SystemCrypto
	{
		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool CryptCreateHash(IntPtr hProv, int algId, IntPtr hKey, int flags, out IntPtr hHash);
		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool CryptHashData(IntPtr hHash, byte[] data, int length, int flags);
		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool CryptSignHash(IntPtr hHash, int keySpec, string description, int flags, byte[] signature, ref int length);
		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool CryptDestroyHash(IntPtr hHash);

		/// <summary>Hashes data with the algorithm (a CALG_ id) and signs it with the container's signature key.</summary>
		internal static byte[] SignHash(byte[] data, IntPtr provider, int algId)
		{
			IntPtr hash;
			if (!CryptCreateHash(provider, algId, IntPtr.Zero, 0, out hash)) throw new CSystemException(Marshal.GetLastWin32Error());
			try
			{
				if (!CryptHashData(hash, data, data.Length, 0)) throw new CSystemException(Marshal.GetLastWin32Error());
				int length = 0;
				if (!CryptSignHash(hash, 2, null, 0, null, ref length)) throw new CSystemException(Marshal.GetLastWin32Error());
				byte[] signature = new byte[length];
				if (!CryptSignHash(hash, 2, null, 0, signature, ref length)) throw new CSystemException(Marshal.GetLastWin32Error());
				return signature;
			}
			finally
			{
				CryptDestroyHash(hash);
			}
		}
	}
}
