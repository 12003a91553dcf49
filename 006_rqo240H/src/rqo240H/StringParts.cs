using System;

namespace rqo240H {
	/// <summary>String helpers: i and p take substrings by index, s compares ignoring case, V splits on a separator.</summary>
	internal static class StringParts {
		/// <summary>The part of s from start up to (not including) end.</summary>
		public static string Between (string s, int start, int end) { return s.Substring (start, end - start); }

		/// <summary>The part of s from start to its end.</summary>
		public static string From (string s, int start) { return s.Substring (start); }

		/// <summary>Equal, ignoring case.</summary>
		public static bool EqualsIgnoreCase (string a, string b) { return string.Equals (a, b, StringComparison.OrdinalIgnoreCase); }

		/// <summary>The parts of s between the separators.</summary>
		public static string[] Split (string s, string separator) { return s.Split (new string[] { separator }, StringSplitOptions.None); }
	}
}
