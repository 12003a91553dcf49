/*
 * Base for the RSA, DSA, EC and EdDSA key holders. Each subclass puts the public key in PrimaryKey
 * and the private key in SecondaryKey, sets KeyKind, and shares CreateProvider to obtain a key
 * factory.
 */
namespace App.Networking
{
    internal abstract class KeyBase
    {
        protected internal IPrivateKey SecondaryKey = null;

        protected internal IPublicKey PrimaryKey = null;

        /// <summary>
        /// Stays 0 until a subclass sets it: 1 for RSA, 2 for DSA, 3 for EC and 4 for EdDSA.
        /// </summary>
        protected internal int KeyKind = 0;

        public abstract int GetKeySize();
        public IPrivateKey GetSecondaryKey()
        {
            return this.SecondaryKey;
        }

        public IPublicKey GetPrimaryKey()
        {
            return PrimaryKey ;
        }

        public int GetKeyKind()
        {
            return this.KeyKind;
        }

        /// <summary>
        /// A null or empty provider name selects the default factory for the algorithm; any other
        /// name asks for that provider.
        /// </summary>
        protected internal static KeyFactoryBase CreateProvider(string algorithm, string provider)
        {
            KeyFactoryBase factory;
            if (provider != null && provider.Length > 0)
            {
                factory = KeyFactoryBase.CreateFactory(algorithm, provider);
            }
            else
            {
                factory = KeyFactoryBase.GetInstance(algorithm);
            }

            return factory ;
        }

        internal sealed class StateBox
        {
            internal bool Flag;
        }
    }
}
