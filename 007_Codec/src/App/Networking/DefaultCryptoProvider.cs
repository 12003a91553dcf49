/*
 * Supplies in-library implementations of hash, keyed hash, random, symmetric and asymmetric
 * algorithms, selected by lowercased name. The constructor builds the name lists once per
 * instance, and the getters hand back those same list objects, so the base class's Is*Name checks
 * read them directly. Each Create method lowercases its argument and walks a chain of string
 * comparisons. It returns a new instance on the first match and throws CryptographicException
 * naming the input when none matches. The Create methods accept several aliases and algorithms
 * that the lists do not advertise, so a name can be creatable yet fail the Is*Name test.
 */
namespace App.Networking
{
    using System;
    using System.Collections;
    using System.Security.Cryptography;

    internal sealed class DefaultCryptoProvider : CryptoProviderBase
    {
        // Methods
        public DefaultCryptoProvider()
        {
            // algorithmNames is used as a two-list holder: Items carries the asymmetric names and
            // Entries the symmetric names, and each is returned by the matching getter below.
            this.algorithmNames = new BlockDecryptor.DecryptorBuffers();
            this.algorithmNames.Items = new ArrayList();
            this.hashNames = new ArrayList();
            this.keyedHashNames = new ArrayList();
            this.rngNames = new ArrayList();
            this.algorithmNames.Entries = new ArrayList();
            this.algorithmNames.Items.Add("rsa");
            this.algorithmNames.Items.Add("dsa");
            this.algorithmNames.Items.Add("elgamal");
            this.algorithmNames.Items.Add("ecc");
            // The hash list advertises both dashed and undashed SHA-2 spellings, matching the
            // pairs CreateHashAlgorithm accepts.
            this.hashNames.Add("sha1");
            this.hashNames.Add("sha256");
            this.hashNames.Add("sha-256");
            this.hashNames.Add("sha384");
            this.hashNames.Add("sha-384");
            this.hashNames.Add("sha512");
            this.hashNames.Add("sha-512");
            this.hashNames.Add("sha224");
            this.hashNames.Add("sha-224");
            this.hashNames.Add("md2");
            this.hashNames.Add("md4");
            this.hashNames.Add("md5");
            this.hashNames.Add("md5sha1");
            // Keyed hash names are stored without dashes because CreateKeyedHashAlgorithm strips
            // dashes before matching.
            this.keyedHashNames.Add("hmacsha1");
            this.keyedHashNames.Add("hmacsha256");
            this.keyedHashNames.Add("hmacmd5");
            this.keyedHashNames.Add("hmacsha224");
            this.keyedHashNames.Add("hmacsha384");
            this.keyedHashNames.Add("hmacsha512");
            this.keyedHashNames.Add("hmacripemd160");
            // These are the two names CreateRandomNumberGenerator accepts.
            this.rngNames.Add("rng");
            this.rngNames.Add("rc4");
            this.algorithmNames.Entries.Add("aes");
            // The list says "aesgcm"; CreateSymmetricAlgorithm accepts both "aesgcm" and
            // "aes-gcm".
            this.algorithmNames.Entries.Add("aesgcm");
            this.algorithmNames.Entries.Add("3des");
            this.algorithmNames.Entries.Add("tripledes");
            this.algorithmNames.Entries.Add("des");
            this.algorithmNames.Entries.Add("cast5");
            this.algorithmNames.Entries.Add("cast128");
            this.algorithmNames.Entries.Add("blowfish");
            this.algorithmNames.Entries.Add("arcfour");
            this.algorithmNames.Entries.Add("chacha20-poly1305");
            this.algorithmNames.Entries.Add("rc2");
        }

        public override string ProviderName()
        {
            return defaultProviderName;
        }

        public override IList GetAsymmetricNames()
        {
            // Returns the live list, so changes a caller makes to it affect later IsAsymmetricName
            // checks.
            return algorithmNames.Items ;
        }

        public override IList GetHashNames()
        {
            return hashNames;
        }

        public override IList GetAllHashNames()
        {
            // This provider has no extra legacy names, so the full list is the hash list itself.
            return this.GetHashNames() ;
        }

        public override IList GetKeyedHashNames()
        {
            return keyedHashNames ;
        }

        public override IList GetRandomNames()
        {
            return rngNames;
        }

        public override IList GetSymmetricNames()
        {
            return algorithmNames.Entries;
        }

        public override AsymmetricAlgorithm CreateAsymmetricAlgorithm(string a)
        {
            // ToLower makes matching case-insensitive, so "RSA" matches. A null name throws
            // NullReferenceException here.
            string text = a.ToLower();
            AsymmetricAlgorithm algorithm;
            if (text .Equals("rsa"))
            {
                return new PaddedRsa();
            }
            if (text.Equals("dsa"))
            {
                return new DsaSignatureAlgorithm();
            }
            if (text .Equals("elgamal"))
            {
                return new ExtendedDiffieHellman();
            }
            // Five names share the elliptic-curve branch: ecc, ecdsa, ecdh, ecies and eddsa. Only
            // ecc appears in the advertised asymmetric list.
            if ((!text .Equals("ecc") && !text .Equals("ecdsa")) && ((!text .Equals("ecdh") && !text .Equals("ecies")) && !text .Equals("eddsa")))
            {
                throw new CryptographicException("Could not create asymmetric algorithm: \"" + a + "\" not supported.");
            }
            // p is called with false here, while the FIPS provider builds the same type with
            // p(true).
            algorithm = new EccAlgorithm();
            ((EccAlgorithm) algorithm).p(false);
            return (algorithm as EccAlgorithm);
        }

        public override HashAlgorithm CreateHashAlgorithm(string a)
        {
            string text = a.ToLower();
            // Both sha1 and sha-1 reach this branch, though the list holds only sha1.
            if (text.Equals("sha1") || text .Equals("sha-1"))
            {
                return new Sha1Hash();
            }
            if (text .Equals("md2"))
            {
                return new ManagedMd2();
            }
            if (text .Equals("md4"))
            {
                return new ManagedMd4();
            }
            if (text .Equals("md5"))
            {
                return new ManagedMd5();
            }
            if (text.Equals("md5sha1"))
            {
                return new ManagedMd5Sha1();
            }
            if (text.Equals("sha224") || text .Equals("sha-224"))
            {
                return new Sha224Hash();
            }
            if (text .Equals("sha256") || text .Equals("sha-256"))
            {
                return new Sha256Hash();
            }
            if (text .Equals("sha384") || text .Equals("sha-384"))
            {
                return new Sha384Hash();
            }
            if (text .Equals("sha512") || text .Equals("sha-512"))
            {
                return new Sha512Hash();
            }
            // The truncated SHA-512, RIPEMD-160, SHA-3 and SHAKE branches below can be created but
            // are absent from GetHashNames.
            if (text .Equals("sha512/224") || text .Equals("sha-512/224"))
            {
                return new ManagedSha512Trunc224();
            }
            if (text .Equals("sha512/256") || text .Equals("sha-512/256"))
            {
                return new ManagedSha512Trunc256();
            }
            if (text .Equals("ripemd160") || text .Equals("ripemd-160") || text .Equals("md160"))
            {
                return new Digest160Algorithm();
            }
            if (text .Equals("sha3_224") || text .Equals("sha3-224"))
            {
                return new ManagedSha3224();
            }
            if (text .Equals("sha3_256") || text .Equals("sha3-256"))
            {
                return new ManagedSha3256();
            }
            if (text .Equals("sha3_384") || text .Equals("sha3-384"))
            {
                return new ManagedSha3384();
            }
            if (text .Equals("sha3_512") || text .Equals("sha3-512"))
            {
                return new ManagedSha3512();
            }
            if (text .Equals("shake256"))
            {
                return new ManagedShake256();
            }
            if (text .Equals("shake128"))
            {
                return new ManagedShake128();
            }
            throw new CryptographicException("Could not create hash algorithm: \"" + a + "\" not supported.");
        }

        public override HashAlgorithm CreateDigest(string a)
        {
            // Uses the same mapping as CreateHashAlgorithm, because this provider has no
            // digest-only names.
            return this.CreateHashAlgorithm(a);
        }

        public override KeyedHashAlgorithm CreateKeyedHashAlgorithm(string a)
        {
            // Dashes are removed before lowercasing, so "HMAC-SHA-256" becomes "hmacsha256". The
            // error message below also shows the dash-free form.
            a = a.Replace("-", "");
            string text = a.ToLower();
            if (text .Equals("hmacsha1"))
            {
                return new ManagedHmacSha1();
            }
            if (text .Equals("hmacmd5"))
            {
                return new ManagedHmacMd5();
            }
            if (text .Equals("hmacsha256"))
            {
                return new ManagedHmacSha256();
            }
            if (text .Equals("hmacsha224"))
            {
                return new ManagedHmacSha224();
            }
            if (text .Equals("hmacsha384"))
            {
                return new ManagedHmacSha384();
            }
            if (text .Equals("hmacsha512"))
            {
                return new ManagedHmacSha512();
            }
            if (!text .Equals("hmacripemd160"))
            {
                throw new CryptographicException("Could not create keyed hash algorithm: \"" + a + "\" not supported.");
            }
            return new ManagedHmacRipemd160();
        }

        public override RandomNumberGenerator CreateRandomNumberGenerator(string a)
        {
            string text = a.ToLower();
            // "rng" yields the platform RNGCryptoServiceProvider and "rc4" yields
            // Rc4RandomGenerator; nothing else is accepted.
            if (text .Equals("rng"))
            {
                return new RNGCryptoServiceProvider();
            }
            if (!text .Equals("rc4"))
            {
                throw new CryptographicException("Could not create random number generator: \"" + a + "\" not supported.");
            }
            return new Rc4RandomGenerator();
        }

        public override SymmetricAlgorithm CreateSymmetricAlgorithm(string a)
        {
            // Because of lowercasing, "AES" and "aes" both reach AesCore. Alias pairs such as
            // 3des/tripledes and cast5/cast128 return the same type.
            string text = a.ToLower();
            if (text .Equals("aes"))
            {
                return new AesCore();
            }
            if (text .Equals("3des") || text.Equals("tripledes"))
            {
                return new ManagedTripleDes();
            }
            if (text .Equals("des"))
            {
                return new DesAlgorithm();
            }
            if (text .Equals("rc2"))
            {
                return new SmallBlockCipher();
            }
            if (text .Equals("cast5") || text.Equals("cast128"))
            {
                return new ManagedCast5();
            }
            if (text .Equals("blowfish"))
            {
                return new KeyDeriver();
            }
            // twofish, idea, tea, xtea, xxtea, rijndael, chacha20 and salsa20 can be created here
            // but are absent from the symmetric name list.
            if (text .Equals("twofish"))
            {
                return new ManagedTwofish();
            }
            if (text .Equals("idea"))
            {
                return new ManagedIdea();
            }
            // rc4 and arcfour share one type, but only arcfour is listed.
            if (text .Equals("rc4") || text .Equals("arcfour"))
            {
                return new KeystreamXorHelper();
            }
            if (text .Equals("tea"))
            {
                return new ManagedTea();
            }
            if (text .Equals("xtea") || text.Equals("blocktea"))
            {
                return new XteaCore();
            }
            if (text .Equals("xxtea") || text.Equals("correctedblocktea"))
            {
                return new XxteaCore();
            }
            // "rijndael" returns AesCipher, a different type from the AesCore returned for "aes".
            if (text .Equals("rijndael"))
            {
                return new AesCipher();
            }
            if (text .Equals("aes-gcm") || text.Equals("aesgcm"))
            {
                return new AesGcmAlgorithm();
            }
            if (text .Equals("chacha20"))
            {
                return new WideBlockCipher();
            }
            if (text .Equals("chacha20-poly1305"))
            {
                return new AesCipher3();
            }
            if (!text .Equals("salsa20"))
            {
                throw new CryptographicException("Could not create symmetric algorithm: \"" + a + "\" not supported.");
            }
            return new CipherAlgorithm();
        }

        // Fields
        private IList keyedHashNames;
        private IList rngNames;
        private BlockDecryptor.DecryptorBuffers algorithmNames;
        /// <summary>
        /// SetProvider compares names against this public static value, ignoring case, to choose
        /// this provider. ProviderName returns the same field, so reassigning it changes both.
        /// </summary>
        public static string defaultProviderName = "/n software Default Crypto Provider";
    }
}
