/*
 * Builds and checks signed certificate-style messages. ConvertKey fills a SignedMessage body with
 * a subject, serial number, validity span, an RSA or DSA public key and optional extensions. It
 * then signs the encoded body, either with that same key when no issuer is given or with a key
 * read from the issuer record. VerifyHash parses raw signed bytes and passes them to
 * VerifySignature, which picks RSA or DSA by the issuer record's count. CreateHashAlgorithm turns
 * a stored algorithm name into the hash object used for RSA signing and RSA verification.
 */
namespace Codec {
    internal sealed partial class CipherHelper {
        /// <summary>
        /// Expects key to be boxed RSAParameters or DSAParameters. The runtime type of key, not
        /// hashName, decides the key branch. When issuer is null the result is self-signed, so both
        /// the issuer names and the signing key come from subject and key.
        /// </summary>
        public static SignedMessage ConvertKey(object key, string subject, int serialNumber, int validDays, SecureRecord issuer, RecordList extensions, string hashName) {
            string algorithm = Config.GetText(1542652060, null, 1, typeof(PemReader));
            string signatureAlgorithm = (string)ParseValue(hashName);
            // A DSA key swaps both texts before any body field is set, so later comparisons
            // against algorithm route into the DSA branches. The name derived from hashName is
            // replaced, so hashName does not pick the DSA signature algorithm.
            if (key is System.Security.Cryptography.DSAParameters) {
                algorithm = ByteArrayStream.GetText(1654762056, null, 6);
                signatureAlgorithm = Resources.GetText(1631143450, null, 0);
            }

            GridRowCounter version = new GridRowCounter();
            // Stored as 2, which in X.509 numbering marks a version 3 body, the version that may
            // carry extensions.
            version.DecodedValue = 2;
            SignedMessage message = new SignedMessage();
            message.Body.Version.Number = version;
            message.Body.SerialNumber.Buffer = new DataSection(1, CodecHelper.IntToBytes(serialNumber)).GetEncoded();
            // With no issuer, the issuer names repeat the subject as a self-signed body needs.
            // Otherwise they are parsed from the issuer record's description text.
            if (issuer == null) {
                message.Body.Issuer.Names = ParseQuotedFields(subject);
            } else {
                message.Body.Issuer.Names = ParseQuotedFields(issuer.GetDescription2());
            }
            message.Body.Validity.NotBefore.Text = FormatDate(ChunkDecoder.GetTimestamp(126, 104));
            // A second timestamp is read for NotAfter rather than reusing the value written to
            // NotBefore.
            System.DateTime now = ChunkDecoder.GetTimestamp(428, 442);
            message.Body.Validity.NotAfter.Text = FormatDate(RecordModel.AddDays(ref now, validDays, 'Δ', 970));
            message.Body.Subject.Names = ParseQuotedFields(subject);

            byte[] data = null;
            if (StringComparer.AreEqual<string, string>(algorithm, Config.GetText(1542652063, null, 2, typeof(ChunkReader)), 1017, 1013)) {
                System.Security.Cryptography.RSAParameters rsa = (System.Security.Cryptography.RSAParameters)key;
                HeaderKind publicKey = new HeaderKind();
                publicKey.Exponent.Buffer = rsa.Exponent;
                publicKey.Modulus.Buffer = rsa.Modulus;
                data = publicKey.GetBytes();
                // The encoded key is copied one position right into an array one byte longer, so
                // index 0 stays zero. For example, 140 encoded bytes become a 141-byte KeyBits
                // buffer whose first byte is 0.
                byte[] keyBits = new byte[data.Length + 1];
                ArrayCopier.Copy(data, 0, keyBits, 1, data.Length);
                message.Body.PublicKeyInfo.Algorithm.Identifier.Value = Config.GetText(1542652060, null, 1, typeof(CodecFactory));
                message.Body.PublicKeyInfo.KeyBits.Buffer = keyBits;
                message.Body.PublicKeyInfo.PublicKey = publicKey;
                message.Body.SignatureAlgorithm.Identifier.Value = signatureAlgorithm;
            } else if (StringComparer.AreEqual<string, string>(algorithm, ByteArrayStream.GetText(1654762061, hashName, 3), 876, 864)) {
                // The DSA domain values G, P and Q go into the algorithm parameters and only Y
                // into the key bits. Each passes through PadWithLeadingZero first.
                System.Security.Cryptography.DSAParameters dsa = (System.Security.Cryptography.DSAParameters)key;
                ChainedEncoder parameters = new ChainedEncoder();
                parameters.Tail.Buffer = PadWithLeadingZero(dsa.G);
                parameters.First.Buffer = PadWithLeadingZero(dsa.P);
                parameters.Second.Buffer = PadWithLeadingZero(dsa.Q);
                FileNameSegment publicKey = new FileNameSegment();
                publicKey.Buffer = PadWithLeadingZero(dsa.Y);
                data = publicKey.GetBytes();
                byte[] keyBits = new byte[data.Length + 1];
                ArrayCopier.Copy(data, 0, keyBits, 1, data.Length);
                message.Body.PublicKeyInfo.Algorithm.Identifier.Value = ByteArrayStream.GetText(1654762061, subject, 3);
                message.Body.PublicKeyInfo.KeyBits.Buffer = keyBits;
                message.Body.PublicKeyInfo.PublicKey = publicKey;
                message.Body.PublicKeyInfo.Algorithm.Parameters = parameters;
                message.Body.SignatureAlgorithm.Identifier.Value = signatureAlgorithm;
            }

            // A null or empty extension list leaves the Extensions field as constructed.
            if (extensions != null && extensions.GetCount() > 0) {
                message.Body.Extensions.Finished = true;
                SectionInfo list = new SectionInfo();
                for (int i = 0; i < extensions.GetCount(); i++) {
                    MessagePart part = (MessagePart)extensions.GetItem(i);
                    EntryRecord entry = new EntryRecord();
                    entry.Id.Value = part.GetName();
                    entry.Content.Buffer = part.GetData();
                    // A marked part gets Critical.Finished set and a single 255 byte, the DER
                    // encoding of boolean true. An unmarked part only clears Finished and gets no
                    // buffer.
                    if (part.IsMarked()) {
                        entry.Critical.Finished = true;
                        entry.Critical.Buffer = new byte[] { 255 };
                    } else {
                        entry.Critical.Finished = false;
                    }
                    list.AddChild(entry);
                }
                message.Body.Extensions.Buffer = list.GetBytes();
            }

            // The signing key follows issuer. Null means the subject's own key signs, an issuer
            // count of 1 means an RSA key read from the issuer, and 2 means a DSA key.
            // VerifySignature makes the same choice by count.
            if (issuer == null) {
                if (StringComparer.AreEqual<string, string>(algorithm, Config.GetText(1542652057, null, 4, typeof(ArgumentTypes.Tag)), 169, 165)) {
                    message.SignatureAlgorithm.Identifier.Value = signatureAlgorithm;
                    RsaKeyHolder signer = new RsaKeyHolder();
                    KeyBlobWriter.ImportRsaParameters<System.Security.Cryptography.RSA>(signer, (System.Security.Cryptography.RSAParameters)key, 67, 116);
                    data = signer.SignData(message.Body.GetBytes(), CreateHashAlgorithm(signatureAlgorithm));
                } else if (StringComparer.AreEqual<string, string>(algorithm, ByteArrayStream.GetText(1654762061, null, 3), 3, 15)) {
                    message.SignatureAlgorithm.Identifier.Value = signatureAlgorithm;
                    global::DsaKeyHolder signer = new global::DsaKeyHolder();
                    signer.ImportParameters((System.Security.Cryptography.DSAParameters)key);
                    byte[] signature = signer.CreateSignature(message.Body.GetBytes());
                    Formatter value = new Formatter();
                    // The signature is split into R from bytes 0–19 and S from bytes 20–39,
                    // treating it as two 20-byte halves. VerifySignature joins them back in the
                    // same order.
                    value.R.Buffer = CodecHelper.SliceChecked(signature, 0, 20);
                    value.S.Buffer = CodecHelper.SliceChecked(signature, 20, 20);
                    data = value.GetBytes();
                }
            } else if (issuer.GetCount() == 1) {
                message.SignatureAlgorithm.Identifier.Value = signatureAlgorithm;
                System.Security.Cryptography.RSAParameters issuerKey = (System.Security.Cryptography.RSAParameters)ReadRsaKey(issuer);
                RsaKeyHolder signer = new RsaKeyHolder();
                KeyBlobWriter.ImportRsaParameters<System.Security.Cryptography.RSA>(signer, issuerKey, 244, 195);
                data = signer.SignData(message.Body.GetBytes(), CreateHashAlgorithm(signatureAlgorithm));
            } else if (issuer.GetCount() == 2) {
                message.SignatureAlgorithm.Identifier.Value = signatureAlgorithm;
                System.Security.Cryptography.DSAParameters issuerKey = (System.Security.Cryptography.DSAParameters)ReadDsaKey(issuer);
                global::DsaKeyHolder signer = new global::DsaKeyHolder();
                signer.ImportParameters(issuerKey);
                byte[] signature = signer.CreateSignature(message.Body.GetBytes());
                Formatter value = new Formatter();
                value.R.Buffer = CodecHelper.SliceChecked(signature, 0, 20);
                value.S.Buffer = CodecHelper.SliceChecked(signature, 20, 20);
                data = value.GetBytes();
            }

            // Like KeyBits, the signature gets a zero leading byte. VerifySignature drops this
            // byte for RSA and starts reading at offset 1 for DSA.
            byte[] signatureBits = new byte[data.Length + 1];
            ArrayCopier.Copy(data, 0, signatureBits, 1, data.Length);
            message.Signature.Buffer = signatureBits;
            return message;
        }

        /// <summary>
        /// Parses the signed bytes and wraps issuerData in a SecureRecord, so the result is exactly
        /// VerifySignature's for those two objects.
        /// </summary>
        public static bool VerifyHash(byte[] signedData, byte[] issuerData) {
            IntLookup parsed = new IntLookup();
            parsed.Parse(signedData);
            return VerifySignature(parsed.Message, new SecureRecord(issuerData));
        }

        public static bool VerifySignature(SignedMessage message, SecureRecord issuer) {
            // Issuer count 1 is treated as RSA and 2 as DSA, matching how ConvertKey signs. Any
            // other count returns false without checking anything.
            if (issuer.GetCount() == 1) {
                System.Security.Cryptography.RSAParameters parameters = (System.Security.Cryptography.RSAParameters)ReadRsaKey(issuer);
                RsaKeyHolder verifier = new RsaKeyHolder();
                KeyBlobWriter.ImportRsaParameters<System.Security.Cryptography.RSA>(verifier, parameters, 862, 873);
                // The hash is chosen from the algorithm name stored in the message, and the first
                // signature byte is skipped. For example, a 257-byte buffer yields a 256-byte
                // signature.
                return verifier.VerifyData(message.Body.GetBytes(), CreateHashAlgorithm(message.SignatureAlgorithm.Identifier.Value), CodecHelper.SliceChecked(message.Signature.Buffer, 1, message.Signature.Buffer.Length - 1));
            }
            if (issuer.GetCount() == 2) {
                System.Security.Cryptography.DSAParameters parameters = (System.Security.Cryptography.DSAParameters)ReadDsaKey(issuer);
                global::DsaKeyHolder verifier = new global::DsaKeyHolder();
                verifier.ImportParameters(parameters);
                Formatter value = new Formatter();
                // R and S are read starting at offset 1, past the leading byte, then concatenated
                // R first into the raw form the DSA verifier takes.
                value.ReadChunk(message.Signature.Buffer, 1);
                byte[] signature = new byte[value.R.Buffer.Length + value.S.Buffer.Length];
                ArrayCopier.Copy(value.R.Buffer, 0, signature, 0, value.R.Buffer.Length);
                ArrayCopier.Copy(value.S.Buffer, 0, signature, value.R.Buffer.Length, value.S.Buffer.Length);
                return verifier.VerifySignature(message.Body.GetBytes(), signature);
            }
            return false;
        }

        /// <summary>
        /// Compares name against each known text in order and returns a new instance of the first
        /// match; one branch accepts either of two names for the same type. An unmatched name
        /// throws CryptographicException, so signing or RSA verification with an unknown name fails
        /// before any signature work.
        /// </summary>
        private static System.Security.Cryptography.HashAlgorithm CreateHashAlgorithm(string name) {
            // Held as IDisposable and cast on return, so every type assigned below must derive
            // from HashAlgorithm or the cast throws InvalidCastException.
            System.IDisposable hash;
            if (StringComparer.AreEqual<string, string>(name, Resources.GetText(1631143931, name, 1), 23, 27)) {
                hash = new Md5Hash();
            } else if (StringComparer.AreEqual<string, string>(name, ExceptionFormatter.GetText(1743225439, 4, 0, 10), 12, 0)) {
                hash = new Sha1Hash();
            } else if (StringComparer.AreEqual<string, string>(name, Config.GetText(1542653376, null, 3, typeof(Sha1Provider)), 64, 76)
                || StringComparer.AreEqual<string, string>(name, Labels2.GetText(null, 806254489, 2, name), 488, 484)) {
                hash = new KeyDerivationHasher();
            } else if (StringComparer.AreEqual<string, string>(name, ListHandle.GetText(0, 415823521, 1, typeof(HashNameSource)), 336, 348)) {
                hash = new Md5Provider();
            } else if (StringComparer.AreEqual<string, string>(name, Resources.GetText(1631143826, null, 7), 871, 875)) {
                hash = new Sha1Provider();
            } else if (StringComparer.AreEqual<string, string>(name, ErrorFactory.GetText(8, 1004557250, typeof(StringSource)), 440, 436)) {
                hash = new Sha512Provider();
            } else if (StringComparer.AreEqual<string, string>(name, ExceptionFormatter.GetText(1743225466, 0, 2, 1), 782, 770)) {
                hash = new Sha256Provider();
            } else {
                throw new System.Security.Cryptography.CryptographicException(ListHandle.GetText(29, 415823029, 3, typeof(AlgorithmNameSource)));
            }
            return (System.Security.Cryptography.HashAlgorithm)hash;
        }
    }
}
