/*
 * Holds static lookup tables and helpers for key material. The static constructor decodes label
 * and key strings, builds four PatternMatcher instances and fills ValueMap, a ten-entry
 * string-to-string table. ParseDocument splits comma-separated key=value text, which may contain
 * quoted values, into single-pair DataProcessorTwo entries. It uses FindEntry's reverse lookup in
 * ValueMap to pick each identifier and ReadLength to pick its tag type. ExportValue and
 * BuildRsaKey turn a DataRecord's public and private parts into a boxed RSAParameters.
 * FormatTimestamp chooses between two date formats by year.
 */
namespace Codec
{
    using System;
    using System.Collections;
    using System.Security.Cryptography;

    internal sealed partial class CryptoHelper
    {
        /// <summary>
        /// Eight single-bit masks, ordered from the most significant bit of a byte (0x80) down to
        /// the least (1).
        /// </summary>
        public static int[] BitMasks;
        public static string[] Labels;
        /// <summary>
        /// Built in the static constructor by joining the nine-element array of alternating strings
        /// and integers. Encoder is then constructed from it.
        /// </summary>
        public static string CombinedKey;
        public static string CachedText;
        public static string FirstKeyPart;
        public static string SecondKeyPart;
        public static PatternMatcher Encoder;
        public static PatternMatcher ExponentPart;
        public static PatternMatcher DataPart;
        public static PatternMatcher SignaturePart;
        /// <summary>
        /// Keys and values are both strings. FindEntry searches it by value and LookupValue by key,
        /// so changes here alter both directions.
        /// </summary>
        protected internal static Hashtable ValueMap;
        public static int EntryCount;

        /// <summary>
        /// Static state is filled in the order written. Each PatternMatcher must be built after its
        /// string field has been assigned, or it would receive null.
        /// </summary>
        static CryptoHelper()
        {
            // Runs before any field below is assigned, so whatever it sets up is in place before
            // the first decode call.
            StaticInitializer.Initialize();

            BitMasks = new int[] { 0x80, 0x40, 0x20, 0x10, 8, 4, 2, 1 };
            string[] e = new string[8];
            e[0] = ErrorText.Decode(null, 6, 1757172920);
            e[1] = ChainBase.Decode(null, 3, 1432106785, 8);
            e[2] = ResourceLookup.Decode(1359356059, null, null, 4);
            e[3] = StringDecoder.Decode(typeof(ElementFactory.ByteEncoder), 195683548, 8, 3);
            e[4] = MessageText.Decode(148881782, null, 5, 23);
            e[5] = ErrorText.Decode(null, 6, 1757172813);
            e[6] = ChainBase.Decode(null, 1, 1432106806, 5);
            e[7] = ResourceLookup.Decode(1359356047, null, null, 3);
            Labels = e;
            object[] p = new object[9];
            p[0] = ChainBase.Decode(null, 7, 1432106758, 10);
            p[1] = 2;
            p[2] = DataHelper.Decode(13L, 7, 1907220065);
            p[3] = 2;
            p[4] = MessageText.Decode(148881771, null, 8, 1);
            p[5] = 3;
            p[6] = Hasher.Decode(447553838, 3, 9);
            p[7] = 2;
            p[8] = ResourceLookup.Decode(1359356090, null, null, 0);
            CombinedKey = TextSession.JoinStrings(p, 498, 'ƫ');
            CachedText = StringDecoder2.Decode(857408188, 'Ø', 2);
            FirstKeyPart = StringDecoder2.Decode(857408259, '¾', 3);
            SecondKeyPart = StringDecoder2.Decode(857408305, '1', 4);
            Encoder = new PatternMatcher(CombinedKey, 6);
            ExponentPart = new PatternMatcher(CachedText, 6);
            DataPart = new PatternMatcher(FirstKeyPart, 6);
            SignaturePart = new PatternMatcher(SecondKeyPart, 6);
            // EntryCount is reset to zero here, and the SetItem calls that follow do not change
            // it.
            ValueMap = new Hashtable();
            EntryCount = 0;
            SystemHelpers.SetItem(ValueMap, MessageText.Decode(148882969, null, 2, 3), StringDecoder.Decode(typeof(KeyTypes.KeyEntry), 195683365, 28, 8));
            SystemHelpers.SetItem(ValueMap, ErrorText.Decode(null, 7, 1757172859), DataHelper.Decode(12L, 3, 1907216846));
            SystemHelpers.SetItem(ValueMap, DsaKeyPair.DecodeString(7, 115044385, 1), ResourceLookup.Decode(1359355999, null, null, 8));
            SystemHelpers.SetItem(ValueMap, MessageText.Decode(148881746, null, 3, 26), ArrayFactory.Decode(null, 294266157, 2));
            SystemHelpers.SetItem(ValueMap, StringDecoder2.Decode(857410900, 'Ì', 6), ChainBase.Decode(null, 1, 1432106705, 8));
            SystemHelpers.SetItem(ValueMap, StringDecoder.Decode(typeof(EntryType), 195683375, 0, 6), Hasher.Decode(447553855, 4, 15));
            SystemHelpers.SetItem(ValueMap, DataHelper.Decode(9L, 1, 1907216839), ErrorText.Decode(null, 2, 1757172740));
            SystemHelpers.SetItem(ValueMap, ResourceLookup.Decode(1359355986, null, null, 1), DsaKeyPair.DecodeString(1, 115044400, 6));
            SystemHelpers.SetItem(ValueMap, ArrayFactory.Decode(null, 294266133, 6), MessageText.Decode(148881743, null, 0, 20));
            SystemHelpers.SetItem(ValueMap, ChainBase.Decode(null, 6, 1432106706, 0), StringDecoder2.Decode(857410927, '¡', 3));
        }

        /// <summary>
        /// Returns null when the key is absent, assuming GetItem behaves like a Hashtable indexer.
        /// The cast to string throws if a stored value is not a string.
        /// </summary>
        public static string LookupValue(string e)
        {
            return (string) SystemHelpers.GetItem(ValueMap, e);
        }

        /// <summary>
        /// A simple state machine. While readingKey, characters up to '=' form the key and spaces
        /// are dropped. After that, characters form the value until an unquoted ',' or the last
        /// character. Quotes toggle inQuotes and are not kept, so commas inside quotes stay in the
        /// value. Example: k = "a,b",x=1 gives key "k" with value " a,b" before Normalize, then key
        /// "x" with value "1". Empty input returns an empty result.
        /// </summary>
        public static DataProcessorThree ParseDocument(string e)
        {
            DataProcessorThree result = new DataProcessorThree();
            TextBuilder keyText = new TextBuilder();
            TextBuilder valueText = new TextBuilder();
            bool readingKey = true;
            bool inQuotes = false;
            bool entryComplete = false;

            for (int index = 0; index < DsaKeyPair.ComputeChecksum<string>(e, 292, 'Į'); index++)
            {
                char current = CachedPage.GetCharAt<string>(e, index, 316, 332);

                // The continue means the end-of-input check below is skipped while reading a key.
                // Trailing text without '=' therefore never becomes an entry.
                if (readingKey)
                {
                    if (current == '=')
                    {
                        readingKey = false;
                    }
                    else if (current != ' ')
                    {
                        // Spaces are removed only from keys. Unquoted spaces in values are kept
                        // and passed to StringUtil.Normalize.
                        keyText.Append(current);
                    }
                    continue;
                }

                if (inQuotes)
                {
                    if (current == '"')
                    {
                        inQuotes = false;
                    }
                    else
                    {
                        valueText.Append(current);
                    }
                }
                else if (current == '"')
                {
                    inQuotes = true;
                }
                else if (current == ',')
                {
                    // The comma itself is not stored. The next character starts a new key.
                    readingKey = true;
                    entryComplete = true;
                }
                else
                {
                    valueText.Append(current);
                }

                // Closes the final entry even without a trailing comma. If the last character is a
                // comma, the flag is already set, so the entry is still emitted only once.
                if (index == DsaKeyPair.ComputeChecksum<string>(e, 639, 'ɵ') - 1)
                {
                    entryComplete = true;
                }

                if (entryComplete)
                {
                    // Each finished pair is wrapped in its own DataProcessorTwo before being
                    // added, so the result holds one processor per key=value entry.
                    ChunkCodecPair pair = new ChunkCodecPair();
                    string identifier = FindEntry(keyText.GetText());
                    pair.Head.Identifier = identifier;
                    pair.Tail.TagType = ReadLength(identifier);
                    pair.Tail.Value = StringUtil.Normalize(valueText.GetText());
                    DataProcessorTwo processor = new DataProcessorTwo();
                    processor.Add(pair);
                    result.Add(processor);

                    entryComplete = false;
                    // New builders are created rather than cleared, so the text already handed on
                    // in the pair is left untouched.
                    keyText = new TextBuilder();
                    valueText = new TextBuilder();
                }
            }
            return result;
        }

        /// <summary>
        /// Reverse lookup: returns the first ValueMap key whose value equals the given text. If
        /// none matches, the text itself is returned. When several keys share an equal value,
        /// Hashtable enumeration order decides which key wins.
        /// </summary>
        private static string FindEntry(string e)
        {
            IEnumerator keys = (IEnumerator) SystemHelpers.GetKeyEnumerator(ValueMap);
            while (keys.MoveNext())
            {
                string key = (string) keys.Current;
                string value = (string) SystemHelpers.GetItem(ValueMap, key);
                if (Hash224Algorithm.AreEqual<string, string>(e, value, 419, 493))
                {
                    return key;
                }
            }
            return e;
        }

        /// <summary>
        /// Returns 22 when the identifier equals any of the four decoded strings, and 19 for every
        /// other identifier, including ones FindEntry passed through unchanged.
        /// </summary>
        private static int ReadLength(string e)
        {
            if (Hash224Algorithm.AreEqual<string, string>(e, MessageText.Decode(148882973, null, 6, 21), 392, 454)
                || Hash224Algorithm.AreEqual<string, string>(e, ChainBase.Decode(null, 4, 1432106663, 8), 893, 819)
                || Hash224Algorithm.AreEqual<string, string>(e, DsaKeyPair.DecodeString(14, 115044407, 4), 528, 606)
                || Hash224Algorithm.AreEqual<string, string>(e, DsaKeyPair.DecodeString(6, 115045778, 6), 351, 273))
            {
                return 22;
            }
            return 19;
        }

        /// <summary>
        /// Both strings are always built, and the year then selects one. Years 2050 and later use
        /// the second format; earlier years use the first.
        /// </summary>
        public static string FormatTimestamp(DateTime e)
        {
            string shortForm = GenericStrings.Concat<string, string>(
                e.ToString(ArrayFactory.Decode(null, 294266136, 0), (IFormatProvider) FormatProviders.Get('ñ', 'Á')),
                MessageText.Decode(148881733, null, 6, 18), 'ê', 211);
            string longForm = GenericStrings.Concat<string, string>(
                e.ToString(DataHelper.Decode(4L, 3, 1907216830), (IFormatProvider) FormatProviders.Get('ɡ', 'ɑ')),
                MessageText.Decode(148881735, null, 4, 20), 'Ĭ', 277);
            if (DateHelper.GetYear(ref e, 284, 349) >= 2050)
            {
                return longForm;
            }
            return shortForm;
        }

        /// <summary>
        /// Drops the handle when the value from ComputeChecksum for the qualified name is not above
        /// zero, and drops the node when the record has no value. BuildRsaKey then receives only
        /// the parts that survived. If both are null, it returns null.
        /// </summary>
        public static object ExportValue(DataRecord e)
        {
            IKeyedItem node = (IKeyedItem) e.GetNode();
            IVersionedItem handle = (IVersionedItem) e.GetHandle();
            if (!(DsaKeyPair.ComputeChecksum<string>(e.GetQualifiedName(), 438, 'Ƽ') > 0))
            {
                handle = null;
            }
            if (!e.HasValue())
            {
                node = null;
            }
            return BuildRsaKey(node, handle);
        }

        /// <summary>
        /// The public part is applied first. If a private part is also given, its modulus
        /// overwrites the public one. The public exponent stays in place unless the private part is
        /// an IFullItem, which supplies its own exponent together with P, Q, DP, DQ and InverseQ.
        /// The return value is a boxed RSAParameters, or null when both inputs are null.
        /// </summary>
        public static object BuildRsaKey(IKeyedItem e, IVersionedItem p)
        {
            if (e == null && p == null)
            {
                return null;
            }
            RSAParameters parameters = default(RSAParameters);
            if (p != null)
            {
                parameters.Modulus = ReadIntegerBytes(p.GetModulus());
                parameters.Exponent = ReadIntegerBytes(p.GetVersion());
            }
            if (e != null)
            {
                parameters.Modulus = ReadIntegerBytes(e.GetModulus());
                parameters.D = ReadIntegerBytes(e.GetKey());
                if (e is IFullItem)
                {
                    IFullItem full = (IFullItem) e;
                    parameters.Exponent = ReadIntegerBytes(full.GetFirstPart());
                    parameters.P = ReadIntegerBytes(full.GetSecondPart());
                    parameters.Q = ReadIntegerBytes(full.GetThirdPart());
                    parameters.DP = ReadIntegerBytes(full.GetFourthPart());
                    parameters.DQ = ReadIntegerBytes(full.GetFifthPart());
                    parameters.InverseQ = ReadIntegerBytes(full.GetSixthPart());
                }
            }
            return parameters;
        }

        /// <summary>
        /// Applies the same gating as ExportValue, with the DSA-side interface types and ReadDsaKey
        /// in place of BuildRsaKey.
        /// </summary>
        public static object ExportNode(DataRecord e)
        {
            IExtendedEntry node = (IExtendedEntry) e.GetNode();
            IIndexedEntry handle = (IIndexedEntry) e.GetHandle();
            if (!(DsaKeyPair.ComputeChecksum<string>(e.GetQualifiedName(), 663, 'ʝ') > 0))
            {
                handle = null;
            }
            if (!e.HasValue())
            {
                node = null;
            }
            return ReadDsaKey(node, handle);
        }
    }
}
