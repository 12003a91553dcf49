/*
 * Turns asymmetric key objects into RSAParameters or DSAParameters and writes them out as an XML
 * key string. KeyToXmlString picks the key family from the record's RunStateMachine result: 1
 * builds RSA parameters through ReadValue, and 2 builds DSA parameters through
 * ConvertKeyToParameters and BuildDsaKey. RsaToXmlString or DsaToXmlString then pads every array
 * to a fixed width with PadRsaParameters or PadDsaParameters and ResizeBytes. Each non-empty field
 * is then appended as one element through WriteXmlElement.
 */
using System.Security.Cryptography;

namespace Hashing
{
    internal sealed partial class CryptoHelper
    {
        public static string CachedXml;

        /// <summary>
        /// Returns null when both keys are null, otherwise a boxed RSAParameters. The private key's
        /// Modulus replaces the public one's. The public Exponent is used unless the private key is
        /// an IFullStream, which also supplies the CRT fields.
        /// </summary>
        public static object ConvertRsaKey(IDuplexStream privateKey, IBufferedStream publicKey)
        {
            if (privateKey == null && publicKey == null)
            {
                return null;
            }

            RSAParameters parameters = new RSAParameters();
            if (publicKey != null)
            {
                parameters.Modulus = ExtractKeyBytes(publicKey.GetFirstKey());
                parameters.Exponent = ExtractKeyBytes(publicKey.GetSecondKey());
            }

            if (privateKey != null)
            {
                parameters.Modulus = ExtractKeyBytes(privateKey.GetFirstKey());
                parameters.D = ExtractKeyBytes(privateKey.GetPrimaryKey());
                // When the private key is not an IFullStream, only Modulus and D are filled here,
                // and P, Q, DP, DQ and InverseQ stay null.
                if (privateKey is IFullStream)
                {
                    IFullStream fullKey = (IFullStream)privateKey;
                    parameters.Exponent = ExtractKeyBytes(fullKey.GetSecondKey());
                    parameters.P = ExtractKeyBytes(fullKey.GetThirdKey());
                    parameters.Q = ExtractKeyBytes(fullKey.GetFourthKey());
                    parameters.DP = ExtractKeyBytes(fullKey.GetFifthKey());
                    parameters.DQ = ExtractKeyBytes(fullKey.GetStateFirst());
                    parameters.InverseQ = ExtractKeyBytes(fullKey.GetStateSecond());
                }
            }

            return parameters;
        }

        /// <summary>
        /// Drops the private half when ComputeKey on the sub-key gives zero or less, or when
        /// CheckValid fails, so the result then carries only public fields.
        /// </summary>
        public static object ConvertKeyToParameters(CryptoRecord record)
        {
            IWritableHandle privateKey = (IWritableHandle)record.GetOwner();
            IReadableHandle publicKey = (IReadableHandle)record.GetParent();
            bool hasSubKey = ChunkWriter.ComputeKey<string>(record.GetSubKey(), '\u032B', 813) > 0;
            if (!hasSubKey || !record.CheckValid())
            {
                privateKey = null;
            }

            return BuildDsaKey(privateKey, publicKey);
        }

        /// <summary>
        /// Returns null when both handles are null. Y comes from the public handle and X from the
        /// private one. The domain entry of the private handle wins over the public one when both
        /// are present.
        /// </summary>
        public static object BuildDsaKey(IWritableHandle privateKey, IReadableHandle publicKey)
        {
            if (privateKey == null && publicKey == null)
            {
                return null;
            }

            DSAParameters parameters = default(DSAParameters);
            object domain = null;
            if (publicKey != null)
            {
                parameters.Y = ExtractKeyBytes(publicKey.GetValue());
                domain = publicKey.GetEntry();
            }

            if (privateKey != null)
            {
                parameters.X = ExtractKeyBytes(privateKey.GetHeldValue());
                domain = privateKey.GetEntry();
            }

            // P, G and Q are filled only when a domain entry was found.
            if ((IHandleSource)domain != null)
            {
                parameters.P = ExtractKeyBytes((domain as IHandleSource).GetHeldValue());
                parameters.G = ExtractKeyBytes((domain as IHandleSource).GetSecond());
                parameters.Q = ExtractKeyBytes((domain as IHandleSource).GetFirst());
            }

            return parameters;
        }

        /// <summary>
        /// P must be set, because its length sets every width. keyBits rounds P's bit length plus 8
        /// down to a multiple of 64: a 128-byte P gives (1024+8)/64*64 = 1024, and a 129-byte P
        /// with a leading sign byte also gives 1024.
        /// </summary>
        public static void PadDsaParameters(ref DSAParameters parameters)
        {
            int keyBits = (parameters.P.Length * 8 + 8) / 64 * 64;
            parameters.Y = ResizeBytes(keyBits / 8, parameters.Y);
            parameters.G = ResizeBytes(keyBits / 8, parameters.G);
            parameters.P = ResizeBytes(keyBits / 8, parameters.P);

            int subgroupBits;
            // The subgroup size follows keyBits: 160 bits below 2048, 224 from 2048 to 3071, and
            // 256 from 3072 up. Q and X are then sized to that many bits divided by 8.
            if (keyBits >= 2048)
            {
                if (keyBits >= 3072)
                {
                    subgroupBits = 256;
                }
                else
                {
                    subgroupBits = 224;
                }
            }
            else
            {
                subgroupBits = 160;
            }

            parameters.Q = ResizeBytes(subgroupBits / 8, parameters.Q);
            parameters.X = ResizeBytes(subgroupBits / 8, parameters.X);
        }

        /// <summary>
        /// Exponent is never resized here, and a null Modulus leaves every field untouched.
        /// </summary>
        public static void PadRsaParameters(ref RSAParameters parameters)
        {
            if (parameters.Modulus == null)
            {
                return;
            }

            // Rounds the modulus byte length to the nearest multiple of 8, rounding down for a
            // remainder under 4 and up otherwise. Example: 129 bytes gives 128 and 127 bytes gives
            // 128, so both become 1024 bits.
            int keyBits = (parameters.Modulus.Length - parameters.Modulus.Length % 8 + ((parameters.Modulus.Length % 8 < 4) ? 0 : 8)) * 8;
            parameters.Modulus = ResizeBytes(keyBits / 8, parameters.Modulus);
            parameters.D = ResizeBytes(keyBits / 8, parameters.D);
            // The CRT values are half the modulus width, for example 64 bytes each for a 1024-bit
            // key.
            parameters.P = ResizeBytes(keyBits / 16, parameters.P);
            parameters.Q = ResizeBytes(keyBits / 16, parameters.Q);
            parameters.DQ = ResizeBytes(keyBits / 16, parameters.DQ);
            parameters.InverseQ = ResizeBytes(keyBits / 16, parameters.InverseQ);
            parameters.DP = ResizeBytes(keyBits / 16, parameters.DP);
        }

        /// <summary>
        /// Null gives null, and a matching length returns the same array instance. Otherwise the
        /// result has exactly length bytes and keeps the big-endian value aligned to the right end.
        /// </summary>
        public static byte[] ResizeBytes(int length, byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            int difference = length - data.Length;
            if (difference == 0)
            {
                return data;
            }

            byte[] resized = new byte[data.Length + difference];
            // A shorter target drops leading bytes: 5 bytes resized to 3 copies from index 2. A
            // longer target leaves zeros in front: 3 bytes resized to 5 copies into offset 2.
            if (difference <= 0)
            {
                ConversionHelpers.CopyArrays(data, -difference, resized, 0, resized.Length);
            }
            else
            {
                ConversionHelpers.CopyArrays(data, 0, resized, difference, data.Length);
            }

            return resized;
        }

        /// <summary>
        /// A null record and an unknown key type each return their own fixed decoded text. The same
        /// fixed-text pattern is used when parameter building yields null.
        /// </summary>
        public static string KeyToXmlString(CryptoRecord record, bool includePrivate)
        {
            string result;
            if (record == null)
            {
                result = CbcCipher.DecodeString(7, '\u0096', 1103844203);
            }
            else if (record.RunStateMachine() == 1)
            {
                // ReadValue's result is cast to RSAParameters, so it has to be a boxed
                // RSAParameters or null.
                object rsaParameters = ReadValue(record);
                if (rsaParameters != null)
                {
                    result = RsaToXmlString((RSAParameters)rsaParameters, includePrivate);
                }
                else
                {
                    result = CbcCipher.DecodeString(8, 'c', 1103844196);
                }
            }
            else if (record.RunStateMachine() == 2)
            {
                object dsaParameters = ConvertKeyToParameters(record);
                if (dsaParameters != null)
                {
                    result = DsaToXmlString((DSAParameters)dsaParameters, includePrivate);
                }
                else
                {
                    result = CbcCipher.DecodeString(0, '\u0005', 1103844204);
                }
            }
            else
            {
                result = CbcCipher.DecodeString(0, 'z', 1103844204);
            }

            return result;
        }

        /// <summary>
        /// The elements go out in this order: Modulus and Exponent, then P, Q, DP, DQ, InverseQ and
        /// D only when includePrivate is true. The output is wrapped in decoded opening and closing
        /// text.
        /// </summary>
        public static string RsaToXmlString(RSAParameters parameters, bool includePrivate)
        {
            TextBuilder xml = new TextBuilder();
            // The struct arrives by value, so padding replaces arrays only in this copy and the
            // caller's fields keep their original arrays.
            PadRsaParameters(ref parameters);
            xml.Append(ExceptionText.DecodeString(typeof(ChannelBase), 13L, 2089787980, 6));
            WriteXmlElement(xml, ErrorMessages.DecodeText(null, 92632661, 3), parameters.Modulus);
            WriteXmlElement(xml, StringTable.DecodeString(7, null, 730695753), parameters.Exponent);
            if (includePrivate)
            {
                WriteXmlElement(xml, ArgumentHelper.DecodeString(null, 7, 1027069514), parameters.P);
                WriteXmlElement(xml, NativeHandle.DecodeString(1883255019, null, 6), parameters.Q);
                WriteXmlElement(xml, ErrorMessages.DecodeString(null, 1655472489, 4), parameters.DP);
                WriteXmlElement(xml, ByteStringFactory.DecodeString(null, 0, null, 755722441), parameters.DQ);
                WriteXmlElement(xml, AlgorithmInitializer.DecodeString(1728601256, typeof(NativeBufferLayout), null, 6), parameters.InverseQ);
                WriteXmlElement(xml, BlobReaderBase.DecodeString(1284319992, 0, null), parameters.D);
            }

            xml.Append(BlobReaderBase.DecodeString(1284319999, 3, null));
            return xml.ToText();
        }

        /// <summary>
        /// The elements go out as P, Q, G, Y and J, and X only when includePrivate is true. J is
        /// never filled by BuildDsaKey, so WriteXmlElement leaves it out unless the caller set it.
        /// </summary>
        public static string DsaToXmlString(DSAParameters parameters, bool includePrivate)
        {
            PadDsaParameters(ref parameters);
            TextBuilder xml = new TextBuilder();
            xml.Append(StringTable.DecodeString(2, null, 730695771));
            WriteXmlElement(xml, ArgumentHelper.DecodeString(null, 5, 1027069512), parameters.P);
            WriteXmlElement(xml, NativeHandle.DecodeString(1883255022, null, 3), parameters.Q);
            WriteXmlElement(xml, NativeHandle.DecodeString(1883255535, null, 2), parameters.G);
            WriteXmlElement(xml, ExceptionText.DecodeString(typeof(CertRequestForm), 10L, 2089787986, 8), parameters.Y);
            WriteXmlElement(xml, ArgumentHelper.DecodeString(null, 6, 1027069519), parameters.J);
            if (includePrivate)
            {
                WriteXmlElement(xml, ErrorMessages.DecodeString(null, 1655472498, 1), parameters.X);
            }

            xml.Append(ErrorMessages.DecodeString(null, 1655472502, 1));
            return xml.ToText();
        }

        /// <summary>
        /// Null or empty values produce no element at all, so optional fields simply vanish from
        /// the output. The element name sits inside decoded tag text on both sides of the value.
        /// </summary>
        private static void WriteXmlElement(TextBuilder xml, string name, byte[] value)
        {
            if (value == null || value.Length <= 0)
            {
                return;
            }

            xml.Append(ParserBase.Concatenate<string, string, string>(ArgumentHelper.DecodeString(null, 3, 1027069526), name, AlgorithmInitializer.DecodeString(1728601273, typeof(TeaTripleKeyTransform), null, 2), 242, '\u009E'));
            // The value bytes are turned into text by the Transcoder calls before being appended.
            xml.Append(Transcoder.DecodeUnicode(Transcoder.ReadAll(value, false)));
            xml.Append(ParserBase.Concatenate<string, string, string>(StringTable.DecodeString(3, name, 730695786), name, AlgorithmInitializer.DecodeString(1728601279, typeof(KeyNode), null, 4), 100, '\b'));
        }

        /// <summary>
        /// A null BigNumber yields null, which lets the builders leave unset fields null.
        /// </summary>
        private static byte[] ExtractKeyBytes(BigNumber value)
        {
            object bytes = null;
            if (value != null)
            {
                bytes = value.ToByteArray();
            }

            return bytes as byte[];
        }
    }
}
