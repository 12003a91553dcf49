using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace rqo240H {
	// The parsed SQL statement tree that lSj, lan and WVD read, and the parser that makes it.

	internal enum WMj { EQUAL_TO, NOT_EQUAL_TO, LESS_THAN, GREATER_THAN, LESS_THAN_OR_EQUAL_TO, GREATER_THAN_OR_EQUAL_TO, LIKE, IN, IS, IS_NOT }

	internal enum WPZ { AND, OR, NOT }

	internal enum joS { NULL, STRING, NUMBER, BOOLEAN }

	/// <summary>A value: a literal of the statement or a bound parameter.</summary>
	internal class joD {
		internal object value;
		public joD (object value) { this.value = value; }
		public joS u () { return value == null || value is DBNull ? joS.NULL : value is bool ? joS.BOOLEAN : value is string ? joS.STRING : joS.NUMBER; }
		public string V (string format, IFormatProvider provider) {
			if (u () == joS.NULL) return null;
			if (value is bool) return (bool) value ? "true" : "false";
			if (value is DateTime) return ((DateTime) value).ToString (string.IsNullOrEmpty (format) ? "yyyy-MM-ddTHH:mm:ss" : format, provider);
			return Convert.ToString (value, provider);
		}
		public string e (string format) { return V (format, CultureInfo.InvariantCulture); }
	}

	/// <summary>An expression.</summary>
	internal abstract class WKj {
		public virtual joD dB () { return new joD (null); }
	}

	/// <summary>A named item of a column list: a select column, or a column and its value in INSERT/UPDATE.</summary>
	internal class WKl : WKj {
		internal string name;
		internal WKj value;
		public WKl (string name, WKj value) { this.name = name; this.value = value; }
		public string r () { return name; }
		public joD h () { return value == null ? new joD (null) : value.dB (); }
	}

	/// <summary>A column reference.</summary>
	internal class WPy : WKl {
		public WPy (string name) : base (name, null) { }
	}

	/// <summary>The * of a select list.</summary>
	internal class joF : WKl {
		public joF () : base ("*", null) { }
	}

	/// <summary>A function call, such as COUNT(*).</summary>
	internal class WKG : WKl {
		private WKh<WKj> args;
		public WKG (string name, WKh<WKj> args) : base (name, null) { this.args = args; }
		public WKh<WKj> i () { return args; }
	}

	/// <summary>A literal or a parameter marker.</summary>
	internal class joa : WKj {
		internal joD val;
		public joa (object value) { val = new joD (value); }
		public override joD dB () { return val; }
	}

	/// <summary>A value list, as in IN (1, 2).</summary>
	internal class WPc : WKj {
		private WKj[] items;
		public WPc (WKj[] items) { this.items = items; }
		public WKj[] T () { return items; }
	}

	/// <summary>AND, OR or NOT.</summary>
	internal class WKM : WKj {
		private WPZ op; private WKj left, right;
		public WKM (WPZ op, WKj left, WKj right) { this.op = op; this.left = left; this.right = right; }
		public WPZ N () { return op; }
		public WKj M () { return left; }
		public WKj V () { return right; }
	}

	/// <summary>A comparison.</summary>
	internal class WKP : WKj {
		private WMj op; private WKj left, right;
		public WKP (WKj left, WMj op, WKj right) { this.op = op; this.left = left; this.right = right; }
		public WKj l () { return left; }
		public WKj G () { return right; }
		public WMj h () { return op; }
		/// <summary>The operator as SQL writes it.</summary>
		public string n () { return new string [] { "=", "<>", "<", ">", "<=", ">=", "LIKE", "IN", "IS", "IS NOT" } [(int) op]; }
	}

	/// <summary>An arithmetic operation.</summary>
	internal class WZh : WKj {
		internal string op; private WKj left, right;
		public WZh (WKj left, string op, WKj right) { this.op = op; this.left = left; this.right = right; }
		public WKj u () { return left; }
		public WKj T () { return right; }
	}

	/// <summary>A negated operation: -(a op b).</summary>
	internal class WZc : WKj {
		private WKj inner;
		public WZc (WKj inner) { this.inner = inner; }
		public WKj dc () { return inner; }
	}

	internal class WKh<T> {
		private List<T> items = new List<T> ();
		public void Add (T item) { items.Add (item); }
		public IEnumerable<T> G () { return items; }
		public int u () { return items.Count; }
		public T s (int i) { return items [i]; }
	}

	/// <summary>The table a statement names (for the source query of INSERT ... SELECT, its SQL text).</summary>
	internal class jou {
		private string name;
		public jou (string name) { this.name = name; }
		public string M () { return name; }
		public static jou p (string text) { return new jou (text); }
		public string y () { return name; }
	}

	/// <summary>SELECT; the base of the other statements.</summary>
	internal class WMZ {
		internal WKh<WKl> columns = new WKh<WKl> ();
		internal WKj where;
		internal jou table;
		internal int limit = -1;
		/// <summary>The ORDER BY columns, each with true when it sorts DESC.</summary>
		internal List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>> ();
		public WKh<WKl> da () { return columns; }
		public WKj @do () { return where; }
		public string b () { return table == null ? null : table.M (); }
		public jou dm () { return table; }
		/// <summary>The names of the columns the WHERE condition and the ORDER BY read.</summary>
		public List<string> FilterColumns () { List<string> names = new List<string> (); FilterColumns (where, names); foreach (var o in order) names.Add (o.Key); return names; }
		private static void FilterColumns (WKj e, List<string> names) {
			if (e is WPy) names.Add (((WPy) e).r ());
			else if (e is WKM) { FilterColumns (((WKM) e).M (), names); FilterColumns (((WKM) e).V (), names); }
			else if (e is WKP) { FilterColumns (((WKP) e).l (), names); FilterColumns (((WKP) e).G (), names); }
		}
	}

	/// <summary>INSERT INTO t (a, b) VALUES (1, 2) or INSERT INTO t (a, b) SELECT ...</summary>
	internal class WPe : WMZ {
		internal WMZ source;
		public WMZ p () { return source; }
	}

	/// <summary>UPDATE t SET a = 1 WHERE ...</summary>
	internal class joR : WMZ {
		internal WMZ source;
		/// <summary>The query an UPDATE takes its rows from (UPDATE ... SELECT, which this parser does not read: always null).</summary>
		public WMZ F () { return source; }
	}

	/// <summary>DELETE FROM t WHERE ...</summary>
	internal class WPx : WMZ { }

	/// <summary>EXEC proc @a = 1, or CALL proc(1).</summary>
	internal class WPT : WMZ { }

	/// <summary>A parsed statement and its parameter markers.</summary>
	internal class WZD {
		private WMZ statement;
		private List<joa> parameters = new List<joa> ();
		private string text;

		public static WZD b (string sql) {
			WZD result = new WZD ();
			result.text = sql;
			result.statement = new SqlReader (sql, result.parameters).Statement ();
			return result;
		}

		public WMZ e () { return statement; }
		public WPe my () { return statement as WPe; }
		/// <summary>True for a stored procedure call.</summary>
		public bool y () { return statement is WPT; }
		public int J () { return parameters.Count; }
		/// <summary>Binds the value of the parameter marker at the index.</summary>
		public void L (int index, object value) { parameters [index].val = new joD (value); }
		public override string ToString () { return text; }

		private class SqlReader {
			private Parser p;
			private List<joa> parameters;
			public SqlReader (string sql, List<joa> parameters) { p = new Parser (sql); this.parameters = parameters; }

			public WMZ Statement () {
				Token t = p.PeekToken ();
				if (t.Is ("{")) { p.NextToken (); if (p.PeekToken ().Is ("?")) { p.NextToken (); p.Expect ("="); } }
				WMZ s;
				if (p.PeekToken ().Is ("SELECT")) s = Select ();
				else if (p.PeekToken ().Is ("INSERT")) s = Insert ();
				else if (p.PeekToken ().Is ("UPDATE")) s = Update ();
				else if (p.PeekToken ().Is ("DELETE")) s = Delete ();
				else if (p.PeekToken ().Is ("EXEC") || p.PeekToken ().Is ("EXECUTE") || p.PeekToken ().Is ("CALL")) s = Exec ();
				else throw p.Error ("Unknown statement '" + t.Text + "'.");
				if (p.PeekToken ().Is ("}")) p.NextToken ();
				if (p.PeekToken ().Is (";")) p.NextToken ();
				if (!p.IsAtEnd ()) throw p.Error ("Unexpected '" + p.PeekToken ().Text + "'.");
				return s;
			}

			private WMZ Select () {
				p.Expect ("SELECT");
				WMZ s = new WMZ ();
				if (p.PeekToken ().Is ("TOP")) { p.NextToken (); s.limit = int.Parse (p.NextToken ().Text, CultureInfo.InvariantCulture); }
				do {
					if (p.PeekToken ().Is ("*")) { p.NextToken (); s.columns.Add (new joF ()); }
					else {
						WKj e = Expression ();
						WKl item = e as WKl ?? new WKl (null, e);
						if (p.PeekToken ().Is ("AS")) { p.NextToken (); p.NextToken (); }
						s.columns.Add (item);
					}
				} while (Comma ());
				p.Expect ("FROM");
				s.table = new jou (Name ());
				Alias ();
				if (p.PeekToken ().Is ("WHERE")) { p.NextToken (); s.where = Expression (); }
				if (p.PeekToken ().Is ("ORDER")) { p.NextToken (); p.Expect ("BY"); do { string name = Name (); bool desc = p.PeekToken ().Is ("DESC"); if (desc || p.PeekToken ().Is ("ASC")) p.NextToken (); s.order.Add (new KeyValuePair<string, bool> (name, desc)); } while (Comma ()); }
				if (p.PeekToken ().Is ("LIMIT")) { p.NextToken (); s.limit = int.Parse (p.NextToken ().Text, CultureInfo.InvariantCulture); }
				return s;
			}

			private WMZ Insert () {
				p.Expect ("INSERT");
				p.Expect ("INTO");
				WPe s = new WPe ();
				s.table = new jou (Name ());
				List<string> names = new List<string> ();
				p.Expect ("(");
				do names.Add (Name ()); while (Comma ());
				p.Expect (")");
				if (p.PeekToken ().Is ("SELECT")) {
					int start = p.PeekToken ().Start;
					s.source = Select ();
					s.source.table = new jou (p.Source.Substring (start, p.PeekToken ().Start - start).Trim ());
					foreach (string name in names) s.columns.Add (new WKl (name, null));
					return s;
				}
				p.Expect ("VALUES");
				p.Expect ("(");
				int i = 0;
				do {
					if (i >= names.Count) throw p.Error ("More values than columns.");
					s.columns.Add (new WKl (names [i++], Expression ()));
				} while (Comma ());
				p.Expect (")");
				if (i != names.Count) throw p.Error ("Fewer values than columns.");
				return s;
			}

			private WMZ Update () {
				p.Expect ("UPDATE");
				joR s = new joR ();
				s.table = new jou (Name ());
				Alias ();
				p.Expect ("SET");
				do {
					string name = Name ();
					p.Expect ("=");
					s.columns.Add (new WKl (name, Expression ()));
				} while (Comma ());
				if (p.PeekToken ().Is ("WHERE")) { p.NextToken (); s.where = Expression (); }
				return s;
			}

			private WMZ Delete () {
				p.Expect ("DELETE");
				p.Expect ("FROM");
				WPx s = new WPx ();
				s.table = new jou (Name ());
				Alias ();
				if (p.PeekToken ().Is ("WHERE")) { p.NextToken (); s.where = Expression (); }
				return s;
			}

			private WMZ Exec () {
				p.NextToken ();
				WPT s = new WPT ();
				s.table = new jou (Name ());
				bool paren = p.PeekToken ().Is ("(");
				if (paren) p.NextToken ();
				if (!p.IsAtEnd () && !p.PeekToken ().Is (")") && !p.PeekToken ().Is ("}") && !p.PeekToken ().Is (";")) {
					int i = 0;
					do {
						string name = null;
						Token t = p.PeekToken ();
						if (t.Kind == TokenKind.Word && t.Text.StartsWith ("@")) { p.NextToken (); name = t.Text.Substring (1); p.Expect ("="); }
						s.columns.Add (new WKl (name ?? ("@" + (++i)), Expression ()));
					} while (Comma ());
				}
				if (paren) p.Expect (")");
				return s;
			}

			/// <summary>Skips a table alias: AS name, or a name that is not the next clause's keyword.</summary>
			private void Alias () {
				Token t = p.PeekToken ();
				if (t.Is ("AS")) { p.NextToken (); p.NextToken (); return; }
				if ((t.Kind == TokenKind.Word || t.Kind == TokenKind.Quoted) && !t.Is ("WHERE") && !t.Is ("ORDER") && !t.Is ("LIMIT") && !t.Is ("SET"))
					p.NextToken ();
			}

			private bool Comma () {
				if (!p.PeekToken ().Is (",")) return false;
				p.NextToken ();
				return true;
			}

			/// <summary>A name, possibly qualified (schema.table or table.column); the last part is kept.</summary>
			private string Name () {
				Token t = p.NextToken ();
				if (t.Kind != TokenKind.Word && t.Kind != TokenKind.Quoted) throw p.Error ("Expected a name but found '" + t.Text + "'.");
				string name = t.Text;
				while (p.PeekToken ().Is (".")) { p.NextToken (); name = p.NextToken ().Text; }
				return name;
			}

			private WKj Expression () { return Or (); }

			private WKj Or () {
				WKj left = And ();
				while (p.PeekToken ().Is ("OR")) { p.NextToken (); left = new WKM (WPZ.OR, left, And ()); }
				return left;
			}

			private WKj And () {
				WKj left = Not ();
				while (p.PeekToken ().Is ("AND")) { p.NextToken (); left = new WKM (WPZ.AND, left, Not ()); }
				return left;
			}

			private WKj Not () {
				if (p.PeekToken ().Is ("NOT")) { p.NextToken (); return new WKM (WPZ.NOT, Not (), null); }
				return Comparison ();
			}

			private WKj Comparison () {
				WKj left = Additive ();
				Token t = p.PeekToken ();
				WMj op;
				if (t.Is ("=")) op = WMj.EQUAL_TO;
				else if (t.Is ("<>") || t.Is ("!=")) op = WMj.NOT_EQUAL_TO;
				else if (t.Is ("<")) op = WMj.LESS_THAN;
				else if (t.Is (">")) op = WMj.GREATER_THAN;
				else if (t.Is ("<=")) op = WMj.LESS_THAN_OR_EQUAL_TO;
				else if (t.Is (">=")) op = WMj.GREATER_THAN_OR_EQUAL_TO;
				else if (t.Is ("LIKE")) op = WMj.LIKE;
				else if (t.Is ("IN")) {
					p.NextToken ();
					p.Expect ("(");
					List<WKj> items = new List<WKj> ();
					do items.Add (Additive ()); while (Comma ());
					p.Expect (")");
					return new WKP (left, WMj.IN, new WPc (items.ToArray ()));
				} else if (t.Is ("IS")) {
					p.NextToken ();
					op = WMj.IS;
					if (p.PeekToken ().Is ("NOT")) { p.NextToken (); op = WMj.IS_NOT; }
					return new WKP (left, op, Primary ());
				} else return left;
				p.NextToken ();
				return new WKP (left, op, Additive ());
			}

			private WKj Additive () {
				WKj left = Primary ();
				while (p.PeekToken ().Is ("+") || p.PeekToken ().Is ("-") || p.PeekToken ().Is ("*") || p.PeekToken ().Is ("/")) {
					string op = p.NextToken ().Text;
					left = new WZh (left, op, Primary ());
				}
				return left;
			}

			private WKj Primary () {
				Token t = p.NextToken ();
				switch (t.Kind) {
				case TokenKind.String:
					return new joa (t.Text);
				case TokenKind.Number:
					return new joa (decimal.Parse (t.Text, CultureInfo.InvariantCulture));
				case TokenKind.Parameter:
					joa marker = new joa (null);
					parameters.Add (marker);
					return marker;
				case TokenKind.Symbol:
					if (t.Is ("(")) { WKj e = Expression (); p.Expect (")"); return e; }
					if (t.Is ("-")) {
						WKj e = Primary ();
						if (e is joa && ((joa) e).val.value is decimal) return new joa (-(decimal) ((joa) e).val.value);
						return e is WZh ? new WZc (e) : new WZh (new joa (0m), "-", e);
					}
					if (t.Is ("*")) return new joF ();
					break;
				case TokenKind.Word:
					if (t.Is ("NULL")) return new joa (null);
					if (t.Is ("TRUE") || t.Is ("FALSE")) return new joa (t.Is ("TRUE"));
					if (p.PeekToken ().Is ("(")) {
						p.NextToken ();
						WKh<WKj> args = new WKh<WKj> ();
						if (!p.PeekToken ().Is (")")) { do args.Add (Expression ()); while (Comma ()); }
						p.Expect (")");
						return new WKG (t.Text, args);
					}
					goto case TokenKind.Quoted;
				case TokenKind.Quoted:
					string name = t.Text;
					while (p.PeekToken ().Is (".")) { p.NextToken (); name = p.NextToken ().Text; }
					return new WPy (name);
				}
				throw p.Error ("Unexpected '" + t.Text + "'.");
			}
		}
	}
}
