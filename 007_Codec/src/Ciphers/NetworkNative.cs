using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class NetworkNative
	{
		/// <summary>
		/// These entry points follow the usual size-query pattern: a call whose buffer is too small
		/// writes the required length back through bufferLength.
		/// </summary>
		[DllImport("IPHlpAPI.dll", EntryPoint = "GetNetworkParams", CharSet = CharSet.Auto)]
		internal static extern int GetNetworkParams(IntPtr fixedInfo, ref int bufferLength);

		[DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Auto)]
		internal static extern int GetAdaptersInfo(IntPtr adapterInfo, ref int bufferLength);

		[DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersAddresses", CharSet = CharSet.Auto)]
		internal static extern uint GetAdaptersAddresses(uint family, uint flags, IntPtr reserved, IntPtr adapterAddresses, ref uint bufferLength);

		[DllImport("IPHlpAPI.dll", EntryPoint = "GetInterfaceInfo", CharSet = CharSet.Auto)]
		internal static extern int GetInterfaceInfo(IntPtr interfaceTable, ref int bufferLength);

		/// <summary>
		/// Returns the ticks only when key XOR check is 98; any other pair returns 11, which
		/// callers cannot tell apart from a real tick count of 11.
		/// </summary>
		internal static long GetDateTicks(ref DateTime value, char key, char check)
		{
			if ((key ^ check) - 98 != 0)
			{
				return 11L;
			}
			return value.Ticks;
		}

		/// <summary>
		/// The view is set only when key XOR check is 26; otherwise the list is left unchanged with
		/// no signal to the caller.
		/// </summary>
		internal static void ApplyListView<TList>(TList list, View view, short key, short check) where TList : ListView
		{
			if ((key ^ check) - 26 == 0)
			{
				list.View = view;
			}
		}

		/// <summary>
		/// Yields null unless check XOR key is 37, so callers must handle a null key.
		/// </summary>
		internal static PublicKey GetPublicKey<TCertificate>(TCertificate certificate, char key, char check) where TCertificate : X509Certificate2
		{
			if ((check ^ key) - 37 != 0)
			{
				return null;
			}
			return certificate.PublicKey;
		}
	}
}
