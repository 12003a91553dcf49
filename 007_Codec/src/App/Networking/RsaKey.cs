/*
 * Holds RSA key values as big numbers and turns them into provider public and private keys.
 * LoadProvider builds the public key from the modulus and public exponent. It builds the private
 * key in CRT form when the public exponent and both primes are known, and otherwise from the
 * modulus and private exponent alone.
 */
using System;

namespace App.Networking
{
    internal sealed class RsaKey : KeyBase
    {
        /// <summary>
        /// KeyKind 1 marks RSA among the KeyBase subclasses.
        /// </summary>
        public RsaKey()
        {
            KeyKind = 1;
        }

        public BigNumber Modulus = null;
        public BigNumber PublicExponent = null;
        public BigNumber PrivateExponent = null;
        public BigNumber PrimeP = null;
        public BigNumber PrimeQ = null;
        public BigNumber ExponentP = null;
        public BigNumber ExponentQ = null;
        public BigNumber Coefficient = null;
        public void LoadProvider(string provider)
        {
            if (Modulus == null)
            {
                string message = "RSA key data contained no modulus.";
                throw new CryptoException(280, message);
            }

            // At least one exponent is needed; with only the private one, no public key is built
            // and PrimaryKey stays null.
            if (this.PublicExponent == null && PrivateExponent == null)
            {
                string message = "RSA key data contained no public or private values.";
                throw new CryptoException(280, message);
            }

            try
            {
                KeyFactoryBase factory = KeyBase.CreateProvider("RSA", provider);

                if (this.PublicExponent != null)
                {
                    PrimaryKey = factory.GeneratePublic(new RsaPublicKeySpec(Modulus, this.PublicExponent));
                }

                if (PrivateExponent != null)
                {
                    // Missing ExponentP, ExponentQ and Coefficient are computed and stored back
                    // into the fields, so a later call reuses them. The exponents are
                    // PrivateExponent modulo (PrimeP or PrimeQ minus BigNumber.rl), and
                    // Coefficient is PrimeQ's inverse modulo PrimeP.
                    if (this.PublicExponent != null && PrimeP != null && PrimeQ != null)
                    {
                        if (ExponentP == null)
                        {
                            ExponentP = PrivateExponent.Modulo(PrimeP.Minus(BigNumber.rl));
                        }

                        if (ExponentQ == null)
                        {
                            ExponentQ = PrivateExponent.Modulo(PrimeQ.Minus(BigNumber.rl));
                        }

                        if (Coefficient == null)
                        {
                            Coefficient = PrimeQ.ModInverse(PrimeP);
                        }

                        SecondaryKey = factory.GeneratePrivate(new RsaPrivateCrtKeySpec(Modulus, this.PublicExponent, PrivateExponent, PrimeP, PrimeQ, ExponentP, ExponentQ, Coefficient));
                    }
                    else
                    {
                        // Without the public exponent or both primes, the private key carries only
                        // the modulus and private exponent.
                        SecondaryKey = factory.GeneratePrivate(new RsaPrivateKeySpec(Modulus, PrivateExponent));
                    }
                }
            }
            catch (Exception ex)
            {
                // Provider errors and arithmetic failures, such as PrimeQ having no inverse modulo
                // PrimeP, all end here as code 280.
                string message = "Could not validate RSA key data.";
                throw new CryptoException(280, message);
            }
        }

        /// <summary>
        /// Size in bits of the modulus, or 0 while it is unset.
        /// </summary>
        public override int GetKeySize()
        {
            return Modulus != null ? Modulus.BitSize() : 0;
        }

        internal sealed class CrtValues
        {
            internal JsonPathNode FirstPrime;
            internal JsonPathNode SecondPrime;
            internal int Count;
        }
    }
}
