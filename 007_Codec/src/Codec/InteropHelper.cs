/*
 * Groups small static helpers for opening a certificate store handle, toggling grid row resizing,
 * and holding a list.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Collections;

namespace Codec
{
	internal sealed class InteropHelper
	{
		internal static IntPtr CreateHandle(int algId, string hashValue)
		{
			IntPtr hashHandle = NativeCallbacks.CertOpenStore(10, 0, IntPtr.Zero, algId, hashValue);

			// A zero handle means the open failed, so code 271 is thrown.
			if (hashHandle == IntPtr.Zero)
			{
				throw new CodedException(271, NativeStrings.DecodeString(7, 818730578, typeof(XteaCore2)) + NativeStrings.ReadConfigString());
			}

			return hashHandle;
		}

		internal static void ConfigureGrid<T>(T grid, bool allow, short space1, short space2) where T : System.Windows.Forms.DataGridView
		{
			// Only pairs whose XOR is 44, such as 40 and 4, change the grid.
			if (((space1 ^ space2) - 44) == 0)
				grid.AllowUserToResizeRows = allow;
		}

		internal sealed class ListHolder
		{
			internal IList Items;

			internal ListHolder()
			{
			}
		}
	}
}
