/*
 * Wraps one certificate together with a KeyStore for its public key, built either from an already
 * decoded CertificateData or by decoding raw bytes first.
 */
namespace App.Networking
{
    /// <summary>
    /// Both constructors load Key through KeyUtils.LoadPublicKeyInfo from the certificate's h.v.PublicKeyInfo.
    /// </summary>
    sealed class CertificateHolder
    {
        internal static byte[] EmptyBuffer;
        public CertificateData Data = null;
        public KeyStore Key = null;

        public CertificateHolder(CertificateData a)
        {
            Data = a;
            Key = new KeyStore();
            KeyUtils.LoadPublicKeyInfo(Key, Data.Structure.Tbs.PublicKeyInfo);
        }

        public CertificateHolder(byte[] a)
        {
            Data = new CertificateData();
            Key = new KeyStore();
            Data.DecodeComplete(a);
            KeyUtils.LoadPublicKeyInfo(Key, Data.Structure.Tbs.PublicKeyInfo);
        }

        public byte[] GetRawData()
        {
            // The empty array is returned only if Data has been set to null after construction,
            // since both constructors assign it.
            return (Data == null) ? (SecurityProvider.EmptyBytes) : Data.EncodedBytes();
        }
    }
}
