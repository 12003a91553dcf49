/*
 * Turns a pattern and integer flag bits into RegexOptions at construction; each Match call runs
 * the static Regex.Matches and wraps the input and results in a MatchSet, which ReplaceMatches
 * uses with default flags.
 */
using System.Text.RegularExpressions; 
namespace App.FileWriting
{ 
    internal sealed class RegexMatcher 
    {
        public RegexMatcher(string pattern) : this(pattern, 0)
        { }
        private RegexOptions options = RegexOptions.None;
        private string regexPattern = "";
        public RegexMatcher(string pattern, int flags)
        {
            options = RegexOptions.None;
            // Bit 1 overrides bit 2, so flags 3 gives Singleline only, while flags 6 gives
            // Multiline plus IgnoreCase.
            if ((flags & 1) == 1) { options |= RegexOptions.Singleline; }
            else
            {
                if ((flags & 2) == 2) { options |= RegexOptions.Multiline; }
            }
            if ((flags & 4) == 4) { options |= RegexOptions.IgnoreCase; }
            // Added for every flag value, including 0.
            options |= RegexOptions.CultureInvariant;
            regexPattern = pattern;
        }

        public MatchSet Match(string input)
        {
            MatchSet v = new MatchSet(input, System.Text.RegularExpressions.Regex.Matches(input, regexPattern, options));
            return v;
        }
 
        public static string ReplaceMatches(string input, string pattern, string replacement)
        {
            RegexMatcher matcher = new RegexMatcher(pattern);
            MatchSet matches = matcher.Match(input);
            string result;
            // When matches.b() is false, the input string comes back unchanged.
            if (!matches.b())
            {
                result = input;
            }
            else
            {
                result = matches.o(replacement);
            }
            return result;
        }
    }
}
