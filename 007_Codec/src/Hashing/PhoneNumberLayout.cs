/*
 * Offsets for a record of one 4-byte field, then six text fields sized by RAS_MaxEntryName,
 * RAS_MaxPhoneNumber, RAS_MaxCallbackNumber, UNLEN, PWLEN and DNLEN, each plus TERM, then a 4-byte
 * field and a pointer-sized field. TotalSize depends on osPlatform: on Win32NT the record runs
 * through the trailing 4-byte and PTR_SIZE fields, and on any other platform it ends right after
 * the DNLEN field.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class PhoneNumberLayout : RasBase
    {
        internal static int FirstFieldOffset;

        internal static int SecondFieldOffset;

        internal static int ThirdFieldOffset;

        internal static int FourthFieldOffset;

        internal static int FifthFieldOffset;

        internal static int SixthFieldOffset;

        internal static int SeventhFieldOffset;

        internal static int EighthFieldOffset;

        internal static int NinthFieldOffset;

        internal static int TenthFieldOffset;

        internal static int EleventhFieldOffset;

        internal static int TotalSize;

        protected override int Size => TotalSize;

        protected override int posStructSize => FirstFieldOffset;

        public override int dwSize => base.dwSize;

        static PhoneNumberLayout()
        {
            FirstFieldOffset = 0;
            SecondFieldOffset = FirstFieldOffset + 4;
            ThirdFieldOffset = SecondFieldOffset + RAS_MaxEntryName + TERM;
            FourthFieldOffset = ThirdFieldOffset + RAS_MaxPhoneNumber + TERM;
            FifthFieldOffset = FourthFieldOffset + RAS_MaxCallbackNumber + TERM;
            SixthFieldOffset = FifthFieldOffset + UNLEN + TERM;
            SeventhFieldOffset = SixthFieldOffset + PWLEN + TERM;
            EighthFieldOffset = SeventhFieldOffset + DNLEN + TERM;
            // Computed from SeventhFieldOffset exactly as EighthFieldOffset is, so both hold the
            // same offset and the trailing 4-byte field starts there.
            NinthFieldOffset = SeventhFieldOffset + DNLEN + TERM;
            TenthFieldOffset = NinthFieldOffset + 4;
            EleventhFieldOffset = TenthFieldOffset + PTR_SIZE;
            // Example with PTR_SIZE of 8: on Win32NT TotalSize is EighthFieldOffset + 4 + 8, that
            // is EighthFieldOffset + 12; on any other platform it equals EighthFieldOffset.
            TotalSize = ((osPlatform != PlatformID.Win32NT) ? EighthFieldOffset : EleventhFieldOffset);
        }
    }
}
