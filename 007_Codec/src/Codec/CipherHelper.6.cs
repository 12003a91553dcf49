/*
 * Converts between text and structured values for a codec layer. It parses dates whose format is
 * picked by a tag or by a two-digit prefix, and formats dates in a form chosen by year. It splits
 * comma-separated name=value text into a record, mapping each name back through LookupTable. It
 * builds RSAParameters or DSAParameters from the parent and child keys of a SecureRecord. It also
 * resizes DSA fields to widths derived from the size of P.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace Codec {

    internal sealed partial class CipherHelper {
        public static int[] IntTable;
        public static string[] StringTable;
        public static string ValueOne;
        public static string ValueTwo;
        public static string ValueThree;
        public static string ValueFour;
        public static PatternMatcher PrimaryKeys;
        public static PatternMatcher SecondaryKeys;
        public static PatternMatcher TertiaryKeys;
        public static PatternMatcher QuaternaryKeys;
        /// <summary>
        /// Key-to-string map shared by LookupString and ResolveEntryName; the latter searches it in
        /// reverse, by value.
        /// </summary>
        protected internal static Hashtable LookupTable;

        public static int Revision;

        public static DateTime ParseDate(int tag, string value) {
            // Tag 24 takes the multi-format path; any other tag falls through to the two-digit
            // year check below.
            if (tag == 24) {
                string[] formats = new string[8];
                formats[0] = nsoftware.core.GenCertDlg.DecodeString(988552511, 12, 5);
                formats[1] = ListHandle.DecodeString(21, 415821891, 5, typeof(StringSegment));
                formats[2] = Resources.DecodeString(1631144211, null, 5);
                formats[3] = ErrorFactory.DecodeString(8, 1004557356, typeof(FormatTable));
                formats[4] = ExceptionFormatter.DecodeString(1743226723, tag, 7, 2);
                formats[5] = ByteArrayStream.DecodeString(1654762865, value, 3);
                formats[6] = FormatTable.DecodeString(typeof(IDsaParameters), 732811102, 2, '\u0083');
                formats[7] = Labels2.DecodeString(null, 806255327, 4, null);
                // The eight decoded strings are passed as the format list to ParseWithFormats.
                return DateTimeValue.ParseWithFormats(value, formats, true);
            }

            // The first two characters must parse as an integer, or ParseIntOrThrow throws. For
            // example, "49..." gives 49 and is prefixed, while "50..." gives 50 and is parsed as
            // it stands.
            int year = CodecHelper.ParseIntOrThrow(CodecHelper.SubstringRange(value, 0, 2));
            if (year < 50) {
                // The decoded prefix is concatenated in front of the whole original string, not
                // just the two digits.
                value = Formatter2.Concat<string, string>(ListHandle.DecodeString(6, 415822775, 6, typeof(CodecFactory)), value, 606, 540);
            }
            return DateTimeValue.Parse(value);
        }

        public static string LookupString(string key) {
            return (string)SystemHelpers.GetItem(LookupTable, key);
        }

        public static ParsedRecord ParseQuotedFields(string text) {
            ParsedRecord record = new ParsedRecord();
            ComparisonHelper name = new ComparisonHelper();
            ComparisonHelper value = new ComparisonHelper();
            // Scanner state: inName collects characters up to '='; inQuotes keeps commas and other
            // characters literally until the closing quote; fieldComplete marks that a pair should
            // be emitted.
            bool inName = true;
            bool inQuotes = false;
            bool fieldComplete = false;

            // The value returned by ComputeHash bounds the scan, so empty input returns an empty
            // record.
            for (int index = 0; index < SignedDataReader.ComputeHash<string>(text, 699, 722); index++) {
                char c = CharMatcher.CharAt<string>(text, index, 469, 480);

                if (inName) {
                    if (c == '=') {
                        inName = false;
                    } else if (c != ' ') {
                        name.Append(c);
                    }
                    // Name characters skip the end-of-input check below, so input that ends before
                    // any '=' emits no pair for that trailing name.
                    continue;
                }

                if (inQuotes) {
                    if (c == '"') {
                        inQuotes = false;
                    } else {
                        value.Append(c);
                    }
                } else if (c == '"') {
                    inQuotes = true;
                } else if (c == ',') {
                    inName = true;
                    fieldComplete = true;
                } else {
                    value.Append(c);
                }

                // Reaching the last character completes the pending pair even without a trailing
                // comma.
                if (index == SignedDataReader.ComputeHash<string>(text, 234, 131) - 1) {
                    fieldComplete = true;
                }

                if (fieldComplete) {
                    PageSession entry = new PageSession();
                    string entryName = ResolveEntryName(name.GetText());
                    entry.Tabs.Text = entryName;
                    // The mark depends on the resolved name, so it must be computed after
                    // ResolveEntryName.
                    entry.Channel.Mark = GetCodeIndex(entryName);
                    entry.Channel.Buffer = CodecHelper.GetEncodedBytes(value.GetText());

                    RecordBuilder builder = new RecordBuilder();
                    builder.AddChild(entry);
                    record.AddChild(builder);

                    fieldComplete = false;
                    // Fresh buffers stop one pair's characters from leaking into the next.
                    name = new ComparisonHelper();
                    value = new ComparisonHelper();
                }
            }

            return record;
        }

        /// <summary>
        /// Returns the first key, in Hashtable enumeration order, whose stored string matches the
        /// value; with duplicate values, which key wins depends on that order. Unmatched values are
        /// returned unchanged.
        /// </summary>
        private static string ResolveEntryName(string value) {
            IEnumerator keys = (IEnumerator)SystemHelpers.GetDictionaryEnumerator(LookupTable);
            while (keys.MoveNext()) {
                string key = (string)keys.Current;
                string entry = (string)SystemHelpers.GetItem(LookupTable, key);
                if (StringComparer.Matches<string, string>(value, entry, 301, 289)) {
                    return key;
                }
            }
            return value;
        }

        /// <summary>
        /// Returns 22 when the name matches any of the four decoded strings, and 19 otherwise.
        /// </summary>
        private static int GetCodeIndex(string name) {
            if (StringComparer.Matches<string, string>(name, ErrorFactory.DecodeString(2, 1004557311, typeof(QosNative.QosVersion)), 921, 917)
                || StringComparer.Matches<string, string>(name, FormatTable.DecodeString(typeof(Platform.NativeInfo), 732810991, 2, 'R'), 761, 757)
                || StringComparer.Matches<string, string>(name, ErrorFactory.DecodeString(0, 1004557526, typeof(CallbackRegistry.BindCallback)), 14, 2)
                || StringComparer.Matches<string, string>(name, ExceptionFormatter.DecodeString(1743225354, 10, 5, 10), 638, 626)) {
                return 22;
            }
            return 19;
        }

        public static string FormatDate(DateTime date) {
            string shortForm = Formatter2.Concat<string, string>(date.ToString(Labels2.DecodeString(null, 806255305, 8, null), (IFormatProvider)nsoftware.core.GenCertDlg.GetCulture(359, 'ĸ')), Resources.DecodeString(1631144227, null, 6), 942, 1004);
            // The long form uses the same decoded format string that ParseDate places at
            // formats[2].
            string longForm = Formatter2.Concat<string, string>(date.ToString(Resources.DecodeString(1631144211, null, 5), (IFormatProvider)nsoftware.core.GenCertDlg.GetCulture(352, 'Ŀ')), Resources.DecodeString(1631144226, null, 7), 825, 891);

            // Years 2049 and earlier use the short form; 2050 and later use the long form.
            if (Labels2.GetYear(ref date, '\r', 32) >= 2050) {
                return longForm;
            }
            return shortForm;
        }

        public static object ReadRsaKey(SecureRecord record) {
            IRsaKey privateKey = (IRsaKey)record.GetParent();
            IKeySource publicKey = (IKeySource)record.GetChild();

            // The public key is dropped when ComputeHash on the subject name returns zero or less,
            // and the private key when the record has no handle.
            if (!(SignedDataReader.ComputeHash<string>(record.GetSubjectName(), 931, 970) > 0)) {
                publicKey = null;
            }
            if (!record.HasHandle()) {
                privateKey = null;
            }

            return CreateRsaParameters(privateKey, publicKey);
        }

        public static object CreateRsaParameters(IRsaKey privateKey, IKeySource publicKey) {
            if (privateKey == null && publicKey == null) {
                return null;
            }

            // RSAParameters is a struct, so it is returned boxed, and null is returned only when
            // neither key is present.
            RSAParameters parameters = default(RSAParameters);

            if (publicKey != null) {
                parameters.Modulus = ExtractKeyBytes(publicKey.GetModulus());
                parameters.Exponent = ExtractKeyBytes(publicKey.GetExponent());
            }

            if (privateKey != null) {
                // The private key is read after the public one, so its modulus overwrites the
                // public modulus when both exist.
                parameters.Modulus = ExtractKeyBytes(privateKey.GetModulus());
                parameters.D = ExtractKeyBytes(privateKey.GetPrivateExponent());

                // A key that is only IRsaKey supplies just Modulus and D; the CRT fields stay null
                // unless it is also IRsaPrivateKey.
                if (privateKey is IRsaPrivateKey) {
                    IRsaPrivateKey fullKey = (IRsaPrivateKey)privateKey;
                    parameters.Exponent = ExtractKeyBytes(fullKey.GetPublicExponent());
                    parameters.P = ExtractKeyBytes(fullKey.GetPrimeP());
                    parameters.Q = ExtractKeyBytes(fullKey.GetPrimeQ());
                    parameters.DP = ExtractKeyBytes(fullKey.GetExponentP());
                    parameters.DQ = ExtractKeyBytes(fullKey.GetExponentQ());
                    parameters.InverseQ = ExtractKeyBytes(fullKey.GetCoefficient());
                }
            }

            return parameters;
        }

        public static object ReadDsaKey(SecureRecord record) {
            IDsaPrivateKey privateKey = (IDsaPrivateKey)record.GetParent();
            DataTypeEleven publicKey = (DataTypeEleven)record.GetChild();

            if (!(SignedDataReader.ComputeHash<string>(record.GetSubjectName(), 666, 755) > 0)) {
                publicKey = null;
            }
            if (!record.HasHandle()) {
                privateKey = null;
            }

            return CreateDsaParameters(privateKey, publicKey);
        }

        public static object CreateDsaParameters(IDsaPrivateKey privateKey, DataTypeEleven publicKey) {
            if (privateKey == null && publicKey == null) {
                return null;
            }

            DSAParameters parameters = default(DSAParameters);
            // Domain parameters come from the private key when it is present, otherwise from the
            // public key.
            object domain = null;

            if (publicKey != null) {
                parameters.Y = ExtractKeyBytes(publicKey.GetY());
                domain = publicKey.GetParameters();
            }

            if (privateKey != null) {
                parameters.X = ExtractKeyBytes(privateKey.GetX());
                domain = privateKey.GetParameters();
            }

            // When the domain object is not IDsaParameters, P, G and Q stay null.
            if (domain as IDsaParameters != null) {
                parameters.P = ExtractKeyBytes(((IDsaParameters)domain).GetP());
                parameters.G = ExtractKeyBytes(((IDsaParameters)domain).GetG());
                parameters.Q = ExtractKeyBytes(((IDsaParameters)domain).GetQ());
            }

            return parameters;
        }

        public static void PadDsaParameters(ref DSAParameters parameters) {
            // Adding 8 bits before rounding down to a multiple of 64 absorbs one extra leading
            // byte. For example, P of 128 or 129 bytes gives (1032 or 1040)/64*64 = 1024 bits, and
            // 256 bytes gives 2048 bits. P must be non-null.
            int keyBits = (parameters.P.Length * 8 + 8) / 64 * 64;
            int subgroupBits;

            parameters.Y = PadBytes(keyBits / 8, parameters.Y);
            parameters.G = PadBytes(keyBits / 8, parameters.G);
            parameters.P = PadBytes(keyBits / 8, parameters.P);

            // Subgroup width follows key size: below 2048 bits gives 160, 2048 to 3071 gives 224,
            // and 3072 or more gives 256.
            if (keyBits >= 2048) {
                if (keyBits >= 3072) {
                    subgroupBits = 256;
                } else {
                    subgroupBits = 224;
                }
            } else {
                subgroupBits = 160;
            }

            // Q and X are sized to the subgroup width, while Y, G and P are sized to the full key
            // width.
            parameters.Q = PadBytes(subgroupBits / 8, parameters.Q);
            parameters.X = PadBytes(subgroupBits / 8, parameters.X);
        }
    }
}
