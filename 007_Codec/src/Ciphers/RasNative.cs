/*
 * Declares P/Invoke bindings for the Remote Access Service API, mostly in pairs: one against
 * rasapi32.dll and a Ce-suffixed twin against coredll.dll with the same signature, while
 * RasDialDlg is bound only to rasdlg.dll. Dial and DialFallback wrap the two RasDial bindings and
 * differ only in how they convert the untyped callback argument. A static constructor registers
 * the resolver before any member runs, and two helpers wrap MessageBox and SocketAddress.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class RasNative
	{
		/// <summary>
		/// CharSet.Auto lets the marshaller pick the ANSI or Unicode export and string encoding for
		/// the running platform. p5 is by reference so the native call can write the new connection
		/// handle back.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
		internal static extern int RasDial(IntPtr p0, string p1, IntPtr p2, int p3, Delegate p4, ref IntPtr p5);

		[DllImport("coredll.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
		internal static extern int RasDialCe(IntPtr p0, string p1, IntPtr p2, int p3, IntPtr p4, ref IntPtr p5);

		[DllImport("rasapi32.dll", EntryPoint = "RasHangUp", CharSet = CharSet.Auto)]
		internal static extern int RasHangUp(IntPtr p0);

		[DllImport("coredll.dll", EntryPoint = "RasHangUp", CharSet = CharSet.Auto)]
		internal static extern int RasHangUpCe(IntPtr p0);

		/// <summary>
		/// p1 is a caller-allocated buffer that the native call fills with the message text. p2
		/// gives its capacity, so the array must be at least that long.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
		internal static extern int RasGetErrorString(int p0, char[] p1, [In] int p2);

		[DllImport("coredll.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
		internal static extern int RasGetErrorStringCe(int p0, char[] p1, [In] int p2);

		/// <summary>
		/// Follows the RAS enumeration pattern: p1 carries the buffer size in bytes in and the
		/// required size out, and p2 receives how many entries were written. A buffer that is too
		/// small makes the call fail with p1 updated, so callers can allocate and retry.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
		internal static extern int RasEnumConnections(IntPtr p0, ref int p1, out int p2);

		[DllImport("coredll.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
		internal static extern int RasEnumConnectionsCe(IntPtr p0, ref int p1, out int p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
		internal static extern int RasEnumDevices(IntPtr p0, ref int p1, out int p2);

		[DllImport("coredll.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
		internal static extern int RasEnumDevicesCe(IntPtr p0, ref int p1, out int p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectStatus(IntPtr p0, IntPtr p1);

		[DllImport("coredll.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectStatusCe(IntPtr p0, IntPtr p1);

		[DllImport("rasapi32.dll", EntryPoint = "RasConnectionNotification", CharSet = CharSet.Auto)]
		internal static extern int RasConnectionNotification(IntPtr p0, IntPtr p1, int p2);

		[DllImport("coredll.dll", EntryPoint = "RasConnectionNotification", CharSet = CharSet.Auto)]
		internal static extern int RasConnectionNotificationCe(IntPtr p0, IntPtr p1, int p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
		internal static extern int RasGetCredentials(string p0, string p1, IntPtr p2);

		[DllImport("coredll.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
		internal static extern int RasGetCredentialsCe(string p0, string p1, IntPtr p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
		internal static extern int RasGetAutodialAddress(string p0, int p1, IntPtr p2, ref int p3, out int p4);

		[DllImport("coredll.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
		internal static extern int RasGetAutodialAddressCe(string p0, int p1, IntPtr p2, ref int p3, out int p4);

		/// <summary>
		/// p2 is by reference so the native call can report back whether a stored password was
		/// returned along with the dial parameters.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryDialParams(string p0, IntPtr p1, ref bool p2);

		[DllImport("coredll.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryDialParamsCe(string p0, IntPtr p1, ref bool p2);

		[DllImport("rasapi32.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryDialParams(string p0, IntPtr p1, bool p2);

		[DllImport("coredll.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryDialParamsCe(string p0, IntPtr p1, bool p2);

		/// <summary>
		/// The statistics structure is passed by reference so the native call fills it in place
		/// rather than through a separate buffer.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectionStatistics(IntPtr p0, ref ConnectionStatistics p1);

		[DllImport("coredll.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
		internal static extern int RasGetConnectionStatisticsCe(IntPtr p0, ref ConnectionStatistics p1);

		[DllImport("rasapi32.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
		internal static extern int RasEnumEntries(string p0, string p1, IntPtr p2, ref int p3, out int p4);

		[DllImport("coredll.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
		internal static extern int RasEnumEntriesCe(string p0, string p1, IntPtr p2, ref int p3, out int p4);

		/// <summary>
		/// p3 works like the enumeration size argument, carrying the buffer size in and the
		/// required size out.
		/// </summary>
		[DllImport("rasapi32.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryProperties(string p0, string p1, IntPtr p2, ref int p3, int p4, int p5);

		[DllImport("coredll.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasGetEntryPropertiesCe(string p0, string p1, IntPtr p2, ref int p3, int p4, int p5);

		[DllImport("rasapi32.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryProperties(string p0, string p1, IntPtr p2, int p3, IntPtr p4, int p5);

		[DllImport("coredll.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
		internal static extern int RasSetEntryPropertiesCe(string p0, string p1, IntPtr p2, int p3, IntPtr p4, int p5);

		[DllImport("rasapi32.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
		internal static extern int RasValidateEntryName(string p0, string p1);

		[DllImport("coredll.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
		internal static extern int RasValidateEntryNameCe(string p0, string p1);

		[DllImport("rasapi32.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
		internal static extern int RasDeleteEntry(string p0, string p1);

		[DllImport("coredll.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
		internal static extern int RasDeleteEntryCe(string p0, string p1);

		/// <summary>
		/// Bound only to rasdlg.dll; unlike the other functions here it has no coredll.dll
		/// counterpart.
		/// </summary>
		[DllImport("rasdlg.dll", EntryPoint = "RasDialDlg", CharSet = CharSet.Auto)]
		internal static extern int RasDialDlg(string p0, string p1, string p2, ref RectangleBounds p3);

		/// <summary>
		/// Holds an integer array in an internal field that stays null until some caller assigns
		/// it.
		/// </summary>
		internal sealed class LookupTable
		{
			internal int[] Values;

			internal LookupTable()
			{
			}
		}

		/// <summary>
		/// Runs once, before the first static member is used, so the resolver is registered ahead
		/// of any wrapper call.
		/// </summary>
		static RasNative()
		{
			Session.RegisterResourceResolver();
		}

		/// <summary>
		/// The untyped callback is cast to Delegate, so any other non-null type throws
		/// InvalidCastException before RasDial is reached. Because p5 is passed on by reference,
		/// the handle RasDial writes is copied back to this method's caller.
		/// </summary>
		internal static int Dial(IntPtr p0, string p1, IntPtr p2, int p3, object p4, ref IntPtr p5)
		{
			return RasDial(p0, p1, p2, p3, (Delegate)p4, ref p5);
		}

		/// <summary>
		/// (IntPtr)p4 unboxes, so p4 must be a boxed IntPtr. Null throws NullReferenceException and
		/// any other type throws InvalidCastException, both before coredll.dll is called.
		/// </summary>
		internal static int DialFallback(IntPtr p0, string p1, IntPtr p2, int p3, object p4, ref IntPtr p5)
		{
			return RasDialCe(p0, p1, p2, p3, (IntPtr)p4, ref p5);
		}

		/// <summary>
		/// p1 and p2 are cast to string for the text and caption. Null passes through the cast, but
		/// a non-string reference throws InvalidCastException. The dialog is owned by the window
		/// p0, and the button the user chose is returned.
		/// </summary>
		internal static DialogResult ShowMessage<T0, T1, T2>(T2 p0, T0 p1, T1 p2, MessageBoxButtons p3, MessageBoxIcon p4, short p5, char p6) where T0 : class where T1 : class where T2 : IWin32Window
		{
			return MessageBox.Show(p0, (string)(object)p1, (string)(object)p2, p3, p4);
		}

		/// <summary>
		/// Returns the byte length of the socket address buffer.
		/// </summary>
		internal static int GetAddressSize<T0>(T0 p0, short p1, short p2) where T0 : SocketAddress
		{
			return p0.Size;
		}
	}
}
