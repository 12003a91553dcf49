/*
 * Carries EdDSA private key bytes, optional public bytes, the algorithm and a curve OID, and
 * encodes them as a private key structure on request.
 */
namespace App.Networking
{
    internal sealed class EdPrivateKey : IPrivateKey, IKeyEncoder
    {
        public EdPrivateKey(byte[] privateKey, byte[] publicKey, string curveOid, EdDsaAlgorithm algorithm)
        {
            this.algorithm = algorithm;
            this.privateKey = privateKey;
            this.publicKey = publicKey;
            this.state.T = curveOid;
        }

        /// <summary>
        /// Byte length of the private key, or 0 when none was given.
        /// </summary>
        public int GetKeySize()
        {
            return this.privateKey == null ? 0 : privateKey.Length;
        }

        /// <summary>
        /// The OID written comes from the algorithm code through EdDsaKey.GetOid, not from the
        /// curve OID kept by the constructor; the public bytes may be null.
        /// </summary>
        public byte[] GetEncoded()
        {
            var encoder = new EdPrivateEncoder();
            encoder.B = EdDsaKey.GetOid(algorithm.GetAlgorithm());
            encoder.aig = this.privateKey;
            encoder.w = this.publicKey;
            return encoder.L() ;
        }

        public byte[] GetPrivateKey()
        {
            return privateKey;
        }

        public EdDsaAlgorithm GetAlgorithm()
        {
            return this.algorithm;
        }

        private byte[] privateKey;

        private byte[] publicKey;

        private EdDsaAlgorithm algorithm;

        private Envelope.EdKeyState state = new Envelope.EdKeyState();
    }
}
