using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace rqo240H {
  /// <summary>
  /// Byte/string conversions (UTF-8) and substring, split and compare helpers of the session,
  /// request and field classes.
  /// </summary>
  internal static class StringHelpers {
    /// <summary>The text of s from start up to (not including) end.</summary>
    public static string Slice(string s, int start, int end) {
      return s.Substring(start, end - start);
    }

    /// <summary>The text of s from start on.</summary>
    public static string SliceFrom(string s, int start) {
      return s.Substring(start);
    }

    /// <summary>s as UTF-8 bytes.</summary>
    public static byte[] ToUtf8Bytes(string s) {
      return Encoding.UTF8.GetBytes(s);
    }

    /// <summary>UTF-8 bytes as text.</summary>
    public static string FromUtf8Bytes(byte[] data) {
      return Encoding.UTF8.GetString(data);
    }

    /// <summary>UTF-8 bytes as text.</summary>
    public static string AM(byte[] data) {
      return Encoding.UTF8.GetString(data);
    }

    /// <summary>length UTF-8 bytes from offset as text.</summary>
    public static string ow(byte[] data, int offset, int length) {
      return Encoding.UTF8.GetString(data, offset, length);
    }

    /// <summary>length UTF-8 bytes from offset as text.</summary>
    public static string oF(byte[] data, int offset, int length) {
      return Encoding.UTF8.GetString(data, offset, length);
    }

    /// <summary>True when both arrays hold the same bytes.</summary>
    public static bool BytesEqual(byte[] a, byte[] b) {
      if (a == null || b == null || a.Length != b.Length) {
        return a == b;
      }
      for (int i = 0; i < a.Length; i++) {
        if (a[i] != b[i]) {
          return false;
        }
      }
      return true;
    }

    /// <summary>Splits s at separator, trimming the parts when trim is set.</summary>
    public static string[] Split(string s, string separator, bool trim) {
      string[] parts = s.Split(new string[] { separator }, StringSplitOptions.None);
      if (trim) {
        for (int i = 0; i < parts.Length; i++) {
          parts[i] = parts[i].Trim();
        }
      }
      return parts;
    }

    /// <summary>Splits s at separator, trimmed.</summary>
    public static string[] SplitTrimmed(string s, string separator) {
      return Split(s, separator, true);
    }

    /// <summary>Equal, ignoring case.</summary>
    public static bool EqualsIgnoreCase(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>True for null or "".</summary>
    public static bool IsNullOrEmpty(string s) {
      return string.IsNullOrEmpty(s);
    }

    /// <summary>A name as UTF-8 bytes.</summary>
    public static byte[] Qj(string s) {
      return Encoding.UTF8.GetBytes(s);
    }

    /// <summary>Markup text with its character references resolved.</summary>
    public static string HtmlDecode(int mode, string s) {
      return WebUtility.HtmlDecode(s);
    }

    /// <summary>s read as an integer.</summary>
    public static int ParseInt(string s) {
      return int.Parse(s.Trim(), CultureInfo.InvariantCulture);
    }

    /// <summary>An error code in hexadecimal (0x...).</summary>
    public static string ToHexCode(int code) {
      return "0x" + code.ToString("X8", CultureInfo.InvariantCulture);
    }
  }
}
