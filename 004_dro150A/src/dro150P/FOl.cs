/*
 * Stores a regex pattern with options derived from integer flag bits, then matches it against
 * input and hands the input with its match collection to a new FOO.
 */
using System.Text.RegularExpressions;

namespace dro150P
{
	internal sealed class FOl
	{
		public FOl(string pattern) : this(pattern, 0)
		{
		}
		private RegexOptions options = RegexOptions.None;
		private string regexPattern = "";

		public FOl(string pattern, int flags)
		{
			options = RegexOptions.None;
			// Bit 1 (Singleline) wins over bit 2 (Multiline), so flags 7 yields Singleline,
			// IgnoreCase and CultureInvariant but not Multiline.
			if ((flags & 1) == 1)
			{
				options |= RegexOptions.Singleline;
			}
			else if ((flags & 2) == 2)
			{
				options |= RegexOptions.Multiline;
			}
			if ((flags & 4) == 4)
			{
				options |= RegexOptions.IgnoreCase;
			}
			options |= RegexOptions.CultureInvariant;
			regexPattern = pattern;
		}
		public FOO X(string input)
		{
			FOO newRe = new FOO(input, Regex.Matches(input, regexPattern, options));
			return newRe;
		}
	}
}
