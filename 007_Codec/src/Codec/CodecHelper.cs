/*
 * Static helpers for copying and slicing byte arrays, converting between text and bytes under a
 * default or named charset, packing and unpacking integers as byte sequences, splitting and
 * comparing strings, and running Base64Codec transforms. Most public wrappers fill in fixed
 * arguments and forward to one general method, such as TransformAt to TransformWithFlush, or
 * WrapBytes through ApplyStringKey and ApplyKeyed to BuildPayload. BuildPayload frames data
 * between a header and trailer built from an uppercased name, and ReadPayloadStream takes data
 * back out from between start and end markers built from a name. Codec failures in the transform
 * methods give empty arrays, while charset and parse failures are rethrown as ProtocolException.
 * The static constructor calls Bootstrap.Initialize before it fills HeaderBytes, TrailerBytes and
 * ColumnNames.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace Codec {
	internal partial class CodecHelper : Defaults {
		internal static byte[] HeaderBytes;
		internal static byte[] TrailerBytes;
		internal static string[] ColumnNames;
		internal RecordList Buffer;
		internal int Position;
		internal string Label;

		/// <summary>
		/// A null input gives Defaults.EmptyBytes instead of a new array; any other input is copied
		/// in full through CopyRange.
		/// </summary>
		public static byte[] CopyOrEmpty(byte[] data) {
			byte[] rv = (data == null) ? Defaults.EmptyBytes : CopyRange(data, 0, data.Length);
			return rv;
		}

		/// <summary>
		/// Offset and length are clamped rather than rejected, so a null array or an out-of-range
		/// request never throws. For example, with 10 bytes, offset 8 and length 5, the length
		/// shrinks to 2 and bytes 8 and 9 are returned. A negative offset becomes 0, and an offset
		/// past the end gives an empty result.
		/// </summary>
		public static byte[] SliceChecked(byte[] data, int offset, int length) {
			if (data == null) {
				return Defaults.EmptyBytes;
			}
			if (offset < 0) {
				offset = 0;
			}
			if (offset > data.Length) {
				offset = data.Length;
			}
			if (length < 0) {
				length = 0;
			}
			if (offset + length > data.Length) {
				length = data.Length - offset;
			}
			return CopyRange(data, offset, length);
		}

		/// <summary>
		/// Does no bounds checks of its own, so callers must pass a range that fits, as
		/// SliceChecked makes sure of.
		/// </summary>
		private static byte[] CopyRange(byte[] data, int offset, int length) {
			byte[] r = new byte[length];
			SystemHelpers.CopyBytes(data, offset, r, 0, length);
			return r;
		}

		/// <summary>
		/// Decodes the bytes to text with the default encoding, then re-encodes that text through
		/// TextToBytes. ReadPayloadStream uses it on marker-delimited content that has no byte
		/// above 127.
		/// </summary>
		internal static byte[] BytesFromTextBytes(byte[] data) {
			byte[] v = TextToBytes(BytesToString(data));
			return v;
		}

		internal static byte[] TextToBytes(string text) {
			byte[] r = (byte[])TextConverter.ToBytes<string>(text, 592, 616);
			return r;
		}

		internal static byte[] ToBytesWithFlag(byte[] data, bool lineBreaks) {
			byte[] result = ConvertSegment(data, 0, data.Length, lineBreaks);
			return result;
		}

		internal static string BytesToText(byte[] data) {
			string s = BytesToString(ConvertSegmentWithFlag(data, 0, data.Length));
			return s;
		}

		internal static byte[] ConvertSegmentWithFlag(byte[] data, int offset, int length) {
			byte[] result = ConvertSegment(data, offset, length, true);
			return result;
		}

		internal static byte[] ConvertSegment(byte[] data, int offset, int length, bool lineBreaks) {
			// Forwards with a line length of 76. EncodeBase64Segment does not use that value
			// itself; wrapping depends only on the lineBreaks flag.
			byte[] result = EncodeBase64Segment(data, offset, length, lineBreaks, 76);
			return result;
		}

		internal static byte[] EncodeBase64Segment(byte[] data, int offset, int length, bool lineBreaks, int lineLength) {
			// With InsertLineBreaks, .NET Base64 output is wrapped every 76 characters; with None
			// it is one unbroken line.
			Base64FormattingOptions options = lineBreaks ? Base64FormattingOptions.InsertLineBreaks : Base64FormattingOptions.None;
			byte[] result = StringToBytes(ReadyDecoder.EncodeBase64(data, offset, length, options, 845, '̸'));
			return result;
		}

		internal static byte[] ReadBlob(int mode, byte[] data) {
			byte[] result = ExecuteTransform(mode, data, 0, data.Length);
			return result;
		}

		/// <summary>
		/// The codec gets its local data and mode before StartHandshake runs. A ProtocolException
		/// from that call gives an empty array. Otherwise the value from ThrowPending is cast to
		/// byte[], so it must be a byte array.
		/// </summary>
		internal static byte[] ExecuteTransform(int mode, byte[] data, int offset, int length) {
			object rv;
			Base64Codec codec = new Base64Codec(null, new object());
			codec.SetConnected3(false);
			codec.SetLocalData(data, offset, length);
			codec.SetProtocolVersion(mode);
			try {
				codec.StartHandshake();
			} catch (ProtocolException) {
				return Defaults.EmptyBytes;
			}
			rv = codec.ThrowPending();
			return (byte[])rv;
		}

		internal static string DecodeStringAt(int mode, string text) {
			string b = BytesToString(TransformAt(mode, StringToBytes(text)));
			return b;
		}

		/// <summary>
		/// Runs the non-strict transform over the whole array.
		/// </summary>
		internal static byte[] TransformAt(int mode, byte[] data) {
			byte[] result = TransformWithFlush(mode, data, 0, data.Length, false);
			return result;
		}

		internal static byte[] TransformRange(int mode, byte[] data, int offset, int length) {
			byte[] result = TransformWithFlush(mode, data, offset, length, false);
			return result;
		}

		/// <summary>
		/// Mirrors ExecuteTransform, but the input is set as remote data, the work runs through
		/// GetCount2, and the result is read back with GetLocalData. A ProtocolException gives
		/// Defaults.EmptyBytes.
		/// </summary>
		internal static byte[] TransformWithFlush(int mode, byte[] data, int offset, int length, bool strict) {
			object rv;
			Base64Codec codec = new Base64Codec(null, new object());
			codec.SetStrict(strict);
			codec.SetRemoteData(data, offset, length);
			codec.SetProtocolVersion(mode);
			try {
				codec.GetCount2();
			} catch (ProtocolException) {
				return Defaults.EmptyBytes;
			}
			rv = codec.GetLocalData();
			return (byte[])rv;
		}

		/// <summary>
		/// The flag selects the byte order. When it is false, the first byte is least significant:
		/// bytes 0x34 0x12 give 0x1234. When it is true, each byte shifts the value left by 8, so
		/// 0x12 0x34 gives 0x1234. At most four bytes fit into the int result.
		/// </summary>
		internal static int ReadLittleEndianInt(byte[] data, int offset, int length, bool bigEndian) {
			int value = 0;
			if (!bigEndian) {
				for (int k = 0; k < length; k++) {
					value |= (data[offset++] & 255) << 8 * k;
				}
			} else {
				while (length-- > 0) {
					value = value << 8 | data[offset++] & 255;
				}
			}
			return value;
		}

		internal static int ReadInt32(byte[] data, int offset, int length) {
			int retv = ReadLittleEndianInt(data, offset, length, false);
			return retv;
		}

		/// <summary>
		/// The text is trimmed before parsing. Any failure becomes a ProtocolException with code
		/// 202, whose message joins a fixed prefix with the formatted message of the original
		/// exception.
		/// </summary>
		internal static int ParseIntOrThrow(string text) {
			int result;
			try {
				result = ByteArrayStream.ToInt32<string>(Checks.Trim<string>(text, 31, '}'), 'ż', 'Ę');
			} catch (Exception ex) {
				string message = (string)Formatter2.Concat<string, string>(nsoftware.core.GenCertDlg.GetString(988552568, 12, 5), ProtocolException.FormatMessage(ex), 255, 189);
				throw new ProtocolException(202, message);
			}
			return result;
		}

		/// <summary>
		/// Drops high zero bytes but always keeps at least one byte, then writes the rest least
		/// significant first. For 0x1234, the masks 0xFF000000 and 0x00FF0000 match nothing, so
		/// count falls to 2, giving 0x34 0x12. A negative value sign-extends against the mask, so
		/// it keeps all four bytes.
		/// </summary>
		internal static byte[] IntToLittleEndianBytes(int value) {
			int count = 4;
			uint mask = 0xFF000000u;
			while (count > 1 && ((long)mask & value) == 0L) {
				count--;
				mask >>= 8;
			}
			byte[] r = new byte[count];
			for (int i = 0; i < count; i++) {
				r[i] = (byte)value;
				value >>= 8;
			}
			return r;
		}

		/// <summary>
		/// Writes the value most significant first into width bytes, so the last byte holds the low
		/// 8 bits. For example, 0x0102 with width 2 gives 0x01 0x02. The width is first passed
		/// through DataTypeTwo.Min together with 4.
		/// </summary>
		internal static byte[] PackInt(int value, int width) {
			width = DataTypeTwo.Min(width, 4, 601, 'ȉ');
			byte[] r = new byte[width];
			int i = 0;
			while (i < width) {
				r[width - i++ - 1] = (byte)(value & 255);
				value >>= 8;
			}
			return r;
		}

		internal static byte[] WrapBytes(byte[] data, string name) {
			// A dash count of 5 means the header separators get no padding spaces.
			byte[] r = ApplyStringKey(data, name, 5);
			return r;
		}

		internal static byte[] ApplyStringKey(byte[] data, string name, int dashCount) {
			byte[] result = ApplyKeyed(data, name, dashCount, Resources.GetString(1631142470, name, 2));
			return result;
		}

		internal static byte[] ApplyKeyed(byte[] data, string name, int dashCount, string boundary) {
			byte[] rv = BuildPayload(data, name, dashCount, 72, boundary);
			return rv;
		}

		/// <summary>
		/// Null or empty data returns an empty array with no header or trailer. An absent boundary,
		/// or one that SignedDataReader.ComputeHash does not score as positive, is replaced by a
		/// Resources default. A boundary that fails the TextMatcher check gets a suffix appended.
		/// </summary>
		internal static byte[] BuildPayload(byte[] data, string name, int dashCount, int lineLength, string boundary) {
			if (data == null || data.Length == 0) {
				return Defaults.EmptyBytes;
			}
			if (boundary == null || SignedDataReader.ComputeHash<string>(boundary, 941, 964) <= 0) {
				boundary = Resources.GetString(1631142464, null, 4);
			}
			if (!TextMatcher.Matches<string, string>(boundary, ExceptionFormatter.GetString(1743225684, 5, 8, dashCount), '̋', '̰')) {
				boundary = (string)Formatter2.Concat<string, string>(boundary, ExceptionFormatter.GetString(1743225690, 14, 6, 2), 499, 433);
			}
			string prefix = Resources.GetString(1631142465, null, 5);
			string separator = Resources.GetString(1631142466, null, 6);
			int i;
			// The prefix gets dashCount dashes and the separator gets 5 - dashCount spaces. With
			// dashCount 3, that is three dashes and two spaces. With dashCount 5 or more, the
			// separator gets no spaces.
			for (i = 0; i < dashCount; i++) {
				prefix = (string)Formatter.Append<object, object>(prefix, '-', 'ʨ', '˘');
			}
			for (i = dashCount; i < 5; i++) {
				separator = (string)Formatter.Append<object, object>(separator, ' ', 'ϐ', 'Π');
			}
			// The header and trailer use the same layout, prefix, separator, a fixed word, the
			// uppercased name, separator and prefix, and differ only in the fixed word and the
			// closing text.
			string[] parts = new string[7];
			parts[0] = prefix;
			parts[1] = separator;
			parts[2] = FormatTable.GetString(typeof(nsoftware.ZenviRio.Utils.ServiceInfo), 732810918, 7, 'L');
			parts[3] = FileWriter.ToUpperText<string>(name, 445, 'ƹ');
			parts[4] = separator;
			parts[5] = prefix;
			parts[6] = ExceptionFormatter.GetString(1743225692, 0, 0, lineLength);
			byte[] header = StringToBytesSafe(TextJoiner.Join(parts, 614, 551));
			parts = new string[7];
			parts[0] = prefix;
			parts[1] = separator;
			parts[2] = Labels2.GetString(null, 806255104, 7, null);
			parts[3] = FileWriter.ToUpperText<string>(name, 313, 'Ľ');
			parts[4] = separator;
			parts[5] = prefix;
			parts[6] = ExceptionFormatter.GetString(1743225688, 15, 4, 14);
			byte[] trailer = StringToBytesSafe(TextJoiner.Join(parts, 1013, 948));
			// IsAsciiBytes returns true when a high byte is found, so only data holding bytes
			// above 127 goes through the codec. There it runs with protocol version 1, and the
			// record limit is set to lineLength.
			if (IsAsciiBytes(data)) {
				Base64Codec codec = new Base64Codec(null, new object());
				codec.SetRemoteData(data, 0, data.Length);
				codec.SetProtocolVersion(1);
				codec.SetRecordLimit(lineLength);
				codec.GetCount2();
				data = codec.GetLocalData();
			}
			// A CRLF is added only when the data does not already end with one, so the trailer
			// always starts on its own line without leaving a blank line before it.
			byte[] lineEnd = BufferWriter.EndsWith(data, Defaults.CrLfBytes) ? Defaults.EmptyBytes : Defaults.CrLfBytes;
			return new BufferWriter().AppendBytes(header).WriteText(boundary).AppendBytes(data).AppendBytes(lineEnd).AppendBytes(trailer).ToArray();
		}

		/// <summary>
		/// Scans at most the first 5000 bytes and returns true as soon as one is above 127. A
		/// longer array whose high bytes all come after that point returns false.
		/// </summary>
		internal static bool IsAsciiBytes(byte[] data) {
			int count = DataTypeTwo.Min(5000, data.Length, 395, 'Ǜ');
			for (int i = 0; i < count; i++) {
				if (data[i] > 127) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The start and end markers both contain the uppercased name. Null or empty input returns
		/// an empty array.
		/// </summary>
		internal static byte[] ReadPayloadStream(byte[] data, string name) {
			if (data == null || data.Length == 0) {
				return Defaults.EmptyBytes;
			}
			byte[] startMarker = StringToBytesSafe((string)MessageFormatter.Concat<string, string, string>(ByteArrayStream.GetString(1654762998, null, 8), FileWriter.ToUpperText<string>(name, 94, 'Z'), ExceptionFormatter.GetString(1743226445, 6, 2, 6), 640, 'ʐ'));
			byte[] endMarker = StringToBytesSafe((string)MessageFormatter.Concat<string, string, string>(nsoftware.ZenviRio.UIBinder.GetString(1397093312, typeof(LinePattern), 8), FileWriter.ToUpperText<string>(name, 477, 'Ǚ'), ExceptionFormatter.GetString(1743226440, 2, 7, 1), 588, 'ɜ'));
			BufferWriter buffer = new BufferWriter();
			buffer.WriteBytes(data);
			int start = buffer.FindBytes(startMarker);
			// Without the start marker, the bytes are treated as a file path. If that file exists,
			// its decoded content replaces the buffer content and is searched again. If it does
			// not exist, start stays -1.
			if (start == -1) {
				FileReference file = new FileReference(BytesToString(data));
				if (file.Exists()) {
					try {
						StreamWrapper input = (StreamWrapper)(Stream)new DecompressStream(new Base64Decoder(file));
						// The buffer is one byte larger than the file. Its size only affects how
						// much each Read call may return, because the loop keeps reading until
						// Read returns 0.
						byte[] chunk = new byte[(int)file.Length() + 1];
						MemoryStream content = new MemoryStream();
						int read;
						// Read may return fewer bytes than asked for, so this loops until it
						// returns 0.
						while ((read = input.Read(chunk, 0, chunk.Length)) > 0) {
							content.Write(chunk, 0, read);
						}
						input.Flush();
						data = content.ToArray();
						buffer = new BufferWriter();
						buffer.WriteBytes(data);
					} catch (IOException) {
						return Defaults.EmptyBytes;
					}
				}
				start = buffer.FindBytes(startMarker);
			}
			// When no start marker is found, extraction starts at byte 0. Otherwise it starts just
			// past the marker.
			if (start < 0) {
				start = 0;
			} else {
				start += startMarker.Length;
			}
			// The end marker is searched for only from start onward. A miss, or any result below
			// start, extends the slice to the end of the data.
			int end = buffer.FindIndex(endMarker, start);
			if (end < start) {
				end = data.Length;
			}
			data = SliceChecked(data, start, end - start);
			// Only content with no byte above 127 in its first 5000 bytes is re-encoded as text.
			// Content holding higher bytes is returned as sliced.
			if (!IsAsciiBytes(data)) {
				data = BytesFromTextBytes(data);
			}
			return data;
		}

		/// <summary>
		/// Two nulls count as equal. A single null, or arrays of different lengths, count as
		/// unequal before any byte is compared.
		/// </summary>
		internal static bool BytesEqual(byte[] first, byte[] second) {
			if (first == null && second == null) {
				return true;
			}
			if (first == null || second == null || first.Length != second.Length) {
				return false;
			}
			for (int i = 0; i < first.Length; i++) {
				if (first[i] != second[i]) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Each character of delimiters separates pieces on its own. When a delimiter is found, the
		/// text since the previous cut is trimmed of IsSpace characters if trim is set, and is kept
		/// if it is non-empty or keepEmpty is set. For "a,,b" with "," and keepEmpty false, "a" is
		/// kept, the empty piece is dropped, and start moves to 3.
		/// </summary>
		public static string[] SplitByDelimiter(string text, string delimiters, bool trim, bool keepEmpty) {
			if (text == null || SignedDataReader.ComputeHash<string>(text, 133, 236) == 0) {
				return new string[0];
			}
			char[] chars = (char[])ValueFormatter.ToChars<string>(text, 183, 230);
			char[] separators = (char[])ValueFormatter.ToChars<string>(delimiters, 825, 872);
			RecordList list = new RecordList();
			int start = 0;
			for (int i = 0; i < chars.Length; i++) {
				for (int k = 0; k < separators.Length; k++) {
					if (chars[i] != separators[k]) {
						continue;
					}
					int from = start;
					int to = i;
					if (trim) {
						while (from < to && WrapRequest.IsSpace(chars[from], 993, 934)) {
							from++;
						}
						while (from < to && WrapRequest.IsSpace(chars[to - 1], 578, 517)) {
							to--;
						}
					}
					if (from != to || keepEmpty) {
						CollectionHelper.AddItem<ArrayList, object>(list, SubstringRange(text, from, to), 428, 507);
					}
					start = i + 1;
					break;
				}
			}
			// Text after the last delimiter is not reached by the loop, so it is handled here, and
			// this trim uses Checks.Trim instead of the IsSpace scan.
			if (start < SignedDataReader.ComputeHash<string>(text, 405, 508)) {
				string last = SubstringFrom(text, start);
				if (trim) {
					last = Checks.Trim<string>(last, 639, 'ȝ');
				}
				if (SignedDataReader.ComputeHash<string>(last, 1022, 919) > 0 || keepEmpty) {
					list.Add(last);
				}
			}
			return (string[])list.ToArray(typeof(string));
		}

		public static string[] SplitOrdered(string text, string delimiters, bool trim) {
			string[] result = SplitByDelimiter(text, delimiters, trim, false);
			return result;
		}

		public static string[] SplitDefault(string text, string delimiters) {
			string[] result = SplitOrdered(text, delimiters, false);
			return result;
		}

		public static string ExtractSuffix(string text) {
			// The first character is passed through FileWriter.ToUpperText, and the rest of the
			// text is appended unchanged.
			string first = SubstringRange(text, 0, 1);
			string upper = FileWriter.ToUpperText<string>(first, 738, '˦');
			return (string)Formatter2.Concat<string, string>(upper, SubstringFrom(text, 1), 188, 254);
		}

		internal static string FormatLong(long value, int width) {
			// The value is written most significant byte first into width bytes, run through
			// transform mode 8, and decoded with the default encoding.
			return BytesToString(TransformAt(8, LongToBytesWidth(value, width)));
		}

		internal static string FormatLongWithFlag(long value, int width, bool flag) {
			return BytesToString(Base64Codec.EncodeToHex(LongToBytesWidth(value, width), flag));
		}

		public static char ReadCharAt(ComparisonHelper text, int index) {
			return text.CharAt(index);
		}

		/// <summary>
		/// Takes an exclusive end index and converts it to a length before calling Substring.
		/// </summary>
		public static string ReadStringRange(ComparisonHelper text, int start, int end) {
			string h = text.Substring(start, end - start) as string;
			return h;
		}

		public static string ReadStringToEnd(ComparisonHelper text, int start) {
			return ReadStringRange(text, start, text.GetLength());
		}

		public static string SubstringFrom(string text, int start) {
			string rv = TextSlicer.From<string>(text, start, 790, 795) as string;
			return rv;
		}

		/// <summary>
		/// Like ReadStringRange, the end index is exclusive: start 0 and end 1 take exactly one
		/// character.
		/// </summary>
		public static string SubstringRange(string text, int start, int end) {
			string h = (string)ChunkDecoder.ExtractString<string>(text, start, end - start, '˱', 654);
			return h;
		}

		public static bool EqualsIgnoreCase(string first, string second) {
			return CompareIgnoreCase(first, second) == 0;
		}

		public static int CompareIgnoreCase(string first, string second) {
			// Passes StringComparison.OrdinalIgnoreCase, so matching ignores case by code point
			// and does not use culture rules.
			int h = BufferedStream.Compare<string, string>(first, second, StringComparison.OrdinalIgnoreCase, 'ʩ', 718);
			return h;
		}

		/// <summary>
		/// A non-empty charset is resolved through ResolveCharset and used for decoding. A null or
		/// empty charset falls back to the default encoding. Any exception, including an unknown
		/// charset, is rethrown wrapped in a ProtocolException.
		/// </summary>
		internal static string DecodeWithEncoding(byte[] data, int offset, int length, string charset) {
			try {
				if (charset != null && SignedDataReader.ComputeHash<string>(charset, 403, 506) != 0) {
					Encoding encoding = MemoryStreamSource.GetEncoding<string>(ResolveCharset(charset), 931, 1018);
					return (string)TextDecoder.Decode<Encoding>(encoding, data, offset, length, 340, 'ģ');
				}
				return DecodeTextSegment(data, offset, length);
			} catch (Exception ex) {
				throw new ProtocolException(ex);
			}
		}

		internal static string DecodeOrThrow(byte[] data, string charset) {
			try {
				return DecodeWithEncoding(data, 0, data.Length, charset);
			} catch (Exception ex) {
				throw new ProtocolException(ex);
			}
		}

		internal static string BytesToString(byte[] data) {
			return DecodeTextSegment(data, 0, data.Length);
		}

		internal static Encoding GetEncoding() {
			return (Encoding)EncodingSource.GetDefault('ɝ', 561);
		}

		/// <summary>
		/// Every default-encoding decode in this class, such as BytesToString, goes through here
		/// and uses GetEncoding.
		/// </summary>
		internal static string DecodeTextSegment(byte[] data, int offset, int length) {
			return (string)TextDecoder.Decode<Encoding>(GetEncoding(), data, offset, length, 232, '\u009F');
		}

		internal static string DecodeBytes(byte[] data) {
			return DecodeSegmentText(data, 0, data.Length);
		}

		internal static string DecodeSegmentText(byte[] data, int offset, int length) {
			// The charset name is chosen by platform: one for Windows CE, another for every other
			// OS.
			return PlatformInfo.GetPlatform<OperatingSystem>(EnvironmentInfo.GetOSVersion(822, 'ʹ'), 551, 561) == PlatformID.WinCE ? DecodeWithEncoding(data, offset, length, ExceptionFormatter.GetString(1743226404, 7, 0, 1)) : DecodeWithEncoding(data, offset, length, FormatTable.GetString(typeof(Platform.Interop), 732810778, 5, '¦'));
		}

		/// <summary>
		/// Works like DecodeWithEncoding in reverse: a non-empty charset is resolved, an empty one
		/// falls back to StringToBytes, and failures become ProtocolException.
		/// </summary>
		internal static byte[] EncodeWithEncoding(string text, string charset) {
			try {
				if (charset != null && SignedDataReader.ComputeHash<string>(charset, 542, 631) != 0) {
					return (byte[])EncodingWriter.GetEncodedBytes<Encoding, string>(MemoryStreamSource.GetEncoding<string>(ResolveCharset(charset), 312, 353), text, 984, 'Υ');
				}
				return StringToBytes(text);
			} catch (Exception ex) {
				throw new ProtocolException(ex);
			}
		}

		internal static byte[] StringToBytes(string text) {
			return (byte[])EncodingWriter.GetEncodedBytes<Encoding, string>(GetEncoding(), text, 35, '^');
		}

		internal static byte[] StringToBytesSafe(string text) {
			// Chooses the charset by platform in the same way as DecodeSegmentText, so header and
			// marker bytes are encoded with that platform's charset.
			return (PlatformInfo.GetPlatform<OperatingSystem>(EnvironmentInfo.GetOSVersion(798, '͜'), 275, 261) == PlatformID.WinCE) ? EncodeWithEncoding(text, ExceptionFormatter.GetString(1743226401, 9, 5, 9)) : EncodeWithEncoding(text, FormatTable.GetString(typeof(ArgumentTypes.TextKind), 732810776, 7, '\u0093'));
		}

		internal static byte[] GetEncodedBytes(string text) {
			return (byte[])EncodingWriter.GetEncodedBytes<Encoding, string>(CultureEncodingHelper.GetEncoding('Ŏ', 314), text, 106, '\u0017');
		}

		internal static long ParseHexLong(string text) {
			return ExtendedCodec.ParseInt<string>(text, NumberStyles.HexNumber, 'Ϗ', 994);
		}

		internal static long ParseHexInt64(string text) {
			long value = nsoftware.ZenviRio.EditUser.ParseHex<string>(text, NumberStyles.HexNumber, 738, '˪');
			return value;
		}

		internal static char[] StringToChars(string text) {
			// A fixed string is appended to the text before it is converted, so the array is
			// longer than the input text.
			object p = ValueFormatter.ToChars<string>((string)Formatter2.Concat<string, string>(text, nsoftware.core.GenCertDlg.GetString(988551587, 2, 7), 798, 860), 129, 208);
			return (char[])p;
		}

		/// <summary>
		/// Reads most significant byte first. It stops early at the end of the array instead of
		/// throwing. For length 2 over bytes 0x01 0x02, the result is 0x0102.
		/// </summary>
		public static long ReadInt64(byte[] data, int offset, int length) {
			long rv = 0;
			while (length > 0 && offset < data.Length) {
				rv = rv << 8 | (long)(data[offset++] & 255);
				length--;
			}
			return rv;
		}

		public static byte[] IntToBytes(int value) {
			byte[] image = LongToBytesWidth(value, 4);
			return image;
		}

		public static byte[] LongToBytes(long value) {
			byte[] r = LongToBytesWidth(value, 8);
			return r;
		}

		public static byte[] LongToBytesWidth(long value, int width) {
			byte[] r = new byte[width];
			WriteLongLE(value, r, 0, width);
			return r;
		}

		/// <summary>
		/// Despite its name, it writes the last position first with the low byte, so the output is
		/// most significant first: 0x0102 into 4 bytes gives 00 00 01 02. The arithmetic shift
		/// makes extra positions of a negative value 0xFF.
		/// </summary>
		public static void WriteLongLE(long value, byte[] target, int offset, int length) {
			for (int i = offset + length - 1; i >= offset; i--) {
				target[i] = (byte)(value & 255);
				value >>= 8;
			}
		}

		public static string JoinStrings(string[] values, string separator) {
			ComparisonHelper builder = new ComparisonHelper();
			int i = 0;
			while (i < values.Length) {
				// Every item but the last is followed by the separator. The last is followed by a
				// Resources string looked up with the separator.
				builder.Append((string)Formatter2.Concat<string, string>(values[i], i < values.Length - 1 ? separator : Resources.GetString(1631142476, separator, 8), 920, 986));
				i++;
			}
			return (string)builder.ToText();
		}

		/// <summary>
		/// True for null, or when SignedDataReader.ComputeHash does not give a positive value for
		/// the text.
		/// </summary>
		public static bool IsEmptyString(string text) {
			return (text == null || SignedDataReader.ComputeHash<string>(text, 128, 233) <= 0);
		}

		public static string GetProductVersion() {
			return GuidSource.Create(876, 813).ToString();
		}

		static CodecHelper() {
			// Bootstrap.Initialize runs before any of the string lookups that fill the static
			// fields below.
			Bootstrap.Initialize();
			HeaderBytes = StringToBytesSafe(ListHandle.GetString(0, 415822696, 3, typeof(NativeApi)));
			TrailerBytes = StringToBytesSafe(FormatTable.GetString(typeof(HeaderKeys), 732810795, 1, 'q'));
			ColumnNames = new string[] {
				Labels2.GetString(null, 806255571, 4, null),
				nsoftware.ZenviRio.UIBinder.GetString(1397093338, typeof(IDsaParameters), 6),
				FormatTable.GetString(typeof(ResourceTypeI), 732810800, 6, 'S'),
				nsoftware.ZenviRio.UIBinder.GetString(1397093291, typeof(Platform.Settings), 2),
			};
		}
	}
}
