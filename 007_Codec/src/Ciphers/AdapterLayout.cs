/*
 * Computes the byte offsets and total size of one native record: a pointer-sized start, then
 * 32-bit and 64-bit fields, a 32-byte block, and fields of 4, 4, 2 and 4 bytes with no padding
 * added.
 */
using System;
using System.ComponentModel;

namespace Ciphers
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class AdapterLayout : BufferBase
    {
        internal static int StartOffset;

        internal static int AddressOffset; internal static int LengthOffset; internal static int FlagsOffset;
        internal static int NameOffset; internal static int IndexOffset;

        internal static int TypeOffset; internal static int PrefixOffset;

        internal static int StructSize;

        protected override int Size
        {
            get
            {
                var size = StructSize;
                return size;
            }
        }

        public AdapterLayout()
        {
        }

        static AdapterLayout()
        {
            Session.RegisterResourceResolver();
            // With an 8-byte Constants.PointerSize this gives Address 8, Length 12, Flags 20, Name
            // 52, Index 56, Type 60, Prefix 62 and StructSize 66.
            StartOffset = 0;
            AddressOffset = StartOffset + Constants.PointerSize;
            LengthOffset = AddressOffset + sizeof(Int32);
            FlagsOffset = LengthOffset + sizeof(Int64);
            NameOffset = FlagsOffset + 32;

            IndexOffset = NameOffset + 4; TypeOffset = IndexOffset + 4;

            PrefixOffset = TypeOffset + 2;
            StructSize = PrefixOffset + 4;
        }
    }
}
