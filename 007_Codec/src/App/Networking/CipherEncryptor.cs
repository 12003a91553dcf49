/*
 * Encrypts by setting up a Salsa20Engine once with the key, IV, counter, rounds and chunk size,
 * then passing each ChainBuffer to its ApplyKeyStream.
 */
namespace App.Networking {
    internal sealed class CipherEncryptor : EncryptorBase {
        private Salsa20Engine engine = new Salsa20Engine();
        internal CipherEncryptor(byte[] key, byte[] iv, System.Security.Cryptography.CipherMode mode,
            System.Security.Cryptography.PaddingMode padding, ulong counter, int rounds, int chunkSize) : base(
            iv, 64, 64, mode, padding, 64) {
            engine.Setup(key, iv, counter, rounds, chunkSize);
            IsFinalPending = true;
            ReuseAllowed = true;
            MultiBlockAllowed = true;
        }
        protected override void EncryptBlock() { engine.ApplyKeyStream(ChainBuffer); }
    }
}
