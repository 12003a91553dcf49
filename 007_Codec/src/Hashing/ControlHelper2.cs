/*
 * Static one-line wrappers around framework members: they set a SymmetricAlgorithm's cipher mode,
 * turn a native-sized integer into a raw pointer, remove a range from an ArrayList and set a
 * TextBox's scroll bars.
 */
using Hashing;
using System.Security;
using System.Security.Cryptography;
using System.Net.Sockets;
using System;
using System.Collections;
using System.Windows.Forms;


namespace Hashing
{
    #region Auxillary Types

    internal sealed class ControlHelper2 : TextSegment
    {
        public ControlHelper2()
        {
        }

        [SecuritySafeCritical]
        static ControlHelper2()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        [SecuritySafeCritical]
        internal static void ConfigureMode<T0>(T0 algorithm, CipherMode mode, char key, int seed) where T0 : SymmetricAlgorithm
        {
            algorithm.Mode = mode;
        }

        [SecuritySafeCritical]
        internal static unsafe void* ToPointer(nint handle, short key, int seed)
        {
            // The pointer carries the same address value as the handle, so a zero handle gives a
            // null pointer.
            return (void*)(IntPtr)handle;
        }

        [SecuritySafeCritical]
        internal static void TrimRange<T0>(T0 list, int index, int count, short key, char seed) where T0 : ArrayList
        {
            // RemoveRange throws ArgumentOutOfRangeException for a negative index or count, and
            // ArgumentException when index plus count exceeds the list's Count.
            list.RemoveRange(index, count);
        }

        [SecuritySafeCritical]
        internal static void SetScrollBars<T0>(T0 textBox, ScrollBars scrollBars, short key, int seed) where T0 : TextBox
        {
            textBox.ScrollBars = scrollBars;
        }
    }
    #endregion //Auxillary Types
}
