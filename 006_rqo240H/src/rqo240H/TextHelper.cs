using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace rqo240H {
  /// <summary>
  /// String, list and parse helpers shared by the operations.
  /// </summary>
  internal static class TextHelper {
    /// <summary>True for null or "".</summary>
    public static bool IsEmpty(string s) {
      return string.IsNullOrEmpty(s);
    }

    /// <summary>Equal, ignoring case (null equals only null).</summary>
    public static bool EqualsIgnoreCase(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Equal, ignoring case (as EqualsIgnoreCase).</summary>
    public static bool uH(string a, string b) {
      return EqualsIgnoreCase(a, b);
    }

    /// <summary>s read as a boolean (as ToBoolean).</summary>
    public static bool uj(string s, bool fallback) {
      return ToBoolean(s, fallback);
    }

    /// <summary>The index of s in list (exact), or -1.</summary>
    public static int IndexOf(string[] list, string s) {
      return list == null ? -1 : Array.IndexOf(list, s);
    }

    /// <summary>The index of s in list, ignoring case, or -1.</summary>
    public static int IndexOfIgnoreCase(string[] list, string s) {
      return list == null ? -1 : Array.FindIndex(list, x => EqualsIgnoreCase(x, s));
    }

    /// <summary>The index of s in list, ignoring case, or -1 (as IndexOfIgnoreCase).</summary>
    public static int uF(string[] list, string s) {
      return IndexOfIgnoreCase(list, s);
    }

    /// <summary>True when list holds s, ignoring case.</summary>
    public static bool ContainsIgnoreCase(string[] list, string s) {
      return IndexOfIgnoreCase(list, s) > -1;
    }

    /// <summary>s, or fallback when s is null or "".</summary>
    public static string OrFallback(string s, string fallback) {
      return IsEmpty(s) ? fallback : s;
    }

    /// <summary>s read as a boolean (true, yes, on, 1), or fallback when s is null or "".</summary>
    public static bool ToBoolean(string s, bool fallback) {
      if (IsEmpty(s)) {
        return fallback;
      }
      s = s.Trim();
      return EqualsIgnoreCase(s, "true") || EqualsIgnoreCase(s, "yes") || EqualsIgnoreCase(s, "on") || s == "1";
    }

    /// <summary>s read as an integer, or fallback.</summary>
    public static int ToInt(string s, int fallback) {
      int value;
      return int.TryParse(s == null ? null : s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
    }

    /// <summary>s read as an integer, or 0.</summary>
    public static int ToInt(string s) {
      return ToInt(s, 0);
    }

    /// <summary>s read as a number in culture, or fallback.</summary>
    public static double ToDouble(string s, double fallback, CultureInfo culture) {
      double value;
      return double.TryParse(s, NumberStyles.Float, culture, out value) ? value : fallback;
    }

    /// <summary>True when s is a whole number.</summary>
    public static bool IsInteger(string s) {
      int value;
      return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    public static string ToText(bool b) {
      return b ? "true" : "false";
    }

    public static string ToText(int n) {
      return n.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>A connection property name in the form the property maps key on.</summary>
    public static string gw(string name) {
      return name.ToLowerInvariant();
    }

    /// <summary>A connection property name in the form the property maps key on.</summary>
    public static string gj(string name) {
      return name.ToLowerInvariant();
    }

    /// <summary>string.Format with the arguments given.</summary>
    public static string Format(string format, params object[] args) {
      return string.Format(format, args);
    }

    /// <summary>Splits s at each separator string.</summary>
    public static string[] Split(string s, string separator) {
      return s.Split(new string[] { separator }, StringSplitOptions.None);
    }

    /// <summary>Splits s at each separator char.</summary>
    public static string[] Split(string s, char separator) {
      return s.Split(separator);
    }

    /// <summary>Splits a comma list, trimming the parts when trim is set.</summary>
    public static string[] SplitCommaList(string s, bool trim) {
      return SplitAny(s, trim, ",");
    }

    /// <summary>Splits s at any of the separator chars, trimming the parts when trim is set.</summary>
    public static string[] SplitAny(string s, bool trim, string separators) {
      string[] parts = s.Split(separators.ToCharArray());
      if (trim) {
        for (int i = 0; i < parts.Length; i++) {
          parts[i] = parts[i].Trim();
        }
      }
      return parts;
    }

    /// <summary>Splits data into lines at newLine, dropping empty lines when skipEmpty is set.</summary>
    public static string[] SplitLines(string data, bool skipEmpty, string newLine, bool trim) {
      string[] lines = data.Split(new string[] { newLine }, skipEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
      if (trim) {
        for (int i = 0; i < lines.Length; i++) {
          lines[i] = lines[i].Trim();
        }
      }
      return lines;
    }

    /// <summary>The parts, trimmed.</summary>
    public static string[] TrimAll(string[] parts) {
      for (int i = 0; i < parts.Length; i++) {
        parts[i] = parts[i].Trim();
      }
      return parts;
    }

    /// <summary>True when list holds s (ignoring case when ignoreCase is set).</summary>
    public static bool ListContains(string[] list, string s, bool ignoreCase) {
      foreach (string item in list) {
        if (ignoreCase ? EqualsIgnoreCase(item, s) : string.Equals(item, s)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>Replaces every oldValue in s by newValue.</summary>
    public static string ReplaceAll(string s, string oldValue, string newValue) {
      return s.Replace(oldValue, newValue);
    }

    /// <summary>True when s ends with suffix.</summary>
    public static bool EndsWith(string s, string suffix, bool ignoreCase) {
      return s != null && s.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }

    /// <summary>True when s starts with prefix.</summary>
    public static bool StartsWith(string s, string prefix, bool ignoreCase) {
      return s != null && s.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }

    /// <summary>True when s contains part.</summary>
    public static bool Contains(string s, string part, bool ignoreCase) {
      return s != null && s.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
    }

    /// <summary>The message of an error.</summary>
    /// <summary>The UTF-8 bytes of s.</summary>
    public static byte[] Utf8Bytes(string s) {
      return Encoding.UTF8.GetBytes(s);
    }

    public static string ErrorMessage(Exception ex) {
      return ex.Message;
    }

    /// <summary>The name a formatter function goes by, for its errors.</summary>
    public static string FormatterName(object formatter) {
      return formatter.GetType().Name;
    }

    /// <summary>Escapes s for XML text or attribute values.</summary>
    public static string XmlEscape(string s) {
      return s == null ? null : s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
    }

    /// <summary>Turns the XML escapes of s back into characters.</summary>
    public static string XmlUnescape(string s) {
      return s == null ? null : s.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
    }

    /// <summary>The keys of a map, to walk.</summary>
    public static ItemWalker Keys(LookupTable map) {
      return map.WalkKeys();
    }

    /// <summary>Text as it is written to a stubbing file: line ends made "\n".</summary>
    public static string StubFileText(string s) {
      return s == null ? null : s.Replace("\r\n", "\n");
    }

    /// <summary>Escapes the separators of a name:value list.</summary>
    public static string EscapeListSeparators(string s) {
      return s == null ? null : s.Replace("\\", "\\\\").Replace(":", "\\:").Replace(",", "\\,");
    }

    /// <summary>s with every character that is not a letter, digit or underscore made an underscore.</summary>
    public static string ToIdentifier(string s) {
      StringBuilder sb = new StringBuilder(s.Length);
      foreach (char ch in s) {
        sb.Append(char.IsLetterOrDigit(ch) || ch == '_' ? ch : '_');
      }
      return sb.ToString();
    }

    /// <summary>s without surrounding white space.</summary>
    public static string Trim(string s) {
      return s == null ? null : s.Trim();
    }

    /// <summary>Copies every attribute of source into target; with keepExisting, names target holds stay.</summary>
    public static void CopyAttributes(AttributeBag source, AttributeBag target, bool keepExisting) {
      foreach (string name in source.Names()) {
        if (keepExisting && target.ValueCount(name) > 0) {
          continue;
        }
        target.Remove(name);
        for (int i = 0; i < source.ValueCount(name); i++) {
          target.SetAt(name, source.GetAt(name, i), i);
        }
      }
    }
  }
}
