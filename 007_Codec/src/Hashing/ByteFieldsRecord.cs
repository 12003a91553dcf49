/*
 * Plain value type grouping one unsigned 32-bit flags word with seven byte arrays; it has no
 * logic, and each array is null until assigned.
 */
using System;
using System.ComponentModel;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct ByteFieldsRecord
    {
        public uint Flags;

        public byte[] FirstBuffer;

        public byte[] SecondBuffer;

        public byte[] ThirdBuffer;

        public byte[] FourthBuffer;

        public byte[] FifthBuffer;

        public byte[] SixthBuffer;

        public byte[] SeventhBuffer;
    }
}
