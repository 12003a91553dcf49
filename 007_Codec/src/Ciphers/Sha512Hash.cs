/*
 * Computes a 512-bit digest following the SHA-512 compression structure, by cutting input into
 * 128-byte blocks and folding each block into eight 64-bit chaining words. HashCore copies bytes
 * into the buffer and keeps a 128-bit bit count split across two fields, calling ProcessBlock
 * whenever the buffer fills. ProcessBlock mixes the block into the chaining words and sets the
 * buffer index back to zero. HashFinal runs Pad once, which appends the end marker and the
 * big-endian length and processes the last one or two blocks. It then writes the chaining words
 * out big-endian as 64 bytes.
 */
using System;
using System.Security.Cryptography;

namespace Ciphers
{
    internal class Sha512Hash : HashAlgorithm
    {
        /// <summary>
        /// One constant per round, read by index 0 to 79 in ProcessBlock, so the table must hold
        /// exactly 80 entries; it is shared by all instances and filled once by the static
        /// constructor.
        /// </summary>
        public static ulong[] RoundConstants;

        /// <summary>
        /// The eight chaining words: ProcessBlock adds each block's result into them, Initialize
        /// loads their starting values, and HashFinal reads them out as the digest.
        /// </summary>
        protected ulong[] HashWords;

        /// <summary>
        /// Holds the current partial block; state.bufferIndex is the next free slot and reaches 128
        /// only until ProcessBlock resets it.
        /// </summary>
        private byte[] buffer;

        /// <summary>
        /// Upper 64 bits of the message length in bits; state.bitCountLow holds the lower 64 and
        /// carries into this one when it wraps.
        /// </summary>
        private ulong bitCountHigh;

        /// <summary>
        /// Set when the whole 128-bit count wraps; HashCore then consumes no further input.
        /// </summary>
        private bool lengthOverflow;

        private Hash256.HashState state;

        static Sha512Hash()
        {
            Session.RegisterResourceResolver();
            RoundConstants = new ulong[]
            {
                4794697086780616226uL, 8158064640168781261uL, 13096744586834688815uL, 16840607885511220156uL,
                4131703408338449720uL, 6480981068601479193uL, 10538285296894168987uL, 12329834152419229976uL,
                15566598209576043074uL, 1334009975649890238uL, 2608012711638119052uL, 6128411473006802146uL,
                8268148722764581231uL, 9286055187155687089uL, 11230858885718282805uL, 13951009754708518548uL,
                16472876342353939154uL, 17275323862435702243uL, 1135362057144423861uL, 2597628984639134821uL,
                3308224258029322869uL, 5365058923640841347uL, 6679025012923562964uL, 8573033837759648693uL,
                10970295158949994411uL, 12119686244451234320uL, 12683024718118986047uL, 13788192230050041572uL,
                14330467153632333762uL, 15395433587784984357uL, 489312712824947311uL, 1452737877330783856uL,
                2861767655752347644uL, 3322285676063803686uL, 5560940570517711597uL, 5996557281743188959uL,
                7280758554555802590uL, 8532644243296465576uL, 9350256976987008742uL, 10552545826968843579uL,
                11727347734174303076uL, 12113106623233404929uL, 14000437183269869457uL, 14369950271660146224uL,
                15101387698204529176uL, 15463397548674623760uL, 17586052441742319658uL, 1182934255886127544uL,
                1847814050463011016uL, 2177327727835720531uL, 2830643537854262169uL, 3796741975233480872uL,
                4115178125766777443uL, 5681478168544905931uL, 6601373596472566643uL, 7507060721942968483uL,
                8399075790359081724uL, 8693463985226723168uL, 9568029438360202098uL, 10144078919501101548uL,
                10430055236837252648uL, 11840083180663258601uL, 13761210420658862357uL, 14299343276471374635uL,
                14566680578165727644uL, 15097957966210449927uL, 16922976911328602910uL, 17689382322260857208uL,
                500013540394364858uL, 748580250866718886uL, 1242879168328830382uL, 1977374033974150939uL,
                2944078676154940804uL, 3659926193048069267uL, 4368137639120453308uL, 4836135668995329356uL,
                5532061633213252278uL, 6448918945643986474uL, 6902733635092675308uL, 7801388544844847127uL
            };
        }

        /// <summary>
        /// Sets the digest size to 512 bits, which HashFinal divides by 8 to get 64 output bytes;
        /// any exception from the helper call is swallowed, so construction always completes.
        /// </summary>
        public Sha512Hash()
        {
            this.HashWords = new ulong[8];
            this.state.bufferIndex = 0;
            this.buffer = new byte[128];
            this.bitCountHigh = 0uL;
            this.state.bitCountLow = 0uL;
            this.state.extraBlock = false;
            this.lengthOverflow = false;
            base.HashSizeValue = 512;
            try
            {
                GeneralHelpers.InitializeHash<HashAlgorithm>(this, '½', 208);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies element by element into the target's own arrays, so the target needs the 8-word
        /// and 128-byte arrays the constructor allocates; afterwards the two objects share no array
        /// and hash independently.
        /// </summary>
        protected void CopyStateTo(Sha512Hash target)
        {
            for (int i = 0; i < this.HashWords.Length; i++)
            {
                target.HashWords[i] = this.HashWords[i];
            }

            target.state.bufferIndex = this.state.bufferIndex;
            for (int i = 0; i < this.buffer.Length; i++)
            {
                target.buffer[i] = this.buffer[i];
            }

            target.bitCountHigh = this.bitCountHigh;
            target.state.bitCountLow = this.state.bitCountLow;
            target.state.extraBlock = this.state.extraBlock;
            target.lengthOverflow = this.lengthOverflow;
        }

        /// <summary>
        /// Buffered partial input and counts carry over, so the copy can finish the same message
        /// separately.
        /// </summary>
        public virtual object Clone()
        {
            Sha512Hash copy = new Sha512Hash();
            this.CopyStateTo(copy);
            return copy;
        }

        /// <summary>
        /// Clearing extraBlock lets the next HashFinal pad again; the buffer itself is left as is
        /// because a bufferIndex of 0 already marks it empty.
        /// </summary>
        public override void Initialize()
        {
            this.state.bitCountLow = 0uL;
            this.bitCountHigh = 0uL;
            this.state.bufferIndex = 0;
            this.HashWords[0] = 7640891576956012808uL;
            this.HashWords[1] = 13503953896175478587uL;
            this.HashWords[2] = 4354685564936845355uL;
            this.HashWords[3] = 11912009170470909681uL;
            this.HashWords[4] = 5840696475078001361uL;
            this.HashWords[5] = 11170449401992604703uL;
            this.HashWords[6] = 2270897969802886507uL;
            this.HashWords[7] = 6620516959819538809uL;
            this.state.extraBlock = false;
            this.lengthOverflow = false;
        }

        /// <summary>
        /// Every caller passes a count from 1 to 61; with 8, the lowest byte of value becomes the
        /// highest.
        /// </summary>
        private ulong RotateRight(ulong value, int count)
        {
            return value >> count | value << 64 - count;
        }

        protected override byte[] HashFinal()
        {
            // Padding runs only once; a repeated call without Initialize skips it and returns the
            // same words, since buffer and counts were zeroed.
            if (!this.state.extraBlock)
            {
                this.Pad();
                for (int i = 0; i < this.buffer.Length; i++)
                {
                    this.buffer[i] = 0;
                }

                this.state.bitCountLow = 0uL;
                this.bitCountHigh = 0uL;
                this.state.extraBlock = true;
            }

            base.HashValue = new byte[base.HashSizeValue / 8];
            for (int i = 0; i < base.HashValue.Length; i++)
            {
                // i >> 3 picks the word and (7 - i) & 7 counts bytes from its top, so output is
                // big-endian: i = 0 shifts by 56, and i = 9 gives (-2) & 7 = 6, a shift of 48 in
                // word 1.
                base.HashValue[i] = (byte)(this.HashWords[i >> 3] >> ((7 - i & 7) << 3));
            }

            return base.HashValue;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            // A null array throws before any state changes.
            if (array == null)
            {
                throw new ArgumentNullException(GenericWriter.DecodeString('\u009B', 1302888358, 3));
            }

            while (cbSize > 0 && !this.lengthOverflow)
            {
                cbSize--;
                this.buffer[this.state.bufferIndex++] = array[ibStart++];
                // Each byte adds 8 bits; when the low count wraps to zero, the carry goes into the
                // high count.
                this.state.bitCountLow += 8uL;
                if (this.state.bitCountLow == 0uL)
                {
                    this.bitCountHigh++;
                    if (this.bitCountHigh == 0uL)
                    {
                        this.lengthOverflow = true;
                    }
                }

                // A full block is processed at once, which resets bufferIndex, so the next byte
                // lands in slot 0.
                if (this.state.bufferIndex == 128)
                {
                    this.ProcessBlock();
                }
            }
        }

        private void ProcessBlock()
        {
            ulong[] w = new ulong[80];
            for (int i = 0; i < 16; i++)
            {
                // Bytes 0 to 3 are shifted as ulong, but bytes 4 to 6 are shifted as int. A byte
                // of 128 or more shifted by 24 turns negative and sign-extends when cast, and the
                // mask removes those upper bits.
                w[i] = (ulong)this.buffer[i * 8] << 56 & 18374686479671623680uL;
                w[i] |= (ulong)this.buffer[i * 8 + 1] << 48 & 71776119061217280uL;
                w[i] |= (ulong)this.buffer[i * 8 + 2] << 40 & 280375465082880uL;
                w[i] |= (ulong)this.buffer[i * 8 + 3] << 32 & 1095216660480uL;
                w[i] |= (ulong)(this.buffer[i * 8 + 4] << 24) & 4278190080uL;
                w[i] |= (ulong)(this.buffer[i * 8 + 5] << 16) & 16711680uL;
                w[i] |= (ulong)(this.buffer[i * 8 + 6] << 8) & 65280uL;
                w[i] |= this.buffer[i * 8 + 7] & 255uL;
            }

            // Each new word uses words 2, 7, 15 and 16 places back, so the 16 loaded words must be
            // in place and the loop must run in ascending order.
            for (int i = 16; i < 80; i++)
            {
                ulong s0 = this.RotateRight(w[i - 15], 1) ^ this.RotateRight(w[i - 15], 8) ^ w[i - 15] >> 7;
                ulong s1 = this.RotateRight(w[i - 2], 19) ^ this.RotateRight(w[i - 2], 61) ^ w[i - 2] >> 6;
                w[i] = w[i - 16] + s0 + w[i - 7] + s1;
            }

            ulong a = this.HashWords[0];
            ulong b = this.HashWords[1];
            ulong c = this.HashWords[2];
            ulong d = this.HashWords[3];
            ulong e = this.HashWords[4];
            ulong f = this.HashWords[5];
            ulong g = this.HashWords[6];
            ulong h = this.HashWords[7];
            // Each round moves the working values down one place; only a and e get new values,
            // both built from temp1.
            for (int i = 0; i < 80; i++)
            {
                ulong sigma0 = this.RotateRight(a, 28) ^ this.RotateRight(a, 34) ^ this.RotateRight(a, 39);
                ulong majority = a & b ^ a & c ^ b & c;
                ulong temp2 = sigma0 + majority;
                ulong sigma1 = this.RotateRight(e, 14) ^ this.RotateRight(e, 18) ^ this.RotateRight(e, 41);
                ulong choice = e & f ^ ~e & g;
                ulong temp1 = h + sigma1 + choice + RoundConstants[i] + w[i];
                h = g;
                g = f;
                f = e;
                e = d + temp1;
                d = c;
                c = b;
                b = a;
                a = temp1 + temp2;
            }

            // Sums wrap modulo 2^64 through ulong overflow.
            this.HashWords[0] += a;
            this.HashWords[1] += b;
            this.HashWords[2] += c;
            this.HashWords[3] += d;
            this.HashWords[4] += e;
            this.HashWords[5] += f;
            this.HashWords[6] += g;
            this.HashWords[7] += h;
            this.state.bufferIndex = 0;
        }

        /// <summary>
        /// The block ends with an 0x80 marker, zero fill up to offset 112, and the 128-bit bit
        /// length at offsets 112 to 127.
        /// </summary>
        private void Pad()
        {
            // At index 111 or less there is room for the marker and the 16 length bytes: at 111
            // the marker takes slot 111 and the zero loop runs no times.
            if (this.state.bufferIndex <= 111)
            {
                this.buffer[this.state.bufferIndex++] = 128;
                while (this.state.bufferIndex < 112)
                {
                    this.buffer[this.state.bufferIndex++] = 0;
                }
            }
            else
            {
                // At index 112 to 127 the length cannot fit, so the marker block is processed.
                // That resets the index to 0, and a fresh block is zeroed up to 112.
                this.buffer[this.state.bufferIndex++] = 128;
                while (this.state.bufferIndex < 128)
                {
                    this.buffer[this.state.bufferIndex++] = 0;
                }

                this.ProcessBlock();
                while (this.state.bufferIndex < 112)
                {
                    this.buffer[this.state.bufferIndex++] = 0;
                }
            }

            // The high count goes first, each word most significant byte first, so the 128-bit
            // length reads big-endian.
            this.buffer[112] = (byte)(this.bitCountHigh >> 56);
            this.buffer[113] = (byte)(this.bitCountHigh >> 48);
            this.buffer[114] = (byte)(this.bitCountHigh >> 40);
            this.buffer[115] = (byte)(this.bitCountHigh >> 32);
            this.buffer[116] = (byte)(this.bitCountHigh >> 24);
            this.buffer[117] = (byte)(this.bitCountHigh >> 16);
            this.buffer[118] = (byte)(this.bitCountHigh >> 8);
            this.buffer[119] = (byte)this.bitCountHigh;
            this.buffer[120] = (byte)(this.state.bitCountLow >> 56);
            this.buffer[121] = (byte)(this.state.bitCountLow >> 48);
            this.buffer[122] = (byte)(this.state.bitCountLow >> 40);
            this.buffer[123] = (byte)(this.state.bitCountLow >> 32);
            this.buffer[124] = (byte)(this.state.bitCountLow >> 24);
            this.buffer[125] = (byte)(this.state.bitCountLow >> 16);
            this.buffer[126] = (byte)(this.state.bitCountLow >> 8);
            this.buffer[127] = (byte)this.state.bitCountLow;
            this.ProcessBlock();
        }
    }
}
