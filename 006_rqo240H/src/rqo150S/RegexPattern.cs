/*
 * Stores a regular expression pattern with options built from an integer bit mask, and runs it
 * against input strings when asked.
 */
namespace rqo150S {
    internal sealed class RegexPattern {
        public RegexPattern(string pattern) : this(pattern, 0) {
        }

        private System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;

        private string pattern = "";

        /// <summary>
        /// Bit 1 selects Singleline and, when set, keeps bit 2 (Multiline) from being checked; bit
        /// 4 adds IgnoreCase. For example, flags 3 gives Singleline only, and flags 6 gives
        /// Multiline plus IgnoreCase.
        /// </summary>
        public RegexPattern(string pattern, int flags) {
            options = System.Text.RegularExpressions.RegexOptions.None;
            bool isSet = ((flags & 1) == 1);
            if (isSet) {
                options |= System.Text.RegularExpressions.RegexOptions.Singleline;
            } else {
                isSet = ((flags & 2) == 2);
                if (isSet) {
                    options |= System.Text.RegularExpressions.RegexOptions.Multiline;
                }
            }
            isSet = ((flags & 4) == 4);
            if (isSet) {
                options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            }
            // CultureInvariant is added whatever the flag value.
            options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            this.pattern = pattern;
        }

        public aCx Match(string input) {
            // The constructor never validates the pattern, so an invalid pattern throws here, on
            // the first match.
            aCx result = new aCx(input, System.Text.RegularExpressions.Regex.Matches(input, pattern, options));
            return result;
        }
    }
}
