/*
 * Stores a regex pattern with options built from integer flag bits and runs it over input strings,
 * passing the input and all its matches to a new Tpm.
 */
using System.Text.RegularExpressions;
namespace rqo150m
{
	sealed class Tpg
	{
		public Tpg(string pattern)
			: this(pattern, 0) {}
		private RegexOptions options = RegexOptions.None;
		private string regexPattern = "";

		public Tpg(string pattern, int flags)
		{
			options = RegexOptions.None;
			// Bit 1 selects Singleline, and bit 2 adds Multiline only when bit 1 is clear, so
			// flags 3 give Singleline alone.
			bool notSet = !((flags & 1) == 1);
			if (!notSet)
			{
				options |= RegexOptions.Singleline;
			}
			else
			{
				notSet = !((flags & 2) == 2);
				if (!notSet)
				{
					options |= RegexOptions.Multiline;
				}
			}
			notSet = !((flags & 4) == 4);
			if (!notSet)
			{
				options |= RegexOptions.IgnoreCase;
			}
			options |= RegexOptions.CultureInvariant;
			regexPattern = pattern;
		}

		public Tpm m(string input)
		{
			Tpm result = new Tpm(input, Regex.Matches(input, regexPattern, options));
			return result;
		}
	}
}
