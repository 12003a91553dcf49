/*
 * Declares platform-invoke entry points for Remote Access Service dialing, hang-up, enumeration,
 * credential, phonebook-entry and statistics functions. Most are declared twice, once against
 * rasapi32.dll and once against coredll.dll, under different C# names, so callers pick the library
 * by picking the name. The two DialEntry wrappers instead pick it through RasDial overload
 * resolution. CharSet.Auto marshals strings as Unicode and resolves the W-suffixed export on
 * current Windows. Two generic helpers gate a string transform and a certificate private-key read
 * behind an XOR of their key and selector arguments.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Hashing
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class RasNative
	{
		/// <summary>
		/// The Delegate-typed callback overload is the only rasapi32.dll binding of RasDial. The
		/// runtime marshals the delegate as a function pointer, so the caller must keep the
		/// delegate referenced for as long as the dial can still call back.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
		internal static extern int RasDial(nint p0, string p1, nint p2, int p3, Delegate p4, ref nint p5);

		/// <summary>
		/// Same export from coredll.dll, taking the notifier as a raw native-sized value instead of
		/// a delegate.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
		internal static extern int RasDial(nint p0, string p1, nint p2, int p3, nint p4, ref nint p5);

		/// <summary>
		/// The 2 suffix does not mark one library: here it is the rasapi32.dll binding. For
		/// RasConnectionNotification, RasGetAutodialAddress, RasEnumEntries and others, the
		/// suffixed name binds coredll.dll instead.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasHangUp", CharSet = CharSet.Auto)]
		internal static extern int RasHangUp2(nint p0);

		[DllImport("coredll.dll", EntryPoint = "RasHangUp", CharSet = CharSet.Auto)]
		internal static extern int RasHangUp(nint p0);

		/// <summary>
		/// The char array receives the message text, and the last argument passes its size to the
		/// native call.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
		internal static extern int RasGetErrorString2(int p0, char[] p1, [In] int p2);

		[DllImport("coredll.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
		internal static extern int RasGetErrorString(int p0, char[] p1, [In] int p2);

		/// <summary>
		/// Enumeration calls take a caller-allocated native buffer. The ref int carries the buffer
		/// size in and the required size back, and the out int returns the number of items written.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
		internal static extern int RasEnumConnections2(nint p0, ref int p1, out int p2);

		[DllImport("coredll.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
		internal static extern int RasEnumConnections(nint p0, ref int p1, out int p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
		internal static extern int RasEnumDevices2(nint p0, ref int p1, out int p2);

		[DllImport("coredll.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
		internal static extern int RasEnumDevices(nint p0, ref int p1, out int p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectStatus2(nint p0, nint p1);

		[DllImport("coredll.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectStatus(nint p0, nint p1);

		[DllImport("rasapi32.dll", EntryPoint = "RasConnectionNotification", CharSet = CharSet.Auto)]
		internal static extern int RasConnectionNotification(nint p0, nint p1, int p2);

		[DllImport("coredll.dll", EntryPoint = "RasConnectionNotification", CharSet = CharSet.Auto)]
		internal static extern int RasConnectionNotification2(nint p0, nint p1, int p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
		internal static extern int RasGetCredentials2(string p0, string p1, nint p2);

		[DllImport("coredll.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
		internal static extern int RasGetCredentials(string p0, string p1, nint p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
		internal static extern int RasGetAutodialAddress(string p0, int p1, nint p2, ref int p3, out int p4);

		[DllImport("coredll.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
		internal static extern int RasGetAutodialAddress2(string p0, int p1, nint p2, ref int p3, out int p4);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryDialParams2(string p0, nint p1, ref bool p2);

		[DllImport("coredll.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryDialParams(string p0, nint p1, ref bool p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryDialParams2(string p0, nint p1, bool p2);

		[DllImport("coredll.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryDialParams(string p0, nint p1, bool p2);

		/// <summary>
		/// The record is passed by reference, so the native call fills the caller's struct in
		/// place.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectionStatistics(nint p0, ref DialStatusRecord p1);

		[DllImport("coredll.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectionStatistics2(nint p0, ref DialStatusRecord p1);

		[DllImport("rasapi32.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
		internal static extern int RasEnumEntries(string p0, string p1, nint p2, ref int p3, out int p4);

		[DllImport("coredll.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
		internal static extern int RasEnumEntries2(string p0, string p1, nint p2, ref int p3, out int p4);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryProperties2(string p0, string p1, nint p2, ref int p3, int p4, int p5);

		[DllImport("coredll.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryProperties(string p0, string p1, nint p2, ref int p3, int p4, int p5);

		[DllImport("rasapi32.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryProperties2(string p0, string p1, nint p2, int p3, nint p4, int p5);

		[DllImport("coredll.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryProperties(string p0, string p1, nint p2, int p3, nint p4, int p5);

		[DllImport("rasapi32.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
		internal static extern int RasValidateEntryName(string p0, string p1);

		[DllImport("coredll.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
		internal static extern int RasValidateEntryName2(string p0, string p1);

		[DllImport("rasapi32.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
		internal static extern int RasDeleteEntry(string p0, string p1);

		[DllImport("coredll.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
		internal static extern int RasDeleteEntry2(string p0, string p1);

		/// <summary>
		/// Exists only in rasdlg.dll, so it has no coredll.dll counterpart; the info struct is
		/// passed by reference for the dialog to read and update.
		/// </summary>
		[DllImport("rasdlg.dll", EntryPoint = "RasDialDlg", CharSet = CharSet.Auto)]
		internal static extern int RasDialDlg(string p0, string p1, string p2, ref RasDialDlgInfo p3);

		/// <summary>
		/// Casting the notifier to Delegate makes overload resolution bind the rasapi32.dll
		/// RasDial. A non-delegate notifier throws InvalidCastException, and null passes through as
		/// a null callback.
		/// </summary>
		internal static int DialEntry(nint dialExtensions, string phonebook, nint dialParams, int notifierType, object notifier, ref nint connection)
		{
			return RasDial(dialExtensions, phonebook, dialParams, notifierType, (Delegate)notifier, ref connection);
		}

		/// <summary>
		/// Unboxing to nint selects the coredll.dll overload. The notifier must be a boxed nint:
		/// any other boxed type throws InvalidCastException, and null throws
		/// NullReferenceException.
		/// </summary>
		internal static int DialEntryHandle(nint dialExtensions, string phonebook, nint dialParams, int notifierType, object notifier, ref nint connection)
		{
			return RasDial(dialExtensions, phonebook, dialParams, notifierType, (nint)notifier, ref connection);
		}

		/// <summary>
		/// Runs the resource-resolve hook once, before the type is first used, as EndpointParser
		/// and RasException also do.
		/// </summary>
		[SecuritySafeCritical]
		static RasNative()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		/// <summary>
		/// Chooses the transform from (key ^ selector) - 21. A result of 0 trims whitespace, 1
		/// keeps only the file-name part of a path, and anything else returns null.
		/// </summary>
		[SecuritySafeCritical]
		internal static string NormalizeEntryName<T>(T value, char selector, short key) where T : class
		{
			// Example: key 5 and selector (char)16 give 5 ^ 16 = 21, so the trim runs. A negative
			// key sign-extends to a negative int and always lands on null. T must really be
			// string, or the cast throws.
			switch ((key ^ selector) - 21)
			{
			case 0:
				return ((string)(object)value).Trim();
			case 1:
				return Path.GetFileName((string)(object)value);
			default:
				return null;
			}
		}

		/// <summary>
		/// Returns the certificate's private key only when selector ^ key equals 86, otherwise
		/// null. For example, key 80 with selector (char)6 gives 80 ^ 6 = 86. A negative key never
		/// matches, and a null certificate throws NullReferenceException when the branch is taken.
		/// </summary>
		[SecuritySafeCritical]
		internal static AsymmetricAlgorithm GetPrivateKey<T>(T certificate, short key, char selector) where T : X509Certificate2
		{
			if ((selector ^ key) - 86 == 0)
			{
				return certificate.PrivateKey;
			}
			return null;
		}
	}
}
