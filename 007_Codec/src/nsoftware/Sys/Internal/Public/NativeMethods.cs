using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace nsoftware.Sys.Internal.Public
{
	/// <summary>Win32 SYSTEMTIME.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SYSTEMTIME
	{
		public ushort wYear;
		public ushort wMonth;
		public ushort wDayOfWeek;
		public ushort wDay;
		public ushort wHour;
		public ushort wMinute;
		public ushort wSecond;
		public ushort wMilliseconds;
	}

	/// <summary>Win32 FILETIME.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct MYFILETIME
	{
		public uint dwLowDateTime;
		public uint dwHighDateTime;
	}

	/// <summary>CERT_TRUST_STATUS of a certificate chain.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct CERT_TRUST_STATUS
	{
		public int dwErrorStatus;
		public int dwInfoStatus;
	}

	/// <summary>An SSPI credential or context handle.</summary>
	internal sealed partial class SecHandle
	{
	}

	/// <summary>A failed Win32 call, by its error code.</summary>
	internal sealed class CSystemException : Win32Exception
	{
		internal CSystemException(int error) : base(error) { }
	}

	/// <summary>A failed native call, by its message.</summary>
	internal sealed class NSSystemException : Exception
	{
		internal NSSystemException(string message) : base(message) { }
	}

	/// <summary>The last Win32 error and its text.</summary>
	internal static class NSSystem
	{
		internal static int GetLastError() { return Marshal.GetLastWin32Error(); }
		internal static string FormatMessage(int error) { return new Win32Exception(error).Message; }
		internal static string FormatLastError() { int error = GetLastError(); return FormatMessage(error) + " (" + error + ")"; }
	}

	/// <summary>CryptoAPI (crypt32, advapi32) calls of the certificate and key classes.</summary>
	internal static partial class WinSSL
	{
		internal delegate bool StoreEnumCallbackDelegate(IntPtr systemStore, uint flags, IntPtr storeInfo, IntPtr reserved, IntPtr arg);

		[DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern IntPtr CertOpenStore(int storeProvider, int encodingType, IntPtr cryptProv, int flags, string parameter);

		[DllImport("crypt32.dll", SetLastError = true)]
		internal static extern bool CertEnumSystemStore(uint flags, IntPtr systemStoreLocationPara, IntPtr arg, StoreEnumCallbackDelegate callback);

		[DllImport("crypt32.dll", SetLastError = true)]
		internal static extern void CertFreeCertificateChain(IntPtr chainContext);

		[DllImport("crypt32.dll", SetLastError = true)]
		internal static extern bool CertFreeCertificateContext(IntPtr certContext);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern bool CryptAcquireContext(ref IntPtr prov, string container, string provider, uint providerType, uint flags);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool CryptReleaseContext(IntPtr prov, uint flags);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool CryptDestroyKey(IntPtr key);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool CryptGenKey(IntPtr prov, int algorithm, uint flags, ref IntPtr key);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool CryptImportKey(IntPtr prov, byte[] data, int dataLength, IntPtr pubKey, uint flags, ref IntPtr key);
	}

	/// <summary>Reads a CERT_CHAIN_CONTEXT (crypt32): building it for a certificate, its trust status, its simple chains and their elements.</summary>
	internal static class CertMgrLib
	{
		/// <summary>PaddedRsa's private exponents (d, the CRT exponent of q as P) and its strict key-size flag (Q).</summary>
		internal struct U
		{
			internal App.Networking.BigNumber d;
			internal App.Networking.BigNumber P;
			internal bool Q;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct CERT_CHAIN_PARA { public int cbSize; public int dwType; public int cUsageIdentifier; public IntPtr rgpszUsageIdentifier; }

		[DllImport("crypt32.dll", SetLastError = true)]
		private static extern bool CertGetCertificateChain(IntPtr engine, IntPtr certContext, IntPtr time, IntPtr additionalStore, ref CERT_CHAIN_PARA para, int flags, IntPtr reserved, out IntPtr chainContext);

		// CERT_CHAIN_CONTEXT: cbSize, TrustStatus (2 DWORD), cChain, rgpChain, ...
		// CERT_SIMPLE_CHAIN:  cbSize, TrustStatus (2 DWORD), cElement, rgpElement, ...
		// CERT_CHAIN_ELEMENT: cbSize, pCertContext, ...
		private static int TrustOffset { get { return 4; } }
		private static int CountOffset { get { return 12; } }
		private static int ArrayOffset { get { return 16; } }

		internal static IntPtr GetChainContext(IntPtr certContext, int flags)
		{
			CERT_CHAIN_PARA para = new CERT_CHAIN_PARA();
			para.cbSize = Marshal.SizeOf(typeof(CERT_CHAIN_PARA));
			IntPtr chain;
			if (!CertGetCertificateChain(IntPtr.Zero, certContext, IntPtr.Zero, IntPtr.Zero, ref para, flags, IntPtr.Zero, out chain))
				throw new NSSystemException("Could not build the certificate chain: " + NSSystem.FormatLastError());
			return chain;
		}

		internal static IntPtr GetChainContext(IntPtr certContext) { return GetChainContext(certContext, 0); }

		internal static CERT_TRUST_STATUS GetTrustStatus(IntPtr chainContext)
		{
			return (CERT_TRUST_STATUS)Marshal.PtrToStructure(new IntPtr(chainContext.ToInt64() + TrustOffset), typeof(CERT_TRUST_STATUS));
		}

		internal static int GetChainCount(IntPtr chainContext) { return Marshal.ReadInt32(chainContext, CountOffset); }
		internal static IntPtr GetChain(IntPtr chainContext) { return Marshal.ReadIntPtr(chainContext, ArrayOffset); }
		internal static IntPtr GetNextChain(IntPtr chainPointer) { return new IntPtr(chainPointer.ToInt64() + IntPtr.Size); }
		internal static int GetChainElemCount(IntPtr chainPointer) { return Marshal.ReadInt32(Marshal.ReadIntPtr(chainPointer), CountOffset); }
		internal static IntPtr GetChainElem(IntPtr chainPointer) { return Marshal.ReadIntPtr(Marshal.ReadIntPtr(chainPointer), ArrayOffset); }
		internal static IntPtr GetNextChainElem(IntPtr elementPointer) { return new IntPtr(elementPointer.ToInt64() + IntPtr.Size); }
		internal static IntPtr GetCertContext(IntPtr elementPointer) { return Marshal.ReadIntPtr(Marshal.ReadIntPtr(elementPointer), IntPtr.Size); }
	}
}
