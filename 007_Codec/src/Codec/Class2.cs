/*
 * Implements a TEA/XTEA-style 64-bit block cipher and fits it into the .NET symmetric-cipher
 * pattern of an algorithm object plus ICryptoTransform workers. TeaCryptoService fixes 128-bit
 * keys and 64-bit blocks, makes random keys and IVs, and builds a TeaEncryptor or TeaDecryptor.
 * Each worker turns the key into four 32-bit words once, then runs every block through
 * XteaTransform. TeaAlgorithm holds big-endian word helpers and round loops with a variant switch.
 * Each class also has static helpers that make one framework call only when two passed numbers XOR
 * to a set value, and a static constructor that calls ResourceDecoder.RegisterResourceResolver.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class TeaAlgorithm : XteaAlgorithm
    {
        private static uint ReadUInt32(byte[] buffer, int offset)
        {
            // Reads four bytes as a big-endian word, so bytes 01 02 03 04 give 0x01020304. The
            // caller must leave at least four bytes from offset.
            return (uint)buffer[offset] << 24 & 4278190080U
                | (uint)buffer[offset + 1] << 16 & 16711680U
                | (uint)buffer[offset + 2] << 8 & 65280U
                | buffer[offset + 3] & 255U;
        }

        /// <summary>
        /// Inverse of ReadUInt32: stores the most significant byte first, and the byte casts drop
        /// the higher bits.
        /// </summary>
        private static void WriteUInt32(uint value, byte[] buffer, int offset)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Needs at least 16 source bytes and a target of at least four words, for example a
        /// 128-bit key turned into four key words.
        /// </summary>
        internal static void ConvertBytesToUInt32Array(byte[] source, uint[] target)
        {
            for (int i = 0; i < 4; i++)
            {
                target[i] = ReadUInt32(source, i * 4);
            }
        }

        /// <summary>
        /// Enciphers the first eight bytes of data in place, treating them as two big-endian words.
        /// Key must hold four words, because the indices are masked with 3.
        /// </summary>
        internal static void EncryptBlock(byte[] data, uint[] key, int rounds, int variant)
        {
            // The TEA delta constant 0x9E3779B9. Sum grows by it once per round and wraps modulo
            // 2^32.
            uint delta = 2654435769U;
            uint sum = 0U;
            uint v0 = ReadUInt32(data, 0);
            uint v1 = ReadUInt32(data, 4);

            // A nonzero variant adds v1 to the shifted mix before XOR with the key term, as in
            // XTEA. Zero instead adds v1 to the right-shifted value only, so the two variants give
            // different ciphertexts and must match between encryption and decryption.
            if (variant != 0)
            {
                for (int i = 0; i < rounds; i++)
                {
                    // The first half-round picks its key word from the low two bits of sum. The
                    // second half-round, after the delta step, picks it from bits 11 and 12.
                    v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key[sum & 3U]);
                    sum += delta;
                    v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key[(sum >> 11) & 3U]);
                }
            }
            else
            {
                for (int i = 0; i < rounds; i++)
                {
                    v0 += (v1 << 4) ^ ((v1 >> 5) + v1) ^ (sum + key[sum & 3U]);
                    sum += delta;
                    v1 += (v0 << 4) ^ ((v0 >> 5) + v0) ^ (sum + key[(sum >> 11) & 3U]);
                }
            }

            WriteUInt32(v0, data, 0);
            WriteUInt32(v1, data, 4);
        }

        /// <summary>
        /// Undoes EncryptBlock only when rounds, key and variant are all the same as for
        /// encryption.
        /// </summary>
        internal static void DecryptBlock(byte[] data, uint[] key, int rounds, int variant)
        {
            uint delta = 2654435769U;
            // Starts sum where encryption ended. For 32 rounds, 0xC6EF3720 equals delta times 32
            // wrapped to 32 bits, the same value the other branch computes.
            uint sum = rounds == 32 ? 3337565984U : unchecked(delta * (uint)rounds);
            uint v0 = ReadUInt32(data, 0);
            uint v1 = ReadUInt32(data, 4);

            // Runs the encryption steps in reverse order: v1 first, then the sum step, then v0.
            if (variant != 0)
            {
                for (int i = 0; i < rounds; i++)
                {
                    v1 -= (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key[(sum >> 11) & 3U]);
                    sum -= delta;
                    v0 -= (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key[sum & 3U]);
                }
            }
            else
            {
                for (int i = 0; i < rounds; i++)
                {
                    v1 -= (v0 << 4) ^ ((v0 >> 5) + v0) ^ (sum + key[(sum >> 11) & 3U]);
                    sum -= delta;
                    v0 -= (v1 << 4) ^ ((v1 >> 5) + v1) ^ (sum + key[sum & 3U]);
                }
            }

            WriteUInt32(v0, data, 0);
            WriteUInt32(v1, data, 4);
        }

        public TeaAlgorithm()
        {
        }

        [SecuritySafeCritical]
        static TeaAlgorithm()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        [SecuritySafeCritical]
        internal static int ParseIntegerValue<T0>(T0 value, short check, int key) where T0 : class
        {
            // Parses value as an integer only when key XOR check is 26. Otherwise it returns key
            // unchanged. A non-string value fails at the cast.
            if ((key ^ check) == 26)
            {
                return int.Parse((string)(object)value);
            }
            return key;
        }

        [SecuritySafeCritical]
        internal static void SetSelectionMode<T0>(T0 grid, DataGridViewSelectionMode selectionMode, char check, int key) where T0 : DataGridView
        {
            // Sets the grid's selection mode only when check XOR key is 119. Otherwise it does
            // nothing.
            if ((check ^ key) == 119)
            {
                grid.SelectionMode = selectionMode;
            }
        }
    }

    internal class TeaCryptoService : KeyedCipherBase
    {
        public TeaCryptoService()
        {
            // Only 128-bit keys are legal. Block sizes may range from 64 bits upward in 32-bit
            // steps.
            LegalKeySizesValue = new KeySizes[]
            {
                new KeySizes(128, 128, 0)
            };
            LegalBlockSizesValue = new KeySizes[]
            {
                new KeySizes(64, 2147483615, 32)
            };
            BlockSizeValue = 64;
            FeedbackSizeValue = 64;
            KeySizeValue = 128;
            ModeValue = CipherMode.CBC;
            // No padding, so callers must supply input that is already a whole number of 8-byte
            // blocks.
            PaddingValue = PaddingMode.None;
        }

        public override void GenerateKey()
        {
            // KeySizeValue is 128 bits, so this asks BigNumberOps.RandomBytes for 16 bytes.
            SetKey(BigNumberOps.RandomBytes(KeySizeValue / 8));
        }

        public override void GenerateIV()
        {
            // The IV length follows the 64-bit feedback size, which is 8 bytes.
            SetIV(BigNumberOps.RandomBytes(FeedbackSizeValue / 8));
        }

        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            object decryptor = new TeaDecryptor(rgbKey, rgbIV, ModeValue, PaddingValue);
            return decryptor as ICryptoTransform;
        }

        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            object encryptor = new TeaEncryptor(rgbKey, rgbIV, ModeValue, PaddingValue);
            return encryptor as ICryptoTransform;
        }

        [SecuritySafeCritical]
        static TeaCryptoService()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        [SecuritySafeCritical]
        internal static object ReadStructure<T0>(IntPtr pointer, T0 structureType, short check, short key) where T0 : Type
        {
            // Marshals a structure from pointer only when check XOR key is 75. Otherwise it
            // returns null.
            if ((check ^ key) == 75)
            {
                return Marshal.PtrToStructure(pointer, (Type)structureType);
            }
            return null;
        }

        [SecuritySafeCritical]
        internal static string DecodeText<T0>(T0 encoding, byte[] bytes, int index, int count, int check, char key) where T0 : Encoding
        {
            // Decodes the byte range only when check XOR key is 30. Otherwise it returns null.
            if ((check ^ key) == 30)
            {
                return encoding.GetString(bytes, index, count);
            }
            return null;
        }
    }

    internal sealed class TeaEncryptor : CipherTransformBase
    {
        /// <summary>
        /// Four key words, filled once in the constructor and reused for every block.
        /// </summary>
        private uint[] keyWords = new uint[4];

        internal TeaEncryptor(byte[] key, byte[] iv, CipherMode cipherMode, PaddingMode paddingMode) : base(iv, iv.Length, iv.Length, cipherMode, paddingMode)
        {
            // Converts the key once here, so ProcessBlock only runs the round function on each
            // block.
            XteaTransform.ReadBlockWords(key, this.keyWords);
            canTransformMultipleBlocks = true;
            canReuseTransform = true;
        }

        protected override void ProcessBlock()
        {
            XteaTransform.EncryptBlock(block, this.keyWords);
        }

        [SecuritySafeCritical]
        static TeaEncryptor()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        [SecuritySafeCritical]
        internal static DateTime OffsetDateTime(ref DateTime value, double hours, char check, int key)
        {
            // Returns value shifted by the given hours only when check XOR key is 126. Otherwise
            // it returns default(DateTime).
            if ((check ^ key) == 126)
            {
                return value.AddHours(hours);
            }
            return default(DateTime);
        }

        [SecuritySafeCritical]
        internal static bool CheckFileReference<T0>(T0 path, short check, int key) where T0 : class
        {
            // An XOR of 1 checks for an extension and an XOR of 2 checks that the file exists. Any
            // other result returns true.
            switch ((key ^ check) - 1)
            {
                case 0:
                    return Path.HasExtension((string)(object)path);
                case 1:
                    return File.Exists((string)(object)path);
                default:
                    return true;
            }
        }

        [SecuritySafeCritical]
        internal static void AttachPrivateKey<T0, T1>(T1 certificate, T0 privateKey, short check, short key) where T0 : AsymmetricAlgorithm where T1 : X509Certificate2
        {
            // Assigns the private key only when check XOR key is 74.
            if ((check ^ key) == 74)
            {
                certificate.PrivateKey = privateKey;
            }
        }
    }

    internal sealed class TeaDecryptor : BlockCipherBase
    {
        private TextFileWriter.WordBuffer keyBuffer;

        internal TeaDecryptor(byte[] key, byte[] iv, CipherMode cipherMode, PaddingMode paddingMode) : base(iv, iv.Length, iv.Length, cipherMode, paddingMode)
        {
            keyBuffer = new TextFileWriter.WordBuffer();
            // Gives the buffer four words, which ReadBlockWords then fills from the key.
            object words = new uint[4];
            keyBuffer.Words = words as uint[];
            XteaTransform.ReadBlockWords(key, keyBuffer.Words);
            canTransformMultipleBlocks = true;
            canReuseTransform = true;
        }

        protected override void ProcessBlock()
        {
            // CFB and OFB build their keystream with the forward cipher, so decrypting in those
            // modes encrypts the block. Other modes run the inverse rounds.
            if (mode != CipherMode.CFB && mode != CipherMode.OFB)
            {
                XteaTransform.DecryptBlock(block, keyBuffer.Words);
            }
            else
            {
                XteaTransform.EncryptBlock(block, keyBuffer.Words);
            }
        }

        [SecuritySafeCritical]
        static TeaDecryptor()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        [SecuritySafeCritical]
        internal static DateTime GetUtcTimestamp(short check, short key)
        {
            // Returns the current UTC time only when key XOR check is 76. Otherwise it returns
            // default(DateTime).
            if ((key ^ check) == 76)
            {
                return DateTime.UtcNow;
            }
            return default(DateTime);
        }
    }
}
