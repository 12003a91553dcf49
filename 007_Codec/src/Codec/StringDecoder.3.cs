/*
 * Turns encoded or encrypted input into plain bytes, and packs RSA and DSA key parameters into one
 * key-info structure. DecodeBlob finds a pattern in the text form of the input, base64-decodes one
 * captured group and passes the result to Unwrap. TransformWithCipher picks a key length and
 * algorithm from a cipher name, derives the key from a password and decrypts. DeriveAndDecrypt
 * builds its key from two SHA-1 digests instead. Each creation, derivation or decryption failure
 * is rethrown as a WrappedException with code 271.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed partial class StringDecoder
    {
        /// <summary>
        /// When the pattern matches, capture group 9 is base64-decoded and unwrapped. With no
        /// match, the same input array is returned untouched.
        /// </summary>
        protected internal static byte[] DecodeBlob(byte[] data)
        {
            Matcher match = PrimaryKeyword.Search(ByteEncoder.ToText(data));
            if (match.HasMatch())
            {
                return Unwrap(ByteEncoder.FromBase64(match.GetGroup(9)));
            }
            return data;
        }

        /// <summary>
        /// Input that passes ByteEncoder.Check is returned as is. Anything else goes through
        /// ByteEncoder.Convert with mode 1.
        /// </summary>
        public static byte[] Unwrap(byte[] data)
        {
            if (!ByteEncoder.Check(data))
            {
                data = ByteEncoder.Convert(1, data);
            }
            return data;
        }

        /// <summary>
        /// Uses no hash algorithm, zero iterations and no explicit IV, so the IV comes only from
        /// ivBytes or the default IV.
        /// </summary>
        public static byte[] Transform(byte[] data, string password, string cipherName, byte[] ivBytes, bool useDefaultIv)
        {
            return TransformWithCipher(data, password, cipherName, ivBytes, useDefaultIv, null, 0, null);
        }

        public static byte[] TransformWithCipher(byte[] data, string password, string cipherName, byte[] ivBytes, bool useDefaultIv, string hashAlgorithm, int iterations, byte[] explicitIv)
        {
            // A null cipher name, or one equal to the looked-up name ignoring case, means no
            // decryption, and the input array is returned.
            if (cipherName == null || ByteEncoder.EqualsIgnoreCase(cipherName, ArrayHelper.GetString(1387975465, 26, 6)))
            {
                return data;
            }

            SymmetricAlgorithm algorithm = null;
            byte[] key = null;
            byte[] defaultIv = null;
            // This default algorithm name is kept by the first branch; the second and third
            // branches replace it.
            string algorithmName = ErrorMessages.GetString('ª', 6, 2043365933, 2);
            int keyLength = 0;

            // The key length follows the matched name: 16 bytes in the first and third branches,
            // 24 in the second.
            if (ControlUtilities.TextMatches<string, string>(cipherName, ArrayHelper.GetString(1387975476, 13, 2), 985, 'Γ'))
            {
                keyLength = 16;
            }
            else if (ControlUtilities.TextMatches<string, string>(cipherName, StringHelper.GetString(695702887, 8, 'þ', 5), 447, 'ǵ')
                || ControlUtilities.TextMatches<string, string>(cipherName, HostResolver.DecodeString(typeof(RecordEncoder), 1792543267, 3, null), 778, '̀'))
            {
                algorithmName = ResourceLoader.DecryptString(8, hashAlgorithm, 3, 813306362);
                keyLength = 24;
            }
            else if (ByteEncoder.EqualsIgnoreCase(cipherName, ResourceLookup.GetString(1476010719, null, 2)))
            {
                algorithmName = ResourceLookup.GetString(1476011146, null, 3);
                keyLength = 16;
            }
            else
            {
                // An unrecognised cipher name throws before any key or algorithm is created. The
                // message embeds the name.
                string unsupported = CertManagerBridge.BuildConcatenatedString<string, string, string>(PacketSerializer.LookupString('X', 5, 60406414, 1), cipherName, ResourceLoader.DecryptString(7, hashAlgorithm, 11, 813307016), 910, 956);
                throw new WrappedException(271, unsupported);
            }

            // The key array is sized here and filled in place by the deriver. The default IV is
            // eight zero bytes.
            key = new byte[keyLength];
            if (useDefaultIv)
            {
                defaultIv = new byte[8];
            }

            try
            {
                // Any exception while creating the algorithm is rethrown with code 271 and the
                // original message text.
                algorithm = BigNumberHelper.CreateAlgorithm(algorithmName) as SymmetricAlgorithm;
            }
            catch (Exception exception)
            {
                throw new WrappedException(271, WrappedException.GetMessageText(exception));
            }

            // CFB is used only when the name matches a second looked-up name. Every other accepted
            // name runs in CBC.
            BigNumberHelper.SetMode(algorithm, TextComparer.Matches<string, string>(cipherName, ArgumentErrors.GetString(null, 6, 1955132172, '·'), 'Ĥ', 'ł') ? CipherMode.CFB : CipherMode.CBC);
            BigNumberHelper.SetPadding(algorithm, PaddingMode.None);

            try
            {
                KeyDeriver deriver = new KeyDeriver();
                if (hashAlgorithm != null)
                {
                    deriver.SetHashAlgorithm(hashAlgorithm);
                }
                deriver.SetPassword(password);
                // The salt is at most eight bytes. For a 16-byte ivBytes, only bytes 0 to 7 are
                // used. A null ivBytes passes null.
                if (ivBytes == null || ivBytes.Length <= 8)
                {
                    deriver.SetSalt(ivBytes);
                }
                else
                {
                    deriver.SetSalt(ByteEncoder.Slice(ivBytes, 0, 8));
                }
                // The iteration count and the useDefaultIv flag go to the deriver along with the
                // key buffer it fills.
                deriver.DeriveKey(iterations, key, null, useDefaultIv);

                // The IV is chosen in this order. A non-empty explicitIv always wins. Otherwise
                // the zero default IV is used when useDefaultIv is set, else ivBytes. For example,
                // useDefaultIv true with a 16-byte explicitIv uses the explicitIv.
                byte[] iv = useDefaultIv ? defaultIv : ivBytes;
                if (explicitIv != null && explicitIv.Length > 0)
                {
                    iv = explicitIv;
                }

                ICryptoTransform decryptor = (ICryptoTransform)ChunkDecoder.CreateDecryptorFor<SymmetricAlgorithm>(algorithm, key, iv, '\u0086', 254);
                // The whole buffer is decrypted in one final call, and the result replaces data.
                data = decryptor.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception exception)
            {
                // Failures in derivation or decryption are wrapped with code 271. The inner
                // message is framed by two looked-up strings.
                string message = PacketSerializer.LookupString('¾', 2, 60406344, 14) + WrappedException.GetMessageText(exception) + ChunkWriter.GetString(1L, 85629894, 4, 18);
                throw new WrappedException(271, message);
            }

            return data;
        }

        /// <summary>
        /// The name is normalised and must match exactly one accepted name. Unlike
        /// TransformWithCipher, the key comes from SHA-1 over a counter and the password, with no
        /// salt or iterations.
        /// </summary>
        public static byte[] DeriveAndDecrypt(byte[] data, string password, string cipherName)
        {
            if (cipherName == null || ByteEncoder.EqualsIgnoreCase(cipherName, ArrayHelper.GetString(1387975463, 25, 8)))
            {
                return data;
            }

            cipherName = EventStreamWriter.NormalizeText<string>(cipherName, 'ʁ', 694);
            if (!ControlUtilities.TextMatches<string, string>(cipherName, HostResolver.DecodeString(typeof(Sha384Hasher), 1792543289, 8, null), 915, 'ϙ'))
            {
                string unsupported = PacketSerializer.LookupString('2', 2, 60406409, 21) + cipherName + ResourceLoader.DecryptString(5, cipherName, 19, 813307018);
                throw new WrappedException(271, unsupported);
            }

            SymmetricAlgorithm algorithm;
            try
            {
                algorithm = BigNumberHelper.CreateAlgorithm(ResourceLookup.GetString(1476011149, null, 4)) as SymmetricAlgorithm;
            }
            catch (Exception exception)
            {
                throw new WrappedException(271, WrappedException.GetMessageText(exception));
            }

            BigNumberHelper.SetMode(algorithm, CipherMode.CBC);
            BigNumberHelper.SetPadding(algorithm, PaddingMode.None);

            try
            {
                // The 32-byte key is built from two digests. The first hashes counter 00 00 00 00
                // then the password, and its 20 bytes fill key[0..20].
                byte[] passwordBytes = ByteEncoder.GetBytes(password);
                byte[] key = new byte[32];
                HashAlgorithm sha1 = new Sha1Digest();

                byte[] counter = new byte[4];
                ChecksumCodec.HashBlock<HashAlgorithm>(sha1, counter, 0, 4, key, 0, 750, 727);
                DesBlockProcessor.TransformLastBlock<HashAlgorithm>(sha1, passwordBytes, 0, passwordBytes.Length, 'γ', 998);
                RuntimeUtils.CopyBytes(BigNumberHelper.GetHash(sha1), 0, key, 0, 20);

                // The hash is reset before the second pass. Counter 00 00 00 01 then the password
                // gives a digest whose first 12 bytes fill key[20..32], since 20 + 12 = 32.
                ArgumentErrors.ResetHash<HashAlgorithm>(sha1, 722, 680);
                counter = new byte[4];
                counter[3] = 1;
                ChecksumCodec.HashBlock<HashAlgorithm>(sha1, counter, 0, 4, key, 20, 594, 619);
                DesBlockProcessor.TransformLastBlock<HashAlgorithm>(sha1, passwordBytes, 0, passwordBytes.Length, 'ɽ', 552);
                RuntimeUtils.CopyBytes(BigNumberHelper.GetHash(sha1), 0, key, 20, 12);

                // The IV is sixteen zero bytes.
                ICryptoTransform decryptor = (ICryptoTransform)ChunkDecoder.CreateDecryptorFor<SymmetricAlgorithm>(algorithm, key, new byte[16], 'ǉ', 433);
                data = decryptor.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception exception)
            {
                string message = CertManagerBridge.BuildConcatenatedString<string, string, string>(PacketSerializer.LookupString('½', 8, 60406338, 14), WrappedException.GetMessageText(exception), ChunkWriter.GetString(5L, 85629894, 4, 10), 114, 64);
                throw new WrappedException(271, message);
            }

            return data;
        }

        /// <summary>
        /// Each of the eight RSA integers is stored with PrependHeaderByte. Version is 0 and the
        /// other-prime-infos element is marked not ready. The serialized RSA structure becomes the
        /// trailer of a key info whose version is 0, with a looked-up algorithm identifier.
        /// </summary>
        private static BlockDecoder2 ConvertRsaKey(RSAParameters parameters)
        {
            RsaKeyStructure rsaKey = new RsaKeyStructure();
            rsaKey.Version.Value = 0;
            rsaKey.Modulus.buffer = PrependHeaderByte(parameters.Modulus);
            rsaKey.PublicExponent.buffer = PrependHeaderByte(parameters.Exponent);
            rsaKey.PrivateExponent.buffer = PrependHeaderByte(parameters.D);
            rsaKey.Prime1.buffer = PrependHeaderByte(parameters.P);
            rsaKey.Prime2.buffer = PrependHeaderByte(parameters.Q);
            rsaKey.Exponent1.buffer = PrependHeaderByte(parameters.DP);
            rsaKey.Exponent2.buffer = PrependHeaderByte(parameters.DQ);
            rsaKey.Coefficient.buffer = PrependHeaderByte(parameters.InverseQ);
            rsaKey.OtherPrimeInfos.ready = false;

            BlockDecoder2 keyInfo = new BlockDecoder2();
            keyInfo.HeaderReader.Value = 0;
            keyInfo.BodyReader.Algorithm.Identifier = ChunkWriter.GetString(12L, 85630778, 3, 21);
            keyInfo.TrailerReader.buffer = rsaKey.GetBytes();
            keyInfo.ChecksumReader.ready = true;
            return keyInfo;
        }

        /// <summary>
        /// G, P and Q are placed in the Buffer, Reader and Writer fields in that order. Unlike the
        /// RSA path, these domain parameters are attached as algorithm parameters. The private
        /// value X alone is serialized as the trailer.
        /// </summary>
        private static BlockDecoder2 ConvertDsaKey(DSAParameters parameters)
        {
            FrameEncoder domain = new FrameEncoder();
            domain.Buffer.buffer = PrependHeaderByte(parameters.G);
            domain.Reader.buffer = PrependHeaderByte(parameters.P);
            domain.Writer.buffer = PrependHeaderByte(parameters.Q);

            IntegerElement privateValue = new IntegerElement();
            privateValue.buffer = PrependHeaderByte(parameters.X);

            BlockDecoder2 keyInfo = new BlockDecoder2();
            keyInfo.HeaderReader.Value = 0;
            keyInfo.BodyReader.Algorithm.Identifier = StringFactory.GetString(7, 766306071, null);
            keyInfo.BodyReader.Parameters = domain;
            keyInfo.TrailerReader.buffer = privateValue.GetBytes();
            keyInfo.ChecksumReader.ready = true;
            return keyInfo;
        }
    }
}
