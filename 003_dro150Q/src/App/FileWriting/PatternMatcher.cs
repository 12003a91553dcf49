/*
 * Runs a regex pattern over input, with options taken from an integer bit mask, and wraps every
 * match together with that input in a MatchResult; the static helper makes a matcher with no
 * flags.
 */
using System.Text.RegularExpressions;

namespace App.FileWriting
{
	internal sealed class PatternMatcher
	{
		private RegexOptions options = RegexOptions.None;

		private string pattern = "";

		public PatternMatcher(string pattern) : this(pattern, 0)
		{
		}

		public PatternMatcher(string pattern, int flags)
		{
			this.options = RegexOptions.None;
			// Bit 1 (Singleline) wins over bit 2 (Multiline), which is only checked when bit 1 is
			// clear, so flags 3 gives Singleline alone.
			bool flag = (flags & 1) == 1;
			if (flag)
			{
				this.options |= RegexOptions.Singleline;
			}
			else
			{
				flag = (flags & 2) == 2;
				if (flag)
				{
					this.options |= RegexOptions.Multiline;
				}
			}
			flag = (flags & 4) == 4;
			if (flag)
			{
				this.options |= RegexOptions.IgnoreCase;
			}
			// Added for any flags, so flags 0 gives just CultureInvariant.
			this.options |= RegexOptions.CultureInvariant;
			this.pattern = pattern;
		}

		public MatchResult GetMatches(string input)
		{
			MatchResult result = new MatchResult(input, Regex.Matches(input, this.pattern, this.options));
			return result;
		}

		public static string ReplaceMatch(string input, string pattern, string replacement)
		{
			PatternMatcher matcher = new PatternMatcher(pattern, 0);
			MatchResult matchResult = matcher.GetMatches(input);
			string result;
			bool flag = !matchResult.n();
			if (flag)
			{
				result = input;
			}
			else
			{
				result = matchResult.T(replacement);
			}
			return result;
		}
	}
}
