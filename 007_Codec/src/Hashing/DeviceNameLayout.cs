/*
 * Computes offsets for a record of one 4-byte field at offset 0 followed by two text fields sized
 * RAS_MaxDeviceType + TERM and RAS_MaxDeviceName + TERM; Size returns the end of the second, and
 * posStructSize returns offset 0.
 */
using nsoftware.Sys.Internal.Public;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class DeviceNameLayout : RasBase
    {
        internal static int FirstFieldOffset;

        internal static int SecondFieldOffset;

        internal static int ThirdFieldOffset;

        internal static int TotalSize;

        protected override int Size => TotalSize;

        protected override int posStructSize => FirstFieldOffset;

        static DeviceNameLayout()
        {
            FirstFieldOffset = 0;
            SecondFieldOffset = FirstFieldOffset + 4;
            ThirdFieldOffset = SecondFieldOffset + RAS_MaxDeviceType + TERM;
            TotalSize = ThirdFieldOffset + RAS_MaxDeviceName + TERM;
        }
    }
}
