/*
 * Walks a precomputed collection of regex matches over one input string, one match at a time,
 * tracking the current match, its start and end, and where the unmatched text before it begins.
 * The constructor stores the input and collection, then calls Reset, which rewinds and advances to
 * the first match. ReplaceMatches rebuilds the string: for each match it appends the gap before it
 * and text built from that match and the replacement, then appends the tail, and rewinds so the
 * matcher can be used again.
 */
using System.Text.RegularExpressions;

namespace Codec
{
	internal sealed class Matcher
	{
		private int matchStart;
		private int matchEnd;
		private string input;
		private TypeInfoHolderH.MatchState state;

		public Matcher(string input, MatchCollection matches)
		{
			state = new TypeInfoHolderH.MatchState();
			state.Matches = null;
			state.Index = 0;
			state.Current = null;
			matchStart = 0;
			matchEnd = 0;
			state.AppendPosition = 0;
			state.Found = false;
			this.input = input;
			state.Matches = matches;
			Reset();
		}

		public bool HasMatch()
		{
			bool found = state.Found;
			return found;
		}

		public bool MoveNext()
		{
			bool found = false;
			if (state.Matches == null)
			{
				return found;
			}
			// Index is checked before it is used, so once every match is consumed Current is
			// cleared and false is returned.
			found = state.Index < ValidationHelper.CountMatches(state.Matches, 'ĸ', 'Đ');
			if (!found)
			{
				state.Current = null;
				return found;
			}
			state.Current = (Match)CodedException.GetMatchAt(state.Matches, state.Index++, 30, 45);
			// This takes the previous match's end before matchEnd is overwritten, so the next gap
			// starts where the last match stopped.
			state.AppendPosition = matchEnd;
			matchStart = TextEntry.GetCaptureIndex(state.Current, 981, 973);
			matchEnd = matchStart + ControlSerializer.GetCaptureLength(state.Current, 415, 476);
			return found;
		}

		public bool HasGroup(int group)
		{
			string text = GetGroup(group);
			if (text == null)
			{
				// A null group value is treated the same as text that measures zero.
				return true;
			}
			return ParameterKeyImporter.MeasureText(text, 'χ', 978) == 0;
		}

		public string GetGroup(int group)
		{
			return ComboAccessor.GetItem(ForwardingStream.GetGroups(state.Current, 625, 630), group, 325, 'Ŷ').Value;
		}

		public void Reset()
		{
			state.Index = 0;
			state.Current = null;
			matchStart = 0;
			matchEnd = 0;
			state.AppendPosition = 0;
			// Found reflects only whether a first match exists; later MoveNext calls do not change
			// it.
			state.Found = MoveNext();
		}

		public string ReadText()
		{
			return (string)(object)ByteEncoder.Substring(input, state.AppendPosition, matchStart);
		}

		public void AppendNamedGroup(TextBuilder builder, string replacement)
		{
			builder.Append(MatchResultReader.GetMatchResult(state.Current, replacement, '˞', '˰'));
		}

		public string GetSubstring()
		{
			return (string)(object)ByteEncoder.Substring(input, matchEnd);
		}

		public void AppendMatches(TextBuilder builder, string replacement)
		{
			// The do-while appends a match before checking for more, so callers should first
			// confirm HasMatch, as Replace does.
			Reset();
			do
			{
				builder.Append(ReadText());
				AppendNamedGroup(builder, replacement);
			}
			while (MoveNext());
			builder.Append(GetSubstring());
			Reset();
		}

		public string ReplaceMatches(string replacement)
		{
			TextBuilder builder = new TextBuilder();
			AppendMatches(builder, replacement);
			return builder.ToText() as string;
		}
	}
}
