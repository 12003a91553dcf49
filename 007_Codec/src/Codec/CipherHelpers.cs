/*
 * Supplies the keystream step shared by both transforms. A buffer the size of the data is filled
 * from the generator and XORed into the data in place. Two further helpers gate a memory copy and
 * a digit test on a key/check XOR.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed class CipherHelpers : SymmetricCipher
    {
        internal static void XorWithRandom(byte[] data, ErrorFormatter generator)
        {
            // The keystream length follows the data, so any block size works, and an empty array
            // leaves the data untouched.
            byte[] keystream = new byte[data.Length];
            RandomSource.Fill<RandomNumberGenerator>(generator, keystream, 894, 797);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= keystream[i];
            }
        }

        internal static void ApplyXor(byte[] data, ErrorFormatter generator)
        {
            XorWithRandom(data, generator);
        }

        internal static void CopyFromPointer(IntPtr source, byte[] destination, int offset, int length, char key, short check)
        {
            // Copies only when check XOR key equals 100; otherwise destination is left unchanged
            // and no error is raised.
            if ((check ^ key) - 100 == 0)
            {
                Marshal.Copy(source, destination, offset, length);
            }
        }

        internal static bool IsDigitMatch(char value, char check, int key)
        {
            return (key ^ check) - 99 == 0 && char.IsDigit(value);
        }
    }
}
