/*
 * Stores one key of a chosen type: RSA and DSA keys go in the .NET parameter structs, and ECDSA
 * and EdDSA keys in CurveKeyPair objects, beside a table of named attributes. KeyType selects
 * which holder is live: 1 RSA, 2 DSA, 3 ECDSA, 4 EdDSA, and 0 after Reset. Each export method
 * checks KeyType first. It then copies out the public part, or the full set when the private
 * material is present, filling derived RSA and DSA values through the private validators. KeyType
 * and the holders are set separately, so callers must set the type and fill the matching holder
 * together.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace App.Networking
{
    internal sealed class KeyStore
    {
        public KeyStore()
        {
            this.Reset();
        }

        public int KeyType = 0;
        public RSAParameters RsaParams = new RSAParameters();
        public DSAParameters DsaParams = new DSAParameters();
        public CurveKeyPair EcParams = new CurveKeyPair();
        public CurveKeyPair EdParams = new CurveKeyPair();
        /// <summary>
        /// The whole table may be replaced; Pkcs11KeyStore assigns its Properties table here, so
        /// both then refer to one table.
        /// </summary>
        public Hashtable Attributes = new Hashtable();
        /// <summary>
        /// Tests for private material, not just public. For RSA, &amp;&amp; binds tighter than ||,
        /// so the modulus is always required, and then either D alone or all of P, Q, DP and DQ
        /// suffice; InverseQ is not needed. DSA needs P, Q, G and X. ECDSA and EdDSA need only a
        /// non-empty private scalar or seed. KeyType 0 or any unknown value gives false.
        /// </summary>
        public bool IsComplete()
        {
            switch (KeyType)
            {
                case 1:
                    return RsaParams.Modulus != null && RsaParams.Modulus.Length > 0 && (RsaParams.D != null && RsaParams.D.Length > 0 || RsaParams.P != null && RsaParams.P.Length > 0 && RsaParams.Q != null && RsaParams.Q.Length > 0 && RsaParams.DP != null && RsaParams.DP.Length > 0 && RsaParams.DQ != null && RsaParams.DQ.Length > 0);
                case 2:
                    return DsaParams.P != null && DsaParams.P.Length > 0 && DsaParams.Q != null && DsaParams.Q.Length > 0 && DsaParams.G != null && DsaParams.G.Length > 0 && DsaParams.X != null && DsaParams.X.Length > 0;
                case 3:
                    return EcParams.PrivateScalar != null && EcParams.PrivateScalar.Length > 0;
                case 4:
                    return EdParams.PrivateSeed != null && EdParams.PrivateSeed.Length > 0;
                default:
                    return false;
            }
        }

        public bool IsRsa()
        {
            return KeyType == 1;
        }

        public bool IsDsa()
        {
            return KeyType == 2;
        }

        public bool IsEcdsa()
        {
            return KeyType == 3;
        }

        public bool IsEdDsa()
        {
            return KeyType == 4;
        }

        /// <summary>
        /// Public part only: exponent and modulus, with every private field left null.
        /// </summary>
        public RSAParameters ExportRsaParameters()
        {
            if (KeyType == 1)
            {
                return new RSAParameters()
                {
                    Exponent = this.RsaParams.Exponent,
                    Modulus = this.RsaParams.Modulus
                };
            }

            throw new CryptoException(288, "Cannot export RSA parameters from a non-RSA key store.");
        }

        /// <summary>
        /// RSAParameters is a struct, so DP, DQ and InverseQ derived by ValidateRsaParameters reach
        /// only the caller. RsaParams keeps its missing values, and they are derived again on each
        /// call.
        /// </summary>
        public RSAParameters ExportRsaPrivateParameters()
        {
            if (KeyType == 1)
            {
                if (this.IsComplete())
                {
                    var parameters = new RSAParameters();
                    parameters.Exponent = this.RsaParams.Exponent;
                    parameters.Modulus = this.RsaParams.Modulus;
                    parameters.P = this.RsaParams.P;
                    parameters.Q = this.RsaParams.Q;
                    parameters.DP = this.RsaParams.DP;
                    parameters.DQ = this.RsaParams.DQ;
                    parameters.InverseQ = this.RsaParams.InverseQ;
                    parameters.D = this.RsaParams.D;
                    parameters = this.ValidateRsaParameters(parameters);
                    return parameters;
                }

                throw new CryptoException(288, "Cannot export RSA private parameters.");
            }

            throw new CryptoException(288, "Cannot export RSA parameters from a non-RSA key store.");
        }

        public DSAParameters ExportDsaParameters()
        {
            if (this.KeyType == 2)
            {
                var parameters = new DSAParameters();
                parameters.P = this.DsaParams.P;
                parameters.Q = this.DsaParams.Q;
                parameters.G = this.DsaParams.G;

                if (this.DsaParams.Y == null)
                {
                    if (this.DsaParams.X != null)
                    {
                        // Unlike the RSA export, the validated struct is written back to
                        // DsaParams, so Y is computed from X once and kept for later calls.
                        this.DsaParams = ValidateDsaParameters(this.DsaParams);
                    }
                    else
                    {
                        // With neither Y nor X, no public value can be produced.
                        throw new CryptoException(280, "DSA key data contained no public or private values.");
                    }
                }

                parameters.Y = this.DsaParams.Y;
                return parameters;
            }

            throw new CryptoException(288, "Cannot export DSA parameters from a non-DSA key store.");
        }

        public DSAParameters ExportDsaPrivateParameters()
        {
            if (this.KeyType == 2)
            {
                if (this.IsComplete())
                {
                    var parameters = new DSAParameters();
                    // Validation runs before the copy and is written back, so Y is filled in from
                    // X when it was missing.
                    DsaParams = ValidateDsaParameters(DsaParams);
                    parameters.P = this.DsaParams.P;
                    parameters.Q = this.DsaParams.Q;
                    parameters.G = this.DsaParams.G;
                    parameters.Y = this.DsaParams.Y;
                    parameters.X = this.DsaParams.X;
                    return parameters;
                }

                throw new CryptoException(288, "Cannot export DSA private parameters.");
            }

            throw new CryptoException(288, "Cannot export DSA parameters from a non-DSA key store.");
        }

        /// <summary>
        /// Copies the curve and the public point but not PrivateScalar, and does not require a
        /// private scalar.
        /// </summary>
        public CurveKeyPair ExportEcdsaParameters()
        {
            if (this.KeyType == 3)
            {
                CurveKeyPair result = new CurveKeyPair();
                result.CurveId = this.EcParams.CurveId;
                result.Curve = this.EcParams.Curve;
                result.PointX = this.EcParams.PointX;
                result.PointY = this.EcParams.PointY;
                return result;
            }
            else
            {
                throw new CryptoException(288, "Cannot export ECDSA parameters from a non-ECDSA key store.");
            }
        }

        public CurveKeyPair ExportEcdsaPrivateParameters()
        {
            CurveKeyPair result;

            if (this.KeyType == 3)
            {
                // Unlike the public export, this one needs IsComplete, which for ECDSA means a
                // non-empty private scalar.
                if (this.IsComplete())
                {
                    result = new CurveKeyPair();
                    result.CurveId = this.EcParams.CurveId;
                    result.Curve = this.EcParams.Curve;
                    result.PointX = this.EcParams.PointX;
                    result.PointY = this.EcParams.PointY;
                    result.PrivateScalar = this.EcParams.PrivateScalar;
                }
                else
                {
                    throw new CryptoException(288, "Cannot export ECDSA private parameters.");
                }
            }
            else
            {
                throw new CryptoException(288, "Cannot export ECDSA parameters from a non-ECDSA key store.");
            }

            return result;
        }

        public CurveKeyPair ExportEdDsaPublicParameters()
        {
            CurveKeyPair result;

            if (this.KeyType == 4)
            {
                // EdDSA exports test HasPublicKey or HasPrivateKey on EdParams instead of
                // IsComplete.
                if (EdParams.HasPublicKey())
                {
                    result = new CurveKeyPair();
                    result.CurveId = EdParams.CurveId;
                    result.Curve = EdParams.Curve;
                    result.PublicKey = EdParams.PublicKey;
                }
                else
                {
                    throw new CryptoException(288, "Cannot export EdDSA public parameters.");
                }
            }
            else
            {
                throw new CryptoException(288, "Cannot export EdDSA parameters from a non-EdDSA key store.");
            }

            return result;
        }

        public CurveKeyPair ExportEdDsaPrivateParameters()
        {
            CurveKeyPair result;

            if (this.KeyType == 4)
            {
                if (EdParams.HasPrivateKey())
                {
                    result = new CurveKeyPair();
                    result.CurveId = EdParams.CurveId;
                    result.Curve = EdParams.Curve;
                    result.PublicKey = EdParams.PublicKey;
                    result.PrivateSeed = EdParams.PrivateSeed;
                }
                else
                {
                    throw new CryptoException(288, "Cannot export EdDSA private parameters.");
                }
            }
            else
            {
                throw new CryptoException(288, "Cannot export EdDSA parameters from a non-EdDSA key store.");
            }

            return result;
        }

        /// <summary>
        /// RSA and DSA sizes are byte lengths snapped to a multiple of 8 by adding 4 and
        /// truncating. A 257-byte modulus gives (257 + 4) / 8 * 8 = 256, and 252 bytes also gives
        /// 256. These branches need Modulus or P to be set. ECDSA and EdDSA return the curve byte
        /// length.
        /// </summary>
        public int GetKeySize()
        {
            if (this.IsRsa())
            {
                return (RsaParams.Modulus.Length + 4) / 8 * 8;
            }
            else if (this.IsDsa())
            {
                return (DsaParams.P.Length + 4) / 8 * 8;
            }
            else if (this.IsEcdsa())
            {
                return EcParams.GetByteLength();
            }
            else if (this.IsEdDsa())
            {
                return EdParams.GetByteLength();
            }

            return 0;
        }

        /// <summary>
        /// Attributes is cleared in place rather than replaced, so a table shared by assignment,
        /// such as Pkcs11KeyStore's Properties, is emptied as well.
        /// </summary>
        public void Reset()
        {
            this.KeyType = 0;
            RsaParams = new RSAParameters();
            DsaParams = new DSAParameters();
            EcParams = new CurveKeyPair();
            EdParams = new CurveKeyPair();
            this.Attributes.Clear();
        }

        /// <summary>
        /// Requires a modulus and at least one of Exponent and D. Missing CRT values are filled
        /// only when D, Exponent, P and Q are all present. DP and DQ become D modulo (P or Q minus
        /// BigNumber.rl), and InverseQ becomes Q's inverse modulo P. Any arithmetic error, such as
        /// Q having no inverse, becomes code 280.
        /// </summary>
        private RSAParameters ValidateRsaParameters(RSAParameters parameters)
        {
            if (parameters.Modulus == null)
            {
                string message = "RSA key data contained no modulus.";
                throw new CryptoException(280, message);
            }

            if (parameters.Exponent == null && parameters.D == null)
            {
                string message = "RSA key data contained no public or private values.";
                throw new CryptoException(280, message);
            }

            try
            {
                if (parameters.D != null)
                {
                    if (parameters.Exponent != null && parameters.P != null && parameters.Q != null)
                    {
                        var privateExponent = new BigNumber(1, parameters.D);
                        var primeP = new BigNumber(1, parameters.P);
                        var primeQ = new BigNumber(1, parameters.Q);

                        if (parameters.DP == null)
                        {
                            parameters.DP = privateExponent.Modulo(primeP.Minus(BigNumber.rl)).ToBigEndianBytes();
                        }

                        if (parameters.DQ == null)
                        {
                            parameters.DQ = privateExponent.Modulo(primeQ.Minus(BigNumber.rl)).ToBigEndianBytes();
                        }

                        if (parameters.InverseQ == null)
                        {
                            parameters.InverseQ = primeQ.ModInverse(primeP).ToBigEndianBytes();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Could not validate RSA key data.";
                throw new CryptoException(280, message);
            }

            return parameters;
        }

        private DSAParameters ValidateDsaParameters(DSAParameters parameters)
        {
            if (DsaParams.P == null || DsaParams.Q == null || parameters.G == null)
            {
                string message = "DSA key data is missing one or more parameters.";
                throw new CryptoException(280, message);
            }

            if (parameters.Y == null && parameters.X == null)
            {
                string message = "DSA key data contained no public or private values.";
                throw new CryptoException(280, message);
            }

            // When Y is missing it is computed as G^X mod P from the byte arrays; otherwise the
            // parameters pass through unchanged.
            if (parameters.Y == null)
            {
                var generator = new BigNumber(1, parameters.G);
                var prime = new BigNumber(1, parameters.P);
                var privateValue = new BigNumber(1, parameters.X);
                parameters.Y = generator.ModPow(privateValue, prime).ToBigEndianBytes();
            }

            return parameters;
        }

        /// <summary>
        /// Returns an empty string when no __KEY_NAME__ entry exists.
        /// </summary>
        public string GetKeyName()
        {
            string name;

            if (!this.Attributes.ContainsKey("__KEY_NAME__"))
            {
                name = "";
            }
            else
            {
                name = (string)NetworkHelpers.GetDictionaryValue(this.Attributes, "__KEY_NAME__");
            }

            return name;
        }

        /// <summary>
        /// Stored in Attributes under the key that GetKeyName reads, so Reset removes it.
        /// </summary>
        public void SetKeyName(string name)
        {
            NetworkHelpers.SetDictionaryValue(this.Attributes, "__KEY_NAME__", name);
        }
    }
}
