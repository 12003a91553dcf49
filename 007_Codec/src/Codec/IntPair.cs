/*
 * Holds two private 32-bit integers in sequential layout, so the struct marshals as an eight-byte
 * block in declaration order.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Codec
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [StructLayout(LayoutKind.Sequential)]
    internal struct IntPair
    {
        private Int32 First;
        private Int32 Second;

        static IntPair()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
    }
}
