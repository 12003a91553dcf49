/*
 * Decrypts 8-byte blocks with a 128-bit key through TeaAlgorithm. TransformBlocks works on the
 * base class's bm buffer, and BlockDecryptorBase handles mode and padding.
 */
using System.Security.Cryptography;

namespace Codec
{
    internal sealed class XteaDecryptor : BlockDecryptorBase
    {
        private int variant;
        private TextFileWriter.WordBuffer keyState;

        internal XteaDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int roundCount, int keyVariant)
            : base(iv, 8, 8, mode, padding)
        {
            // keyState.Words holds the four key words. WordCount ends up holding the round count,
            // so the initial 32 is replaced by roundCount.
            keyState = new TextFileWriter.WordBuffer();
            keyState.Words = new uint[4];
            keyState.WordCount = 32;
            variant = 0;
            TeaAlgorithm.ConvertBytesToUInt32Array(key, keyState.Words);
            keyState.WordCount = roundCount;
            variant = keyVariant;
            bi = true;
            bj = true;
        }

        protected override void TransformBlocks()
        {
            // In CFB and OFB the block cipher only produces keystream, which is applied the same
            // way in both directions, so decryption calls the encrypting routine.
            if (bo == CipherMode.CFB || bo == CipherMode.OFB)
            {
                TeaAlgorithm.EncryptBlock(bm, keyState.Words, keyState.WordCount, variant);
            }
            else
            {
                TeaAlgorithm.DecryptBlock(bm, keyState.Words, keyState.WordCount, variant);
            }
        }

        static XteaDecryptor()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        /// <summary>
        /// Groups two BigNumber fields named Buffer and Keys.
        /// </summary>
        internal sealed class CipherContext
        {
            internal BigNumber Buffer;
            internal BigNumber Keys;

            internal CipherContext()
            {
            }
        }
    }

}
