/*
 * Declares P/Invoke entry points into the Windows IP Helper library, plus a small match-lookup
 * helper. Each native function takes a buffer pointer and a size passed by reference. When the
 * buffer is too small, the callee can update that size with the required length, and
 * AdapterInfoList relies on this with GetInterfaceInfo.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Ciphers
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class NativeMethods
    {
        [DllImport("IPHlpAPI.dll", EntryPoint = "GetNetworkParams", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern int GetNetworkParams(IntPtr p0, ref int p1);

        [DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersInfo", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern int GetAdaptersInfo(IntPtr p0, ref int p1);

        [DllImport("IPHlpAPI.dll", EntryPoint = "GetAdaptersAddresses", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern uint GetAdaptersAddresses(uint p0, uint p1, IntPtr p2, IntPtr p3, ref uint p4);

        [DllImport("IPHlpAPI.dll", EntryPoint = "GetInterfaceInfo", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern int GetInterfaceInfo(IntPtr p0, ref int p1);

        static NativeMethods()
        {
            Session.RegisterResourceResolver();
        }

        /// <summary>
        /// Returns the match at index only when the two characters pass the XOR check. Otherwise it
        /// returns null without touching the collection, so a bad index can only throw once the
        /// check passes.
        /// </summary>
        internal static Match FindMatch<T>(T matches, int index, char first, char second) where T : MatchCollection
        {
            if ((second ^ first) - 26 != 0)
            {
                return null;
            }

            return (Match)((MatchCollection)matches)[index];
        }
    }
}
