/*
 * Computes a 512-bit Keccak digest as a .NET HashAlgorithm by running a sponge over the 1600-bit
 * Keccak-f permutation with a 72-byte rate. HashCore buffers input and absorbs each complete
 * 72-byte block into a 5x5 grid of 64-bit lanes. HashFinal pads whatever is left, absorbs it, and
 * reads the first 64 bytes of the state as the digest. Initialize must allocate the state before
 * any data arrives, and the constructor does this. CreateCopy returns an independent instance
 * holding the same lanes and buffered input.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
    internal class Keccak512Hash : HashAlgorithm
    {
        protected static byte LegacyPadByte = 1;
        protected static byte PaddingBitTwo = 2;
        protected static byte PaddingBitFour = 4;
        protected static byte PaddingBitFive = 5;
        protected static byte Sha3PadByte = 6;
        protected static byte PaddingBitSeven = 7;
        /// <summary>
        /// The 25 lanes are indexed State[x][y]; lane number x + 5*y takes the eight input bytes
        /// starting at offset 8*(x + 5*y) within a block.
        /// </summary>
        protected ulong[][] State = null;
        /// <summary>
        /// Holds input that is shorter than one block; BufferedLength counts its valid bytes and
        /// stays below BlockSize between HashCore calls.
        /// </summary>
        protected byte[] BufferedBytes = null;
        protected int BufferedLength = 0;
        /// <summary>
        /// The rate in bytes: how much input each permutation call absorbs.
        /// </summary>
        protected int BlockSize;
        /// <summary>
        /// Pad uses 6 as the first padding byte when this is 2, and 1 for any other value.
        /// </summary>
        protected int PaddingMode;

        /// <summary>
        /// Iota constants, one for each of the 24 rounds, indexed by round number.
        /// </summary>
        public static ulong[] RoundConstants = { 0x0000000000000001, 0x0000000000008082, 0x800000000000808a,
                                      0x8000000080008000, 0x000000000000808b, 0x0000000080000001,
                                      0x8000000080008081, 0x8000000000008009, 0x000000000000008a,
                                      0x0000000000000088, 0x0000000080008009, 0x000000008000000a,
                                      0x000000008000808b, 0x800000000000008b, 0x8000000000008089,
                                      0x8000000000008003, 0x8000000000008002, 0x8000000000000080,
                                      0x000000000000800a, 0x800000008000000a, 0x8000000080008081,
                                      0x8000000000008080, 0x0000000080000001, 0x8000000080008008 };
        /// <summary>
        /// Rho rotation amounts, indexed [x][y] the same way as State.
        /// </summary>
        public static ulong[][] RotationOffsets = { new ulong[] {  0, 36,  3, 41, 18 },
                                    new ulong[] {  1, 44, 10, 45,  2 },
                                    new ulong[] { 62,  6, 43, 15, 61 },
                                    new ulong[] { 28, 55, 25, 21, 56 },
                                    new ulong[] { 27, 20, 39,  8, 14 } };


        public Keccak512Hash() : base()
        {
            HashSizeValue = 512;
            // 72 is the 200-byte state minus a capacity of twice the 64-byte digest.
            BlockSize = 72;
            PaddingMode = 1;
            try
            {
                Initialize();
            }
            catch (Exception ex) { }
        }

        protected void CopyStateTo(Keccak512Hash other)
        {
            // Copy the inner state
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    other.State[x][y] = State[x][y];
                }
            }

            // Copies the whole 144-byte buffer, so the target must already have been initialized
            // with arrays of the same size, as instances from the constructor are.
            Array.Copy(BufferedBytes, 0, other.BufferedBytes, 0, BufferedBytes.Length);
            other.BufferedLength = BufferedLength;
            // Overwrites the defaults that the target's constructor set.
            other.BlockSize = BlockSize;
            other.HashSizeValue = HashSizeValue;
            other.PaddingMode = PaddingMode;
        }

        // We create a new instance of the HashAlgorithm object
        public virtual object CreateCopy()
        {
            var new_instance = new Keccak512Hash();
            CopyStateTo(new_instance);
            return new_instance;
        }

        // Computes the final hash. This results in the hash being computed.
        // 1. Padding has to be added
        // 2. The round function must be executed (keccakf)
        // 3. The digest must be extracted from the state
        protected override byte[] HashFinal()
        {
            byte[] padded = Pad(BufferedBytes, BufferedLength);
            Absorb(padded, BlockSize);

            // 512 bits give 64 bytes.
            HashValue = new byte[HashSizeValue / 8];
            int outputIndex = 0;
            // Lanes are read in the same x + 5*y order used for absorbing, least significant byte
            // first. Only lanes inside the rate qualify, and since 64 bytes fit in the 72-byte
            // rate, one permutation output is enough; the byte limit stops the loop after eight of
            // the nine lanes.
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 5; x++)
                {
                    if (x + 5 * y >= BlockSize / 8)
                        break;

                    ulong lane = State[x][y];

                    for (int b = 0; b < 8 && outputIndex < HashSizeValue / 8; b++)
                    {
                        HashValue[outputIndex] = (byte)lane;
                        outputIndex++;
                        lane >>= 8;
                    }
                }
            }
            return HashValue;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            int consumed, remainder, length;
            /* Fill in the internal buffer.
            **/
            if (array == null)
                throw new ArgumentNullException("`ver` cannot be null");

            // The comparison is strict, so input that exactly completes the buffer goes to the
            // else branch and is absorbed at once, which means the buffer never holds a full
            // block.
            if (cbSize < BlockSize - BufferedLength)
            {
                Array.Copy(array, ibStart, BufferedBytes, BufferedLength, cbSize);
                BufferedLength += cbSize;
            }
            else
            {
                // Fill the rest of the buffer and compress it in.
                consumed = 0;
                // Example: with 50 bytes buffered and cbSize 100, 22 bytes complete and absorb the
                // buffer, 72 of the remaining 78 are absorbed as one block, and the last 6 become
                // the new buffer.
                if (BufferedLength > 0)
                {
                    consumed = (BlockSize - BufferedLength);
                    Array.Copy(array, ibStart, BufferedBytes, BufferedLength, consumed);
                    Absorb(BufferedBytes, BlockSize);
                }
                if (cbSize - consumed >= BlockSize)
                {
                    // Rounds the leftover input down to whole blocks so that Absorb's length check
                    // passes.
                    length = (cbSize - consumed) - (cbSize - consumed) % BlockSize;
                    byte[] blocks = new byte[length];
                    Array.Copy(array, ibStart + consumed, blocks, 0, blocks.Length);
                    Absorb(blocks, blocks.Length);
                }
                // Copy the remaining stuff into the buffer.
                remainder = (cbSize - consumed) % BlockSize;
                BufferedLength = remainder;
                if (remainder > 0)
                {
                    // The tail is taken from the end of the input, just past the whole blocks.
                    Array.Copy(array, ibStart + cbSize - remainder, BufferedBytes, 0, remainder);
                }
            }
        }

        public override void Initialize()
        {
            BufferedLength = 0;
            State = new ulong[5][];
            for (int i = 0; i < State.Length; i++)
            {
                State[i] = new ulong[5];
            }
            // 144 is twice the 72-byte rate.
            BufferedBytes = new byte[144];
        }

        // Utility function to pad our input
        private byte[] Pad(byte[] input, int length)
        {
            // Always adds between 1 and BlockSize bytes; for empty input (length 0) the result is
            // one 72-byte block made only of padding, the mode byte first and 0x80 last.
            int paddedLength = length + BlockSize - length % BlockSize;
            var padded = new byte[paddedLength];
            Array.Copy(input, 0, padded, 0, length);

            // At least two free bytes remain, so the start marker and the closing 0x80 go in
            // separate bytes. With only one byte left (length 71) both markers share it, which
            // gives 0x81 (129), or 0x86 in PaddingMode 2.
            if (length % BlockSize <= BlockSize - 2)
            {
                if (PaddingMode == 2)
                    padded[length] = Sha3PadByte;
                else
                    padded[length] = LegacyPadByte;
                padded[paddedLength - 1] = 128;
            }
            else
            {
                padded[length] = (byte)((PaddingMode == 2 ? Sha3PadByte : LegacyPadByte) | 128);
            }

            return padded;
        }

        private void Absorb(byte[] data, int length)
        {
            // Callers pass whole blocks only; HashCore and Pad both size their data to satisfy
            // this.
            if (length % BlockSize != 0)
                throw new CodecException("Input length must be a multiple of the block size.");

            int lanesPerBlock = BlockSize / 8;
            for (int block = 0; block < length / BlockSize; block++)
            {
                for (int y = 0; y < 5; y++)
                {
                    for (int x = 0; x < 5; x++)
                    {
                        // Lanes 9 to 24 form the capacity and never receive input.
                        if (x + 5 * y >= lanesPerBlock)
                            continue;

                        // Example: block 1, x=3, y=1 is lane 8 of that block and gives offset (3 +
                        // 9 + 5)*8 = 136, which is 72 + 64.
                        State[x][y] ^= ReadLane(data, (x + block * lanesPerBlock + 5 * y) * 8);
                    }
                }

                // Each block is mixed in by the full permutation before the next one is XORed in.
                KeccakF(State);
            }
        }

        private static ulong ReadLane(byte[] data, int offset)
        {
            // Little-endian: the byte at offset becomes the least significant byte of the lane.
            return (((ulong)data[offset + 7] & 0xFF) << 56) |
            (((ulong)data[offset + 6] & 0xFF) << 48) |
            (((ulong)data[offset + 5] & 0xFF) << 40) |
            (((ulong)data[offset + 4] & 0xFF) << 32) |
            (((ulong)data[offset + 3] & 0xFF) << 24) |
            (((ulong)data[offset + 2] & 0xFF) << 16) |
            (((ulong)data[offset + 1] & 0xFF) << 8) |
            ((ulong)data[offset] & 0xFF);
        }

        // KeccakF(state, 24)
        private static void KeccakF(ulong[][] state)
        {
            for (int round = 0; round < 24; round++)
            {
                Round(state, RoundConstants[round]);
            }
        }

        private static void Round(ulong[][] state, ulong roundConstant)
        {
            // Fresh temporaries on every round keep the round free of leftover values from the
            // previous one.
            ulong[] columns = new ulong[5];
            ulong[] theta = new ulong[5];
            ulong[][] rotated = new ulong[5][];
            for (int i = 0; i < 5; i++)
            {
                rotated[i] = new ulong[5];
            }

            for (var x = 0; x < 5; x++)
            {
                // Prepare theta
                columns[x] = state[x][0] ^ state[x][1] ^ state[x][2] ^ state[x][3] ^ state[x][4];
            }

            // D[x] = C[x-1] XOR C[x+1] rotated left by one; (x + 4) % 5 gives x-1 without going
            // negative.
            for (var x = 0; x < 5; x++)
            {
                // Theta
                theta[x] = columns[((x + 4) % 5)] ^ ((columns[((x + 1) % 5)] << 1) | (columns[((x + 1) % 5)] >> 63));
            }

            for (var x = 0; x < 5; x++)
            {
                // Theta
                for (var y = 0; y < 5; y++)
                {
                    state[x][y] = state[x][y] ^ theta[x];
                }
            }

            // Rho rotates each lane by its offset, and pi moves lane (x,y) to (y, 2x+3y mod 5).
            // For the zero offset at (0,0), C# masks the shift count 64 to 0, so that lane passes
            // through unchanged.
            for (var x = 0; x < 5; x++)
            {
                for (var y = 0; y < 5; y++)
                {
                    // Rho Pi
                    rotated[y][Mod(2 * x + 3 * y, 5)] = (state[x][y] <<
                                ((int)RotationOffsets[x][y])) | (state[x][y] >>
                                        64 - ((int)RotationOffsets[x][y]));
                }
            }
            // Chi reads only from rotated, so writing into state does not alter inputs that later
            // lanes still need.
            for (var x = 0; x < 5; x++)
            {
                for (var y = 0; y < 5; y++)
                {
                    // Xi state
                    state[x][y] = rotated[x][y] ^
                                    ((~rotated[Mod(x + 1, 5)][y]) & rotated[Mod(x + 2, 5)][y]);
                }
            }

            // Iota
            state[0][0] ^= roundConstant;
        }

        /// <summary>
        /// Returns a remainder in [0, m) for positive m, for example Mod(-3, 5): -3 % 5 is -3, and
        /// adding 5 gives 2. A negative m is handled by negating both arguments.
        /// </summary>
        private static int Mod(int x, int m)
        {
            if (m < 0)
                return Mod(-x, -m);

            int remainder = x % m;

            return remainder < 0 ? remainder + m : remainder;
        }
    }
}
