/*
 * Lays out three 4-byte fields at offsets 0, 4 and 8, then two text fields from offset 12: the
 * first spans RAS_MaxDeviceType + TERM and the second RAS_MaxDeviceName + TERM, whose end becomes
 * TotalSize and is what Size returns.
 */
using nsoftware.Sys.Internal.Public;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class DeviceTypeLayout : RasBase
    {
        internal static int FirstFieldOffset;

        internal static int SecondFieldOffset;

        internal static int ThirdFieldOffset;

        internal static int FourthFieldOffset;

        internal static int FifthFieldOffset;

        internal static int TotalSize;

        protected override int Size => TotalSize;

        protected override int posStructSize => FirstFieldOffset;

        /// <summary>
        /// dwSize adds nothing of its own; it passes the base value through unchanged.
        /// </summary>
        public override int dwSize => base.dwSize;

        static DeviceTypeLayout()
        {
            FirstFieldOffset = 0;
            SecondFieldOffset = FirstFieldOffset + 4;
            ThirdFieldOffset = SecondFieldOffset + 4;
            FourthFieldOffset = ThirdFieldOffset + 4;
            FifthFieldOffset = FourthFieldOffset + RAS_MaxDeviceType + TERM;
            TotalSize = FifthFieldOffset + RAS_MaxDeviceName + TERM;
        }
    }
}
