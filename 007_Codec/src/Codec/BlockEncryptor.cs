/*
 * Encrypts 16-byte blocks with tables that KeyScheduleCore.Ⴃ builds from the key, using the same
 * 40-word and 1024-word layout as BlockDecryptor. It also holds small static helpers that return a
 * symmetric algorithm's key and pick a system color.
 */
namespace Codec {
    using System.Drawing;
    using System.Security;
    using System.Security.Cryptography;

    internal sealed class BlockEncryptor : CipherTransformBase {
        private DesBlockProcessor.KeyContext context;
        internal BlockEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding) : base(iv, 16, 16, mode, padding) {
            context = new DesBlockProcessor.KeyContext();
            Ⴃ = new uint[40];
            context.Subkeys = new uint[1024];
            KeyScheduleCore.Ⴃ(key, Ⴃ, context.Subkeys);
            bf = true;
            bg = true;
        }

        /// <summary>
        /// There is no mode check here: Ⴐ is used for every mode, which matches the CFB/OFB branch
        /// of BlockDecryptor.
        /// </summary>
        protected override void EncryptBlocks() { KeyScheduleCore.Ⴐ(bj, Ⴃ, context.Subkeys); }

        [System.Security.SecuritySafeCritical]
        static BlockEncryptor() { ResourceDecoder.RegisterResourceResolver(); }

        [System.Security.SecuritySafeCritical]
        internal static byte[] ExtractKey<T>(T algorithm, char tag, int seed) where T : SymmetricAlgorithm {
            return algorithm.Key;
        }

        [System.Security.SecuritySafeCritical]
        internal static Color PickColor(short selector, char key) {
            // Returns Window only when key XOR selector is 94, for example selector 0 with key
            // '^'; any other pair gives Highlight.
            return ((key ^ selector) - 94) == 0 ? SystemColors.Window : SystemColors.Highlight;
        }
    }
}
