using System.Text.RegularExpressions;

namespace App.Networking
{
	/// <summary>
	/// A compiled regular expression: FindAll and Match give a RegexReplacer over every match in the
	/// text, ReplaceAll replaces. The int options are 1 ignore case, 2 multi-line, 4 dot matches newline.
	/// </summary>
	internal sealed class AlgorithmNamePattern
	{
		private readonly Regex regex;

		internal AlgorithmNamePattern(string pattern) : this(pattern, RegexOptions.None) { }

		internal AlgorithmNamePattern(string pattern, RegexOptions options) { regex = new Regex(pattern, options); }

		internal AlgorithmNamePattern(string pattern, int flags)
			: this(pattern, ((flags & 1) != 0 ? RegexOptions.IgnoreCase : 0) | ((flags & 2) != 0 ? RegexOptions.Multiline : 0) | ((flags & 4) != 0 ? RegexOptions.Singleline : 0)) { }

		internal RegexReplacer FindAll(string text) { return new RegexReplacer(text, regex.Matches(text)); }

		internal object Match(string text) { return FindAll(text); }

		internal static string ReplaceAll(string text, string pattern, string replacement) { return Regex.Replace(text, pattern, replacement); }
	}
}
