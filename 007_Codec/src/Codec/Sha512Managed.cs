using System;
using System.Security.Cryptography;

namespace Codec
{
    /// <summary>
    /// Keeps the eight 64-bit state words, a 128-byte block buffer and a 128-bit bit count split
    /// between totalBitsHigh and chunk.Length. Input is hashed block by block in HashCore, and
    /// padding is applied only once, in HashFinal.
    /// </summary>
    internal class Sha512Managed : HashAlgorithm
    {
        #region Fields

        /// <summary>
        /// Round constants.  These values are the first 64 bits of the fractional part of the cube roots 
        /// of the first 80 prime numbers.
        /// </summary>
        public static ulong[] RoundConstants = new ulong[]
        {
            0x428a2f98d728ae22, 0x7137449123ef65cd, 0xb5c0fbcfec4d3b2f, 0xe9b5dba58189dbbc, 0x3956c25bf348b538,
            0x59f111f1b605d019, 0x923f82a4af194f9b, 0xab1c5ed5da6d8118, 0xd807aa98a3030242, 0x12835b0145706fbe,
            0x243185be4ee4b28c, 0x550c7dc3d5ffb4e2, 0x72be5d74f27b896f, 0x80deb1fe3b1696b1, 0x9bdc06a725c71235,
            0xc19bf174cf692694, 0xe49b69c19ef14ad2, 0xefbe4786384f25e3, 0x0fc19dc68b8cd5b5, 0x240ca1cc77ac9c65,
            0x2de92c6f592b0275, 0x4a7484aa6ea6e483, 0x5cb0a9dcbd41fbd4, 0x76f988da831153b5, 0x983e5152ee66dfab,
            0xa831c66d2db43210, 0xb00327c898fb213f, 0xbf597fc7beef0ee4, 0xc6e00bf33da88fc2, 0xd5a79147930aa725,
            0x06ca6351e003826f, 0x142929670a0e6e70, 0x27b70a8546d22ffc, 0x2e1b21385c26c926, 0x4d2c6dfc5ac42aed,
            0x53380d139d95b3df, 0x650a73548baf63de, 0x766a0abb3c77b2a8, 0x81c2c92e47edaee6, 0x92722c851482353b,
            0xa2bfe8a14cf10364, 0xa81a664bbc423001, 0xc24b8b70d0f89791, 0xc76c51a30654be30, 0xd192e819d6ef5218,
            0xd69906245565a910, 0xf40e35855771202a, 0x106aa07032bbd1b8, 0x19a4c116b8d2d0c8, 0x1e376c085141ab53,
            0x2748774cdf8eeb99, 0x34b0bcb5e19b48a8, 0x391c0cb3c5c95a63, 0x4ed8aa4ae3418acb, 0x5b9cca4f7763e373,
            0x682e6ff3d6b2b8a3, 0x748f82ee5defb2fc, 0x78a5636f43172f60, 0x84c87814a1f0ab72, 0x8cc702081a6439ec,
            0x90befffa23631e28, 0xa4506cebde82bde9, 0xbef9a3f7b2c67915, 0xc67178f2e372532b, 0xca273eceea26619c,
            0xd186b8c721c0c207, 0xeada7dd6cde0eb1e, 0xf57d4f7fee6ed178, 0x06f067aa72176fba, 0x0a637dc5a2c898a6,
            0x113f9804bef90dae, 0x1b710b35131c471b, 0x28db77f523047d84, 0x32caab7b40c72493, 0x3c9ebe0a15c9bebc,
            0x431d67c49c100d4c, 0x4cc5d4becb3e42b6, 0x597f299cfc657e2a, 0x5fcb6fab3ad6faec, 0x6c44198c4a475817
        };

        /// <summary>
        /// The eight 64-bit hash state values.
        /// </summary>
        protected ulong[] State;
        /// <summary>
        /// Number of bytes currently queued in the message block buffer.
        /// </summary>
        private int bufferIndex;
        /// <summary>
        /// High 64 bits of the total message size in bits.
        /// </summary>
        private ulong totalBitsHigh;
        /// <summary>
        /// Flag used to indicate whether the input buffer has been processed.
        /// </summary>
        private bool finalized;
        /// <summary>
        /// An object used to store the message block buffer and state variables.
        /// </summary>
        private DataProcessorThree.ChunkHeader chunk;
        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Sha512Managed"/> class.
        /// </summary>
        public Sha512Managed()
        {
            // Initialize local variables
            chunk = new DataProcessorThree.ChunkHeader();
            // Initialize the hash state array
            State = new ulong[8];
            // Load the standard starting values so a block can be hashed before any call to Initialize.
            Initialize();
            bufferIndex = 0;
            // Initialize the message block buffer in the shared hash state
            chunk.Payload = new byte[128];
            // Set the total message size to 0 for this instance
            this.totalBitsHigh = 0;
            // Default the total size to 0 for the shared hash state
            chunk.Length = 0;
            // Set the state to processed flag for the instance to false
            finalized = false;
            // Set the state to processed flag for the shared hash state to false
            chunk.IsFinal = false;
            // Set the bit width of the hash
            HashSizeValue = 512;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Copies the hash state values from one instance to another.
        /// </summary>
        /// <param name="dest">The destination object.</param>
        protected void CopyState(Sha512Managed dest)
        {
            // Loop through all the values in the hash state array
            for (int i = 0; i < State.Length; i++)
            {
                // Copy the value in the hash state from this 
                // instance to the destination
                dest.State[i] = State[i];
            }
            // Copy the number of bytes in the queue from this 
            // instance to the destination
            dest.bufferIndex = bufferIndex;
            // Loop through all the bytes in the message block buffer
            for (int i = 0; i < chunk.Payload.Length; i++)
            {
                // Copy the value in the message block buffer from this 
                // instance to the destination
                dest.chunk.Payload[i] = chunk.Payload[i];
            }
            // Copy the total size of the message from this 
            // instance to the destination
            dest.totalBitsHigh = this.totalBitsHigh;
            // Copy the total size of the message in the shared hash 
            // state from this instance to the destination
            dest.chunk.Length = chunk.Length;
            // Copy the hash message state from this instance to the 
            // destination
            dest.finalized = finalized;
            // Copy the hash message state in the shared hash state 
            // from this instance to the destination
            dest.chunk.IsFinal = chunk.IsFinal;
        }

        /// <summary>
        /// Initializes a new instance of the hash object by copying 
        /// the state from an existing instance.
        /// </summary>
        /// <returns>
        /// A new instance of the current hash object.
        /// </returns>
        public virtual object Clone()
        {
            // Create a new instance of the SHA_512 class
            HashAlgorithm e = new Sha512Managed();
            // Copy the hash state values from this instance to the new instance
            CopyState(e as Sha512Managed);
            // Return the new instance
            return e as Sha512Managed;
        }

        /// <summary>
        /// Initializes the hash state.
        /// </summary>
        public override void Initialize()
        {
            // Initialize the shared hash state size
            chunk.Length = 0;
            // Reset the total size of the message to zero
            totalBitsHigh = 0;
            // Initialize the number of bytes on the queue to zero
            bufferIndex = 0;
            // Initialize the hash state
            State[0] = 0x6a09e667f3bcc908;
            State[1] = 0xbb67ae8584caa73b;
            State[2] = 0x3c6ef372fe94f82b;
            State[3] = 0xa54ff53a5f1d36f1;
            State[4] = 0x510e527fade682d1;
            State[5] = 0x9b05688c2b3e6c1f;
            State[6] = 0x1f83d9abfb41bd6b;
            State[7] = 0x5be0cd19137e2179;
            // Set message processed state to false
            finalized = false;
            // Clearing IsFinal lets HashCore accept input again after the size-overflow stop or a
            // previous HashFinal.
            chunk.IsFinal = false;
        }

        /// <summary>
        /// Performs a right rotation of the specified number of bits on the supplied 64-bit unsigned integer value.
        /// </summary>
        /// <param name="x">The operand.</param>
        /// <param name="n">Number of bits to rotate.</param>
        /// <returns>The value x rotated right n bits.</returns>
        private ulong RotateRight(ulong x, int n) => (x >> n) | (x << (64 - n));

        /// <summary>
        /// Performs the final calculation of the hash and return the digest.
        /// </summary>
        /// <returns>The array of bytes representing the hash value.</returns>
        protected override byte[] HashFinal()
        {
            // Process final block of data
            if (finalized == false)
            {
                // Pad the message with the one bit and the message size in bits 
                // and process the message block
                this.ProcessFinalBlock();

                // Clear the message block buffer
                for (int i = 0; i < chunk.Payload.Length; i++)
                {
                    // Wiping the buffer keeps message bytes from staying in memory once the digest
                    // is taken. State is kept, so the hash can still be read from it.
                    chunk.Payload[i] = 0;
                }

                // Reset the total size of the message
                chunk.Length = 0;
                // Both halves of the bit count are reset together. Resetting only one would give a
                // wrong length in the next padding.
                this.totalBitsHigh = 0;
                // Set message processed state to true
                finalized = true;
            }

            // Clear the hash buffer
            HashValue = new byte[HashSizeValue / 8];
            // Loop through the hash state
            for (int i = 0; i < HashValue.Length; i++)
            {
                // Set the nth byte in the hash buffer to the nth byte 
                // in the hash state
                HashValue[i] = (byte)(State[i >> 3] >> ((7 - (i & 7)) << 3));
            }

            // Return the hash value
            return HashValue;
        }

        /// <summary>
        /// Routes data written to the object into the hash algorithm for computing the hash.
        /// </summary>
        /// <param name="data">The array containing the data.</param>
        /// <param name="offset">The start position within the array.</param>
        /// <param name="count">The number of bytes to be used.</param>
        protected override void HashCore(byte[] data, int offset, int count)
        {
            // Validate the input data buffer
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Loop through all the bytes in the input buffer until the message size overflows
            while (count > 0 && !chunk.IsFinal)
            {
                // count is only ever decremented here, so a negative count hashes nothing. Offsets
                // past the array end throw from the indexer below.
                count--;
                // Copy a byte from the input buffer to the next position in the message block buffer
                chunk.Payload[bufferIndex++] = data[offset++];
                // Increment total message size in the shared hash state
                chunk.Length += 8;
                // Check if the total message size wrapped around to 0
                if (chunk.Length == 0)
                {
                    // Increment total message size for this instance
                    this.totalBitsHigh++;
                    // Check if the total message size is 0
                    if (this.totalBitsHigh == 0)
                    {
                        // Message too large for this implementation
                        chunk.IsFinal = true;
                    }
                }
                // Check if the queue is full
                if (bufferIndex == 128)
                {
                    // Process the full message block
                    this.ProcessBlock();
                }
            }
        }

        /// <summary>
        /// Calculates the hash of a 1024 bit message block.  This method uses the hash state and the supplied message to 
        /// compute the hash.
        /// </summary>
        private void ProcessBlock()
        {
            // Create the message schedule array
            ulong[] schedule = new ulong[80];
            // Copy the message block to the first 16 positions of the message schedule array
            for (int i = 0; i < 16; i++)
            {
                // Each schedule word is read big-endian, so byte 0 of a group of eight becomes the
                // most significant byte. The masks match what the shifts already produce.
                schedule[i] = ((ulong)chunk.Payload[i * 8] << 56) & 0xff00000000000000;
                schedule[i] |= ((ulong)chunk.Payload[i * 8 + 1] << 48) & 0x00ff000000000000;
                schedule[i] |= ((ulong)chunk.Payload[i * 8 + 2] << 40) & 0x0000ff0000000000;
                schedule[i] |= ((ulong)chunk.Payload[i * 8 + 3] << 32) & 0x000000ff00000000;
                schedule[i] |= ((ulong)chunk.Payload[i * 8 + 4] << 24) & 0x00000000ff000000;
                schedule[i] |= ((ulong)chunk.Payload[i * 8 + 5] << 16) & 0x0000000000ff0000;
                schedule[i] |= ((ulong)chunk.Payload[i * 8 + 6] << 8) & 0x000000000000ff00;
                schedule[i] |= (ulong)chunk.Payload[i * 8 + 7] & 0x00000000000000ff;
            }
            // Calculate the rest of the message schedule array
            for (int i = 16; i < 80; i++)
            {
                // This is the small sigma0 of the schedule: rotations by 1 and 8 and a shift by 7,
                // using word i-15. The variable holds it only for a moment.
                schedule[i] = RotateRight(schedule[i - 15], 1) ^ RotateRight(schedule[i - 15], 8) ^ (schedule[i - 15] >> 7);
                // Small sigma1 uses word i-2: rotations by 19 and 61 and a shift by 6.
                ulong sigma1 = RotateRight(schedule[i - 2], 19) ^ RotateRight(schedule[i - 2], 61) ^ (schedule[i - 2] >> 6);
                // Additions wrap modulo 2^64 because ulong arithmetic is unchecked by default. The
                // algorithm depends on that wrap.
                schedule[i] = schedule[i - 16] + schedule[i] + schedule[i - 7] + sigma1;
            }
            // Initialize the eight working variables with the nth hash value
            ulong a = State[0];
            ulong b = State[1];
            ulong c = State[2];
            ulong d = State[3];
            ulong e = State[4];
            ulong f = State[5];
            ulong g = State[6];
            ulong h = State[7];
            // Calculate the message block hash value
            for (int i = 0; i < 80; i++)
            {
                // Calculate the second temp variable for this block
                ulong sum0 = RotateRight(a, 28) ^ RotateRight(a, 34) ^ RotateRight(a, 39);
                // The majority function sets each bit to the value held by at least two of a, b
                // and c.
                ulong majority = (a & b) ^ (a & c) ^ (b & c);
                ulong temp2 = sum0 + majority;
                // Calculate the first temp variable for this block
                ulong sum1 = RotateRight(e, 14) ^ RotateRight(e, 18) ^ RotateRight(e, 41);
                // The choice function takes each bit from f where e is 1 and from g where e is 0.
                ulong choice = (e & f) ^ (~e & g);
                // Uses round constant i and schedule word i, so both arrays must hold 80 entries.
                ulong temp1 = h + sum1 + choice + RoundConstants[i] + schedule[i];
                // Calculate the new message block variables
                h = g;
                // These assignments must run in this order, each taking the old value of its
                // neighbour, so that the eight variables shift down by one place per round.
                g = f;
                f = e;
                e = d + temp1;
                d = c;
                c = b;
                b = a;
                a = temp1 + temp2;
            }
            // Add the hash values of the working variables to the nth hash values
            State[0] += a;
            // The working values are added into the chained state (feed-forward), not stored over
            // it. The sums wrap modulo 2^64.
            State[1] += b;
            State[2] += c;
            State[3] += d;
            State[4] += e;
            State[5] += f;
            State[6] += g;
            State[7] += h;
            // Reset the queue index ready for the next message block
            bufferIndex = 0;
        }

        /// <summary>
        /// Processes the final block of data by appending the padding and appending the length of the 
        /// message as the final 16 bytes of the last block and then processing the final block.
        /// </summary>
        private void ProcessFinalBlock()
        {
            // There is not enough room in the queue to append the message bit, zero 
            // pad and append the message size, so append the message bit 
            // and zero pad and then process the block
            if (bufferIndex > 111)
            {
                // The 0x80 byte is the single 1 bit that follows the message. When fewer than 16
                // bytes remain after it, the length cannot fit. Example: with 115 bytes queued,
                // the 0x80 goes at index 115 and indexes 116 to 127 are zeroed before this block
                // is hashed.
                chunk.Payload[bufferIndex++] = 0x80;
                while (bufferIndex < 128)
                {
                    chunk.Payload[bufferIndex++] = 0x00;
                }
                // ProcessBlock resets bufferIndex to 0, so the loop below zero-fills a whole new
                // block up to the length field.
                this.ProcessBlock();
                while (bufferIndex < 112)
                {
                    chunk.Payload[bufferIndex++] = 0x00;
                }
            }
            else
            {
                // There is enough room in the queue to append the message bit, zero 
                // pad and append the message size, so append the message bit 
                // zero pad and append the message size then process the message 
                // block      
                chunk.Payload[bufferIndex++] = 0x80;
                // Stops at 112, leaving the last 16 bytes for the 128-bit message length. Example:
                // with 10 bytes queued, the 0x80 goes at index 10 and indexes 11 to 111 are zero.
                while (bufferIndex < 112)
                {
                    chunk.Payload[bufferIndex++] = 0x00;
                }
            }
            // Append the high bits of the message size in bits
            chunk.Payload[112] = (byte)(totalBitsHigh >> 56);
            chunk.Payload[113] = (byte)(totalBitsHigh >> 48);
            chunk.Payload[114] = (byte)(totalBitsHigh >> 40);
            chunk.Payload[115] = (byte)(totalBitsHigh >> 32);
            chunk.Payload[116] = (byte)(totalBitsHigh >> 24);
            chunk.Payload[117] = (byte)(totalBitsHigh >> 16);
            chunk.Payload[118] = (byte)(totalBitsHigh >> 8);
            chunk.Payload[119] = (byte)totalBitsHigh;
            // Appends the low bits of the message size in bits
            chunk.Payload[120] = (byte)(chunk.Length >> 56);
            chunk.Payload[121] = (byte)(chunk.Length >> 48);
            chunk.Payload[122] = (byte)(chunk.Length >> 40);
            chunk.Payload[123] = (byte)(chunk.Length >> 32);
            chunk.Payload[124] = (byte)(chunk.Length >> 24);
            chunk.Payload[125] = (byte)(chunk.Length >> 16);
            chunk.Payload[126] = (byte)(chunk.Length >> 8);
            chunk.Payload[127] = (byte)chunk.Length;
            // Process the message block
            this.ProcessBlock();
        }
        #endregion
    }
}
