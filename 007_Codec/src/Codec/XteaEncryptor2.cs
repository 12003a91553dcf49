/*
 * Encrypts 8-byte blocks by calling TeaAlgorithm.EncryptBlock on the base class's bm buffer with
 * the key words, round count and variant captured at construction; chaining and padding are left
 * to BlockTransformBase. The remaining generic helpers each make one library call (random fill,
 * visual-style flag, stream write or dialog filter index), but only when two arguments XOR to a
 * given constant.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class XteaEncryptor2 : BlockTransformBase
    {
        private int rounds;
        private int variant;
        private ProtocolException.BufferState keyState;
        internal XteaEncryptor2(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int roundCount, int keyVariant)
            : base(iv, 8, 8, mode, padding)
        {
            keyState = new ProtocolException.BufferState();

            keyState.words = new uint[4];

            // These defaults of 32 rounds and variant 0 are replaced by roundCount and keyVariant
            // once the key has been converted.
            rounds = 32;
            variant = 0;

            TeaAlgorithm.ConvertBytesToUInt32Array(key, keyState.words);
            rounds = roundCount;
            variant = keyVariant;

            this.bi = true;
            this.bj = true;
        }

        protected override void EncryptBlocks()
        {
            // Runs the forward cipher whatever the mode, since ECB, CBC, CFB and OFB all use the
            // forward direction when encrypting.
            TeaAlgorithm.EncryptBlock(bm, keyState.words, rounds, variant);
        }

        static XteaEncryptor2()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        internal static void FillRandomBytes<T0>(T0 random, byte[] buffer, char key, int salt) where T0 : Random
        {
            // Fills buffer only on a match; for example, key 'A' (65) with salt 82 gives 19.
            // Otherwise buffer is left untouched.
            if ((key ^ salt) == 19)
            {
                random.NextBytes(buffer);
            }
        }

        internal static void ApplyVisualStyle<T0>(T0 button, bool value, char key, int salt) where T0 : ButtonBase
        {
            if ((salt ^ key) == 93)
            {
                button.UseVisualStyleBackColor = value;
            }
        }

        /// <summary>
        /// Writes the byte only when key XOR salt equals 114; otherwise nothing is written to the
        /// stream.
        /// </summary>
        internal static void WriteByteToStream<T0>(T0 target, byte value, char key, short salt) where T0 : Stream
        {
            if ((key ^ salt) == 114)
            {
                target.WriteByte(value);
            }
        }

        internal static void SetFilterIndex<T0>(T0 dialog, int index, int key, char salt) where T0 : FileDialog
        {
            // Sets the one-based FilterIndex only when salt XOR key equals 102.
            if ((salt ^ key) == 102)
            {
                dialog.FilterIndex = index;
            }
        }
    }
}
