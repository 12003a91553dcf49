/*
 * Turns integer flag bits into .NET regex options once at construction; each Matches call then
 * runs the stored pattern over the given input.
 */
using System.Text.RegularExpressions;
namespace dro150M
{
	internal sealed class RegexPattern
	{
		public RegexPattern(string pattern) : this(pattern, 0)
		{
		}
		private RegexOptions options;
		private string pattern;
		public RegexPattern(string pattern, int flags)
		{
			this.options = RegexOptions.None;
            // Bit 1 wins over bit 2: flags 3 gives Singleline only, because Multiline is checked
            // only when bit 1 is clear.
            bool flag3 = (flags & 1) != 1;
            if (!flag3)
            {
                this.options |= RegexOptions.Singleline;
            }
            else
            {
                bool flag4 = (flags & 2) == 2;
                if (flag4)
                {
                    this.options |= RegexOptions.Multiline;
                }
            }
            bool flag5 = (flags & 4) == 4;
			if (flag5)
			{
				this.options |= RegexOptions.IgnoreCase;
			}
			// Added whatever the flags are.
			this.options |= RegexOptions.CultureInvariant;
			this.pattern = pattern;
		}
		public dWU Matches(string input)
		{
			// Pairs the input with its match collection in a dWU.
			dWU result = new dWU(input, Regex.Matches(input, this.pattern, this.options));
			return result;
		}
	}
}
