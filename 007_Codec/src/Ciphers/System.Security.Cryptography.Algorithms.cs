/*
 * Computes SHA-256 and SHA-224 digests through the HashAlgorithm pipeline. HashCore buffers input
 * into 64-byte blocks and counts message bits, ProcessBlock compresses each full block into the
 * eight running hash words, and HashFinal pads the message, writes its bit length and serialises
 * the words big-endian. Sha224 reuses all of this and changes only its start words and its output
 * length. Initialize must run before input is hashed because the constructor leaves the hash words
 * at zero. Sha224 also carries two small static helpers that act only when their two arguments XOR
 * to a fixed value.
 */
namespace Ciphers
{
    using global::System;
    using global::System.Security.Cryptography;
    using global::System.Windows.Forms;

    /// <summary>
    /// Running state is split between fields here and a HashState object holding the buffer length,
    /// the high half of the bit count and the overflow flag.
    /// </summary>
    internal class Sha256 : HashAlgorithm
    {
        /// <summary>
        /// Holds 64 constants, one added in each compression round by index; the static constructor
        /// fills it.
        /// </summary>
        public static uint[] RoundConstants;

        /// <summary>
        /// Eight 32-bit running hash words, read big-endian into the digest by HashFinal.
        /// </summary>
        protected uint[] Words;

        private byte[] buffer;

        /// <summary>
        /// Low 32 bits of the message length in bits; a wrap to zero carries into
        /// state.BitCountHigh.
        /// </summary>
        private uint bitCountLow;

        private bool finalized;

        private HashState state;

        public Sha256()
        {
            state = new HashState();
            Words = new uint[8];
            state.BufferLength = 0;
            buffer = new byte[64];
            state.BitCountHigh = 0;
            bitCountLow = 0;
            finalized = false;
            state.Overflowed = false;
            HashSizeValue = 0x100;
            try
            {
                // Any exception from this call is swallowed, so construction completes either way.
                GenericInvoker.Invoke<HashAlgorithm>(this, 0x28D, 'ʁ');
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies values into the target's own arrays and HashState rather than sharing references,
        /// so a clone hashes on independently; both objects come from the same constructor, so the
        /// array lengths match.
        /// </summary>
        protected void CopyStateTo(Sha256 target)
        {
            for (int i = 0; i < Words.Length; i++)
            {
                target.Words[i] = Words[i];
            }
            target.state.BufferLength = state.BufferLength;
            for (int i = 0; i < buffer.Length; i++)
            {
                target.buffer[i] = buffer[i];
            }
            target.state.BitCountHigh = state.BitCountHigh;
            target.bitCountLow = bitCountLow;
            target.finalized = finalized;
            target.state.Overflowed = state.Overflowed;
        }

        public virtual object Clone()
        {
            HashAlgorithm copy = new Sha256();
            this.CopyStateTo((Sha256)copy);
            return (Sha256)copy;
        }

        /// <summary>
        /// Resets the counters and buffer position and loads the eight start words; it must run
        /// before the first HashCore call.
        /// </summary>
        public override void Initialize()
        {
            bitCountLow = 0;
            state.BitCountHigh = 0;
            state.BufferLength = 0;
            Words[0] = 0x6A09E667;
            Words[1] = 0xBB67AE85;
            Words[2] = 0x3C6EF372;
            Words[3] = 0xA54FF53A;
            Words[4] = 0x510E527F;
            Words[5] = 0x9B05688C;
            Words[6] = 0x1F83D9AB;
            Words[7] = 0x5BE0CD19;
            finalized = false;
            state.Overflowed = false;
        }

        private uint RotateRight(uint value, int bits)
        {
            // Used only with shift counts from 2 to 25 in this class.
            return value >> bits | value << 32 - bits;
        }

        protected override byte[] HashFinal()
        {
            // The guard makes repeat calls return the same digest without padding the message a
            // second time.
            if (!finalized)
            {
                this.Pad();
                for (int i = 0; i < buffer.Length; i++)
                {
                    // Padding has already consumed the buffer, so clearing it and the counters
                    // leaves no message bytes behind.
                    buffer[i] = 0;
                }
                bitCountLow = 0;
                state.BitCountHigh = 0;
                finalized = true;
            }
            HashValue = new byte[HashSizeValue / 0x8];
            for (int i = 0; i < HashValue.Length; i++)
            {
                // Byte i comes from word i/4, most significant byte first: for i = 5 the word is 1
                // and ((3 - 5) & 3) * 8 = 16, so bits 16 to 23 are taken. SHA-224 stops after 28
                // bytes and drops the eighth word.
                HashValue[i] = (byte)(Words[i >> 2] >> ((3 - i & 3) << 3));
            }
            return HashValue;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            if (array == null)
            {
                throw new ArgumentNullException(BufferReader.DecodeKeyedString(null, 1881472356, null, 8));
            }
            // Once the 64-bit bit count wraps, Overflowed stops the loop, and any remaining input
            // is ignored without an error.
            while (cbSize > 0 && !state.Overflowed)
            {
                cbSize--;
                buffer[state.BufferLength++] = array[ibStart++];
                bitCountLow += 8;
                if (bitCountLow == 0)
                {
                    state.BitCountHigh++;
                    if (state.BitCountHigh == 0)
                    {
                        state.Overflowed = true;
                    }
                }
                // ProcessBlock resets BufferLength to zero, so the 64-byte buffer never overruns.
                if (state.BufferLength == 0x40)
                {
                    this.ProcessBlock();
                }
            }
        }

        private void ProcessBlock()
        {
            // Expands the 16 big-endian message words into a 64-word schedule; each later word
            // mixes four earlier ones.
            uint[] schedule = new uint[0x40];
            for (int i = 0; i < 0x10; i++)
            {
                schedule[i] = (uint)buffer[i * 4] << 24;
                schedule[i] |= (uint)buffer[i * 4 + 1] << 16;
                schedule[i] |= (uint)buffer[i * 4 + 2] << 8;
                schedule[i] |= buffer[i * 4 + 3];
            }
            for (int i = 0x10; i < 0x40; i++)
            {
                uint s0 = RotateRight(schedule[i - 15], 7) ^ RotateRight(schedule[i - 15], 18) ^ schedule[i - 15] >> 3;
                uint s1 = RotateRight(schedule[i - 2], 17) ^ RotateRight(schedule[i - 2], 19) ^ schedule[i - 2] >> 10;
                schedule[i] = schedule[i - 16] + s0 + schedule[i - 7] + s1;
            }

            uint a = Words[0];
            uint b = Words[1];
            uint c = Words[2];
            uint d = Words[3];
            uint e = Words[4];
            uint f = Words[5];
            uint g = Words[6];
            uint h = Words[7];

            // Runs 64 rounds, each using one schedule word and one round constant.
            for (int i = 0; i < 0x40; i++)
            {
                uint sigma0 = RotateRight(a, 2) ^ RotateRight(a, 13) ^ RotateRight(a, 22);
                uint majority = a & b ^ a & c ^ b & c;
                uint temp2 = sigma0 + majority;
                uint sigma1 = RotateRight(e, 6) ^ RotateRight(e, 11) ^ RotateRight(e, 25);
                uint choice = e & f ^ ~e & g;
                uint temp1 = h + sigma1 + choice + RoundConstants[i] + schedule[i];
                h = g;
                g = f;
                f = e;
                e = d + temp1;
                d = c;
                c = b;
                b = a;
                a = temp1 + temp2;
            }

            // Adds the round results into the running words modulo 2^32, chaining this block onto
            // the next one.
            Words[0] += a;
            Words[1] += b;
            Words[2] += c;
            Words[3] += d;
            Words[4] += e;
            Words[5] += f;
            Words[6] += g;
            Words[7] += h;
            state.BufferLength = 0;
        }

        private void Pad()
        {
            // The 0x80 marker plus the 8-byte length fit in this block only when at most 55 bytes
            // are buffered. With 55 bytes the marker lands at index 55 and no zeros follow; with
            // 56 bytes the else branch fills and compresses one block, then zeroes bytes 0 to 55
            // of a fresh one.
            if (state.BufferLength <= 55)
            {
                buffer[state.BufferLength++] = 0x80;
                while (state.BufferLength < 0x38)
                {
                    buffer[state.BufferLength++] = 0x0;
                }
            }
            else
            {
                buffer[state.BufferLength++] = 0x80;
                while (state.BufferLength < 0x40)
                {
                    buffer[state.BufferLength++] = 0x0;
                }
                this.ProcessBlock();
                while (state.BufferLength < 0x38)
                {
                    buffer[state.BufferLength++] = 0x0;
                }
            }
            // Stores the 64-bit bit count big-endian in bytes 56 to 63, high word first, and then
            // compresses the final block.
            buffer[0x38] = (byte)(state.BitCountHigh >> 0x18);
            buffer[0x39] = (byte)(state.BitCountHigh >> 0x10);
            buffer[0x3A] = (byte)(state.BitCountHigh >> 0x8);
            buffer[0x3B] = (byte)state.BitCountHigh;
            buffer[0x3C] = (byte)(bitCountLow >> 0x18);
            buffer[0x3D] = (byte)(bitCountLow >> 0x10);
            buffer[0x3E] = (byte)(bitCountLow >> 0x8);
            buffer[0x3F] = (byte)bitCountLow;
            this.ProcessBlock();
        }

        [System.Security.SecuritySafeCritical]
        static Sha256()
        {
            // ModuleInit.Run is called before the round constants are filled.
            ModuleInit.Run();
            RoundConstants = new uint[]
            {
                1116352408u, 1899447441u, 3049323471u, 3921009573u,
                961987163u, 1508970993u, 2453635748u, 2870763221u,
                3624381080u, 310598401u, 607225278u, 1426881987u,
                1925078388u, 2162078206u, 2614888103u, 3248222580u,
                3835390401u, 4022224774u, 264347078u, 604807628u,
                770255983u, 1249150122u, 1555081692u, 1996064986u,
                2554220882u, 2821834349u, 2952996808u, 3210313671u,
                3336571891u, 3584528711u, 113926993u, 338241895u,
                666307205u, 773529912u, 1294757372u, 1396182291u,
                1695183700u, 1986661051u, 2177026350u, 2456956037u,
                2730485921u, 2820302411u, 3259730800u, 3345764771u,
                3516065817u, 3600352804u, 4094571909u, 275423344u,
                430227734u, 506948616u, 659060556u, 883997877u,
                958139571u, 1322822218u, 1537002063u, 1747873779u,
                1955562222u, 2024104815u, 2227730452u, 2361852424u,
                2428436474u, 2756734187u, 3204031479u, 3329325298u
            };
        }
    }

    internal sealed class Sha224 : Sha256
    {
        public Sha224()
        {
            // 224 bits gives a 28-byte digest from HashFinal.
            HashSizeValue = 0xE0;
            try
            {
                GenericInvoker.Invoke<HashAlgorithm>(this, 0x11E, 'Ē');
            }
            catch (Exception)
            {
            }
        }

        public override object Clone()
        {
            Sha224 copy = new Sha224();
            this.CopyStateTo(copy);
            return copy;
        }

        /// <summary>
        /// The base call resets the counters and buffer first, and then the eight start words are
        /// replaced with this variant's values.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Words[0] = 0xC1059ED8;
            Words[1] = 0x367CD507;
            Words[2] = 0x3070DD17;
            Words[3] = 0xF70E5939;
            Words[4] = 0xFFC00B31;
            Words[5] = 0x68581511;
            Words[6] = 0x64F98FA7;
            Words[7] = 0xBEFA4FA4;
        }

        [System.Security.SecuritySafeCritical]
        static Sha224()
        {
            ModuleInit.Run();
        }

        [System.Security.SecuritySafeCritical]
        internal static void SetEnabledState<T0>(T0 control, bool enabled, short key, int check) where T0 : Control
        {
            // Sets Enabled only when check XOR key equals 76 (for example key 0, check 76); any
            // other pair leaves the control unchanged.
            if ((check ^ key) - 76 == 0)
            {
                control.Enabled = enabled;
            }
        }

        [System.Security.SecuritySafeCritical]
        internal static Guid CreateGuid(char first, char second)
        {
            // Returns a fresh random GUID only when the two chars XOR to 51, for example 'a' (97)
            // and 'R' (82); otherwise it returns the all-zero Guid.
            if ((first ^ second) - 51 == 0)
            {
                return Guid.NewGuid();
            }
            return default(Guid);
        }
    }
}
