using System;

namespace App.Networking
{
    /// <summary>
    /// Matches text against a pattern using *, ?, [..] sets and ranges, and backslash escapes.
    /// </summary>
    internal sealed class WildcardMatcher
    {
        internal sealed class MatchState
        {
            internal int patternPos;
            internal int textPos;
        }

        /// <summary>
        /// Determines if <paramref name="target"/> matches the specified <paramref name="pattern"/>.
        /// The compare is case sensitive.  Possible wildcard characters in the pattern:

        ///	Character	Description
        ///  [abc]          Any single character in the brackets (can be any number of characters)
        ///  [a-z]          Any single character in the inclusive range (can be any number of ranges)
        ///  *              Zero or more characters
        ///  ?              Any single character.
        ///  \              The next pattern character is compared literally

        ///  Wildcards are only allowed in the pattern.  If wildcards are contained in the target,
        ///  the wildcards in the target are treated as single characters.
        /// </summary>
        /// <param name="target">The target string to compare.</param>
        /// <param name="pattern">The pattern to compare.</param>
        /// <returns>True if target matches pattern, false otherwise.</returns>
        public static bool IsMatch(string target, string pattern)
        {
            return IsMatchAt(target.ToCharArray(), 0, pattern.ToCharArray(), 0);

        }

        /// <summary>
        /// Same as IsMatch, but with ignoreCase set, plain characters are compared after
        /// char.ToUpper; bracket sets and ranges are still case sensitive.
        /// </summary>
        public static bool IsMatchWithOptions(string target, string pattern, bool ignoreCase)
        {
            return MatchAt(target.ToCharArray(), 0, pattern.ToCharArray(), 0, ignoreCase);
        }

        public static bool IsMatchAt(char[] target, int targetIndex, char[] pattern, int patternIndex)
        {
            return MatchAt(target, targetIndex, pattern, patternIndex, false);
        }

        /// <summary>
        /// Walks both arrays together; only '*' recurses, once for each target position it might
        /// absorb, so runs of stars can cost a lot of time on long text.
        /// </summary>
        public static bool MatchAt(char[] target, int targetIndex, char[] pattern, int patternIndex, bool ignoreCase)
        {
            while (true)
            {
                // If at end of pattern, then true if we are also at end of Target, else false.
                if (pattern.Length == patternIndex)
                    return (target.Length == targetIndex ? true : false);
                // Once the text is used up, only a '*' can still match: it covers zero characters.
                if (target.Length == targetIndex && pattern[patternIndex] != '*')
                    return false;

                // If we are currently at a star...
                if (pattern[patternIndex] == '*')
                {
                    // If we are now at the end of pattern string, return true since '*' is a 'zero or more'
                    // wild card, and thus we have a match.
                    ++patternIndex;
                    // A trailing '*' covers the rest of the text, so no further checks are needed.
                    if (pattern.Length == patternIndex)
                        return true;

                    // While true, as long as we don't return ture.
                    while (true)
                    {
                        // Recursive call, incrementing the pattern index since we are doing a "zero" check of
                        // current pattern position.  We increment target in case we have a match.
                        if (MatchAt(target, targetIndex, pattern, patternIndex, ignoreCase))
                            return true;

                        // return false if at end of target (and we have not already reached end of pattern)
                        if (target.Length == targetIndex)
                            return false;

                        // else increment the target index and make another recursive call.
                        ++targetIndex;
                    }
                }
                else if (pattern[patternIndex] == '?')
                {
                    // Since we are matching a single character with '?', increment both the target and
                    // pattern indeces manually, and then go back to the iterative loop.
                    ++targetIndex;
                    ++patternIndex;
                }
                else if (pattern[patternIndex] == '[')
                {
                    // An empty set "[]" or an unclosed set never matches. Sets have no negation
                    // and no escapes.
                    ++patternIndex;
                    while (true)
                    {
                        // no character in the brackets matched
                        if (pattern.Length == patternIndex || pattern[patternIndex] == ']')
                            return false;

                        // check simple case
                        if (pattern[patternIndex] == target[targetIndex])
                            break;

                        // "a-" at the end of the pattern has no upper bound, so the match fails.
                        if (patternIndex + 1 < pattern.Length && pattern[patternIndex + 1] == '-')
                        {
                            if (pattern.Length <= patternIndex + 2)
                                return false;
                            char rangeEnd = pattern[patternIndex + 2];

                            // check if match is in range
                            if (pattern[patternIndex] <= target[targetIndex] && rangeEnd >= target[targetIndex])
                                break;

                            // check the reverse, in case of silliness
                            if (rangeEnd <= target[targetIndex] && pattern[patternIndex] >= target[targetIndex])
                                break;

                            // Skips past the '-' and the upper bound; the ++ below then moves on
                            // to the next item in the set.
                            patternIndex += 2;
                        }

                        ++patternIndex;
                    }

                    // skip through the list to the end

                    while (pattern.Length == patternIndex || pattern[patternIndex] != ']')
                    {
                        if (pattern.Length == patternIndex)
                        {
                            // With no closing ']', the index steps back one so the ++ that follows
                            // lands exactly at the end of the pattern.
                            --patternIndex;
                            break;
                        }
                        ++patternIndex;
                    }
                    // skip past the ]
                    ++patternIndex;
                    ++targetIndex;
                }
                else
                {
                    // After a backslash, the next character is compared literally, even '*', '?'
                    // or '['; a lone trailing backslash fails.
                    if (pattern[patternIndex] == '\\')
                    {
                        ++patternIndex;        // ignore escape chars eg '\\' is ignored in '\\*'
                        if (pattern.Length == patternIndex)
                            return false;
                    }

                    char patternChar, targetChar;
                    patternChar = pattern[patternIndex];
                    targetChar = target[targetIndex];
                    if (ignoreCase)
                    {
                        patternChar = char.ToUpper(patternChar);
                        targetChar = char.ToUpper(targetChar);
                    }
                    if (patternChar != targetChar)
                        return false;
                    ++patternIndex;
                    ++targetIndex;
                }
            }
        }
    }
}
