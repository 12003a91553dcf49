/*
 * Computes a 256-bit SHA-256 digest and is the base that Sha224Hash extends. HashCore feeds input
 * one byte at a time into a 64-byte buffer while counting bits in two 32-bit words. ProcessBlock
 * compresses each full buffer into the eight hashState words, and HashFinal pads, appends the
 * 64-bit length and writes HashSizeValue / 8 bytes. Subclasses change only the starting words
 * through Initialize and the output length through HashSizeValue, and they use CopyTo for Clone.
 */
using System;
using System.Security.Cryptography;

namespace App.Networking {
    internal class Sha256Hash : HashAlgorithm {
        /// <summary>
        /// The eight chaining words. They are protected so that Sha224Hash can set its own starting
        /// values.
        /// </summary>
        protected uint[] hashState;
        private byte[] buffer;
        private uint bitCountHigh;
        private uint bitCountLow;
        /// <summary>
        /// Set once the 64-bit bit count wraps. HashCore then ignores all further input until
        /// Initialize runs.
        /// </summary>
        private bool overflow;
        /// <summary>
        /// state.g counts the filled buffer bytes, and state.t records that HashFinal has padded.
        /// </summary>
        private ManagedTea.EncodingOptions state;
        public Sha256Hash() {
            state = new ManagedTea.EncodingOptions();
            hashState = new uint[8];
            state.g = 0;
            buffer = new byte[64];
            bitCountHigh = 0U;
            bitCountLow = 0U;
            state.t = false;
            overflow = false;
            HashSizeValue = 256;
            // This is a virtual call, so in Sha224Hash it runs the subclass Initialize before the
            // subclass constructor body.
            try { Initialize(); } catch (Exception) { }
        }
        /// <summary>
        /// Copies hashState, the buffer, the fill count, the bit counters and both flags into an
        /// already constructed target. Clone here and in Sha224Hash then ends with an independent
        /// mid-stream copy.
        /// </summary>
        protected void CopyTo(Sha256Hash target) {
            for (int i = 0; i < hashState.Length; i++) {
                target.hashState[i] = hashState[i];
            }

            target.state.g = state.g;
            for (int i = 0; i < buffer.Length; i++) {
                target.buffer[i] = buffer[i];
            }

            target.bitCountHigh = bitCountHigh; target.bitCountLow = bitCountLow;
            target.state.t = state.t;
            target.overflow = overflow;
        }
        public virtual object Clone() {
            Sha256Hash copy = new Sha256Hash();
            CopyTo(copy);
            return copy;
        }
        public override void Initialize() {
            bitCountLow = 0U;
            bitCountHigh = 0U;
            state.g = 0;
            hashState[0] = 1779033703;
            hashState[1] = 3144134277U;
            hashState[2] = 1013904242;
            hashState[3] = 2773480762U;
            hashState[4] = 1359893119;
            hashState[5] = 2600822924U;
            hashState[6] = 528734635;
            hashState[7] = 1541459225;
            state.t = false;
            overflow = false;
        }
        private uint RotateRight(uint value, int count) { return (value >> count) | (value << (32 - count)); }
        /// <summary>
        /// Padding happens once. Later calls rebuild the digest from the unchanged hashState: 32
        /// bytes for 256 bits, or 28 bytes for 224.
        /// </summary>
        protected override byte[] HashFinal() {
            if (!state.t) {
                PadMessage();
                for (int i = 0; i < buffer.Length; i++) {
                    buffer[i] = 0;
                }

                bitCountLow = 0U;
                bitCountHigh = 0U;
                state.t = true;
            }

            HashValue = new byte[HashSizeValue / 8];
            for (int i = 0; i < HashValue.Length; i++) {
                // Byte i is word i >> 2 shifted right by (3 - (i & 3)) * 8, so each word comes out
                // big-endian.
                HashValue[i] = (byte)(hashState[i >> 2] >> ((3 - (i & 3)) << 3));
            }

            return HashValue;
        }
        protected override void HashCore(byte[] data, int offset, int count) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            // Each byte adds 8 to bitCountLow. A wrap to 0 carries into bitCountHigh, and a wrap
            // of bitCountHigh sets overflow.
            while ((count > 0) && !overflow) {
                count--;
                buffer[state.g++] = data[offset++];
                bitCountLow += 8U;
                if (bitCountLow == 0U) {
                    bitCountHigh++;
                    if (bitCountHigh == 0U) { overflow = true; }
                }

                if (state.g == 64) {
                    ProcessBlock();
                }
            }
        }
        private void ProcessBlock() {
            uint[] w = new uint[64];
            for (int t = 0; t < 16; t++) {
                // The masks keep only the shifted byte's bits, dropping the sign extension an int
                // shift by 24 gives for bytes of 0x80 or more.
                w[t] = (uint)((buffer[t * 4] << 24) & 4278190080L);
                w[t] |= (uint)((buffer[(t * 4) + 1] << 16) & 16711680L);
                w[t] |= (uint)((buffer[(t * 4) + 2] << 8) & 65280L);
                w[t] |= buffer[(t * 4) + 3] & 255U;
            }

            // Expands the 16 loaded words to 64. Each new word combines words t-16, t-15, t-7 and
            // t-2 through two rotate-and-shift mixes.
            for (int t = 16; t < 64; t++) {
                uint sigma0 = RotateRight(w[t - 15], 7) ^ RotateRight(w[t - 15], 18) ^
                              (w[t - 15] >> 3);
                uint sigma1 = RotateRight(w[t - 2], 17) ^ RotateRight(w[t - 2], 19) ^
                              (w[t - 2] >> 10);
                w[t] = w[t - 16] + sigma0 + w[t - 7] + sigma1;
            }

            uint a = hashState[0], b = hashState[1], c = hashState[2], d = hashState[3],
                 e = hashState[4], f = hashState[5], g = hashState[6], h = hashState[7];
            // Each of the 64 steps mixes in one schedule word and RoundConstants[t], then moves
            // the eight working values down one place.
            for (int t = 0; t < 64; t++) {
                uint bigSigma0 = RotateRight(a, 2) ^ RotateRight(a, 13) ^ RotateRight(a, 22);
                uint majority = (a & b) ^ (a & c) ^ (b & c);
                uint temp2 = bigSigma0 + majority;
                uint bigSigma1 = RotateRight(e, 6) ^ RotateRight(e, 11) ^ RotateRight(e, 25);
                uint choice = (e & f) ^ (~e & g);
                uint temp1 = h + bigSigma1 + choice + RoundConstants[t] + w[t];
                h = g;
                g = f;
                f = e;
                e = d + temp1;
                d = c;
                c = b;
                b = a;
                a = temp1 + temp2;
            }

            // Adding the working values to hashState chains this block into the next one, and
            // resetting state.g empties the buffer.
            hashState[0] += a;
            hashState[1] += b;
            hashState[2] += c;
            hashState[3] += d;
            hashState[4] += e;
            hashState[5] += f;
            hashState[6] += g;
            hashState[7] += h;
            state.g = 0;
        }
        private void PadMessage() {
            // With 55 or fewer bytes buffered, the 0x80 marker and the 8-byte length fit in this
            // block. From 56 on (for example 60), the marker block is compressed and a second
            // block of zeros takes the length.
            if (state.g <= 55) {
                buffer[state.g++] = 128;
                while (state.g < 56) {
                    buffer[state.g++] = 0;
                }
            } else {
                buffer[state.g++] = 128;
                while (state.g < 64) {
                    buffer[state.g++] = 0;
                }

                ProcessBlock();
                while (state.g < 56) {
                    buffer[state.g++] = 0;
                }
            }

            // Writes the bit count big-endian, with the high word at 56-59 and the low word at
            // 60-63, then compresses the last block.
            buffer[56] = (byte)(bitCountHigh >> 24);
            buffer[57] = (byte)(bitCountHigh >> 16);
            buffer[58] = (byte)(bitCountHigh >> 8);
            buffer[59] = (byte)bitCountHigh;
            buffer[60] = (byte)(bitCountLow >> 24);
            buffer[61] = (byte)(bitCountLow >> 16);
            buffer[62] = (byte)(bitCountLow >> 8);
            buffer[63] = (byte)bitCountLow;
            ProcessBlock();
        }
        /// <summary>
        /// ProcessBlock reads entry t at step t, for all 64 steps.
        /// </summary>
        public static uint[] RoundConstants = {
            1116352408U, 1899447441U, 3049323471U, 3921009573U, 961987163U, 1508970993U,
            2453635748U, 2870763221U,
            3624381080U, 310598401U, 607225278U, 1426881987U, 1925078388U, 2162078206U,
            2614888103U, 3248222580U,
            3835390401U, 4022224774U, 264347078U, 604807628U, 770255983U, 1249150122U,
            1555081692U, 1996064986U,
            2554220882U, 2821834349U, 2952996808U, 3210313671U, 3336571891U, 3584528711U,
            113926993U, 338241895U,
            666307205U, 773529912U, 1294757372U, 1396182291U, 1695183700U, 1986661051U,
            2177026350U, 2456956037U,
            2730485921U, 2820302411U, 3259730800U, 3345764771U, 3516065817U, 3600352804U,
            4094571909U, 275423344U,
            430227734U, 506948616U, 659060556U, 883997877U, 958139571U, 1322822218U, 1537002063U,
            1747873779U,
            1955562222U, 2024104815U, 2227730452U, 2361852424U, 2428436474U, 2756734187U,
            3204031479U, 3329325298U
        };
    }
}
