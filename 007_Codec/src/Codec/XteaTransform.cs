/*
 * Encrypts and decrypts a byte block in place with the XXTEA round structure: the block is read as
 * big-endian 32-bit words, each word is altered by Mix using its neighbours, a running sum of
 * Delta and one of four key words, and the words are written back. DecryptBlock undoes
 * EncryptBlock by running the same rounds in reverse order with the sum counting down. The
 * remaining generic helpers each forward a single call to a Windows Forms control or to
 * File.WriteAllText.
 */
using System.IO;
using System.Windows.Forms;
using System.Security;
namespace Codec { 
  sealed class XteaTransform : TeaCryptoService{ 
    const uint Delta = 0x9e3779b9;

    /// <summary>
    /// Builds a big-endian word, so bytes 01 02 03 04 at offset give 0x01020304.
    /// </summary>
    static uint ReadWord(byte[] data, int offset) { 
      return ((uint)data[offset] << 24) & 0xFF000000u
        | ((uint)data[offset + 1] << 16) & 0x00FF0000u
        | ((uint)data[offset + 2] << 8) & 0x0000FF00u
        | data[offset + 3] & 0x000000FFu;
    } 

    /// <summary>
    /// Inverse of ReadWord: the most significant byte goes first.
    /// </summary>
    static void WriteWord(uint value, byte[] data, int offset) { 
      data[offset] = (byte)(value >> 24);
      data[offset + 1] = (byte)(value >> 16);
      data[offset + 2] = (byte)(value >> 8);
      data[offset + 3] = (byte)value;
    } 

    /// <summary>
    /// The key index (index &amp; 3) ^ selector always falls in 0..3, so key needs at least four
    /// words.
    /// </summary>
    static uint Mix(uint z, uint y, uint sum, uint[] key, int index, uint selector) { 
      return ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (key[(int)((uint)(index & 3) ^ selector)] ^ z));
    } 

    /// <summary>
    /// Reads exactly four words, so data needs at least 16 bytes and words at least four slots.
    /// </summary>
    internal static void ReadBlockWords(byte[] data, uint[] words) { 
      for (int i = 0; i < 4; i++)
        words[i] = ReadWord(data, i * 4);
    } 

    internal static void EncryptBlock(byte[] data, uint[] key) { 
      // Trailing bytes beyond a multiple of four are left unchanged; fewer than four bytes make
      // count zero and the next line divides by zero.
      int count = data.Length >> 2;
      // A 16-byte block gives count 4 and 52 / 4 + 6 = 19 rounds.
      int rounds = 52 / count + 6;
      uint sum = 0;
      uint[] words = new uint[count];
      for (int i = 0; i < words.Length; i++)
        words[i] = ReadWord(data, i * 4);
      // The words form a ring, so the first update mixes in the last word as its left neighbour.
      uint z = words[count - 1];
      uint y;
      while (rounds > 0) {
        sum += Delta;
        // Two bits of the sum vary which key word each position uses from round to round.
        uint selector = sum >> 2 & 3;
        int index;
        for (index = 0; index < count - 1; index++) {
          y = words[index + 1];
          words[index] += Mix(z, y, sum, key, index, selector);
          z = words[index];
        }
        y = words[0];
        // The last word takes the first word as its right neighbour, closing the ring.
        words[count - 1] += Mix(z, y, sum, key, index, selector);
        z = words[count - 1];
        rounds--;
      }
      for (int i = 0; i < count; i++)
        WriteWord(words[i], data, i * 4);
    } 

    internal static void DecryptBlock(byte[] data, uint[] key) { 
      int count = data.Length >> 2;
      int rounds = 52 / count + 6;
      // Starts at the sum the last encryption round used, wrapping modulo 2^32, so the loop stops
      // after exactly rounds subtractions.
      uint sum = Delta * (uint)rounds;
      uint[] words = new uint[count];
      for (int i = 0; i < words.Length; i++)
        words[i] = ReadWord(data, i * 4);
      uint y = words[0];
      uint z;
      while (sum != 0) {
        uint selector = sum >> 2 & 3;
        int index;
        // Walks the words from last to first, undoing the encryption updates in reverse order.
        for (index = count - 1; index > 0; index--) {
          z = words[index - 1];
          words[index] -= Mix(z, y, sum, key, index, selector);
          y = words[index];
        }
        z = words[count - 1];
        words[0] -= Mix(z, y, sum, key, index, selector);
        y = words[0];
        sum -= Delta;
      }
      for (int i = 0; i < count; i++)
        WriteWord(words[i], data, i * 4);
    } 

    [SecuritySafeCritical] 
    internal static void SuspendControlLayout<T0>(T0 control, char marker, short seed) where T0 : Control { 
      control.SuspendLayout();
    } 

    [SecuritySafeCritical] 
    internal static void SetPasswordMask<T0>(T0 textBox, bool useSystemPasswordChar, char marker, char seed) where T0 : TextBox { 
      textBox.UseSystemPasswordChar = useSystemPasswordChar;
    } 

    [SecuritySafeCritical] 
    internal static ListView.SelectedListViewItemCollection GetSelectedItems<T0>(T0 listView, int seed, char marker) where T0 : ListView { 
      return listView.SelectedItems;
    } 

    [SecuritySafeCritical] 
    internal static ListViewItem.ListViewSubItemCollection GetSubItems<T0>(T0 item, char marker, int seed) where T0 : ListViewItem { 
      return item.SubItems;
    } 

    [SecuritySafeCritical] 
    internal static void WriteTextFile<T0, T1>(T1 e, T0 p, int seed, char marker) where T0 : class where T1 : class { 
      System.IO.File.WriteAllText((string)(object)e, (string)(object)p);
    } 

    [SecuritySafeCritical] 
    internal static void SetBorderStyle<T0>(T0 grid, BorderStyle borderStyle, int seed, int marker) where T0 : DataGridView { 
      grid.BorderStyle = borderStyle;
    } 
  } 
} 
