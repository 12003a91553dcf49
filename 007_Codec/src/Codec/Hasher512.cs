/*
 * Computes a 512-bit digest by buffering input into 128-byte blocks and mixing each full block
 * into an eight-word state. HashCore copies bytes into the buffer, counts their bits, and calls
 * ProcessBlock whenever 128 bytes have gathered. HashFinal pads the partial block, appends the
 * 128-bit bit count, runs the last block(s), and reads the state out as bytes. Initialize sets the
 * starting state, and CopyTo and Clone duplicate a hash in progress so one prefix can be finished
 * more than once.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
    internal class Hasher512 : HashAlgorithm
    {
        /// <summary>
        /// One constant per round; ProcessBlock indexes it with t from 0 to 79, so it must hold
        /// exactly 80 entries.
        /// </summary>
        public static ulong[] RoundConstants = {
            4794697086780616226UL, 8158064640168781261UL, 13096744586834688815UL, 16840607885511220156UL,
            4131703408338449720UL, 6480981068601479193UL, 10538285296894168987UL, 12329834152419229976UL,
            15566598209576043074UL, 1334009975649890238UL, 2608012711638119052UL, 6128411473006802146UL,
            8268148722764581231UL, 9286055187155687089UL, 11230858885718282805UL, 13951009754708518548UL,
            16472876342353939154UL, 17275323862435702243UL, 1135362057144423861UL, 2597628984639134821UL,
            3308224258029322869UL, 5365058923640841347UL, 6679025012923562964UL, 8573033837759648693UL,
            10970295158949994411UL, 12119686244451234320UL, 12683024718118986047UL, 13788192230050041572UL,
            14330467153632333762UL, 15395433587784984357UL, 489312712824947311UL, 1452737877330783856UL,
            2861767655752347644UL, 3322285676063803686UL, 5560940570517711597UL, 5996557281743188959UL,
            7280758554555802590UL, 8532644243296465576UL, 9350256976987008742UL, 10552545826968843579UL,
            11727347734174303076UL, 12113106623233404929UL, 14000437183269869457UL, 14369950271660146224UL,
            15101387698204529176UL, 15463397548674623760UL, 17586052441742319658UL, 1182934255886127544UL,
            1847814050463011016UL, 2177327727835720531UL, 2830643537854262169UL, 3796741975233480872UL,
            4115178125766777443UL, 5681478168544905931UL, 6601373596472566643UL, 7507060721942968483UL,
            8399075790359081724UL, 8693463985226723168UL, 9568029438360202098UL, 10144078919501101548UL,
            10430055236837252648UL, 11840083180663258601UL, 13761210420658862357UL, 14299343276471374635UL,
            14566680578165727644UL, 15097957966210449927UL, 16922976911328602910UL, 17689382322260857208UL,
            500013540394364858UL, 748580250866718886UL, 1242879168328830382UL, 1977374033974150939UL,
            2944078676154940804UL, 3659926193048069267UL, 4368137639120453308UL, 4836135668995329356UL,
            5532061633213252278UL, 6448918945643986474UL, 6902733635092675308UL, 7801388544844847127UL
        };
        /// <summary>
        /// The running chaining value, eight words, read out big-endian as the 64-byte digest.
        /// </summary>
        protected ulong[] state;
        /// <summary>
        /// Next free index in buffer.Data, from 0 to 128; ProcessBlock resets it to 0.
        /// </summary>
        private int bufferOffset;
        /// <summary>
        /// Together with bitCountLow this is a 128-bit count of message bits; HashCore carries into
        /// it when the low word wraps.
        /// </summary>
        private ulong bitCountHigh;
        private ulong bitCountLow;
        private bool finalized;
        /// <summary>
        /// Holds the pending block; its IsValid flag is set only when the bit count overflows,
        /// after which HashCore ignores further input.
        /// </summary>
        private RsaKeyEncoder.ByteBuffer buffer;
        public Hasher512() : base()
        {
            buffer = new RsaKeyEncoder.ByteBuffer();
            state = new ulong[8];
            bufferOffset = 0;
            buffer.Data = new byte[128];
            bitCountHigh = 0;
            bitCountLow = 0;
            finalized = false;
            buffer.IsValid = false;
            HashSizeValue = 512;
            Initialize();
        }
        /// <summary>
        /// Writes into the target's existing arrays, so the target must already have an 8-word
        /// state and a 128-byte buffer, as the constructor makes.
        /// </summary>
        protected void CopyTo(Hasher512 target)
        {
            int i;
            for (i = 0; i < state.Length; i++)
                target.state[i] = state[i];
            target.bufferOffset = bufferOffset;
            for (i = 0; i < buffer.Data.Length; i++)
                target.buffer.Data[i] = buffer.Data[i];
            target.bitCountHigh = bitCountHigh;
            target.bitCountLow = bitCountLow;
            target.finalized = finalized;
            target.buffer.IsValid = buffer.IsValid;
        }
        /// <summary>
        /// Builds a fresh instance, whose constructor runs Initialize, and then overwrites all of
        /// its state with this one's.
        /// </summary>
        public virtual object Clone()
        {
            Hasher512 copy = new Hasher512();
            CopyTo(copy);
            return copy;
        }
        public override void Initialize()
        {
            bitCountLow = bitCountHigh = 0;
            bufferOffset = 0;
            state[0] = 7640891576956012808UL; state[1] = 13503953896175478587UL; state[2] = 4354685564936845355UL;
            state[3] = 11912009170470909681UL; state[4] = 5840696475078001361UL; state[5] = 11170449401992604703UL;
            state[6] = 2270897969802886507UL; state[7] = 6620516959819538809UL;
            finalized = false;
            buffer.IsValid = false;
        }
        /// <summary>
        /// Callers pass counts of 1 to 61, so neither shift reaches 64.
        /// </summary>
        private ulong RotateRight(ulong value, int bits)
        {
            return value >> bits | value << (64 - bits);
        }
        /// <summary>
        /// Once finalized, a later call skips padding and just reads the digest out of the stored
        /// state again.
        /// </summary>
        protected override byte[] HashFinal()
        {
            int i;
            if (finalized == false)
            {
                // A single 0x80 byte marks the end of the message, which is why at least one byte
                // is always added before the length.
                buffer.Data[bufferOffset++] = 128;
                // The length needs bytes 112 to 127, so when the marker leaves the offset past 112
                // an extra block is needed: with 120 bytes buffered the marker lands at 120, the
                // offset becomes 121, bytes up to 127 are zeroed and processed, and a second block
                // of 112 zeros plus the length follows.
                if (bufferOffset > 112)
                {
                    while (bufferOffset < 128) { buffer.Data[bufferOffset++] = 0; }
                    this.ProcessBlock();
                    while (bufferOffset < 112) { buffer.Data[bufferOffset++] = 0; }
                }
                else
                {
                    while (bufferOffset < 112) { buffer.Data[bufferOffset++] = 0; }
                }
                // Bytes 112 to 127 take the 128-bit bit count, most significant byte first.
                buffer.Data[112] = (byte)(bitCountHigh >> 56);
                buffer.Data[113] = (byte)(bitCountHigh >> 48);
                buffer.Data[114] = (byte)(bitCountHigh >> 40);
                buffer.Data[115] = (byte)(bitCountHigh >> 32);
                buffer.Data[116] = (byte)(bitCountHigh >> 24);
                buffer.Data[117] = (byte)(bitCountHigh >> 16);
                buffer.Data[118] = (byte)(bitCountHigh >> 8);
                buffer.Data[119] = (byte)bitCountHigh;
                buffer.Data[120] = (byte)(bitCountLow >> 56);
                buffer.Data[121] = (byte)(bitCountLow >> 48);
                buffer.Data[122] = (byte)(bitCountLow >> 40);
                buffer.Data[123] = (byte)(bitCountLow >> 32);
                buffer.Data[124] = (byte)(bitCountLow >> 24);
                buffer.Data[125] = (byte)(bitCountLow >> 16);
                buffer.Data[126] = (byte)(bitCountLow >> 8);
                buffer.Data[127] = (byte)bitCountLow;
                this.ProcessBlock();
                // Wiping the buffer and counters leaves only the state, which the readout below
                // needs.
                for (i = 0; i < buffer.Data.Length; i++)
                    buffer.Data[i] = 0;
                bitCountLow = bitCountHigh = 0;
                finalized = true;
            }
            HashValue = new byte[HashSizeValue / 8];
            for (i = 0; i < HashValue.Length; i++)
                HashValue[i] = (byte)(state[i >> 3] >> ((7 - (i & 7)) << 3));
            return HashValue;
        }
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            if (array == null) throw new ArgumentNullException();
            // Each byte adds 8 to the low count; on wrap to 0 the high word is bumped, and if that
            // wraps too IsValid stops the loop for good.
            while (cbSize > 0 && !buffer.IsValid)
            {
                cbSize--;
                buffer.Data[bufferOffset++] = array[ibStart++];
                bitCountLow += 8;
                if (bitCountLow == 0)
                {
                    bitCountHigh++;
                    if (bitCountHigh == 0)
                        buffer.IsValid = true;
                }
                // The block is processed as soon as it fills, so the buffer never holds a full 128
                // bytes between calls.
                if (bufferOffset == 128)
                    this.ProcessBlock();
            }
        }
        private void ProcessBlock()
        {
            ulong[] w;
            ulong a, b, c, d, e, f, g, h;
            ulong sigma0, sigma1, temp1, temp2, choose, majority;
            int t;
            w = new ulong[80];
            // Each of the first 16 words is built big-endian from eight consecutive buffer bytes.
            for (t = 0; t < 16; t++)
            {
                w[t] = (ulong)buffer.Data[t * 8] << 56 & 18374686479671623680UL;
                w[t] |= (ulong)buffer.Data[t * 8 + 1] << 48 & 71776119061217280UL;
                w[t] |= (ulong)buffer.Data[t * 8 + 2] << 40 & 280375465082880UL;
                w[t] |= (ulong)buffer.Data[t * 8 + 3] << 32 & 1095216660480UL;
                w[t] |= (ulong)buffer.Data[t * 8 + 4] << 24 & 4278190080UL;
                w[t] |= (ulong)buffer.Data[t * 8 + 5] << 16 & 16711680UL;
                w[t] |= (ulong)buffer.Data[t * 8 + 6] << 8 & 65280UL;
                w[t] |= (ulong)buffer.Data[t * 8 + 7] & 255UL;
            }
            // Expands to 80 words; each new word mixes the words 2, 7, 15 and 16 places back, with
            // all sums wrapping modulo 2^64.
            for (; t < 80; t++)
            {
                sigma0 = this.RotateRight(w[t - 15], 1)
                    ^ this.RotateRight(w[t - 15], 8)
                        ^ w[t - 15] >> 7;
                sigma1 = this.RotateRight(w[t - 2], 19)
                    ^ this.RotateRight(w[t - 2], 61)
                        ^ w[t - 2] >> 6;
                w[t] = w[t - 16] + sigma0 + w[t - 7] + sigma1;
            }
            a = state[0];
            b = state[1];
            c = state[2];
            d = state[3];
            e = state[4];
            f = state[5];
            g = state[6];
            h = state[7];
            // Eighty rounds; each computes two temporaries from the working variables, shifts the
            // eight variables down by one, and injects temp1 at e and temp1 + temp2 at a.
            for (t = 0; t < 80; t++)
            {
                sigma0 = this.RotateRight(a, 28) ^ this.RotateRight(a, 34) ^ this.RotateRight(a, 39);
                majority = a & b ^ a & c ^ b & c;
                temp2 = sigma0 + majority;
                sigma1 = this.RotateRight(e, 14) ^ this.RotateRight(e, 18) ^ this.RotateRight(e, 41);
                choose = e & f ^ ~e & g;
                temp1 = h + sigma1 + choose + RoundConstants[t] + w[t];
                h = g;
                g = f;
                f = e;
                e = d + temp1;
                d = c;
                c = b;
                b = a;
                a = temp1 + temp2;
            }
            // Adding the round output back into the prior state chains each block onto all earlier
            // ones.
            state[0] += a;
            state[1] += b;
            state[2] += c;
            state[3] += d;
            state[4] += e;
            state[5] += f;
            state[6] += g;
            state[7] += h;
            // Resetting the offset here is what lets both HashCore and HashFinal refill from the
            // start after each block.
            bufferOffset = 0;
        }
    }
}
