/*
 * Static byte and text helpers: clamped array copies, wrappers around CryptoStreamState,
 * integer-to-byte conversions, string splitting, encoding-name lookup, and writing or reading a
 * labelled text block framed by dash header and footer lines. Each CryptoStreamState wrapper
 * builds a fresh codec per call, sets it up through setters, then calls Encode or Decode and reads
 * the result; all of them except DecryptCore turn an AppException into RuntimeSettings.EmptyBytes.
 * Conversions between text and bytes go through the single encoding returned by GetEncoding, so
 * BytesToString and GetBytesEncoded use the same encoding. DecryptCore writes a framed block, and
 * ExtractBlock finds one again, falling back to reading the input as a file path. The static
 * constructor fills the shared byte and name tables when the type is first used.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

namespace Hashing
{
    /// <summary>
    /// Inherits RuntimeSettings, whose EmptyBytes and NewLineBytes fields the helpers below return
    /// or compare against; every member except the constructor and Tag is static.
    /// </summary>
    internal class Transcoder : RuntimeSettings
    {
        /// <summary>
        /// Set once by the static constructor through LoadBytes, so its bytes come from the
        /// platform-dependent encoding LoadBytes picks.
        /// </summary>
        internal static byte[] PrimaryBytes;
        internal static byte[] SecondaryBytes;
        /// <summary>
        /// Holds the four strings assigned in the static constructor, in that fixed order.
        /// </summary>
        internal static string[] NameTable;
        internal string Tag;

        /// <summary>
        /// A null input yields the RuntimeSettings.EmptyBytes field itself rather than a new array;
        /// any other input gets a new full-length copy, so writing to the result leaves the source
        /// unchanged.
        /// </summary>
        public static byte[] Duplicate(byte[] data)
        {
            return data == null ? RuntimeSettings.EmptyBytes : CopySegment(data, 0, data.Length);
        }

        /// <summary>
        /// Clamps the requested range into the array before copying, e.g. with a 10-byte array,
        /// offset 8 and count 5, count becomes 2 and bytes 8 and 9 are returned; offset 12 becomes
        /// 10 and yields an empty array.
        /// </summary>
        public static byte[] Slice(byte[] data, int offset, int count)
        {
            if (data == null)
                return RuntimeSettings.EmptyBytes;
            if (offset < 0)
                offset = 0;
            else if (offset > data.Length)
                offset = data.Length;
            if (count < 0)
                count = 0;
            // Runs after offset is clamped, so data.Length - offset is never negative here.
            if (offset + count > data.Length)
                count = data.Length - offset;
            return CopySegment(data, offset, count);
        }

        /// <summary>
        /// Does no range checking of its own; Duplicate passes the whole array and Slice clamps
        /// first.
        /// </summary>
        private static byte[] CopySegment(byte[] data, int offset, int count)
        {
            byte[] result = new byte[count];
            SystemHelpers.CopyBytes(data, offset, result, 0, count);
            return result;
        }

        /// <summary>
        /// Round-trips the bytes through text: decodes with the default encoding, then hands that
        /// text to GetBytesFromString.
        /// </summary>
        internal static byte[] NormalizeBytes(byte[] data)
        {
            return GetBytesFromString(BytesToString(data));
        }

        internal static byte[] GetBytesFromString(string text)
        {
            return TeaFeedbackTransform.DecodeBase64<string>(text, 277, 'ĕ');
        }

        /// <summary>
        /// Reads data.Length, so data must not be null; covers the whole array and uses the
        /// 76-character line length set in ReadSegment.
        /// </summary>
        internal static byte[] ReadAll(byte[] data, bool wrapLines)
        {
            return ReadSegment(data, 0, data.Length, wrapLines);
        }

        /// <summary>
        /// Always enables line wrapping through ReadRange before turning the codec output into text
        /// with the default encoding.
        /// </summary>
        internal static string DecodeToString(byte[] data)
        {
            return BytesToString(ReadRange(data, 0, data.Length));
        }

        internal static byte[] ReadRange(byte[] data, int offset, int count)
        {
            return ReadSegment(data, offset, count, true);
        }

        internal static byte[] ReadSegment(byte[] data, int offset, int count, bool wrapLines)
        {
            return ReadStream(data, offset, count, wrapLines, 76);
        }

        /// <summary>
        /// Configures the codec in this order: wrap flag, option off, input range, format 1 and
        /// line length, then encodes; only a fully configured codec reaches Encode.
        /// </summary>
        internal static byte[] ReadStream(byte[] data, int offset, int count, bool wrapLines, int lineLength)
        {
            CryptoStreamState codec = new CryptoStreamState(null, new object());
            codec.SetWrapLines(wrapLines);
            codec.SetOption(false);
            codec.SetInput(data, offset, count);
            codec.SetFormat(1);
            codec.SetLineLength(lineLength);
            try
            {
                // Only AppException becomes the empty result; any other exception from Encode
                // reaches the caller.
                codec.Encode();
            }
            catch (AppException)
            {
                return RuntimeSettings.EmptyBytes;
            }
            return codec.GetEncoded();
        }

        /// <summary>
        /// Decodes the whole array; data must not be null because its Length is read.
        /// </summary>
        internal static byte[] Transform(int format, byte[] data)
        {
            return TransformRange(format, data, 0, data.Length);
        }

        /// <summary>
        /// The reverse of EncryptCore: non-strict mode, the range is given as encoded input, Decode
        /// runs, and GetDecoded supplies the result, or RuntimeSettings.EmptyBytes on AppException.
        /// </summary>
        internal static byte[] TransformRange(int format, byte[] data, int offset, int count)
        {
            CryptoStreamState codec = new CryptoStreamState(null, new object());
            codec.SetStrict(false);
            codec.SetEncodedInput(data, offset, count);
            codec.SetFormat(format);
            try
            {
                codec.Decode();
            }
            catch (AppException)
            {
                return RuntimeSettings.EmptyBytes;
            }
            return codec.GetDecoded();
        }

        /// <summary>
        /// Text goes to bytes with the default encoding, through Encrypt with the given format, and
        /// the output back to text with the same encoding.
        /// </summary>
        internal static string TransformText(int format, string text)
        {
            return BytesToString(Encrypt(format, GetBytesEncoded(text)));
        }

        internal static byte[] Encrypt(int format, byte[] data)
        {
            return EncryptCore(format, data, 0, data.Length, false);
        }

        internal static byte[] EncryptSegment(int format, byte[] data, int offset, int count)
        {
            return EncryptCore(format, data, offset, count, false);
        }

        /// <summary>
        /// Unlike ReadStream, it sets no wrap flag or line length, so the codec keeps whatever it
        /// uses when those setters are not called.
        /// </summary>
        internal static byte[] EncryptCore(int format, byte[] data, int offset, int count, bool option)
        {
            CryptoStreamState codec = new CryptoStreamState(null, new object());
            codec.SetOption(option);
            codec.SetInput(data, offset, count);
            codec.SetFormat(format);
            try
            {
                codec.Encode();
            }
            catch (AppException)
            {
                return RuntimeSettings.EmptyBytes;
            }
            return codec.GetEncoded();
        }

        /// <summary>
        /// Assembles up to count bytes; for bytes 0x01, 0x02 with count 2, little-endian gives
        /// 0x0201 = 513 and big-endian gives 0x0102 = 258.
        /// </summary>
        internal static int ReadInt32(byte[] data, int offset, int count, bool bigEndian)
        {
            int value = 0;
            if (!bigEndian)
            {
                for (int i = 0; i < count; i++)
                    value |= (data[offset++] & 255) << 8 * i;
            }
            else
            {
                while (count-- > 0)
                    value = value << 8 | data[offset++] & 255;
            }
            return value;
        }

        /// <summary>
        /// Always reads in little-endian order.
        /// </summary>
        internal static int ReadInt32Default(byte[] data, int offset, int count)
        {
            return ReadInt32(data, offset, count, false);
        }

        /// <summary>
        /// Any exception from the trim and parse steps is rethrown as AppException code 202, with
        /// the inner exception's message joined onto a fixed text.
        /// </summary>
        internal static int ParseInt32(string text)
        {
            int value;
            try
            {
                value = NativeHandle.ParseInt<string>(RasNative.NormalizeEntryName<string>(text, 'ƞ', 395), 396, 505);
            }
            catch (Exception ex)
            {
                throw new AppException(202, NodeListBase.JoinValues<string, string>(AlgorithmInitializer.GetString(1728601835, typeof(ResourceKey), null, 1), AppException.ExtractMessage(ex), 297, 285));
            }
            return value;
        }

        /// <summary>
        /// Shrinks the length while the highest remaining byte is zero, then writes the low bytes
        /// first: 0x1234 gives length 2 and {0x34, 0x12}; 0 gives {0x00}; a negative value keeps
        /// all 4 bytes.
        /// </summary>
        internal static byte[] IntToBytes(int value)
        {
            int length = 4;
            uint mask = 4278190080u;
            while (length > 1 && (mask & value) == 0L)
            {
                length--;
                mask >>= 8;
            }
            byte[] result = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = (byte)value;
                value >>= 8;
            }
            return result;
        }

        /// <summary>
        /// Writes the lowest byte last (big-endian), with the length capped through
        /// BlobReaderBase.Min against 4; 258 with length 4 gives {0, 0, 1, 2}.
        /// </summary>
        internal static byte[] EncodeInt(int value, int length)
        {
            length = BlobReaderBase.Min(length, 4, 678, 657);
            byte[] result = new byte[length];
            for (int i = 0; i < length; )
            {
                result[length - i++ - 1] = (byte)(value & 255);
                value >>= 8;
            }
            return result;
        }

        /// <summary>
        /// Chains to DecryptWithCheck with 5 dashes, then DecryptWithPassword with a fixed headers
        /// string, and finally DecryptCore with a 72-character line length.
        /// </summary>
        internal static byte[] Decrypt(byte[] data, string label)
        {
            return DecryptWithCheck(data, label, 5);
        }

        internal static byte[] DecryptWithCheck(byte[] data, string label, int dashCount)
        {
            return DecryptWithPassword(data, label, dashCount, CbcCipher.DecodeString(1, '\u0090', 1103844205));
        }

        internal static byte[] DecryptWithPassword(byte[] data, string label, int dashCount, string headers)
        {
            return DecryptCore(data, label, dashCount, 72, headers);
        }

        /// <summary>
        /// Builds a block of header line, headers text, body and footer line; an empty or null
        /// input yields RuntimeSettings.EmptyBytes with no framing.
        /// </summary>
        internal static byte[] DecryptCore(byte[] data, string label, int dashCount, int lineLength, string headers)
        {
            if (data == null || data.Length == 0)
                return RuntimeSettings.EmptyBytes;
            // A null headers value is replaced by a fixed default string before the suffix check
            // below.
            if (headers == null)
                headers = CbcCipher.DecodeString(4, '|', 1103844200);
            // When ChunkWriter.ComputeKey of the headers is positive and HashHelper.CompareStrings
            // against a fixed string is false, that string is appended to the headers.
            if (ChunkWriter.ComputeKey<string>(headers, 'Έ', 910) > 0
                && !HashHelper.CompareStrings<string, string>(headers, ByteStringFactory.GetString(null, 3, null, 755722870), 313, 322))
                headers = NodeListBase.JoinValues<string, string>(headers, ByteStringFactory.GetString(null, 3, null, 755722870), 958, 906);
            string dashes = CbcCipher.DecodeString(7, 'f', 1103844203);
            string padding = CbcCipher.DecodeString(3, '\u001C', 1103844207);
            // Dashes and padding trade off so the frame keeps one width: dashCount 5 adds five '-'
            // and no spaces, dashCount 3 adds three '-' and two spaces; a dashCount above 5 adds
            // no spaces.
            for (int i = 0; i < dashCount; i++)
                dashes = ObjectComparer.Concat<object, object>(dashes, '-', 8, 105);
            for (int i = dashCount; i < 5; i++)
                padding = ObjectComparer.Concat<object, object>(padding, ' ', 105, 8);
            // Header and footer differ only in their third piece; both embed the label through
            // EncodingProvider.NormalizeText and are turned into bytes with LoadBytes.
            byte[] header = LoadBytes(StreamDecoder3.JoinStrings(new string[]
            {
                dashes,
                padding,
                ExceptionText.GetString(typeof(TypeMarker2), 15L, 2089787634, 0),
                EncodingProvider.NormalizeText<string>(label, 219, '\u0090'),
                padding,
                dashes,
                ByteStringFactory.GetString(null, 0, null, 755722869)
            }, 814, 835));
            byte[] footer = LoadBytes(StreamDecoder3.JoinStrings(new string[]
            {
                dashes,
                padding,
                ArgumentHelper.GetString(null, 7, 1027069386),
                EncodingProvider.NormalizeText<string>(label, 410, 'Ǒ'),
                padding,
                dashes,
                ByteStringFactory.GetString(null, 8, null, 755722877)
            }, 928, 973));
            // Only input with a byte above 127 in its first 5000 bytes is run through the codec
            // (format 1, lineLength); other input is embedded as it is.
            if (IsBinary(data))
            {
                CryptoStreamState codec = new CryptoStreamState(null, new object());
                codec.SetInput(data, 0, data.Length);
                codec.SetFormat(1);
                codec.SetLineLength(lineLength);
                // Not inside a try block, so an AppException from Encode reaches the caller here,
                // unlike in the other wrappers.
                codec.Encode();
                data = codec.GetEncoded();
            }
            // Adds a newline only when the body does not already end with one, so the footer
            // always starts on its own line.
            byte[] lineEnd = ByteBuffer2.EndsWith(data, RuntimeSettings.NewLineBytes) ? RuntimeSettings.EmptyBytes : RuntimeSettings.NewLineBytes;
            // The order header, headers, body, line end, footer matches what ExtractBlock later
            // searches for.
            return new ByteBuffer2().LoadBytes(header).LoadString(headers).LoadBytes(data).LoadBytes(lineEnd).LoadBytes(footer).ToArray();
        }

        /// <summary>
        /// Checks at most the first 5000 bytes; data {0x41, 0x80} returns true at index 1, while an
        /// array whose bytes there are all 127 or less returns false.
        /// </summary>
        internal static bool IsBinary(byte[] data)
        {
            int limit = BlobReaderBase.Min(5000, data.Length, 999, 976);
            for (int i = 0; i < limit; i++)
            {
                if (data[i] > 127)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the bytes between the labelled header and footer, searching first in the data
        /// and then, if no header is found, in a file named by the data.
        /// </summary>
        internal static byte[] ExtractBlock(byte[] data, string label)
        {
            if (data == null || data.Length == 0)
                return RuntimeSettings.EmptyBytes;
            byte[] header = LoadBytes(ParserBase.Concatenate<string, string, string>(StringTable.DecodeString(7, label, 730695324), EncodingProvider.NormalizeText<string>(label, 35, 'h'), ErrorMessages.GetString(null, 92632499, 6), 1003, '·'));
            byte[] footer = LoadBytes(ParserBase.Concatenate<string, string, string>(NativeHandle.DecodeString(1883258586, null, 7), EncodingProvider.NormalizeText<string>(label, 221, '\u0096'), ErrorMessages.GetString(null, 92632497, 4), 373, 'ę'));
            ByteBuffer2 buffer = new ByteBuffer2();
            buffer.LoadAll(data);
            int start = buffer.FindFirst(header);
            // With no header in the data, the data itself is taken as text and tried as a file
            // path.
            if (start == -1)
            {
                FileEntry file = new FileEntry(BytesToString(data));
                if (file.Exists())
                {
                    try
                    {
                        StreamWrapper input = new GuardedStream(new FileStreamReader(file));
                        try
                        {
                            // The buffer is sized from the file length, and data is replaced, so
                            // later uses of data.Length refer to the file contents.
                            data = new byte[(int)file.GetLength()];
                            int read;
                            int total = 0;
                            // Read may return fewer bytes than asked for, so reading continues
                            // until it returns 0.
                            while ((read = input.Read(data, total, data.Length - total)) > 0)
                                total += read;
                            input.Flush();
                        }
                        finally
                        {
                            input.Close();
                        }
                        buffer.LoadAll(data);
                    }
                    catch (IOException)
                    {
                        // Only IOException is caught; a file that cannot be read yields
                        // RuntimeSettings.EmptyBytes.
                        return RuntimeSettings.EmptyBytes;
                    }
                }
                // Searches again, either in the file contents or, if no file existed, in the
                // unchanged buffer.
                start = buffer.FindFirst(header);
            }
            // Without a header the whole input is taken from position 0.
            if (start >= 0)
                start += header.Length;
            else
                start = 0;
            // The footer is searched only after the body start; when it is not found (end below
            // start), the body runs to the end of the data.
            int end = buffer.FindFrom(footer, start);
            if (end < start)
                end = data.Length;
            data = Slice(data, start, end - start);
            // Text bodies are passed through NormalizeBytes, while bodies with high bytes are
            // returned as sliced.
            if (!IsBinary(data))
                data = NormalizeBytes(data);
            return data;
        }

        /// <summary>
        /// Two nulls count as equal; one null or a length difference is unequal; otherwise every
        /// byte is compared, so {1,2} and {1,3} differ at index 1.
        /// </summary>
        internal static bool BytesEqual(byte[] first, byte[] second)
        {
            if (first == null && second == null)
                return true;
            if (first == null || second == null || first.Length != second.Length)
                return false;
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Splits on any single character from separators; for "a,,b" with ",", the loop emits "a",
        /// then an empty piece that is kept only with keepEmpty, and the text after the last
        /// separator is handled after the loop.
        /// </summary>
        public static string[] SplitTokens(string text, string separators, bool trim, bool keepEmpty)
        {
            if (text == null || ChunkWriter.ComputeKey<string>(text, '\u0088', 142) == 0)
                return new string[0];
            char[] chars = Rc2Cipher.StringToChars<string>(text, 'Ò', 198);
            char[] separatorChars = Rc2Cipher.StringToChars<string>(separators, '\u0081', 149);
            ItemList tokens = new ItemList();
            int tokenStart = 0;
            for (int i = 0; i < chars.Length; i++)
            {
                // The inner loop stops at the first matching separator, so each character ends at
                // most one token.
                for (int j = 0; j < separatorChars.Length; j++)
                {
                    if (chars[i] != separatorChars[j])
                        continue;
                    int start = tokenStart;
                    int end = i;
                    // Trimming only moves the start and end indexes inward; the token is cut from
                    // the original text afterwards.
                    if (trim)
                    {
                        while (start < end && NumberReader.IsWhiteSpace(chars[start], 109, 48))
                            start++;
                        while (start < end && NumberReader.IsWhiteSpace(chars[end - 1], 172, 241))
                            end--;
                    }
                    if (start != end || keepEmpty)
                        LookupHelpers.AddOrLocate<ArrayList, object>(tokens, SafeSubstring(text, start, end), 'ƀ', 'ƣ');
                    // The next token starts just after the separator, so the separator is never
                    // part of any token.
                    tokenStart = i + 1;
                    break;
                }
            }
            // The tail after the last separator is trimmed through RasNative.NormalizeEntryName
            // instead of the index walk above, and is added only if ComputeKey is positive or
            // keepEmpty is set.
            if (tokenStart < ChunkWriter.ComputeKey<string>(text, 'ɞ', 600))
            {
                string last = SubstringFrom(text, tokenStart);
                if (trim)
                    last = RasNative.NormalizeEntryName<string>(last, 'ͥ', 880);
                if (ChunkWriter.ComputeKey<string>(last, '˻', 765) > 0 || keepEmpty)
                    tokens.Add(last);
            }
            return (string[])tokens.ToArray(typeof(string));
        }

        /// <summary>
        /// Drops empty tokens; SplitText also turns trimming off.
        /// </summary>
        public static string[] SplitLines(string text, string separators, bool trim)
        {
            return SplitTokens(text, separators, trim, false);
        }

        public static string[] SplitText(string text, string separators)
        {
            return SplitLines(text, separators, false);
        }

        /// <summary>
        /// Passes only the first character through EncodingProvider.NormalizeText and joins it back
        /// to the rest unchanged.
        /// </summary>
        public static string RotateString(string text)
        {
            string first = SafeSubstring(text, 0, 1);
            return NodeListBase.JoinValues<string, string>(EncodingProvider.NormalizeText<string>(first, 675, '˨'), SubstringFrom(text, 1), 773, 817);
        }

        /// <summary>
        /// Writes value as length big-endian bytes through ToBytes, runs them through Encrypt with
        /// format 8, and decodes the output with the default encoding.
        /// </summary>
        internal static string LongToText(long value, int length)
        {
            return BytesToString(Encrypt(8, ToBytes(value, length)));
        }

        /// <summary>
        /// Same byte layout as LongToText, but converted by CryptoStreamState.ToHex with the
        /// upperCase flag.
        /// </summary>
        internal static string LongToTextCased(long value, int length, bool upperCase)
        {
            return BytesToString(CryptoStreamState.ToHex(ToBytes(value, length), upperCase));
        }

        public static char CharAt(TextBuilder builder, int index)
        {
            return builder.CharAt(index);
        }

        /// <summary>
        /// Takes an exclusive end position and turns it into a length; start 2 and end 5 give three
        /// characters.
        /// </summary>
        public static string ReaderSubstring(TextBuilder builder, int start, int end)
        {
            return builder.Substring(start, end - start);
        }

        /// <summary>
        /// Uses the length of the builder's content as the end position.
        /// </summary>
        public static string ReaderTail(TextBuilder builder, int start)
        {
            return ReaderSubstring(builder, start, builder.ToText().Length);
        }

        public static string SubstringFrom(string text, int start)
        {
            return InteropHelpers.GetSubstring<string>(text, start, 'ƨ', 399);
        }

        /// <summary>
        /// Also takes an exclusive end, converted to the count end - start before the call.
        /// </summary>
        public static string SafeSubstring(string text, int start, int end)
        {
            return CbcCipher.ExtractSubstring<string>(text, start, end - start, 'Î', 217);
        }

        public static bool EqualsIgnoreCase(string first, string second)
        {
            return CompareIgnoreCase(first, second) == 0;
        }

        /// <summary>
        /// Compares with StringComparison.OrdinalIgnoreCase, so no culture rules apply;
        /// EqualsIgnoreCase relies on a zero result.
        /// </summary>
        public static int CompareIgnoreCase(string first, string second)
        {
            return AssemblyNameReader.Compare<string, string>(first, second, StringComparison.OrdinalIgnoreCase, 742, 698);
        }

        /// <summary>
        /// A null encoding name, or one for which ComputeKey returns 0, uses the default encoding;
        /// any other name is first mapped through ResolveEncodingName.
        /// </summary>
        internal static string DecodeText(byte[] data, int offset, int count, string encodingName)
        {
            try
            {
                if (encodingName == null || ChunkWriter.ComputeKey<string>(encodingName, '˒', 724) == 0)
                    return DecodeRange(data, offset, count);
                Encoding encoding = MiscHelpers.GetEncodingByName<string>(ResolveEncodingName(encodingName), 330, 273) as Encoding;
                return StateData.GetString<Encoding>(encoding, data, offset, count, 707, 659);
            }
            catch (Exception ex)
            {
                // Every exception, including an AppException, is wrapped in a new AppException.
                throw new AppException(ex);
            }
        }

        /// <summary>
        /// Lowercases the name and matches it against several fixed groups, each mapped to one
        /// returned name; a name with no match is returned unchanged, in its original case.
        /// </summary>
        protected static string ResolveEncodingName(string name)
        {
            // Null or empty names skip lowercasing and are returned as given.
            if (IsEmpty(name))
                return name;
            string lower = TextBuilder.ToLowerText<string>(name, 'ϓ', 910);
            if (MessageDecoder.ValuesEqual<string, string>(lower, ExceptionText.GetString(typeof(CertificateHelper), 8L, 2089787641, 2), 837, 811))
                return ErrorMessages.GetText(null, 1655472161, 3);
            if (MessageDecoder.ValuesEqual<string, string>(lower, ArgumentHelper.GetString(null, 2, 1027069384), 1011, 925)
                || MessageDecoder.ValuesEqual<string, string>(lower, AlgorithmInitializer.GetString(1728601735, typeof(SegmentEncoder), null, 3), 103, 9)
                || MessageDecoder.ValuesEqual<string, string>(lower, NativeHandle.DecodeString(1883258581, null, 4), 218, 180)
                || MessageDecoder.ValuesEqual<string, string>(lower, StringTable.DecodeString(6, null, 730695339), 823, 857)
                || MessageDecoder.ValuesEqual<string, string>(lower, BlobReaderBase.GetString(1284320081, 3, null), 273, 383)
                || MessageDecoder.ValuesEqual<string, string>(lower, ErrorMessages.GetText(null, 1655472190, 4), 731, 693)
                || MessageDecoder.ValuesEqual<string, string>(lower, ExceptionText.GetString(typeof(ScratchLayout), 3L, 2089787589, 7), 920, 1014)
                || MessageDecoder.ValuesEqual<string, string>(lower, CbcCipher.DecodeString(1, '\u0093', 1103845680), 491, 389)
                || MessageDecoder.ValuesEqual<string, string>(lower, ByteStringFactory.GetString(null, 3, null, 755722501), 769, 879)
                || MessageDecoder.ValuesEqual<string, string>(lower, ArgumentHelper.GetString(null, 4, 1027069396), 607, 561)
                || MessageDecoder.ValuesEqual<string, string>(lower, ErrorMessages.GetString(null, 92632467, 4), 791, 889))
                return BlobReaderBase.GetString(1284320093, 4, name);
            if (MessageDecoder.ValuesEqual<string, string>(lower, ByteStringFactory.GetString(null, 0, null, 755721973), 205, 163)
                || MessageDecoder.ValuesEqual<string, string>(lower, ArgumentHelper.GetString(null, 4, 1027069346), 731, 693)
                || MessageDecoder.ValuesEqual<string, string>(lower, ErrorMessages.GetString(null, 92632477, 7), 810, 836)
                || MessageDecoder.ValuesEqual<string, string>(lower, AlgorithmInitializer.GetString(1728601741, typeof(TeaCore2), null, 1), 174, 192)
                || MessageDecoder.ValuesEqual<string, string>(lower, NativeHandle.DecodeString(1883258563, null, 4), 442, 468)
                || MessageDecoder.ValuesEqual<string, string>(lower, StringTable.DecodeString(0, null, 730695363), 771, 877)
                || MessageDecoder.ValuesEqual<string, string>(lower, BlobReaderBase.GetString(1284320039, 7, name), 688, 734))
                return ByteStringFactory.GetString(null, 4, null, 755721961);
            if (MessageDecoder.ValuesEqual<string, string>(lower, NativeHandle.DecodeString(1883258420, null, 8), 864, 782)
                || MessageDecoder.ValuesEqual<string, string>(lower, StringTable.DecodeString(7, name, 730695379), 314, 340)
                || MessageDecoder.ValuesEqual<string, string>(lower, BlobReaderBase.GetString(1284320053, 1, name), 487, 393)
                || MessageDecoder.ValuesEqual<string, string>(lower, ErrorMessages.GetText(null, 1655472179, 0), 840, 806)
                || MessageDecoder.ValuesEqual<string, string>(lower, ExceptionText.GetString(typeof(StreamSource), 11L, 2089787605, 0), 923, 1013))
                return ErrorMessages.GetString(null, 92632169, 1);
            // This last group compares with string.Equals instead of MessageDecoder.ValuesEqual.
            if (lower.Equals(StringTable.DecodeString(5, null, 730695393))
                || lower.Equals(BlobReaderBase.GetString(1284320015, 4, name))
                || lower.Equals(ErrorMessages.GetText(null, 1655472176, 5))
                || lower.Equals(ExceptionText.GetString(typeof(ResourceBlobReader), 11L, 2089787608, 6))
                || lower.Equals(CbcCipher.DecodeString(3, 'M', 1103845670)))
                return AlgorithmInitializer.GetString(1728601757, typeof(Encryptor), null, 0);
            return name;
        }

        internal static string DecodeWithEncoding(byte[] data, string encodingName)
        {
            try
            {
                return DecodeText(data, 0, data.Length, encodingName);
            }
            catch (Exception ex)
            {
                throw new AppException(ex);
            }
        }

        internal static string BytesToString(byte[] data)
        {
            return DecodeRange(data, 0, data.Length);
        }

        internal static Encoding GetEncoding()
        {
            return CertificateHelper2.GetDefaultEncoding(1002, '϶') as Encoding;
        }

        /// <summary>
        /// Uses the same encoding as GetBytesEncoded, so bytes produced there decode back to the
        /// same text here.
        /// </summary>
        internal static string DecodeRange(byte[] data, int offset, int count)
        {
            return StateData.GetString<Encoding>(GetEncoding(), data, offset, count, 766, 686);
        }

        internal static string DecodeUnicode(byte[] data)
        {
            return DecodeSafe(data, 0, data.Length);
        }

        /// <summary>
        /// Picks one of two encoding names depending on whether the platform reports WinCE, then
        /// decodes through DecodeText.
        /// </summary>
        internal static string DecodeSafe(byte[] data, int offset, int count)
        {
            if (DefaultCodec.GetPlatform<OperatingSystem>(NodeListBase.GetOsVersion('ƣ', 'Ǉ'), 330, 'Ĵ') != PlatformID.WinCE)
                return DecodeText(data, offset, count, ArgumentHelper.GetString(null, 4, 1027069354));
            return DecodeText(data, offset, count, ByteStringFactory.GetString(null, 2, null, 755722513));
        }

        /// <summary>
        /// Mirrors DecodeText for the other direction: a missing or empty name uses the default
        /// encoding, and any failure is rethrown as AppException.
        /// </summary>
        internal static byte[] LoadEncrypted(string text, string encodingName)
        {
            try
            {
                if (encodingName == null || ChunkWriter.ComputeKey<string>(encodingName, 'ɲ', 628) == 0)
                    return GetBytesEncoded(text);
                return LookupHelpers.EncodeText<Encoding, string>(MiscHelpers.GetEncodingByName<string>(ResolveEncodingName(encodingName), 601, 514), text, '˹', 734);
            }
            catch (Exception ex)
            {
                throw new AppException(ex);
            }
        }

        internal static byte[] GetBytesEncoded(string text)
        {
            return LookupHelpers.EncodeText<Encoding, string>(GetEncoding(), text, 'á', 198);
        }

        /// <summary>
        /// Makes the same WinCE platform choice as DecodeSafe; the header, footer and static tables
        /// are all built through this method.
        /// </summary>
        internal static byte[] LoadBytes(string text)
        {
            if (DefaultCodec.GetPlatform<OperatingSystem>(NodeListBase.GetOsVersion('ˮ', 'ʊ'), 962, 'μ') != PlatformID.WinCE)
                return LoadEncrypted(text, ArgumentHelper.GetString(null, 4, 1027069354));
            return LoadEncrypted(text, ByteStringFactory.GetString(null, 7, null, 755722516));
        }

        internal static byte[] GetUtf8Bytes(string text)
        {
            return LookupHelpers.EncodeText<Encoding, string>(EncodedBlobReader.GetEncoding(240, 199), text, 'Ȅ', 547);
        }

        internal static long ParseHex64(string text)
        {
            return KeyBuilder.ParseCount<string>(text, NumberStyles.HexNumber, 'ʲ', 715);
        }

        internal static long ParseHex(string text)
        {
            return NumberReader.ParseInt64<string>(text, NumberStyles.HexNumber, 748, 'ʘ');
        }

        internal static char[] ToCharArray(string text)
        {
            return Rc2Cipher.StringToChars<string>(NodeListBase.JoinValues<string, string>(text, NativeHandle.DecodeString(1883255953, null, 1), 362, 350), '¿', 171);
        }

        /// <summary>
        /// Reads big-endian and stops at the end of the array; bytes {1, 2, 3} with offset 1 and
        /// count 5 yield 0x0203 = 515.
        /// </summary>
        public static long ReadInt64(byte[] data, int offset, int count)
        {
            long value = 0L;
            while (count > 0 && offset < data.Length)
            {
                value = value << 8 | data[offset++] & 255;
                count--;
            }
            return value;
        }

        public static byte[] ToBytes32(int value)
        {
            return ToBytes(value, 4);
        }

        public static byte[] ToBytes64(long value)
        {
            return ToBytes(value, 8);
        }

        public static byte[] ToBytes(long value, int length)
        {
            byte[] result = new byte[length];
            WriteBytes(value, result, 0, length);
            return result;
        }

        /// <summary>
        /// Fills from the last position backwards, so the lowest byte lands at offset + count - 1;
        /// ToBytes(258, 4) gives {0, 0, 1, 2}, and beyond eight bytes the arithmetic shift fills
        /// with 0x00 for non-negative and 0xFF for negative values.
        /// </summary>
        public static void WriteBytes(long value, byte[] buffer, int offset, int count)
        {
            for (int i = offset + count - 1; i >= offset; i--)
            {
                buffer[i] = (byte)(value & 255L);
                value >>= 8;
            }
        }

        /// <summary>
        /// Every item but the last is followed by the separator; the last is followed by a fixed
        /// string from CbcCipher.DecodeString instead.
        /// </summary>
        public static string JoinStrings(string[] values, string separator)
        {
            TextBuilder builder = new TextBuilder();
            for (int i = 0; i < values.Length; i++)
                builder.Append(NodeListBase.JoinValues<string, string>(values[i], i < values.Length - 1 ? separator : CbcCipher.DecodeString(6, '\0', 1103844202), 255, 203));
            return builder.ToText();
        }

        /// <summary>
        /// True for null or when ChunkWriter.ComputeKey returns zero or less.
        /// </summary>
        public static bool IsEmpty(string text)
        {
            return text == null || ChunkWriter.ComputeKey<string>(text, 'Ω', 943) <= 0;
        }

        public static string NewGuidString()
        {
            return GuidSource.NewGuid(462, 'Ǡ').ToString();
        }

        public Transcoder()
        {
        }

        /// <summary>
        /// Calls ControlPropertySetters.HookResourceResolve before any of the string lookups below,
        /// then fills PrimaryBytes, SecondaryBytes and NameTable; an exception here fails the
        /// type's initialization, making Transcoder unusable.
        /// </summary>
        [SecuritySafeCritical]
        static Transcoder()
        {
            ControlPropertySetters.HookResourceResolve();
            PrimaryBytes = LoadBytes(BlobReaderBase.GetString(1284320018, 5, null));
            SecondaryBytes = LoadBytes(ArgumentHelper.GetString(null, 1, 1027069372));
            string[] names = new string[4];
            names[0] = BlobReaderBase.GetString(1284320186, 4, null);
            names[1] = ErrorMessages.GetText(null, 1655472160, 2);
            names[2] = ArgumentHelper.GetString(null, 8, 1027069337);
            names[3] = ErrorMessages.GetText(null, 1655472130, 7);
            NameTable = names;
        }
    }
}
