/*
 * Declares four one-byte fields in sequential layout, so the struct marshals as four bytes in
 * field order.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Codec
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [StructLayout(LayoutKind.Sequential)]
    internal struct ByteQuad
    {
        public Byte FirstByte;
        public Byte SecondByte;
        public Byte ThirdByte;
        public Byte FourthByte;

        /// <summary>
        /// Runs at most once for the type and calls EnsureInitialized before any type
        /// initialization completes.
        /// </summary>
        static ByteQuad()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
    }
}
