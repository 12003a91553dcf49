/*
 * Turns a regex pattern and integer flag bits into RegexOptions, runs Regex.Matches on the input,
 * and hands the input plus matches to MatchSet. The static Replace builds one with no flags and
 * passes the substitution to that MatchSet.
 */
using System.Text.RegularExpressions;
using MatchSet = App.Networking.RegexReplacer;

namespace App.QuickBooks.CreditCardCredit
{
	internal sealed class RegexReplacer
	{
		private const int SINGLELINE = 1;
		private const int MULTILINE = 2;
		private const int IGNORECASE = 4;

		#region constructors

		public RegexReplacer(string pattern)
			: this(pattern, 0)
		{
		}
 
		/// <summary>
		/// SINGLELINE wins over MULTILINE, so flags 3 gives Singleline only, and 7 gives Singleline
		/// plus IgnoreCase. CultureInvariant is added for every flags value.
		/// </summary>
		public RegexReplacer(string pattern, int flags)
		{
			this.RegexOptions = RegexOptions.None;
			if ((flags & RegexReplacer.SINGLELINE) == RegexReplacer.SINGLELINE)
			{
				this.RegexOptions |= RegexOptions.Singleline;
			}
			else if ((flags & RegexReplacer.MULTILINE) == RegexReplacer.MULTILINE)
			{
				this.RegexOptions |= RegexOptions.Multiline;
			}
			if ((flags & RegexReplacer.IGNORECASE) == RegexReplacer.IGNORECASE)
			{
				this.RegexOptions |= RegexOptions.IgnoreCase;
			}

			this.RegexOptions |= RegexOptions.CultureInvariant;

			this._pattern = pattern;
		}
		#endregion

		#region public functions

		public MatchSet FindMatches(string input)
		{
			MatchSet sameka = new MatchSet(input, Regex.Matches(input, this._pattern, this.RegexOptions));
			
			return sameka;
		}
		#endregion


		private RegexOptions RegexOptions = RegexOptions.None;
		private string _pattern = "";

		#region static functions

		public static string Replace(string input, string pattern, string replacement)
		{
			RegexReplacer m = new RegexReplacer(pattern);
			MatchSet em = m.FindMatches(input);

			// The input comes back unchanged whenever IsAtEnd reports false. Only otherwise is
			// MatchSet.Replace used.
			if (!em.IsAtEnd())
			{
				return input;
			}
			else
			{
				return em.Replace(replacement);
			}
		}
		#endregion
	}
}
