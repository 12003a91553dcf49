/*
 * Turns integer flag bits into regex options and runs one stored pattern over inputs, handing back
 * a MatchCursor for each search. FindValue is a one-call replace built on that cursor. The
 * remaining static members pass their arguments straight to standard collection, control and
 * process APIs.
 */
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace Codec {
	internal sealed class RegexSearcher{
		RegexOptions options;
		string pattern;
		public RegexSearcher(string e): this(e, 0){
		}
		public RegexSearcher(string e, int p) {
			options = RegexOptions.None;
			// Bits 1 and 2 exclude each other here: p = 3 gets only Singleline, while p = 6 gets
			// Multiline and IgnoreCase. CultureInvariant is added for every p.
			if ((p & 1) == 1) {
				options |= RegexOptions.Singleline;
			} else if ((p & 2) == 2) {
				options |= RegexOptions.Multiline;
			}
			if ((p & 4) == 4) {
				options |= RegexOptions.IgnoreCase;
			}
			options |= RegexOptions.CultureInvariant;
			pattern = e;
		}
		public MatchCursor Search(string e) {
			return new MatchCursor(e, PayloadEncoder.RunRegexMatches<string, string>(e, pattern, options, '\u03A2', 937));
		}
		/// <summary>
		/// p is the pattern, and replacement is expanded once for each match. With no match, e
		/// comes back unchanged and no rendering takes place.
		/// </summary>
		public static string FindValue(string e, string p, string replacement) {
			MatchCursor cursor = new RegexSearcher(p, 0).Search(e);
			if (cursor.IsMatched()) {
				return cursor.Render(replacement);
			}
			return e;
		}
		static RegexSearcher() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		/// <summary>
		/// These wrappers ignore their trailing char and int parameters.
		/// </summary>
		internal static int AddItem<T0, T1>(T1 e, T0 p, char unused1, int unused2) where T1: ArrayList {
			return e.Add((object)p);
		}
		internal static decimal GetNumericValue<T0>(T0 e, char unused1, int unused2) where T0: NumericUpDown {
			return e.Value;
		}
		internal static Process[] GetRunningProcesses(int unused1, int unused2) {
			return Process.GetProcesses();
		}
		internal static void SetForeColor<T0>(T0 e, Color p, char unused1, int unused2) where T0: DataGridViewCellStyle {
			e.ForeColor = p;
		}
		internal static ListView.ListViewItemCollection GetListItems<T0>(T0 e, int unused1, int unused2) where T0: ListView {
			return e.Items;
		}
	}
}
