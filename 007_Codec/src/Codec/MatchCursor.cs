/*
 * Walks the matches of a regular expression over one input string and rebuilds that string with
 * each match replaced by text expanded from a replacement pattern. The cursor keeps four
 * positions: the next match index, the current match's start and end, and the start of the
 * unmatched segment before it. Reset clears these positions and moves onto the first match.
 * MoveNext then steps forward one match at a time. WriteAll joins the segments, the expanded
 * matches and the trailing text.
 */
using System.Text.RegularExpressions;
namespace Codec {
	internal sealed class MatchCursor{
		int nextIndex;
		Match currentMatch;
		int matchEnd;
		bool matched;
		string input;
		MatchCollection matches;
		int matchStart;
		int segmentStart;
		/// <summary>
		/// The constructor ends by calling Reset, so a new cursor already sits on its first match
		/// when there is one, and IsMatched reports that.
		/// </summary>
		public MatchCursor(string e, MatchCollection p) {
			matches = null;
			nextIndex = 0;
			currentMatch = null;
			matchStart = 0;
			matchEnd = 0;
			segmentStart = 0;
			matched = false;
			input = e;
			matches = p;
			Reset();
		}
		public bool IsMatched() {
			return matched;
		}
		public bool MoveNext() {
			bool result = false;
			if (matches == null) {
				return result;
			}
			result = nextIndex < XteaDecryptor2.GetMatchCount<MatchCollection>(matches, 114, '\u0018');
			if (!result) {
				currentMatch = null;
				return result;
			}
			int index = nextIndex;
			nextIndex = index + 1;
			currentMatch = nsoftware.core.GenCertDlg.Ⴍ<MatchCollection>(matches, index, 672, '\u02C3');
			// segmentStart takes the previous matchEnd before the new bounds are set. For matches
			// at 1..2 and then 3..4, the second call gives segmentStart 2 and matchStart 3.
			segmentStart = matchEnd;
			matchStart = StringPool.ႥႨ<Capture>(currentMatch, '\u02E5', '\u02D0');
			matchEnd = matchStart + WrappedStream.GetCaptureLength<Capture>(currentMatch, 719, 664);
			return result;
		}
		/// <summary>
		/// A null group value gives true; otherwise the result is whether the helper's measure of
		/// the string is zero.
		/// </summary>
		public bool HasValueAt(int e) {
			object value = GetGroupValue(e);
			if (!(value is string)) {
				return true;
			}
			return TextFileWriter.MeasureLength<string>((string)value, 907, 982) == 0;
		}
		public string GetGroupValue(int e) {
			return ByteStream.GetGroup<GroupCollection>(ControlHelper.GetGroups<Match>(currentMatch, '\u0088', '\u00F2'), e, 0, '4').Value;
		}
		public void Reset() {
			nextIndex = 0;
			currentMatch = null;
			matchStart = 0;
			matchEnd = 0;
			segmentStart = 0;
			matched = MoveNext();
		}
		public string GetSubstring() {
			return StringOps.ႰႭ(input, segmentStart, matchStart);
		}
		public void WriteGroup(TextBuilder e, string p)
		{
			e.AppendText(PacketFactory.ExpandMatch<string, Match>(currentMatch, p, 549, 558));
		}
		public string GetPrefix()
		{
			return StringOps.ႤႥ(input, matchEnd);
		}
		public void WriteAll(TextBuilder e, string p) {
			Reset();
			// The do-while writes a segment and a replacement before the first MoveNext, so a
			// current match is required. The final Reset leaves the cursor on its first match
			// again.
			do {
				e.AppendText(GetSubstring());
				WriteGroup(e, p);
			} while (MoveNext());
			e.AppendText(GetPrefix());
			Reset();
		}
		public string Render(string e) {
			TextBuilder builder = new TextBuilder();
			WriteAll(builder, e);
			return builder.ToString();
		}
		static MatchCursor() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
	}
}
