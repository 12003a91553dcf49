/*
 * Provides byte-level cipher helpers: password-driven symmetric transforms, plus conversion of RSA
 * and DSA private-key parameters into encodable key structures. TransformBytes forwards to
 * TransformWithOptions with no digest, zero rounds and no explicit IV. TransformWithOptions picks
 * an algorithm and key size from the cipher name, derives the key through TransformWriter, and
 * runs a single unpadded final-block transform. CipherWithPassword builds a fixed 32-byte key from
 * two hash passes instead. Errors inside these cipher methods are rethrown as CodecException code
 * 271.
 */
namespace Codec
{
    using System;
    using System.Security.Cryptography;

    internal sealed partial class CryptoHelper
    {
        /// <summary>
        /// Returns the same array when it already passes the check; otherwise it returns the array
        /// that Normalize produces with first argument 1.
        /// </summary>
        public static byte[] NormalizeBytes(byte[] data)
        {
            if (!StringUtil.IsNormalized(data))
            {
                data = StringUtil.Normalize(1, data);
            }
            return data;
        }

        public static byte[] TransformBytes(byte[] data, string password, string cipherName, byte[] salt, bool zeroIv)
        {
            return TransformWithOptions(data, password, cipherName, salt, zeroIv, null, 0, null);
        }

        public static byte[] TransformWithOptions(byte[] data, string password, string cipherName, byte[] salt, bool zeroIv, string digestName, int rounds, byte[] iv)
        {
            // A null cipher name, or one matching the pass-through name, returns the input
            // untouched, so no algorithm is created and no key is derived.
            if (cipherName == null || StringUtil.Matches(cipherName, ArrayFactory.GetText(null, 294266105, 8)))
            {
                return data;
            }

            string algorithmName;
            int keySize;
            // Three accepted names share one algorithm with a 24-byte key, and a fourth selects
            // another algorithm with a 16-byte key. Any other name throws before any key material
            // exists.
            if (Hash224Algorithm.AreEqual<string, string>(cipherName, ResourceLookup.GetString(1359355957, null, null, 0), 996, 938)
                || Hash224Algorithm.AreEqual<string, string>(cipherName, Hasher.GetText(447554029, 8, rounds), 467, 413)
                || Hash224Algorithm.AreEqual<string, string>(cipherName, MessageText.Get(148881700, null, 0, 13), 460, 386))
            {
                algorithmName = DataHelper.GetText(11L, 1, 1907218629);
                keySize = 24;
            }
            else if (StringUtil.Matches(cipherName, Hasher.GetText(447554030, 6, 3)))
            {
                algorithmName = DataHelper.GetText(0L, 5, 1907218631);
                keySize = 16;
            }
            else
            {
                throw new CodecException(271, (string)FileHandle.Concat<string, string, string>(StringDecoder2.Decode(857410860, '.', 6), cipherName, StringDecoder.Decode(typeof(AssemblyMarker), 195683664, 28, 2), 629, 577));
            }

            byte[] key = new byte[keySize];
            byte[] zeroBytes = null;
            if (zeroIv)
            {
                // Eight zero bytes become the IV when zeroIv is set. The same flag is also handed
                // to key derivation.
                zeroBytes = new byte[8];
            }

            SymmetricAlgorithm algorithm;
            try
            {
                algorithm = (SymmetricAlgorithm)KeyBytes.CreateAlgorithm(algorithmName);
            }
            catch (Exception exception)
            {
                throw new CodecException(271, CodecException.GetMessage(exception));
            }
            // Names matching the suffix run in CFB and all others in CBC. Padding is disabled, so
            // data the mode cannot take whole makes TransformFinalBlock throw, and that error is
            // wrapped below.
            KeyBytes.SetMode(algorithm, TokenReader.MatchSuffix<string, string>(cipherName, ArrayFactory.GetText(null, 294266111, 5), 'Í', 179) ? CipherMode.CFB : CipherMode.CBC);
            KeyBytes.SetPadding(algorithm, PaddingMode.None);
            try
            {
                TransformWriter writer = new TransformWriter();
                if (digestName != null)
                {
                    writer.SetDigest(digestName);
                }
                writer.SetPassword(password);
                // Only the first 8 salt bytes feed key derivation. For example, a 16-byte salt
                // derives the key from bytes 0-7, but without zeroIv or an explicit iv the full
                // 16-byte salt is still used as the IV.
                if (salt == null || salt.Length <= 8)
                {
                    writer.SetSalt(salt);
                }
                else
                {
                    writer.SetSalt(StringUtil.SubArray(salt, 0, 8));
                }
                // Fills key in place from the password, the salt, rounds and the digest set above,
                // if any. TransformBytes always passes 0 rounds.
                writer.DeriveKey(rounds, key, null, zeroIv);
                byte[] initVector = zeroIv ? zeroBytes : salt;
                // A non-empty explicit iv overrides both the zero IV and the salt. A null or empty
                // array leaves the earlier choice in place.
                if (iv != null && iv.Length > 0)
                {
                    initVector = iv;
                }
                ICryptoTransform transform = (ICryptoTransform)CodecException.CreateTransform<SymmetricAlgorithm>(algorithm, key, initVector, 64, 5);
                data = transform.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception exception)
            {
                // The underlying exception message is kept between fixed prefix and suffix text.
                throw new CodecException(271, Hasher.GetText(447554043, 5, rounds) + CodecException.GetMessage(exception) + DataHelper.GetText(14L, 7, 1907219528));
            }
            return data;
        }

        public static byte[] CipherWithPassword(byte[] data, string password, string cipherName)
        {
            // A null cipher name, or one matching the pass-through name, returns the data
            // unchanged.
            if (cipherName == null || StringUtil.Matches(cipherName, ArrayFactory.GetText(null, 294266099, 2)))
            {
                return data;
            }
            // The name is normalized first, so the single accepted-name comparison runs on the
            // normalized form.
            cipherName = ValueCodec.Normalize<string>(cipherName, 226, 154);
            if (!Hash224Algorithm.AreEqual<string, string>(cipherName, MessageText.Get(148881685, null, 2, 5), 918, 984))
            {
                throw new CodecException(271, StringDecoder2.Decode(857410850, 'P', 8) + cipherName + StringDecoder.Decode(typeof(LayoutSizer), 195683669, 31, 7));
            }

            SymmetricAlgorithm algorithm;
            try
            {
                // One fixed algorithm is used, with a 32-byte key, a 16-byte zero IV, CBC and no
                // padding.
                algorithm = (SymmetricAlgorithm)KeyBytes.CreateAlgorithm(DataHelper.GetText(5L, 8, 1907218634));
            }
            catch (Exception exception)
            {
                throw new CodecException(271, CodecException.GetMessage(exception));
            }
            KeyBytes.SetMode(algorithm, CipherMode.CBC);
            KeyBytes.SetPadding(algorithm, PaddingMode.None);
            try
            {
                byte[] passwordBytes = StringUtil.GetBytes(password);
                byte[] key = new byte[32];
                Sha1Hasher2 hash = new Sha1Hasher2();
                // Key bytes 0-19 come from hashing a 4-byte zero block followed by the password.
                Hash384Algorithm2.ProcessBlock<HashAlgorithm>(hash, new byte[4], 0, 4, key, 0, 742, 'ʞ');
                ChainBase.FinishBlock<HashAlgorithm>(hash, passwordBytes, 0, passwordBytes.Length, 1019, 'ω');
                SystemHelpers.CopyArray(KeyBytes.GetHash(hash), 0, key, 0, 20);
                // The reset is needed so the second hash does not carry input from the first.
                CryptoHelper2.Reset<HashAlgorithm>(hash, 'Ġ', 347);
                // A counter of 00 00 00 01 replaces the zero block. The first 12 bytes of this
                // second hash fill key bytes 20-31, completing 20 + 12 = 32.
                byte[] counter = new byte[4];
                counter[3] = 1;
                Hash384Algorithm2.ProcessBlock<HashAlgorithm>(hash, counter, 0, 4, key, 20, 129, 'ù');
                ChainBase.FinishBlock<HashAlgorithm>(hash, passwordBytes, 0, passwordBytes.Length, 518, 'ȴ');
                SystemHelpers.CopyArray(KeyBytes.GetHash(hash), 0, key, 20, 12);
                // With an all-zero IV, the same password and data always give the same output.
                ICryptoTransform transform = (ICryptoTransform)CodecException.CreateTransform<SymmetricAlgorithm>(algorithm, key, new byte[16], 67, 6);
                data = transform.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception exception)
            {
                throw new CodecException(271, (string)FileHandle.Concat<string, string, string>(Hasher.GetText(447554040, 6, 3), CodecException.GetMessage(exception), DataHelper.GetText(11L, 7, 1907219528), 128, 180));
            }
            return data;
        }

        /// <summary>
        /// Builds a version-0 key structure in which each RSA component passes through
        /// PrefixWithHeader before it is assigned, and ZoneWriter's flag is cleared. The encoded
        /// structure becomes the wrapper's Tertiary value, next to a looked-up algorithm
        /// identifier, with Filter's flag set.
        /// </summary>
        private static SocketProtocolHandler ConvertRsaParameters(RSAParameters parameters)
        {
            StateSerializer key = new StateSerializer();
            ((KeyHeader)key.HeaderWriter).Number = 0;
            key.BodyWriter.Value = PrefixWithHeader(parameters.Modulus);
            key.NameWriter.Value = PrefixWithHeader(parameters.Exponent);
            key.SizeWriter.Value = PrefixWithHeader(parameters.D);
            key.StatusWriter.Value = PrefixWithHeader(parameters.P);
            key.IdWriter.Value = PrefixWithHeader(parameters.Q);
            key.ExitCodeWriter.Value = PrefixWithHeader(parameters.DP);
            key.TimeWriter.Value = PrefixWithHeader(parameters.DQ);
            key.ModuleWriter.Value = PrefixWithHeader(parameters.InverseQ);
            key.ZoneWriter.Flag = false;

            SocketProtocolHandler info = new SocketProtocolHandler();
            ((KeyHeader)info.Primary).Number = 0;
            info.Secondary.Algorithm.Id = ErrorText.GetText(null, 4, 1757175693);
            info.Tertiary.Value = key.Encode();
            info.Filter.Flag = true;
            return info;
        }

        /// <summary>
        /// The DSA domain values G, P and Q go into ThirdStep, FirstStep and SecondStep of the
        /// algorithm parameters. Only X is encoded as the private value, and the wrapper is built
        /// as in the RSA case with a different algorithm identifier.
        /// </summary>
        private static SocketProtocolHandler ConvertDsaParameters(DSAParameters parameters)
        {
            PipelineStage domain = new PipelineStage();
            domain.ThirdStep.Value = PrefixWithHeader(parameters.G);
            domain.FirstStep.Value = PrefixWithHeader(parameters.P);
            domain.SecondStep.Value = PrefixWithHeader(parameters.Q);

            ObjectCloner privateValue = new ObjectCloner();
            privateValue.Value = PrefixWithHeader(parameters.X);

            SocketProtocolHandler info = new SocketProtocolHandler();
            ((KeyHeader)info.Primary).Number = 0;
            info.Secondary.Algorithm.Id = ErrorText.GetText(null, 1, 1757175713);
            info.Secondary.Parameters = domain;
            info.Tertiary.Value = privateValue.Encode();
            info.Filter.Flag = true;
            return info;
        }
    }
}
