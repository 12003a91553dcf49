/*
 * Encrypts and decrypts byte buffers with password-derived symmetric keys, and wraps RSA or DSA
 * private key parameters into nested encoded key structures. EncryptData picks one of two ciphers
 * and key sizes from the algorithm name, derives the key through CipherParameters and takes its
 * vector from zero bytes, the salt or a caller IV. DecryptData accepts one algorithm and builds a
 * 32-byte key from two hash rounds over the password. Both return the input unchanged for a null
 * algorithm or one matching a fixed name, run without padding, and report failures as a
 * ProtocolException with code 271.
 */
namespace Codec
{
    using System;
    using System.Security.Cryptography;

    internal sealed partial class CipherHelper
    {
        /// <summary>
        /// Returns a new buffer with the encrypted data, or the input itself when no cipher
        /// applies. Three names select the 24-byte key size and one other selects the 16-byte size;
        /// any other name throws before any key work. The iterations and the salt feed the key
        /// derivation, and a non-empty iv always replaces the zero or salt vector.
        /// </summary>
        public static byte[] EncryptData(byte[] data, string password, string algorithm, byte[] salt, bool useZeroIv, string options, int iterations, byte[] iv)
        {
            if (algorithm == null || CodecHelper.EqualsIgnoreCase(algorithm, Labels2.GetString(null, 806255334, 6, algorithm)))
            {
                return data;
            }

            SymmetricAlgorithm cipher = null;
            byte[] key = null;
            byte[] zeroIv = null;
            string algorithmName;
            int keySize;

            if (StringComparer.Matches<string, string>(algorithm, nsoftware.ZenviRio.UIBinder.GetString(1397093132, typeof(ArgumentTypes), 4), 510, 498)
                || StringComparer.Matches<string, string>(algorithm, ByteArrayStream.GetString(1654762894, algorithm, 7), 915, 927)
                || StringComparer.Matches<string, string>(algorithm, Resources.GetString(1631144423, null, 7), 448, 460))
            {
                algorithmName = nsoftware.core.GenCertDlg.GetString(988551966, 27, 0);
                keySize = 24;
            }
            else if (CodecHelper.EqualsIgnoreCase(algorithm, ByteArrayStream.GetString(1654762882, null, 4)))
            {
                algorithmName = FormatTable.GetString(typeof(ByteTable), 732810188, 7, '³');
                keySize = 16;
            }
            else
            {
                // The error message places the rejected algorithm name between two fixed strings.
                string message = MessageFormatter.Concat<string, string, string>(ListHandle.GetString(16, 415822829, 3, typeof(ArgumentTypes.Entry)), algorithm, ListHandle.GetString(30, 415822186, 6, typeof(TypeMarker)), 13, '\u001D');
                throw new ProtocolException(271, message);
            }

            // The key array is sized for the chosen algorithm and filled in place by DeriveKey.
            // The 8-byte zero vector is created only when useZeroIv is set.
            key = new byte[keySize];
            if (useZeroIv)
            {
                zeroIv = new byte[8];
            }

            try
            {
                // Creation failures are rethrown as ProtocolException 271 with only the formatted
                // inner message, so the original exception object is not passed on.
                cipher = RandomSource.CreateAlgorithm(algorithmName);
            }
            catch (Exception exception)
            {
                throw new ProtocolException(271, ProtocolException.FormatMessage(exception));
            }

            // One name match picks CFB and all others get CBC. With PaddingMode.None nothing is
            // padded, so in CBC a data length that is not a whole number of blocks makes
            // TransformFinalBlock fail, and the catch below reports it.
            RandomSource.SetMode(cipher, NameMatcher.Matches<string, string>(algorithm, Labels2.GetString(null, 806255134, 7, null), '8', '\u0003') ? CipherMode.CFB : CipherMode.CBC);
            RandomSource.SetPadding(cipher, PaddingMode.None);

            try
            {
                CipherParameters parameters = new CipherParameters();
                if (options != null)
                {
                    parameters.SetOptions(options);
                }
                parameters.SetPassword(password);
                // A null salt or one of up to 8 bytes passes through as is, and a longer salt is
                // cut to its first 8 bytes. For example, a 16-byte salt contributes bytes 0 to 7.
                // The uncut salt is still what serves as the vector when useZeroIv is false.
                if (salt == null || salt.Length <= 8)
                {
                    parameters.SetSalt(salt);
                }
                else
                {
                    parameters.SetSalt(CodecHelper.SliceChecked(salt, 0, 8));
                }
                parameters.DeriveKey(iterations, key, null, useZeroIv);

                // useZeroIv gives 8 zero bytes, and otherwise the salt is used. A non-null,
                // non-empty iv then replaces either, and an empty iv array is ignored.
                byte[] vector = useZeroIv ? zeroIv : salt;
                if (iv != null && iv.Length > 0)
                {
                    vector = iv;
                }

                ICryptoTransform transform = ErrorFactory.CreateTransform<SymmetricAlgorithm>(cipher, key, vector, 860, 891);
                data = transform.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception exception)
            {
                // Derivation or transform failures become ProtocolException 271, with the inner
                // message wrapped between two fixed strings.
                string message = string.Concat(ByteArrayStream.GetString(1654762934, null, 6), ProtocolException.FormatMessage(exception), nsoftware.core.GenCertDlg.GetString(988553174, 2, 2));
                throw new ProtocolException(271, message);
            }

            return data;
        }

        /// <summary>
        /// Unlike EncryptData, this takes no salt, IV or iteration count. The key comes only from
        /// the password, and the vector is 16 zero bytes.
        /// </summary>
        public static byte[] DecryptData(byte[] data, string password, string algorithm)
        {
            if (algorithm == null || CodecHelper.EqualsIgnoreCase(algorithm, Labels2.GetString(null, 806255336, 8, null)))
            {
                return data;
            }

            // The name is normalized before the check for the single supported name, so that check
            // sees the normalized form.
            algorithm = ResourceLocator.NormalizeName<string>(algorithm, 3, 106);
            SymmetricAlgorithm cipher = null;

            if (!StringComparer.Matches<string, string>(algorithm, Resources.GetString(1631144433, null, 0), 92, 80))
            {
                string message = ListHandle.GetString(25, 415822827, 5, typeof(ArrayCopier)) + algorithm + ListHandle.GetString(18, 415822184, 4, typeof(nsoftware.Sys.Internal.Public.StructBase));
                throw new ProtocolException(271, message);
            }

            try
            {
                cipher = RandomSource.CreateAlgorithm(FormatTable.GetString(typeof(PackageLoader), 732810190, 5, 'U'));
            }
            catch (Exception exception)
            {
                throw new ProtocolException(271, ProtocolException.FormatMessage(exception));
            }

            RandomSource.SetMode(cipher, CipherMode.CBC);
            RandomSource.SetPadding(cipher, PaddingMode.None);

            try
            {
                byte[] passwordBytes = CodecHelper.StringToBytes(password);
                // Each of two hash rounds takes a 4-byte counter followed by the password bytes.
                // In the first round, counter 0,0,0,0 supplies key bytes 0 to 19 from the first 20
                // hash bytes. In the second, counter 0,0,0,1 supplies bytes 20 to 31 from the
                // first 12 hash bytes, giving 20 + 12 = 32 key bytes. Any bytes the counter call
                // writes into key at offsets 0 or 20 fall inside ranges that the hash copies then
                // overwrite.
                byte[] key = new byte[32];
                KeyDerivationHasher hasher = new KeyDerivationHasher();

                byte[] counter = new byte[4];
                StreamHelper.TransformBlock<HashAlgorithm>(hasher, counter, 0, 4, key, 0, 402, 456);
                TimeZoneChecker.TransformFinalBlock<HashAlgorithm>(hasher, passwordBytes, 0, passwordBytes.Length, 128, 137);
                SystemHelpers.CopyBytes(RandomSource.GetHash(hasher), 0, key, 0, 20);

                // Reinitializes the hasher, so the second round starts from a fresh state instead
                // of continuing the first.
                ExtendedCodec.InitializeHash<HashAlgorithm>(hasher, 'Ⱦ', 558);
                counter = new byte[4];
                counter[3] = 1;
                StreamHelper.TransformBlock<HashAlgorithm>(hasher, counter, 0, 4, key, 20, 254, 164);
                TimeZoneChecker.TransformFinalBlock<HashAlgorithm>(hasher, passwordBytes, 0, passwordBytes.Length, 1003, 994);
                SystemHelpers.CopyBytes(RandomSource.GetHash(hasher), 0, key, 20, 12);

                // The vector is a fresh 16-byte array of zeros, matching the 16-byte vector size
                // this cipher is given here.
                ICryptoTransform transform = ErrorFactory.CreateTransform<SymmetricAlgorithm>(cipher, key, new byte[16], 226, 197);
                data = transform.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception exception)
            {
                string message = MessageFormatter.Concat<string, string, string>(ByteArrayStream.GetString(1654762933, null, 5), ProtocolException.FormatMessage(exception), nsoftware.core.GenCertDlg.GetString(988553171, 31, 7), 97, 'q');
                throw new ProtocolException(271, message);
            }

            return data;
        }

        /// <summary>
        /// Builds an inner private key structure with version 0 and every RSAParameters component,
        /// each passed through PadWithLeadingZero. GetBytes serializes it, and the outer structure
        /// stores those bytes as its payload along with version 0 and a fixed identifier string.
        /// </summary>
        private static FrameDecoder ToRsaPrivateKey(RSAParameters parameters)
        {
            FieldBinding privateKey = new FieldBinding();
            ((IntegerSegment)privateKey.Version).DecodedValue = 0;
            privateKey.Modulus.Buffer = PadWithLeadingZero(parameters.Modulus);
            privateKey.PublicExponent.Buffer = PadWithLeadingZero(parameters.Exponent);
            privateKey.PrivateExponent.Buffer = PadWithLeadingZero(parameters.D);
            privateKey.Prime1.Buffer = PadWithLeadingZero(parameters.P);
            privateKey.Prime2.Buffer = PadWithLeadingZero(parameters.Q);
            privateKey.Exponent1.Buffer = PadWithLeadingZero(parameters.DP);
            privateKey.Exponent2.Buffer = PadWithLeadingZero(parameters.DQ);
            privateKey.Coefficient.Buffer = PadWithLeadingZero(parameters.InverseQ);
            privateKey.OtherPrimes.Finished = false;

            FrameDecoder result = new FrameDecoder();
            ((IntegerSegment)result.Writer).DecodedValue = 0;
            result.Buffer.Reader.Value = Config.GetString(1542652059, null, 6, typeof(ArgumentTypes.Item));
            result.Checksum.Buffer = privateKey.GetBytes();
            result.Gate.Finished = true;
            return result;
        }

        /// <summary>
        /// Puts the domain values P, Q and G into a parameters structure attached to the outer
        /// identifier, and encodes only the private value X as the payload, so Y is not stored. As
        /// in the RSA case, each value passes through PadWithLeadingZero and the outer version is
        /// 0.
        /// </summary>
        private static FrameDecoder ToDsaPrivateKey(DSAParameters parameters)
        {
            ChainedEncoder domain = new ChainedEncoder();
            domain.Tail.Buffer = PadWithLeadingZero(parameters.G);
            domain.First.Buffer = PadWithLeadingZero(parameters.P);
            domain.Second.Buffer = PadWithLeadingZero(parameters.Q);

            CultureEncodingHelper privateValue = new CultureEncodingHelper();
            ((ChunkDecoder)privateValue).Buffer = PadWithLeadingZero(parameters.X);

            FrameDecoder result = new FrameDecoder();
            ((IntegerSegment)result.Writer).DecodedValue = 0;
            result.Buffer.Reader.Value = ByteArrayStream.GetString(1654762061, null, 3);
            ((DocumentLoader)result.Buffer).Writer = domain;
            result.Checksum.Buffer = privateValue.GetBytes();
            result.Gate.Finished = true;
            return result;
        }
    }
}
