using System;
using System.Text;
using System.Security.Cryptography;

namespace App.Networking
{
	/// <summary>
	/// The byte and text helpers the library calls: text to bytes and back (EncodeLatin1/DecodeLatin1 one byte a
	/// character, EncodeUtf8/DecodeUtf8 and Utf8Bytes/Utf8String UTF-8, EncodeCharset/DecodeCharset a named charset), sub-strings and sub-arrays,
	/// big- and little-endian integers, splitting and joining, PEM armour, and the encodings
	/// by the Transcoder format codes (1 Base64, 6 MD5, 7 SHA-1, 8 hex, 15 SHA-256).
	/// </summary>
	internal class ByteUtil
	{
		static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

		// text and bytes
		public static byte[] EncodeLatin1(string text) { return text == null ? null : Latin1.GetBytes(text); }
		public static string DecodeLatin1(byte[] data) { return data == null ? null : Latin1.GetString(data); }
		public static byte[] EncodeUtf8(string text) { return text == null ? null : Encoding.UTF8.GetBytes(text); }
		public static string DecodeUtf8(byte[] data) { return data == null ? null : Encoding.UTF8.GetString(data); }
		public static byte[] Utf8Bytes(string text) { return EncodeUtf8(text); }
		public static string Utf8String(byte[] data) { return DecodeUtf8(data); }
		public static byte[] GetUtf8Bytes(string text) { return EncodeUtf8(text); }
		public static byte[] EncodeCharset(string text, string charset) { return string.IsNullOrEmpty(charset) ? EncodeLatin1(text) : Encoding.GetEncoding(charset).GetBytes(text); }
		public static string DecodeCharset(byte[] data, string charset) { return string.IsNullOrEmpty(charset) ? DecodeLatin1(data) : Encoding.GetEncoding(charset).GetString(data); }
		public static string Latin1String(byte[] data) { return DecodeLatin1(data); }
		public static Encoding SystemDefaultEncoding() { return Encoding.Default; }
		public static Encoding GetDefaultEncoding() { return Encoding.Default; }
		public static byte[] ToBytes(string text) { return EncodeLatin1(text); }
		public static byte[] GetBytes(string text) { return EncodeLatin1(text); }
		public static byte[] StringToBytes(string text) { return EncodeLatin1(text); }
		public static byte[] GetAsciiBytes(string text) { return Encoding.ASCII.GetBytes(text); }
		public static string GetAsciiString(byte[] data) { return Encoding.ASCII.GetString(data); }
		public static string ToAsciiString(byte[] data) { return Encoding.ASCII.GetString(data); }
		public static string GetString(byte[] data) { return DecodeLatin1(data); }
		public static string GetString(byte[] data, int offset, int count) { return Latin1.GetString(data, offset, count); }
		public static string BytesToString(byte[] data) { return DecodeLatin1(data); }
		public static string ToText(byte[] data) { return DecodeLatin1(data); }
		public static string DecodeLatin1Range(byte[] data, int offset, int count) { return Latin1.GetString(data, offset, count); }
		public static string Latin1Range(byte[] data, int offset, int count) { return Latin1.GetString(data, offset, count); }
		public static string Latin1Slice(byte[] data, int offset, int count) { return Latin1.GetString(data, offset, count); }
		public static object Utf8Range(byte[] data, int offset, int count) { return Encoding.UTF8.GetString(data, offset, count); }
		public static string ToBase64(byte[] data) { return Convert.ToBase64String(data); }

		/// <summary>True when the data holds a byte outside printable ASCII and tab, CR, LF.</summary>
		public static bool HasBinaryBytes(byte[] data)
		{
			foreach (byte b in data)
				if ((b < 32 || b > 126) && b != 9 && b != 10 && b != 13) return true;
			return false;
		}
		public static bool IsText(byte[] data) { return !HasBinaryBytes(data); }

		// strings
		public static bool IsEmptyText(string text) { return string.IsNullOrEmpty(text); }
		public static bool IsNullOrEmpty(string text) { return string.IsNullOrEmpty(text); }
		public static bool IsBlank(string text) { return text == null || text.Trim().Length == 0; }
		public static bool SameIgnoringCase(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
		public static bool EqualsIgnoreCase(string a, string b) { return SameIgnoringCase(a, b); }
		public static string UpperCase(string text) { return text.ToUpper(); }
		public static string Slice(string text, int start, int end) { return text.Substring(start, end - start); }
		public static string Range(string text, int start, int end) { return Slice(text, start, end); }
		public static string Substring(string text, int start, int end) { return Slice(text, start, end); }
		public static string SubstringFrom(string text, int start) { return text.Substring(start); }
		public static string Mid(string text, int start) { return text.Substring(start); }
		public static string TrimOrEmpty(string text) { return text == null ? "" : text.Trim(); }
		public static string TrimEndChars(string text, char[] trim) { return text.TrimEnd(trim); }
		public static string JoinRange(string separator, string[] parts, int start, int count) { return string.Join(separator, parts, start, count); }
		public static string JoinWith(string[] parts, string separator) { return string.Join(separator, parts); }
		public static string JoinParts(string separator, string[] parts) { return string.Join(separator, parts); }
		public static bool ContainsItem(string[] list, string item) { return Array.IndexOf(list, item) >= 0; }
		public static bool MatchesWildcard(string pattern, string text) { return WildcardMatcher.IsMatch(pattern, text); }
		public static int ToInt(string text) { return int.Parse(text); }
		public static long ParseLong(string text) { return long.Parse(text); }
		public static long ParseTrimmedLong(string text) { return long.Parse(text.Trim()); }
		public static int ParseHex(string hex) { return Convert.ToInt32(hex, 16); }
		public static string ToHex(int value) { return "0x" + value.ToString("X8"); }
		public static string FormatHex(long value, int size, bool upperCase) { return value.ToString((upperCase ? "X" : "x") + (size * 2)); }
		public static string TicksText() { return DateTime.Now.Ticks.ToString(); }
		public static long UnixSeconds() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }

		public static string[] Split(string text, string separator, bool trim, bool dropEmpty)
		{
			string[] parts = text.Split(new string[] { separator }, dropEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
			if (trim) for (int i = 0; i < parts.Length; i++) parts[i] = parts[i].Trim();
			return parts;
		}
		public static string[] Split(string text, string separator, bool trim) { return Split(text, separator, trim, false); }
		public static string[] SplitText(string text, string separator, bool trim) { return Split(text, separator, trim, false); }
		public static object SplitParts(string text, string separator, bool trim, bool dropEmpty) { return Split(text, separator, trim, dropEmpty); }
		public static string[] SplitOn(string text, string separator) { return Split(text, separator, false, false); }

		// arrays
		public static byte[] CopyRange(byte[] data, int offset, int count) { byte[] r = new byte[count]; Array.Copy(data, offset, r, 0, count); return r; }
		public static byte[] SubArray(byte[] data, int offset, int count) { return CopyRange(data, offset, count); }
		public static byte[] Copy(byte[] data) { return data == null ? null : (byte[])data.Clone(); }
		public static byte[] Clone(byte[] data) { return Copy(data); }
		public static byte[] CopyOf(byte[] data) { return Copy(data); }
		public static byte[] n(byte[] data) { return Copy(data); }
		public static bool AreEqual(byte[] a, byte[] b)
		{
			if (a == null || b == null) return a == b;
			if (a.Length != b.Length) return false;
			for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
			return true;
		}
		public static bool BytesEqual(byte[] a, byte[] b) { return AreEqual(a, b); }
		public static bool SameBytes(byte[] a, byte[] b) { return AreEqual(a, b); }
		public static byte[] RandomBytes(int count) { byte[] r = new byte[count]; new RNGCryptoServiceProvider().GetBytes(r); return r; }
		public static int RoundUp(int value, int block) { return (value + block - 1) / block * block; }

		// integers (big-endian unless said)
		public static void WriteBigEndian(long value, byte[] target, int offset, int count) { for (int i = count - 1; i >= 0; i--) { target[offset + i] = (byte)value; value >>= 8; } }
		public static void WriteLittleEndian(long value, byte[] target, int offset, int count) { for (int i = 0; i < count; i++) { target[offset + i] = (byte)value; value >>= 8; } }
		public static long ReadBigEndian(byte[] data, int offset, int count) { long v = 0; for (int i = 0; i < count; i++) v = v << 8 | data[offset + i]; return v; }
		public static long ReadLittleEndian(byte[] data, int offset, int count) { long v = 0; for (int i = count - 1; i >= 0; i--) v = v << 8 | data[offset + i]; return v; }
		public static int r(byte[] data, int offset, int count) { return (int)ReadBigEndian(data, offset, count); }
		public static int ReadInt32(byte[] data, int offset) { return (int)ReadBigEndian(data, offset, 4); }
		public static uint ReadUInt32(byte[] data) { return (uint)ReadBigEndian(data, 0, 4); }
		public static byte[] IntToBytes(int value, int count) { byte[] r = new byte[count]; WriteBigEndian(value, r, 0, count); return r; }
		public static byte[] ToBytes(int value, int count) { return IntToBytes(value, count); }
		public static byte[] LongToBytes(long value, int count) { byte[] r = new byte[count]; WriteBigEndian(value, r, 0, count); return r; }
		public static byte[] Int32ToBytes(int value) { return IntToBytes(value, 4); }
		public static byte[] Int64ToBytes(long value) { return LongToBytes(value, 8); }
		public static byte[] SingleByte(int value) { return new byte[] { (byte)value }; }

		// encodings by Transcoder format code
		public static byte[] EncodeByFormat(int format, byte[] data)
		{
			switch (format)
			{
				case 1: return EncodeLatin1(Convert.ToBase64String(data));
				case 6: return MD5.Create().ComputeHash(data);
				case 7: return SHA1.Create().ComputeHash(data);
				case 8: return ToHex(data, 0, data.Length, false);
				case 15: return SHA256.Create().ComputeHash(data);
			}
			throw new NotSupportedException("The current format does not support encoding.");
		}
		static byte[] ToHex(byte[] data, int offset, int count, bool upperCase)
		{
			string digits = upperCase ? "0123456789ABCDEF" : "0123456789abcdef";
			byte[] r = new byte[count * 2];
			for (int i = 0; i < count; i++) { r[i * 2] = (byte)digits[data[offset + i] >> 4]; r[i * 2 + 1] = (byte)digits[data[offset + i] & 15]; }
			return r;
		}
		public static byte[] Digest(int format, byte[] data) { return EncodeByFormat(format, data); }
		public static byte[] EncodeRangeByFormat(int format, byte[] data, int offset, int count, bool upperCase)
		{
			if (format == 8) return ToHex(data, offset, count, upperCase);
			return EncodeByFormat(format, CopyRange(data, offset, count));
		}
		public static string EncodeTextByFormat(int format, string text) { return DecodeLatin1(EncodeByFormat(format, EncodeLatin1(text))); }
		public static byte[] DecodeByFormat(int format, byte[] data)
		{
			switch (format)
			{
				case 1: return Convert.FromBase64String(DecodeLatin1(data));
				case 8:
				{
					byte[] r = new byte[data.Length / 2];
					for (int i = 0; i < r.Length; i++) r[i] = Convert.ToByte(Latin1.GetString(data, i * 2, 2), 16);
					return r;
				}
			}
			throw new NotSupportedException("The current format does not support decoding.");
		}
		public static byte[] DecodeBase64Text(string base64) { return Convert.FromBase64String(base64); }
		public static object FromBase64(string base64) { return Convert.FromBase64String(base64); }
		public static byte[] DecodeBase64(byte[] data) { return DecodeByFormat(1, data); }
		public static byte[] Base64Encode(byte[] data, int offset, int count, bool wrap, int lineLength)
		{
			string text = Convert.ToBase64String(data, offset, count);
			if (wrap && lineLength > 0)
			{
				StringBuilder lines = new StringBuilder();
				for (int i = 0; i < text.Length; i += lineLength)
					lines.Append(text.Substring(i, Math.Min(lineLength, text.Length - i))).Append("\r\n");
				text = lines.ToString();
			}
			return Encoding.ASCII.GetBytes(text);
		}

		// PEM armour
		public static byte[] ToPem(byte[] der, string label)
		{
			return Encoding.ASCII.GetBytes("-----BEGIN " + label + "-----\r\n" + Encoding.ASCII.GetString(Base64Encode(der, 0, der.Length, true, 64)) + "-----END " + label + "-----\r\n");
		}
		public static byte[] WrapPem(byte[] der, string label) { return ToPem(der, label); }
		/// <summary>The body between the BEGIN and END lines of the label; data with no such armour is returned as it is.</summary>
		public static byte[] FromPem(byte[] pem, string label)
		{
			string text = DecodeLatin1(pem);
			string begin = "-----BEGIN " + label + "-----", end = "-----END " + label + "-----";
			int start = text.IndexOf(begin), stop = text.IndexOf(end);
			if (start < 0 || stop < start) return pem;
			return Convert.FromBase64String(text.Substring(start + begin.Length, stop - start - begin.Length).Replace("\r", "").Replace("\n", "").Trim());
		}
		public static byte[] UnwrapPem(byte[] pem, string label) { return FromPem(pem, label); }
		/// <summary>The body of the first PEM block, whatever its label.</summary>
		public static byte[] DecodePem(string pem)
		{
			int start = pem.IndexOf("-----BEGIN ");
			if (start < 0) return Convert.FromBase64String(pem);
			start = pem.IndexOf("-----", start + 11) + 5;
			int stop = pem.IndexOf("-----END ", start);
			return Convert.FromBase64String(pem.Substring(start, stop - start).Replace("\r", "").Replace("\n", "").Trim());
		}
	}
}

namespace App.Networking
{
	/// <summary>The text helpers under their other name (CharsetCoder's base): the same statics as ByteUtil, plus the mode and charset name CharsetCoder keeps.</summary>
	internal class StringUtil : ByteUtil
	{
		protected int mode;
		protected string primaryName;
	}
}
