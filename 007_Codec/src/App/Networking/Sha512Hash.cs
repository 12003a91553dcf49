/*
 * Computes a 512-bit SHA-512 digest and is the base that Sha384Hash extends. HashCore feeds bytes
 * one at a time into a 128-byte buffer while counting message bits across two 64-bit values.
 * ProcessBlock compresses each full buffer into the eight 64-bit hashState words, and HashFinal
 * pads with a 128-bit length and writes HashSizeValue / 8 bytes. Subclasses change only the
 * starting words in Initialize and HashSizeValue, and they reuse CopyTo for Clone.
 */
using System;
using System.Security.Cryptography;

namespace App.Networking {
    internal class Sha512Hash : HashAlgorithm {
        /// <summary>
        /// The eight 64-bit chaining words. They are protected so that Sha384Hash can set its own
        /// starting values.
        /// </summary>
        protected ulong[] hashState;
        private byte[] buffer;
        /// <summary>
        /// The low 64 bits of the message length in bits. counters.TotalBytes takes each carry and
        /// serves as the high 64 bits.
        /// </summary>
        private ulong bitCountLow;
        /// <summary>
        /// Set when the 128-bit count wraps. HashCore then accepts no more input until Initialize
        /// runs.
        /// </summary>
        private bool overflow;
        /// <summary>
        /// counters.Index counts the filled buffer bytes, and counters.IsComplete marks that
        /// HashFinal has padded.
        /// </summary>
        private CipherTransformBase.ChunkInfo counters;
        public Sha512Hash() {
            hashState = new ulong[8];
            counters.Index = 0;
            buffer = new byte[128];
            counters.TotalBytes = 0UL;
            bitCountLow = 0UL;
            counters.IsComplete = false;
            overflow = false;
            HashSizeValue = 512;
            // This is a virtual call, so in Sha384Hash it runs the subclass Initialize before the
            // subclass constructor body.
            try { Initialize(); } catch (Exception) { }
        }
        /// <summary>
        /// Copies hashState, the buffer, both count halves and both flags into a constructed
        /// target, giving Clone an independent mid-stream copy.
        /// </summary>
        protected void CopyTo(Sha512Hash target) {
            for (int i = 0; i < hashState.Length; i++) {
                target.hashState[i] = hashState[i];
            }

            target.counters.Index = counters.Index;
            for (int i = 0; i < buffer.Length; i++) {
                target.buffer[i] = buffer[i];
            }

            target.counters.TotalBytes = counters.TotalBytes;
            target.bitCountLow = bitCountLow;
            target.counters.IsComplete = counters.IsComplete;
            target.overflow = overflow;
        }
        public virtual object Clone() {
            Sha512Hash copy = new Sha512Hash();
            CopyTo(copy);
            return copy;
        }
        public override void Initialize() {
            bitCountLow = 0UL;
            counters.TotalBytes = 0UL;
            counters.Index = 0;
            hashState[0] = 7640891576956012808UL;
            hashState[1] = 13503953896175478587UL;
            hashState[2] = 4354685564936845355UL;
            hashState[3] = 11912009170470909681UL;
            hashState[4] = 5840696475078001361UL;
            hashState[5] = 11170449401992604703UL;
            hashState[6] = 2270897969802886507UL;
            hashState[7] = 6620516959819538809UL;
            counters.IsComplete = false;
            overflow = false;
        }
        private ulong RotateRight(ulong value, int count) { return (value >> count) | (value << (64 - count)); }
        /// <summary>
        /// Pads only once. Later calls rebuild the same digest from hashState, with a length set by
        /// HashSizeValue: 64 bytes, or 48 in Sha384Hash.
        /// </summary>
        protected override byte[] HashFinal() {
            if (!counters.IsComplete) {
                PadMessage();
                for (int i = 0; i < buffer.Length; i++) {
                    buffer[i] = 0;
                }

                bitCountLow = 0UL;
                counters.TotalBytes = 0UL;
                counters.IsComplete = true;
            }

            HashValue = new byte[HashSizeValue / 8];
            for (int i = 0; i < HashValue.Length; i++) {
                // Byte i is word i >> 3 shifted right by (7 - (i & 7)) * 8. For example, i = 9
                // gives bits 48-55 of word 1, so each word is written big-endian.
                HashValue[i] = (byte)(hashState[i >> 3] >> ((7 - (i & 7)) << 3));
            }

            return HashValue;
        }
        protected override void HashCore(byte[] data, int offset, int count) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            // Once overflow is set, the loop stops copying and the remaining bytes are not hashed.
            while ((count > 0) && !overflow) {
                count--;
                buffer[counters.Index++] = data[offset++];
                bitCountLow += 8UL;
                // If adding 8 wraps the low count to 0, a carry of 1 goes into TotalBytes.
                if (bitCountLow == 0UL) {
                    counters.TotalBytes = counters.TotalBytes + 1UL;
                    if (counters.TotalBytes == 0UL) { overflow = true; }
                }

                // A full 128-byte buffer is compressed at once, and ProcessBlock resets
                // counters.Index to 0.
                if (counters.Index == 128) {
                    ProcessBlock();
                }
            }
        }
        private void ProcessBlock() {
            ulong[] w = new ulong[80];
            for (int t = 0; t < 16; t++) {
                // The first four bytes are cast to ulong before shifting, so shifts of 32 to 56
                // keep every bit.
                w[t] = ((ulong)buffer[t * 8] << 56) & 18374686479671623680UL;
                w[t] |= ((ulong)buffer[(t * 8) + 1] << 48) & 71776119061217280UL;
                w[t] |= ((ulong)buffer[(t * 8) + 2] << 40) & 280375465082880UL;
                w[t] |= ((ulong)buffer[(t * 8) + 3] << 32) & 1095216660480UL;
                // From here the bytes are shifted as int and then cast. At shift 24 a byte of 0x80
                // or more sign-extends, and the mask keeps only bits 24-31.
                w[t] |= (ulong)(buffer[(t * 8) + 4] << 24) & 4278190080UL;
                w[t] |= (ulong)(buffer[(t * 8) + 5] << 16) & 16711680UL;
                w[t] |= (ulong)(buffer[(t * 8) + 6] << 8) & 65280UL;
                w[t] |= buffer[(t * 8) + 7] & 255UL;
            }

            // Expands the schedule to 80 words. Each new word is built from words t-16, t-15, t-7
            // and t-2 through two rotate-and-shift mixes.
            for (int t = 16; t < 80; t++) {
                ulong sigma0 = RotateRight(w[t - 15], 1) ^
                               RotateRight(w[t - 15], 8) ^
                               (w[t - 15] >> 7);
                ulong sigma1 = RotateRight(w[t - 2], 19) ^ RotateRight(w[t - 2], 61) ^
                               (w[t - 2] >> 6);
                w[t] = w[t - 16] + sigma0 + w[t - 7] + sigma1;
            }

            ulong a = hashState[0], b = hashState[1], c = hashState[2], d = hashState[3],
                  e = hashState[4], f = hashState[5], g = hashState[6], h = hashState[7];
            // Each of the 80 steps mixes in one schedule word and RoundConstants[t], then moves
            // the eight working values down one place.
            for (int t = 0; t < 80; t++) {
                ulong bigSigma0 = RotateRight(a, 28) ^ RotateRight(a, 34) ^ RotateRight(a, 39);
                ulong majority = (a & b) ^ (a & c) ^ (b & c);
                ulong temp2 = bigSigma0 + majority;
                ulong bigSigma1 = RotateRight(e, 14) ^ RotateRight(e, 18) ^ RotateRight(e, 41);
                ulong choice = (e & f) ^ (~e & g);
                ulong temp1 = h + bigSigma1 + choice + RoundConstants[t] + w[t];
                h = g;
                g = f;
                f = e;
                e = d + temp1;
                d = c;
                c = b;
                b = a;
                a = temp1 + temp2;
            }

            // Adding the working values chains this block into hashState, and resetting Index
            // empties the buffer.
            hashState[0] += a;
            hashState[1] += b;
            hashState[2] += c;
            hashState[3] += d;
            hashState[4] += e;
            hashState[5] += f;
            hashState[6] += g;
            hashState[7] += h;
            counters.Index = 0;
        }
        private void PadMessage() {
            // The 16-byte length field needs bytes 112-127. With 111 or fewer bytes buffered, the
            // 0x80 marker and the length fit. With more (for example 120), the marker block is
            // compressed and a block of zeros takes the length.
            if (counters.Index <= 111) {
                buffer[counters.Index++] = 128;
                while (counters.Index < 112) {
                    buffer[counters.Index++] = 0;
                }
            } else {
                buffer[counters.Index++] = 128;
                while (counters.Index < 128) {
                    buffer[counters.Index++] = 0;
                }

                ProcessBlock();
                while (counters.Index < 112) {
                    buffer[counters.Index++] = 0;
                }
            }

            // Writes the 128-bit bit count big-endian, with TotalBytes as the high half at 112-119
            // and bitCountLow at 120-127, then compresses the last block.
            buffer[112] = (byte)(counters.TotalBytes >> 56);
            buffer[113] = (byte)(counters.TotalBytes >> 48);
            buffer[114] = (byte)(counters.TotalBytes >> 40);
            buffer[115] = (byte)(counters.TotalBytes >> 32);
            buffer[116] = (byte)(counters.TotalBytes >> 24);
            buffer[117] = (byte)(counters.TotalBytes >> 16);
            buffer[118] = (byte)(counters.TotalBytes >> 8);
            buffer[119] = (byte)counters.TotalBytes;
            buffer[120] = (byte)(bitCountLow >> 56);
            buffer[121] = (byte)(bitCountLow >> 48);
            buffer[122] = (byte)(bitCountLow >> 40);
            buffer[123] = (byte)(bitCountLow >> 32);
            buffer[124] = (byte)(bitCountLow >> 24);
            buffer[125] = (byte)(bitCountLow >> 16);
            buffer[126] = (byte)(bitCountLow >> 8);
            buffer[127] = (byte)bitCountLow;
            ProcessBlock();
        }
        /// <summary>
        /// ProcessBlock reads entry t at step t, for all 80 steps.
        /// </summary>
        public static ulong[] RoundConstants = {
            4794697086780616226UL, 8158064640168781261UL, 13096744586834688815UL,
            16840607885511220156UL, 4131703408338449720UL, 6480981068601479193UL,
            10538285296894168987UL, 12329834152419229976UL, 15566598209576043074UL,
            1334009975649890238UL, 2608012711638119052UL, 6128411473006802146UL,
            8268148722764581231UL, 9286055187155687089UL, 11230858885718282805UL,
            13951009754708518548UL, 16472876342353939154UL, 17275323862435702243UL,
            1135362057144423861UL, 2597628984639134821UL, 3308224258029322869UL,
            5365058923640841347UL, 6679025012923562964UL, 8573033837759648693UL,
            10970295158949994411UL, 12119686244451234320UL, 12683024718118986047UL,
            13788192230050041572UL, 14330467153632333762UL, 15395433587784984357UL,
            489312712824947311UL, 1452737877330783856UL, 2861767655752347644UL,
            3322285676063803686UL, 5560940570517711597UL, 5996557281743188959UL,
            7280758554555802590UL, 8532644243296465576UL, 9350256976987008742UL,
            10552545826968843579UL, 11727347734174303076UL, 12113106623233404929UL,
            14000437183269869457UL, 14369950271660146224UL, 15101387698204529176UL,
            15463397548674623760UL, 17586052441742319658UL, 1182934255886127544UL,
            1847814050463011016UL, 2177327727835720531UL, 2830643537854262169UL,
            3796741975233480872UL, 4115178125766777443UL, 5681478168544905931UL,
            6601373596472566643UL, 7507060721942968483UL, 8399075790359081724UL,
            8693463985226723168UL, 9568029438360202098UL, 10144078919501101548UL,
            10430055236837252648UL, 11840083180663258601UL, 13761210420658862357UL,
            14299343276471374635UL, 14566680578165727644UL, 15097957966210449927UL,
            16922976911328602910UL, 17689382322260857208UL, 500013540394364858UL,
            748580250866718886UL, 1242879168328830382UL, 1977374033974150939UL,
            2944078676154940804UL, 3659926193048069267UL, 4368137639120453308UL,
            4836135668995329356UL, 5532061633213252278UL, 6448918945643986474UL,
            6902733635092675308UL, 7801388544844847127UL
        };
    }
}
