/*
 * Holds P/Invoke declarations for four IP Helper functions, plus thin wrappers over string
 * concatenation, Marshal reads and Control.Visible. The key parameters on each wrapper are ignored
 * by its body.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class NetworkInterop {
	/// <summary>
	/// The ref size arguments let a native call report the buffer length it needs, which
	/// BufferLoader relies on for GetInterfaceInfo.
	/// </summary>
	[DllImport("IPHlpAPI.dll", EntryPoint = "GetNetworkParams", CharSet = CharSet.Auto)]
	internal static extern int GetNetworkParams(nint p0, ref int p1);

	[DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Auto)]
	internal static extern int GetAdaptersInfo(nint p0, ref int p1);

	[DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersAddresses", CharSet = CharSet.Auto)]
	internal static extern uint GetAdaptersAddresses(uint p0, uint p1, nint p2, nint p3, ref uint p4);

	[DllImport("IPHlpAPI.dll", EntryPoint = "GetInterfaceInfo", CharSet = CharSet.Auto)]
	internal static extern int GetInterfaceInfo(nint p0, ref int p1);

	static NetworkInterop()
	{
		EditUser.EnsureInitialized();
	}

	/// <summary>
	/// The type parameters are swapped, yet the result is still first's text followed by second's.
	/// </summary>
	internal static string ConcatPair<T0, T1>(T1 first, T0 second, char key1, char key2)
	{
		return string.Concat(first, second);
	}

	internal static int ReadInt32At(nint ptr, int offset, short key1, int key2)
	{
		return Marshal.ReadInt32(ptr, offset);
	}

	internal static string ReadStringAuto(nint ptr, char key1, int key2)
	{
		// PtrToStringAuto reads a null-terminated string in the platform's default character set.
		return Marshal.PtrToStringAuto(ptr);
	}

	internal static void SetControlVisible<T0>(T0 control, bool visible, short key1, int key2) where T0 : Control
	{
		control.Visible = visible;
	}
}
