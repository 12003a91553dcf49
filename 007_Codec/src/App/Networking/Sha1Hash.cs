/*
 * Computes a 160-bit SHA-1 digest incrementally. HashCore fills a 64-byte buffer and counts
 * message bits in two 32-bit words, ProcessBlock folds each full buffer into five chaining words,
 * and HashFinal pads, appends the bit length and emits the words as 20 big-endian bytes. Clone
 * copies the mid-stream state, so a shared prefix can be hashed once and finished in several ways.
 */
using System;
using System.Security.Cryptography;

namespace App.Networking {
    internal sealed class Sha1Hash : HashAlgorithm {
        private uint bitCountHigh;
        private uint bitCountLow;
        private uint[] schedule;
        /// <summary>
        /// state.T holds the five chaining words, state.F the 64-byte block buffer, state.n the
        /// count of filled buffer bytes, and state.I whether HashFinal has already padded.
        /// </summary>
        private Tp.Sha1State state;
        public Sha1Hash() {
            state = new Tp.Sha1State();
            state.T = new uint[20];
            state.n = 0;
            state.F = new byte[64];
            bitCountHigh = 0U;
            bitCountLow = 0U;
            state.I = false;
            schedule = new uint[80];
            HashSizeValue = 160;
            try { Initialize(); } catch (Exception) { }
        }
        /// <summary>
        /// Copies the chaining words, buffer, fill count, bit counters, padded flag and schedule
        /// into a new instance, so the copy continues independently from the same point.
        /// </summary>
        public object Clone() {
            Sha1Hash copy = new Sha1Hash();
            for (int i = 0; i < 20; i++) {
                copy.state.T[i] = state.T[i];
            }

            copy.state.n = state.n;
            for (int i = 0; i < state.F.Length;
                i++)
                copy.state.F[i] = state.F[i];
            copy.bitCountHigh = bitCountHigh; copy.bitCountLow = bitCountLow;
            copy.state.I = state.I;
            for (int i = 0; i < schedule.Length; i++) {
                copy.schedule[i] = schedule[i];
            }

            return copy;
        }
        public override void Initialize() {
            bitCountLow = bitCountHigh = 0U;
            state.n = 0;
            state.T[0] = 1732584193;
            state.T[1] = 4023233417U;
            state.T[2] = 2562383102U;
            state.T[3] = 271733878;
            state.T[4] = 3285377520U;
            state.I = false;
        }
        /// <summary>
        /// Pads only on the first call and clears the buffer and counters. After that, state.I
        /// makes later calls return the same digest from the unchanged chaining words.
        /// </summary>
        protected override byte[] HashFinal() {
            if (!state.I) {
                PadMessage();
                for (int i = 0; i < 64; i++) {
                    state.F[i] = 0;
                }

                bitCountLow = bitCountHigh = 0U;
                state.I = true;
            }

            HashValue = new byte[20];
            for (int i = 0; i < 20; i++) {
                // Writes each word big-endian: byte i takes word i >> 2 shifted right by 8 * (3 -
                // (i & 3)), so i = 5 is bits 16-23 of T[1].
                HashValue[i] =
                    (byte)(state.T[i >> 2] >> (8 * (3 - (i & 3))));
            }

            return HashValue;
        }
        protected override void HashCore(byte[] data, int offset, int count) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            // Each pass copies at most the buffer's free space. For example, 100 bytes into an
            // empty buffer go as 64 bytes, which processes a block, then 36 bytes, leaving state.n
            // = 36 and bitCountLow = 800.
            while (count > 0) {
                int chunk = Math.Min(count, 64 - state.n);
                NetworkHelpers.CopyBytes(data, offset, state.F, state.n, chunk);
                offset += chunk;
                count -= chunk;
                state.n += chunk;
                uint newLow = bitCountLow + ((uint)chunk * 8);
                // A smaller sum means the low word wrapped, so the carry goes to bitCountHigh. If
                // that wraps too, the method returns and the rest of the input is not hashed.
                if (newLow < bitCountLow) {
                    bitCountHigh++;
                    if (bitCountHigh == 0U) {
                        return;
                    }
                }

                bitCountLow = newLow;
                if (state.n == 64) {
                    ProcessBlock();
                }
            }
        }
        private void ProcessBlock() {
            for (int t = 0; t < 16; t++) {
                // Loads 16 big-endian words. The masks keep only the shifted byte's bits, dropping
                // the sign extension an int shift by 24 gives for bytes of 0x80 or more.
                schedule[t] = (uint)((state.F[t * 4] << 24) & 4278190080L);
                schedule[t] |= (uint)((state.F[(t * 4) + 1] << 16) & 16711680L);
                schedule[t] |= (uint)((state.F[(t * 4) + 2] << 8) & 65280L);
                schedule[t] |= state.F[(t * 4) + 3] & 255U;
            }

            for (int t = 16; t < 80; t++) {
                uint mixed = schedule[t - 3] ^ schedule[t - 8] ^ schedule[t - 14] ^ schedule[t - 16];
                // Each later schedule word is the XOR of four earlier words, rotated left by 1.
                schedule[t] = (mixed << 1) | (mixed >> 31);
            }

            uint a = state.T[0], b = state.T[1], c = state.T[2], d = state.T[3],
                 e = state.T[4];
            // The four 20-step stages differ only in their mixing function (choose, parity,
            // majority, parity) and in their RoundConstants entry.
            for (int t = 0; t < 20; t++) {
                uint temp = ((a << 5) | (a >> 27)) + ((b & c) | (~b & d)) + e + schedule[t] +
                            RoundConstants[0];
                e = d;
                d = c;
                c = (b << 30) | (b >> 2);
                b = a;
                a = temp;
            }

            for (int t = 20; t < 40; t++) {
                uint temp = ((a << 5) | (a >> 27)) + (b ^ c ^ d) + e + schedule[t] + RoundConstants[1];
                e = d;
                d = c;
                c = (b << 30) | (b >> 2);
                b = a;
                a = temp;
            }

            for (int t = 40; t < 60; t++) {
                uint temp = ((a << 5) | (a >> 27)) +
                            ((b & c) | (b & d) | (c & d)) +
                            e + schedule[t] + RoundConstants[2];
                e = d;
                d = c;
                c = (b << 30) | (b >> 2);
                b = a;
                a = temp;
            }

            for (int t = 60; t < 80; t++) {
                uint temp = ((a << 5) | (a >> 27)) + (b ^ c ^ d) + e + schedule[t] + RoundConstants[3];
                e = d;
                d = c;
                c = (b << 30) | (b >> 2);
                b = a;
                a = temp;
            }

            // Adds the round results to the chaining words and empties the buffer for the next
            // block.
            state.T[0] += a;
            state.T[1] += b;
            state.T[2] += c;
            state.T[3] += d;
            state.T[4] += e;
            state.n = 0;
        }
        private void PadMessage() {
            // With 55 or fewer bytes buffered, the 0x80 marker and the 8-byte length fit in this
            // block. With n = 56, the marker block is processed and a block of zeros carries the
            // length.
            if (state.n <= 55) {
                state.F[state.n++] = 128;
                while (state.n < 56) {
                    state.F[state.n++] = 0;
                }
            } else {
                state.F[state.n++] = 128;
                while (state.n < 64) {
                    state.F[state.n++] = 0;
                }

                ProcessBlock();
                while (state.n < 56) {
                    state.F[state.n++] = 0;
                }
            }

            // The 64-bit bit count goes big-endian at bytes 56-63, high word first.
            state.F[56] = (byte)(bitCountHigh >> 24);
            state.F[57] = (byte)(bitCountHigh >> 16);
            state.F[58] = (byte)(bitCountHigh >> 8);
            state.F[59] = (byte)bitCountHigh;
            state.F[60] = (byte)(bitCountLow >> 24);
            state.F[61] = (byte)(bitCountLow >> 16);
            state.F[62] = (byte)(bitCountLow >> 8);
            state.F[63] = (byte)bitCountLow;
            ProcessBlock();
        }
        /// <summary>
        /// One constant per 20-step stage, used in order 0 to 3.
        /// </summary>
        private static uint[] RoundConstants = {
            1518500249U, 1859775393U, 2400959708U, 3395469782U
        };
    }
}
