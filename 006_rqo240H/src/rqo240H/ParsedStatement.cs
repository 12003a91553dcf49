using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace rqo240H {
	// The parsed SQL statement tree that SqlRequestBuilder, lan and ScriptProvider read, and the parser that makes it.

	internal enum ComparisonOperator { EQUAL_TO, NOT_EQUAL_TO, LESS_THAN, GREATER_THAN, LESS_THAN_OR_EQUAL_TO, GREATER_THAN_OR_EQUAL_TO, LIKE, IN, IS, IS_NOT }

	internal enum LogicalOperator { AND, OR, NOT }

	internal enum ValueKind { NULL, STRING, NUMBER, BOOLEAN }

	/// <summary>A value: a literal of the statement or a bound parameter.</summary>
	internal class SqlValue {
		internal object value;
		public SqlValue (object value) { this.value = value; }
		public ValueKind Kind () { return value == null || value is DBNull ? ValueKind.NULL : value is bool ? ValueKind.BOOLEAN : value is string ? ValueKind.STRING : ValueKind.NUMBER; }
		public string Format (string format, IFormatProvider provider) {
			if (Kind () == ValueKind.NULL) return null;
			if (value is bool) return (bool) value ? "true" : "false";
			if (value is DateTime) return ((DateTime) value).ToString (string.IsNullOrEmpty (format) ? "yyyy-MM-ddTHH:mm:ss" : format, provider);
			return Convert.ToString (value, provider);
		}
		public string Format (string format) { return Format (format, CultureInfo.InvariantCulture); }
	}

	/// <summary>An expression.</summary>
	internal abstract class SqlExpression {
		public virtual SqlValue Value () { return new SqlValue (null); }
	}

	/// <summary>A named item of a column list: a select column, or a column and its value in INSERT/UPDATE.</summary>
	internal class ColumnItem : SqlExpression {
		internal string name;
		internal SqlExpression value;
		public ColumnItem (string name, SqlExpression value) { this.name = name; this.value = value; }
		public string Name () { return name; }
		public SqlValue AssignedValue () { return value == null ? new SqlValue (null) : value.Value (); }
	}

	/// <summary>A column reference.</summary>
	internal class ColumnReference : ColumnItem {
		public ColumnReference (string name) : base (name, null) { }
	}

	/// <summary>The * of a select list.</summary>
	internal class AllColumns : ColumnItem {
		public AllColumns () : base ("*", null) { }
	}

	/// <summary>A function call, such as COUNT(*).</summary>
	internal class FunctionCall : ColumnItem {
		private SqlList<SqlExpression> args;
		public FunctionCall (string name, SqlList<SqlExpression> args) : base (name, null) { this.args = args; }
		public SqlList<SqlExpression> Arguments () { return args; }
	}

	/// <summary>A literal or a parameter marker.</summary>
	internal class Literal : SqlExpression {
		internal SqlValue val;
		public Literal (object value) { val = new SqlValue (value); }
		public override SqlValue Value () { return val; }
	}

	/// <summary>A value list, as in IN (1, 2).</summary>
	internal class ValueList : SqlExpression {
		private SqlExpression[] items;
		public ValueList (SqlExpression[] items) { this.items = items; }
		public SqlExpression[] Items () { return items; }
	}

	/// <summary>AND, OR or NOT.</summary>
	internal class LogicalExpression : SqlExpression {
		private LogicalOperator op; private SqlExpression left, right;
		public LogicalExpression (LogicalOperator op, SqlExpression left, SqlExpression right) { this.op = op; this.left = left; this.right = right; }
		public LogicalOperator Operator () { return op; }
		public SqlExpression Left () { return left; }
		public SqlExpression Right () { return right; }
	}

	/// <summary>A comparison.</summary>
	internal class ComparisonExpression : SqlExpression {
		private ComparisonOperator op; private SqlExpression left, right;
		public ComparisonExpression (SqlExpression left, ComparisonOperator op, SqlExpression right) { this.op = op; this.left = left; this.right = right; }
		public SqlExpression Left () { return left; }
		public SqlExpression Right () { return right; }
		public ComparisonOperator Operator () { return op; }
		/// <summary>The operator as SQL writes it.</summary>
		public string OperatorText () { return new string [] { "=", "<>", "<", ">", "<=", ">=", "LIKE", "IN", "IS", "IS NOT" } [(int) op]; }
	}

	/// <summary>An arithmetic operation.</summary>
	internal class ArithmeticExpression : SqlExpression {
		internal string op; private SqlExpression left, right;
		public ArithmeticExpression (SqlExpression left, string op, SqlExpression right) { this.op = op; this.left = left; this.right = right; }
		public SqlExpression Left () { return left; }
		public SqlExpression Right () { return right; }
	}

	/// <summary>A negated operation: -(a op b).</summary>
	internal class NegatedExpression : SqlExpression {
		private SqlExpression inner;
		public NegatedExpression (SqlExpression inner) { this.inner = inner; }
		public SqlExpression Inner () { return inner; }
	}

	internal class SqlList<T> {
		private List<T> items = new List<T> ();
		public void Add (T item) { items.Add (item); }
		public IEnumerable<T> Items () { return items; }
		public int Count () { return items.Count; }
		public T ItemAt (int i) { return items [i]; }
	}

	/// <summary>The table a statement names (for the source query of INSERT ... SELECT, its SQL text).</summary>
	internal class TableReference {
		private string name;
		public TableReference (string name) { this.name = name; }
		public string Name () { return name; }
		public static TableReference FromText (string text) { return new TableReference (text); }
		public string Text () { return name; }
	}

	/// <summary>SELECT; the base of the other statements.</summary>
	internal class SelectStatement {
		internal SqlList<ColumnItem> columns = new SqlList<ColumnItem> ();
		internal SqlExpression where;
		internal TableReference table;
		internal int limit = -1;
		/// <summary>The ORDER BY columns, each with true when it sorts DESC.</summary>
		internal List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>> ();
		public SqlList<ColumnItem> Columns () { return columns; }
		public SqlExpression Where () { return where; }
		public string TableName () { return table == null ? null : table.Name (); }
		public TableReference Table () { return table; }
		/// <summary>The names of the columns the WHERE condition and the ORDER BY read.</summary>
		public List<string> FilterColumns () { List<string> names = new List<string> (); FilterColumns (where, names); foreach (var o in order) names.Add (o.Key); return names; }
		private static void FilterColumns (SqlExpression e, List<string> names) {
			if (e is ColumnReference) names.Add (((ColumnReference) e).Name ());
			else if (e is LogicalExpression) { FilterColumns (((LogicalExpression) e).Left (), names); FilterColumns (((LogicalExpression) e).Right (), names); }
			else if (e is ComparisonExpression) { FilterColumns (((ComparisonExpression) e).Left (), names); FilterColumns (((ComparisonExpression) e).Right (), names); }
		}
	}

	/// <summary>INSERT INTO t (a, b) VALUES (1, 2) or INSERT INTO t (a, b) SELECT ...</summary>
	internal class InsertStatement : SelectStatement {
		internal SelectStatement source;
		public SelectStatement Source () { return source; }
	}

	/// <summary>UPDATE t SET a = 1 WHERE ...</summary>
	internal class UpdateStatement : SelectStatement {
		internal SelectStatement source;
		/// <summary>The query an UPDATE takes its rows from (UPDATE ... SELECT, which this parser does not read: always null).</summary>
		public SelectStatement Source () { return source; }
	}

	/// <summary>DELETE FROM t WHERE ...</summary>
	internal class DeleteStatement : SelectStatement { }

	/// <summary>EXEC proc @a = 1, or CALL proc(1).</summary>
	internal class ExecStatement : SelectStatement { }

	/// <summary>A parsed statement and its parameter markers.</summary>
	internal class ParsedStatement {
		private SelectStatement statement;
		private List<Literal> parameters = new List<Literal> ();
		private string text;

		public static ParsedStatement Parse (string sql) {
			ParsedStatement result = new ParsedStatement ();
			result.text = sql;
			result.statement = new SqlReader (sql, result.parameters).Statement ();
			return result;
		}

		public SelectStatement Statement () { return statement; }
		public InsertStatement AsInsert () { return statement as InsertStatement; }
		/// <summary>True for a stored procedure call.</summary>
		public bool IsProcedureCall () { return statement is ExecStatement; }
		public int ParameterCount () { return parameters.Count; }
		/// <summary>Binds the value of the parameter marker at the index.</summary>
		public void BindParameter (int index, object value) { parameters [index].val = new SqlValue (value); }
		public override string ToString () { return text; }

		private class SqlReader {
			private Parser p;
			private List<Literal> parameters;
			public SqlReader (string sql, List<Literal> parameters) { p = new Parser (sql); this.parameters = parameters; }

			public SelectStatement Statement () {
				Token t = p.PeekToken ();
				if (t.Is ("{")) { p.NextToken (); if (p.PeekToken ().Is ("?")) { p.NextToken (); p.Expect ("="); } }
				SelectStatement s;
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

			private SelectStatement Select () {
				p.Expect ("SELECT");
				SelectStatement s = new SelectStatement ();
				if (p.PeekToken ().Is ("TOP")) { p.NextToken (); s.limit = int.Parse (p.NextToken ().Text, CultureInfo.InvariantCulture); }
				do {
					if (p.PeekToken ().Is ("*")) { p.NextToken (); s.columns.Add (new AllColumns ()); }
					else {
						SqlExpression e = Expression ();
						ColumnItem item = e as ColumnItem ?? new ColumnItem (null, e);
						if (p.PeekToken ().Is ("AS")) { p.NextToken (); p.NextToken (); }
						s.columns.Add (item);
					}
				} while (Comma ());
				p.Expect ("FROM");
				s.table = new TableReference (Name ());
				Alias ();
				if (p.PeekToken ().Is ("WHERE")) { p.NextToken (); s.where = Expression (); }
				if (p.PeekToken ().Is ("ORDER")) { p.NextToken (); p.Expect ("BY"); do { string name = Name (); bool desc = p.PeekToken ().Is ("DESC"); if (desc || p.PeekToken ().Is ("ASC")) p.NextToken (); s.order.Add (new KeyValuePair<string, bool> (name, desc)); } while (Comma ()); }
				if (p.PeekToken ().Is ("LIMIT")) { p.NextToken (); s.limit = int.Parse (p.NextToken ().Text, CultureInfo.InvariantCulture); }
				return s;
			}

			private SelectStatement Insert () {
				p.Expect ("INSERT");
				p.Expect ("INTO");
				InsertStatement s = new InsertStatement ();
				s.table = new TableReference (Name ());
				List<string> names = new List<string> ();
				p.Expect ("(");
				do names.Add (Name ()); while (Comma ());
				p.Expect (")");
				if (p.PeekToken ().Is ("SELECT")) {
					int start = p.PeekToken ().Start;
					s.source = Select ();
					s.source.table = new TableReference (p.Source.Substring (start, p.PeekToken ().Start - start).Trim ());
					foreach (string name in names) s.columns.Add (new ColumnItem (name, null));
					return s;
				}
				p.Expect ("VALUES");
				p.Expect ("(");
				int i = 0;
				do {
					if (i >= names.Count) throw p.Error ("More values than columns.");
					s.columns.Add (new ColumnItem (names [i++], Expression ()));
				} while (Comma ());
				p.Expect (")");
				if (i != names.Count) throw p.Error ("Fewer values than columns.");
				return s;
			}

			private SelectStatement Update () {
				p.Expect ("UPDATE");
				UpdateStatement s = new UpdateStatement ();
				s.table = new TableReference (Name ());
				Alias ();
				p.Expect ("SET");
				do {
					string name = Name ();
					p.Expect ("=");
					s.columns.Add (new ColumnItem (name, Expression ()));
				} while (Comma ());
				if (p.PeekToken ().Is ("WHERE")) { p.NextToken (); s.where = Expression (); }
				return s;
			}

			private SelectStatement Delete () {
				p.Expect ("DELETE");
				p.Expect ("FROM");
				DeleteStatement s = new DeleteStatement ();
				s.table = new TableReference (Name ());
				Alias ();
				if (p.PeekToken ().Is ("WHERE")) { p.NextToken (); s.where = Expression (); }
				return s;
			}

			private SelectStatement Exec () {
				p.NextToken ();
				ExecStatement s = new ExecStatement ();
				s.table = new TableReference (Name ());
				bool paren = p.PeekToken ().Is ("(");
				if (paren) p.NextToken ();
				if (!p.IsAtEnd () && !p.PeekToken ().Is (")") && !p.PeekToken ().Is ("}") && !p.PeekToken ().Is (";")) {
					int i = 0;
					do {
						string name = null;
						Token t = p.PeekToken ();
						if (t.Kind == TokenKind.Word && t.Text.StartsWith ("@")) { p.NextToken (); name = t.Text.Substring (1); p.Expect ("="); }
						s.columns.Add (new ColumnItem (name ?? ("@" + (++i)), Expression ()));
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

			private SqlExpression Expression () { return Or (); }

			private SqlExpression Or () {
				SqlExpression left = And ();
				while (p.PeekToken ().Is ("OR")) { p.NextToken (); left = new LogicalExpression (LogicalOperator.OR, left, And ()); }
				return left;
			}

			private SqlExpression And () {
				SqlExpression left = Not ();
				while (p.PeekToken ().Is ("AND")) { p.NextToken (); left = new LogicalExpression (LogicalOperator.AND, left, Not ()); }
				return left;
			}

			private SqlExpression Not () {
				if (p.PeekToken ().Is ("NOT")) { p.NextToken (); return new LogicalExpression (LogicalOperator.NOT, Not (), null); }
				return Comparison ();
			}

			private SqlExpression Comparison () {
				SqlExpression left = Additive ();
				Token t = p.PeekToken ();
				ComparisonOperator op;
				if (t.Is ("=")) op = ComparisonOperator.EQUAL_TO;
				else if (t.Is ("<>") || t.Is ("!=")) op = ComparisonOperator.NOT_EQUAL_TO;
				else if (t.Is ("<")) op = ComparisonOperator.LESS_THAN;
				else if (t.Is (">")) op = ComparisonOperator.GREATER_THAN;
				else if (t.Is ("<=")) op = ComparisonOperator.LESS_THAN_OR_EQUAL_TO;
				else if (t.Is (">=")) op = ComparisonOperator.GREATER_THAN_OR_EQUAL_TO;
				else if (t.Is ("LIKE")) op = ComparisonOperator.LIKE;
				else if (t.Is ("IN")) {
					p.NextToken ();
					p.Expect ("(");
					List<SqlExpression> items = new List<SqlExpression> ();
					do items.Add (Additive ()); while (Comma ());
					p.Expect (")");
					return new ComparisonExpression (left, ComparisonOperator.IN, new ValueList (items.ToArray ()));
				} else if (t.Is ("IS")) {
					p.NextToken ();
					op = ComparisonOperator.IS;
					if (p.PeekToken ().Is ("NOT")) { p.NextToken (); op = ComparisonOperator.IS_NOT; }
					return new ComparisonExpression (left, op, Primary ());
				} else return left;
				p.NextToken ();
				return new ComparisonExpression (left, op, Additive ());
			}

			private SqlExpression Additive () {
				SqlExpression left = Primary ();
				while (p.PeekToken ().Is ("+") || p.PeekToken ().Is ("-") || p.PeekToken ().Is ("*") || p.PeekToken ().Is ("/")) {
					string op = p.NextToken ().Text;
					left = new ArithmeticExpression (left, op, Primary ());
				}
				return left;
			}

			private SqlExpression Primary () {
				Token t = p.NextToken ();
				switch (t.Kind) {
				case TokenKind.String:
					return new Literal (t.Text);
				case TokenKind.Number:
					return new Literal (decimal.Parse (t.Text, CultureInfo.InvariantCulture));
				case TokenKind.Parameter:
					Literal marker = new Literal (null);
					parameters.Add (marker);
					return marker;
				case TokenKind.Symbol:
					if (t.Is ("(")) { SqlExpression e = Expression (); p.Expect (")"); return e; }
					if (t.Is ("-")) {
						SqlExpression e = Primary ();
						if (e is Literal && ((Literal) e).val.value is decimal) return new Literal (-(decimal) ((Literal) e).val.value);
						return e is ArithmeticExpression ? new NegatedExpression (e) : new ArithmeticExpression (new Literal (0m), "-", e);
					}
					if (t.Is ("*")) return new AllColumns ();
					break;
				case TokenKind.Word:
					if (t.Is ("NULL")) return new Literal (null);
					if (t.Is ("TRUE") || t.Is ("FALSE")) return new Literal (t.Is ("TRUE"));
					if (p.PeekToken ().Is ("(")) {
						p.NextToken ();
						SqlList<SqlExpression> args = new SqlList<SqlExpression> ();
						if (!p.PeekToken ().Is (")")) { do args.Add (Expression ()); while (Comma ()); }
						p.Expect (")");
						return new FunctionCall (t.Text, args);
					}
					goto case TokenKind.Quoted;
				case TokenKind.Quoted:
					string name = t.Text;
					while (p.PeekToken ().Is (".")) { p.NextToken (); name = p.NextToken ().Text; }
					return new ColumnReference (name);
				}
				throw p.Error ("Unexpected '" + t.Text + "'.");
			}
		}
	}
}
