/*
 * Provides the block arithmetic used by the single-key transforms. This covers big-endian
 * conversion between bytes and 32-bit words, loading a 128-bit key as four words, and encrypting
 * or decrypting one 8-byte block in place for a given number of rounds. Encryption and decryption
 * only invert each other when both get the same key words and round count. The other static
 * helpers each read or set one framework property only when two small arguments combine to a fixed
 * value.
 */
using System.Net.Sockets;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Configuration;

namespace Codec
{
    internal sealed class XteaCore : ManagedCipher
    {

        /// <summary>
        /// Reads four bytes as a big-endian word, so bytes 01 02 03 04 give 0x01020304. The buffer
        /// must have four bytes from offset onward.
        /// </summary>
        private static uint ReadUInt32(byte[] buffer, int offset)
        {
            return (uint)buffer[offset] << 24 & 0xff000000 | (uint)buffer[offset + 1] << 16 & 0x00ff0000 | (uint)buffer[offset + 2] << 8 & 0x0000ff00 | (uint)buffer[offset + 3] & 0x000000ff;
        }

        /// <summary>
        /// Inverse of ReadUInt32. The most significant byte is written first, so a read followed by
        /// a write gives back the same bytes.
        /// </summary>
        private static void WriteUInt32(uint value, byte[] buffer, int offset)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Fills key[0..3] from keyBytes[0..15]. keyBytes must hold at least 16 bytes, and any
        /// bytes after the first 16 are ignored.
        /// </summary>
        internal static void LoadKey(byte[] keyBytes, uint[] key)
        {

            for (var i = 0; i < 4; i++)
            {

                key[i] = XteaCore.ReadUInt32(keyBytes, i * 4);

            }

        }

        /// <summary>
        /// Uses the TEA round shape. Each round adds delta to sum, mixes v1 into v0 with key[0] and
        /// key[1], then mixes the updated v0 into v1 with key[2] and key[3]. All arithmetic wraps
        /// modulo 2^32. If rounds is zero or negative, the block is written back unchanged.
        /// </summary>
        internal static void EncryptBlock(byte[] block, uint[] key, int rounds)
        {

            // 0x9E3779B9, the TEA constant. After round i, sum equals i times this value modulo
            // 2^32.
            var delta = 2654435769u;

            var sum = default(uint);
            var v0 = XteaCore.ReadUInt32(block, 0);
            var v1 = XteaCore.ReadUInt32(block, 4);

            for (var i = 0; i < rounds; i++)
            {

                sum += delta;
                v0 += ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
                v1 += ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);

            }

            XteaCore.WriteUInt32(v0, block, 0);
            XteaCore.WriteUInt32(v1, block, 4);

        }

        internal static void DecryptBlock(byte[] block, uint[] key, int rounds)
        {

            var delta = 2654435769u;

            var sum = default(uint);

            // Decryption starts from the sum that encryption reached after its last round. For 32
            // rounds this is 32 × 0x9E3779B9 = 0x13C6EF3720, which truncates to 0xC6EF3720. Other
            // round counts compute the same product with wrapping.
            switch (rounds)
            {
                case 32:
                    sum = 0xc6ef3720;
                    break;
                default:
                    sum = (uint)((int)delta * rounds);
                    break;
            }

            var v0 = XteaCore.ReadUInt32(block, 0);
            var v1 = XteaCore.ReadUInt32(block, 4);

            // Undoes the rounds in reverse order. v1 is restored first because encryption updated
            // it last, using that round's sum, and sum is stepped back only after both halves are
            // restored.
            for (var i = 0; i < rounds; i++)
            {

                v1 -= ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
                v0 -= ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
                sum -= delta;
            }

            XteaCore.WriteUInt32(v0, block, 0);
            XteaCore.WriteUInt32(v1, block, 4);

        }

        /// <summary>
        /// Returns algorithm.HashSize only when seed XOR selector equals 10, for example selector 8
        /// and seed 2. Otherwise it returns 10.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static int GetHashSize<T0>(T0 algorithm, int selector, short seed) where T0 : System.Security.Cryptography.HashAlgorithm
        {

            var result = default(int);

            for (var pass = 0; pass < 1; pass++)
            {
                switch ((seed ^ selector) - 10 ^ pass)
                {
                    case 0:
                        result = algorithm.HashSize;
                        break;
                    default:
                        result = 10;
                        break;
                }
            }

            return result;

        }


        [System.Security.SecuritySafeCritical]
        internal static object GetConfigSection<T0>(T0 sectionName, short selector, char seed) where T0 : class
        {
            var result = default(object);

            for (var pass = 0; pass < 1; pass++)
            {
                switch ((selector ^ seed) - 63 ^ pass)
                {
                    case 0:
                        result = System.Configuration.ConfigurationSettings.GetConfig((string)(object)sectionName);
                        break;
                    default:
                        result = null;
                        break;
                }
            }

            return result;
        }


        [System.Security.SecuritySafeCritical]
        internal static void SetChecked<T0>(T0 checkBox, bool isChecked, char seed, int selector) where T0 : System.Windows.Forms.CheckBox
        {
            var step = default(int);

            for (var pass = 0; pass < 1; pass++)
            {
                switch ((selector ^ seed) - 27 ^ step)
                {
                    case 0:

                        checkBox.Checked = isChecked;
                        step++;
                        break;
                    default:
                        step = 0;
                        break;
                }
            }

        }

        /// <summary>
        /// Returns the certificate's public key bytes only when selector XOR seed equals 120, for
        /// example 112 and 8. Otherwise it returns null.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static byte[] GetPublicKeyBytes<T0>(T0 certificate, short selector, short seed) where T0 : System.Security.Cryptography.X509Certificates.X509Certificate
        {
            var result = default(object);

            for (var pass = 0; pass < 1; pass++)
            {
                switch ((selector ^ seed) - 120 ^ pass)
                {
                    case 0:
                        result = certificate.GetPublicKey();
                        break;
                    default:
                        result = null;
                        break;
                }
            }

            return result as byte[];
        }

    }

}
