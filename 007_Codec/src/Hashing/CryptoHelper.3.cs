/*
 * Builds and checks signed certificate-style structures from RSA or DSA key parameters.
 * BuildSignedMessage fills the to-be-signed part of a PageSerializer (version, serial, issuer,
 * validity, subject, public key, extensions). It signs that part's encoded bytes with the signer's
 * key, or with the subject key itself when no usable signer is given, and stores the signature
 * behind a leading zero byte. VerifyHash parses raw bytes back into a PageSerializer and hands it
 * to VerifySignature, which re-encodes the same part and checks it against the stored signature.
 * CreateHashAlgorithm turns an algorithm name into the hash object used for signing and for RSA
 * verification.
 */
namespace Hashing
{
    using System;
    using System.Security.Cryptography;

    internal sealed partial class CryptoHelper
    {
        /// <summary>
        /// Fills every field of message.Pages before any signing branch runs, because the signature
        /// covers message.Pages.GetBytes(). A field set after signing would not be covered.
        /// </summary>
        public static PageSerializer BuildSignedMessage(object key, string subjectName, int serialNumber, int validDays, CryptoRecord signer, ItemList extensions, string hashName)
        {
            string keyAlgorithm = ByteStringFactory.DecodeString(null, 0, null, 755724131);
            string hashAlgorithm = UnquoteField(hashName);
            // For a DSA key both tags are replaced by fixed values, so hashName is ignored; only
            // non-DSA keys use the unquoted hashName.
            if (key is DSAParameters)
            {
                keyAlgorithm = NativeHandle.DecodeString(1883256164, null, 5);
                hashAlgorithm = CbcCipher.DecodeString(8, '\u0013', 1103844491);
            }

            CertificateContext context = new CertificateContext();
            context.Value = 2;
            PageSerializer message = new PageSerializer();
            message.Pages.Version.Content = context;
            // The 32-bit serial goes through Transcoder.ToBytes32 and a BigNumber, and the
            // BigNumber's byte array becomes the serial field.
            message.Pages.SerialNumber.buffer = new BigNumber(1, Transcoder.ToBytes32(serialNumber)).ToByteArray();
            // With a signer the issuer name comes from the signer's source name; without one the
            // subject name is also used as issuer, making the result self-issued.
            if (signer != null)
            {
                message.Pages.Issuer.Name = ParseConfigLine(signer.GetSourceName());
            }
            else
            {
                message.Pages.Issuer.Name = ParseConfigLine(subjectName);
            }

            message.Pages.Validity.NotBefore.Name = FormatTimestamp(ClockResolver.ResolveTime('ί', 924));
            DateTime expiry = ClockResolver.ResolveTime('Έ', 955);
            // NotAfter is a separately resolved time moved forward by validDays through AddDaysTo;
            // with validDays 365 it lands 365 days after that time.
            message.Pages.Validity.NotAfter.Name = FormatTimestamp(MixedSegment.AddDaysTo(ref expiry, validDays, 764, 737));
            message.Pages.Subject.Name = ParseConfigLine(subjectName);

            byte[] encoded = null;
            // keyAlgorithm decides how the subject public key is encoded. This branch casts key to
            // RSAParameters and stores modulus and exponent; if the key is not RSAParameters the
            // cast throws InvalidCastException.
            if (MessageDecoder.ValuesEqual<string, string>(keyAlgorithm, ByteStringFactory.DecodeString(null, 8, null, 755724139), 783, 865))
            {
                RSAParameters rsaKey = (RSAParameters)key;
                HeaderReader publicKey = new HeaderReader();
                publicKey.Payload.buffer = rsaKey.Exponent;
                publicKey.Header.buffer = rsaKey.Modulus;
                encoded = publicKey.GetBytes();
                // The array is one byte longer than the encoding and the copy starts at index 1,
                // so byte 0 stays zero. VerifySignature skips the same leading byte on the
                // signature field.
                byte[] keyBits = new byte[encoded.Length + 1];
                ConversionHelpers.CopyArrays(encoded, 0, keyBits, 1, encoded.Length);
                message.Pages.PublicKeyInfo.Algorithm.Identifier.Oid = ByteStringFactory.DecodeString(null, 5, null, 755724134);
                message.Pages.PublicKeyInfo.KeyBits.buffer = keyBits;
                message.Pages.PublicKeyInfo.Key = publicKey;
                message.Pages.SignatureAlgorithm.Identifier.Oid = hashAlgorithm;
            }
            else if (MessageDecoder.ValuesEqual<string, string>(keyAlgorithm, NativeHandle.DecodeString(1883256165, null, 4), 514, 620))
            {
                DSAParameters dsaKey = (DSAParameters)key;
                StreamDecoder2 parameters = new StreamDecoder2();
                // The DSA domain values G, P and Q go into the algorithm parameters, and Y becomes
                // the public key; each passes through AppendNullTerminator first.
                parameters.Footer.buffer = AppendNullTerminator(dsaKey.G);
                parameters.Header.buffer = AppendNullTerminator(dsaKey.P);
                parameters.Body.buffer = AppendNullTerminator(dsaKey.Q);
                CalendarSegment publicKey = new CalendarSegment();
                publicKey.buffer = AppendNullTerminator(dsaKey.Y);
                encoded = publicKey.GetBytes();
                byte[] keyBits = new byte[encoded.Length + 1];
                ConversionHelpers.CopyArrays(encoded, 0, keyBits, 1, encoded.Length);
                message.Pages.PublicKeyInfo.Algorithm.Identifier.Oid = NativeHandle.DecodeString(1883256166, null, 7);
                message.Pages.PublicKeyInfo.KeyBits.buffer = keyBits;
                message.Pages.PublicKeyInfo.Key = publicKey;
                message.Pages.PublicKeyInfo.Algorithm.Parameters = parameters;
                message.Pages.SignatureAlgorithm.Identifier.Oid = hashAlgorithm;
            }

            // The extensions block is written only when the list has items; a null or empty list
            // leaves it unset.
            if (extensions != null && extensions.CountItems() > 0)
            {
                message.Pages.Extensions.Final = true;
                GroupSerializer group = new GroupSerializer();
                for (int index = 0; index < extensions.CountItems(); index++)
                {
                    // Every item must be a BinaryPayloadRecord, otherwise the cast throws
                    // InvalidCastException. The record's display string serves as the entry's
                    // identifier and its payload as the entry's value.
                    BinaryPayloadRecord record = (BinaryPayloadRecord)extensions.FetchItem(index);
                    string oid = record.ToDisplayString();
                    RecordWriter2 entry = new RecordWriter2();
                    entry.reader.Oid = oid;
                    entry.scanner.buffer = record.GetPayload();
                    // Flagged records get Final set and a single 255 byte in parser; unflagged
                    // ones only clear Final and leave parser's buffer unset.
                    if (record.GetIsFlagged())
                    {
                        entry.parser.Final = true;
                        entry.parser.buffer = new byte[] { 255 };
                    }
                    else
                    {
                        entry.parser.Final = false;
                    }

                    group.AddChild(entry);
                }

                message.Pages.Extensions.buffer = group.GetBytes();
            }

            // The signer's RunStateMachine result picks the signing key type: 1 reads RSA
            // parameters through ReadValue, 2 reads DSA parameters through ConvertKeyToParameters.
            // Any other result falls through to signing with the subject key.
            if (signer != null && signer.RunStateMachine() == 1)
            {
                message.Counter.Identifier.Oid = hashAlgorithm;
                RSAParameters signerKey = (RSAParameters)ReadValue(signer);
                PkcsRsaProvider rsa = new PkcsRsaProvider();
                DerCodec.ImportRsaKey<RSA>(rsa, signerKey, 541, 'ɳ');
                // message.Pages.GetBytes() encodes the to-be-signed part here, so the version,
                // serial, names, validity, key and extensions set above are all covered.
                encoded = rsa.SignHash(message.Pages.GetBytes(), CreateHashAlgorithm(hashAlgorithm));
            }
            else if (signer != null && signer.RunStateMachine() == 2)
            {
                message.Counter.Identifier.Oid = hashAlgorithm;
                DSAParameters signerKey = (DSAParameters)ConvertKeyToParameters(signer);
                DsaAlgorithmHolder dsa = new DsaAlgorithmHolder();
                dsa.ImportParameters(signerKey);
                byte[] signature = dsa.CreateSignature(message.Pages.GetBytes());
                UpperCaseWriter pair = new UpperCaseWriter();
                // The DSA signature is split at byte 20 into two values. A 40-byte signature
                // yields bytes 0–19 as First and bytes 20–39 as Second, which VerifySignature
                // joins again in that order.
                pair.First.buffer = Transcoder.Slice(signature, 0, 20);
                pair.Second.buffer = Transcoder.Slice(signature, 20, 20);
                encoded = pair.GetBytes();
            }
            else if (MessageDecoder.ValuesEqual<string, string>(keyAlgorithm, ByteStringFactory.DecodeString(null, 1, null, 755724130), 822, 856))
            {
                message.Counter.Identifier.Oid = hashAlgorithm;
                PkcsRsaProvider rsa = new PkcsRsaProvider();
                DerCodec.ImportRsaKey<RSA>(rsa, (RSAParameters)key, 386, 'Ǭ');
                encoded = rsa.SignHash(message.Pages.GetBytes(), CreateHashAlgorithm(hashAlgorithm));
            }
            else if (MessageDecoder.ValuesEqual<string, string>(keyAlgorithm, NativeHandle.DecodeString(1883256165, null, 4), 821, 859))
            {
                message.Counter.Identifier.Oid = hashAlgorithm;
                DsaAlgorithmHolder dsa = new DsaAlgorithmHolder();
                dsa.ImportParameters((DSAParameters)key);
                byte[] signature = dsa.CreateSignature(message.Pages.GetBytes());
                UpperCaseWriter pair = new UpperCaseWriter();
                pair.First.buffer = Transcoder.Slice(signature, 0, 20);
                pair.Second.buffer = Transcoder.Slice(signature, 20, 20);
                encoded = pair.GetBytes();
            }

            // The chosen signature encoding gets the same leading zero byte as the public key bits
            // before being stored in message.Writer.
            byte[] signatureBits = new byte[encoded.Length + 1];
            ConversionHelpers.CopyArrays(encoded, 0, signatureBits, 1, encoded.Length);
            message.Writer.buffer = signatureBits;
            return message;
        }

        /// <summary>
        /// Parses the raw bytes into a ChainedPageHandler and verifies its Primary message against
        /// a CryptoRecord built from publicKey.
        /// </summary>
        public static bool VerifyHash(byte[] certificate, byte[] publicKey)
        {
            ChainedPageHandler handler = new ChainedPageHandler();
            handler.Consume(certificate);
            return VerifySignature(handler.Primary, new CryptoRecord(publicKey));
        }

        /// <summary>
        /// Returns false for any key whose RunStateMachine result is neither 1 (RSA) nor 2 (DSA).
        /// </summary>
        public static bool VerifySignature(PageSerializer message, CryptoRecord key)
        {
            if (key.RunStateMachine() == 1)
            {
                RSAParameters parameters = (RSAParameters)ReadValue(key);
                PkcsRsaProvider rsa = new PkcsRsaProvider();
                DerCodec.ImportRsaKey<RSA>(rsa, parameters, 85, ';');
                // The hash named in message.Counter is rebuilt from its name, and the signature
                // passed in is message.Writer's buffer minus its first byte.
                return rsa.VerifyHash(message.Pages.GetBytes(), CreateHashAlgorithm(message.Counter.Identifier.Oid), Transcoder.Slice(message.Writer.buffer, 1, message.Writer.buffer.Length - 1));
            }

            if (key.RunStateMachine() == 2)
            {
                DSAParameters parameters = (DSAParameters)ConvertKeyToParameters(key);
                DsaAlgorithmHolder dsa = new DsaAlgorithmHolder();
                dsa.ImportParameters(parameters);
                UpperCaseWriter pair = new UpperCaseWriter();
                // DecodeAt starts at offset 1 to skip the leading zero byte. The two decoded
                // values are then concatenated, First before Second, to rebuild the flat signature
                // DSA verification expects.
                pair.DecodeAt(message.Writer.buffer, 1);
                byte[] signature = new byte[pair.First.buffer.Length + pair.Second.buffer.Length];
                ConversionHelpers.CopyArrays(pair.First.buffer, 0, signature, 0, pair.First.buffer.Length);
                ConversionHelpers.CopyArrays(pair.Second.buffer, 0, signature, pair.First.buffer.Length, pair.Second.buffer.Length);
                return dsa.VerifySignature(message.Pages.GetBytes(), signature);
            }

            return false;
        }

        /// <summary>
        /// Tests the name against a fixed sequence of names and returns a new hash object for the
        /// first match.
        /// </summary>
        private static HashAlgorithm CreateHashAlgorithm(string name)
        {
            if (MessageDecoder.ValuesEqual<string, string>(name, CbcCipher.DecodeString(7, '\u0093', 1103843775), 8, 102))
            {
                return new LegacyDigest();
            }

            if (MessageDecoder.ValuesEqual<string, string>(name, StringTable.DecodeString(2, name, 730697137), 63, 81))
            {
                return new LegacyDigest2();
            }

            // Either of two names selects Sha1Managed.
            if (MessageDecoder.ValuesEqual<string, string>(name, ByteStringFactory.DecodeString(null, 7, null, 755722995), 891, 789)
                || MessageDecoder.ValuesEqual<string, string>(name, NativeHandle.DecodeString(1883254951, null, 5), 592, 574))
            {
                return new Sha1Managed();
            }

            if (MessageDecoder.ValuesEqual<string, string>(name, BlobReaderBase.DecodeString(1284321063, 2, name), 856, 822))
            {
                return new Sha256Algorithm();
            }

            if (MessageDecoder.ValuesEqual<string, string>(name, CbcCipher.DecodeString(1, '\u009B', 1103843794), 793, 887))
            {
                return new Sha384Hash();
            }

            if (MessageDecoder.ValuesEqual<string, string>(name, ErrorMessages.DecodeString(null, 92631544, 7), 544, 590))
            {
                return new Sha512();
            }

            if (name.Equals(StringTable.DecodeString(8, null, 730697186)))
            {
                return new Digest224();
            }

            // An unmatched name throws CryptographicException, so BuildSignedMessage and
            // VerifySignature fail for an unmatched name instead of using some other hash.
            throw new CryptographicException(BlobReaderBase.DecodeString(1284320993, 1, null));
        }
    }
}
