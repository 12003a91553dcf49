/*
 * Configures a symmetric algorithm for 128-bit blocks and 128- to 256-bit keys, defaulting to a
 * 256-bit key in CBC mode without padding. It returns BlockEncryptor or BlockDecryptor transforms
 * built from the current mode and padding.
 */
namespace Codec {
    using System.Security.Cryptography;

    internal class TripleDesAlgorithm : KeyedCipherBase {
        public TripleDesAlgorithm() {
            // Keys may be 16 to 32 bytes in 1-byte steps, while the block size is fixed at 16
            // bytes.
            LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 8) };
            LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
            BlockSizeValue = 128;
            this.FeedbackSizeValue = 128;
            KeySizeValue = 256;
            ModeValue = CipherMode.CBC;
            PaddingValue = PaddingMode.None;
        }

        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) {
            return new BlockDecryptor(key, iv, ModeValue, PaddingValue);
        }

        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) {
            return new BlockEncryptor(key, iv, ModeValue, PaddingValue);
        }

        public override void GenerateKey() { ApplyKey(BigNumberHelper.Ⴅ(KeySizeValue/8)); }

        /// <summary>
        /// The IV length comes from the feedback size: 128 / 8 = 16 bytes.
        /// </summary>
        public override void GenerateIV()  { this.Ⴀ(BigNumberHelper.Ⴅ(FeedbackSizeValue/8)); }

        public override void ApplyKey(byte[] key) {
            base.ApplyKey(key);
        }

        [System.Security.SecuritySafeCritical]
        static TripleDesAlgorithm() { ResourceDecoder.RegisterResourceResolver(); }
    }
}
