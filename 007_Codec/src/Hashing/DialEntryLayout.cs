/*
 * Offsets for three 4-byte fields at 0, 4 and 8 and one text field from offset 12, so TotalSize is
 * 12 + RAS_MaxEntryName + TERM and Size returns it.
 */
using nsoftware.Sys.Internal.Public;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class DialEntryLayout : RasBase
    {
        internal static int FirstFieldOffset;

        internal static int SecondFieldOffset;

        internal static int ThirdFieldOffset;

        internal static int FourthFieldOffset;

        internal static int TotalSize;

        protected override int Size => TotalSize;

        protected override int posStructSize => FirstFieldOffset;

        public override int dwSize => base.dwSize;

        /// <summary>
        /// The language runs this once per type before any static member is read, so code reading
        /// the offsets sees computed values rather than the default zero.
        /// </summary>
        static DialEntryLayout()
        {
            FirstFieldOffset = 0;
            SecondFieldOffset = FirstFieldOffset + 4;
            ThirdFieldOffset = SecondFieldOffset + 4;
            FourthFieldOffset = ThirdFieldOffset + 4;
            TotalSize = FourthFieldOffset + RAS_MaxEntryName + TERM;
        }
    }
}
