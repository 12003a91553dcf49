using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace rqo240H {
	/// <summary>How a query counts its rows: Page = rows and their count, InlinePage = the count only.</summary>
	internal enum Hj { None, Page, InlinePage }

	/// <summary>The base of the statement-to-request builders (SqlRequestBuilder).</summary>
	internal abstract class RequestBuilderBase { }

	/// <summary>The query session of a connection: runs a SELECT on the connection's provider.</summary>
	internal class QuerySession {
		private DataProvider provider;
		private Dictionary<string, AttributeBag> info = new Dictionary<string, AttributeBag> ();
		public QuerySession (DataProvider provider) { this.provider = provider; }
		public QueryRows Query (string sql) { return new QueryRows (provider.Execute (new StatementCommand (sql), new ParameterValues (), 0)); }
		/// <summary>Keeps a result record under a name (e.g. LastResultInfo).</summary>
		public void KeepResult (string name, AttributeBag value) { info [name] = value; }
	}

	/// <summary>The rows of a query, read forward: Next moves to the next, ValueAt(i) reads a value, ColumnNames names the columns.</summary>
	internal class QueryRows {
		private StatementResult result;
		private int row = -1;
		public QueryRows (StatementResult result) { this.result = result; }
		public int RowCount () { return result.Rows.Count; }
		public bool Next () { return ++row < result.Rows.Count; }
		public string ValueAt (int i) { object v = result.Rows [row] [i]; return v == null ? null : Convert.ToString (v, System.Globalization.CultureInfo.InvariantCulture); }
		public string[] ColumnNames () { string[] names = new string[result.Columns.Count]; for (int i = 0; i < names.Length; i++) names [i] = result.Columns [i].Name; return names; }
	}

	/// <summary>INSERT ... SELECT: the target columns (biz) the source columns (bja) go to, by position.</summary>
	internal class qS {
		public ColumnItem[] bja;
		public ColumnInfo[] biz;
		public qS (QueryRows rows, SqlList<ColumnItem> sourceColumns, SqlList<ColumnItem> targetColumns, TableReference table, OperationConnection connection) {
			bja = new ColumnItem[targetColumns.Count ()];
			biz = new ColumnInfo[targetColumns.Count ()];
			for (int i = 0; i < bja.Length; i++) {
				bja [i] = targetColumns.ItemAt (i);
				biz [i] = new ColumnInfo (i, null, null, table.Name (), targetColumns.ItemAt (i).Name (), 16, 16, 2000, 0, 0, false, false, false, true, false, false, false, null, null, null);
			}
		}
	}

	/// <summary>Temporary tables (name#TEMP): rows kept by the connection's session.</summary>
	internal static class TempTables {
		private static Dictionary<string, List<AttributeBag>> tables = new Dictionary<string, List<AttributeBag>> (StringComparer.OrdinalIgnoreCase);
		public static AttributeBag[] Rows (QuerySession session, string table, string alias, string filter, bool all, bool remove) {
			List<AttributeBag> rows;
			if (!tables.TryGetValue (table, out rows)) throw new OperationException ("CoreException", global::rqo240H.TextHelper.Format ("<{0}> is not a valid table.", table));
			if (remove) tables.Remove (table);
			return rows.ToArray ();
		}
	}

	/// <summary>Builds XML from element paths such as /Lines/Row[0]/Name ([n] counts from 0); SetDeclaration(false) leaves the XML declaration out.</summary>
	internal class XmlPathBuilder {
		private XmlDocument doc = new XmlDocument ();
		private bool declaration = true;
		public void SetDeclaration (bool value) { declaration = value; }
		public void Set (string path, string value) {
			XmlNode node = doc;
			foreach (string part in path.Trim ('/').Split ('/')) {
				string name = part;
				int index = 0;
				int bracket = part.IndexOf ('[');
				if (bracket > 0) { name = part.Substring (0, bracket); index = int.Parse (part.Substring (bracket + 1, part.Length - bracket - 2)); }
				XmlNode found = null;
				int seen = 0;
				foreach (XmlNode child in node.ChildNodes) if (child.Name == name && seen++ == index) found = child;
				while (found == null) { found = node.AppendChild (doc.CreateElement (name)); if (seen++ < index) found = null; }
				node = found;
			}
			node.InnerText = value ?? "";
		}
		public override string ToString () { return (declaration ? "<?xml version=\"1.0\"?>" : "") + doc.OuterXml; }
	}

	/// <summary>Reads JSON: x(text) parses, G(path) moves to /json/ or /json/[n], h() counts the children, x() and M() read name and value.</summary>
	internal class jR {
		private object root, current;
		public void x (string text) { int pos = 0; root = Read (text, ref pos); current = root; }
		public void G (string path) {
			current = root;
			foreach (string part in path.Split (new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (part == "json") continue;
				int n = int.Parse (part.Trim ('[', ']')) - 1;
				current = current is List<object> ? ((List<object>) current) [n] : new List<object> (((Dictionary<string, object>) current).Values) [n];
			}
		}
		public int h () { return current is List<object> ? ((List<object>) current).Count : current is Dictionary<string, object> ? ((Dictionary<string, object>) current).Count : 0; }
		/// <summary>The first name of the current object.</summary>
		public string x () { var o = current as Dictionary<string, object>; if (o == null || o.Count == 0) return null; foreach (var k in o.Keys) return k; return null; }
		/// <summary>The first value of the current object.</summary>
		public string M () { var o = current as Dictionary<string, object>; if (o == null || o.Count == 0) return null; foreach (var v in o.Values) return v == null ? null : v.ToString (); return null; }

		private static object Read (string s, ref int pos) {
			while (char.IsWhiteSpace (s [pos])) pos++;
			char c = s [pos];
			if (c == '{') {
				var o = new Dictionary<string, object> ();
				pos++;
				while (true) {
					while (char.IsWhiteSpace (s [pos]) || s [pos] == ',') pos++;
					if (s [pos] == '}') { pos++; return o; }
					string key = (string) Read (s, ref pos);
					while (s [pos] != ':') pos++;
					pos++;
					o [key] = Read (s, ref pos);
				}
			}
			if (c == '[') {
				var l = new List<object> ();
				pos++;
				while (true) {
					while (char.IsWhiteSpace (s [pos]) || s [pos] == ',') pos++;
					if (s [pos] == ']') { pos++; return l; }
					l.Add (Read (s, ref pos));
				}
			}
			if (c == '"') {
				StringBuilder sb = new StringBuilder ();
				pos++;
				while (s [pos] != '"') { if (s [pos] == '\\') pos++; sb.Append (s [pos++]); }
				pos++;
				return sb.ToString ();
			}
			int start = pos;
			while (pos < s.Length && ",}] \t\r\n".IndexOf (s [pos]) < 0) pos++;
			string word = s.Substring (start, pos - start);
			return word == "null" ? null : word;
		}
	}
}
