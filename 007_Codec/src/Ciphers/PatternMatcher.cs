/*
 * Wraps a pattern string and RegexOptions built from a bit-flag integer, then runs the match
 * through GenCertDlg.Match and hands the result to a RegexTokenizer. ReplacePattern uses no flags
 * and gives back the input unchanged when there is no match.
 */
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Ciphers
{
	internal sealed class PatternMatcher
	{
		private RegexOptions options;

		private ImpersonationGuard.ConfigValue pattern;

		public PatternMatcher(string text)
			: this(text, 0)
		{
		}

		public PatternMatcher(string text, int flags)
		{
			pattern = new ImpersonationGuard.ConfigValue();
			options = RegexOptions.None;
			bool notSet;
			pattern.Text = (string)ErrorFormatter.GetString(1038540413, null, null, 3);
			options = RegexOptions.None;
			// Bit 1 wins over bit 2, so Singleline and Multiline are never both set. Flags 7 give
			// Singleline, IgnoreCase and CultureInvariant.
			notSet = (flags & 1) != 1;
			if (!notSet)
			{
				options |= RegexOptions.Singleline;
			}
			else
			{
				notSet = (flags & 2) != 2;
				if (!notSet)
				{
					options |= RegexOptions.Multiline;
				}
			}
			notSet = (flags & 4) != 4;
			if (!notSet)
			{
				options |= RegexOptions.IgnoreCase;
			}
			// CultureInvariant is added for every flags value, including 0.
			options |= RegexOptions.CultureInvariant;
			pattern.Text = text as string;
		}

		public RegexTokenizer MatchText(string input)
		{
			return new RegexTokenizer(input, nsoftware.core.GenCertDlg.Match<string, string>(input, pattern.Text, options, '͎', '͚'));
		}

		public static string ReplacePattern(string input, string patternText, string replacement)
		{
			PatternMatcher matcher = new PatternMatcher(patternText, 0);
			RegexTokenizer match = matcher.MatchText(input);
			// Without a successful match the input comes back unchanged.
			if (match.LastMoveSucceeded())
			{
				return match.Tokenize(replacement);
			}
			return input;
		}

		static PatternMatcher()
		{
			Session.RegisterResourceResolver();
		}

		internal static void ColorRows<T0>(T0 grid, Color color, short key, int check)
			where T0 : DataGridView
		{
			// The background colour changes only when check XOR key is 122. Any other pair does
			// nothing.
			if ((check ^ key) - 122 == 0)
			{
				grid.BackgroundColor = color;
			}
		}
	}
}
