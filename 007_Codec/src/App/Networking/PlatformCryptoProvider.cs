/*
 * Exposes only what the platform's own System.Security.Cryptography classes supply: a fixed set of
 * hashes and, when a suitable type resolves, AES. Asymmetric, keyed hash and random creation
 * always throw CryptographicException, so the base class's Is*Name checks and the Create methods
 * agree that those kinds are unavailable. AES comes from AesCryptoServiceProvider when that type
 * loads, and otherwise from RijndaelManaged configured to AES's block size.
 */
namespace App.Networking
{
    using System;
    using System.Collections;
    using System.Security.Cryptography;

    internal sealed class PlatformCryptoProvider : CryptoProviderBase
    {
        // Methods
        public PlatformCryptoProvider()
        {
            this.nameTable = new OptionSet.AlgorithmNameTable();
            // Apart from "aes" and the hashes CreateHashAlgorithm makes, every list is left empty.
            this.asymmetricNames = new System.Collections.ArrayList();
            // These eight names are exactly the strings CreateHashAlgorithm accepts.
            this.platformHashNames = new System.Collections.ArrayList(new string[] { "sha1", "sha256", "sha-256", "sha384", "sha-384", "sha512", "sha-512", "md5" });
            this.nameTable.U = new System.Collections.ArrayList();
            this.nameTable.Q = new System.Collections.ArrayList();
            this.platformRandomNames = new System.Collections.ArrayList();
            this.nameTable.J = new System.Collections.ArrayList();
            // aes is listed when either creation route in CreateSymmetricAlgorithm can work.
            if ((aesProviderType != null) || (rijndaelType != null))
            {
                this.nameTable.J.Add("aes");
            }
        }

        public override IList GetAsymmetricNames()
        {
            return asymmetricNames;
        }

        public override IList GetHashNames()
        {
            return platformHashNames;
        }

        /// <summary>
        /// Returns the same list as GetHashNames, because this provider adds no legacy hashes.
        /// </summary>
        public override IList GetAllHashNames()
        {
            return platformHashNames;
        }

        public override IList GetKeyedHashNames()
        {
            return nameTable.Q;
        }

        public override IList GetRandomNames()
        {
            return platformRandomNames;
        }

        public override IList GetSymmetricNames()
        {
            return nameTable.J;
        }

        public override string ProviderName()
        {
            string text = "/n software Default Platform Crypto Provider";
            return text;
        }

        public override AsymmetricAlgorithm CreateAsymmetricAlgorithm(string a)
        {
            throw new CryptographicException("Could not create asymmetric algorithm: \"" + a + "\" not supported.");
        }

        public override RandomNumberGenerator CreateRandomNumberGenerator(string a)
        {
            throw new CryptographicException("Could not create random number generator: \"" + a + "\" not supported.");
        }

        public override SymmetricAlgorithm CreateSymmetricAlgorithm(string a)
        {
            string text = a.ToLower();
            // Only "aes", in any case, is accepted. If neither reflected type resolved, it ends in
            // the error below.
            if (text == "aes")
            {
                SymmetricAlgorithm algorithm;
                if (aesProviderType != null)
                {
                    // The as cast yields null rather than throwing if the created object is not a
                    // SymmetricAlgorithm.
                    return (algorithm = Activator.CreateInstance(aesProviderType) as SymmetricAlgorithm);
                }
                // As a fallback, Rijndael with both block size and feedback size pinned to 128
                // bits is used in place of AES.
                if (rijndaelType != null)
                {
                    (algorithm = Activator.CreateInstance(rijndaelType) as SymmetricAlgorithm).BlockSize = 128;
                    algorithm .FeedbackSize = 128;
                    return algorithm ;
                }
            }
            throw new CryptographicException("Could not create symmetric algorithm: \"" + a + "\" not supported.");
        }

        public override HashAlgorithm CreateDigest(string a)
        {
            // Delegates to CreateHashAlgorithm; the ICryptoTransform variable and the cast hand
            // back the same object.
            ICryptoTransform transform = this.CreateHashAlgorithm(a);
            return (HashAlgorithm) transform;
        }

        public override HashAlgorithm CreateHashAlgorithm(string a)
        {
            string text = a.ToLower();
            if (text == "sha1")
            {
                return new SHA1CryptoServiceProvider();
            }
            if ((text == "sha256") || (text == "sha-256"))
            {
                return (HashAlgorithm) Activator.CreateInstance(sha256ProviderType);
            }
            if ((text == "sha384") || (text == "sha-384"))
            {
                return (HashAlgorithm) Activator.CreateInstance(sha384ProviderType);
            }
            if ((text == "sha512") || (text == "sha-512"))
            {
                return (HashAlgorithm) Activator.CreateInstance(sha512ProviderType);
            }
            if (text == "md5")
            {
                return new MD5CryptoServiceProvider();
            }
            throw new CryptographicException("Could not create hash algorithm: \"" + a + "\" not supported.");
        }

        public override KeyedHashAlgorithm CreateKeyedHashAlgorithm(string a)
        {
            throw new CryptographicException("Could not create keyed hash algorithm: \"" + a + "\" not supported.");
        }

        // Fields
        private OptionSet.AlgorithmNameTable nameTable;
        /// <summary>
        /// Resolved once, at type initialisation. The value is null when the named type cannot be
        /// loaded, which is the case the null checks above test for.
        /// </summary>
        private static readonly Type aesProviderType = Type.GetType("System.Security.Cryptography.AesCryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        private static readonly Type rijndaelType = Type.GetType("System.Security.Cryptography.RijndaelManaged, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        protected static readonly Type sha256ProviderType = Type.GetType("System.Security.Cryptography.SHA256CryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        protected static readonly Type sha384ProviderType = Type.GetType("System.Security.Cryptography.SHA384CryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        protected static readonly Type sha512ProviderType = Type.GetType("System.Security.Cryptography.SHA512CryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
    }
}
