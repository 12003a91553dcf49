/*
 * Computes byte offsets for a native record made of a 4-byte field followed by one PTR_SIZE field,
 * and reports where that field ends as the record size.
 */
using System.ComponentModel.Design;
using Sys = nsoftware.Sys;

namespace Codec
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class RasStructLayout : Sys.Internal.Public.RasBase
    {
        internal static int FirstOffset;
        internal static int SecondOffset;
        internal static int ThirdOffset;

        static RasStructLayout()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
            // Offsets are added in order, so if PTR_SIZE is 8 they are 0, 4 and 12 and Size is 12;
            // if PTR_SIZE is 4, Size is 8.
            FirstOffset = 0;
            SecondOffset = FirstOffset + 4;
            ThirdOffset = SecondOffset + Sys.Internal.Public.StructBase.PTR_SIZE;
        }

        protected override int Size { get { return ThirdOffset; } }
    }
}
