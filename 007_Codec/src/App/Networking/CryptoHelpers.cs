/*
 * Static crypto helpers that turn algorithm names into instances from CryptoProviderBase, fill
 * buffers with random bytes, and sign, verify, encrypt and decrypt by checking the runtime type of
 * a key object (RSAParameters, DSAParameters or CurveKeyPair). Signing and verifying flow
 * outward-in: the message methods hash the data with the named hash, the payload methods fill in
 * defaults, and SignCore or VerifyCore create a fresh algorithm, import the key and do the work.
 * When the provider hands back a framework CryptoServiceProvider, key arrays are first padded to
 * aligned lengths; the provider's own classes receive the raw parameters and the extra PSS and
 * OAEP options. The file also holds a prime search over an arithmetic progression and a small
 * reader and writer for DER sequences of two integers.
 */
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace App.Networking
{
    /// <summary>
    /// Holds only static members; its single field is the name pattern shared by both
    /// symmetric-algorithm factories, so no state is kept between calls.
    /// </summary>
    internal sealed class CryptoHelpers
    {
        /// <summary>
        /// Casting to uint makes the shift fill with zeros instead of copying the sign bit: -8 is
        /// 0xFFFFFFF8, and shifting it by 1 gives 0x7FFFFFFC, which is 2147483644 rather than -4.
        /// </summary>
        public static int UnsignedShiftInt(int value, int shift)
        {
            return (int)((uint)value >> shift);
        }

        /// <summary>
        /// This is the 64-bit form of UnsignedShiftInt; the ulong cast makes the shift logical, so
        /// a negative input with a shift of at least 1 always gives a non-negative result.
        /// </summary>
        public static long UnsignedShiftLong(long value, int shift)
        {
            return (long)((ulong)value >> shift);
        }

        public static void SetCipherMode(SymmetricAlgorithm algorithm, CipherMode mode)
        {
            algorithm.Mode = mode;
        }

        public static void SetPaddingMode(SymmetricAlgorithm algorithm, PaddingMode padding)
        {
            algorithm.Padding = padding;
        }

        /// <summary>
        /// CipherAlgorithmBase instances take the IV through their own method. Any other
        /// SymmetricAlgorithm gets it through the standard IV property.
        /// </summary>
        public static void SetInitializationVector(SymmetricAlgorithm algorithm, byte[] iv)
        {
            if ((algorithm as CipherAlgorithmBase) != null)
            {
                (algorithm as CipherAlgorithmBase).SetInitializationVector(iv);
                return;
            }
            algorithm.IV = iv;
        }

        /// <summary>
        /// This uses the same split as SetInitializationVector: CipherAlgorithmBase gets its own
        /// SetKey call, and every other algorithm gets the Key property.
        /// </summary>
        public static void SetKey(SymmetricAlgorithm algorithm, byte[] key)
        {
            if ((algorithm as CipherAlgorithmBase) != null)
            {
                (algorithm as CipherAlgorithmBase).SetKey(key);
                return;
            }
            algorithm.Key = key;
        }

        /// <summary>
        /// On the standard SymmetricAlgorithm base, reading Key when none has been set generates a
        /// new random key instead of returning null.
        /// </summary>
        public static byte[] GetKey(SymmetricAlgorithm algorithm)
        {
            return algorithm.Key ;
        }

        public static void SetSymmetricKeySize(SymmetricAlgorithm algorithm, int keySize)
        {
            algorithm.KeySize = keySize;
        }

        public static void SetAsymmetricKeySize(AsymmetricAlgorithm algorithm, int keySize)
        {
            algorithm.KeySize = keySize;
        }

        /// <summary>
        /// The return type is object because the result depends on which branch matches: the
        /// framework RSA and DSA providers give RSAParameters or DSAParameters, and the provider's
        /// own classes give whatever their ExportParameters returns. The type checks run in order,
        /// and the first match wins.
        /// </summary>
        public static object ExportKeyParameters(AsymmetricAlgorithm algorithm, bool includePrivate)
        {
            if (algorithm is RSACryptoServiceProvider)
            {
                return (algorithm as RSACryptoServiceProvider).ExportParameters(includePrivate);
            }
            if (algorithm is DSACryptoServiceProvider)
            {
                return (algorithm as DSACryptoServiceProvider).ExportParameters(includePrivate);
            }
            if (algorithm is PaddedRsa)
            {
                return (algorithm as PaddedRsa).ExportParameters(includePrivate);
            }
            if (algorithm is DsaSignatureAlgorithm)
            {
                return (algorithm as DsaSignatureAlgorithm).ExportParameters(includePrivate);
            }
            if (algorithm is ExtendedDiffieHellman)
            {
                return (algorithm as ExtendedDiffieHellman).ExportParameters(includePrivate);
            }
            if (algorithm is EccAlgorithm)
            {
                return (algorithm as EccAlgorithm).ExportParameters(includePrivate);
            }
            throw new CryptographicException("Invalid asymmetric algorithm");
        }

        public static int GetOutputBlockSize(ICryptoTransform transform)
        {
            return transform.OutputBlockSize;
        }

        public static int GetHashSize(HashAlgorithm algorithm)
        {
            return algorithm.HashSize;
        }

        public static byte[] GetHashValue(HashAlgorithm algorithm)
        {
            // On the standard HashAlgorithm, Hash is available only after a hash computation has
            // completed.
            return algorithm.Hash ;
        }

        public static void SetHmacKey(KeyedHashAlgorithm algorithm, byte[] key)
        {
            algorithm.Key = key;
        }

        /// <summary>
        /// The cast assumes an EccAlgorithm; the key size is set through its SetKeySize method
        /// rather than the KeySize property.
        /// </summary>
        public static void SetCurveSize(AsymmetricAlgorithm algorithm, int size)
        {
            (algorithm as EccAlgorithm).SetKeySize(size);
        }

        public static bool NamesEqualIgnoreCase(string first, string second)
        {
            // This compares ordinally, ignoring case, so culture does not affect the result; two
            // null strings compare as equal.
            return string.Compare(first, second, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static SymmetricAlgorithm CreateSymmetricAlgorithm(string name)
        {
            // The whole name is matched against the shared pattern, and only capture group 1 is
            // passed on, so key-size and mode suffixes in the name are not forwarded to the
            // provider.
            RegexReplacer match = symmetricNamePattern.Match(name) as RegexReplacer;
            object symmetricAlgorithm;
            // Any name for which IsAtEnd is false is rejected with a CryptographicException that
            // quotes the original name.
            if (match.IsAtEnd())
            {
                symmetricAlgorithm = CryptoProviderBase.GetProvider().CreateSymmetricAlgorithm(match.GetGroupValue(1));
            }
            else
            {
                throw new CryptographicException("Symmetric algorithm \"" + name + "\" is not supported.");
            }
            return symmetricAlgorithm as SymmetricAlgorithm;
        }

        /// <summary>
        /// This does the same as CreateSymmetricAlgorithm, except that the provider comes from
        /// CreateProviderById instead of the default GetProvider.
        /// </summary>
        public static SymmetricAlgorithm CreateSymmetricAlgorithmWithProvider(string name, int providerId)
        {
            RegexReplacer match = symmetricNamePattern.Match(name) as RegexReplacer;
            object symmetricAlgorithm;
            if (match.IsAtEnd())
            {
                symmetricAlgorithm = CryptoProviderBase.CreateProviderById(providerId).CreateSymmetricAlgorithm(match.GetGroupValue(1));
            }
            else
            {
                throw new CryptographicException("Symmetric algorithm \"" + name + "\" is not supported.");
            }
            return symmetricAlgorithm as SymmetricAlgorithm;
        }

        public static RandomNumberGenerator CreateRandomGenerator(string name)
        {
            // A CryptographicException from the provider propagates here; TryCreateRandomGenerator
            // is the variant that returns null instead.
            object generator = CryptoProviderBase.GetProvider().CreateRandomNumberGenerator(name);
            return generator as RandomNumberGenerator;
        }

        /// <summary>
        /// Only CryptographicException is swallowed, which leaves generator null. Any other
        /// exception still propagates.
        /// </summary>
        public static RandomNumberGenerator TryCreateRandomGenerator(string name)
        {
            object generator = null;
            try
            {
                generator = CryptoProviderBase.GetProvider().CreateRandomNumberGenerator(name);
            }
            catch (CryptographicException)
            {
            }
            return generator as RandomNumberGenerator;
        }

        public static HashAlgorithm CreateHashAlgorithm(string name)
        {
            return CryptoProviderBase.GetProvider().CreateHashAlgorithm(name) ;
        }

        public static HashAlgorithm CreateHashAlgorithmWithProvider(string name, int providerId)
        {
            return CryptoProviderBase.CreateProviderById(providerId).CreateHashAlgorithm(name) ;
        }

        public static HashAlgorithm TryCreateHashAlgorithm(string name)
        {
            // This calls the provider's CreateDigest, not CreateHashAlgorithm. The as cast turns
            // any result that is not a HashAlgorithm into null.
            object digest = CryptoProviderBase.GetProvider().CreateDigest(name);
            return digest as HashAlgorithm;
        }

        public static byte[] ComputeNamedHashRange(string hashName, byte[] data, int offset, int count)
        {
            // Each call creates a new hash instance from the name, so calls never share hash
            // state.
            byte[] hash = CreateHashAlgorithm(hashName).ComputeHash(data, offset, count);
            return hash;
        }

        public static byte[] ComputeNamedHash(string hashName, byte[] data)
        {
            // This hashes the whole array by passing offset 0 and data.Length.
            return ComputeNamedHashRange(hashName, data, 0, data.Length);
        }

        public static KeyedHashAlgorithm CreateKeyedHashAlgorithm(string name)
        {
            object algorithm = CryptoProviderBase.GetProvider().CreateKeyedHashAlgorithm(name);
            return algorithm as KeyedHashAlgorithm;
        }

        public static KeyedHashAlgorithm CreateKeyedHashAlgorithmWithOption(string name, bool option)
        {
            // The option flag only picks the provider id: 2 when true, 1 when false.
            object algorithm = CryptoProviderBase.CreateProviderById(option ? 2 : 1).CreateKeyedHashAlgorithm(name);
            return algorithm as KeyedHashAlgorithm;
        }

        public static AsymmetricAlgorithm CreateAsymmetricAlgorithm(string name)
        {
            object algorithm = CryptoProviderBase.GetProvider().CreateAsymmetricAlgorithm(name);
            return algorithm as AsymmetricAlgorithm;
        }

        /// <summary>
        /// The bytes come from GetNonZeroBytes through FillRandomRange, so no byte in the returned
        /// array is zero.
        /// </summary>
        public static byte[] GenerateRandomBytes(int count)
        {
            byte[] buffer = new byte[count];
            FillRandomRange(buffer, 0, count);
            return buffer;
        }

        /// <summary>
        /// The caller supplies the generator, and the bytes it produces are all non-zero, as with
        /// GenerateRandomBytes.
        /// </summary>
        public static byte[] GenerateBytesFrom(RandomNumberGenerator generator, int count)
        {
            byte[] buffer = new byte[count];
            CopyNonZeroRandom(generator, buffer, 0, count);
            return buffer;
        }

        public static void FillRandomBytes(byte[] buffer)
        {
            FillRandomRange(buffer, 0, buffer.Length);
        }

        public static void FillBufferFrom(RandomNumberGenerator generator, byte[] buffer)
        {
            CopyNonZeroRandom(generator, buffer, 0, buffer.Length);
        }

        public static void FillRandomRange(byte[] buffer, int offset, int count)
        {
            // Each call creates a new generator named "RNG" from the default provider, through the
            // variant that returns null instead of throwing a CryptographicException.
            CopyNonZeroRandom(TryCreateRandomGenerator("RNG"), buffer, offset, count);
        }

        public static void CopyNonZeroRandom(RandomNumberGenerator generator, byte[] buffer, int offset, int count)
        {
            // The count is clamped to the space left after offset. For example, with a 10-byte
            // buffer, offset 4 and count 8, only 6 bytes are written.
            count = Math.Min(count, buffer.Length - offset);
            // The random bytes are made in a temporary array and copied in, so bytes before offset
            // and after offset+count are left as they were.
            byte[] random = new byte[count];
            generator.GetNonZeroBytes(random);
            Array.Copy(random, 0, buffer, offset, count);
        }

        public static byte[] SignMessage(object key, byte[] data, string hashName)
        {
            return SignMessageCore(key, data, hashName, false);
        }

        /// <summary>
        /// An Edwards-curve key with an empty or null hashName takes the EdDSA path, which signs
        /// the raw data with no separate hashing step. Every other case hashes the data with
        /// hashName and signs the digest, passing usePss through.
        /// </summary>
        public static byte[] SignMessageCore(object key, byte[] data, string hashName, bool usePss)
        {
            if (key is CurveKeyPair && (key as CurveKeyPair).IsEdwards() && ByteUtil.IsNullOrEmpty(hashName))
            {
                EccAlgorithm eddsa = CreateAsymmetricAlgorithm("EdDSA") as EccAlgorithm;
                // Key persistence is turned off before ImportKey is called on this temporary
                // instance.
                eddsa.SetPersistKey(false);
                eddsa.ImportKey(key as CurveKeyPair);
                return eddsa.SignData(data) ;
            }
            HashAlgorithm hashAlgorithm = CreateHashAlgorithm(hashName);
            byte[] hash = hashAlgorithm.ComputeHash(data);
            return SignPayloadWithFlag(key, hash, hashName, usePss);
        }

        public static byte[] SignPayload(object key, byte[] hash, string hashName)
        {
            return SignPayloadWithFlag(key, hash, hashName, false);
        }

        public static byte[] SignPayloadWithFlag(object key, byte[] hash, string hashName, bool usePss)
        {
            // The mask hash defaults to the signing hash, the salt length to -1, DER output to off
            // and hash padding to on.
            return SignCore(key, hash, hashName, usePss, hashName, -1, false, true);
        }

        public static byte[] SignWithParameters(object key, byte[] hash, string hashName, bool usePss, string mgfHashName, int saltLength, bool derFormat)
        {
            return SignCore(key, hash, hashName, usePss, mgfHashName, saltLength, derFormat, true);
        }

        /// <summary>
        /// The branch depends on the runtime type of key: RSAParameters uses RSA, DSAParameters
        /// uses DSA, and CurveKeyPair uses EdDSA or ECDSA according to IsEdwards. Any other type
        /// throws. The framework providers are given only hash and hashName, so usePss,
        /// mgfHashName, saltLength, derFormat and padHash affect only the provider's own classes.
        /// </summary>
        public static byte[] SignCore(object key, byte[] hash, string hashName, bool usePss, string mgfHashName, int saltLength, bool derFormat, bool padHash)
        {
            if (key is RSAParameters)
            {
                AsymmetricAlgorithm algorithm = CreateAsymmetricAlgorithm("RSA");
                if (algorithm is RSACryptoServiceProvider)
                {
                    RSACryptoServiceProvider rsaProvider = algorithm as RSACryptoServiceProvider;
                    RSAParameters rsaParameters = (RSAParameters)key;
                    // Unboxing key creates a local copy, so the padding changes only this copy and
                    // not the caller's key.
                    PadRsaParameters(ref rsaParameters);
                    rsaProvider.ImportParameters(rsaParameters);
                    return rsaProvider.SignHash(hash, hashName);
                }
                PaddedRsa paddedRsa = algorithm as PaddedRsa;
                // The provider's own RSA class gets the parameters unpadded, straight from the
                // boxed key.
                paddedRsa.ImportParameters((RSAParameters)key);
                byte[] signature;
                // When padHash is true, hashName goes to SignHashPadded. When it is false,
                // SignRawHash signs the hash bytes without hashName. Both callers in this class
                // pass true.
                if (padHash)
                {
                    signature = paddedRsa.SignHashPadded(hash, hashName, usePss, mgfHashName, saltLength) ;
                }
                else
                {
                    signature = paddedRsa.SignRawHash(hash, usePss, mgfHashName, saltLength) ;
                }
                return signature;
            }
            else
            {
                if (key is DSAParameters)
                {
                    AsymmetricAlgorithm algorithm = CreateAsymmetricAlgorithm("DSA");
                    if (algorithm is DSACryptoServiceProvider)
                    {
                        DSACryptoServiceProvider dsaProvider = algorithm as DSACryptoServiceProvider;
                        DSAParameters dsaParameters = (DSAParameters)key;
                        // The DSA parameters are padded on a local copy before import, in the same
                        // way as the RSA path.
                        PadDsaParameters(ref dsaParameters);
                        dsaProvider.ImportParameters(dsaParameters);
                        return dsaProvider.SignHash(hash, hashName);
                    }
                    DsaSignatureAlgorithm dsa = algorithm as DsaSignatureAlgorithm;
                    dsa.ImportParameters((DSAParameters)key);
                    // The format is switched only when derFormat is set; without it, the
                    // algorithm's default signature format is used.
                    if (derFormat)
                    {
                        dsa.SetFormat(1);
                    }
                    return dsa.SignHash(hash, hashName) ;
                }
                else
                {
                    if (!(key is CurveKeyPair))
                    {
                        throw new CryptographicException("Cannot use \"" + key.ToString() + "\" algorithm for data signing.");
                    }
                    CurveKeyPair curveKey = key as CurveKeyPair;
                    EccAlgorithm eccAlgorithm;
                    // This choice between EdDSA and ECDSA is made per key, and for both curve
                    // kinds the signature is made over the supplied hash.
                    if (curveKey.IsEdwards())
                    {
                        eccAlgorithm = CreateAsymmetricAlgorithm("EdDSA") as EccAlgorithm;
                    }
                    else
                    {
                        eccAlgorithm = CreateAsymmetricAlgorithm("ECDSA") as EccAlgorithm;
                    }
                    eccAlgorithm.ImportKey(curveKey);
                    if (derFormat)
                    {
                        eccAlgorithm.SetSignatureFormat(1);
                    }
                    return eccAlgorithm.SignHash(hash) ;
                }
            }
        }

        public static bool VerifyMessage(object key, byte[] signature, byte[] data, string hashName)
        {
            return VerifyMessageCore(key, signature, data, hashName, false);
        }

        /// <summary>
        /// This uses the same EdDSA or hash-then-verify split as SignMessageCore. Any
        /// CryptographicException, whether from creating the hash or from verifying, gives false
        /// instead of propagating, while other exception types still escape.
        /// </summary>
        public static bool VerifyMessageCore(object key, byte[] signature, byte[] data, string hashName, bool usePss)
        {
            bool result;
            try
            {
                if (key is CurveKeyPair && (key as CurveKeyPair).IsEdwards() && ByteUtil.IsNullOrEmpty(hashName))
                {
                    EccAlgorithm eddsa = CreateAsymmetricAlgorithm("EdDSA") as EccAlgorithm;
                    eddsa.SetPersistKey(false);
                    eddsa.ImportKey(key as CurveKeyPair);
                    result = eddsa.VerifyData(data, signature);
                }
                else
                {
                    HashAlgorithm hashAlgorithm = CreateHashAlgorithm(hashName);
                    byte[] hash = hashAlgorithm.ComputeHash(data);
                    // The signing hash name is also used as the mask hash, and the salt length
                    // defaults to -1.
                    result = VerifyWithParameters(key, signature, hash, hashName, usePss, hashName, -1);
                }
            }
            catch (CryptographicException)
            {
                result = false;
            }
            return result;
        }

        public static bool VerifyPayload(object key, byte[] signature, byte[] hash, string hashName)
        {
            return VerifyCore(key, signature, hash, hashName, false, hashName, -1, true);
        }

        public static bool VerifyWithParameters(object key, byte[] signature, byte[] hash, string hashName, bool usePss, string mgfHashName, int saltLength)
        {
            return VerifyCore(key, signature, hash, hashName, usePss, mgfHashName, saltLength, true);
        }

        /// <summary>
        /// Any CryptographicException gives false. CurveKeyPair keys are checked with ECDSA against
        /// the hash, without hashName. Any key that is neither RSAParameters nor CurveKeyPair is
        /// treated as DSAParameters.
        /// </summary>
        public static bool VerifyCore(object key, byte[] signature, byte[] hash, string hashName, bool usePss, string mgfHashName, int saltLength, bool padHash)
        {
            bool result;
            try
            {
                if (key is RSAParameters)
                {
                    AsymmetricAlgorithm algorithm = CreateAsymmetricAlgorithm("RSA");
                    if (algorithm is RSACryptoServiceProvider)
                    {
                        RSACryptoServiceProvider rsaProvider = algorithm as RSACryptoServiceProvider;
                        RSAParameters rsaParameters = (RSAParameters)key;
                        PadRsaParameters(ref rsaParameters);
                        rsaProvider.ImportParameters(rsaParameters);
                        // The framework RSA path checks with hashName only; usePss, mgfHashName,
                        // saltLength and padHash are not passed on.
                        return rsaProvider.VerifyHash(hash, hashName, signature);
                    }
                    PaddedRsa paddedRsa = algorithm as PaddedRsa;
                    paddedRsa.ImportParameters((RSAParameters)key);
                    // The provider's own RSA class gets every option, including padHash, which
                    // decides whether the hash is padded before comparison.
                    return paddedRsa.VerifyPadded(hash, hashName, signature, usePss, mgfHashName, saltLength, padHash);
                }
                else
                {
                    if (key is CurveKeyPair)
                    {
                        EccAlgorithm ecdsa = CreateAsymmetricAlgorithm("ECDSA") as EccAlgorithm;
                        ecdsa.ImportKey(key as CurveKeyPair);
                        return ecdsa.VerifyHash(hash, signature);
                    }
                    AsymmetricAlgorithm algorithm = CreateAsymmetricAlgorithm("DSA");
                    if (algorithm is DSACryptoServiceProvider)
                    {
                        DSACryptoServiceProvider dsaProvider = algorithm as DSACryptoServiceProvider;
                        DSAParameters dsaParameters = (DSAParameters)key;
                        PadDsaParameters(ref dsaParameters);
                        dsaProvider.ImportParameters(dsaParameters);
                        return dsaProvider.VerifyHash(hash, hashName, signature);
                    }
                    DsaSignatureAlgorithm dsa = algorithm as DsaSignatureAlgorithm;
                    dsa.ImportParameters((DSAParameters)key);
                    return dsa.VerifyHash(hash, hashName, signature);
                }
            }
            catch (CryptographicException)
            {
                result = false;
            }
            return result;
        }

        public static byte[] EncryptPayload(object key, byte[] data, bool useOaep)
        {
            return EncryptCore(key, data, useOaep, null, null, null);
        }

        /// <summary>
        /// Only RSA keys can encrypt. DSA keys throw with "DSA" in the message, and every other key
        /// type throws with "UNKNOWN". The OAEP label, options and hash name reach only the
        /// provider's own RSA class; the framework provider is given only the useOaep flag.
        /// </summary>
        public static byte[] EncryptCore(object key, byte[] data, bool useOaep, byte[] oaepLabel, object oaepOptions, string oaepHashName)
        {
            string algorithmName = "UNKNOWN";
            if (key is RSAParameters)
            {
                algorithmName = "RSA";
                AsymmetricAlgorithm algorithm = CreateAsymmetricAlgorithm(algorithmName);
                if (algorithm is RSACryptoServiceProvider)
                {
                    RSACryptoServiceProvider rsaProvider = algorithm as RSACryptoServiceProvider;
                    RSAParameters rsaParameters = (RSAParameters)key;
                    PadRsaParameters(ref rsaParameters);
                    rsaProvider.ImportParameters(rsaParameters);
                    return rsaProvider.Encrypt(data, useOaep);
                }
                PaddedRsa paddedRsa = algorithm as PaddedRsa;
                paddedRsa.ImportParameters((RSAParameters)key);
                return paddedRsa.EncryptPadded(data, useOaep, oaepLabel, oaepOptions, oaepHashName) ;
            }
            if (key is DSAParameters)
            {
                algorithmName = "DSA";
            }
            throw new CryptographicException("Algorithm \"" + algorithmName + "\" cannot be used to for public-key data encryption.");
        }

        public static byte[] DecryptPayload(object key, byte[] data, bool useOaep)
        {
            return DecryptCore(key, data, useOaep, null, null, null);
        }

        /// <summary>
        /// This mirrors EncryptCore: the same RSA-only rule applies, and the framework path is
        /// given only useOaep.
        /// </summary>
        public static byte[] DecryptCore(object key, byte[] data, bool useOaep, byte[] oaepLabel, object oaepOptions, string oaepHashName)
        {
            string algorithmName = "UNKNOWN";
            if (key is RSAParameters)
            {
                algorithmName = "RSA";
                AsymmetricAlgorithm algorithm = CreateAsymmetricAlgorithm(algorithmName);
                if (algorithm is RSACryptoServiceProvider)
                {
                    RSACryptoServiceProvider rsaProvider = algorithm as RSACryptoServiceProvider;
                    RSAParameters rsaParameters = (RSAParameters)key;
                    PadRsaParameters(ref rsaParameters);
                    rsaProvider.ImportParameters(rsaParameters);
                    return rsaProvider.Decrypt(data, useOaep);
                }
                PaddedRsa paddedRsa = algorithm as PaddedRsa;
                paddedRsa.ImportParameters((RSAParameters)key);
                return paddedRsa.DecryptPadded(data, useOaep, oaepLabel, oaepOptions, oaepHashName) ;
            }
            if (key is DSAParameters)
            {
                algorithmName = "DSA";
            }
            throw new CryptographicException("Algorithm \"" + algorithmName + "\" cannot be used to for public-key data decryption.");
        }

        /// <summary>
        /// keyLength is in bytes and the builder takes bits, so a keyLength of 32 becomes
        /// SetKeySize(256). The password string is converted with ByteUtil.ToBytes, and a derived
        /// result that is not a byte[] comes back as null.
        /// </summary>
        public static byte[] DeriveKeyBytes(int iterations, string hashName, string password, byte[] salt, int keyLength)
        {
            KeyParameterBuilder builder = new KeyParameterBuilder();
            builder.SetHashAlgorithm(hashName);
            builder.SetKeySize(keyLength * 8);
            builder.SetPassword(ByteUtil.ToBytes(password));
            builder.SetIterationCount(iterations);
            builder.SetSalt(salt);
            object derived = builder.DeriveKey();
            return derived as byte[];
        }

        /// <summary>
        /// Both keys must share a CurveId. NIST curves give their PrivateScalar to the derivation,
        /// and every other curve gives its PrivateSeed.
        /// </summary>
        public static byte[] ComputeSharedSecret(CurveKeyPair privateKey, CurveKeyPair publicKey)
        {
            if (privateKey == null)
            {
                throw new CryptographicException("Private key is missing. Should not happen.");
            }
            if (privateKey.CurveId != publicKey.CurveId)
            {
                throw new CryptographicException("Not on the same curve. Should not happen.");
            }
            object secret = EccAlgorithm.DeriveSharedSecret(privateKey.IsNistCurve() ? privateKey.PrivateScalar : privateKey.PrivateSeed, publicKey, false);
            return secret as byte[];
        }

        /// <summary>
        /// Each call generates a new, non-persisted key of the given size and exports it with the
        /// private part included.
        /// </summary>
        public static object GenerateEcdhKey(int keySize)
        {
            EccAlgorithm ecdh = CreateAsymmetricAlgorithm("ecdh") as EccAlgorithm;
            ecdh.SetPersistKey(false);
            ecdh.SetKeySize(keySize);
            return ecdh.ExportParameters(true);
        }

        /// <summary>
        /// One leading zero byte is stripped from the BigNumber's byte array. For example, [0x00,
        /// 0x80] becomes [0x80].
        /// </summary>
        public static byte[] ToUnsignedBytes(BigNumber value)
        {
            return StripLeadingZero(value.ToByteArray());
        }

        public static byte[] StripLeadingZero(byte[] bytes)
        {
            // At most one zero byte is removed, so [0x00, 0x00, 0x05] becomes [0x00, 0x05]. An
            // empty array fails on bytes[0].
            if (bytes[0] == 0)
            {
                byte[] stripped = new byte[bytes.Length - 1];
                Array.Copy(bytes, 1, stripped, 0, stripped.Length);
                bytes = stripped;
            }
            return bytes;
        }

        public static byte[] PrependZeroIfHighBit(byte[] bytes)
        {
            // A first byte above 127 has its top bit set, so 0x00 is put in front. For example,
            // [0xFF] becomes [0x00, 0xFF], while [0x7F] is returned unchanged.
            if (bytes[0] > 127)
            {
                byte[] extended = new byte[bytes.Length + 1];
                Array.Copy(bytes, 0, extended, 1, bytes.Length);
                extended[0] = 0;
                bytes = extended;
            }
            return bytes;
        }

        public static void PadDsaParameters(ref DSAParameters parameters)
        {
            // The byte length of P is turned into a multiple of 64 bits. With P at 129 bytes:
            // (1032 + 8) / 64 * 64 = 1024. With 127 bytes: 1024 / 64 * 64 = 1024. With 126 bytes:
            // 1016 / 64 * 64 = 960.
            int bitLength = (parameters.P.Length * 8 + 8) / 64 * 64;
            // PadBytes adds zeros at the front or drops leading bytes, so Y, G and P all end up
            // exactly bitLength/8 bytes long.
            parameters.Y = PadBytes(bitLength / 8, parameters.Y);
            parameters.G = PadBytes(bitLength / 8, parameters.G);
            parameters.P = PadBytes(bitLength / 8, parameters.P);
            int length;
            // The width of Q and X comes from bitLength: below 2048 it is 160 bits (20 bytes);
            // from 2048 up to 3072 it is 256 bits when Q is 31 to 33 bytes long and 224 bits
            // otherwise; from 3072 up it is 256 bits.
            if (bitLength < 2048)
            {
                length = 160;
            }
            else if (bitLength < 3072)
            {
                if (parameters.Q.Length <= 33 && parameters.Q.Length >= 31)
                {
                    length = 256;
                }
                else
                {
                    length = 224;
                }
            }
            else
            {
                length = 256;
            }
            parameters.Q = PadBytes(length / 8, parameters.Q);
            // For a public-only key, X is null and stays null, because PadBytes returns null for
            // null input.
            parameters.X = PadBytes(length / 8, parameters.X);
        }

        public static void PadRsaParameters(ref RSAParameters parameters)
        {
            // Parameters with no Modulus are returned untouched.
            if (parameters.Modulus == null)
            {
                return;
            }
            // The modulus byte length is rounded to the nearest multiple of 8 bytes, with a
            // remainder of 4 or more rounding up. For example, 129 bytes gives 128 (1024 bits),
            // 124 gives 128, and 123 gives 120 (960 bits).
            int bitLength = (parameters.Modulus.Length - parameters.Modulus.Length % 8 + ((parameters.Modulus.Length % 8 >= 4) ? 8 : 0)) * 8;
            parameters.Modulus = PadBytes(bitLength / 8, parameters.Modulus);
            parameters.D = PadBytes(bitLength / 8, parameters.D);
            // The CRT values P, Q, DP, DQ and InverseQ are sized to half the modulus width, for
            // example 64 bytes for a 1024-bit modulus. Null fields stay null.
            parameters.P = PadBytes(bitLength / 16, parameters.P);
            parameters.Q = PadBytes(bitLength / 16, parameters.Q);
            parameters.DQ = PadBytes(bitLength / 16, parameters.DQ);
            parameters.InverseQ = PadBytes(bitLength / 16, parameters.InverseQ);
            parameters.DP = PadBytes(bitLength / 16, parameters.DP);
        }

        /// <summary>
        /// This returns exactly length bytes. Short data is right-aligned with zeros in front, and
        /// long data loses its leading bytes whatever their values. Data of the right length is
        /// returned as the same array, and null gives null.
        /// </summary>
        public static byte[] PadBytes(int length, byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            int difference = length - data.Length;
            if (difference != 0)
            {
                byte[] padded = new byte[data.Length + difference];
                if (difference > 0)
                {
                    // When the data is too short, it is copied after difference zero bytes. For
                    // example, length 4 with [1, 2] gives [0, 0, 1, 2].
                    Array.Copy(data, 0, padded, difference, data.Length);
                }
                else
                {
                    // When the data is too long, copying starts at -difference. For example,
                    // length 2 with [0, 1, 2] gives [1, 2].
                    Array.Copy(data, -difference, padded, 0, padded.Length);
                }
                return padded;
            }
            return data;
        }

        public static int GetMinKeySize(KeySizes keySizes)
        {
            return keySizes.MinSize;
        }

        public static int GetMaxKeySize(KeySizes keySizes)
        {
            return keySizes.MaxSize;
        }

        public static int GetSkipKeySize(KeySizes keySizes)
        {
            return keySizes.SkipSize;
        }

        /// <summary>
        /// A size is legal if any entry contains it and its distance from that entry's MinSize is a
        /// multiple of SkipSize, or if SkipSize is 0. For example, with 128 to 256 in steps of 64,
        /// the size 192 passes and 200 fails. An empty array always gives false.
        /// </summary>
        public static bool IsValidKeySize(KeySizes[] legalSizes, int keySize)
        {
            foreach (KeySizes keySizes in legalSizes)
            {
                if (keySize >= GetMinKeySize(keySizes) && keySize <= GetMaxKeySize(keySizes))
                {
                    int offset = keySize - GetMinKeySize(keySizes);
                    if (GetSkipKeySize(keySizes) == 0 || offset % GetSkipKeySize(keySizes) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This always throws. The message reports the smallest MinSize and largest MaxSize over
        /// all entries, and the step of the first entry with a non-zero SkipSize. A value of 0
        /// counts as unset, so a true minimum of 0 is replaced by the next entry's MinSize. For
        /// example, the entries {128 to 256 step 64} and {512 to 512 step 0} report "a multiple of
        /// 64 bits between 128 and 512".
        /// </summary>
        public static void ThrowInvalidKeySize(KeySizes[] legalSizes)
        {
            int minSize = 0;
            int maxSize = 0;
            int skipSize = 0;
            for (int i = 0; i < legalSizes.Length; i++)
            {
                KeySizes keySizes = legalSizes[i];
                if (minSize == 0 || GetMinKeySize(keySizes) < minSize)
                {
                    minSize = GetMinKeySize(keySizes);
                }
                if (maxSize == 0 || GetMaxKeySize(keySizes) > maxSize)
                {
                    maxSize = GetMaxKeySize(keySizes);
                }
                if (skipSize == 0)
                {
                    skipSize = GetSkipKeySize(keySizes);
                }
            }
            throw new CryptographicException(string.Concat(new object[]
            {
                "Invalid key size: must be a multiple of ",
                skipSize,
                " bits between ",
                minSize,
                " and ",
                maxSize,
                "."
            }));
        }

        /// <summary>
        /// This searches [lower, upper] for a probable prime congruent to residue modulo modulus,
        /// and returns null when none is found. If residue and modulus share a factor, every such
        /// number is divisible by their gcd, so only the gcd itself is offered, and only when it
        /// lies within the range.
        /// </summary>
        private static BigNumber FindPrimeInRange(BigNumber lower, BigNumber upper, BigNumber residue, BigNumber modulus)
        {
            BigNumber divisor = residue.Gcd(modulus);
            BigNumber two = BigNumber.FromLong(2L);
            if (!divisor.Equals(BigNumber.One))
            {
                if (lower.CompareTo(divisor) > 0 || divisor.CompareTo(upper) > 0)
                {
                    return null;
                }
                return divisor;
            }
            if (modulus.TestBit(0))
            {
                // An odd modulus is doubled and the residue adjusted so that every candidate is
                // odd, skipping the even numbers. An odd residue stays as it is: residue 1 with
                // modulus 3 becomes residue 1 with modulus 6.
                return FindPrimeInRange(lower, upper, BigNumber.One.Subtract(residue).Mod(two).Multiply(modulus).Add(residue), modulus.Multiply(two));
            }
            // This adds (residue - lower) mod modulus to lower, to get the first candidate
            // congruent to residue. For example, lower 10, residue 25 and modulus 6 give 15 mod 6
            // = 3, so the search starts at 13.
            lower = residue.Subtract(lower).Mod(modulus).Add(lower);
            if (lower.CompareTo(upper) == 1)
            {
                return null;
            }
            // Candidates come from PrimeSearchState until it returns null, and the first one that
            // passes IsProbablePrime(20) is returned.
            PrimeSearchState search = new PrimeSearchState(lower, upper, modulus);
            lower = search.Next();
            while (lower != null)
            {
                if (lower.IsProbablePrime(20))
                {
                    return lower;
                }
                lower = search.Next();
            }
            return null;
        }

        /// <summary>
        /// Random windows inside [lower, upper] are searched until one contains a suitable prime.
        /// Because attempts keeps growing, the check against 16 runs only on the sixteenth pass.
        /// </summary>
        public static BigNumber GeneratePrime(BigNumber lower, BigNumber upper, BigNumber residue, BigNumber modulus, Random random)
        {
            int attempts = 0;
            for (;;)
            {
                if (++attempts == 16)
                {
                    // On that pass, a search over the whole range is tried. Its result is returned
                    // only if a second search starting at that candidate finds nothing; otherwise
                    // the random search continues.
                    BigNumber candidate = FindPrimeInRange(lower, upper, residue, modulus);
                    if (candidate == null)
                    {
                        return null;
                    }
                    if (FindPrimeInRange(candidate, upper, residue, modulus) == null)
                    {
                        return candidate;
                    }
                }
                BigNumber range = upper.Subtract(lower);
                BigNumber start;
                do
                {
                    // Random numbers with the same bit length as the range are drawn again until
                    // one is no larger than it, so start - lower ends up in [0, range].
                    start = new BigNumber(range.BitLength(), random);
                }
                while (start.CompareTo(range) > 0);
                start = start.Add(lower);
                // The window above start spans modulus multiplied by the bit length of upper, and
                // is capped at upper. For example, modulus 6 with a 1024-bit upper gives a window
                // of 6144.
                BigNumber end = start.Add(modulus.Multiply(BigNumber.FromLong(upper.BitLength())));
                if (end.CompareTo(upper) > 0)
                {
                    end = upper;
                }
                BigNumber prime = FindPrimeInRange(start, end, residue, modulus);
                if (prime != null)
                {
                    return prime;
                }
            }
        }

        /// <summary>
        /// This reads a DER SEQUENCE (tag 48) made of two INTEGERs (tag 2), the first copied into
        /// Modulus and the second into Exponent, with any leading zero kept. It returns false when
        /// data is null, shorter than 6 bytes, or fails a bounds or tag check. Modulus may already
        /// have been written when false is returned.
        /// </summary>
        public static bool TryReadRsaKeyFields(byte[] data, RsaKeyFields fields)
        {
            int length = ((data == null) ? 0 : data.Length);
            if (length < 6)
            {
                return false;
            }
            int offset = 0;
            int sequenceLength = 0;
            if (data[offset++] != 48)
            {
                return false;
            }
            int fieldLength = data[offset++] & 255;
            // If bit 7 of the length byte is set, the low bits give how many length bytes follow,
            // up to 4. If it is clear, the byte itself is the length.
            if ((fieldLength & 128) > 0)
            {
                // Masking with -129 clears bit 7. For example, 0x82 means two length bytes, and
                // 0x01 0x0A then reads as 266.
                fieldLength &= -129;
                if (fieldLength > 4)
                {
                    return false;
                }
                for (int i = 0; i < fieldLength; i++)
                {
                    if (offset >= length)
                    {
                        return false;
                    }
                    sequenceLength = (sequenceLength << 8 | (data[offset++] & 255));
                }
            }
            else
            {
                sequenceLength = fieldLength;
            }
            // The declared sequence length must fit inside the data.
            if (offset + sequenceLength > length)
            {
                return false;
            }
            if (data[offset++] != 2)
            {
                return false;
            }
            // Each INTEGER length is taken from the one byte after its tag.
            fieldLength = (data[offset++] & 255);
            if (offset + fieldLength > length)
            {
                return false;
            }
            fields.Modulus = new byte[fieldLength];
            Array.Copy(data, offset, fields.Modulus, 0, fieldLength);
            offset += fieldLength;
            // At least one byte has to follow the modulus for the exponent's tag.
            if (offset >= length)
            {
                return false;
            }
            if (data[offset++] != 2)
            {
                return false;
            }
            fieldLength = (data[offset++] & 255);
            if (offset + fieldLength > length)
            {
                return false;
            }
            fields.Exponent = new byte[fieldLength];
            Array.Copy(data, offset, fields.Exponent, 0, fieldLength);
            return true;
        }

        /// <summary>
        /// A value longer than one byte whose top bit is set gets 0x00 in front, so [0x80, 0x01]
        /// becomes [0x00, 0x80, 0x01]. A value longer than two bytes that starts with 0x00 followed
        /// by a byte below 128 loses that zero, so [0x00, 0x05, 0x06] becomes [0x05, 0x06]. At most
        /// one byte is added or removed.
        /// </summary>
        public static byte[] NormalizeDerInteger(byte[] value)
        {
            byte[] result = value;
            int length = value.Length;
            bool needsLeadingZero = length > 1 && (value[0] & 255) >= 128;
            bool hasExtraZero = length > 2 && value[0] == 0 && (value[1] & 255) < 128;
            if (needsLeadingZero)
            {
                result = new byte[length + 1];
                Array.Copy(value, 0, result, 1, length);
            }
            else if (hasExtraZero)
            {
                result = new byte[length - 1];
                Array.Copy(value, 1, result, 0, result.Length);
            }
            return result;
        }

        /// <summary>
        /// This builds a SEQUENCE of two INTEGERs. The content length counts both values plus two
        /// tag bytes and two length bytes. For example, two 20-byte values give 44, which is
        /// written as 0x30 0x2C followed by 44 bytes, for 46 bytes in total.
        /// </summary>
        public static byte[] EncodeDerIntegerPair(byte[] first, byte[] second)
        {
            int offset = 0;
            first = NormalizeDerInteger(first);
            second = NormalizeDerInteger(second);
            int contentLength = first.Length + second.Length + 4;
            byte[] encoded;
            // A content length with bit 7 set needs the long form: 0x81 followed by one length
            // byte, which costs one extra byte in the array.
            if ((contentLength & 128) > 0)
            {
                encoded = new byte[contentLength + 3];
                encoded[offset++] = 48;
                encoded[offset++] = 129;
            }
            else
            {
                encoded = new byte[contentLength + 2];
                encoded[offset++] = 48;
            }
            encoded[offset++] = (byte)(contentLength & 255);
            encoded[offset++] = 2;
            // Each INTEGER length is written as a single byte after the tag.
            encoded[offset++] = (byte)(first.Length & 255);
            Array.Copy(first, 0, encoded, offset, first.Length);
            offset += first.Length;
            encoded[offset++] = 2;
            encoded[offset++] = (byte)(second.Length & 255);
            Array.Copy(second, 0, encoded, offset, second.Length);
            return encoded;
        }

        /// <summary>
        /// Capture group 1 is the base cipher name given to the provider. The optional key-size,
        /// "-ede" and "-cbc"/"-ecb" suffixes are matched after it.
        /// </summary>
        private static AlgorithmNamePattern symmetricNamePattern = new AlgorithmNamePattern("((?:3|triple)?des|aes-gcm$|aes|rijndael|rc2|cast5|cast128|(?:blow|two)fish|rc4|chacha20-poly1305|chacha20|idea|salsa20|arcfour|(?:xx|x)?tea)((?<=aes)128|192|256)?((?<=arcfour)[128|256])?(?:(?<=(?:3|triple)des)-ede)?(?:-(cbc|ecb))?");
    }
}
