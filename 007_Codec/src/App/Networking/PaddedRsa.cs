/*
 * Implements RSA over BigNumber arithmetic with its own PKCS#1 v1.5 and OAEP encryption padding
 * and PKCS#1 v1.5 and PSS signature padding. Every padded operation builds or parses a block as
 * wide as the modulus and sends it through one of two primitives: ApplyPublicKey, which
 * exponentiates with the public exponent and left-pads to the key size, or ApplyPrivateKey, which
 * is blinded when the public exponent is known and uses CRT values when all of them are present.
 * Key material lives in the instance fields and in keyState, and ExportParameters generates a
 * fresh pair when no modulus has been set. A key must be imported or generated before any encrypt,
 * decrypt, sign or verify call, each of which throws while the modulus is null. Most public entry
 * points pick the padding scheme with a boolean flag and take the hash either as a name or as a
 * HashAlgorithm object.
 */
namespace App.Networking
{
    using System;
    using System.Security.Cryptography;

    internal sealed class PaddedRsa : RSA
    {
        /// <summary>
        /// Label hashes that both OAEP paths use when the label is null or empty, chosen by hash
        /// length in bytes (20, 28, 32, 48 or 64); any other length falls back to emptySha1Hash.
        /// </summary>
        private static byte[] emptySha1Hash;
        private static byte[] emptySha224Hash;
        private static byte[] emptySha256Hash;
        private static byte[] emptySha384Hash;
        private static byte[] emptySha512Hash;
        /// <summary>
        /// Byte strings that SignPkcs1Core writes just before the hash and VerifyPkcs1 compares
        /// there; both methods read the last byte of a prefix as the exact hash length that prefix
        /// requires.
        /// </summary>
        private static byte[] md2Prefix;
        private static byte[] md5Prefix;
        private static byte[] sha1Prefix;
        private static byte[] sha256Prefix;
        private static byte[] sha384Prefix;
        private static byte[] sha512Prefix;
        private static byte[] sha224Prefix;
        private static byte[] ripemd160Prefix;
        /// <summary>
        /// A one-byte prefix whose byte only sets the required hash length; SignPkcs1Core and
        /// VerifyPkcs1 recognise it by reference, so its byte is never written into or compared
        /// against the block.
        /// </summary>
        private static byte[] md5Sha1Prefix;
        /// <summary>
        /// Empty prefix used by SignRawHash, so SignPkcs1Core skips its hash size check and the
        /// hash follows the zero separator directly.
        /// </summary>
        private static byte[] noPrefix;
        private static string invalidCipherTextMessage;
        /// <summary>
        /// Null until ImportParameters or GenerateKeyPair runs; every padding method throws while
        /// it is null, and ExportParameters generates a key instead.
        /// </summary>
        private BigNumber modulus;
        private BigNumber publicExponent;
        /// <summary>
        /// GenerateKeyPair keeps primeP not smaller than primeQ, swapping them when needed.
        /// </summary>
        private BigNumber primeP;
        private BigNumber primeQ;
        /// <summary>
        /// Inverse of primeQ modulo primeP, used to recombine the two CRT halves in
        /// ApplyPrivateKey.
        /// </summary>
        private BigNumber inverseQ;
        /// <summary>
        /// Private exponent for the primeP half of the CRT path; keyState.P plays the same role for
        /// primeQ.
        /// </summary>
        private BigNumber exponentP;
        /// <summary>
        /// This class keeps the private exponent in keyState.d, the DQ value in keyState.P and the
        /// strict key-size flag in keyState.Q.
        /// </summary>
        private nsoftware.Sys.Internal.Public.CertMgrLib.U keyState;

        /// <summary>
        /// Fills the lookup tables once for the type. The arrays are shared by all instances and
        /// returned by reference, so callers must not modify them, and SignPkcs1Core and
        /// VerifyPkcs1 rely on that identity when they test for md5Sha1Prefix.
        /// </summary>
        static PaddedRsa()
        {
            emptySha1Hash = new byte[] { 218, 57, 163, 238, 94, 107, 75, 13, 50, 85, 191, 239, 149, 96, 24, 144, 175, 216, 7, 9 };
            emptySha224Hash = new byte[] { 209, 74, 2, 140, 42, 58, 43, 201, 71, 97, 2, 187, 40, 130, 52, 196, 21, 162, 176, 31, 130, 142, 166, 42, 197, 179, 228, 47 };
            emptySha256Hash = new byte[] { 227, 176, 196, 66, 152, 252, 28, 20, 154, 251, 244, 200, 153, 111, 185, 36, 39, 174, 65, 228, 100, 155, 147, 76, 164, 149, 153, 27, 120, 82, 184, 85 };
            emptySha384Hash = new byte[] { 56, 176, 96, 167, 81, 172, 150, 56, 76, 217, 50, 126, 177, 177, 227, 106, 33, 253, 183, 17, 20, 190, 7, 67, 76, 12, 199, 191, 99, 246, 225, 218, 39, 78, 222, 191, 231, 111, 101, 251, 213, 26, 210, 241, 72, 152, 185, 91 };
            emptySha512Hash = new byte[] { 207, 131, 225, 53, 126, 239, 184, 189, 241, 84, 40, 80, 214, 109, 128, 7, 214, 32, 228, 5, 11, 87, 21, 220, 131, 244, 169, 33, 211, 108, 233, 206, 71, 208, 209, 60, 93, 133, 242, 176, 255, 131, 24, 210, 135, 126, 236, 47, 99, 185, 49, 189, 71, 65, 122, 129, 165, 56, 50, 122, 249, 39, 218, 62 };
            md2Prefix = new byte[] { 48, 32, 48, 12, 6, 8, 42, 134, 72, 134, 247, 13, 2, 2, 5, 0, 4, 16 };
            md5Prefix = new byte[] { 48, 32, 48, 12, 6, 8, 42, 134, 72, 134, 247, 13, 2, 5, 5, 0, 4, 16 };
            sha1Prefix = new byte[] { 48, 33, 48, 9, 6, 5, 43, 14, 3, 2, 26, 5, 0, 4, 20 };
            sha256Prefix = new byte[] { 48, 49, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 1, 5, 0, 4, 32 };
            sha384Prefix = new byte[] { 48, 65, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 2, 5, 0, 4, 48 };
            sha512Prefix = new byte[] { 48, 81, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 3, 5, 0, 4, 64 };
            sha224Prefix = new byte[] { 48, 45, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 4, 5, 0, 4, 28 };
            ripemd160Prefix = new byte[] { 48, 33, 48, 9, 6, 5, 43, 36, 3, 2, 1, 5, 0, 4, 20 };
            md5Sha1Prefix = new byte[] { 36 };
            noPrefix = new byte[0];
            invalidCipherTextMessage = "Invalid cipher text. The data may not have been encrypted with the public key corresponding to the specified private key data.";
        }

        /// <summary>
        /// Maps a HashAlgorithm instance to its prefix by runtime type, testing types in the
        /// written order so the first match wins; an instance of any other type throws
        /// CryptographicException.
        /// </summary>
        private static byte[] GetDigestInfoPrefix(HashAlgorithm hash)
        {
            if (hash is ManagedMd5)
            {
                return md5Prefix;
            }
            if (hash is ManagedMd2)
            {
                return md2Prefix;
            }
            if (hash is Sha1Hash)
            {
                return sha1Prefix;
            }
            if (hash is Sha224Hash)
            {
                return sha224Prefix;
            }
            if (hash is Sha256Hash)
            {
                return sha256Prefix;
            }
            if (hash is Sha384Hash)
            {
                return sha384Prefix;
            }
            if (hash is Sha512Hash)
            {
                return sha512Prefix;
            }
            if (hash is ManagedMd5Sha1)
            {
                return md5Sha1Prefix;
            }
            if (hash is Digest160Algorithm)
            {
                return ripemd160Prefix;
            }
            throw new CryptographicException("Unsupported hash.");
        }

        /// <summary>
        /// Same mapping by name. The name is upper-cased first, so matching ignores case; a null
        /// name selects the SHA1 prefix, both RIPEMD160 spellings are accepted, and unknown names
        /// throw.
        /// </summary>
        private static byte[] GetDigestInfoPrefix(string hashName)
        {
            if (hashName != null)
            {
                hashName = hashName.ToUpper();
            }
            if ((hashName == null) || hashName.Equals("SHA1"))
            {
                return sha1Prefix;
            }
            if (hashName.Equals("MD5"))
            {
                return md5Prefix;
            }
            if (hashName.Equals("MD2"))
            {
                return md2Prefix;
            }
            if (hashName.Equals("SHA256"))
            {
                return sha256Prefix;
            }
            if (hashName.Equals("SHA384"))
            {
                return sha384Prefix;
            }
            if (hashName.Equals("SHA512"))
            {
                return sha512Prefix;
            }
            if (hashName.Equals("SHA224"))
            {
                return sha224Prefix;
            }
            if (hashName.Equals("RIPEMD160") || hashName.Equals("RIPEMD-160"))
            {
                return ripemd160Prefix;
            }
            if (hashName.Equals("MD5SHA1"))
            {
                return md5Sha1Prefix;
            }
            throw new CryptographicException("Unsupported hash.");
        }

        /// <summary>
        /// A string is turned into an object by CryptoHelpers.CreateHashAlgorithm, while a
        /// HashAlgorithm instance is returned as is, so its internal state is shared with the
        /// caller; null throws ArgumentNullException and any other type throws ArgumentException.
        /// </summary>
        private static HashAlgorithm ResolveHashAlgorithm(object hashAlgorithm)
        {
            if (hashAlgorithm == null)
            {
                throw new ArgumentNullException("halg");
            }
            if (hashAlgorithm is string)
            {
                return CryptoHelpers.CreateHashAlgorithm((string) hashAlgorithm);
            }
            if (hashAlgorithm is HashAlgorithm)
            {
                return (HashAlgorithm) hashAlgorithm;
            }
            throw new ArgumentException("RSA requires a hash.");
        }

        /// <summary>
        /// Strict key-size checking stays off.
        /// </summary>
        public PaddedRsa() : this(false)
        {
        }

        /// <summary>
        /// Starts with no key material. KeySizeValue 1024 is the size GenerateKeyPair uses if
        /// ExportParameters runs before any import, and the legal range of 384 to 4096 bits in
        /// steps of 8 is enforced only by ImportParameters, and only when strictKeySize is true.
        /// </summary>
        public PaddedRsa(bool strictKeySize)
        {
            this.keyState = new nsoftware.Sys.Internal.Public.CertMgrLib.U();
            this.modulus = null;
            this.publicExponent = null;
            this.keyState.d = null;
            this.primeP = null;
            this.primeQ = null;
            this.inverseQ = null;
            this.exponentP = null;
            this.keyState.P = null;
            this.keyState.Q = false;
            this.keyState.Q = strictKeySize;
            KeySizes[] sizesArray = new KeySizes[] { new KeySizes(384, 4096, 8) };
            this.LegalKeySizesValue = sizesArray;
            this.KeySizeValue = 1024;
        }

        /// <summary>
        /// Reads data as an unsigned big-endian number, raises it to the public exponent modulo the
        /// modulus, and left-pads the result with zeros to KeySizeValue/8 bytes so outputs have a
        /// fixed width; a result already that long is returned unchanged.
        /// </summary>
        private byte[] ApplyPublicKey(byte[] data)
        {
            if ((this.modulus == null) || (this.publicExponent == null))
            {
                throw new CryptographicException("RSA parameters not set (public key data missing).");
            }
            BigNumber value = new BigNumber(1, data);
            byte[] buffer = CryptoHelpers.ToUnsignedBytes(value.ModPow(this.publicExponent, this.modulus));
            if (buffer.Length < (this.KeySizeValue / 8))
            {
                byte[] padded = new byte[this.KeySizeValue / 8];
                NetworkHelpers.CopyBytes(buffer, 0, padded, padded.Length - buffer.Length, buffer.Length);
                buffer = padded;
            }
            return buffer;
        }

        /// <summary>
        /// When the public exponent is known, the input is multiplied by r^e for a random r before
        /// exponentiation and the result by r's inverse afterwards, which cancels because (c·r^e)^d
        /// = c^d·r modulo n.
        /// </summary>
        private byte[] ApplyPrivateKey(byte[] data)
        {
            // This first check admits either the full private exponent or the three CRT primes;
            // the branch below decides which path is actually usable.
            bool hasExponent = (this.keyState.d != null) && (this.modulus != null);
            bool hasCrtValues = (this.primeP != null) && (this.primeQ != null) && (this.inverseQ != null);
            if (!hasExponent && !hasCrtValues)
            {
                throw new CryptographicException("RSA parameters not set (private key data missing).");
            }
            BigNumber value = new BigNumber(1, data);
            BigNumber unblind = null;
            if ((this.publicExponent != null) && (this.modulus != null))
            {
                BigNumber blind = this.CreateBlindingFactor();
                unblind = blind.ModInverse(this.modulus);
                value = value.Times(blind.ModPow(this.publicExponent, this.modulus)).Modulo(this.modulus);
            }
            BigNumber plain;
            // CRT path needs all five values. Example with p=11, q=3, n=33, d=7, so DP=7, DQ=1 and
            // InverseQ=4: c=31 gives m1=31^7 mod 11=4, m2=31^1 mod 3=1, h=(4-1)·4 mod 11=1 and
            // plain=1+3·1=4, the same as 31^7 mod 33.
            if ((this.exponentP != null) && (this.keyState.P != null) && (this.primeP != null) && (this.primeQ != null) && (this.inverseQ != null))
            {
                BigNumber m1 = value.ModPow(this.exponentP, this.primeP);
                BigNumber m2 = value.ModPow(this.keyState.P, this.primeQ);
                BigNumber difference = m1.Minus(m2);
                BigNumber h = difference.Times(this.inverseQ).Modulo(this.primeP);
                BigNumber qh = this.primeQ.Times(h);
                plain = m2.Plus(qh);
            }
            else if ((this.keyState.d != null) && (this.modulus != null))
            {
                // Used when any CRT value is missing, for example after importing only the modulus
                // and D.
                plain = value.ModPow(this.keyState.d, this.modulus);
            }
            else
            {
                // Reached when P, Q and InverseQ are present but DP or DQ is not and D is absent,
                // a case the first check lets through.
                throw new CryptographicException("RSA parameters not set (private key data missing).");
            }
            // Undoes the blinding; unblind is set only when blinding was applied above.
            if (unblind != null)
            {
                plain = plain.Times(unblind).Modulo(this.modulus);
            }
            byte[] result = plain.ToBigEndianBytes();
            // Only one leading zero byte is dropped, so the result can be shorter than the key.
            // Pkcs1DecryptCore expects keyLength-1 bytes because of this, OAEP decoding
            // right-aligns the result, and the sign paths restore the width with PadLeft.
            if (result[0] == 0)
            {
                byte[] buffer = new byte[result.Length - 1];
                Array.Copy(result, 1, buffer, 0, buffer.Length);
                result = buffer;
            }
            return result;
        }

        /// <summary>
        /// Draws random byte strings as long as the modulus and reduces each modulo n. It retries
        /// while r is zero or its CommonDivisor with the modulus is not BigNumber.rl, the same test
        /// GenerateKeyPair applies before ModInverse, so that the ModInverse call in
        /// ApplyPrivateKey can succeed.
        /// </summary>
        private BigNumber CreateBlindingFactor()
        {
            byte[] bytes = new byte[(this.modulus.BitSize() + 7) / 8];
            using (RandomNumberGenerator rng = new RNGCryptoServiceProvider())
            {
                BigNumber r;
                do
                {
                    rng.GetBytes(bytes);
                    r = new BigNumber(1, bytes).Modulo(this.modulus);
                }
                while (r.Equals(BigNumber.Zero) || !r.CommonDivisor(this.modulus).Equals(BigNumber.rl));
                return r;
            }
        }

        /// <summary>
        /// The private-key result is right-aligned into a keyLength buffer laid out as one zero
        /// byte, a masked seed of hashLength bytes and a masked data block. The masks are removed
        /// in the reverse order of OaepEncryptCore, and the data block must then hold the label
        /// hash, zeros, a 0x01 byte and the message.
        /// </summary>
        internal byte[] OaepDecryptCore(byte[] rgb, byte[] label, object hashAlgorithm, string mgfHashName)
        {
            if (rgb == null)
            {
                throw new ArgumentNullException("rgb");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            // Without a hash argument, lengths assume 20-byte hashes and halg stays null, which
            // also decides the label hash below.
            int hashLength = 20;
            HashAlgorithm halg = null;
            if (hashAlgorithm != null)
            {
                halg = ResolveHashAlgorithm(hashAlgorithm);
                hashLength = CryptoHelpers.GetHashSize(halg) / 8;
            }
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            // The block needs a zero byte, two hash-length fields and the 0x01 separator. With
            // 20-byte hashes a 1024-bit key (128 bytes) passes and carries at most 128-42=86
            // message bytes.
            if (keyLength < ((2 * hashLength) + 2))
            {
                throw new CryptographicException("RSA key too short.");
            }
            byte[] decrypted = this.ApplyPrivateKey(rgb);
            // ApplyPrivateKey can legitimately return fewer bytes than keyLength but not more;
            // right-aligning the result makes block[0] the leading zero byte of the encoding.
            if (decrypted.Length > keyLength)
            {
                throw new CryptographicException("Invalid cipher text length.");
            }
            byte[] block = new byte[keyLength];
            Array.Copy(decrypted, 0, block, keyLength - decrypted.Length, decrypted.Length);
            Pbkdf1DeriveBytes mgf = new Pbkdf1DeriveBytes();
            // A name that SetHashAlgorithmName rejects is ignored and mgf keeps the hash it was
            // constructed with; every other place that sets up mgf behaves the same way.
            if (!ByteUtil.IsEmptyText(mgfHashName))
            {
                try
                {
                    mgf.SetHashAlgorithmName(mgfHashName);
                }
                catch (Exception)
                {
                }
            }
            // The data block is everything after the zero byte and the masked seed, for example
            // 128-20-1=107 bytes for a 1024-bit key.
            byte[] dataBlock = new byte[keyLength - hashLength - 1];
            Array.Copy(block, hashLength + 1, dataBlock, 0, (keyLength - hashLength) - 1);
            // The seed mask comes from the masked data block, and the recovered seed then unmasks
            // the data block.
            byte[] seedMask = mgf.Transform(dataBlock, hashLength);
            byte[] seed = new byte[hashLength];
            for (int m = 0; m < hashLength; m++)
            {
                seed[m] = (byte) (block[m + 1] ^ seedMask[m]);
            }
            byte[] dataBlockMask = mgf.Transform(seed, dataBlock.Length);
            for (int n = 0; n < dataBlock.Length; n++)
            {
                dataBlock[n] = (byte) (dataBlock[n] ^ dataBlockMask[n]);
            }
            // Failures are OR-ed into check, so the zero leading byte, the label hash match and
            // the 0x01 separator are all evaluated before a single throw.
            int check = block[0];
            byte[] labelHash = null;
            // This label hash selection must match OaepEncryptCore exactly, or no ciphertext
            // decodes.
            if ((label == null) || (label.Length <= 0))
            {
                if (hashLength == 20)
                {
                    labelHash = emptySha1Hash;
                }
                else if (hashLength == 28)
                {
                    labelHash = emptySha224Hash;
                }
                else if (hashLength == 32)
                {
                    labelHash = emptySha256Hash;
                }
                else if (hashLength == 48)
                {
                    labelHash = emptySha384Hash;
                }
                else if (hashLength == 64)
                {
                    labelHash = emptySha512Hash;
                }
                else
                {
                    labelHash = emptySha1Hash;
                }
            }
            else if (halg != null)
            {
                labelHash = halg.ComputeHash(label);
            }
            else
            {
                labelHash = emptySha1Hash;
            }
            for (int k = 0; k < hashLength; k++)
            {
                check |= dataBlock[k] ^ labelHash[k];
            }
            int index = hashLength;
            // Skips the zero padding after the label hash. The bound keyLength-hashLength-2 is the
            // last index of dataBlock, so index stays in range even when no nonzero byte exists.
            while ((index < ((keyLength - hashLength) - 2)) && (dataBlock[index] == 0))
            {
                index++;
            }
            // The first nonzero byte after the label hash must be exactly 0x01.
            check |= dataBlock[index] ^ 1;
            if (check != 0)
            {
                throw new CryptographicException("Invalid cipher text length.");
            }
            // The message starts right after the separator and is empty when the separator is the
            // last byte.
            index++;
            byte[] message = new byte[dataBlock.Length - index];
            Array.Copy(dataBlock, index, message, 0, dataBlock.Length - index);
            return message;
        }

        /// <summary>
        /// Decodes a PKCS#1 v1.5 encryption block. Because ApplyPrivateKey drops the leading zero,
        /// a valid result is keyLength-1 bytes that start with 0x02, followed by nonzero padding
        /// and a zero separator.
        /// </summary>
        internal byte[] Pkcs1DecryptCore(byte[] rgb)
        {
            if (rgb == null)
            {
                throw new ArgumentNullException("rgb");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            // Eleven bytes is the smallest block: two header bytes, eight padding bytes and one
            // separator.
            if (keyLength < 11)
            {
                throw new CryptographicException("RSA key too short to decrypt message.");
            }
            byte[] buffer = this.ApplyPrivateKey(rgb);
            if (buffer.Length > keyLength)
            {
                throw new CryptographicException("Invalid cipher text length.");
            }
            bool valid = (buffer.Length == (keyLength - 1)) && (buffer[0] == 2);
            int i = 0;
            // Scans the whole buffer and keeps the index of the first zero after byte 0; if there
            // is no zero, i stays 0 and the check below fails.
            for (int j = 1; j < buffer.Length; j++)
            {
                if ((buffer[j] == 0) & (i == 0))
                {
                    i = j;
                }
            }
            // i>=9 requires at least eight padding bytes (indexes 1 to 8) before the separator,
            // the minimum Pkcs1EncryptCore produces for a keyLength-11 byte message.
            valid &= i >= 9;
            if (!valid)
            {
                throw new CryptographicException(invalidCipherTextMessage);
            }
            // The message is everything after the separator. For keyLength 128 and a 10-byte
            // message the buffer is 127 bytes with i=116, giving 127-116-1=10 bytes.
            byte[] message = new byte[(buffer.Length - i) - 1];
            Array.Copy(buffer, i + 1, message, 0, message.Length);
            return message;
        }

        /// <summary>
        /// Label, hash and mgf name only matter on the OAEP path.
        /// </summary>
        public byte[] DecryptPadded(byte[] rgb, bool useOaep, byte[] label, object hashAlgorithm, string mgfHashName)
        {
            if (useOaep)
            {
                return this.OaepDecryptCore(rgb, label, hashAlgorithm, mgfHashName);
            }
            return this.Pkcs1DecryptCore(rgb);
        }

        /// <summary>
        /// This base-class override always decodes PKCS#1 v1.5 padding.
        /// </summary>
        public override byte[] DecryptValue(byte[] rgb)
        {
            return this.Pkcs1DecryptCore(rgb);
        }

        /// <summary>
        /// Builds the data block as label hash, padding, 0x01 and message, masks it with a mask
        /// derived from a random seed, then masks the seed with a mask derived from the masked
        /// block. It public-key encrypts zero byte, masked seed and masked block in that order.
        /// </summary>
        internal byte[] OaepEncryptCore(byte[] rgb, byte[] paddingFill, RandomNumberGenerator random, byte[] label, object hashAlgorithm, string mgfHashName)
        {
            if (rgb == null)
            {
                throw new ArgumentNullException("rgb");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            int hashLength = 20;
            HashAlgorithm halg = null;
            if (hashAlgorithm != null)
            {
                halg = ResolveHashAlgorithm(hashAlgorithm);
                hashLength = CryptoHelpers.GetHashSize(halg) / 8;
            }
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            // The message limit is keyLength-2·hashLength-2, which is 86 bytes for a 1024-bit key
            // with 20-byte hashes.
            if (rgb.Length > ((keyLength - (2 * hashLength)) - 2))
            {
                throw new CryptographicException("Message too long.");
            }
            byte[] dataBlock = new byte[(keyLength - hashLength) - 1];
            byte[] labelHash = null;
            if ((label == null) || (label.Length <= 0))
            {
                if (hashLength == 20)
                {
                    labelHash = emptySha1Hash;
                }
                else if (hashLength == 28)
                {
                    labelHash = emptySha224Hash;
                }
                else if (hashLength == 32)
                {
                    labelHash = emptySha256Hash;
                }
                else if (hashLength == 48)
                {
                    labelHash = emptySha384Hash;
                }
                else if (hashLength == 64)
                {
                    labelHash = emptySha512Hash;
                }
                else
                {
                    labelHash = emptySha1Hash;
                }
            }
            else if (halg != null)
            {
                labelHash = halg.ComputeHash(label);
            }
            else
            {
                labelHash = emptySha1Hash;
            }
            int position = 0;
            Array.Copy(labelHash, 0, dataBlock, position, labelHash.Length);
            position += hashLength;
            // Layout for keyLength 128, hashLength 20 and a 10-byte message: dataBlock is 107
            // bytes and paddingLength is 128-10-40-2=76, so the label hash fills 0-19, padding
            // fills 20-95, 0x01 sits at 96 and the message at 97-106.
            int paddingLength = ((keyLength - rgb.Length) - (2 * hashLength)) - 2;
            // Padding stays zero unless paddingFill is given, and a longer fill is cut to
            // paddingLength. OaepDecryptCore expects these bytes to be zero, since it treats the
            // first nonzero byte after the label hash as the separator.
            if ((paddingLength > 0) && (paddingFill != null))
            {
                if (paddingFill.Length <= paddingLength)
                {
                    Array.Copy(paddingFill, 0, dataBlock, position, paddingFill.Length);
                }
                else
                {
                    Array.Copy(paddingFill, 0, dataBlock, position, paddingLength);
                }
            }
            position += paddingLength;
            dataBlock[position++] = 1;
            Array.Copy(rgb, 0, dataBlock, position, rgb.Length);
            Pbkdf1DeriveBytes mgf = new Pbkdf1DeriveBytes();
            if (!ByteUtil.IsEmptyText(mgfHashName))
            {
                try
                {
                    mgf.SetHashAlgorithmName(mgfHashName);
                }
                catch (Exception)
                {
                }
            }
            // The seed is hashLength random bytes from the caller's generator, so repeated
            // encryptions of the same message give different blocks.
            byte[] seed = CryptoHelpers.GenerateBytesFrom(random, hashLength);
            byte[] dataBlockMask = mgf.Transform(seed, dataBlock.Length);
            for (int m = 0; m < dataBlock.Length; m++)
            {
                dataBlock[m] = (byte) (dataBlock[m] ^ dataBlockMask[m]);
            }
            byte[] seedMask = mgf.Transform(dataBlock, hashLength);
            for (int n = 0; n < hashLength; n++)
            {
                seed[n] = (byte) (seed[n] ^ seedMask[n]);
            }
            // encoded[0] stays zero, which keeps the block numerically below the modulus and is
            // the first byte OaepDecryptCore checks.
            byte[] encoded = new byte[keyLength];
            Array.Copy(seed, 0, encoded, 1, hashLength);
            Array.Copy(dataBlock, 0, encoded, hashLength + 1, dataBlock.Length);
            return this.ApplyPublicKey(encoded);
        }

        /// <summary>
        /// Builds 0x00 0x02, nonzero random padding, a 0x00 separator and the message, then applies
        /// the public key. For keyLength 128 and a 10-byte message, padding occupies indexes 2-116
        /// (128-10-3=115 bytes), the separator 117 and the message 118-127.
        /// </summary>
        internal byte[] Pkcs1EncryptCore(byte[] rgb, RandomNumberGenerator random)
        {
            if (rgb == null)
            {
                throw new ArgumentNullException("rgb");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            // Eleven bytes of overhead guarantee at least eight padding bytes, which
            // Pkcs1DecryptCore requires.
            if (rgb.Length > (keyLength - 11))
            {
                throw new CryptographicException("Message too long.");
            }
            byte[] destinationArray = new byte[keyLength];
            destinationArray[1] = 2;
            CryptoHelpers.FillRandomRange(destinationArray, 2, (keyLength - rgb.Length) - 3);
            // Zero bytes from the generator become 1 so that the first zero after the header is
            // the separator; the loop stops just before the separator index
            // keyLength-rgb.Length-1.
            for (int i = 2; i < ((keyLength - rgb.Length) - 1); i++)
            {
                if (destinationArray[i] == 0)
                {
                    destinationArray[i] = 1;
                }
            }
            Array.Copy(rgb, 0, destinationArray, keyLength - rgb.Length, rgb.Length);
            return this.ApplyPublicKey(destinationArray);
        }

        /// <summary>
        /// Each call creates its own RNGCryptoServiceProvider, and OAEP always gets a null
        /// paddingFill, so its padding is all zeros.
        /// </summary>
        public byte[] EncryptPadded(byte[] rgb, bool useOaep, byte[] label, object hashAlgorithm, string mgfHashName)
        {
            if (useOaep)
            {
                return this.OaepEncryptCore(rgb, null, new RNGCryptoServiceProvider(), label, hashAlgorithm, mgfHashName);
            }
            return this.Pkcs1EncryptCore(rgb, new RNGCryptoServiceProvider());
        }

        /// <summary>
        /// This base-class override always uses PKCS#1 v1.5 padding.
        /// </summary>
        public override byte[] EncryptValue(byte[] rgb)
        {
            return this.Pkcs1EncryptCore(rgb, new RNGCryptoServiceProvider());
        }

        /// <summary>
        /// With no modulus set, a new key of KeySizeValue bits is generated first, so exporting
        /// from a fresh instance creates a key.
        /// </summary>
        public override RSAParameters ExportParameters(bool includePrivateParameters)
        {
            if (this.modulus == null)
            {
                this.GenerateKeyPair();
            }
            RSAParameters parameters = new RSAParameters();
            parameters.Modulus = CryptoHelpers.ToUnsignedBytes(this.modulus);
            parameters.Exponent = CryptoHelpers.ToUnsignedBytes(this.publicExponent);
            if (includePrivateParameters)
            {
                parameters.P = CryptoHelpers.ToUnsignedBytes(this.primeP);
                parameters.Q = CryptoHelpers.ToUnsignedBytes(this.primeQ);
                parameters.DP = CryptoHelpers.ToUnsignedBytes(this.exponentP);
                // DQ is read from keyState.P, where ImportParameters and GenerateKeyPair store it.
                parameters.DQ = CryptoHelpers.ToUnsignedBytes(this.keyState.P);
                parameters.InverseQ = CryptoHelpers.ToUnsignedBytes(this.inverseQ);
                parameters.D = CryptoHelpers.ToUnsignedBytes(this.keyState.d);
            }
            return parameters;
        }

        /// <summary>
        /// Nothing is assigned until the modulus, exponent and optional strict size checks pass, so
        /// a rejected import leaves the previous key intact. At least one of Exponent and D must be
        /// present, and any exponent that is present must be nonzero.
        /// </summary>
        public override void ImportParameters(RSAParameters parameters)
        {
            BigNumber newModulus = null;
            BigNumber newExponent = null;
            BigNumber newPrivateExponent = null;
            if (parameters.Modulus == null)
            {
                throw new CryptographicException("Missing RSA parameter: Modulus.");
            }
            newModulus = new BigNumber(1, parameters.Modulus);
            if (newModulus.Equals(BigNumber.Zero))
            {
                throw new CryptographicException("Invalid RSA parameter: Modulus cannot be zero.");
            }
            if ((parameters.Exponent == null) && (parameters.D == null))
            {
                throw new CryptographicException("Missing RSA parameters: Public or Private exponent must be present.");
            }
            if (parameters.Exponent != null)
            {
                newExponent = new BigNumber(1, parameters.Exponent);
                if (newExponent.Equals(BigNumber.Zero))
                {
                    throw new CryptographicException("Invalid RSA parameter: Exponent cannot be zero.");
                }
            }
            if (parameters.D != null)
            {
                newPrivateExponent = new BigNumber(1, parameters.D);
                if (newPrivateExponent.Equals(BigNumber.Zero))
                {
                    throw new CryptographicException("Invalid RSA paramete: D cannot be zero.");
                }
            }
            // The size is checked only when the instance was built with strictKeySize; otherwise
            // any modulus is accepted and its bit count becomes KeySizeValue, for example 2048 for
            // a 2048-bit modulus.
            if (this.keyState.Q && !CryptoHelpers.IsValidKeySize(this.LegalKeySizesValue, newModulus.BitSize()))
            {
                CryptoHelpers.ThrowInvalidKeySize(this.LegalKeySizesValue);
            }
            this.KeySizeValue = newModulus.BitSize();
            this.modulus = newModulus;
            this.publicExponent = newExponent;
            this.keyState.d = newPrivateExponent;
            // CRT fields are cleared before import so values from an earlier key cannot mix with
            // the new modulus.
            this.primeP = null;
            this.primeQ = null;
            this.exponentP = null;
            this.keyState.P = null;
            this.inverseQ = null;
            // For the CRT fields an empty array counts as absent, unlike Modulus, Exponent and D,
            // which are only checked for null.
            if ((parameters.P != null) && (parameters.P.Length > 0))
            {
                this.primeP = new BigNumber(1, parameters.P);
            }
            if ((parameters.Q != null) && (parameters.Q.Length > 0))
            {
                this.primeQ = new BigNumber(1, parameters.Q);
            }
            if ((parameters.DP != null) && (parameters.DP.Length > 0))
            {
                this.exponentP = new BigNumber(1, parameters.DP);
            }
            else if ((this.keyState.d != null) && (this.primeP != null))
            {
                // A missing DP is derived as D modulo (P minus BigNumber.rl) when D and P are
                // known, and a missing DQ is derived the same way from Q.
                this.exponentP = this.keyState.d.Modulo(this.primeP.Minus(BigNumber.rl));
            }
            if ((parameters.DQ != null) && (parameters.DQ.Length > 0))
            {
                this.keyState.P = new BigNumber(1, parameters.DQ);
            }
            else if ((this.keyState.d != null) && (this.primeQ != null))
            {
                this.keyState.P = this.keyState.d.Modulo(this.primeQ.Minus(BigNumber.rl));
            }
            if ((parameters.InverseQ != null) && (parameters.InverseQ.Length > 0))
            {
                this.inverseQ = new BigNumber(1, parameters.InverseQ);
            }
            else if ((this.primeP != null) && (this.primeQ != null))
            {
                // A missing InverseQ is computed as Q's inverse modulo P when both primes are
                // known.
                this.inverseQ = this.primeQ.ModInverse(this.primeP);
            }
        }

        /// <summary>
        /// Builds the block 0x00 0x01, 0xFF padding, 0x00, prefix and hash, then applies the
        /// private key. With a 19-byte prefix, a 32-byte hash and keyLength 128, start is 77: 0xFF
        /// fills 2-75, the zero separator sits at 76, the prefix at 77-95 and the hash at 96-127.
        /// </summary>
        private byte[] SignPkcs1Core(byte[] rgbHash, byte[] prefix)
        {
            if (rgbHash == null)
            {
                throw new ArgumentNullException("rgbHash");
            }
            // An empty prefix skips the size check; otherwise the hash length must equal the
            // prefix's last byte.
            if ((prefix.Length > 0) && (rgbHash.Length != prefix[prefix.Length - 1]))
            {
                throw new CryptographicException("Hash size invalid.");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            // Leaves room for at least eight 0xFF bytes plus the header and separator around
            // prefix and hash.
            if (keyLength < ((prefix.Length + rgbHash.Length) + 11))
            {
                throw new CryptographicException("RSA key too short to sign message.");
            }
            byte[] destinationArray = new byte[keyLength];
            destinationArray[1] = 1;
            // This is a reference comparison, so only the md5Sha1Prefix array itself takes the
            // branch that writes the hash with no prefix bytes.
            if (prefix != md5Sha1Prefix)
            {
                int start = (keyLength - prefix.Length) - rgbHash.Length;
                for (int j = 2; j < (start - 1); j++)
                {
                    destinationArray[j] = 0xff;
                }
                Array.Copy(prefix, 0, destinationArray, start, prefix.Length);
                Array.Copy(rgbHash, 0, destinationArray, start + prefix.Length, rgbHash.Length);
            }
            else
            {
                // For a 36-byte hash and keyLength 128, paddingEnd is 89: 0xFF fills 2-90, index
                // 91 stays zero and the hash occupies 92-127.
                int paddingEnd = (keyLength - rgbHash.Length) - 3;
                for (int k = 2; k < (paddingEnd + 2); k++)
                {
                    destinationArray[k] = 0xff;
                }
                Array.Copy(rgbHash, 0, destinationArray, paddingEnd + 3, rgbHash.Length);
            }
            byte[] signature = this.ApplyPrivateKey(destinationArray);
            // The private-key result can be shorter than the key, so it is left-padded to
            // keyLength bytes.
            return this.PadLeft(signature, keyLength);
        }

        /// <summary>
        /// Left-pads with zeros to length; an input already at least that long is returned as the
        /// same array.
        /// </summary>
        private byte[] PadLeft(byte[] data, int length)
        {
            if (data.Length < length)
            {
                byte[] destinationArray = new byte[length];
                Array.Copy(data, 0, destinationArray, length - data.Length, data.Length);
                data = destinationArray;
            }
            return data;
        }

        /// <summary>
        /// mgfHashName is mandatory here. The encoding uses the modulus bit count minus one so the
        /// encoded value stays below the modulus, and the signature is padded to keyLength bytes.
        /// </summary>
        private byte[] SignPss(byte[] rgbHash, object hashAlgorithm, string mgfHashName, int saltLength, RandomNumberGenerator random)
        {
            if ((mgfHashName == null) || (mgfHashName.Length == 0))
            {
                throw new ArgumentNullException("mgf1HashAlg");
            }
            if (rgbHash == null)
            {
                throw new ArgumentNullException("rgbHash");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            byte[] encoded = this.EncodePss(rgbHash, hashAlgorithm, mgfHashName, this.modulus.BitSize() - 1, saltLength, random);
            byte[] signature = this.ApplyPrivateKey(encoded);
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            return this.PadLeft(signature, keyLength);
        }

        /// <summary>
        /// Produces masked data block, H and 0xBC, where H hashes eight zero bytes, the message
        /// hash and the salt, and the data block of zeros, 0x01 and salt is masked with a mask
        /// derived from H.
        /// </summary>
        private byte[] EncodePss(byte[] rgbHash, object hashAlgorithm, string mgfHashName, int encodedBits, int saltLength, RandomNumberGenerator random)
        {
            HashAlgorithm halg = ResolveHashAlgorithm(hashAlgorithm);
            int encodedLength = (encodedBits + 7) / 8;
            // A negative saltLength means a salt as long as the hash algorithm's output.
            if (saltLength < 0)
            {
                saltLength = CryptoHelpers.GetHashSize(halg) / 8;
            }
            // For a 1024-bit key encodedLength is 128, so a 32-byte hash and a 32-byte salt fit,
            // since 128 ≥ 66.
            if (encodedLength < ((rgbHash.Length + saltLength) + 2))
            {
                throw new CryptographicException("RSA key too short to sign message.");
            }
            byte[] salt = new byte[0];
            if (saltLength > 0)
            {
                salt = CryptoHelpers.GenerateBytesFrom(random, saltLength);
            }
            byte[] hash = new byte[rgbHash.Length];
            byte[] zeros = new byte[8];
            halg.TransformBlock(zeros, 0, zeros.Length, hash, 0);
            halg.TransformBlock(rgbHash, 0, rgbHash.Length, hash, 0);
            halg.TransformFinalBlock(salt, 0, salt.Length);
            hash = halg.Hash;
            // The data block is everything before H and the trailer byte and uses rgbHash.Length
            // as the hash length, for example 128-32-1=95 bytes.
            int dataBlockLength = (encodedLength - rgbHash.Length) - 1;
            Pbkdf1DeriveBytes mgf = new Pbkdf1DeriveBytes();
            try
            {
                mgf.SetHashAlgorithmName(mgfHashName);
            }
            catch (Exception)
            {
            }
            byte[] dataBlockMask = mgf.Transform(hash, dataBlockLength);
            byte[] dataBlock = new byte[dataBlockLength];
            // The 0x01 separator sits just before the salt, which fills the last saltLength bytes;
            // with 95 bytes and a 32-byte salt, 0x01 is at 62 and the salt at 63-94.
            dataBlock[(dataBlockLength - saltLength) - 1] = 1;
            Array.Copy(salt, 0, dataBlock, dataBlockLength - saltLength, saltLength);
            for (int i = 0; i < dataBlockLength; i++)
            {
                dataBlock[i] = (byte) (dataBlock[i] ^ dataBlockMask[i]);
            }
            // Clears the bits of the first byte that lie above encodedBits. For a 1024-bit modulus
            // usedBits is 1023 & 7 = 7 and the mask 0x7F clears one bit; when usedBits is 0
            // nothing is masked.
            int usedBits = (this.modulus.BitSize() - 1) & 7;
            if (usedBits > 0)
            {
                dataBlock[0] = (byte) (dataBlock[0] & (0xff >> (8 - usedBits)));
            }
            byte[] encoded = new byte[(dataBlockLength + hash.Length) + 1];
            Array.Copy(dataBlock, 0, encoded, 0, dataBlockLength);
            Array.Copy(hash, 0, encoded, dataBlockLength, hash.Length);
            // VerifyPssEncoding requires 0xBC as the final byte.
            encoded[encoded.Length - 1] = 0xbc;
            return encoded;
        }

        /// <summary>
        /// Hashes data with the resolved algorithm, then signs that digest with the prefix matched
        /// to the algorithm's runtime type.
        /// </summary>
        public byte[] SignHashPkcs1(byte[] data, object hashAlgorithm)
        {
            HashAlgorithm halg = ResolveHashAlgorithm(hashAlgorithm);
            return this.SignPkcs1Core(halg.ComputeHash(data), GetDigestInfoPrefix(halg));
        }

        /// <summary>
        /// Takes an existing hash, and hashName picks the PSS hash or, for PKCS#1 v1.5, the prefix.
        /// </summary>
        public byte[] SignHashPadded(byte[] rgbHash, string hashName, bool usePss, string mgfHashName, int saltLength)
        {
            if (usePss)
            {
                return this.SignPss(rgbHash, hashName, mgfHashName, saltLength, new RNGCryptoServiceProvider());
            }
            return this.SignPkcs1Core(rgbHash, GetDigestInfoPrefix(hashName));
        }

        /// <summary>
        /// With no hash name, PSS uses mgfHashName for both the hash and the mask, and PKCS#1 v1.5
        /// signs the hash with no prefix.
        /// </summary>
        public byte[] SignRawHash(byte[] rgbHash, bool usePss, string mgfHashName, int saltLength)
        {
            if (usePss)
            {
                return this.SignPss(rgbHash, mgfHashName, mgfHashName, saltLength, new RNGCryptoServiceProvider());
            }
            return this.SignPkcs1Core(rgbHash, noPrefix);
        }

        /// <summary>
        /// The signature must be exactly keyLength bytes, and a shorter one throws instead of being
        /// padded; the public-key result is padded to keyLength before decoding.
        /// </summary>
        private bool VerifyPss(byte[] rgbHash, object hashAlgorithm, string mgfHashName, byte[] rgbSignature, int saltLength)
        {
            if (rgbHash == null)
            {
                throw new ArgumentNullException("rgbHash");
            }
            if (rgbSignature == null)
            {
                throw new ArgumentNullException("rgbSignature");
            }
            if ((mgfHashName == null) || (mgfHashName.Length == 0))
            {
                throw new ArgumentNullException("mgf1HashAlg");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            if (rgbSignature.Length != keyLength)
            {
                throw new CryptographicException("Invalid signature.");
            }
            byte[] encoded = this.ApplyPublicKey(rgbSignature);
            return this.VerifyPssEncoding(rgbHash, this.PadLeft(encoded, keyLength), hashAlgorithm, mgfHashName, this.modulus.BitSize() - 1, saltLength);
        }

        /// <summary>
        /// Reverses EncodePss and returns false on a mismatch in length, trailer byte, top bits,
        /// separator, salt length or recomputed hash.
        /// </summary>
        private bool VerifyPssEncoding(byte[] rgbHash, byte[] encoded, object hashAlgorithm, string mgfHashName, int encodedBits, int saltLength)
        {
            HashAlgorithm halg = ResolveHashAlgorithm(hashAlgorithm);
            int hashLength = rgbHash.Length;
            int encodedLength = (encodedBits + 7) / 8;
            if (saltLength < 0)
            {
                saltLength = CryptoHelpers.GetHashSize(halg) / 8;
            }
            if (encodedLength < ((rgbHash.Length + saltLength) + 2))
            {
                return false;
            }
            if (encoded[encoded.Length - 1] != 0xbc)
            {
                return false;
            }
            int usedBits = (this.modulus.BitSize() - 1) & 7;
            // Bits above encodedBits must be zero. With usedBits 7 the mask's low byte is 0x80, so
            // only the top bit is tested; with usedBits 0 the whole first byte must be zero.
            if ((encoded[0] & (0xff << usedBits)) != 0)
            {
                return false;
            }
            int dataBlockLength = (encodedLength - hashLength) - 1;
            byte[] maskedDataBlock = new byte[dataBlockLength];
            byte[] hash = new byte[hashLength];
            Array.Copy(encoded, 0, maskedDataBlock, 0, maskedDataBlock.Length);
            Array.Copy(encoded, maskedDataBlock.Length, hash, 0, hashLength);
            Pbkdf1DeriveBytes mgf = new Pbkdf1DeriveBytes();
            try
            {
                mgf.SetHashAlgorithmName(mgfHashName);
            }
            catch (Exception)
            {
            }
            byte[] dataBlockMask = mgf.Transform(hash, dataBlockLength);
            byte[] dataBlock = new byte[dataBlockLength];
            for (int i = 0; i < dataBlockLength; i++)
            {
                dataBlock[i] = (byte) (maskedDataBlock[i] ^ dataBlockMask[i]);
            }
            if (usedBits > 0)
            {
                dataBlock[0] = (byte) (dataBlock[0] & (0xff >> (8 - usedBits)));
            }
            int index = 0;
            // Skips zero bytes up to the last index and requires the first nonzero byte to be
            // 0x01.
            while ((dataBlock[index] == 0) && (index < (dataBlockLength - 1)))
            {
                index++;
            }
            if (dataBlock[index++] != 1)
            {
                return false;
            }
            // With a positive saltLength, exactly that many bytes must follow the separator; with
            // zero, the remaining bytes are not checked and an empty salt is hashed.
            if ((saltLength > 0) && ((dataBlockLength - index) != saltLength))
            {
                return false;
            }
            byte[] salt = new byte[saltLength];
            Array.Copy(dataBlock, dataBlockLength - saltLength, salt, 0, saltLength);
            byte[] zeros = new byte[8];
            byte[] computed = new byte[hashLength];
            // Resets halg before rehashing, since the same object may already have been used.
            halg.Initialize();
            halg.TransformBlock(zeros, 0, zeros.Length, computed, 0);
            halg.TransformBlock(rgbHash, 0, rgbHash.Length, computed, 0);
            halg.TransformFinalBlock(salt, 0, salt.Length);
            computed = halg.Hash;
            for (int k = 0; k < hash.Length; k++)
            {
                if (hash[k] != computed[k])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the expected PKCS#1 v1.5 layout from the prefix and hash lengths and compares
        /// the public-key result against it; argument and size problems throw, while a content
        /// mismatch returns false.
        /// </summary>
        private bool VerifyPkcs1(byte[] rgbHash, byte[] prefix, byte[] rgbSignature, bool checkPrefix)
        {
            if (rgbHash == null)
            {
                throw new ArgumentNullException("rgbHash");
            }
            if (rgbSignature == null)
            {
                throw new ArgumentNullException("rgbSignature");
            }
            // VerifyPadded always passes a prefix from GetDigestInfoPrefix, which is never empty,
            // so the last byte exists.
            if (rgbHash.Length != prefix[prefix.Length - 1])
            {
                throw new CryptographicException("Invalid hash size.");
            }
            if (this.modulus == null)
            {
                throw new CryptographicException("RSA parameters not set.");
            }
            int keyLength = (this.modulus.BitSize() + 7) / 8;
            if (keyLength < ((prefix.Length + rgbHash.Length) + 11))
            {
                throw new CryptographicException("RSA key too short to decrypt message.");
            }
            byte[] buffer = this.ApplyPublicKey(rgbSignature);
            buffer = this.PadLeft(buffer, keyLength);
            // The header must be 0x00 0x01.
            if ((buffer[0] != 0) || (buffer[1] != 1))
            {
                return false;
            }
            // position is the separator index; for a 19-byte prefix, a 32-byte hash and keyLength
            // 128 it is 76, so bytes 2-75 must be 0xFF.
            int position = ((keyLength - prefix.Length) - rgbHash.Length) - 1;
            for (int t = 2; t < position; t++)
            {
                if (buffer[t] != 0xff)
                {
                    return false;
                }
            }
            // With checkPrefix false, the separator and prefix bytes are skipped without
            // comparison, and only their lengths decide where the hash starts.
            if (checkPrefix && (prefix != md5Sha1Prefix))
            {
                if (buffer[position++] != 0)
                {
                    return false;
                }
                for (int j = 0; j < prefix.Length; j++)
                {
                    if (prefix[j] != buffer[position + j])
                    {
                        return false;
                    }
                }
            }
            else
            {
                // For md5Sha1Prefix and keyLength 128, position goes from 90 to 91 here, then to
                // 92 after adding the prefix length, which is where SignPkcs1Core wrote the hash.
                position++;
            }
            position += prefix.Length;
            for (int k = 0; k < rgbHash.Length; k++)
            {
                if (buffer[position] != rgbHash[k])
                {
                    return false;
                }
                position++;
            }
            return true;
        }

        /// <summary>
        /// PSS verification uses hashName as the hash algorithm, while PKCS#1 v1.5 verification
        /// uses it to pick the prefix.
        /// </summary>
        public bool VerifyPadded(byte[] rgbHash, string hashName, byte[] rgbSignature, bool usePss, string mgfHashName, int saltLength, bool checkPrefix)
        {
            if (usePss)
            {
                return this.VerifyPss(rgbHash, hashName, mgfHashName, rgbSignature, saltLength);
            }
            return this.VerifyPkcs1(rgbHash, GetDigestInfoPrefix(hashName), rgbSignature, checkPrefix);
        }

        /// <summary>
        /// Draws primes until their product has exactly KeySizeValue bits, then computes the
        /// private exponent and CRT values when CommonDivisor of 65537 and phi equals BigNumber.rl.
        /// The whole search repeats until the private exponent is KeySizeValue/8 bytes long.
        /// </summary>
        private void GenerateKeyPair()
        {
            this.publicExponent = new BigNumber("65537");
            Random random = new CryptoRandom();
            do
            {
                do
                {
                    // Each prime gets half the key size in bits and is drawn using CryptoRandom.
                    this.primeP = new BigNumber(this.KeySizeValue / 2, 100, random);
                    this.primeQ = new BigNumber(this.KeySizeValue / 2, 100, random);
                    // The swap keeps primeP not smaller than primeQ.
                    if (this.primeP.CompareWith(this.primeQ) < 0)
                    {
                        BigNumber swap = this.primeP;
                        this.primeP = this.primeQ;
                        this.primeQ = swap;
                    }
                    // Two half-size primes can multiply to one bit short, as two 512-bit primes
                    // give a 1023- or 1024-bit product, so the inner loop retries until the size
                    // is exact.
                    this.modulus = this.primeP.Times(this.primeQ);
                }
                while (this.modulus.BitSize() != this.KeySizeValue);
                BigNumber pMinusOne = this.primeP.Minus(BigNumber.rl);
                BigNumber qMinusOne = this.primeQ.Minus(BigNumber.rl);
                BigNumber phi = pMinusOne.Times(qMinusOne);
                if (this.publicExponent.CommonDivisor(phi).Equals(BigNumber.rl))
                {
                    this.keyState.d = this.publicExponent.ModInverse(phi);
                    // exponentP and keyState.P are the inverses of the public exponent modulo
                    // pMinusOne and qMinusOne, and inverseQ is primeQ's inverse modulo primeP, the
                    // same relation ImportParameters uses.
                    this.exponentP = this.publicExponent.ModInverse(pMinusOne);
                    this.keyState.P = this.publicExponent.ModInverse(qMinusOne);
                    this.inverseQ = this.primeQ.ModInverse(this.primeP);
                }
            }
            while (((this.keyState.d.BitSize() + 7) / 8) != (this.KeySizeValue / 8));
        }

        public override string SignatureAlgorithm
        {
            get
            {
                return "RSA-PKCS1-KeyEx";
            }
        }

        public override string KeyExchangeAlgorithm
        {
            get
            {
                return "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
            }
        }

        ~PaddedRsa()
        {
            this.Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
