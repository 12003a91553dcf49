/*
 * Turns a pattern and integer flags into .NET RegexOptions. FindMatches runs that pattern over
 * each input it is given and wraps the results, together with the input, in a MatchSet. The static
 * ReplaceMatches builds a replacer with no flags for a one-off replacement.
 */
namespace App.QuickBooks.CreditCardCredit
{
	internal sealed class PatternReplacer
	{
		public PatternReplacer(string pattern) : this(pattern, 0)
		{
		}
		private System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;
		private string pattern = "";
		/// <summary>
		/// Bit 1 picks Singleline and bit 2 picks Multiline, but never both: bit 1 wins. So flags 3
		/// gives Singleline alone, while flags 6 gives Multiline with IgnoreCase.
		/// </summary>
		public PatternReplacer(string pattern, int flags)
		{
			this.options = System.Text.RegularExpressions.RegexOptions.None;
			bool isSet = (flags & 1) == 1;
			if (isSet)
			{
				this.options |= System.Text.RegularExpressions.RegexOptions.Singleline;
			}
			else
			{
				isSet = (flags & 2) == 2;
				if (isSet)
				{
					this.options |= System.Text.RegularExpressions.RegexOptions.Multiline;
				}
			}
			isSet = (flags & 4) == 4;
			if (isSet)
			{
				this.options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			}
			// Added whatever the flags are, so case-insensitive matching does not depend on the
			// current culture.
			this.options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;
			this.pattern = pattern;
		}
		public MatchSet FindMatches(string input)
		{
			MatchSet matches = new App.QuickBooks.CreditCardCredit.MatchSet(input, System.Text.RegularExpressions.Regex.Matches(input, this.pattern, this.options));
			return matches;
		}
		public static string ReplaceMatches(string input, string pattern, string replacement)
		{
			// Flags 0 leaves only CultureInvariant, so matching here is case-sensitive and uses
			// default line handling.
			App.QuickBooks.CreditCardCredit.PatternReplacer replacer = new App.QuickBooks.CreditCardCredit.PatternReplacer(pattern, 0);
			App.QuickBooks.CreditCardCredit.MatchSet matches = replacer.FindMatches(input);
			string result;
			bool hasMatches = matches.d();
			if (hasMatches)
			{
				result = matches.U(replacement);
			}
			else
			{
				result = input;
			}
			return result;
		}
	}
}
