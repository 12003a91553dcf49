/*
 * Computes offsets for two 4-byte fields, then pointer-sized fields, then a last field whose width
 * is ႳႳႳ.Ⴐ. On Win32NT Size covers everything through that field; on other platforms it stops at
 * FifthFieldOffset, right after the first two pointer-sized fields.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class PlatformAwareLayout : RasBase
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

        public override int dwSize => base.dwSize;

        static PlatformAwareLayout()
        {
            FirstFieldOffset = 0;
            SecondFieldOffset = FirstFieldOffset + 4;
            ThirdFieldOffset = SecondFieldOffset + 4;
            FourthFieldOffset = ThirdFieldOffset + PTR_SIZE;
            FifthFieldOffset = FourthFieldOffset + PTR_SIZE;
            // SixthFieldOffset equals FifthFieldOffset, a zero-width position, so the non-NT
            // cut-off and the start of the next pointer field share one offset.
            SixthFieldOffset = FifthFieldOffset;
            SeventhFieldOffset = SixthFieldOffset + PTR_SIZE;
            EighthFieldOffset = SeventhFieldOffset + ႳႳႳ.Ⴐ;
            // Example with PTR_SIZE of 8: the non-NT size is 4 + 4 + 8 + 8 = 24, and on Win32NT it
            // is 24 + 8 + ႳႳႳ.Ⴐ.
            TotalSize = ((osPlatform != PlatformID.Win32NT) ? FifthFieldOffset : EighthFieldOffset);
        }
    }
}
