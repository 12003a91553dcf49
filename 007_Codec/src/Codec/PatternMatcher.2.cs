using System;

namespace Codec
{
    /// <summary>
    /// Regular expression helper that matches and replaces with a stored pattern.
    /// </summary>
    internal sealed class PatternMatcher
    {
        /// <summary>
        /// Options associated with this regular expression.
        /// </summary>
        private System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;

        /// <summary>
        /// The regular expression pattern.
        /// </summary>
        private string pattern = StringDecoder2.Decode(857408702, '½', 1);

        static PatternMatcher()
        {
            StaticInitializer.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the PatternMatcher class.
        /// </summary>
        /// <param name="pattern">Syntax specifications for the matching pattern.</param>
        public PatternMatcher(string pattern)
            : this(pattern, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PatternMatcher class.
        /// </summary>
        /// <param name="pattern">Syntax specifications for the matching pattern.</param>
        /// <param name="flags">Matching flags bit mask: 1 single line, 2 multi line, 4 ignore case.</param>
        public PatternMatcher(string pattern, int flags)
        {
            options = System.Text.RegularExpressions.RegexOptions.None;

            // Singleline takes precedence: when bits 1 and 2 are both set, Multiline is not
            // applied. For example, flags 7 gives Singleline and IgnoreCase.
            if ((flags & 1) == 1)
                options |= System.Text.RegularExpressions.RegexOptions.Singleline;
            else if ((flags & 2) == 2)
                options |= System.Text.RegularExpressions.RegexOptions.Multiline;

            if ((flags & 4) == 4)
                options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;

            // CultureInvariant is always added, so with IgnoreCase the case comparison does not
            // depend on the current culture.
            options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            // The default pattern assigned at the field is replaced here, so it only remains when
            // a null pattern is not passed in.
            this.pattern = pattern;
        }

        /// <summary>
        /// Matches the pattern against the input.
        /// </summary>
        /// <param name="input">The input string to search.</param>
        /// <returns>A scanner holding the matches.</returns>
        public MatchScanner Match(string input)
        {
            object scanner = new MatchScanner(input, TeaCipherTransform.FindMatches<string, string>(input, pattern, options, 501, 385));
            return (MatchScanner)scanner;
        }

        /// <summary>
        /// Replaces the matches of the pattern in the input.
        /// </summary>
        /// <param name="input">The input string to perform the replacement on.</param>
        /// <param name="pattern">The pattern to find in the input.</param>
        /// <param name="replace">The replacement pattern.</param>
        /// <returns>The input with the replacements, or the input unchanged when nothing matched.</returns>
        public static string ReplaceMatches(string input, string pattern, string replace)
        {
            // Flags 0 means a case-sensitive match with neither Singleline nor Multiline.
            object matcher = new PatternMatcher(pattern, 0);
            object scanner = (matcher as PatternMatcher).Match(input);

            // Replacement only happens when IsDone is true; otherwise the input is returned as the
            // same instance.
            if (((MatchScanner)scanner).IsDone())
                return ((MatchScanner)scanner).Process(replace);
            return input;
        }

        /// <summary>
        /// Returns the tab pages of the control when the check values fit.
        /// </summary>
        internal static System.Windows.Forms.TabControl.TabPageCollection GetTabPages<T0>(T0 control, short check, char key) where T0 : System.Windows.Forms.TabControl
        {
            // The control's pages are returned only when key XOR check equals 33; any other pair
            // gives null.
            if ((key ^ check) - 33 != 0)
                return null;
            return control.TabPages;
        }

        /// <summary>
        /// Removes a delegate from another when the check values fit.
        /// </summary>
        internal static System.Delegate RemoveHandler<T0, T1>(T0 source, T1 value, char key, short check) where T0 : System.Delegate where T1 : System.Delegate
        {
            // The removal only happens when key XOR check equals 51; otherwise null is returned
            // and source is left unchanged.
            if ((key ^ check) - 51 != 0)
                return null;
            return System.Delegate.Remove(source, value);
        }
    }
}
