/*
 * Builds, signs and checks certificate structures from RSA or DSA keys. CreateCertificate fills
 * the Primary section with the version, serial, names, validity, public key and optional
 * extensions, and then signs the encoding of Primary. It signs with the issuer's key when an
 * issuer record is given, or with the certificate's own key otherwise. VerifySignature repeats the
 * same split on the issuer record and checks the stored signature against a fresh encoding of
 * Primary. CreateHashAlgorithm serves both paths by turning the algorithm name stored in the
 * certificate into a hasher.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed partial class CryptoHelper
    {
        public static ChunkReader CreateCertificate(object key, string subject, int serialNumber, int validDays, DataRecord issuer, EntryCollection extensions, string signatureAlgorithm)
        {
            // These defaults apply to any key that is not DSAParameters. The comparisons below
            // then choose which branch casts the key to RSAParameters.
            string keyAlgorithm = ErrorText.Get(null, 7, 1757175694);
            string algorithmName = NormalizeText(signatureAlgorithm);
            // A DSA key replaces both the key algorithm and the signature algorithm name, so a
            // signatureAlgorithm argument passed with a DSA key is ignored.
            if (key is DSAParameters)
            {
                keyAlgorithm = ErrorText.Get(null, 6, 1757175718);
                algorithmName = StringDecoder2.Decode(857407690, '¯', 5);
            }

            PacketWriter version = new PacketWriter();
            version.Number = 2;
            ChunkReader certificate = new ChunkReader();
            certificate.Primary.Version.Content = version;
            // The integer serial is turned into bytes and wrapped in a BigNumber whose first
            // argument is 1. The byte array that BigNumber produces is what gets stored.
            certificate.Primary.SerialNumber.Value = new BigNumber(1, StringUtil.ToBytes(serialNumber)).ToByteArray();
            // With no issuer, the issuer name is the subject itself, which makes the certificate
            // self-issued. It is then signed below with its own key.
            if (issuer != null)
            {
                certificate.Primary.Issuer.Name = ParseDocument(issuer.GetTitle());
            }
            else
            {
                certificate.Primary.Issuer.Name = ParseDocument(subject);
            }
            certificate.Primary.Validity.NotBefore.Time = FormatTimestamp(HashStage.GetUtcTimestamp(491, 420));
            // NotAfter comes from a second timestamp read, not from the NotBefore value. That read
            // is passed by reference to Extend together with validDays.
            DateTime validFrom = HashStage.GetUtcTimestamp(288, 367);
            certificate.Primary.Validity.NotAfter.Time = FormatTimestamp(ValidityHelper.Extend(ref validFrom, validDays, 'Ǥ', 417));
            certificate.Primary.Subject.Name = ParseDocument(subject);

            if (Hash224Algorithm.AreEqual<string, string>(keyAlgorithm, ErrorText.Get(null, 1, 1757175688), 228, 170))
            {
                RSAParameters rsaparameters = (RSAParameters)key;
                RsaKeyStructure rsaKey = new RsaKeyStructure();
                rsaKey.PublicExponent.Value = rsaparameters.Exponent;
                rsaKey.Modulus.Value = rsaparameters.Modulus;
                byte[] encodedKey = rsaKey.Encode();
                // The array is one byte longer than the encoded key and is filled from index 1, so
                // index 0 stays zero. For example, a 140-byte encoding becomes 141 bytes with a
                // zero in front.
                byte[] keyBits = new byte[encodedKey.Length + 1];
                DateHelper.CopyBlock(encodedKey, 0, keyBits, 1, encodedKey.Length);
                certificate.Primary.PublicKeyInfo.Algorithm.Identifier.Text = ErrorText.Get(null, 0, 1757175689);
                certificate.Primary.PublicKeyInfo.KeyBits.Value = keyBits;
                // The key object is kept here along with its encoded bits.
                certificate.Primary.PublicKeyInfo.KeyData = rsaKey;
                certificate.Primary.SignatureAlgorithm.Identifier.Text = algorithmName;
            }
            else if (Hash224Algorithm.AreEqual<string, string>(keyAlgorithm, ErrorText.Get(null, 5, 1757175717), 240, 190))
            {
                DSAParameters dsaparameters = (DSAParameters)key;
                PipelineStage domain = new PipelineStage();
                // G, P and Q each pass through PrefixWithHeader before they go into the domain
                // parameters, which are stored as the algorithm parameters. Y is treated the same
                // way as the public value.
                domain.ThirdStep.Value = PrefixWithHeader(dsaparameters.G);
                domain.FirstStep.Value = PrefixWithHeader(dsaparameters.P);
                domain.SecondStep.Value = PrefixWithHeader(dsaparameters.Q);
                ByteTableF publicValue = new ByteTableF();
                publicValue.Value = PrefixWithHeader(dsaparameters.Y);
                byte[] encodedKey = publicValue.Encode();
                // The DSA branch uses the same leading zero byte as the RSA key bits.
                byte[] keyBits = new byte[encodedKey.Length + 1];
                DateHelper.CopyBlock(encodedKey, 0, keyBits, 1, encodedKey.Length);
                certificate.Primary.PublicKeyInfo.Algorithm.Identifier.Text = ErrorText.Get(null, 2, 1757175714);
                certificate.Primary.PublicKeyInfo.KeyBits.Value = keyBits;
                certificate.Primary.PublicKeyInfo.KeyData = publicValue;
                certificate.Primary.PublicKeyInfo.Algorithm.Parameters = domain;
                certificate.Primary.SignatureAlgorithm.Identifier.Text = algorithmName;
            }

            // The Extensions field is marked present only when the collection has at least one
            // item. A null or empty collection leaves it untouched.
            if (extensions != null && extensions.GetCount() > 0)
            {
                certificate.Primary.Extensions.IsPresent = true;
                HashStage extensionList = new HashStage();
                for (int i = 0; i < extensions.GetCount(); i++)
                {
                    // Each item must be a CharTable, or the cast throws.
                    CharTable extension = (CharTable)extensions.GetItem(i);
                    string identifier = extension.GetIdentifier();
                    PrimaryStage entry = new PrimaryStage();
                    entry.Reader.Text = identifier;
                    entry.Writer.Value = extension.GetValue();
                    // A critical extension gets a Transform field holding a single 0xFF byte. A
                    // non-critical one has the field marked absent, so no value is emitted for it.
                    if (extension.IsCritical())
                    {
                        entry.Transform.IsPresent = true;
                        entry.Transform.Value = new byte[]
                        {
                            byte.MaxValue
                        };
                    }
                    else
                    {
                        entry.Transform.IsPresent = false;
                    }
                    extensionList.Add(entry);
                }
                certificate.Primary.Extensions.Value = extensionList.Encode();
            }

            // Every Primary field must already be set at this point. Each signing branch encodes
            // Primary as it stands, and any change made after signing would break verification.
            byte[] signature = null;
            if (issuer != null)
            {
                // The issuer's ComputeResult value picks the signing scheme: 1 exports RSA
                // parameters and 2 exports DSA parameters from the issuer record. The
                // certificate's own key plays no part here.
                if (issuer.ComputeResult() == 1)
                {
                    certificate.Secondary.Identifier.Text = algorithmName;
                    RSAParameters issuerParameters = (RSAParameters)ExportValue(issuer);
                    RsaEngine rsa = new RsaEngine();
                    ParameterLoader.Load<RSA>(rsa, issuerParameters, 'ķ', 'Ť');
                    signature = rsa.Sign(certificate.Primary.Encode(), CreateHashAlgorithm(algorithmName));
                }
                else if (issuer.ComputeResult() == 2)
                {
                    certificate.Secondary.Identifier.Text = algorithmName;
                    DSAParameters issuerParameters = (DSAParameters)ExportNode(issuer);
                    DsaEngine dsa = new DsaEngine();
                    dsa.ImportKey(issuerParameters);
                    // The raw DSA signature is split at fixed offsets into two 20-byte halves. A
                    // 40-byte result becomes bytes 0–19 and bytes 20–39, and the two halves are
                    // encoded as a pair.
                    byte[] rawSignature = (byte[])dsa.Sign(certificate.Primary.Encode());
                    TypeSerializer signatureParts = new TypeSerializer();
                    signatureParts.KeySection.Value = StringUtil.SubArray(rawSignature, 0, 20);
                    signatureParts.ValueSection.Value = StringUtil.SubArray(rawSignature, 20, 20);
                    signature = signatureParts.Encode();
                }
            }
            else if (Hash224Algorithm.AreEqual<string, string>(keyAlgorithm, ErrorText.Get(null, 8, 1757175681), 263, 329))
            {
                certificate.Secondary.Identifier.Text = algorithmName;
                RsaEngine rsa = new RsaEngine();
                ParameterLoader.Load<RSA>(rsa, (RSAParameters)key, 'ő', 'Ă');
                signature = rsa.Sign(certificate.Primary.Encode(), CreateHashAlgorithm(algorithmName));
            }
            else if (Hash224Algorithm.AreEqual<string, string>(keyAlgorithm, ErrorText.Get(null, 8, 1757175720), 79, 1))
            {
                certificate.Secondary.Identifier.Text = algorithmName;
                DsaEngine dsa = new DsaEngine();
                dsa.ImportKey((DSAParameters)key);
                byte[] rawSignature = (byte[])dsa.Sign(certificate.Primary.Encode());
                TypeSerializer signatureParts = new TypeSerializer();
                signatureParts.KeySection.Value = StringUtil.SubArray(rawSignature, 0, 20);
                signatureParts.ValueSection.Value = StringUtil.SubArray(rawSignature, 20, 20);
                signature = signatureParts.Encode();
            }

            // Like the key bits, the signature gets one leading zero byte. VerifySignature skips
            // that byte.
            byte[] signatureBits = new byte[signature.Length + 1];
            DateHelper.CopyBlock(signature, 0, signatureBits, 1, signature.Length);
            certificate.Tertiary.Value = signatureBits;
            return certificate;
        }

        /// <summary>
        /// The raw certificate bytes are parsed, and the Leading chunk is checked against an issuer
        /// record built from issuerData.
        /// </summary>
        public static bool VerifyCertificate(byte[] certificateData, byte[] issuerData)
        {
            RecordReader reader = new RecordReader();
            reader.Parse(certificateData);
            return VerifySignature(reader.Leading, new DataRecord(issuerData));
        }

        /// <summary>
        /// The hash algorithm is taken from the certificate's Secondary identifier, not chosen by
        /// the caller. An issuer whose ComputeResult is neither 1 nor 2 yields false.
        /// </summary>
        public static bool VerifySignature(ChunkReader certificate, DataRecord issuer)
        {
            if (issuer.ComputeResult() == 1)
            {
                RSAParameters rsaparameters = (RSAParameters)ExportValue(issuer);
                RsaEngine rsa = new RsaEngine();
                ParameterLoader.Load<RSA>(rsa, rsaparameters, 'ƭ', 'Ǿ');
                // The signature is read from index 1 to the end, which drops the leading zero byte
                // added when the certificate was created.
                return rsa.Verify(certificate.Primary.Encode(), CreateHashAlgorithm(certificate.Secondary.Identifier.Text), StringUtil.SubArray(certificate.Tertiary.Value, 1, certificate.Tertiary.Value.Length - 1));
            }
            if (issuer.ComputeResult() == 2)
            {
                DSAParameters dsaparameters = (DSAParameters)ExportNode(issuer);
                DsaEngine dsa = new DsaEngine();
                dsa.ImportKey(dsaparameters);
                TypeSerializer signatureParts = new TypeSerializer();
                // The encoded pair is read from offset 1. Its two halves are joined back into one
                // array before DSA verification, which reverses the split done when signing.
                signatureParts.Read(certificate.Tertiary.Value, 1);
                byte[] signature = new byte[signatureParts.KeySection.Value.Length + signatureParts.ValueSection.Value.Length];
                DateHelper.CopyBlock(signatureParts.KeySection.Value, 0, signature, 0, signatureParts.KeySection.Value.Length);
                DateHelper.CopyBlock(signatureParts.ValueSection.Value, 0, signature, signatureParts.KeySection.Value.Length, signatureParts.ValueSection.Value.Length);
                return dsa.Verify(certificate.Primary.Encode(), signature);
            }
            return false;
        }

        /// <summary>
        /// The name is compared against a fixed set of strings in order, and the first match
        /// returns a new hasher. Two different names lead to the same hasher type, and a name that
        /// matches nothing throws CryptographicException.
        /// </summary>
        private static HashAlgorithm CreateHashAlgorithm(string name)
        {
            if (Hash224Algorithm.AreEqual<string, string>(name, StringDecoder2.Decode(857409503, '\u0007', 5), 177, 255))
            {
                return new Md5Hasher();
            }
            if (Hash224Algorithm.AreEqual<string, string>(name, DsaKeyPair.DecodeString(7, 115045447, 3), 367, 289))
            {
                return new Md4Hasher();
            }
            if (Hash224Algorithm.AreEqual<string, string>(name, ResourceLookup.Decode(1359357178, name, null, 2), 736, 686)
                || Hash224Algorithm.AreEqual<string, string>(name, ChainBase.Decode(null, 0, 1432106350, 2), 740, 682))
            {
                return new Sha1Hasher2();
            }
            if (Hash224Algorithm.AreEqual<string, string>(name, StringDecoder.Decode(typeof(ColumnWidthHelper), 195683281, 26, 6), 972, 898))
            {
                return new Sha256Hasher();
            }
            if (Hash224Algorithm.AreEqual<string, string>(name, StringDecoder2.Decode(857409529, '®', 6), 320, 270))
            {
                return new Hash384Algorithm();
            }
            if (Hash224Algorithm.AreEqual<string, string>(name, MessageText.Decode(148883023, null, 3, 15), 1003, 933))
            {
                return new Sha512Managed();
            }
            if (Hash224Algorithm.AreEqual<string, string>(name, DsaKeyPair.DecodeString(3, 115045805, 2), 290, 364))
            {
                return new ExtendedHasher();
            }
            throw new CryptographicException(StringDecoder.Decode(typeof(ChainBase), 195682680, 10, 3));
        }
    }
}
