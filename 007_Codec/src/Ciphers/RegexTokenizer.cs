/*
 * Rewrites a string by walking a precomputed set of regex matches over it. The text between
 * matches is copied unchanged, and each match is replaced by Match.Result applied to a
 * substitution pattern. A cursor held in a BlockContext tracks the next match index, the end of
 * the previous match and the end of the current one. MoveNext advances the cursor and Reset
 * rewinds it to the first match. Process and Tokenize drive a full pass and rewind afterwards, so
 * an instance can be reused. Three generic static helpers act only when two of their arguments,
 * XORed, equal a fixed constant.
 */
namespace Ciphers
{
    using System;
    using System.Resources;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    internal sealed class RegexTokenizer
    {
        private MatchCollection matches;
        private Match currentMatch;
        private int matchStart;
        private string text;
        /// <summary>
        /// offset is the index of the next match to take, length is the end of the current match,
        /// blockIndex is the end of the previous one, and isFinal records whether Reset found a
        /// first match.
        /// </summary>
        private RijndaelManagedCipher.BlockContext state;

        public RegexTokenizer(string e, MatchCollection p)
        {
            this.state = new RijndaelManagedCipher.BlockContext();
            this.matches = null;
            this.state.offset = 0;
            this.currentMatch = null;
            this.matchStart = 0;
            this.state.length = 0;
            this.state.blockIndex = 0;
            this.state.isFinal = false;
            this.text = e;
            this.matches = p;
            // Reset positions the cursor on the first match, so a new instance can call ReadToken
            // without calling MoveNext first.
            this.Reset();
        }

        public bool LastMoveSucceeded()
        {
            return this.state.isFinal;
        }

        public bool MoveNext()
        {
            bool flag;
            bool condition = false;
            if (this.matches != null)
            {
                condition = this.state.offset < this.matches.Count;
            }
            if (condition)
            {
                this.currentMatch = this.matches[this.state.offset++];
                // The old end becomes the start of the gap. If the previous match ended at 7 and
                // the current match is at index 12 with length 2, the gap runs from 7 to 12 and
                // the new end is 14.
                this.state.blockIndex = this.state.length;
                this.matchStart = this.currentMatch.Index;
                this.state.length = this.matchStart + this.currentMatch.Length;
                flag = true;
            }
            else
            {
                this.currentMatch = null;
                flag = false;
            }
            return flag;
        }

        public bool IsGroupNonEmpty(int e)
        {
            // Returns true when the group's value is null or empty, and false otherwise.
            string str = this.GetGroupValue(e);
            if (str == null)
            {
                return true;
            }
            return (str.Length == 0);
        }

        public string GetGroupValue(int e)
        {
            // Requires a current match; once MoveNext has returned false, currentMatch is null.
            return this.currentMatch.Groups[e].Value;
        }

        public void Reset()
        {
            this.state.offset = 0;
            this.currentMatch = null;
            this.matchStart = 0;
            this.state.length = 0;
            this.state.blockIndex = 0;
            this.state.isFinal = this.MoveNext();
        }

        /// <summary>
        /// Returns the text between the end of the previous match and the start of the current one;
        /// the length is the current match's index minus the previous end. Example: previous
        /// end 3 and current start 10 give text.Substring(3, 7).
        /// </summary>
        public string ReadToken()
        {
            return this.text.Substring(this.state.blockIndex, this.matchStart - this.state.blockIndex);
        }

        public void EmitMatch(TextBuilder e, string p)
        {
            // Match.Result expands substitutions such as $1 in p against the current match before
            // the result is passed to e.ႤႣ.
            e.ႤႣ(this.currentMatch.Result(p));
        }

        public string ReadKey()
        {
            // Takes everything after the end of the current match, which after the loop in Process
            // is the tail that follows the last match.
            return (this.text.Substring(this.state.length) as string);
        }

        /// <summary>
        /// Writes the text before each match and that match with p applied, then the text after
        /// the last match.
        /// </summary>
        public void Process(TextBuilder e, string p)
        {
            // Reset first so the pass starts at the first match; the do-while then writes one gap
            // and one replacement per match.
            this.Reset();
            do
            {
                e.ႤႣ(this.ReadToken());
                this.EmitMatch(e, p);
            }
            while (this.MoveNext());
            e.ႤႣ(this.ReadKey());
            // Rewinds again so that a later call starts from the first match.
            this.Reset();
        }

        public string Tokenize(string e)
        {
            object obj2 = new TextBuilder();
            this.Process(obj2 as TextBuilder, e);
            // Returns what ႨႭ produces on the filled builder.
            return (((TextBuilder) obj2).ႨႭ() as string);
        }

        static RegexTokenizer()
        {
            // Runs once, before the type is first used.
            Session.RegisterResourceResolver();
        }

        internal static object GetResourceObject<T0, T1, T2>(T0 e, T1 p, T2 @as, char by, short @do) where T0: ResourceManager where T1: class where T2: System.Globalization.CultureInfo
        {
            object switchExpression = null;
            // The lookup runs only when by XOR @do equals 0x6d; any other pair returns null.
            if ((by ^ @do) - 0x6d == 0)
            {
                switchExpression = e.GetObject((string) (object) p, (System.Globalization.CultureInfo) @as);
            }
            return switchExpression;
        }

        internal static int IndexOfValue<T0, T1>(T1 e, T0 p, short @as, short by) where T0: class where T1: class
        {
            int num = 12;
            // The search runs only when @as XOR by equals 0x52; otherwise the method returns 12.
            if (((@as ^ by) - 0x52) == 0)
            {
                num = ((string) (object) e).IndexOf((string) (object) p);
            }
            return num;
        }

        internal static ComboBox.ObjectCollection GetItemCollection<T0>(T0 e, int p, short @as) where T0: ComboBox
        {
            ComboBox.ObjectCollection items = null;
            // Items is read only when @as XOR p equals 0x7c; otherwise the method returns null.
            if (((@as ^ p) - 0x7c) == 0)
            {
                items = e.Items;
            }
            return items;
        }

        /// <summary>
        /// Holds three integer fields and has no behaviour of its own.
        /// </summary>
        internal sealed class MatchRange
        {
            internal int Start;
            internal int Length;
            internal int Anchor;
        }
    }
}
