/*
 * Computes a running 32-bit checksum over bytes using a 256-entry lookup table. A static
 * constructor fills the shared table before the type is first used. Each instance keeps its own
 * register in crc, which starts at zero. Callers feed data with UpdateByte for one byte or Append
 * for a span, in any mix and order, then read the result through GetLength or as four big-endian
 * bytes through ToBytes. Both update methods invert the register on entry and on exit, so between
 * calls crc holds the finished value and the next call can continue from it.
 */
using System;

namespace Codec
{
    /// <summary>
    /// Loads CRC table and provides methods to make CRC math
    /// </summary>
    internal sealed class Crc32 : IBufferStream
    {
        /// <summary>
        /// Every instance shares this mask. XOR with it flips all 32 bits of the register, once
        /// before and once after each update.
        /// </summary>
        internal static uint AllOnes = uint.MaxValue;
        /// <summary>
        /// One shared table for all instances, with one entry for each possible low byte of
        /// register XOR input. InitializeTable must fill it before any update reads it, and the
        /// static constructor makes sure of that.
        /// </summary>
        private static uint[] table = new uint[256];
        /// <summary>
        /// This register holds the finished checksum between calls. Because it starts at zero, the
        /// first update inverts it to all ones before processing, and an instance that has seen no
        /// input reports zero.
        /// </summary>
        private uint crc = 0;

        /// <summary>
        /// This runs once, before the type is first used, so the table is ready before any
        /// instance's first update.
        /// </summary>
        static Crc32()
        {
            InitializeTable();
        }

        /// <summary>
        /// Writes fixed constants into the table in order, using num as a post-incremented index.
        /// Each call writes the same values into the same slots, so repeated calls leave the table
        /// unchanged.
        /// </summary>
        private static void InitializeTable()
        {
            // num starts at zero and reaches 256 after the last write, which matches the table
            // length. Adding or removing an assignment would shift every later entry or run past
            // the end of the array.
            uint num = 0u;
            table[num++] = 0u;
            table[num++] = 1996959894u;
            table[num++] = 3993919788u;
            table[num++] = 2567524794u;
            table[num++] = 124634137u;
            table[num++] = 1886057615u;
            table[num++] = 3915621685u;
            table[num++] = 2657392035u;
            table[num++] = 249268274u;
            table[num++] = 2044508324u;
            table[num++] = 3772115230u;
            table[num++] = 2547177864u;
            table[num++] = 162941995u;
            table[num++] = 2125561021u;
            table[num++] = 3887607047u;
            table[num++] = 2428444049u;
            table[num++] = 498536548u;
            table[num++] = 1789927666u;
            table[num++] = 4089016648u;
            table[num++] = 2227061214u;
            table[num++] = 450548861u;
            table[num++] = 1843258603u;
            table[num++] = 4107580753u;
            table[num++] = 2211677639u;
            table[num++] = 325883990u;
            table[num++] = 1684777152u;
            table[num++] = 4251122042u;
            table[num++] = 2321926636u;
            table[num++] = 335633487u;
            table[num++] = 1661365465u;
            table[num++] = 4195302755u;
            table[num++] = 2366115317u;
            table[num++] = 997073096u;
            table[num++] = 1281953886u;
            table[num++] = 3579855332u;
            table[num++] = 2724688242u;
            table[num++] = 1006888145u;
            table[num++] = 1258607687u;
            table[num++] = 3524101629u;
            table[num++] = 2768942443u;
            table[num++] = 901097722u;
            table[num++] = 1119000684u;
            table[num++] = 3686517206u;
            table[num++] = 2898065728u;
            table[num++] = 853044451u;
            table[num++] = 1172266101u;
            table[num++] = 3705015759u;
            table[num++] = 2882616665u;
            table[num++] = 651767980u;
            table[num++] = 1373503546u;
            table[num++] = 3369554304u;
            table[num++] = 3218104598u;
            table[num++] = 565507253u;
            table[num++] = 1454621731u;
            table[num++] = 3485111705u;
            table[num++] = 3099436303u;
            table[num++] = 671266974u;
            table[num++] = 1594198024u;
            table[num++] = 3322730930u;
            table[num++] = 2970347812u;
            table[num++] = 795835527u;
            table[num++] = 1483230225u;
            table[num++] = 3244367275u;
            table[num++] = 3060149565u;
            table[num++] = 1994146192u;
            table[num++] = 31158534u;
            table[num++] = 2563907772u;
            table[num++] = 4023717930u;
            table[num++] = 1907459465u;
            table[num++] = 112637215u;
            table[num++] = 2680153253u;
            table[num++] = 3904427059u;
            table[num++] = 2013776290u;
            table[num++] = 251722036u;
            table[num++] = 2517215374u;
            table[num++] = 3775830040u;
            table[num++] = 2137656763u;
            table[num++] = 141376813u;
            table[num++] = 2439277719u;
            table[num++] = 3865271297u;
            table[num++] = 1802195444u;
            table[num++] = 476864866u;
            table[num++] = 2238001368u;
            table[num++] = 4066508878u;
            table[num++] = 1812370925u;
            table[num++] = 453092731u;
            table[num++] = 2181625025u;
            table[num++] = 4111451223u;
            table[num++] = 1706088902u;
            table[num++] = 314042704u;
            table[num++] = 2344532202u;
            table[num++] = 4240017532u;
            table[num++] = 1658658271u;
            table[num++] = 366619977u;
            table[num++] = 2362670323u;
            table[num++] = 4224994405u;
            table[num++] = 1303535960u;
            table[num++] = 984961486u;
            table[num++] = 2747007092u;
            table[num++] = 3569037538u;
            table[num++] = 1256170817u;
            table[num++] = 1037604311u;
            table[num++] = 2765210733u;
            table[num++] = 3554079995u;
            table[num++] = 1131014506u;
            table[num++] = 879679996u;
            table[num++] = 2909243462u;
            table[num++] = 3663771856u;
            table[num++] = 1141124467u;
            table[num++] = 855842277u;
            table[num++] = 2852801631u;
            table[num++] = 3708648649u;
            table[num++] = 1342533948u;
            table[num++] = 654459306u;
            table[num++] = 3188396048u;
            table[num++] = 3373015174u;
            table[num++] = 1466479909u;
            table[num++] = 544179635u;
            table[num++] = 3110523913u;
            table[num++] = 3462522015u;
            table[num++] = 1591671054u;
            table[num++] = 702138776u;
            table[num++] = 2966460450u;
            table[num++] = 3352799412u;
            table[num++] = 1504918807u;
            table[num++] = 783551873u;
            table[num++] = 3082640443u;
            table[num++] = 3233442989u;
            table[num++] = 3988292384u;
            table[num++] = 2596254646u;
            table[num++] = 62317068u;
            table[num++] = 1957810842u;
            table[num++] = 3939845945u;
            table[num++] = 2647816111u;
            table[num++] = 81470997u;
            table[num++] = 1943803523u;
            table[num++] = 3814918930u;
            table[num++] = 2489596804u;
            table[num++] = 225274430u;
            table[num++] = 2053790376u;
            table[num++] = 3826175755u;
            table[num++] = 2466906013u;
            table[num++] = 167816743u;
            table[num++] = 2097651377u;
            table[num++] = 4027552580u;
            table[num++] = 2265490386u;
            table[num++] = 503444072u;
            table[num++] = 1762050814u;
            table[num++] = 4150417245u;
            table[num++] = 2154129355u;
            table[num++] = 426522225u;
            table[num++] = 1852507879u;
            table[num++] = 4275313526u;
            table[num++] = 2312317920u;
            table[num++] = 282753626u;
            table[num++] = 1742555852u;
            table[num++] = 4189708143u;
            table[num++] = 2394877945u;
            table[num++] = 397917763u;
            table[num++] = 1622183637u;
            table[num++] = 3604390888u;
            table[num++] = 2714866558u;
            table[num++] = 953729732u;
            table[num++] = 1340076626u;
            table[num++] = 3518719985u;
            table[num++] = 2797360999u;
            table[num++] = 1068828381u;
            table[num++] = 1219638859u;
            table[num++] = 3624741850u;
            table[num++] = 2936675148u;
            table[num++] = 906185462u;
            table[num++] = 1090812512u;
            table[num++] = 3747672003u;
            table[num++] = 2825379669u;
            table[num++] = 829329135u;
            table[num++] = 1181335161u;
            table[num++] = 3412177804u;
            table[num++] = 3160834842u;
            table[num++] = 628085408u;
            table[num++] = 1382605366u;
            table[num++] = 3423369109u;
            table[num++] = 3138078467u;
            table[num++] = 570562233u;
            table[num++] = 1426400815u;
            table[num++] = 3317316542u;
            table[num++] = 2998733608u;
            table[num++] = 733239954u;
            table[num++] = 1555261956u;
            table[num++] = 3268935591u;
            table[num++] = 3050360625u;
            table[num++] = 752459403u;
            table[num++] = 1541320221u;
            table[num++] = 2607071920u;
            table[num++] = 3965973030u;
            table[num++] = 1969922972u;
            table[num++] = 40735498u;
            table[num++] = 2617837225u;
            table[num++] = 3943577151u;
            table[num++] = 1913087877u;
            table[num++] = 83908371u;
            table[num++] = 2512341634u;
            table[num++] = 3803740692u;
            table[num++] = 2075208622u;
            table[num++] = 213261112u;
            table[num++] = 2463272603u;
            table[num++] = 3855990285u;
            table[num++] = 2094854071u;
            table[num++] = 198958881u;
            table[num++] = 2262029012u;
            table[num++] = 4057260610u;
            table[num++] = 1759359992u;
            table[num++] = 534414190u;
            table[num++] = 2176718541u;
            table[num++] = 4139329115u;
            table[num++] = 1873836001u;
            table[num++] = 414664567u;
            table[num++] = 2282248934u;
            table[num++] = 4279200368u;
            table[num++] = 1711684554u;
            table[num++] = 285281116u;
            table[num++] = 2405801727u;
            table[num++] = 4167216745u;
            table[num++] = 1634467795u;
            table[num++] = 376229701u;
            table[num++] = 2685067896u;
            table[num++] = 3608007406u;
            table[num++] = 1308918612u;
            table[num++] = 956543938u;
            table[num++] = 2808555105u;
            table[num++] = 3495958263u;
            table[num++] = 1231636301u;
            table[num++] = 1047427035u;
            table[num++] = 2932959818u;
            table[num++] = 3654703836u;
            table[num++] = 1088359270u;
            table[num++] = 936918000u;
            table[num++] = 2847714899u;
            table[num++] = 3736837829u;
            table[num++] = 1202900863u;
            table[num++] = 817233897u;
            table[num++] = 3183342108u;
            table[num++] = 3401237130u;
            table[num++] = 1404277552u;
            table[num++] = 615818150u;
            table[num++] = 3134207493u;
            table[num++] = 3453421203u;
            table[num++] = 1423857449u;
            table[num++] = 601450431u;
            table[num++] = 3009837614u;
            table[num++] = 3294710456u;
            table[num++] = 1567103746u;
            table[num++] = 711928724u;
            table[num++] = 3020668471u;
            table[num++] = 3272380065u;
            table[num++] = 1510334235u;
            // This last write fills slot 255, which completes all 256 slots.
            table[num++] = 755167117u;
        }

        /// <summary>
        /// CRC32 algorithm initialization
        /// </summary>
        public Crc32()
        {
            // Refills the shared table each time an instance is created. The values are the same
            // ones the static constructor wrote, so results for existing instances do not change.
            InitializeTable();
        }

        /// <summary>
        /// Returns the finished checksum widened to Int64. The value comes from a uint field, so it
        /// is always between 0 and uint.MaxValue and never negative.
        /// </summary>
        public Int64 GetLength()
        {
            return crc;
        }

        public void UpdateByte(int value)
        {
            // Undoes the inversion stored by the previous call, which restores the working
            // register.
            this.crc ^= AllOnes;
            // Only the low 8 bits of value count, because the & 255 mask drops the rest, so 0x1FF
            // acts like 0xFF. The low byte of register XOR input picks a table entry, which is
            // XORed with the register shifted right by 8. Example: with crc 0 and value 0, the
            // working register is 0xFFFFFFFF, the index is 0xFF, and the new register is
            // table[255] ^ 0x00FFFFFF.
            this.crc = (table[(((int)this.crc ^ (uint)value) & 255)] ^ (this.crc >> 8));
            // Stores the register inverted again, so crc holds the finished value. This matches
            // what Append stores, which lets the two methods be interleaved.
            this.crc ^= AllOnes;
        }

        /// <summary>
        /// Processes count bytes starting at buffer[offset], with the same result as calling
        /// UpdateByte on each byte in turn. It inverts only once at the start and once at the end.
        /// With a count of zero or less the loop body never runs, the two inversions cancel, and
        /// crc is unchanged. If an index falls outside buffer, the array access throws mid-loop.
        /// The final inversion is then skipped, so crc keeps the working register.
        /// </summary>
        public void Append(byte[] buffer, int offset, int count)
        {
            this.crc ^= AllOnes;

            // The pre-decrement tests count before each byte, so the loop runs exactly count
            // times, and offset advances by one for each byte.
            while (--count >= 0)
            {
                // This is the same table step as in UpdateByte. The byte widens to int, so its
                // value already fits in the 8 bits the index mask keeps.
                this.crc = (table[((int)this.crc ^ buffer[offset++]) & 255] ^ (this.crc >> 8));
            }

            // Inverts the register again so the stored value is finished and a later UpdateByte or
            // Append continues correctly.
            this.crc ^= AllOnes;
        }

        /// <summary>
        /// Returns the current checksum as four bytes, most significant first. It reads crc without
        /// changing it, so updates can continue afterwards.
        /// </summary>
        public byte[] ToBytes()
        {
            // GetLength widens the 32-bit register to Int64, so the upper 32 bits are zero and the
            // four 8-bit steps cover every bit that can be set.
            Int64 value = this.GetLength();

            // The array has four slots, and the loop fills all four.
            byte[] result = new byte[4];

            // The shifts are 24, 16, 8 and 0 for i = 0, 1, 2 and 3. This takes bytes from most
            // significant downward, which is big-endian order. For example, 0x12345678 gives
            // {0x12, 0x34, 0x56, 0x78}.
            for (int i = 0; i < 4; i++)
            {
                // Each step keeps one byte. For a new instance with crc 0, the result is {0, 0, 0,
                // 0}.
                result[i] = (byte)((value >> (8 * (4 - 1 - i))) & 0xFF);
            }

            // Each call returns a new array, so callers can change it without affecting crc.
            return result;
        }
    }
}
