/*
 * Holds EdDSA public and private key bytes with an algorithm code and a curve OID, and turns them
 * into EdPublicKey and EdPrivateKey objects. The five-argument constructor runs InitializeKeys at
 * once. With the empty constructor, the caller sets the fields and calls it.
 */
using System;

namespace App.Networking
{
    internal sealed class EdDsaKey : KeyBase
    {
        public int Algorithm;
        public byte[] PublicKey = null;
        public byte[] PrivateKey = null;
        public string CurveOid;

        public EdDsaKey()
        {
        }

        public EdDsaKey(int algorithm, byte[] publicKey, byte[] privateKey, string curveOid, string provider)
        {
            this.Algorithm = algorithm;
            this.PublicKey = publicKey;
            this.PrivateKey = privateKey;
            this.CurveOid = curveOid;
            InitializeKeys(provider);
        }

        /// <summary>
        /// Returns a length in bytes, not bits, preferring the public key over the private one.
        /// </summary>
        public override int GetKeySize()
        {
            if (this.PrimaryKey != null)
            {
                return ((EdPublicKey)this.PrimaryKey).GetPublicLength();
            }

            if (this.SecondaryKey != null)
            {
                return ((EdPrivateKey)this.SecondaryKey).GetKeySize();
            }

            return 0;
        }

        public void InitializeKeys(string provider)
        {
            if (this.PrivateKey == null && this.PublicKey == null)
            {
                throw new CryptoException("EdDsa key data contained no public or private values.");
            }

            // KeyKind becomes 4 only here, so a key made with the empty constructor reports 0
            // until this method runs.
            this.KeyKind = 4;
            // This check sits outside the try, so an invalid code surfaces as its own error rather
            // than as the generic validation failure.
            var algorithm = new EdDsaAlgorithm(Algorithm);

            try
            {
                if (this.PublicKey != null)
                {
                    this.PrimaryKey = new EdPublicKey(this.PublicKey, algorithm);
                }

                if (this.PrivateKey != null)
                {
                    // The private key also gets the public bytes and the curve OID, either of
                    // which may be null.
                    this.SecondaryKey = new EdPrivateKey(this.PrivateKey, this.PublicKey, this.CurveOid, algorithm);
                }
            }
            catch (Exception ex)
            {
                throw new CryptoException(280, "Could not validate EdDSA key data.");
            }
        }

        /// <summary>
        /// Code 3 maps to the Ed25519 OID and 4 to Ed448; every other code, including 5 and 6 that
        /// EdDsaAlgorithm accepts, gives an empty string.
        /// </summary>
        public static string GetOid(int algorithm)
        {
            string oid;

            if (algorithm == 3)
            {
                oid = "1.3.101.112";
            }
            else if (algorithm == 4)
            {
                oid = "1.3.101.113";
            }
            else
            {
                oid = "";
            }

            return oid;
        }
    }
}
