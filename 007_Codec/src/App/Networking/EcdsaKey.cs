/*
 * Represents an elliptic-curve public key as an affine point plus domain parameters and a curve
 * OID, and serialises it with that OID. EcKey.LoadProvider creates it as the primary key of an EC
 * key.
 */
namespace App.Networking
{
    internal sealed class EcdsaKey : EcdsaKeyBase, IPublicKey, IKeyEncoder, IEcKeyPair
    {
        /// <summary>
        /// The point and the parameters live in one state object; GetPublicPoint and GetCurve hand
        /// them back unchanged.
        /// </summary>
        public EcdsaKey(BigNumber x, BigNumber y, EcDomainParameters parameters, string curveOid)
        {
            this.state.T = new AffinePoint(x, y);
            this.state.H = parameters ;
            this.curveOid = curveOid;
        }

        public AffinePoint GetPublicPoint()
        {
            return state.T;
        }

        /// <summary>
        /// Each coordinate is fitted to the byte length of the curve named by the OID. The point
        /// bytes come from GetSignatureBytes(false), and EcEncoder pairs them with the OID to
        /// produce the result.
        /// </summary>
        public byte[] GetEncoded()
        {
            var keyPair = new CurveKeyPair();
            keyPair.SetCurveByOid(this.curveOid);
            keyPair.PointX = CurveKeyPair.FitToLength(this.state.T.GetX().ToBigEndianBytes(), keyPair.GetByteLength());
            keyPair.PointY = CurveKeyPair.FitToLength(this.state.T.GetY().ToBigEndianBytes(), keyPair.GetByteLength());
            System.Array point = keyPair.GetSignatureBytes(false);
            var encoder = new EcEncoder();
            encoder.m = this.curveOid;
            encoder.Y = (byte[])point;
            System.Array encoded = encoder.GetValueBytes();
            byte[] result = (byte[])encoded;
            return result;
        }

        public EcDomainParameters GetCurve()
        {
            return state.H ;
        }

        /// <summary>
        /// Equals compares values, and GetHashCode is derived from the same values, so equal keys
        /// hash alike in hash-based collections.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is EcdsaKey))
            {
                return false;
            }

            var other = (EcdsaKey)(EcdsaKeyBase)obj;
            return this.state.T.GetX().Equals(other.state.T.GetX()) && this.state.T.GetY().Equals(other.state.T.GetY()) && this.curveOid.Equals(other.curveOid);
        }

        /// <summary>
        /// Multiplies by 31 between terms inside unchecked, so overflow wraps instead of throwing.
        /// The result is X's hash times 961, plus Y's hash times 31, plus the OID's hash, modulo
        /// 2^32.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = this.state.T.GetX().GetHashCode();
                hash = hash * 31 + this.state.T.GetY().GetHashCode();
                hash = hash * 31 + this.curveOid.GetHashCode();
                return hash;
            }
        }

        private string curveOid;
        private ManagedShake256.EcKeyState state = new ManagedShake256.EcKeyState();
    }
}
