/*
 * Holds an elliptic-curve key as a curve number plus big-number public coordinates and a private
 * scalar. It also maps curve numbers to names and domain parameters, and maps them back.
 * LoadProvider resolves the curve number into an OID and domain parameters, then wraps the public
 * point as an EcdsaKey in PrimaryKey and the scalar as an EcdhKey in SecondaryKey. The static
 * helpers share one numbering: 0, 1 and 2 stand for nistp256, nistp384 and nistp521, and -1 means
 * none or unknown.
 */
using System;

namespace App.Networking
{
    internal sealed class EcKey : KeyBase
    {
        public BigNumber PublicX = null;
        public BigNumber PublicY = null;
        public BigNumber PrivateScalar = null;

        /// <summary>
        /// -1 means unset and makes LoadProvider fail at once; other unsupported values fail later,
        /// when the curve is built.
        /// </summary>
        public int CurveId = -1;
        public EcKey()
        {
            this.KeyKind = 3;
        }

        public void LoadProvider(string provider)
        {
            if (this.CurveId == -1)
            {
                string message = "EC key data contained no EC parameter.";
                throw new CryptoException(280, message);
            }

            // A public point needs both coordinates; a single coordinate counts as no public
            // value, so the data is then accepted only with a private scalar.
            if ((PublicX == null || PublicY == null) && PrivateScalar == null)
            {
                string message = "EC key data contained no public or private values.";
                throw new CryptoException(280, message);
            }

            try
            {
                IComparable curveOid = CurveKeyPair.GetOidById(this.CurveId);
                var curve = GetCurveParameters(this.CurveId);

                if (PublicX != null && PublicY != null)
                {
                    this.PrimaryKey = new EcdsaKey(PublicX, PublicY, curve , (string)curveOid);
                }

                // The private key also receives the public coordinates, which are null when only a
                // scalar was given.
                if (PrivateScalar != null)
                {
                    this.SecondaryKey = new EcdhKey(PrivateScalar, PublicX, PublicY, curve , (string)curveOid);
                }
            }
            catch (Exception ex)
            {
                // Errors from the OID or curve lookup, including the CryptoException raised by
                // GetCurveParameters, are all replaced by this one message.
                string message = "Could not validate EC key data.";
                throw new CryptoException(280, message);
            }
        }

        /// <summary>
        /// The size comes from the stored value itself, preferring the scalar over the X
        /// coordinate, so it is that number's bit count rather than a fixed size for the curve.
        /// </summary>
        public override int GetKeySize()
        {
            if (PrivateScalar != null)
            {
                return PrivateScalar.BitSize();
            }

            if (PublicX != null)
            {
                return PublicX.BitSize();
            }

            return 0;
        }

        /// <summary>
        /// Turns the CryptographicException that BuildCurve throws for an unknown curve into a
        /// CryptoException with code 280, keeping its message.
        /// </summary>
        public static EcDomainParameters GetCurveParameters(int curveId)
        {
            try
            {
                object parameters = BuildCurve(curveId);
                return parameters as EcDomainParameters;
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                throw new CryptoException(280, ex.Message);
            }
        }

        /// <summary>
        /// Curve numbers 0 to 2 pass through unchanged; any other number is looked up as -1, and if
        /// that lookup yields no NamedCurve the method throws.
        /// </summary>
        public static EcDomainParameters BuildCurve(int curveId)
        {
            int curveIndex = -1;

            if (curveId == 0)
            {
                curveIndex = 0;
            }
            else
            {
                if (curveId == 1)
                {
                    curveIndex = 1;
                }
                else
                {
                    if (curveId == 2)
                    {
                        curveIndex = 2;
                    }
                }
            }

            object named = NamedCurve.GetCurveById(curveIndex);

            if (named as NamedCurve == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Error decoding key: Unsupported EC curve.");
            }

            // The curve lies over a prime field built from EncodedPoint, with coefficients A and B
            // and no seed.
            var curve = new EcCurve(new PrimeField(new BigNumber(1, (named as NamedCurve).EncodedPoint)), new BigNumber(1, (named as NamedCurve).CoefficientA), new BigNumber(1, (named as NamedCurve).CoefficientB), null);

            // The cofactor is the last byte of the Cofactor array, or 1 when the array is null; a
            // Cofactor of {0x00, 0x04} gives 4.
            var parameters = new EcDomainParameters(curve, new AffinePoint(new BigNumber(1, (named as NamedCurve).GeneratorX), new BigNumber(1, (named as NamedCurve).GeneratorY)), new BigNumber(1, (named as NamedCurve).Order), ((named as NamedCurve).Cofactor == null ? 1 : (named as NamedCurve).Cofactor[(named as NamedCurve).Cofactor.Length - 1]));
            return parameters;
        }

        /// <summary>
        /// Names compare without regard to case, so NISTP384 and nistp384 both give 1; null or any
        /// other name gives -1.
        /// </summary>
        public static int GetCurveIdFromName(string name)
        {
            if (name == null)
            {
                return -1;
            }

            if (ByteUtil.SameIgnoringCase(name, "nistp256"))
            {
                return 0;
            }
            else
            {
                if (ByteUtil.SameIgnoringCase(name, "nistp384"))
                {
                    return 1;
                }
                else
                {
                    if (ByteUtil.SameIgnoringCase(name, "nistp521"))
                    {
                        return 2;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of GetCurveIdFromName: -1 and any number other than 0, 1 or 2 give null.
        /// </summary>
        public static string GetCurveName(int curveId)
        {
            IComparable name;

            if (curveId == -1)
            {
                name = null;
            }
            else
            {
                name = null;
                if (curveId == 0)
                {
                    name = "nistp256";
                }
                else
                {
                    if (curveId == 1)
                    {
                        name = "nistp384";
                    }
                    else
                    {
                        if (curveId == 2)
                        {
                            name = "nistp521";
                        }
                    }
                }
            }

            return (string)name;
        }

        /// <summary>
        /// Rebuilds a NamedCurve from the parameters' prime, coefficients, generator, order and
        /// seed, and lets ResolveCurveIndex match it; indices other than 0 to 2 give -1. A curve
        /// whose field is not a PrimeField makes the cast throw.
        /// </summary>
        public static int GetCurveIdFromParameters(EcDomainParameters parameters)
        {
            if (parameters == null)
            {
                return -1;
            }

            var field = (PrimeField)parameters.GetCurve().GetField();
            var named = new NamedCurve(ToBytes(field.GetP()), ToBytes(parameters.GetCurve().GetA()), ToBytes(parameters.GetCurve().GetB()), ToBytes(parameters.GetG().GetX()), ToBytes(parameters.GetG().GetY()), ToBytes(parameters.GetOrder()), parameters.GetCurve().GetSeed());
            int index = named .ResolveCurveIndex();

            if (index == 0)
            {
                return 0;
            }
            else
            {
                if (index == 1)
                {
                    return 1;
                }
                else
                {
                    if (index == 2)
                    {
                        return 2;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Null maps to null instead of throwing, so unset values pass straight into the NamedCurve
        /// constructor.
        /// </summary>
        protected internal static byte[] ToBytes(BigNumber value)
        {
            System.Array bytes;

            if (value == null)
            {
                bytes = null;
            }
            else
            {
                bytes = value.ToBigEndianBytes();
            }

            return (byte[])bytes;
        }
    }
}
