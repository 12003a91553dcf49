/*
 * Holds DSA domain parameters and key values as big numbers and turns them into provider public
 * and private keys. Callers fill the public fields and then call LoadProvider. It checks the
 * fields, derives a missing public value, and stores the results in the inherited PrimaryKey and
 * SecondaryKey.
 */
using System;

namespace App.Networking
{
    internal sealed class DsaKey : KeyBase
    {
        /// <summary>
        /// KeyKind 2 marks DSA; the RSA and EC holders use 1 and 3.
        /// </summary>
        public DsaKey()
        {
            base.KeyKind = 2;
        }

        public BigNumber PrivateValue = null;
        public BigNumber PrimeP = null;
        public BigNumber PrimeQ = null;
        public BigNumber Generator = null;
        public BigNumber PublicValue = null;

        public void LoadProvider(string provider)
        {
            if (PrimeP == null || PrimeQ == null || Generator == null)
            {
                string message = "DSA key data is missing one or more parameters.";
                throw new CryptoException(280, message);
            }

            if (this.PublicValue == null && this.PrivateValue == null)
            {
                string message = "DSA key data contained no public or private values.";
                throw new CryptoException(280, message);
            }

            // With only a private value x, the public value is derived as Generator^x mod PrimeP,
            // so the public key below can still be built.
            if (this.PublicValue == null)
            {
                this.PublicValue = Generator.ModPow(this.PrivateValue, PrimeP);
            }

            // Any failure while building keys, including the factory lookup itself, becomes the
            // same code 280 error, so callers see only that code.
            try
            {
                KeyFactoryBase factory = KeyBase.CreateProvider("DSA", provider);

                if (this.PublicValue != null)
                {
                    PrimaryKey = factory.GeneratePublic(new DsaPublicKeySpec(this.PublicValue, PrimeP, PrimeQ, Generator));
                }

                if (this.PrivateValue != null)
                {
                    SecondaryKey = factory.GeneratePrivate(new DsaPrivateKeySpec(this.PrivateValue, PrimeP, PrimeQ, Generator));
                }
            }
            catch (Exception ex)
            {
                string message = "Could not validate DSA key data.";
                throw new CryptoException(280, message);
            }
        }

        /// <summary>
        /// Reports the bit count of PrimeP, or 0 while P is unset.
        /// </summary>
        public override int GetKeySize()
        {
            return PrimeP != null ? PrimeP.BitSize() : 0;
        }
    }
}
