/*
 * Smallest layout here: one 4-byte field at offset 0 and one text field from offset 4, so
 * TotalSize is 4 + RAS_MaxEntryName + TERM and Size returns it, while dwSize passes the base value
 * through.
 */
using nsoftware.Sys.Internal.Public;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class SimpleEntryLayout : RasBase
    {
        internal static int FirstFieldOffset;

        internal static int SecondFieldOffset;

        internal static int TotalSize;

        protected override int Size => TotalSize;

        protected override int posStructSize => FirstFieldOffset;

        public override int dwSize => base.dwSize;

        static SimpleEntryLayout()
        {
            FirstFieldOffset = 0;
            SecondFieldOffset = FirstFieldOffset + 4;
            TotalSize = SecondFieldOffset + RAS_MaxEntryName + TERM;
        }
    }
}
