/*
 * Keeps a running CRC-32 over bytes passed to UpdateByte or Read, using a 256-entry lookup table
 * shared by all instances; ReadLength and ReadAll report the current value as a number or as four
 * big-endian bytes.
 */
namespace Ciphers
{
    internal sealed class Crc32 : IBlockReader
    {
        /// <summary>
        /// Inversion applied before and after each update; it is static, so changing it affects
        /// every instance.
        /// </summary>
        internal static uint XorMask;
        private static uint[] Table;
        private uint checksum = 0u;

        static Crc32()
        {
            XorMask = uint.MaxValue;
            Table = new uint[256];
            BuildTable();
        }

        public Crc32()
        {
            BuildTable();
        }

        private static void BuildTable()
        {
            for (uint entry = 0u; entry < 256u; entry++)
            {
                uint value = entry;
                for (int bit = 0; bit < 8; bit++)
                {
                    // Reflected form: shift right, and when the dropped low bit was 1, xor in the
                    // polynomial 0xEDB88320.
                    value = ((value % 2u != 0u) ? (3988292384u ^ value >> 1) : (value >> 1));
                }
                Table[entry] = value;
            }
        }

        public long ReadLength()
        {
            long result = (long)((ulong)this.checksum);
            return result;
        }

        public void UpdateByte(int value)
        {
            // Undoing the stored inversion lets the field hold a finished CRC between calls while
            // the same stream continues.
            this.checksum ^= XorMask;
            this.checksum = (Crc32.Table[unchecked((int)(((long)((ulong)this.checksum) ^ (long)value) & 255L))] ^ this.checksum >> 8);
            this.checksum ^= XorMask;
        }

        public void Read(byte[] buffer, int offset, int count)
        {
            this.checksum ^= XorMask;
            // With count 0 the two inversions cancel, leaving the checksum unchanged.
            while (count-- > 0)
            {
                this.checksum = (Crc32.Table[unchecked((int)((ulong)this.checksum ^ (ulong)buffer[offset++]) & 255)] ^ this.checksum >> 8 & 16777215u);
            }
            this.checksum ^= XorMask;
        }

        public byte[] ReadAll()
        {
            long value = this.ReadLength();
            byte[] array = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // i = 0 shifts by 24, so the most significant byte comes first.
                array[i] = (byte)((value >> 24 - 8 * i) & 255L);
            }
            return array;
        }
    }
}
