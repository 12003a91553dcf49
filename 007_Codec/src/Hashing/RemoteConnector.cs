/*
 * Finds every match of a regular expression in a string and rewrites the matches. PatternMatcher
 * turns a bit-flag integer into RegexOptions, and Compile hands all matches in an input to a
 * MatchCursor. The cursor walks those matches in order through a shared StateHolder. It tracks
 * each match's span and where the previous match ended, so ReplaceAll can join the unmatched gaps,
 * the expanded replacements and the trailing remainder.
 */
using System.Text.RegularExpressions;

namespace Hashing
{
    internal sealed class PatternMatcher
    {
        private string pattern;
        private RegexOptions options;
        public PatternMatcher(string expression):this(expression, 0) { }
        

        public PatternMatcher(string expression, int flags)
        {
            options = RegexOptions.None;
            
            // Bit 1 selects Singleline and wins over bit 2, because Multiline is added only when
            // bit 1 is clear; flags 3 therefore give Singleline alone.
            if ((flags & 1) == 1)
            {
                options |= RegexOptions.Singleline;
            }
            else if ((flags & 2) == 2)
            {
                options |= RegexOptions.Multiline;
            }
            
            if ((flags & 4) == 4)
            {
                options |= RegexOptions.IgnoreCase;
            }
            
            // CultureInvariant is added for every flag value, so case-insensitive matching does
            // not depend on the current culture.
            options |= RegexOptions.CultureInvariant;
            
            pattern = expression;
        }
        public MatchCursor Compile(string input)
        {
            return new MatchCursor(input, Regex.Matches(input, pattern, options));
        }
        public static string Replace(string input, string expression, string replacement)
        {
            MatchCursor cursor = new PatternMatcher(expression, 0).Compile(input);
            // ReplaceAll needs at least one match, so HasMatch is checked first and the input
            // comes back unchanged when nothing matched.
            return cursor.HasMatch() ? cursor.ReplaceAll(replacement) : input;

        }
    }
    internal sealed class MatchCursor
    {
        private MatchCollection matches;
        private Match current;
        private int start;
        private int end;
        private string input;
        /// <summary>
        /// Position is the index of the next match to read. Length holds the end of the previous
        /// match. IsActive records whether the last Reset found a first match.
        /// </summary>
        private HandleHelper.StateHolder state;
        public MatchCursor(string text, MatchCollection found)
        {
            state = new HandleHelper.StateHolder();
            matches = null;
            int position = 0;
            state.Position = position;
            current = null;
            this.start = 0;
            end = 0;

            int length = 0;
            state.Length = length;

            bool active = false;
            state.IsActive = active;

            input = text;
            matches = found;
            Reset();
        }
        public bool HasMatch()
        {
            bool active = state.IsActive;
            return active;
        }
        public bool MoveNext()
        {
            bool found = false;
            if (matches != null)
            {
                found = state.Position < matches.Count;
                if (found)
                {
                    current = matches[state.Position++];
                    // The old end is saved before start and end move, so the gap between the
                    // previous match and this one can still be read.
                    state.Length = end;
                    this.start = current.Index;
                    end = this.start + current.Length;
                }
                else
                {
                    current = null;
                }
            }
            return found;
        }
        public bool IsEmptyGroup(int group)
        {
            string value = GetGroupValue(group);
            return string.IsNullOrEmpty(value);
        }
        public string GetGroupValue(int group)
        {
            string value;
            // Needs a current match, that is, a successful MoveNext since the last Reset.
            value = current.Groups[group].Value;
            return value;
        }
        public void Reset()
        {
            state.Position = 0;
            current = null;
            this.start = 0;
            end = 0;
            state.Length = 0;
            // Reset advances onto the first match, so afterwards the cursor sits on that match
            // rather than before it.
            state.IsActive = this.MoveNext();
        }
        public string GetCapturedText()
        {
            return Transcoder.SafeSubstring(input, state.Length, this.start);
        }
        public void AppendMatch(TextBuilder builder, string replacement)
        {
            // Match.Result expands substitutions such as $1 in the replacement against this match.
            builder.Append(current.Result(replacement));
        }
        public string GetRemainder()
        {
            return Transcoder.SubstringFrom(input, end);
        }
        /// <summary>
        /// For input a1b2c and the pattern \d, the gaps span 0 to 1 and 2 to 3, and the remainder
        /// starts at 4. The closing Reset puts the cursor back on the first match.
        /// </summary>
        public void AppendTo(TextBuilder builder, string replacement)
        {
            bool more = true;
            Reset();
            while (more)
            {
                builder.Append(GetCapturedText());
                AppendMatch(builder, replacement);
                more = this.MoveNext();
            }
            builder.Append(GetRemainder());
            Reset();
        }
        public string ReplaceAll(string replacement)
        {
            TextBuilder builder;
            builder = new TextBuilder();
            AppendTo(builder, replacement);
            string result;
            result = builder.ToText();
            return result;
        }
    }
}
