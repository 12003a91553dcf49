/*
 * Limits algorithm creation to a smaller set, mostly built on the platform's
 * System.Security.Cryptography classes, and rejects other names with CryptographicException. The
 * constructor derives some list entries from the running system. It lists aes only when the
 * AesCryptoServiceProvider type resolves, and aes-gcm only on Windows with an OS major version
 * above 5 that is not Windows CE. Hashes are split in two: CreateHashAlgorithm refuses md5 and md2
 * with a FIPS-specific message, while CreateDigest still makes md5 and md5sha1 through managed
 * code. That split matches the wider GetAllHashNames list.
 */
namespace App.Networking
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Security.Cryptography;

    internal sealed class FipsCryptoProvider : CryptoProviderBase
    {
        // Methods
        public FipsCryptoProvider()
        {
            // nameTable holds three lists: U for asymmetric names, Q for keyed hash names and J
            // for symmetric names.
            this.nameTable = new OptionSet.AlgorithmNameTable();
            this.nameTable.U = new ArrayList();
            this.fipsHashNames = new ArrayList();
            this.hashNamesWithLegacy = new ArrayList();
            this.nameTable.Q = new ArrayList();
            this.randomNames = new ArrayList();
            this.nameTable.J = new ArrayList();
            this.nameTable.U.Add("rsa");
            this.nameTable.U.Add("dsa");
            this.nameTable.U.Add("ecdsa");
            this.fipsHashNames.Add("sha1");
            this.fipsHashNames.Add("sha256");
            this.fipsHashNames.Add("sha-256");
            this.fipsHashNames.Add("sha384");
            this.fipsHashNames.Add("sha-384");
            this.fipsHashNames.Add("sha512");
            this.fipsHashNames.Add("sha-512");
            this.nameTable.Q.Add("hmacsha1");
            this.nameTable.Q.Add("hmacsha256");
            this.nameTable.Q.Add("hmacsha384");
            this.nameTable.Q.Add("hmacsha512");
            this.randomNames.Add("rng");
            if (aesProviderType != null)
            {
                this.nameTable.J.Add("aes");
            }
            this.nameTable.J.Add("3des");
            this.nameTable.J.Add("tripledes");
            if (SecurityProvider.IsWindowsPlatform())
            {
                Version version = Environment.OSVersion.Version;
                // For example, a Windows version 6.1 that is not CE adds aes-gcm, while version
                // 5.1 or any Windows CE does not.
                if ((version.Major > 5) && (Environment.OSVersion.Platform != PlatformID.WinCE))
                {
                    this.nameTable.J.Add("aes-gcm");
                }
            }
            // This must run after fipsHashNames is complete, because AddRange copies only the
            // entries present at call time. The result is the FIPS hashes followed by md5 and
            // md5sha1.
            this.hashNamesWithLegacy.AddRange(this.fipsHashNames);
            this.hashNamesWithLegacy.Add("md5");
            this.hashNamesWithLegacy.Add("md5sha1");
        }

        public override string ProviderName()
        {
            return "/n software Default FIPS-Compliant Crypto Provider";
        }

        public override IList GetAsymmetricNames()
        {
            return nameTable.U ;
        }

        public override IList GetHashNames()
        {
            return fipsHashNames;
        }

        public override IList GetAllHashNames()
        {
            return hashNamesWithLegacy ;
        }

        public override IList GetKeyedHashNames()
        {
            return nameTable.Q;
        }

        public override IList GetRandomNames()
        {
            return randomNames ;
        }

        public override IList GetSymmetricNames()
        {
            return nameTable.J;
        }

        public override AsymmetricAlgorithm CreateAsymmetricAlgorithm(string a)
        {
            string _string = a.ToLower();
            if (_string .Equals("rsa"))
            {
                return new RSACryptoServiceProvider();
            }
            if (_string .Equals("dsa"))
            {
                return new DSACryptoServiceProvider();
            }
            // This uses EndsWith rather than Equals, so any lowercased name ending in "ecdsa"
            // reaches the elliptic-curve branch.
            if (!_string .EndsWith("ecdsa"))
            {
                throw new CryptographicException("Could not create asymmetric algorithm: \"" + a + "\" not supported.");
            }
            // p is called with true here, whereas DefaultCryptoProvider passes false.
            AsymmetricAlgorithm provider = new EccAlgorithm();
            ((EccAlgorithm) provider).p(true);
            return (provider as EccAlgorithm);
        }

        public override HashAlgorithm CreateHashAlgorithm(string a)
        {
            string _string = a.ToLower();
            // Only the undashed "sha1" is accepted; "sha-1" falls through to the generic error.
            if (_string .Equals("sha1"))
            {
                return new SHA1CryptoServiceProvider();
            }
            // The negated chain resolves as follows. The sha256, sha384 and sha512 names, dashed
            // or not, instantiate the reflected SHA-2 provider types. md5 and md2 get the
            // FIPS-specific refusal. Anything else, including md5sha1, gets the generic error.
            if (!_string .Equals("sha256") && !_string .Equals("sha-256"))
            {
                if (!_string .Equals("sha384") && !_string .Equals("sha-384"))
                {
                    if (!_string .Equals("sha512") && !_string .Equals("sha-512"))
                    {
                        if (!_string .Equals("md5") && !_string .Equals("md2"))
                        {
                            throw new CryptographicException("Could not create hash algorithm: \"" + a + "\" not supported.");
                        }
                        throw new CryptographicException("Hash algorithm \"" + a + "\" is not supported in FIPS compliance mode.");
                    }
                    return (HashAlgorithm) Activator.CreateInstance(sha512ProviderType);
                }
                return (HashAlgorithm) Activator.CreateInstance(sha384ProviderType);
            }
            return (HashAlgorithm) Activator.CreateInstance(sha256ProviderType);
        }

        public override HashAlgorithm CreateDigest(string a)
        {
            string _string = a.ToLower();
            // md5 and md5sha1 get managed implementations here instead of the refusal in
            // CreateHashAlgorithm. Every other name is passed to CreateHashAlgorithm unchanged.
            if (_string .Equals("md5"))
            {
                return new ManagedMd5();
            }
            if (_string .Equals("md5sha1"))
            {
                return new ManagedMd5Sha1();
            }
            return this.CreateHashAlgorithm(a);
        }

        public override KeyedHashAlgorithm CreateKeyedHashAlgorithm(string a)
        {
            // Unlike DefaultCryptoProvider, this method strips no dashes, so "hmac-sha256" is
            // rejected.
            string _string = a.ToLower();
            if (_string .Equals("hmacsha1"))
            {
                return new HMACSHA1();
            }
            // hmacsha256, hmacsha384 and hmacsha512 are created only under the same Windows check
            // the constructor uses for aes-gcm: major version above 5 and not CE. Otherwise they
            // fall to the error below.
            if (SecurityProvider.IsWindowsPlatform())
            {
                Version version = Environment.OSVersion.Version;
                if ((version.Major > 5) && (Environment.OSVersion.Platform != PlatformID.WinCE))
                {
                    if (_string .Equals("hmacsha256"))
                    {
                        return new HMACSHA256();
                    }
                    if (_string .Equals("hmacsha384"))
                    {
                        return new HMACSHA384();
                    }
                    if (_string .Equals("hmacsha512"))
                    {
                        return new HMACSHA512();
                    }
                }
            }
            throw new CryptographicException("Could not create keyed hash algorithm: \"" + a + "\" not supported.");
        }

        public override RandomNumberGenerator CreateRandomNumberGenerator(string a)
        {
            if (a.ToLower().Equals("rng"))
            {
                return new RNGCryptoServiceProvider();
            }
            throw new CryptographicException("Could not create random number generator: \"" + a + "\" not supported.");
        }

        public override SymmetricAlgorithm CreateSymmetricAlgorithm(string a)
        {
            string _string = a.ToLower();
            // If aesProviderType did not resolve, "aes" gets no special case and ends in the error
            // below.
            if (_string .Equals("aes") && (aesProviderType != null))
            {
                return (SymmetricAlgorithm) Activator.CreateInstance(aesProviderType);
            }
            if (_string .Equals("3des") || _string .Equals("tripledes"))
            {
                return new TripleDESCryptoServiceProvider();
            }
            // This compares with ByteUtil.SameIgnoringCase on the original argument, not on the
            // lowercased copy.
            if (ByteUtil.SameIgnoringCase(a, "aes-gcm"))
            {
                return new CngGcmAlgorithm();
            }
            throw new CryptographicException("Could not create symmetric algorithm: \"" + a + "\" not supported.");
        }

        // Fields
        private OptionSet.AlgorithmNameTable nameTable;
        /// <summary>
        /// Each type is resolved once, when the class is first used. Type.GetType returns null
        /// rather than throwing when the assembly-qualified name cannot be loaded.
        /// </summary>
        protected static readonly Type aesProviderType = Type.GetType("System.Security.Cryptography.AesCryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        protected static readonly Type sha256ProviderType = Type.GetType("System.Security.Cryptography.SHA256CryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        protected static readonly Type sha384ProviderType = Type.GetType("System.Security.Cryptography.SHA384CryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        protected static readonly Type sha512ProviderType = Type.GetType("System.Security.Cryptography.SHA512CryptoServiceProvider, System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
    }
}
