/*
 * Computes byte offsets for a packed record made of two 4-byte fields followed by three text
 * fields, each sized by an inherited length constant plus TERM. The static constructor fills every
 * offset once, before any static member is read, and Size reports where the last field ends.
 */
using nsoftware.Sys.Internal.Public;
using System.ComponentModel;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CredentialsLayout : RasBase
    {
        internal static int FirstFieldOffset;

        internal static int SecondFieldOffset;

        internal static int ThirdFieldOffset;

        internal static int FourthFieldOffset;

        internal static int FifthFieldOffset;

        internal static int TotalSize;

        protected override int Size => TotalSize;

        protected override int posStructSize => FirstFieldOffset;

        public override int dwSize => base.dwSize;

        static CredentialsLayout()
        {
            FirstFieldOffset = 0;
            SecondFieldOffset = FirstFieldOffset + 4;
            ThirdFieldOffset = SecondFieldOffset + 4;
            // Each text field spans its maximum length plus TERM, so the next offset begins just
            // past the terminator slot of the field before it.
            FourthFieldOffset = ThirdFieldOffset + UNLEN + TERM;
            FifthFieldOffset = FourthFieldOffset + PWLEN + TERM;
            TotalSize = FifthFieldOffset + DNLEN + TERM;
        }
    }
}
