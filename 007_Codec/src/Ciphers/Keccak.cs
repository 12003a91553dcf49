using System;
using System.Security.Cryptography;

namespace Ciphers
{
    internal class Sha3Base : HashAlgorithm
    {
        protected static byte PadStartByte;
        protected static byte ChiStep;
        protected static byte RhoStep;
        protected static byte PiStep;
        protected static byte DomainPadByte;
        protected static byte IotaStep;
        public static ulong[] RoundConstants;
        public static ulong[][] RotationOffsets;
        protected int RateBytes;
        protected int PadMode;
        protected ulong[][] State = null;
        protected byte[] Buffer = null;
        protected int BufferLength = 0;

        static Sha3Base()
        {
            Session.RegisterResourceResolver();
            PadStartByte = 1;
            ChiStep = 2;
            RhoStep = 4;
            PiStep = 5;
            DomainPadByte = 6;
            IotaStep = 7;
            RoundConstants = new ulong[]
            {
                1ul, 32898ul, 9223372036854808714ul, 9223372039002292224ul, 32907ul, 2147483649ul,
                9223372039002292353ul, 9223372036854808585ul, 138ul, 136ul, 2147516425ul, 2147483658ul,
                2147516555ul, 9223372036854775947ul, 9223372036854808713ul, 9223372036854808579ul,
                9223372036854808578ul, 9223372036854775936ul, 32778ul, 9223372039002259466ul,
                9223372039002292353ul, 9223372036854808704ul, 2147483649ul, 9223372039002292232ul
            };
            RotationOffsets = new ulong[5][];
            RotationOffsets[0] = new ulong[] { 0ul, 36ul, 3ul, 41ul, 18ul };
            RotationOffsets[1] = new ulong[] { 1ul, 44ul, 10ul, 45ul, 2ul };
            RotationOffsets[2] = new ulong[] { 62ul, 6ul, 43ul, 15ul, 61ul };
            RotationOffsets[3] = new ulong[] { 28ul, 55ul, 25ul, 21ul, 56ul };
            RotationOffsets[4] = new ulong[] { 27ul, 20ul, 39ul, 8ul, 14ul };
        }

        public Sha3Base()
        {
            HashSizeValue = 512;
            RateBytes = 72;
            PadMode = 1;
            try
            {
                GeneralHelpers.InitializeHash<HashAlgorithm>(this, 'Ä', 169);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The target must already be initialized with State arrays and a Buffer at least as long
        /// as this one.
        /// </summary>
        protected void CopyStateTo(Sha3Base target)
        {
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    target.State[x][y] = State[x][y];
                }
            }
            // This copies the whole buffer, not just BufferLength bytes, so leftover bytes travel
            // with it.
            Array.Copy(Buffer, 0, target.Buffer, 0, Buffer.Length);
            target.BufferLength = BufferLength;
            target.RateBytes = RateBytes;
            target.HashSizeValue = HashSizeValue;
            target.PadMode = PadMode;
        }

        public virtual object Clone()
        {
            // Clone builds a fresh base instance and then overwrites its rate, size and pad mode
            // from this instance.
            HashAlgorithm copy = new Sha3Base();
            CopyStateTo((Sha3Base)copy);
            return copy as Sha3Base;
        }

        protected override byte[] HashFinal()
        {
            byte[] padded = Pad(Buffer, BufferLength);
            Absorb(padded, RateBytes);
            HashValue = new byte[HashSizeValue / 8];
            int position = 0;
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 5; x++)
                {
                    // Only lanes inside the rate region are read out; lanes at or beyond RateBytes
                    // / 8 belong to the capacity and are skipped.
                    if (x + 5 * y >= RateBytes / 8)
                    {
                        continue;
                    }
                    ulong lane = State[x][y];
                    // Lanes are emitted least-significant byte first, and output stops mid-lane
                    // once HashSizeValue / 8 bytes exist: 224 bits gives 28 bytes, three full
                    // lanes plus four bytes of the fourth.
                    for (int b = 0; b < 8 && position < HashSizeValue / 8; b++)
                    {
                        HashValue[position] = (byte)lane;
                        position++;
                        lane >>= 8;
                    }
                }
            }
            return HashValue;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            if (array == null)
            {
                throw new ArgumentNullException(GenericWriter.Decode('\u0094', 1302888365, 8));
            }
            // Input that still fits without filling the buffer is only appended; nothing is
            // absorbed until a full rate block is available.
            if (cbSize < RateBytes - BufferLength)
            {
                Array.Copy(array, ibStart, Buffer, BufferLength, cbSize);
                BufferLength += cbSize;
                return;
            }
            int consumed = 0;
            if (BufferLength > 0)
            {
                // Tops the partial buffer up to one full block, so the remaining input starts on a
                // block boundary.
                consumed = RateBytes - BufferLength;
                Array.Copy(array, ibStart, Buffer, BufferLength, consumed);
                Absorb(Buffer, RateBytes);
            }
            if (cbSize - consumed >= RateBytes)
            {
                // Rounds the remaining byte count down to whole blocks. For example, 200 bytes
                // with rate 72 gives 144, and the 56 left over go back to the buffer.
                byte[] blocks = new byte[cbSize - consumed - (cbSize - consumed) % RateBytes];
                Array.Copy(array, ibStart + consumed, blocks, 0, blocks.Length);
                Absorb(blocks, blocks.Length);
            }
            BufferLength = (cbSize - consumed) % RateBytes;
            if (BufferLength > 0)
            {
                // The tail is taken from the end of the input, so it follows both the top-up and
                // the whole blocks.
                Array.Copy(array, ibStart + cbSize - BufferLength, Buffer, 0, BufferLength);
            }
        }

        public override void Initialize()
        {
            BufferLength = 0;
            State = new ulong[5][];
            for (int i = 0; i < State.Length; i++)
            {
                State[i] = new ulong[5];
            }
            // 144 bytes is the largest RateBytes used here (the 224-bit variant), so one buffer
            // size fits both.
            Buffer = new byte[144];
        }

        private byte[] Pad(byte[] data, int length)
        {
            // Always adds between 1 and RateBytes bytes, so an empty or block-aligned tail still
            // gets a full padding block. For example, length 0 with rate 72 gives 72, and length
            // 72 gives 144.
            int paddedLength = length + RateBytes - length % RateBytes;
            byte[] padded = new byte[paddedLength];
            Array.Copy(data, 0, padded, 0, length);
            // A single padding byte can carry both the domain bits and the final 0x80 bit only
            // when exactly one byte of the block remains; otherwise the start byte and the 0x80
            // end byte go in separate positions.
            if (length % RateBytes <= RateBytes - 2)
            {
                if (PadMode != 2)
                {
                    padded[length] = PadStartByte;
                }
                else
                {
                    padded[length] = DomainPadByte;
                }
                padded[paddedLength - 1] = 128;
            }
            else
            {
                // The start byte and the end bit 128 combined into one byte.
                padded[length] = (byte)((PadMode != 2 ? PadStartByte : DomainPadByte) | 128);
            }
            return padded;
        }

        private void Absorb(byte[] data, int length)
        {
            // Callers must pass whole blocks; the padding and HashCore paths always do.
            if (length % RateBytes != 0)
            {
                throw new DecodeException(DiagnosticLog.Decode(968021740, 1, 19));
            }
            int lanesPerBlock = RateBytes / 8;
            for (int block = 0; block < length / RateBytes; block++)
            {
                for (int y = 0; y < 5; y++)
                {
                    for (int x = 0; x < 5; x++)
                    {
                        if (x + 5 * y >= lanesPerBlock)
                        {
                            continue;
                        }
                        // Lane index x + 5y follows the byte order of the block. Each lane is 8
                        // bytes, and block offsets advance by lanesPerBlock lanes.
                        State[x][y] ^= ReadLane(data, (x + block * lanesPerBlock + 5 * y) * 8);
                    }
                }
                Permute(State);
            }
        }

        /// <summary>
        /// Assembles 8 bytes in little-endian order into one lane.
        /// </summary>
        private static ulong ReadLane(byte[] data, int offset)
        {
            return (ulong)(data[offset + 7] & 255) << 56 | (ulong)(data[offset + 6] & 255) << 48 |
                   (ulong)(data[offset + 5] & 255) << 40 | (ulong)(data[offset + 4] & 255) << 32 |
                   (ulong)(data[offset + 3] & 255) << 24 | (ulong)(data[offset + 2] & 255) << 16 |
                   (ulong)(data[offset + 1] & 255) << 8 | (ulong)(data[offset] & 255);
        }

        private static void Permute(ulong[][] state)
        {
            for (int round = 0; round < 24; round++)
            {
                Round(state, RoundConstants[round]);
            }
        }

        private static void Round(ulong[][] state, ulong roundConstant)
        {
            ulong[] c = new ulong[5];
            ulong[] d = new ulong[5];
            ulong[][] b = new ulong[5][];
            for (int i = 0; i < 5; i++)
            {
                b[i] = new ulong[5];
            }
            for (int i = 0; i < 5; i++)
            {
                c[i] = state[i][0] ^ state[i][1] ^ state[i][2] ^ state[i][3] ^ state[i][4];
            }
            for (int i = 0; i < 5; i++)
            {
                // Each column parity is mixed with its left neighbour and the rotated-by-one right
                // neighbour.
                d[i] = c[(i + 4) % 5] ^ (c[(i + 1) % 5] << 1 | c[(i + 1) % 5] >> 63);
            }
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    state[x][y] = state[x][y] ^ d[x];
                }
            }
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    int shift = (int)RotationOffsets[x][y];
                    // The rotation and the position permutation happen in one step. A shift of 0
                    // makes 64 - shift equal to 64, and C# masks ulong shift counts to 6 bits, so
                    // the rotate still yields the original lane.
                    b[y][Mod(2 * x + 3 * y, 5)] = state[x][y] << shift | state[x][y] >> 64 - shift;
                }
            }
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    // This step must read only from b. Writing back into state while reading it
                    // would corrupt later columns of the same round.
                    state[x][y] = b[x][y] ^ ~b[Mod(x + 1, 5)][y] & b[Mod(x + 2, 5)][y];
                }
            }
            // The round constant is applied only to lane (0,0).
            state[0][0] = state[0][0] ^ roundConstant;
        }

        /// <summary>
        /// Always returns a value in [0, modulus) for a positive modulus, unlike C# %, which keeps
        /// the sign of the dividend.
        /// </summary>
        private static int Mod(int value, int modulus)
        {
            if (modulus < 0)
            {
                return Mod(-value, -modulus);
            }
            int result = value % modulus;
            if (result < 0)
            {
                result += modulus;
            }
            return result;
        }
    }

    internal sealed class Sha3_224 : Sha3Base
    {
        static Sha3_224()
        {
            Session.RegisterResourceResolver();
        }

        public Sha3_224()
        {
            HashSizeValue = 224;
            // The rate is set after the base constructor has already run with its own defaults.
            RateBytes = 144;
            try
            {
                GeneralHelpers.InitializeHash<HashAlgorithm>(this, '̲', 863);
            }
            catch (Exception)
            {
            }
        }

        public override object Clone()
        {
            var copy = new Sha3_224();
            CopyStateTo(copy);
            return copy;
        }
    }
}
