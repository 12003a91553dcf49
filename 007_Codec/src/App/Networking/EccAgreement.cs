/*
 * Implements the KeyAgreement contract for elliptic curves by keeping two CurveKeyPair slots, G
 * and J, inside a KeyPairHolder. The curve is chosen first through SetCurve or SetCurveId, which
 * create J. GetRequestedBits then fills G from CryptoHelpers.GenerateEcdhKey using J's curve id,
 * and the peer's data reaches J through SetPublicBytes or SetPublicKey. GetSharedSecret combines G
 * and J, and static helpers translate between internal curve ids and TLS curve ids.
 */
using System;

namespace App.Networking
{
    internal sealed class EccAgreement : KeyAgreement
    {
        private ManagedSha3224.KeyPairHolder keys = new ManagedSha3224.KeyPairHolder();
        public override byte[] GetRawSecret()
        {
            object secret;
            // NIST curves export G through GetSignatureBytes(false), while other curves return G's
            // stored PublicKey as it is. The as-cast returns null if the value is not a byte
            // array.
            if (keys.G.IsNistCurve())
            {
                secret = keys.G.GetSignatureBytes(false);
            }
            else
            {
                secret = keys.G.PublicKey;
            }
            return secret as byte[];
        }

        public override byte[] GetPaddedSecret()
        {
            Array result = this.GetRawSecret();
            return result as byte[];
        }

        public override void SetPrivateValue(BigNumber value)
        {
        }

        public override void SetPublicValue(BigNumber value)
        {
        }

        public override void ComputeSharedSecret()
        {
        }

        public override void GenerateKeyOfBits(int bits)
        {
            // The bits argument is not read; the key size follows from the curve id already stored
            // in J.
            this.GetRequestedBits();
        }

        public override byte[] GetSharedSecret()
        {
            // G and J must both be set first: G by GetRequestedBits or SetKeyPair, and J by one of
            // the public-value setters.
            Array result = CryptoHelpers.ComputeSharedSecret(keys.G, keys.J);
            return (byte[])result;
        }

        public override byte[] GetPaddedSharedSecret()
        {
            Array result = this.GetSharedSecret();
            return result as byte[];
        }

        public void GetRequestedBits()
        {
            // Reads J.CurveId, so J must already exist; SetCurve or SetCurveId creates it.
            this.keys.G = (CurveKeyPair)CryptoHelpers.GenerateEcdhKey(this.keys.J.CurveId);
        }

        public void SetKeyPair(CurveKeyPair keyPair)
        {
            this.keys.G = keyPair;
        }

        public override void SetPublicBytes(byte[] value)
        {
            // For NIST curves the bytes go through J.Sign, and KeyBits becomes the length of
            // J.PointX, or 0 when PointX is null. For other curves the bytes become J's public
            // key, and KeyBits is their length.
            if (this.keys.J.IsNistCurve())
            {
                this.keys.J.Sign(value);
                this.KeyBits = ((this.keys.J.PointX == null) ? 0 : this.keys.J.PointX.Length);
            }
            else
            {
                this.keys.J.PublicKey = value;
                this.KeyBits = value.Length;
            }
        }

        public void SetPublicKey(CurveKeyPair key)
        {
            if (this.keys.J == null)
            {
                this.keys.J = new CurveKeyPair();
            }
            this.keys.J.CopyFrom(key, false);
            this.KeyBits = this.keys.J.GetByteLength();
        }

        public void SetCurveId(int curveId)
        {
            if (this.keys.J == null)
            {
                this.keys.J = new CurveKeyPair();
            }
            this.keys.J.CurveId = curveId;
        }

        public void SetCurve(int tlsCurveId, bool remember)
        {
            int curveId = EccAgreement.FromTlsCurveId(tlsCurveId);
            this.SetCurveId(curveId);
            // When remember is true, the TLS id itself is kept in RequestedBits. For example,
            // tlsCurveId 29 stores 5 in J.CurveId and 29 in RequestedBits.
            if (remember)
            {
                this.RequestedBits = tlsCurveId;
            }
        }

        public int GetGeneratorBytes()
        {
            return EccAgreement.ToTlsCurveId(this.keys.J.CurveId);
        }

        public static int ToTlsCurveId(int curveId)
        {
            // Internal ids 3 and 5 share TLS id 29, and ids 4 and 6 share 30, so a round trip
            // changes the id: ToTlsCurveId(3) gives 29, and FromTlsCurveId(29) gives 5. Unlisted
            // ids throw CryptoException.
            switch (curveId)
            {
                case 0:
                    return 23;
                case 1:
                    return 24;
                case 2:
                    return 25;
                case 3:
                case 5:
                    return 29;
                case 4:
                case 6:
                    return 30;
                default:
                    throw new CryptoException("Unknown ECC curve algorithm.");
            }
        }

        public static int FromTlsCurveId(int tlsCurveId)
        {
            switch (tlsCurveId)
            {
                case 23:
                    return 0;
                case 24:
                    return 1;
                case 25:
                    return 2;
                case 29:
                    return 5;
                case 30:
                    return 6;
                default:
                    throw new CryptoException("Unknown TLS ECC curve id.");
            }
        }

        internal sealed class CurveContext
        {
            internal SshChannel KeyData;

            internal CurveContext()
            {
            }
        }
    }
}
