/*
 * Builds offsets for a record whose first field width comes from the result of CipherBase.Ⴈ(590,
 * 536) rather than a literal, followed by a 4-byte field, three text fields each plus TERM, a
 * RAS_MaxPath block, another 4-byte field, and a last field whose width is GetMarshalSize of ႳႥႼ.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class DialParamsLayout : RasBase
    {
        internal static int FirstFieldOffset;

        internal static int SecondFieldOffset;

        internal static int ThirdFieldOffset;

        internal static int FourthFieldOffset;

        internal static int FifthFieldOffset;

        internal static int SixthFieldOffset;

        internal static int SeventhFieldOffset;

        internal static int EighthFieldOffset;

        internal static int TotalSize;

        protected override int Size => TotalSize;

        protected override int posStructSize => FirstFieldOffset;

        static DialParamsLayout()
        {
            FirstFieldOffset = 0;
            // Every later offset chains from SecondFieldOffset, so any change in this first width
            // shifts all following offsets and TotalSize by the same amount.
            SecondFieldOffset = FirstFieldOffset + CipherBase.Ⴈ(590, 536);
            ThirdFieldOffset = SecondFieldOffset + 4;
            FourthFieldOffset = ThirdFieldOffset + RAS_MaxEntryName + TERM;
            FifthFieldOffset = FourthFieldOffset + RAS_MaxDeviceType + TERM;
            SixthFieldOffset = FifthFieldOffset + RAS_MaxDeviceName + TERM;
            // The RAS_MaxPath block adds no TERM, unlike the three text fields above it.
            SeventhFieldOffset = SixthFieldOffset + RAS_MaxPath;
            EighthFieldOffset = SeventhFieldOffset + 4;
            TotalSize = EighthFieldOffset + KeyStreamGenerator.GetMarshalSize<Type>(typeof(ႳႥႼ), '\u001b', '\r');
        }
    }
}
