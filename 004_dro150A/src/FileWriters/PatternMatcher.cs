/*
 * Builds regex options from a bit-flag integer, then finds every match of the stored pattern in a
 * given text and wraps the results in a MatchResult.
 */
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel.Com2Interop;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace FileWriters {
	internal sealed class PatternMatcher {
		public PatternMatcher (string pattern) : this(pattern,0) {}

		private RegexOptions options = RegexOptions.None;

		private string pattern = "";
		public PatternMatcher (string pattern, int flags) {
			options = RegexOptions.None;
			// Bit 1 takes precedence over bit 2, so flags 3 gives Singleline only.
			if((flags & 1) == 1) {
				options |= RegexOptions.Singleline;
			} else if((flags & 2) == 2)
				options |= RegexOptions.Multiline;

			if((flags & 4) == 4)
				options |= RegexOptions.IgnoreCase;

			// Added for every flag value, including 0.
			options |= RegexOptions.CultureInvariant;

			this.pattern = pattern;
		}

		public MatchResult FindMatches (string text) {
			MatchResult result = new MatchResult(text,Regex.Matches(text,pattern,options));
			return result;
		} //Match
	}
}
