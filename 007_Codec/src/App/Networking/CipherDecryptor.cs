/*
 * Decrypts through a Salsa20Engine held in a pO.DecryptState. The constructor sets it up with the
 * key, IV, counter, rounds and chunk size, and DecryptBlock passes each ChainBuffer to its
 * Encrypt.
 */
namespace App.Networking {
    internal sealed class CipherDecryptor : DecryptorBase {
        private pO.DecryptState state;
        internal CipherDecryptor(byte[] key, byte[] iv, System.Security.Cryptography.CipherMode mode,
            System.Security.Cryptography.PaddingMode padding, ulong counter, int rounds, int chunkSize) : base(
            iv, 64, 64, mode, padding, 64) {
            state = new pO.DecryptState();
            state.h = new Salsa20Engine();
            state.h.Setup(key, iv, counter, rounds, chunkSize);
            IsFinalPending = true;
            ReuseAllowed = true;
            MultiBlockAllowed = true;
        }
        protected override void DecryptBlock() { state.h.Encrypt(ChainBuffer); }
    }
}
