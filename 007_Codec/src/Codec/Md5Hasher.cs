/*
 * Computes a 160-bit digest with the RIPEMD-160 compression structure, plugged into the .NET
 * HashAlgorithm pipeline. HashCore gathers input into a 64-byte buffer and compresses each full
 * block through ProcessBuffer and ProcessBlock. It also keeps a byte counter that spans more than
 * 32 bits. HashFinal pads the tail, appends the bit length, runs the last one or two blocks, and
 * writes the five chaining words out as 20 little-endian bytes. Initialize loads the starting
 * chaining values and clears the counters; Clone copies buffer, counters and chaining words into a
 * fresh instance so a partial hash can be forked.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Codec {
  /// <summary>
  /// Holds the running state of one digest computation: the partial input block, the five chaining
  /// words and the processed-length counter, all updated in place by HashCore and read by
  /// HashFinal.
  /// </summary>
  internal sealed class Md5Hasher : System.Security.Cryptography.HashAlgorithm {
    /// <summary>
    /// Number of bytes currently waiting in buffer, kept in 0..63; HashCore empties the buffer as
    /// soon as it reaches 64.
    /// </summary>
    private int bufferCount;
    private byte[] buffer;
    /// <summary>
    /// Five 32-bit chaining words that ProcessBlock reads as its starting values and overwrites
    /// with the combined result of each block.
    /// </summary>
    private uint[] state;
    /// <summary>
    /// Total input length in bytes. Position holds the low 32 bits (0..0xFFFFFFFF in a long) and
    /// Count counts how many times Position wrapped past 2^32.
    /// </summary>
    private ServiceConfigurator.CounterState counter;
    private const int BlockSize = 64;

    /// <summary>
    /// Builds a new instance and copies counters, bufferCount, all 64 buffer bytes and all five
    /// chaining words into it element by element, so later input to either object does not change
    /// the other. The copy's HashSizeValue comes from its own constructor.
    /// </summary>
    public object Clone() {
      HashAlgorithm copy = new Md5Hasher();
      ((Md5Hasher)copy).counter.Count = this.counter.Count;
      ((Md5Hasher)copy).counter.Position = this.counter.Position;
      ((Md5Hasher)copy).bufferCount = this.bufferCount;
      for (int i = 0;i<this.buffer.Length;i++) {
        ((Md5Hasher)copy).buffer[i]=this.buffer[i];
      }
      for (int i = 0;i<this.state.Length;i++) {
        ((Md5Hasher)copy).state[i]=this.state[i];
      }
      return (Md5Hasher)copy;
    }

    /// <summary>
    /// Allocates the buffer and state arrays and zeroes the counters. The chaining values stay zero
    /// here; Initialize is what loads the starting constants.
    /// </summary>
    public Md5Hasher() {
      counter = new ServiceConfigurator.CounterState();
      this.counter.Count = 0x0;
      this.counter.Position = 0x0L;
      bufferCount = 0;
      buffer = new byte[BlockSize];
      state = new uint[5];
      // 0xA0 is 160 bits, so HashFinal allocates 160 / 8 = 20 output bytes, exactly enough for the
      // five words written there.
      this.HashSizeValue = 0xA0;
      try {
        // Any exception thrown by this call is caught and discarded, so construction continues
        // whether or not it succeeds.
        TripleStage.InitializeHash<HashAlgorithm>(this, 'ƭ', 445);
      } catch (Exception) { }
    }

    /// <summary>
    /// Resets the object for a new message. It clears the buffered byte count and both parts of the
    /// length counter before restoring the chaining words.
    /// </summary>
    public override void Initialize() {
      bufferCount = 0;
      this.counter.Count = 0x0;
      this.counter.Position = 0x0L;
      // The five standard starting chaining values; ProcessBlock adds into these, so a digest
      // depends on starting from exactly these words.
      state[0] = 0x67452301u;
      state[1] = 0xEFCDAB89u;
      state[2] = 0x98BADCFEu;
      state[3] = 0x10325476u;
      state[4] = 0xC3D2E1F0u;
    }

    /// <summary>
    /// Pads and finishes the message without touching buffer. The remaining Position &amp; 63 bytes
    /// are repacked little-endian into a fresh 16-word block. Example: after 3 input bytes, bytes
    /// 0..2 go into block[0], the 0x80 marker lands in byte 3 of block[0], and 3 &lt;= 55, so one
    /// block carries both data and length (block[14] = 24 bits).
    /// </summary>
    protected override byte[] HashFinal() {
      uint[] block = new uint[16];

      // Position & 63 equals bufferCount here, because HashCore keeps bufferCount at the total
      // length modulo 64 and wrapping Position by 2^32 does not change that remainder. Byte i goes
      // to word i / 4 at bit offset (i % 4) * 8.
      for (int i = 0;i<((int)this.counter.Position & (BlockSize - 1));i++) {
        block[i >> 2] |= (uint)(this.buffer[i] & 0xff) << ((i & 3)<<3);
      }

      // Appends the single 0x80 padding byte right after the data. Example: Position 6 gives word
      // 1, shift (2 * 8) + 7 = 23, which sets the top bit of byte 2 of that word.
      block[((int)this.counter.Position >> 2) & 15] |= 1u << ((((int)this.counter.Position & 3) << 3) + 7);

      // Words 14 and 15 must stay free for the 64-bit length. If more than 55 bytes are used, data
      // plus marker can reach into them, so this block is compressed as is and a zeroed block
      // carries the length. Example: 60 bytes puts the marker in word 15.
      if (((int)this.counter.Position & (BlockSize - 1)) > 55) {
        this.ProcessBlock(block);
        block = new uint[16];
      }

      // Low 32 bits of the bit length: the byte count shifted left by 3, with the top three bits
      // of Position falling off here and reappearing in word 15.
      block[14] = (uint)((int)this.counter.Position << 3);
      // High 32 bits of the bit length: the three bits shifted out of Position, plus the wrap
      // count times 2^35 bits (Count << 3), since each wrap stands for 2^32 bytes.
      block[15] = (uint)((int)((uint)this.counter.Position >> 29) | (this.counter.Count << 3));
      this.ProcessBlock(block);

      // Put back the hash as bytes
      this.HashValue = new byte[this.HashSizeValue / 8];
      // Each chaining word is written low byte first, in order state[0]..state[4], giving the
      // 20-byte digest.
      WriteUInt32(this.state[0], this.HashValue, 0);
      WriteUInt32(this.state[1], this.HashValue, 4);
      WriteUInt32(this.state[2], this.HashValue, 8);
      WriteUInt32(this.state[3], this.HashValue, 12);
      WriteUInt32(this.state[4], this.HashValue, 16);

      return this.HashValue;
    }

    /// <summary>
    /// Adds input to the running hash. The length counter is updated first for the whole count; the
    /// loop then fills and compresses whole 64-byte blocks, and the rest is kept in buffer.
    /// </summary>
    protected override void HashCore(byte[] array, int offset, int count) {
        // The exception message comes from a decoding helper.
        if (array == null) throw new ArgumentNullException(TripleDesTransform.DecodeString(null, 424076660, 2, typeof(MessageDecoder)));

        // Keeps Position within 32 bits. When adding count would pass 0xFFFFFFFF, Count goes up by
        // one and Position keeps the amount beyond 2^32. Example: Position 0xFFFFFFF0 plus 0x20
        // gives Count + 1 and Position 0x10.
        if ((this.counter.Position + count) > 0xFFFFFFFFL) {
          this.counter.Count++;
          this.counter.Position = this.counter.Position + count - 0xFFFFFFFFL - 1L;
        } else {
          this.counter.Position += count;
        }

        // Runs while the input can at least fill the free part of the buffer. An exact fill is
        // compressed at once, so buffer never stays full between calls.
        while (count >= (this.buffer.Length - this.bufferCount)) {
          Array.Copy(array, offset, this.buffer, this.bufferCount, this.buffer.Length - this.bufferCount);
          this.ProcessBuffer();
          // bufferCount is reset only after these two lines, so both still subtract the number of
          // bytes just copied. Example: bufferCount 10 and count 100 copy 54 bytes, leaving count
          // 46 at offset + 54, and then 46 bytes stay buffered.
          count -= (this.buffer.Length - this.bufferCount);
          offset += (this.buffer.Length - this.bufferCount);
          this.bufferCount = 0;
        }
        if (count > 0) {
          Array.Copy(array, offset, this.buffer, this.bufferCount, count);
          this.bufferCount += count;
        }
    }

    /// <summary>
    /// Turns the full 64-byte buffer into sixteen little-endian words and compresses them. It is
    /// called only once buffer is completely filled.
    /// </summary>
    private void ProcessBuffer() {
      uint[] block = new uint[16];
      for (int i = 0, j = 0;i<this.buffer.Length / 4;i++, j += 4) {
        block[i] = ReadUInt32(this.buffer, j);
      }
      ProcessBlock(block);
   }

    /// <summary>
    /// Compresses one 16-word block into state. Two independent lines of 80 steps start from the
    /// same five chaining words: a..e for the left line and aa..ee for the right. Each line goes
    /// through five groups of sixteen steps, and each group reads the message words in its own
    /// fixed order with fixed rotation amounts.
    /// </summary>
    private void ProcessBlock(uint[] x) {
      uint a = state[0];
      uint b = state[1];
      uint c = state[2];
      uint d = state[3];
      uint e = state[4];
      // The right line starts from the same chaining values as the left, but it is updated
      // separately until the final combination.
      uint aa = state[0];
      uint bb = state[1];
      uint cc = state[2];
      uint dd = state[3];
      uint ee = state[4];
      uint[] result;

      // Each step returns a two-element array: the new value of the first argument and the second
      // argument's third neighbor rotated by 10. The caller stores them back, and the next call
      // shifts the five roles by one position, as in (a,b,c,d,e) followed by (e,a,b,c,d).
      result = LeftRound1(a, b, c, d, e, x[0], 11);
      a = result[0];
      c = result[1];
      result = LeftRound1(e, a, b, c, d, x[1], 14);
      e = result[0];
      b = result[1];
      result = LeftRound1(d, e, a, b, c, x[2], 15);
      d = result[0];
      a = result[1];
      result = LeftRound1(c, d, e, a, b, x[3], 12);
      c = result[0];
      e = result[1];
      result = LeftRound1(b, c, d, e, a, x[4], 5);
      b = result[0];
      d = result[1];
      result = LeftRound1(a, b, c, d, e, x[5], 8);
      a = result[0];
      c = result[1];
      result = LeftRound1(e, a, b, c, d, x[6], 7);
      e = result[0];
      b = result[1];
      result = LeftRound1(d, e, a, b, c, x[7], 9);
      d = result[0];
      a = result[1];
      result = LeftRound1(c, d, e, a, b, x[8], 11);
      c = result[0];
      e = result[1];
      result = LeftRound1(b, c, d, e, a, x[9], 13);
      b = result[0];
      d = result[1];
      result = LeftRound1(a, b, c, d, e, x[10], 14);
      a = result[0];
      c = result[1];
      result = LeftRound1(e, a, b, c, d, x[11], 15);
      e = result[0];
      b = result[1];
      result = LeftRound1(d, e, a, b, c, x[12], 6);
      d = result[0];
      a = result[1];
      result = LeftRound1(c, d, e, a, b, x[13], 7);
      c = result[0];
      e = result[1];
      result = LeftRound1(b, c, d, e, a, x[14], 9);
      b = result[0];
      d = result[1];
      result = LeftRound1(a, b, c, d, e, x[15], 8);
      a = result[0];
      c = result[1];

      // The second left group uses the choose function F2 and its additive constant. It continues
      // from the registers left by group one, with role rotation unbroken across the group
      // boundary.
      result = LeftRound2(e, a, b, c, d, x[7], 7);
      e = result[0];
      b = result[1];
      result = LeftRound2(d, e, a, b, c, x[4], 6);
      d = result[0];
      a = result[1];
      result = LeftRound2(c, d, e, a, b, x[13], 8);
      c = result[0];
      e = result[1];
      result = LeftRound2(b, c, d, e, a, x[1], 13);
      b = result[0];
      d = result[1];
      result = LeftRound2(a, b, c, d, e, x[10], 11);
      a = result[0];
      c = result[1];
      result = LeftRound2(e, a, b, c, d, x[6], 9);
      e = result[0];
      b = result[1];
      result = LeftRound2(d, e, a, b, c, x[15], 7);
      d = result[0];
      a = result[1];
      result = LeftRound2(c, d, e, a, b, x[3], 15);
      c = result[0];
      e = result[1];
      result = LeftRound2(b, c, d, e, a, x[12], 7);
      b = result[0];
      d = result[1];
      result = LeftRound2(a, b, c, d, e, x[0], 12);
      a = result[0];
      c = result[1];
      result = LeftRound2(e, a, b, c, d, x[9], 15);
      e = result[0];
      b = result[1];
      result = LeftRound2(d, e, a, b, c, x[5], 9);
      d = result[0];
      a = result[1];
      result = LeftRound2(c, d, e, a, b, x[2], 11);
      c = result[0];
      e = result[1];
      result = LeftRound2(b, c, d, e, a, x[14], 7);
      b = result[0];
      d = result[1];
      result = LeftRound2(a, b, c, d, e, x[11], 13);
      a = result[0];
      c = result[1];
      result = LeftRound2(e, a, b, c, d, x[8], 12);
      e = result[0];
      b = result[1];

      // Third left group with F3; the message words and shift amounts in these sixteen calls are
      // positional and must not be reordered.
      result = LeftRound3(d, e, a, b, c, x[3], 11);
      d = result[0];
      a = result[1];
      result = LeftRound3(c, d, e, a, b, x[10], 13);
      c = result[0];
      e = result[1];
      result = LeftRound3(b, c, d, e, a, x[14], 6);
      b = result[0];
      d = result[1];
      result = LeftRound3(a, b, c, d, e, x[4], 7);
      a = result[0];
      c = result[1];
      result = LeftRound3(e, a, b, c, d, x[9], 14);
      e = result[0];
      b = result[1];
      result = LeftRound3(d, e, a, b, c, x[15], 9);
      d = result[0];
      a = result[1];
      result = LeftRound3(c, d, e, a, b, x[8], 13);
      c = result[0];
      e = result[1];
      result = LeftRound3(b, c, d, e, a, x[1], 15);
      b = result[0];
      d = result[1];
      result = LeftRound3(a, b, c, d, e, x[2], 14);
      a = result[0];
      c = result[1];
      result = LeftRound3(e, a, b, c, d, x[7], 8);
      e = result[0];
      b = result[1];
      result = LeftRound3(d, e, a, b, c, x[0], 13);
      d = result[0];
      a = result[1];
      result = LeftRound3(c, d, e, a, b, x[6], 6);
      c = result[0];
      e = result[1];
      result = LeftRound3(b, c, d, e, a, x[13], 5);
      b = result[0];
      d = result[1];
      result = LeftRound3(a, b, c, d, e, x[11], 12);
      a = result[0];
      c = result[1];
      result = LeftRound3(e, a, b, c, d, x[5], 7);
      e = result[0];
      b = result[1];
      result = LeftRound3(d, e, a, b, c, x[12], 5);
      d = result[0];
      a = result[1];

      // Fourth left group with F4.
      result = LeftRound4(c, d, e, a, b, x[1], 11);
      c = result[0];
      e = result[1];
      result = LeftRound4(b, c, d, e, a, x[9], 12);
      b = result[0];
      d = result[1];
      result = LeftRound4(a, b, c, d, e, x[11], 14);
      a = result[0];
      c = result[1];
      result = LeftRound4(e, a, b, c, d, x[10], 15);
      e = result[0];
      b = result[1];
      result = LeftRound4(d, e, a, b, c, x[0], 14);
      d = result[0];
      a = result[1];
      result = LeftRound4(c, d, e, a, b, x[8], 15);
      c = result[0];
      e = result[1];
      result = LeftRound4(b, c, d, e, a, x[12], 9);
      b = result[0];
      d = result[1];
      result = LeftRound4(a, b, c, d, e, x[4], 8);
      a = result[0];
      c = result[1];
      result = LeftRound4(e, a, b, c, d, x[13], 9);
      e = result[0];
      b = result[1];
      result = LeftRound4(d, e, a, b, c, x[3], 14);
      d = result[0];
      a = result[1];
      result = LeftRound4(c, d, e, a, b, x[7], 5);
      c = result[0];
      e = result[1];
      result = LeftRound4(b, c, d, e, a, x[15], 6);
      b = result[0];
      d = result[1];
      result = LeftRound4(a, b, c, d, e, x[14], 8);
      a = result[0];
      c = result[1];
      result = LeftRound4(e, a, b, c, d, x[5], 6);
      e = result[0];
      b = result[1];
      result = LeftRound4(d, e, a, b, c, x[6], 5);
      d = result[0];
      a = result[1];
      result = LeftRound4(c, d, e, a, b, x[2], 12);
      c = result[0];
      e = result[1];

      // Fifth and last left group with F5; after it, a..e hold the left line's final values.
      result = LeftRound5(b, c, d, e, a, x[4], 9);
      b = result[0];
      d = result[1];
      result = LeftRound5(a, b, c, d, e, x[0], 15);
      a = result[0];
      c = result[1];
      result = LeftRound5(e, a, b, c, d, x[5], 5);
      e = result[0];
      b = result[1];
      result = LeftRound5(d, e, a, b, c, x[9], 11);
      d = result[0];
      a = result[1];
      result = LeftRound5(c, d, e, a, b, x[7], 6);
      c = result[0];
      e = result[1];
      result = LeftRound5(b, c, d, e, a, x[12], 8);
      b = result[0];
      d = result[1];
      result = LeftRound5(a, b, c, d, e, x[2], 13);
      a = result[0];
      c = result[1];
      result = LeftRound5(e, a, b, c, d, x[10], 12);
      e = result[0];
      b = result[1];
      result = LeftRound5(d, e, a, b, c, x[14], 5);
      d = result[0];
      a = result[1];
      result = LeftRound5(c, d, e, a, b, x[1], 12);
      c = result[0];
      e = result[1];
      result = LeftRound5(b, c, d, e, a, x[3], 13);
      b = result[0];
      d = result[1];
      result = LeftRound5(a, b, c, d, e, x[8], 14);
      a = result[0];
      c = result[1];
      result = LeftRound5(e, a, b, c, d, x[11], 11);
      e = result[0];
      b = result[1];
      result = LeftRound5(d, e, a, b, c, x[6], 8);
      d = result[0];
      a = result[1];
      result = LeftRound5(c, d, e, a, b, x[15], 5);
      c = result[0];
      e = result[1];
      result = LeftRound5(b, c, d, e, a, x[13], 6);
      b = result[0];
      d = result[1];

      // The right line applies the Boolean functions in reverse order (F5 first, F1 last), with
      // its own constants, message-word order and shifts.
      result = RightRound1(aa, bb, cc, dd, ee, x[5], 8);
      aa = result[0];
      cc = result[1];
      result = RightRound1(ee, aa, bb, cc, dd, x[14], 9);
      ee = result[0];
      bb = result[1];
      result = RightRound1(dd, ee, aa, bb, cc, x[7], 9);
      dd = result[0];
      aa = result[1];
      result = RightRound1(cc, dd, ee, aa, bb, x[0], 11);
      cc = result[0];
      ee = result[1];
      result = RightRound1(bb, cc, dd, ee, aa, x[9], 13);
      bb = result[0];
      dd = result[1];
      result = RightRound1(aa, bb, cc, dd, ee, x[2], 15);
      aa = result[0];
      cc = result[1];
      result = RightRound1(ee, aa, bb, cc, dd, x[11], 15);
      ee = result[0];
      bb = result[1];
      result = RightRound1(dd, ee, aa, bb, cc, x[4], 5);
      dd = result[0];
      aa = result[1];
      result = RightRound1(cc, dd, ee, aa, bb, x[13], 7);
      cc = result[0];
      ee = result[1];
      result = RightRound1(bb, cc, dd, ee, aa, x[6], 7);
      bb = result[0];
      dd = result[1];
      result = RightRound1(aa, bb, cc, dd, ee, x[15], 8);
      aa = result[0];
      cc = result[1];
      result = RightRound1(ee, aa, bb, cc, dd, x[8], 11);
      ee = result[0];
      bb = result[1];
      result = RightRound1(dd, ee, aa, bb, cc, x[1], 14);
      dd = result[0];
      aa = result[1];
      result = RightRound1(cc, dd, ee, aa, bb, x[10], 14);
      cc = result[0];
      ee = result[1];
      result = RightRound1(bb, cc, dd, ee, aa, x[3], 12);
      bb = result[0];
      dd = result[1];
      result = RightRound1(aa, bb, cc, dd, ee, x[12], 6);
      aa = result[0];
      cc = result[1];

      // Second right group, using F4.
      result = RightRound2(ee, aa, bb, cc, dd, x[6], 9);
      ee = result[0];
      bb = result[1];
      result = RightRound2(dd, ee, aa, bb, cc, x[11], 13);
      dd = result[0];
      aa = result[1];
      result = RightRound2(cc, dd, ee, aa, bb, x[3], 15);
      cc = result[0];
      ee = result[1];
      result = RightRound2(bb, cc, dd, ee, aa, x[7], 7);
      bb = result[0];
      dd = result[1];
      result = RightRound2(aa, bb, cc, dd, ee, x[0], 12);
      aa = result[0];
      cc = result[1];
      result = RightRound2(ee, aa, bb, cc, dd, x[13], 8);
      ee = result[0];
      bb = result[1];
      result = RightRound2(dd, ee, aa, bb, cc, x[5], 9);
      dd = result[0];
      aa = result[1];
      result = RightRound2(cc, dd, ee, aa, bb, x[10], 11);
      cc = result[0];
      ee = result[1];
      result = RightRound2(bb, cc, dd, ee, aa, x[14], 7);
      bb = result[0];
      dd = result[1];
      result = RightRound2(aa, bb, cc, dd, ee, x[15], 7);
      aa = result[0];
      cc = result[1];
      result = RightRound2(ee, aa, bb, cc, dd, x[8], 12);
      ee = result[0];
      bb = result[1];
      result = RightRound2(dd, ee, aa, bb, cc, x[12], 7);
      dd = result[0];
      aa = result[1];
      result = RightRound2(cc, dd, ee, aa, bb, x[4], 6);
      cc = result[0];
      ee = result[1];
      result = RightRound2(bb, cc, dd, ee, aa, x[9], 15);
      bb = result[0];
      dd = result[1];
      result = RightRound2(aa, bb, cc, dd, ee, x[1], 13);
      aa = result[0];
      cc = result[1];
      result = RightRound2(ee, aa, bb, cc, dd, x[2], 11);
      ee = result[0];
      bb = result[1];

      // Third right group, using F3.
      result = RightRound3(dd, ee, aa, bb, cc, x[15], 9);
      dd = result[0];
      aa = result[1];
      result = RightRound3(cc, dd, ee, aa, bb, x[5], 7);
      cc = result[0];
      ee = result[1];
      result = RightRound3(bb, cc, dd, ee, aa, x[1], 15);
      bb = result[0];
      dd = result[1];
      result = RightRound3(aa, bb, cc, dd, ee, x[3], 11);
      aa = result[0];
      cc = result[1];
      result = RightRound3(ee, aa, bb, cc, dd, x[7], 8);
      ee = result[0];
      bb = result[1];
      result = RightRound3(dd, ee, aa, bb, cc, x[14], 6);
      dd = result[0];
      aa = result[1];
      result = RightRound3(cc, dd, ee, aa, bb, x[6], 6);
      cc = result[0];
      ee = result[1];
      result = RightRound3(bb, cc, dd, ee, aa, x[9], 14);
      bb = result[0];
      dd = result[1];
      result = RightRound3(aa, bb, cc, dd, ee, x[11], 12);
      aa = result[0];
      cc = result[1];
      result = RightRound3(ee, aa, bb, cc, dd, x[8], 13);
      ee = result[0];
      bb = result[1];
      result = RightRound3(dd, ee, aa, bb, cc, x[12], 5);
      dd = result[0];
      aa = result[1];
      result = RightRound3(cc, dd, ee, aa, bb, x[2], 14);
      cc = result[0];
      ee = result[1];
      result = RightRound3(bb, cc, dd, ee, aa, x[10], 13);
      bb = result[0];
      dd = result[1];
      result = RightRound3(aa, bb, cc, dd, ee, x[0], 13);
      aa = result[0];
      cc = result[1];
      result = RightRound3(ee, aa, bb, cc, dd, x[4], 7);
      ee = result[0];
      bb = result[1];
      result = RightRound3(dd, ee, aa, bb, cc, x[13], 5);
      dd = result[0];
      aa = result[1];

      // Fourth right group, using F2.
      result = RightRound4(cc, dd, ee, aa, bb, x[8], 15);
      cc = result[0];
      ee = result[1];
      result = RightRound4(bb, cc, dd, ee, aa, x[6], 5);
      bb = result[0];
      dd = result[1];
      result = RightRound4(aa, bb, cc, dd, ee, x[4], 8);
      aa = result[0];
      cc = result[1];
      result = RightRound4(ee, aa, bb, cc, dd, x[1], 11);
      ee = result[0];
      bb = result[1];
      result = RightRound4(dd, ee, aa, bb, cc, x[3], 14);
      dd = result[0];
      aa = result[1];
      result = RightRound4(cc, dd, ee, aa, bb, x[11], 14);
      cc = result[0];
      ee = result[1];
      result = RightRound4(bb, cc, dd, ee, aa, x[15], 6);
      bb = result[0];
      dd = result[1];
      result = RightRound4(aa, bb, cc, dd, ee, x[0], 14);
      aa = result[0];
      cc = result[1];
      result = RightRound4(ee, aa, bb, cc, dd, x[5], 6);
      ee = result[0];
      bb = result[1];
      result = RightRound4(dd, ee, aa, bb, cc, x[12], 9);
      dd = result[0];
      aa = result[1];
      result = RightRound4(cc, dd, ee, aa, bb, x[2], 12);
      cc = result[0];
      ee = result[1];
      result = RightRound4(bb, cc, dd, ee, aa, x[13], 9);
      bb = result[0];
      dd = result[1];
      result = RightRound4(aa, bb, cc, dd, ee, x[9], 12);
      aa = result[0];
      cc = result[1];
      result = RightRound4(ee, aa, bb, cc, dd, x[7], 5);
      ee = result[0];
      bb = result[1];
      result = RightRound4(dd, ee, aa, bb, cc, x[10], 15);
      dd = result[0];
      aa = result[1];
      result = RightRound4(cc, dd, ee, aa, bb, x[14], 8);
      cc = result[0];
      ee = result[1];

      // Fifth right group, using F1 with no additive constant.
      result = RightRound5(bb, cc, dd, ee, aa, x[12], 8);
      bb = result[0];
      dd = result[1];
      result = RightRound5(aa, bb, cc, dd, ee, x[15], 5);
      aa = result[0];
      cc = result[1];
      result = RightRound5(ee, aa, bb, cc, dd, x[10], 12);
      ee = result[0];
      bb = result[1];
      result = RightRound5(dd, ee, aa, bb, cc, x[4], 9);
      dd = result[0];
      aa = result[1];
      result = RightRound5(cc, dd, ee, aa, bb, x[1], 12);
      cc = result[0];
      ee = result[1];
      result = RightRound5(bb, cc, dd, ee, aa, x[5], 5);
      bb = result[0];
      dd = result[1];
      result = RightRound5(aa, bb, cc, dd, ee, x[8], 14);
      aa = result[0];
      cc = result[1];
      result = RightRound5(ee, aa, bb, cc, dd, x[7], 6);
      ee = result[0];
      bb = result[1];
      result = RightRound5(dd, ee, aa, bb, cc, x[6], 8);
      dd = result[0];
      aa = result[1];
      result = RightRound5(cc, dd, ee, aa, bb, x[2], 13);
      cc = result[0];
      ee = result[1];
      result = RightRound5(bb, cc, dd, ee, aa, x[13], 6);
      bb = result[0];
      dd = result[1];
      result = RightRound5(aa, bb, cc, dd, ee, x[14], 5);
      aa = result[0];
      cc = result[1];
      result = RightRound5(ee, aa, bb, cc, dd, x[0], 15);
      ee = result[0];
      bb = result[1];
      result = RightRound5(dd, ee, aa, bb, cc, x[3], 13);
      dd = result[0];
      aa = result[1];
      result = RightRound5(cc, dd, ee, aa, bb, x[9], 11);
      cc = result[0];
      ee = result[1];
      result = RightRound5(bb, cc, dd, ee, aa, x[11], 11);
      bb = result[0];
      dd = result[1];

      // Mixes both lines into the chaining words with rotated indexing: each new state[i] adds the
      // old state[i + 1] to one left and one right register. The new state[0] is built in dd first
      // because state[1] is overwritten before it is needed; all sums wrap modulo 2^32.
      dd += c + state[1];
      state[1] = state[2] + d + ee;
      state[2] = state[3] + e + aa;
      state[3] = state[4] + a + bb;
      state[4] = state[0] + b + cc;
      state[0] = dd;
    }
    
    /// <summary>
    /// Reads four bytes starting at index as a little-endian unsigned word; index + 3 must lie
    /// inside data.
    /// </summary>
    private static uint ReadUInt32(byte[] data, int index) {
      return
        ((uint)data[index + 3] << 0x18) & 0xff000000 |
        ((uint)data[index + 2] << 0x10) & 0xff0000   |
        ((uint)data[index + 1] << 0x08) & 0xff00     |
        ((uint)data[index]) & 0xff;
    }

    /// <summary>
    /// Writes value as four little-endian bytes at index; the inverse of ReadUInt32, used to lay
    /// out the digest.
    /// </summary>
    private static void WriteUInt32(uint value, byte[] output, int index)     {
      output[index + 3] = (byte) ((value >> 24) & 0xff);
      output[index + 2] = (byte) ((value >> 16) & 0xff);
      output[index + 1] = (byte) ((value >> 8) & 0xff);
      output[index] = (byte) (value & 0xff);
    }

        /// <summary>
        /// Rotates left by bits. The right shift uses (32 - bits) &amp; 31, so bits 0 gives value |
        /// value = value. Shown callers pass amounts from 5 to 15.
        /// </summary>
        private static uint RotateLeft(uint value, uint bits) {
            return (value << (int)bits) | (value >> (int)((32u - bits) & 31u));
        }

    /// <summary>
    /// Bitwise parity of the three inputs; used by the first left group and the last right group.
    /// </summary>
    private static uint F1(uint x, uint y, uint z) {
      return ((x ^ y ^ z));
    }

    /// <summary>
    /// Chooses bits: where x is 1 the result takes y, and where x is 0 it takes z.
    /// </summary>
    private static uint F2(uint x, uint y, uint z) {
      return ((x & y) | (~x & z));
    }

    /// <summary>
    /// Used by the third group of both lines.
    /// </summary>
    private static uint F3(uint x, uint y, uint z) {
      return (x | ~y) ^ z;
    }

    /// <summary>
    /// Chooses with z as the selector: x where z is 1, y where z is 0.
    /// </summary>
    private static uint F4(uint x, uint y, uint z) {
      return (x & z) | (y & ~z);
    }

    /// <summary>
    /// Used by the last left group and the first right group.
    /// </summary>
    private static uint F5(uint x, uint y, uint z) {
      return x ^ (y | ~z);
    }

        /// <summary>
        /// One left-line step: a = rol(a + f(b,c,d) + x + constant, s) + e, then c = rol(c, 10),
        /// all in wrapping 32-bit arithmetic. The four left helpers that follow differ only in
        /// their function and constant; this first one adds no constant.
        /// </summary>
        private static uint[] LeftRound1(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F1(b, c, d) + x;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);
            return new uint[] { a, c };
        }

        private static uint[] LeftRound2(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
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

        /// <summary>
        /// First right-line step type; same shape as the left steps, but it uses F5 with the right
        /// line's first constant.
        /// </summary>
        private static uint[] RightRound1(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F5(b, c, d) + x + 0x50a28be6;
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

        private static uint[] RightRound3(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F3(b, c, d) + x + 0x6d703ef3;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);

            return new uint[] { a, c };
        }

        private static uint[] RightRound4(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F2(b, c, d) + x + 0x7a6d76e9;
            a = RotateLeft(a, s) + e;
            c = RotateLeft(c, 10);

            return new uint[] { a, c };
        }

        /// <summary>
        /// Last right-line step type: F1 and no additive constant, mirroring LeftRound1.
        /// </summary>
        private static uint[] RightRound5(uint a, uint b, uint c, uint d, uint e, uint x, uint s) {
            a += F1(b, c, d) + x;
            a = RotateLeft(a,s) + e;
            c = RotateLeft(c,10);

            return new uint[] { a, c };
        }
  }
}
