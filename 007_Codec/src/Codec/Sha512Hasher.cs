/*
 * Computes a 512-bit digest using the SHA-512 block structure, as a HashAlgorithm subclass.
 * HashCore copies input bytes into a 128-byte buffer, keeps a 128-bit count of bits taken in, and
 * calls ProcessBlock each time the buffer fills. ProcessBlock expands the block into 80 schedule
 * words and runs 80 rounds that are added into the eight chaining words. HashFinal has PadMessage
 * append a 0x80 byte, zeros and the big-endian bit count, then writes the chaining words out
 * big-endian. Initialize resets the counts and chaining words for another message, and CopyStateTo
 * and Clone duplicate a hash in progress.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
  internal class Sha512Hasher : HashAlgorithm {
    /// <summary>
    /// Per-round constants, filled by the static constructor and indexed by round number 0 to 79 in
    /// ProcessBlock.
    /// </summary>
    public static ulong[] RoundConstants;
    /// <summary>
    /// The eight 64-bit chaining words; ProcessBlock adds each block's result into them and
    /// HashFinal serializes them as the digest.
    /// </summary>
    protected ulong[] StateWords;
    private byte[] buffer;
    /// <summary>
    /// High half of the 128-bit message length in bits; it is incremented only when bitCountLow
    /// wraps to zero.
    /// </summary>
    private ulong bitCountHigh;
    private ulong bitCountLow;
    /// <summary>
    /// When set, HashFinal skips padding and re-emits the current chaining words.
    /// </summary>
    private bool isFinalized;
    /// <summary>
    /// Count is the number of bytes in buffer (0 to 128); IsValid is set once the 128-bit bit count
    /// wraps, after which HashCore takes no more input.
    /// </summary>
    private XteaCompatAlgorithm.ParseState state;
    public Sha512Hasher() {
      this.state = new XteaCompatAlgorithm.ParseState();
      this.StateWords = new ulong[8];
      this.state.Count = 0;
      this.buffer = new byte[128];
      this.bitCountHigh = 0;
      this.bitCountLow = 0;
      this.isFinalized = false;
      this.state.IsValid = false;
      this.HashSizeValue = 512;
      try {
        TripleStage.InitializeHash<HashAlgorithm>(this, 'Ȳ', 546);
      }
      catch (Exception) {
      }
    }
    /// <summary>
    /// The target's arrays must already have this instance's sizes (8 words, 128 bytes), since only
    /// elements are copied.
    /// </summary>
    protected void CopyStateTo(Sha512Hasher target) {
      int index;
      for (index = 0; index < this.StateWords.Length; index++)
        target.StateWords[index] = StateWords[index];
      target.state.Count = this.state.Count;
      for (index = 0; index < this.buffer.Length; index++)
        target.buffer[index] = buffer[index];
      target.bitCountHigh = this.bitCountHigh;
      target.bitCountLow = this.bitCountLow;
      target.isFinalized = this.isFinalized;
      target.state.IsValid = this.state.IsValid;
    }
    /// <summary>
    /// Builds a fresh hasher and copies all state into it, so the copy can continue the same
    /// message independently.
    /// </summary>
    public virtual object Clone() {
      Sha512Hasher copy = new Sha512Hasher();
      this.CopyStateTo(copy);
      object result = copy as Sha512Hasher;
      return result;
    }
    /// <summary>
    /// Must run before hashing a new message: HashFinal zeroes the counts and buffer but leaves the
    /// chaining words holding the old digest.
    /// </summary>
    public override void Initialize() {
      this.bitCountLow = 0;
      this.bitCountHigh = 0;
      this.state.Count = 0;
      this.StateWords[0]=7640891576956012808L;
      this.StateWords[1]=13503953896175478587L;
      this.StateWords[2]=4354685564936845355L;
      this.StateWords[3]=11912009170470909681L;
      this.StateWords[4]=5840696475078001361L;
      this.StateWords[5]=11170449401992604703L;
      this.StateWords[6]=2270897969802886507L;
      this.StateWords[7]=6620516959819538809L;
      this.isFinalized = false;
      this.state.IsValid = false;
    }
    private ulong RotateRight(ulong value, int bits) {
      return (value >> bits) | (value << 64 - bits);
    }
    /// <summary>
    /// Padding runs at most once; the buffer and bit counts are then cleared so no message data
    /// remains.
    /// </summary>
    protected override byte[] HashFinal() {
      int index;
      if (!this.isFinalized)
        this.PadMessage();
      for (index = 0; index < this.buffer.Length; index++)
        this.buffer[index] = 0;
      this.bitCountLow = 0;
      this.bitCountHigh = 0;
      this.isFinalized = true;
      this.HashValue = new byte[this.HashSizeValue / 8];
      // Big-endian output: index 9 reads word 1 (9 >> 3) shifted right by (7 - 1) * 8 = 48, i.e.
      // its second most significant byte.
      for (index = 0; index < this.HashValue.Length; index++)
        this.HashValue[index] = (byte)(this.StateWords[index >> 3] >> ((7 - (index & 7)) << 3));
      return this.HashValue;
    }
    protected override void HashCore(byte[] array, int ibStart, int cbSize) {
      if (array == null)
        throw new System.ArgumentNullException(TripleDesTransform.DecodeString(null, 424076661, 3, typeof(TypeMarker)));
      // Every byte adds 8 to the bit count; when bitCountLow wraps from 2^64 - 8 to 0, the carry
      // goes into bitCountHigh.
      while (cbSize > 0 && !this.state.IsValid) {
        cbSize--;
        this.buffer[this.state.Count++] = array[ibStart++];
        this.bitCountLow += 8;
        if (this.bitCountLow == 0) {
          this.bitCountHigh++;
          if (this.bitCountHigh == 0)
            this.state.IsValid = true;
        }
        // A full block is compressed at once, and ProcessBlock resets Count to 0 so the next byte
        // lands at buffer[0].
        if (this.state.Count == 128)
          this.ProcessBlock();
      }
    }
    private void ProcessBlock() {
      ulong[] w = new ulong[80];
      int t;
      // Packs each 8 buffer bytes big-endian into one word, e.g. bytes 01 02 03 04 05 06 07 08
      // give 0x0102030405060708.
      for (t = 0; t < 16; t++) {
        w[t] = ((ulong)buffer[t * 8] << 56) & 18374686479671623680;
        w[t] |= ((ulong)buffer[(t * 8) + 1] << 48) & 71776119061217280;
        w[t] |= ((ulong)buffer[(t * 8) + 2] << 40) & 280375465082880;
        w[t] |= ((ulong)buffer[(t * 8) + 3] << 32) & 1095216660480;
        w[t] |= ((ulong)buffer[(t * 8) + 4] << 24) & 4278190080;
        w[t] |= ((ulong)buffer[(t * 8) + 5] << 16) & 16711680;
        w[t] |= ((ulong)buffer[(t * 8) + 6] << 8) & 65280;
        w[t] |= ((ulong)buffer[(t * 8) + 7]) & 255;
      }
      // Extends the 16 message words to 80, each mixing four earlier words through rotate/shift
      // functions.
      for(t = 16; t < 80; t++){
        ulong s0 = this.RotateRight(w[t - 15], 1) ^ this.RotateRight(w[t - 15], 8) ^ (w[t - 15] >> 7);
        ulong s1 = this.RotateRight(w[t - 2], 19) ^ this.RotateRight(w[t - 2], 61) ^ (w[t - 2] >> 6);
        w[t] = w[t - 16] + s0 + w[t - 7] + s1;
      }
      ulong a = this.StateWords[0];
      ulong b = this.StateWords[1];
      ulong c = this.StateWords[2];
      ulong d = this.StateWords[3];
      ulong e = this.StateWords[4];
      ulong f = this.StateWords[5];
      ulong g = this.StateWords[6];
      ulong h = this.StateWords[7];
      for(t = 0; t < 80; t++){
        ulong sum = this.RotateRight(a, 28) ^ this.RotateRight(a, 34) ^ this.RotateRight(a, 39);
        // Majority of a, b and c: each bit takes the value held by at least two of the three
        // inputs.
        ulong choice = (a & b) ^ (a & c) ^ (b & c);
        ulong temp2 = sum + choice;
        sum = this.RotateRight(e, 14) ^ this.RotateRight(e, 18) ^ this.RotateRight(e, 41);
        // Bitwise select: where e has a 1 the bit comes from f, otherwise from g.
        choice = (e & f) ^ (~e & g);
        ulong temp1 = h + sum + choice + RoundConstants[t] + w[t];
        h = g;
        g = f;
        f = e;
        e = d + temp1;
        d = c;
        c = b;
        b = a;
        a = temp1 + temp2;
      }
      // Adds the working variables back into the chaining words, so each block builds on all
      // earlier ones.
      this.StateWords[0] += a;
      this.StateWords[1] += b;
      this.StateWords[2] += c;
      this.StateWords[3] += d;
      this.StateWords[4] += e;
      this.StateWords[5] += f;
      this.StateWords[6] += g;
      this.StateWords[7] += h;
      this.state.Count = 0;
    }
    private void PadMessage() {
      // From 112 bytes on, the 0x80 marker and the 16-byte length cannot both fit, so this block
      // is filled with zeros and compressed, and a second block of zeros carries the length. At
      // Count 111, the marker goes at 111 and the length still fits at 112 to 127 in a single
      // block.
      if (this.state.Count > 111) {
        this.buffer[this.state.Count++] = 128;
        while (this.state.Count < 128)
          this.buffer[this.state.Count++] = 0;
        this.ProcessBlock();
        while (this.state.Count < 112)
          this.buffer[this.state.Count++] = 0;
      }
      else {
        this.buffer[this.state.Count++] = 128;
        while (this.state.Count < 112)
          this.buffer[this.state.Count++] = 0;
      }
      // The 128-bit bit count is stored big-endian in the last 16 bytes, high half first.
      this.buffer[112] = (byte)(this.bitCountHigh >> 56);
      this.buffer[113] = (byte)(this.bitCountHigh >> 48);
      this.buffer[114] = (byte)(this.bitCountHigh >> 40);
      this.buffer[115] = (byte)(this.bitCountHigh >> 32);
      this.buffer[116] = (byte)(this.bitCountHigh >> 24);
      this.buffer[117] = (byte)(this.bitCountHigh >> 16);
      this.buffer[118] = (byte)(this.bitCountHigh >> 8);
      this.buffer[119] = (byte)this.bitCountHigh;
      this.buffer[120] = (byte)(this.bitCountLow >> 56);
      this.buffer[121] = (byte)(this.bitCountLow >> 48);
      this.buffer[122] = (byte)(this.bitCountLow >> 40);
      this.buffer[123] = (byte)(this.bitCountLow >> 32);
      this.buffer[124] = (byte)(this.bitCountLow >> 24);
      this.buffer[125] = (byte)(this.bitCountLow >> 16);
      this.buffer[126] = (byte)(this.bitCountLow >> 8);
      this.buffer[127] = (byte)this.bitCountLow;
      this.ProcessBlock();
    }
    static Sha512Hasher() {
      nsoftware.ZenviRio.EditUser.EnsureInitialized();
      RoundConstants = new ulong[80]{
        4794697086780616226,
        8158064640168781261,
        13096744586834688815,
        16840607885511220156,
        4131703408338449720,
        6480981068601479193,
        10538285296894168987,
        12329834152419229976,
        15566598209576043074,
        1334009975649890238,
        2608012711638119052,
        6128411473006802146,
        8268148722764581231,
        9286055187155687089,
        11230858885718282805,
        13951009754708518548,
        16472876342353939154,
        17275323862435702243,
        1135362057144423861,
        2597628984639134821,
        3308224258029322869,
        5365058923640841347,
        6679025012923562964,
        8573033837759648693,
        10970295158949994411,
        12119686244451234320,
        12683024718118986047,
        13788192230050041572,
        14330467153632333762,
        15395433587784984357,
        489312712824947311,
        1452737877330783856,
        2861767655752347644,
        3322285676063803686,
        5560940570517711597,
        5996557281743188959,
        7280758554555802590,
        8532644243296465576,
        9350256976987008742,
        10552545826968843579,
        11727347734174303076,
        12113106623233404929,
        14000437183269869457,
        14369950271660146224,
        15101387698204529176,
        15463397548674623760,
        17586052441742319658,
        1182934255886127544,
        1847814050463011016,
        2177327727835720531,
        2830643537854262169,
        3796741975233480872,
        4115178125766777443,
        5681478168544905931,
        6601373596472566643,
        7507060721942968483,
        8399075790359081724,
        8693463985226723168,
        9568029438360202098,
        10144078919501101548,
        10430055236837252648,
        11840083180663258601,
        13761210420658862357,
        14299343276471374635,
        14566680578165727644,
        15097957966210449927,
        16922976911328602910,
        17689382322260857208,
        500013540394364858,
        748580250866718886,
        1242879168328830382,
        1977374033974150939,
        2944078676154940804,
        3659926193048069267,
        4368137639120453308,
        4836135668995329356,
        5532061633213252278,
        6448918945643986474,
        6902733635092675308,
        7801388544844847127
      };
    }
  }
}
