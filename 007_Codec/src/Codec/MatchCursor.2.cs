/*
 * Walks a regex match collection over one text and uses it to build a string. Each Advance stores
 * the next match and moves the previous match end into textStart, so the text between matches can
 * be read. Fill appends that in-between text and a per-match result for each match, then the text
 * after the last match. The constructor and each Fill call Reset, which rewinds the index and
 * reloads the first match. The static helpers act only when the xor of their last two arguments
 * equals a fixed number.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class MatchCursor
	{
		private Match currentMatch;

		private int matchEnd;

		private int textStart;

		private bool found;

		private Marshalling.MatchState state;

		public MatchCursor(string text, MatchCollection matches)
		{
			state = new Marshalling.MatchState();
			state.Matches = null;
			state.MatchIndex = 0;
			currentMatch = null;
			state.MatchLength = 0;
			matchEnd = 0;
			textStart = 0;
			found = false;
			state.MatchText = text;
			state.Matches = matches;
			Reset();
		}

		public bool GetFound()
		{
			return found;
		}

		public bool Advance()
		{
			bool result = false;
			if (state.Matches == null)
			{
				return result;
			}
			result = state.MatchIndex < StreamWrapper.CountMatches<MatchCollection>(state.Matches, 'B', 17);
			if (!result)
			{
				currentMatch = null;
				return result;
			}
			int index = state.MatchIndex;
			state.MatchIndex = index + 1;
			currentMatch = LayoutDecoder.GetMatch<MatchCollection>(state.Matches, index, 930, 'Ο');
			// textStart takes the previous matchEnd, so ReadValue starts where the prior match
			// stopped; right after Reset it is 0.
			textStart = matchEnd;
			state.MatchLength = MessagePart.GetCaptureIndex<Capture>(currentMatch, 'ʇ', 'ʴ');
			matchEnd = state.MatchLength + CaptureHelper.GetLength<Capture>(currentMatch, 251, '¬');
			return result;
		}

		public bool HasValue(int groupIndex)
		{
			string value = GetGroupValue(groupIndex);
			if (value == null)
			{
				// A null group value returns true here, the same as when the hash check succeeds.
				return true;
			}
			return SignedDataReader.ComputeHash<string>(value, 523, 610) == 0;
		}

		public string GetGroupValue(int groupIndex)
		{
			object value = LinkChainPair.GetGroup<GroupCollection>(MatchInspector.GetGroups<Match>(currentMatch, 184, 197), groupIndex, '$', 35).Value;
			return value as string;
		}

		public void Reset()
		{
			state.MatchIndex = 0;
			currentMatch = null;
			state.MatchLength = 0;
			matchEnd = 0;
			textStart = 0;
			// found records whether a first match exists; when Matches is null, Advance returns
			// false and found stays false.
			found = Advance();
		}

		public string ReadValue()
		{
			string value = CodecHelper.SubstringRange(state.MatchText, textStart, state.MatchLength);
			return value;
		}

		public void WriteGroup(ComparisonHelper builder, string pattern)
		{
			builder.Append(ListViewHelper.ExtractResult<string, Match>(currentMatch, pattern, 609, 567));
		}

		public string ReadText()
		{
			object text = CodecHelper.SubstringFrom(state.MatchText, matchEnd);
			return (string)text;
		}

		public void Fill(ComparisonHelper builder, string pattern)
		{
			Reset();
			// The do-while runs its body once even when there is no match at all, with
			// currentMatch still null.
			do
			{
				builder.Append(ReadValue());
				WriteGroup(builder, pattern);
			}
			while (Advance());
			builder.Append(ReadText());
			// The loop ends with currentMatch set to null, so this Reset moves the cursor back
			// onto the first match.
			Reset();
		}

		public string ParseValue(string pattern)
		{
			ComparisonHelper builder = new ComparisonHelper();
			Fill(builder, pattern);
			object text = builder.GetText();
			return text as string;
		}

		internal static Calendar GetCalendar<T0>(T0 culture, int key, int check) where T0 : CultureInfo
		{
			// For example, key 97 and check 0 give 97 ^ 0 - 97 = 0, so the culture's calendar is
			// returned; any other pair returns null.
			if ((key ^ check) - 97 != 0)
			{
				return null;
			}
			return culture.Calendar;
		}

		internal static int CompareText<T0, T1, T2>(T2 text, T1 other, bool ignoreCase, T0 culture, short key, short check) where T0 : CultureInfo where T1 : class where T2 : class
		{
			if ((check ^ key) - 36 != 0)
			{
				// When the pair does not match, this returns 1 without comparing the strings.
				return 1;
			}
			return string.Compare((string)(object)text, (string)(object)other, ignoreCase, culture);
		}

		internal static void ApplyTabStyle<T0>(T0 page, bool useVisualStyle, short key, short check) where T0 : TabPage
		{
			// For any other pair, the page is left unchanged.
			if ((key ^ check) - 44 == 0)
			{
				page.UseVisualStyleBackColor = useVisualStyle;
			}
		}

		internal sealed class Table
		{
			internal uint[] Values;

			internal Table()
			{
			}
		}
	}
}
