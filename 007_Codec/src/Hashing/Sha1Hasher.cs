/*
 * Computes the RIPEMD-160 digest as a .NET HashAlgorithm. HashCore streams input through a 64-byte
 * buffer and hands each full block to TransformBuffer, which reads sixteen little-endian words and
 * runs Compress. HashFinal pads the tail with a 0x80 byte and the 64-bit bit length, compresses
 * the last one or two blocks, and writes the five chaining words out little-endian as 20 bytes.
 * Compress runs two parallel lines of eighty steps over the same block and folds both into the
 * chaining words kept in state.Values. The byte count is split into a low 32-bit part in count and
 * a high part in state.Index, and Initialize must load the starting words before any data is
 * hashed.
 */
using System;

namespace Hashing {
    /// <summary>
    /// Computes the 160-bit RIPEMD-160 hash of the input.
    /// </summary>
    internal sealed class Sha1Hasher : System.Security.Cryptography.HashAlgorithm {
        /// <summary>
        /// Low 32 bits of the total input byte count. HashCore wraps it below 2^32 and carries into
        /// state.Index. Because 2^32 is a multiple of 64, count mod 64 always equals bufferLength,
        /// and HashFinal relies on that.
        /// </summary>
        private long count;
        /// <summary>
        /// Number of bytes waiting in buffer, from 0 to 63 between calls; a buffer that fills
        /// completely is compressed at once.
        /// </summary>
        private int bufferLength;
        /// <summary>
        /// Holds the bytes of an unfinished 64-byte block between HashCore calls.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Running state: Values holds the five 32-bit chaining words, and Index holds the high
        /// part of the byte count, raised once per 2^32 bytes.
        /// </summary>
        private HandleInterop.WorkState state;

        /// <summary>
        /// Initializes a new instance of the hasher.
        /// </summary>
        public Sha1Hasher() {
            state = new HandleInterop.WorkState();
            state.Index = 0;
            count = 0;
            bufferLength = 0;
            buffer = new byte[64];
            // Values and buffer have to exist before the Initialize call below, because Initialize
            // writes the starting words into Values.
            state.Values = new uint[5];
            // With 160 bits, HashFinal allocates a digest array of 160 / 8 = 20 bytes.
            HashSizeValue = 160;
            Initialize();
        }

        /// <summary>
        /// Creates an independent copy of the hasher with the same running state.
        /// </summary>
        /// <returns>A copy of the hasher.</returns>
        public object Clone() {
            Sha1Hasher copy;
            // The new instance arrives already initialized. Its counters, buffer and chaining
            // words are then overwritten element by element, so the two hashers share no arrays
            // and can go on independently.
            copy = new Sha1Hasher();
            copy.state.Index = state.Index;
            copy.count = count;
            copy.bufferLength = bufferLength;
            for (int i = 0; i < buffer.Length; i++) {
                copy.buffer[i] = buffer[i];
            }
            for (int i = 0; i < state.Values.Length; i++) {
                copy.state.Values[i] = state.Values[i];
            }
            return copy;
        }

        public override void Initialize() {
            // Clears both parts of the byte count and drops any buffered bytes; old buffer
            // contents remain but are ignored once bufferLength is zero.
            this.state.Index = 0;

            count = 0;
            bufferLength = 0;

            // The five standard RIPEMD-160 starting chaining words, written in decimal.
            state.Values[0] = 1732584193;
            state.Values[1] = 4023233417;
            state.Values[2] = 2562383102;
            state.Values[3] = 271733878;
            state.Values[4] = 3285377520;
        }

        protected override byte[] HashFinal() {
            uint[] block;
            // The final block is built here word by word, rather than through TransformBuffer,
            // because the tail has to be packed and padded first.
            block = new uint[16];

            // Packs the count mod 64 buffered bytes little-endian into words: byte i lands at bit
            // 8 * (i mod 4) of word i / 4.
            for (int i = 0; i < (int)((count & 63)); i++) {
                block[i >> 2] |= (((uint)(buffer[i] & 0xff)) << ((i & 3) << 3));
            }

            // Sets the 0x80 padding byte directly after the data. For count = 3 the shift is 3 * 8
            // + 7 = 31, which sets the top bit of word 0, that is, the fourth byte.
            block[(int)((count >> 2) & 15)] |= (1U << (int)(((count & 3) << 3) + 7));

            // Words 14 and 15 must hold the length, so the data and padding byte have to end by
            // byte 55. With 60 bytes buffered, this block is compressed as it stands and the
            // length goes into a fresh zeroed block.
            if ((count & 63) > 55) {
                Compress(block);
                block = new uint[16];
            }

            // Low 32 bits of the bit length, which is the byte count shifted left by 3; 3 bytes
            // give 24.
            block[14] = (((uint)(count)) << 3);
            // High 32 bits of the bit length: the top 3 bits of the low byte count, combined with
            // the carried high part times 8.
            block[15] = (uint)(((count >> 29) | ((uint)(state.Index)) << 3));

            Compress(block);

            // The running state is not reset here; only the output bytes are produced from the
            // chaining words.
            HashValue = new byte[HashSizeValue / 8];

            WriteWord(state.Values[0], HashValue, 0);
            WriteWord(state.Values[1], HashValue, 4);
            WriteWord(state.Values[2], HashValue, 8);
            WriteWord(state.Values[3], HashValue, 12);
            WriteWord(state.Values[4], HashValue, 16);

            return HashValue;
        }

        // Protected Funcions

        protected override void HashCore(byte[] array, int offset, int length) {
            // A null array is rejected before count changes, so the state stays consistent.
            if (array == null) {
                throw new System.ArgumentNullException(ArgumentHelper.Ⴄ(null, 8, 1027068427));
            }

            // Keeps count below 2^32 and carries into state.Index. With count = 4294967290 and
            // length = 10, the sum 4294967300 exceeds the limit, so Index rises by one and count
            // becomes 4.
            if (count + length > 4294967295L) {
                state.Index++;
                count = count + length - 4294967295L - 1;
            } else {
                count += length;
            }

            // An unfinished block is topped up first. With 10 bytes buffered and 100 arriving, 54
            // bytes fill it and it is compressed, leaving 46 bytes and offset + 54 for the steps
            // below.
            if (bufferLength > 0) {
                if (length >= buffer.Length - bufferLength) {
                    Array.Copy(array, offset, buffer, bufferLength, buffer.Length - bufferLength);
                    length -= buffer.Length - bufferLength;
                    offset += buffer.Length - bufferLength;
                    bufferLength = 0;
                    // bufferLength is cleared before TransformBuffer, which reads all 64 bytes
                    // whatever bufferLength says.
                    TransformBuffer();
                } else {
                    // Too few bytes to fill the block, so they are only appended and nothing is
                    // compressed.
                    Array.Copy(array, offset, buffer, bufferLength, length);
                    bufferLength += length;
                    return;
                }
            }

            // Each whole 64-byte block is copied through buffer and compressed, one block at a
            // time.
            while (length >= buffer.Length) {
                Array.Copy(array, offset, buffer, 0, buffer.Length);
                TransformBuffer();
                length -= buffer.Length;
                offset += buffer.Length;
            }

            // The 1 to 63 bytes left over start a new unfinished block; in the example above, 46
            // bytes stay and bufferLength becomes 46.
            if (length > 0) {
                Array.Copy(array, offset, buffer, 0, length);
                bufferLength = length;
            }
        }
        private void TransformBuffer() {
            uint[] block;
            block = new uint[16];
            // Reads the 64 bytes as sixteen little-endian words, word index taken from byte offset
            // 4 * index.
            for (int offset = 0, index = 0; index < buffer.Length / 4; index++, offset += 4) {
                block[index] = ReadWord(buffer, offset);
            }

            Compress(block);
        }
        private void Compress(uint[] x) {
            // Both lines start from the same five chaining words. The l variables carry the left
            // line and the r variables the right line, and the two meet only in the final fold.
            uint al = state.Values[0];
            uint bl = state.Values[1];
            uint cl = state.Values[2];
            uint dl = state.Values[3];
            uint el = state.Values[4];
            uint ar = state.Values[0];
            uint br = state.Values[1];
            uint cr = state.Values[2];
            uint dr = state.Values[3];
            uint er = state.Values[4];
            // Each round helper returns the new value for the a slot in r[0] and the c slot
            // rotated by 10 in r[1]. The caller stores them back into whichever variables it
            // passed there, so the five variables trade roles every step.
            uint[] r;

            // ligne 1
            r = LeftRound1(al, bl, cl, dl, el, x[0], 11); al = r[0]; cl = r[1];
            // The message word order and shift amounts in these calls follow the fixed RIPEMD-160
            // schedule; changing any index, shift or argument position changes every digest.
            r = LeftRound1(el, al, bl, cl, dl, x[1], 14); el = r[0]; bl = r[1];
            r = LeftRound1(dl, el, al, bl, cl, x[2], 15); dl = r[0]; al = r[1];
            r = LeftRound1(cl, dl, el, al, bl, x[3], 12); cl = r[0]; el = r[1];
            r = LeftRound1(bl, cl, dl, el, al, x[4], 5); bl = r[0]; dl = r[1];
            r = LeftRound1(al, bl, cl, dl, el, x[5], 8); al = r[0]; cl = r[1];
            r = LeftRound1(el, al, bl, cl, dl, x[6], 7); el = r[0]; bl = r[1];
            r = LeftRound1(dl, el, al, bl, cl, x[7], 9); dl = r[0]; al = r[1];
            r = LeftRound1(cl, dl, el, al, bl, x[8], 11); cl = r[0]; el = r[1];
            r = LeftRound1(bl, cl, dl, el, al, x[9], 13); bl = r[0]; dl = r[1];
            r = LeftRound1(al, bl, cl, dl, el, x[10], 14); al = r[0]; cl = r[1];
            r = LeftRound1(el, al, bl, cl, dl, x[11], 15); el = r[0]; bl = r[1];
            r = LeftRound1(dl, el, al, bl, cl, x[12], 6); dl = r[0]; al = r[1];
            r = LeftRound1(cl, dl, el, al, bl, x[13], 7); cl = r[0]; el = r[1];
            r = LeftRound1(bl, cl, dl, el, al, x[14], 9); bl = r[0]; dl = r[1];
            r = LeftRound1(al, bl, cl, dl, el, x[15], 8); al = r[0]; cl = r[1];

            // second line
            r = LeftRound2(el, al, bl, cl, dl, x[7], 7); el = r[0]; bl = r[1];
            // Second group of sixteen steps: F2 with its constant, reading the sixteen words in a
            // permuted order.
            r = LeftRound2(dl, el, al, bl, cl, x[4], 6); dl = r[0]; al = r[1];
            r = LeftRound2(cl, dl, el, al, bl, x[13], 8); cl = r[0]; el = r[1];
            r = LeftRound2(bl, cl, dl, el, al, x[1], 13); bl = r[0]; dl = r[1];
            r = LeftRound2(al, bl, cl, dl, el, x[10], 11); al = r[0]; cl = r[1];
            r = LeftRound2(el, al, bl, cl, dl, x[6], 9); el = r[0]; bl = r[1];
            r = LeftRound2(dl, el, al, bl, cl, x[15], 7); dl = r[0]; al = r[1];
            r = LeftRound2(cl, dl, el, al, bl, x[3], 15); cl = r[0]; el = r[1];
            r = LeftRound2(bl, cl, dl, el, al, x[12], 7); bl = r[0]; dl = r[1];
            r = LeftRound2(al, bl, cl, dl, el, x[0], 12); al = r[0]; cl = r[1];
            r = LeftRound2(el, al, bl, cl, dl, x[9], 15); el = r[0]; bl = r[1];
            r = LeftRound2(dl, el, al, bl, cl, x[5], 9); dl = r[0]; al = r[1];
            r = LeftRound2(cl, dl, el, al, bl, x[2], 11); cl = r[0]; el = r[1];
            r = LeftRound2(bl, cl, dl, el, al, x[14], 7); bl = r[0]; dl = r[1];
            r = LeftRound2(al, bl, cl, dl, el, x[11], 13); al = r[0]; cl = r[1];
            r = LeftRound2(el, al, bl, cl, dl, x[8], 12); el = r[0]; bl = r[1];

            // tierce ligne
            r = LeftRound3(dl, el, al, bl, cl, x[3], 11); dl = r[0]; al = r[1];
            // Third group uses F3 and its constant, with the same rotation of argument positions
            // carried on from the group before.
            r = LeftRound3(cl, dl, el, al, bl, x[10], 13); cl = r[0]; el = r[1];
            r = LeftRound3(bl, cl, dl, el, al, x[14], 6); bl = r[0]; dl = r[1];
            r = LeftRound3(al, bl, cl, dl, el, x[4], 7); al = r[0]; cl = r[1];
            r = LeftRound3(el, al, bl, cl, dl, x[9], 14); el = r[0]; bl = r[1];
            r = LeftRound3(dl, el, al, bl, cl, x[15], 9); dl = r[0]; al = r[1];
            r = LeftRound3(cl, dl, el, al, bl, x[8], 13); cl = r[0]; el = r[1];
            r = LeftRound3(bl, cl, dl, el, al, x[1], 15); bl = r[0]; dl = r[1];
            r = LeftRound3(al, bl, cl, dl, el, x[2], 14); al = r[0]; cl = r[1];
            r = LeftRound3(el, al, bl, cl, dl, x[7], 8); el = r[0]; bl = r[1];
            r = LeftRound3(dl, el, al, bl, cl, x[0], 13); dl = r[0]; al = r[1];
            r = LeftRound3(cl, dl, el, al, bl, x[6], 6); cl = r[0]; el = r[1];
            r = LeftRound3(bl, cl, dl, el, al, x[13], 5); bl = r[0]; dl = r[1];
            r = LeftRound3(al, bl, cl, dl, el, x[11], 12); al = r[0]; cl = r[1];
            r = LeftRound3(el, al, bl, cl, dl, x[5], 7); el = r[0]; bl = r[1];
            r = LeftRound3(dl, el, al, bl, cl, x[12], 5); dl = r[0]; al = r[1];

            // quatrième ligne
            r = LeftRound4(cl, dl, el, al, bl, x[1], 11); cl = r[0]; el = r[1];
            // Fourth group uses F4, the choice function driven by its third input.
            r = LeftRound4(bl, cl, dl, el, al, x[9], 12); bl = r[0]; dl = r[1];
            r = LeftRound4(al, bl, cl, dl, el, x[11], 14); al = r[0]; cl = r[1];
            r = LeftRound4(el, al, bl, cl, dl, x[10], 15); el = r[0]; bl = r[1];
            r = LeftRound4(dl, el, al, bl, cl, x[0], 14); dl = r[0]; al = r[1];
            r = LeftRound4(cl, dl, el, al, bl, x[8], 15); cl = r[0]; el = r[1];
            r = LeftRound4(bl, cl, dl, el, al, x[12], 9); bl = r[0]; dl = r[1];
            r = LeftRound4(al, bl, cl, dl, el, x[4], 8); al = r[0]; cl = r[1];
            r = LeftRound4(el, al, bl, cl, dl, x[13], 9); el = r[0]; bl = r[1];
            r = LeftRound4(dl, el, al, bl, cl, x[3], 14); dl = r[0]; al = r[1];
            r = LeftRound4(cl, dl, el, al, bl, x[7], 5); cl = r[0]; el = r[1];
            r = LeftRound4(bl, cl, dl, el, al, x[15], 6); bl = r[0]; dl = r[1];
            r = LeftRound4(al, bl, cl, dl, el, x[14], 8); al = r[0]; cl = r[1];
            r = LeftRound4(el, al, bl, cl, dl, x[5], 6); el = r[0]; bl = r[1];
            r = LeftRound4(dl, el, al, bl, cl, x[6], 5); dl = r[0]; al = r[1];
            r = LeftRound4(cl, dl, el, al, bl, x[2], 12); cl = r[0]; el = r[1];

            // dernière ligne
            r = LeftRound5(bl, cl, dl, el, al, x[4], 9); bl = r[0]; dl = r[1];
            // Fifth and last left group uses F5; after it the left variables hold the left line's
            // result.
            r = LeftRound5(al, bl, cl, dl, el, x[0], 15); al = r[0]; cl = r[1];
            r = LeftRound5(el, al, bl, cl, dl, x[5], 5); el = r[0]; bl = r[1];
            r = LeftRound5(dl, el, al, bl, cl, x[9], 11); dl = r[0]; al = r[1];
            r = LeftRound5(cl, dl, el, al, bl, x[7], 6); cl = r[0]; el = r[1];
            r = LeftRound5(bl, cl, dl, el, al, x[12], 8); bl = r[0]; dl = r[1];
            r = LeftRound5(al, bl, cl, dl, el, x[2], 13); al = r[0]; cl = r[1];
            r = LeftRound5(el, al, bl, cl, dl, x[10], 12); el = r[0]; bl = r[1];
            r = LeftRound5(dl, el, al, bl, cl, x[14], 5); dl = r[0]; al = r[1];
            r = LeftRound5(cl, dl, el, al, bl, x[1], 12); cl = r[0]; el = r[1];
            r = LeftRound5(bl, cl, dl, el, al, x[3], 13); bl = r[0]; dl = r[1];
            r = LeftRound5(al, bl, cl, dl, el, x[8], 14); al = r[0]; cl = r[1];
            r = LeftRound5(el, al, bl, cl, dl, x[11], 11); el = r[0]; bl = r[1];
            r = LeftRound5(dl, el, al, bl, cl, x[6], 8); dl = r[0]; al = r[1];
            r = LeftRound5(cl, dl, el, al, bl, x[15], 5); cl = r[0]; el = r[1];
            r = LeftRound5(bl, cl, dl, el, al, x[13], 6); bl = r[0]; dl = r[1];

            // parallèle

            // première ligne parallèle
            r = RightRound1(ar, br, cr, dr, er, x[5], 8); ar = r[0]; cr = r[1];
            // The right line uses the same step shape, but with the functions in reverse order (F5
            // first, F1 last) and its own word order, shifts and constants.
            r = RightRound1(er, ar, br, cr, dr, x[14], 9); er = r[0]; br = r[1];
            r = RightRound1(dr, er, ar, br, cr, x[7], 9); dr = r[0]; ar = r[1];
            r = RightRound1(cr, dr, er, ar, br, x[0], 11); cr = r[0]; er = r[1];
            r = RightRound1(br, cr, dr, er, ar, x[9], 13); br = r[0]; dr = r[1];
            r = RightRound1(ar, br, cr, dr, er, x[2], 15); ar = r[0]; cr = r[1];
            r = RightRound1(er, ar, br, cr, dr, x[11], 15); er = r[0]; br = r[1];
            r = RightRound1(dr, er, ar, br, cr, x[4], 5); dr = r[0]; ar = r[1];
            r = RightRound1(cr, dr, er, ar, br, x[13], 7); cr = r[0]; er = r[1];
            r = RightRound1(br, cr, dr, er, ar, x[6], 7); br = r[0]; dr = r[1];
            r = RightRound1(ar, br, cr, dr, er, x[15], 8); ar = r[0]; cr = r[1];
            r = RightRound1(er, ar, br, cr, dr, x[8], 11); er = r[0]; br = r[1];
            r = RightRound1(dr, er, ar, br, cr, x[1], 14); dr = r[0]; ar = r[1];
            r = RightRound1(cr, dr, er, ar, br, x[10], 14); cr = r[0]; er = r[1];
            r = RightRound1(br, cr, dr, er, ar, x[3], 12); br = r[0]; dr = r[1];
            r = RightRound1(ar, br, cr, dr, er, x[12], 6); ar = r[0]; cr = r[1];

            // seconde ligne parallèle
            r = RightRound2(er, ar, br, cr, dr, x[6], 9); er = r[0]; br = r[1];
            r = RightRound2(dr, er, ar, br, cr, x[11], 13); dr = r[0]; ar = r[1];
            r = RightRound2(cr, dr, er, ar, br, x[3], 15); cr = r[0]; er = r[1];
            r = RightRound2(br, cr, dr, er, ar, x[7], 7); br = r[0]; dr = r[1];
            r = RightRound2(ar, br, cr, dr, er, x[0], 12); ar = r[0]; cr = r[1];
            r = RightRound2(er, ar, br, cr, dr, x[13], 8); er = r[0]; br = r[1];
            r = RightRound2(dr, er, ar, br, cr, x[5], 9); dr = r[0]; ar = r[1];
            r = RightRound2(cr, dr, er, ar, br, x[10], 11); cr = r[0]; er = r[1];
            r = RightRound2(br, cr, dr, er, ar, x[14], 7); br = r[0]; dr = r[1];
            r = RightRound2(ar, br, cr, dr, er, x[15], 7); ar = r[0]; cr = r[1];
            r = RightRound2(er, ar, br, cr, dr, x[8], 12); er = r[0]; br = r[1];
            r = RightRound2(dr, er, ar, br, cr, x[12], 7); dr = r[0]; ar = r[1];
            r = RightRound2(cr, dr, er, ar, br, x[4], 6); cr = r[0]; er = r[1];
            r = RightRound2(br, cr, dr, er, ar, x[9], 15); br = r[0]; dr = r[1];
            r = RightRound2(ar, br, cr, dr, er, x[1], 13); ar = r[0]; cr = r[1];
            r = RightRound2(er, ar, br, cr, dr, x[2], 11); er = r[0]; br = r[1];

            // troisième ligne parallèle
            r = RightRound3(dr, er, ar, br, cr, x[15], 9); dr = r[0]; ar = r[1];
            r = RightRound3(cr, dr, er, ar, br, x[5], 7); cr = r[0]; er = r[1];
            r = RightRound3(br, cr, dr, er, ar, x[1], 15); br = r[0]; dr = r[1];
            r = RightRound3(ar, br, cr, dr, er, x[3], 11); ar = r[0]; cr = r[1];
            r = RightRound3(er, ar, br, cr, dr, x[7], 8); er = r[0]; br = r[1];
            r = RightRound3(dr, er, ar, br, cr, x[14], 6); dr = r[0]; ar = r[1];
            r = RightRound3(cr, dr, er, ar, br, x[6], 6); cr = r[0]; er = r[1];
            r = RightRound3(br, cr, dr, er, ar, x[9], 14); br = r[0]; dr = r[1];
            r = RightRound3(ar, br, cr, dr, er, x[11], 12); ar = r[0]; cr = r[1];
            r = RightRound3(er, ar, br, cr, dr, x[8], 13); er = r[0]; br = r[1];
            r = RightRound3(dr, er, ar, br, cr, x[12], 5); dr = r[0]; ar = r[1];
            r = RightRound3(cr, dr, er, ar, br, x[2], 14); cr = r[0]; er = r[1];
            r = RightRound3(br, cr, dr, er, ar, x[10], 13); br = r[0]; dr = r[1];
            r = RightRound3(ar, br, cr, dr, er, x[0], 13); ar = r[0]; cr = r[1];
            r = RightRound3(er, ar, br, cr, dr, x[4], 7); er = r[0]; br = r[1];
            r = RightRound3(dr, er, ar, br, cr, x[13], 5); dr = r[0]; ar = r[1];

            // quatrième ligne parallèle
            r = RightRound4(cr, dr, er, ar, br, x[8], 15); cr = r[0]; er = r[1];
            r = RightRound4(br, cr, dr, er, ar, x[6], 5); br = r[0]; dr = r[1];
            r = RightRound4(ar, br, cr, dr, er, x[4], 8); ar = r[0]; cr = r[1];
            r = RightRound4(er, ar, br, cr, dr, x[1], 11); er = r[0]; br = r[1];
            r = RightRound4(dr, er, ar, br, cr, x[3], 14); dr = r[0]; ar = r[1];
            r = RightRound4(cr, dr, er, ar, br, x[11], 14); cr = r[0]; er = r[1];
            r = RightRound4(br, cr, dr, er, ar, x[15], 6); br = r[0]; dr = r[1];
            r = RightRound4(ar, br, cr, dr, er, x[0], 14); ar = r[0]; cr = r[1];
            r = RightRound4(er, ar, br, cr, dr, x[5], 6); er = r[0]; br = r[1];
            r = RightRound4(dr, er, ar, br, cr, x[12], 9); dr = r[0]; ar = r[1];
            r = RightRound4(cr, dr, er, ar, br, x[2], 12); cr = r[0]; er = r[1];
            r = RightRound4(br, cr, dr, er, ar, x[13], 9); br = r[0]; dr = r[1];
            r = RightRound4(ar, br, cr, dr, er, x[9], 12); ar = r[0]; cr = r[1];
            r = RightRound4(er, ar, br, cr, dr, x[7], 5); er = r[0]; br = r[1];
            r = RightRound4(dr, er, ar, br, cr, x[10], 15); dr = r[0]; ar = r[1];
            r = RightRound4(cr, dr, er, ar, br, x[14], 8); cr = r[0]; er = r[1];

            // dernière ligne parallèle
            r = RightRound5(br, cr, dr, er, ar, x[12], 8); br = r[0]; dr = r[1];
            r = RightRound5(ar, br, cr, dr, er, x[15], 5); ar = r[0]; cr = r[1];
            r = RightRound5(er, ar, br, cr, dr, x[10], 12); er = r[0]; br = r[1];
            r = RightRound5(dr, er, ar, br, cr, x[4], 9); dr = r[0]; ar = r[1];
            r = RightRound5(cr, dr, er, ar, br, x[1], 12); cr = r[0]; er = r[1];
            r = RightRound5(br, cr, dr, er, ar, x[5], 5); br = r[0]; dr = r[1];
            r = RightRound5(ar, br, cr, dr, er, x[8], 14); ar = r[0]; cr = r[1];
            r = RightRound5(er, ar, br, cr, dr, x[7], 6); er = r[0]; br = r[1];
            r = RightRound5(dr, er, ar, br, cr, x[6], 8); dr = r[0]; ar = r[1];
            r = RightRound5(cr, dr, er, ar, br, x[2], 13); cr = r[0]; er = r[1];
            r = RightRound5(br, cr, dr, er, ar, x[13], 6); br = r[0]; dr = r[1];
            r = RightRound5(ar, br, cr, dr, er, x[14], 5); ar = r[0]; cr = r[1];
            r = RightRound5(er, ar, br, cr, dr, x[0], 15); er = r[0]; br = r[1];
            r = RightRound5(dr, er, ar, br, cr, x[3], 13); dr = r[0]; ar = r[1];
            r = RightRound5(cr, dr, er, ar, br, x[9], 11); cr = r[0]; er = r[1];
            r = RightRound5(br, cr, dr, er, ar, x[11], 11); br = r[0]; dr = r[1];

            // on finit :)
            dr += cl + state.Values[1];
            // Folds both lines into the chaining words with a one-word rotation: each new word i
            // is old word i+1 plus one left and one right variable. dr already holds old word 1
            // plus cl plus dr and becomes word 0 last, so no old word is read after it has been
            // overwritten.
            state.Values[1] = state.Values[2] + dl + er;
            state.Values[2] = state.Values[3] + el + ar;
            state.Values[3] = state.Values[4] + al + br;
            state.Values[4] = state.Values[0] + bl + cr;
            state.Values[0] = dr;
        }

        // conversion routines

        private static uint ReadWord(byte[] bytes, int offset) {
            // Little-endian: bytes 01 02 03 04 give 0x04030201.
            return (uint)(((bytes[offset + 3] << 24) & 0xff000000) | ((bytes[offset + 2] << 16) & 0xff0000) | ((bytes[offset + 1] << 8) & 0xff00) | (bytes[offset] & 0xff));
        }
        private static void WriteWord(uint value, byte[] bytes, int offset) {
            // Inverse of ReadWord: the least significant byte goes first.
            bytes[offset] = (byte)(value & 0xff);
            bytes[offset + 1] = (byte)((value >> 8) & 0xff);
            bytes[offset + 2] = (byte)((value >> 16) & 0xff);
            bytes[offset + 3] = (byte)((value >> 24) & 0xff);
        }

        // mathematical functions

        private static uint RotateLeft(uint value, uint bits) {
            // The shift counts used here run from 5 to 15, so both shifts stay in the range 1 to
            // 31.
            return (value << (int)bits) | (value >> (32 - (int)bits));
        }

        private static uint F1(uint x, uint y, uint z) {
            // Bitwise parity of the three inputs.
            return (x ^ y ^ z);
        }

        private static uint F2(uint x, uint y, uint z) {
            // Bitwise choice: each set bit of x takes the bit of y, and each clear bit takes the
            // bit of z.
            return ((x & y) | ((~x) & z));
        }

        private static uint F3(uint x, uint y, uint z) {
            return ((x | (~y)) ^ z);
        }

        private static uint F4(uint x, uint y, uint z) {
            // Bitwise choice driven by z: set bits of z take x, and clear bits take y.
            return ((x & z) | (y & (~z)));
        }

        private static uint F5(uint x, uint y, uint z) {
            return (x ^ (y | (~z)));
        }

        private static uint[] LeftRound1(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            // One step: a gains F1(b, c, d) plus the message word, is rotated by s, then has e
            // added; c is rotated by 10. b, d and e are only read, and this group adds no
            // constant.
            a += F1(b, c, d) + x;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
        private static uint[] LeftRound2(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            // Same step as LeftRound1 but with F2 and a constant; LeftRound3 to LeftRound5 differ
            // from it only in function and constant.
            a += F2(b, c, d) + x + 0x5a827999;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
        private static uint[] LeftRound3(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F3(b, c, d) + x + 0x6ed9eba1;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
        private static uint[] LeftRound4(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F4(b, c, d) + x + 0x8f1bbcdc;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
        private static uint[] LeftRound5(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F5(b, c, d) + x + 0xa953fd4e;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }

        private static uint[] RightRound5(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            // The right line pairs functions in reverse: this final right group uses F1 with no
            // constant, while RightRound1 uses F5.
            a += F1(b, c, d) + x;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }

        private static uint[] RightRound4(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            // F2 with the right line's fourth-group constant; the step shape matches every other
            // helper.
            a += F2(b, c, d) + x + 0x7a6d76e9;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
        private static uint[] RightRound3(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F3(b, c, d) + x + 0x6d703ef3;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
        private static uint[] RightRound2(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F4(b, c, d) + x + 0x5c4dd124;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
        private static uint[] RightRound1(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            // Used for the first sixteen steps of the right line, pairing F5 with that group's
            // constant.
            a += F5(b, c, d) + x + 0x50a28be6;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }
    }
}
