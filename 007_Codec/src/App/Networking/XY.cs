/*
 * Supplies two pieces of a cipher layer: a keyed byte-stream generator, and an AES algorithm
 * object that creates the block transforms. The stream generator keeps a 256-entry table and two
 * indices across calls, so output continues from where the last call stopped, and ScheduleKey must
 * run before any bytes are drawn. AesCipher holds the size, mode and padding settings, converts
 * the block size from bits to bytes, and passes it to AesEncryptor or AesDecryptor. Each transform
 * builds its round keys once in its constructor and reuses them for every block.
 */
namespace App.Networking {
    internal sealed class Rc4RandomGenerator : System.Security.Cryptography.RandomNumberGenerator {
        /// <summary>
        /// Holds the table and the two indices carried between GetNonZeroBytes calls.
        /// </summary>
        private Uq.Rc4State state;

        public Rc4RandomGenerator() {
            this.state = new Uq.Rc4State();
            this.state.n = new int[256] ;
            this.state.V = new int[2] ;
            this.state.V[1] = this.state.V[0] = 0;
        }

        /// <summary>
        /// Resets both indices, then builds the table with the RC4 key schedule: start from the
        /// identity and swap entry i with entry j, where j adds the table value and key[i %
        /// key.Length] mod 256. A null or empty key returns after the reset and leaves the table
        /// unchanged.
        /// </summary>
        public void ScheduleKey(byte[] key) {
            this.state.V[0] = this.state.V[1] = 0;
            if ((key == null) || (key.Length == 0)) {
                return;
            }
            for (int i = 0; i < 256; i++) {
                this.state.n[i] = i;
            }
            int j = 0;
            int k = 0;
            for (int i = 0; i < 256; i++) {
                j = j + this.state.n[i] + key[i % key.Length] & 255;
                k = this.state.n[i];
                this.state.n[i] = this.state.n[j];
                this.state.n[j] = k;
            }
        }

        /// <summary>
        /// Delegates to GetNonZeroBytes, so both methods draw from and advance the same stream.
        /// </summary>
        public override void GetBytes(byte[] data) {
            this.GetNonZeroBytes(data);
            return;
        }

        public override void GetNonZeroBytes(byte[] data) {
            if ((data == null) || (data.Length <= 0)) {
                return;
            }
            // Resumes from the saved indices. For each byte it steps i, adds table[i] to j mod
            // 256, swaps the two entries, and emits table[(table[i] + table[j]) & 255]. The
            // indices are stored back at the end.
            int i = this.state.V[0];
            int j = this.state.V[1];
            int k = 0;
            for (int l = 0; l < data.Length; l++) {
                i = i + 1 & 255;
                j = j + this.state.n[i] & 255;
                k = this.state.n[i];
                this.state.n[i] = this.state.n[j];
                this.state.n[j] = k;
                data[l] = (byte)(this.state.n[this.state.n[i] + this.state.n[j] & 255] & 255);
            }
            this.state.V[0] = i;
            this.state.V[1] = j;
        }
    }

    internal class AesCipher : CipherAlgorithmBase {
        public AesCipher() {
            // A range of 128 to 256 in steps of 64 allows 128, 192 and 256 bits, for keys and for
            // blocks alike.
            this.LegalKeySizesValue = new System.Security.Cryptography.KeySizes[1] ;
            this.LegalKeySizesValue[0] = new System.Security.Cryptography.KeySizes(128, 256, 64);
            this.LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[1] ;
            this.LegalBlockSizesValue[0] = new System.Security.Cryptography.KeySizes(128, 256, 64);
            // The defaults are a 128-bit block and feedback size, a 256-bit key, CBC mode and no
            // padding.
            this.BlockSizeValue = 128;
            this.FeedbackSizeValue = 128;
            this.KeySizeValue = 256;
            this.ModeValue = System.Security.Cryptography.CipherMode.CBC;
            this.PaddingValue = System.Security.Cryptography.PaddingMode.None;
            return;
        }

        public override void GenerateKey() {
            // Sizes are in bits, so the default 256-bit key asks for 32 random bytes, and a
            // 128-bit block gives a 16-byte IV.
            this.SetKey(CryptoHelpers.GenerateRandomBytes(this.KeySizeValue / 8));
        }

        public override void GenerateIV() {
            this.SetInitializationVector(CryptoHelpers.GenerateRandomBytes(this.BlockSizeValue / 8));
        }

        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) {
            // The block size is converted to bytes (128 becomes 16), while the feedback size stays
            // in bits.
            return new AesDecryptor(key, iv, this.ModeValue, this.PaddingValue, (this.BlockSizeValue / 8), this.FeedbackSizeValue) ;
        }

        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) {
            return new AesEncryptor(key, iv, this.ModeValue, this.PaddingValue, (this.BlockSizeValue / 8), this.FeedbackSizeValue) ;
        }
    }

    internal sealed class AesEncryptor : EncryptorBase {
        /// <summary>
        /// 120 words filled by AesKernel.c in the constructor and reused for every block.
        /// </summary>
        private uint[] roundKeys;

        internal AesEncryptor(byte[] key, byte[] iv, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int blockSize, int feedbackSize) : base((iv), (blockSize), (blockSize), (mode), (padding), (feedbackSize)) {
            this.roundKeys = new uint[120];
            this.Phase = AesKernel.W;
            this.StepCount = 10;
            // Phase ends up holding the block length in bytes, and StepCount holds the result of
            // AesKernel.c. Both are passed to AesKernel.U for each block.
            this.Phase = blockSize;
            this.StepCount = AesKernel.c((key), (blockSize), (this.roundKeys), new uint[120]);
            this.ReuseAllowed = true;
            this.MultiBlockAllowed = true;
        }

        protected override void EncryptBlock() {
            AesKernel.U(this.ChainBuffer, this.roundKeys, this.StepCount, this.Phase);
            return;
        }
    }
}
