/*
 * Sets the key sizes, block size, padding and round count this cipher reports, then hands the key,
 * IV and these settings to CipherEncryptor or CipherDecryptor, each of which sets up a
 * Salsa20Engine with them.
 */
namespace App.Networking {
    internal sealed class CipherAlgorithm : CipherAlgorithmBase {
        /// <summary>
        /// Hides the inherited int Rounds. This ulong stays 0 and goes to the transforms as their
        /// counter argument, while base.Rounds carries the round count.
        /// </summary>
        protected ulong Rounds;
        public CipherAlgorithm() {
            Rounds = 0UL;
            base.Rounds = 0;
            ChunkSize = Salsa20Engine.XSalsaMode;
            // KeySizes(128, 256, 128) allows only 128-bit and 256-bit keys.
            this.LegalKeySizesValue = new[] {
                new System.Security.Cryptography.KeySizes(128, 256, 128)
            };
            LegalBlockSizesValue = new[] {
                new System.Security.Cryptography.KeySizes(512, 512, 0)
            };
            BlockSizeValue = 512;
            FeedbackSizeValue = 512;
            KeySizeValue = 256;
            // Overwrites the 0 set above, so transforms created later receive 20 as their rounds
            // argument.
            base.Rounds = 20;
            PaddingValue = System.Security.Cryptography.PaddingMode.None;
        }
        public override byte[] IV {
            get { return GetInitializationVector(); }
            set { SetInitializationVector(value); }
        }
        public override void SetInitializationVector(byte[] value) { IVValue = (byte[])value.Clone(); }
        public override byte[] GetInitializationVector() {
            return IVValue;
        }
        public override void GenerateKey() { SetKey(CryptoHelpers.GenerateRandomBytes(KeySizeValue / 8)); }
        /// <summary>
        /// The IV length follows FeedbackSizeValue: 512 / 8 gives 64 bytes.
        /// </summary>
        public override void GenerateIV() { SetInitializationVector(CryptoHelpers.GenerateRandomBytes(FeedbackSizeValue / 8)); }
        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) {
            return new CipherDecryptor(key, iv, ModeValue, PaddingValue, Rounds, base.Rounds, ChunkSize);
        }
        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) {
            return new CipherEncryptor(key, iv, ModeValue, PaddingValue, Rounds, base.Rounds, ChunkSize);
        }
        internal sealed class KeyContext {
            internal DataBuffer Provider;
            internal KeyContext() {
            }
        }
    }
}
