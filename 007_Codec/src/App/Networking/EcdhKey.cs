/*
 * Wraps an elliptic-curve private scalar, an optional public point, domain parameters and a curve
 * OID, as built by EcKey.LoadProvider, and encodes them on demand. GetEncoded selects the curve
 * from the stored OID, so the OID decides the byte length that every value is fitted to.
 */
namespace App.Networking
{
    internal sealed class EcdhKey : EcdhKeyBase, IPrivateKey, IKeyEncoder, IEcKeyPair
    {
        /// <summary>
        /// Stores the arguments as given; publicX and publicY are null when the key was loaded from
        /// a scalar alone.
        /// </summary>
        public EcdhKey(BigNumber privateValue, BigNumber publicX, BigNumber publicY, EcDomainParameters curve, string curveOid)
        {
            PrivateValue = privateValue;
            PublicX = publicX;
            PublicY = publicY;
            this.curve = curve;
            this.curveOid = curveOid;
        }

        public BigNumber GetPrivateValue()
        {
            return PrivateValue;
        }

        /// <summary>
        /// PrivateValue must be non-null here, because its bytes are taken without a check; the
        /// finished structure comes from encoder.L().
        /// </summary>
        public byte[] GetEncoded()
        {
            var encoder = new EcPrivateEncoder();
            encoder.B = new CurveKeyPair();
            encoder.B.SetCurveByOid(this.curveOid);
            // All three values are fitted to the curve byte length. Public coordinates that are null
            // are left unset.
            encoder.B.PrivateScalar = CurveKeyPair.FitToLength(PrivateValue.ToBigEndianBytes(), encoder.B.GetByteLength());
            if (PublicX != null && PublicY != null)
            {
                encoder.B.PointX = CurveKeyPair.FitToLength(PublicX.ToBigEndianBytes(), encoder.B.GetByteLength());
                encoder.B.PointY = CurveKeyPair.FitToLength(PublicY.ToBigEndianBytes(), encoder.B.GetByteLength());
            }
            byte[] encoded = encoder.L();
            return encoded;
        }

        /// <summary>
        /// Returns the parameters passed at construction; they are not recomputed from the OID.
        /// </summary>
        public EcDomainParameters GetCurve()
        {
            return curve;
        }

        protected internal BigNumber PrivateValue = null;

        protected internal BigNumber PublicX = null;

        protected internal BigNumber PublicY = null;

        private EcDomainParameters curve;

        private string curveOid;
    }
}
