/*
 * Carries EdDSA public key bytes with their algorithm and encodes them together with the OID for
 * that algorithm.
 */
namespace App.Networking
{
    internal sealed class EdPublicKey : IPublicKey, IKeyEncoder
    {
        public EdPublicKey(byte[] publicKey, EdDsaAlgorithm algorithm)
        {
            this.slot.entry = algorithm;
            this.slot.keyBytes = publicKey;
        }

        /// <summary>
        /// Byte length of the key, or 0 when no bytes were supplied.
        /// </summary>
        public int GetPublicLength()
        {
            return this.slot.keyBytes == null ? 0 : slot.keyBytes.Length;
        }

        /// <summary>
        /// The OID comes from the stored algorithm code, so the algorithm alone decides which
        /// identifier is written beside the key bytes.
        /// </summary>
        public byte[] GetEncoded()
        {
            var encoder = new Ed25519Encoder();
            encoder.d = EdDsaKey.GetOid(this.slot.entry.GetAlgorithm());
            encoder.h = this.slot.keyBytes;
            return encoder.GetValueBytes() ;
        }

        public EdDsaAlgorithm GetAlgorithm()
        {
            return slot.entry;
        }

        public byte[] GetPublicKey()
        {
            return slot.keyBytes;
        }

        /// <summary>
        /// Equality looks only at the key bytes, so two keys with the same bytes but different
        /// algorithm codes compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is EdPublicKey))
            {
                return false;
            }

            var other = (EdPublicKey)obj;
            return ByteBuffer2.ContentEquals(this.GetPublicKey(), other.GetPublicKey());
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private EntryCache.CacheSlot slot = new EntryCache.CacheSlot();
    }
}
