/*
 * Decrypts 8-byte blocks: the constructor seeds an ErrorFormatter with the key and marks key, IV
 * and version as set, and PrepareBlock XORs each block in place with bytes drawn from that
 * generator.
 */
using System.Security.Cryptography;
namespace Codec
{
    internal sealed class CipherDecryptor2 : BlockDecryptorBase
    {
        internal CipherDecryptor2(byte[] rgbKey, byte[] rgbIV, CipherMode cmMode, PaddingMode pmMode)
            : base(rgbIV, 8, 8, cmMode, pmMode)
        {
            DecryptGenerator = new ErrorFormatter();
            DecryptGenerator.Initialize(rgbKey);
            NewVersion = true;
            KeySet = true;
            IvSet = true;
        }

        protected override void PrepareBlock()
        {
            CipherHelpers.ApplyXor(Block, DecryptGenerator);
        }
    }
}
