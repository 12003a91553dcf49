/*
 * Encrypts or decrypts a whole byte array in place as a single block of big-endian 32-bit words
 * under a four-word key. LoadKey turns 16 key bytes into the words that both block methods index.
 * EncryptBlocks and DecryptBlocks read the data into words, run the same number of mixing rounds
 * forward or backward, and write the words back over the input.
 */
namespace Ciphers {
  internal sealed class TeaCore : TeaCoreBase {
    private const uint Delta = 2654435769U;

    private static uint ReadUInt32(byte[] data, int offset) {
      // Big-endian: bytes 01 02 03 04 give 0x01020304.
      return (uint) data[offset] << 24 | (uint) data[offset + 1] << 16 | (uint) data[offset + 2] << 8 | data[offset + 3];
    }

    private static void WriteUInt32(uint value, byte[] data, int offset) {
      data[offset] = (byte) (value >> 24);
      data[offset + 1] = (byte) (value >> 16);
      data[offset + 2] = (byte) (value >> 8);
      data[offset + 3] = (byte) value;
    }

    internal static void LoadKey(byte[] key, uint[] keyWords) {
      for (int i = 0; i < 4; i++)
        keyWords[i] = ReadUInt32(key, i * 4);
    }

    internal static void EncryptBlocks(byte[] data, uint[] key) {
      // Only whole words are processed, so trailing bytes past a multiple of four stay unchanged.
      // Fewer than four bytes give zero here, and the next line then divides by zero.
      int length = data.Length >> 2;
      // Shorter data gets more rounds: 8 bytes give 2 words and 52/2+6 = 32 rounds.
      int rounds = 52 / length + 6;
      uint sum = 0U;
      uint[] values = new uint[length];
      for (int i = 0; i < values.Length; i++)
        values[i] = ReadUInt32(data, i * 4);
      uint z = values[length - 1];
      uint y;
      while (rounds > 0) {
        sum += Delta;
        // Together with the word index's low two bits, e picks which key word is mixed in at each
        // step.
        uint e = sum >> 2 & 3U;
        int index;
        for (index = 0; index < length - 1; index++) {
          y = values[index + 1];
          values[index] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(index & 3) ^ (int) e] ^ z);
          z = values[index];
        }
        y = values[0];
        values[length - 1] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(index & 3) ^ (int) e] ^ z);
        z = values[length - 1];
        rounds--;
      }
      for (int i = 0; i < length; i++)
        WriteUInt32(values[i], data, i * 4);
    }

    internal static void DecryptBlocks(byte[] data, uint[] key) {
      int length = data.Length >> 2;
      int rounds = 52 / length + 6;
      // Starts from the sum that encryption ended with, so subtracting Delta once per pass reaches
      // zero after exactly that many passes.
      uint sum = Delta * (uint) rounds;
      uint[] values = new uint[length];
      for (int i = 0; i < values.Length; i++)
        values[i] = ReadUInt32(data, i * 4);
      uint y = values[0];
      uint z;
      do {
        uint e = sum >> 2 & 3U;
        int index;
        // Walks the words in reverse order, undoing each step of the encryption loop.
        for (index = length - 1; index > 0; index--) {
          z = values[index - 1];
          values[index] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(index & 3) ^ (int) e] ^ z);
          y = values[index];
        }
        z = values[length - 1];
        values[0] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(index & 3) ^ (int) e] ^ z);
        y = values[0];
        sum -= Delta;
      } while (sum != 0U);
      for (int i = 0; i < length; i++)
        WriteUInt32(values[i], data, i * 4);
    }
  }
}
