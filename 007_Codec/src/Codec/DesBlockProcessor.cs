/*
 * Runs a three-stage transform over one 8-byte block in place. The bytes are packed little-endian
 * into two 32-bit words, passed through three KeyLoader calls with three subkey arrays, and
 * unpacked back. DecryptBlock mirrors EncryptBlock by taking the keys in reverse order with the
 * two KeyLoader routines swapped. A further wrapper finishes a hash over a buffer.
 */
namespace Codec {
    using System.Security;
    using System.Security.Cryptography;

    internal sealed class DesBlockProcessor : XteaAlgorithm {
        internal static void EncryptBlock(byte[] block, uint[] key1, uint[] key2, uint[] key3) {
            uint[] words = new uint[2];
            int i, j = 0;
            for (i = 0; i < 2; i++) {
                // C# evaluates operands left to right, so the four j++ read consecutive bytes;
                // bytes 01 02 03 04 give 0x04030201. Only the first 8 bytes of block are read.
                words[i] = (uint)(block[j++] & 0xff | block[j++] << 8 & 0xff00 | block[j++] << 16 & 0xff0000) | (uint)block[j++] << 24 & 0xff000000;
            }
            KeyLoader.Ⴅ(words, key1);
            KeyLoader.Ⴈ(words, key2);
            KeyLoader.Ⴅ(words, key3);
            // Writes each word back low byte first, undoing the packing above, so the block is
            // overwritten with the result.
            for (i = j = 0; i < 2; i++) {
                block[j++] = (byte)words[i];
                block[j++] = (byte)(words[i] >> 8);
                block[j++] = (byte)(words[i] >> 16);
                block[j++] = (byte)(words[i] >> 24);
            }
        }

        internal static void DecryptBlock(byte[] block, uint[] key1, uint[] key2, uint[] key3) {
            uint[] words = new uint[2];
            int i, j = 0;
            for (i = 0; i < 2; i++) {
                words[i] = (uint)(block[j++] & 0xff | block[j++] << 8 & 0xff00 | block[j++] << 16 & 0xff0000) | (uint)block[j++] << 24 & 0xff000000;
            }
            // Starts with key3, the reverse of EncryptBlock's key order.
            KeyLoader.Ⴈ(words, key3);
            KeyLoader.Ⴅ(words, key2);
            KeyLoader.Ⴈ(words, key1);
            for (i = j = 0; i < 2; i++) {
                block[j++] = (byte)words[i];
                block[j++] = (byte)(words[i] >> 8);
                block[j++] = (byte)(words[i] >> 16);
                block[j++] = (byte)(words[i] >> 24);
            }
        }

        public DesBlockProcessor() {  }

        [System.Security.SecuritySafeCritical]
        static DesBlockProcessor() { ResourceDecoder.RegisterResourceResolver(); }

        [System.Security.SecuritySafeCritical]
        internal static byte[] TransformLastBlock<T0>(T0 hash, byte[] buffer, int offset, int count, char tag1, short tag2) where T0 : HashAlgorithm {
            return hash.TransformFinalBlock(buffer, offset, count);
        }

        internal sealed class KeyContext {
            internal uint[] Subkeys;
            internal KeyContext() {
            }
        }
    }
}
