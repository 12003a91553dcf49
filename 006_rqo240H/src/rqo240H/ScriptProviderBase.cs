using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace rqo240H {
	/// <summary>A data provider: catalog calls and statement execution. ScriptProvider serves them from scripts; innerProvider is an inner provider.</summary>
	internal abstract class DataProvider {
		public abstract bool Rt ();
		public abstract void LL (bool flag);
		public abstract void Rn ();
		public abstract void RW ();
		public abstract void Rc ();
		public abstract int Ro ();
		public abstract void Lj (int i);
		public abstract void Rk ();
		public abstract CatalogInfo[] GetCatalogs ();
		public abstract SchemaInfo[] GetSchemas (string name);
		public abstract TableInfo[] GetTables (string catalog, string schema, string tableName, string[] types);
		public abstract ColumnInfo[] GetColumns (string catalog, string schema, string tableName, string columnName);
		public abstract jlh[] UR (string catalog, string schema, string table);
		public abstract jjP[] B (string catalog, string schema, string table, int type);
		public abstract jlj[] UL (string catalog, string schema, string table);
		public abstract ProcedureInfo[] GetProcedures (string catalog, string schema, string procName);
		public abstract ProcedureColumnInfo[] GetProcedureColumns (string catalog, string schema, string procName);
		public abstract ProcedureInfo[] UY (string catalog, string schema, string procName);
		public abstract ProcedureColumnInfo[] Um (string catalog, string schema, string procName);
		public abstract StatementResult Execute (StatementCommand command, ParameterValues args, int options);
		public abstract void Rd ();
		public abstract void RB ();
		public abstract void RP ();
	}

	/// <summary>
	/// The connection a provider works for: its settings (the connection string's name/value pairs, names compared
	/// ignoring case), the capabilities it reports and the default catalog and schema.
	/// </summary>
	internal class ProviderConnection : OperationConnection, TableKindSource {
		private Sa types = new Sa ();

		public ProviderConnection (IDictionary<string, string> settings) {
			if (settings != null) foreach (var kv in settings) this.settings [kv.Key] = kv.Value;
		}

		/// <summary>A capability; the QuickBooks provider has neither catalogs nor schemas.</summary>
		public bool Supports (ProviderCapability what, bool defaultValue) { return what == ProviderCapability.SupportsCatalogs || what == ProviderCapability.SupportsSchemas ? false : defaultValue; }
		public bool Supports (ProviderCapability what) { return Supports (what, false); }
		public object CapabilityValue (ProviderCapability what) { return what == ProviderCapability.GeneratedSchemaTypes ? (GetSetting ("GeneratedSchemaTypes") ?? "").Split (',') : null; }
		/// <summary>Whether the inner provider answers catalog calls first (never here).</summary>
		public ProviderConnection eb () { return this; }
		public bool InnerProviderFirst () { return false; }
		public Sa Types () { return types; }
		/// <summary>Whether names are upper-cased.</summary>
		public bool UpperCasesNames () { return false; }
		/// <summary>The default catalog and schema.</summary>
		public string DefaultCatalog () { return "QuickBooks"; }
		public string DefaultSchema () { return "QuickBooks"; }
		public object Io () { return null; }
		public TableKindSource TableKinds () { return this; }
		public CatalogInfo[] Catalogs () { return new CatalogInfo[] { new CatalogInfo (DefaultCatalog ()) }; }
		public SchemaInfo[] Schemas (string catalog) { return new SchemaInfo[] { new SchemaInfo (catalog, DefaultSchema (), null) }; }
		public StatementTableKind TableKindOf (StatementCommand command) { return new TableKindValue (TableKindCode.Default); }
		public StatementTableKind TableKindOf (CommandContent fy) { return new TableKindValue (TableKindCode.Default); }
	}

	/// <summary>What a command runs: its values (Values), its kind (Kind: 1 a table statement, 4 a procedure call) and its statement (Statement).</summary>
	internal class CommandContent {
		private ValueMap<string, object> values;
		private ParsedStatement statement;
		public CommandContent (ParsedStatement statement) { this.statement = statement; }
		public ValueMap<string, object> Values () { return values; }
		public void SetValues (ValueMap<string, object> values) { this.values = values; }
		public int Kind () { return statement.IsProcedureCall () ? 4 : 1; }
		public ParsedStatement Statement () { return statement; }
	}

	/// <summary>A command: SQL text made into a statement.</summary>
	internal class StatementCommand {
		private CommandContent fy;
		public StatementCommand (string sql) { fy = new CommandContent (ParsedStatement.Parse (sql)); }
		public CommandContent Content () { return fy; }
	}

	/// <summary>A command with a parameter source.</summary>
	internal class ParameterizedCommand : StatementCommand {
		private ParameterSource source;
		public ParameterizedCommand (string sql, ParameterSource source) : base (sql) { this.source = source; }
		public ParameterSource Source () { return source; }
	}

	internal abstract class ParameterSource { }

	/// <summary>A parameter source holding named parameters.</summary>
	internal class NamedParameterSource : ParameterSource {
		private NamedParameters parameters;
		public NamedParameterSource (NamedParameters parameters) { this.parameters = parameters; }
		public NamedParameters Parameters () { return parameters; }
	}

	/// <summary>Named parameters of a procedure call.</summary>
	internal class NamedParameters : Dictionary<string, object> {
		public NamedParameters () : base (StringComparer.OrdinalIgnoreCase) { }
	}

	/// <summary>The values of a statement's parameter markers, in order.</summary>
	internal class ParameterValues {
		internal object[] values;
		public ParameterValues (params object[] values) { this.values = values ?? new object[0]; }
	}

	/// <summary>
	/// A statement's result: the columns (empty for INSERT/UPDATE/DELETE), the rows (values in column order, null for
	/// SQL NULL) and the number of rows the statement changed (-1 for a query).
	/// </summary>
	internal class StatementResult {
		public List<ColumnInfo> Columns = new List<ColumnInfo> ();
		public List<object[]> Rows = new List<object[]> ();
		public int AffectedRows = -1;
		/// <summary>The record an INSERT wrote (its new Id and values), or null.</summary>
		public AttributeBag Written;
	}

	/// <summary>Turns a table statement into script inputs: the values it names (its column values and its col = value criteria).</summary>
	internal class ScriptInputBuilder {
		private ProviderConnection connection;
		private bool plain;
		public ScriptInputBuilder (ProviderConnection connection) { this.connection = connection; }
		public void SetPlain (bool value) { plain = value; }

		public LookupTable Inputs (CommandContent fy, ParameterValues args) {
			LookupTable inputs = new LookupTable ();
			SelectStatement statement = fy.Statement ().Statement ();
			foreach (ColumnItem item in statement.Columns ().Items ())
				if (item.value != null && item.Name () != null) inputs.Put (item.Name (), item.AssignedValue ().Format (""));
			AddCriteria (statement.Where (), inputs);
			return inputs;
		}

		private static void AddCriteria (SqlExpression e, LookupTable inputs) {
			if (e is LogicalExpression && ((LogicalExpression) e).Operator () == LogicalOperator.AND) { AddCriteria (((LogicalExpression) e).Left (), inputs); AddCriteria (((LogicalExpression) e).Right (), inputs); }
			ComparisonExpression c = e as ComparisonExpression;
			if (c != null && c.Operator () == ComparisonOperator.EQUAL_TO && c.Left () is ColumnReference && c.Right () is Literal)
				inputs.Put (((ColumnReference) c.Left ()).Name (), c.Right ().Value ().Format (""));
		}
	}

	/// <summary>A named call with its inputs (a script run outside a statement).</summary>
	internal class ScriptCall {
		internal string name;
		internal LookupTable inputs;
		public static ScriptCall Create (string name, LookupTable inputs) { return new ScriptCall { name = name, inputs = inputs }; }
	}

	/// <summary>The output rows of a script run outside a statement.</summary>
	internal class ScriptOutput {
		internal List<AttributeBag> rows = new List<AttributeBag> ();
	}

	/// <summary>The columns of a table, by name, as SqlRequestBuilder reads them.</summary>
	internal class TableColumns {
		private ColumnInfo[] columns;
		public TableColumns (ColumnInfo[] columns) { this.columns = columns; }
		public int Count () { return columns.Length; }
		public ColumnInfo ColumnAt (int i) { return columns [i]; }
		public bool Contains (string name) { return Find (name) != null; }
		public ColumnInfo Column (string name) { return Find (name); }
		/// <summary>The qbXML property a column stands for (other:property, else its name).</summary>
		public string PropertyOf (string name) { ColumnInfo c = Find (name); return c == null ? name : (c.OtherValue ("other:property") ?? c.Name); }
		/// <summary>The data type code of a column.</summary>
		public int DataTypeOf (string name) { ColumnInfo c = Find (name); return c == null ? 16 : c.MetaType; }
		internal ColumnInfo Find (string name) {
			foreach (ColumnInfo c in columns) if (string.Equals (c.Name, name, StringComparison.OrdinalIgnoreCase)) return c;
			return null;
		}
	}
}

namespace rqo240H {
	/// <summary>
	/// The base of the script provider: the connection (providerConnection), the inner provider (innerProvider), the script series (Scripts) and the
	/// script runner (RunScript), which runs a method block of a script: &lt;api:set attr value&gt; sets an input,
	/// &lt;api:call op&gt; runs the operation the registry names and runs its body for each row the operation gives,
	/// &lt;api:push/&gt; adds the current row to the result.
	/// </summary>
	internal abstract class ScriptProviderBase : DataProvider {
		protected internal DataProvider innerProvider;
		protected internal ProviderConnection providerConnection;
		/// <summary>The size of a longvarchar column.</summary>
		protected internal int longVarcharSize = 2147483647;
		private ScriptSeries series;

		protected ScriptProviderBase (ProviderConnection connection, DataProvider inner) {
			providerConnection = connection;
			innerProvider = inner;
			connection.session = new QuerySession (this);
		}

		public ScriptSeries Scripts () {
			if (series == null) series = new ScriptSeries (providerConnection.GetSetting ("Location") ?? ScriptSeries.DefaultLocation ());
			return series;
		}

		/// <summary>The built-in tables.</summary>
		public WT BuiltInTables () { return WT.S (); }

		/// <summary>The schema generator (none: GenerateSchemaFiles is Never).</summary>
		public SchemaGenerator Generator () { return generator; }
		private SchemaGenerator generator = new SchemaGenerator ();
		internal class SchemaGenerator {
			public object y () { return null; }
			public void T () { }
			public void e () { }
		}

		/// <summary>Adds a name and its value to a property list.</summary>
		public static void AddProperty (WalkableList<string> properties, string name, string value) {
			properties.Add (name);
			properties.Add (value);
		}

		/// <summary>The table or procedure a command names.</summary>
		public static string TargetName (CommandContent fy, int type) { return fy.Statement ().Statement ().TableName (); }

		/// <summary>The canonical name of a script data type, or null when it has none.</summary>
		public string CanonicalTypeName (string dataType) { return ScriptDataTypes.Canonical (dataType); }

		/// <summary>The statement type a script serves: 1 a table script, 4 a procedure script.</summary>
		public int ScriptStatementType (AttributeBag scriptInfo) { return "rsd".Equals (scriptInfo.Get ("info:scripttype")) ? 1 : 4; }

		/// <summary>Checks the statement fits the script: a procedure script takes only a procedure call.</summary>
		public void CheckStatementFits (ParsedStatement statement, int type) {
			if (type == 4 && !statement.IsProcedureCall ())
				throw new OperationException ("CoreException", global::rqo240H.TextHelper.Format ("<{0}> is not a valid table.", statement.Statement ().TableName ()));
		}

		/// <summary>The inputs of a procedure call: its named values (a value given by position takes the name of the
		/// procedure's input at that position), then its parameters.</summary>
		public LookupTable ProcedureInputs (CommandContent fy, ParameterValues args, NamedParameters parameters) {
			LookupTable inputs = new LookupTable ();
			List<string> names = null;
			int position = 0;
			foreach (ColumnItem item in fy.Statement ().Statement ().Columns ().Items ()) {
				string name = item.Name ();
				if (name.StartsWith ("@")) {
					if (names == null) {
						names = new List<string> ();
						foreach (ProcedureColumnInfo p in GetProcedureColumns (null, null, TargetName (fy, 4))) if (p.ParamType == "IN") names.Add (p.Name);
					}
					name = position < names.Count ? names [position] : name;
				}
				position++;
				string value = item.AssignedValue ().Format ("");
				if (value == null) continue;
				// A name given more than once, or as name# or name#n (1-based), holds each of its values (the input name#).
				int hash = name.IndexOf ('#'), n;
				string key = hash > 0 ? name.Substring (0, hash) : name;
				if (hash < 0 && !inputs.ContainsKey (key) && !inputs.ContainsKey (key + "#")) { inputs.Put (name, value); continue; }
				List<string> values = inputs.Get (key + "#") as List<string> ?? new List<string> ();
				if (inputs.ContainsKey (key)) { values.Add (inputs.Get (key) as string); inputs.Remove (key); }
				if (hash > 0 && int.TryParse (name.Substring (hash + 1), out n) && n > 0) { while (values.Count < n) values.Add (null); values [n - 1] = value; } else values.Add (value);
				inputs.Put (key + "#", values);
			}
			if (parameters != null)
				foreach (var kv in parameters) inputs.Put (kv.Key, kv.Value == null ? null : Convert.ToString (kv.Value, CultureInfo.InvariantCulture));
			return inputs;
		}

		/// <summary>Runs the method of the script the statement needs and makes its result: of a query, the rows its WHERE
		/// condition matches (conditions on the table's columns), in its ORDER BY order, up to its TOP/LIMIT.</summary>
		protected internal StatementResult RunScript (StatementCommand command, CommandContent fy, ParameterValues args, int options, string scriptName, LookupTable inputs) {
			ScriptSeries scripts = Scripts ();
			ScriptFile fs = scripts.Find (scriptName, ScriptSeries.Folder | ScriptSeries.Resources | ScriptSeries.R);
			ParsedScript script = scripts.ParseScript (fs);
			SelectStatement statement = fy.Statement ().Statement ();
			string name = TargetName (fy, fy.Kind ());
			string method = statement is InsertStatement ? "POST" : statement is UpdateStatement ? "MERGE" : statement is DeleteStatement ? "DELETE" : "GET";
			ScriptElement block = script.Method (method);
			if (block == null)
				throw new OperationException ("CoreException", global::rqo240H.TextHelper.Format ("The {0} method is not supported by <{1}>.", method, name));
			AttributeBag input = RowFactory.NewRow ();
			ScriptElement info = script.Info ();
			if (info != null)
				foreach (ScriptElement e in info.children)
					if (e.Tag == "input" && e.Attr ("default") != null) input.Set (e.Attr ("name"), e.Attr ("default"));
			foreach (ScriptElement e in script.Root.Child (0).children)
				if (e.Kind is lTW) input.Set (e.Attr ("attr"), Value (e.Attr ("value"), input, input));
			if (inputs != null)
				foreach (string key in inputs.Keys)
					foreach (string value in inputs.Get (key) as List<string> ?? new List<string> { inputs.Get (key) as string }) input.Set (key, value);
			StatementResult result = new StatementResult ();
			TableColumns filterColumns = null;
			if (fy.Kind () == 4) {
				foreach (ProcedureColumnInfo p in GetProcedureColumns (null, null, name))
					if (p.ParamType != "IN") result.Columns.Add (new ColumnInfo (result.Columns.Count, providerConnection.DefaultCatalog (), providerConnection.DefaultSchema (), name, p.Name, ScriptDataTypes.p (p.DataType), ScriptDataTypes.p (p.DataType), 2000, 0, 0, false, false, false, true, true, false, false, p.Description, null, null));
				// A procedure whose outputs are "*" gets a column for each value its operations write (Call).
				if (info != null && fy.Values () != null && info.children.Exists (e => e.Tag == "output" && e.Attr ("name") == "*")) fy.Values ().Set ("@wildcard", result);
			} else if (method == "GET") {
				ColumnInfo[] columns = GetColumns (null, null, name, null);
				filterColumns = new TableColumns (columns);
				foreach (ColumnItem item in statement.Columns ().Items ()) {
					if (item is AllColumns) {
						foreach (ColumnInfo c in columns) if (!c.IsPseudoColumn ()) result.Columns.Add (c);
					} else if (item is FunctionCall) {
						filterColumns = null;
						result.Columns.Add (new ColumnInfo (result.Columns.Count, providerConnection.DefaultCatalog (), providerConnection.DefaultSchema (), name, item.Name (), 11, 11, 10, 10, 0, false, false, false, false, true, false, false, item.Name (), null, null));
					} else {
						ColumnInfo found = new TableColumns (columns).Column (item.Name ());
						if (found == null) throw new OperationException ("CoreException", global::rqo240H.TextHelper.Format ("Invalid column name: {0}.", item.Name ()));
						result.Columns.Add (found);
					}
				}
			} else if (method != "DELETE") {
				TableColumns table = new TableColumns (GetColumns (null, null, name, null));
				foreach (ColumnItem item in statement.Columns ().Items ())
					if (!table.Contains (item.Name ().Split ('#') [0])) throw new OperationException ("CoreException", global::rqo240H.TextHelper.Format ("Invalid column name: {0}.", item.Name ()));
			}
			// Option 2 (schema only): the columns of the result, nothing is run.
			if ((options & 2) != 0) return result;
			List<AttributeBag> rows = new List<AttributeBag> ();
			affected = -1;
			// The limit goes to QuickBooks (maxresults) only when no condition or order is left to apply to the rows.
			int limit = statement.limit;
			if (filterColumns != null && (statement.Where () != null || statement.order.Count > 0)) statement.limit = -1;
			try {
				Run (block, input, input, rows, fy);
			} finally {
				statement.limit = limit;
			}
			// A COUNT that no operation wrote (a POS query gives its records) is the number of rows they gave.
			WalkableList<string> counts = fy.Kind () != 4 && method == "GET" ? qB.FunctionColumns ("count", statement) : new WalkableList<string> ();
			if (counts.Count > 0 && !rows.Exists (row => row.Get (counts [0]) != null)) {
				AttributeBag total = RowFactory.NewRow ();
				foreach (string count in counts) total.Set (count, rows.Count.ToString ());
				rows = new List<AttributeBag> { total };
			}
			if (fy.Kind () != 4 && method != "GET") {
				result.AffectedRows = affected >= 0 ? affected : rows.Count;
				result.Written = method == "POST" && rows.Count > 0 ? rows [0] : null;
				return result;
			}
			if (filterColumns != null) rows = Order (rows.FindAll (row => Matches (statement.Where (), row, filterColumns) != false), statement.order);
			foreach (AttributeBag row in rows) {
				object[] values = new object[result.Columns.Count];
				for (int i = 0; i < values.Length; i++) values [i] = row.Get (result.Columns [i].Name);
				result.Rows.Add (values);
			}
			if (statement.limit >= 0 && result.Rows.Count > statement.limit) result.Rows.RemoveRange (statement.limit, result.Rows.Count - statement.limit);
			return result;
		}

		private void Run (ScriptElement block, AttributeBag input, AttributeBag item, List<AttributeBag> rows, CommandContent fy) {
			foreach (ScriptElement e in block.children) {
				if (e.Kind is lTW) {
					item.Set (e.Attr ("attr"), Value (e.Attr ("value"), item, input));
				} else if (e.Tag == "api:push") {
					rows.Add (item);
				} else if (e.Tag == "api:call") {
					string op = e.Attr ("op");
					Operation operation = ExecutorBase.registry.Create (op);
					AttributeBag callInput = RowFactory.NewRow ();
					global::rqo240H.TextHelper.CopyAttributes (item, callInput, false);
					ScriptElement body = e;
					foreach (AttributeBag row in Call (operation, callInput, fy)) {
						Run (body, input, row, rows, fy);
					}
				}
			}
		}

		/// <summary>Whether a row meets a condition: true, false, or null when it can't tell (a name that is not a column
		/// of the table, an expression other than a column or a value); a comparison with NULL is false.</summary>
		internal static bool? Matches (SqlExpression e, AttributeBag row, TableColumns table) {
			if (e == null) return true;
			LogicalExpression logical = e as LogicalExpression;
			if (logical != null) {
				bool? left = Matches (logical.Left (), row, table);
				if (logical.Operator () == LogicalOperator.NOT) return !left;
				bool? right = Matches (logical.Right (), row, table);
				if (logical.Operator () == LogicalOperator.AND) return left == false || right == false ? false : left == null || right == null ? null : true;
				return left == true || right == true ? true : left == null || right == null ? null : false;
			}
			ComparisonExpression c = e as ComparisonExpression;
			if (c == null) return null;
			string[] value = Operand (c.Left (), row, table);
			if (value == null) return null;
			if (c.Operator () == ComparisonOperator.IS || c.Operator () == ComparisonOperator.IS_NOT) return (value [0] == null) == (c.Operator () == ComparisonOperator.IS);
			SqlExpression[] items = c.Right () is ValueList ? ((ValueList) c.Right ()).Items () : new SqlExpression[] { c.Right () };
			bool found = false;
			foreach (SqlExpression item in items) {
				string[] other = Operand (item, row, table);
				if (other == null) return null;
				if (value [0] == null || other [0] == null) continue;
				if (c.Operator () == ComparisonOperator.LIKE) {
					string pattern = "^" + Regex.Escape (other [0]).Replace ("%", ".*").Replace ("_", ".") + "$";
					return Regex.IsMatch (value [0], pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
				}
				int order = Compare (value [0], other [0]);
				switch (c.Operator ()) {
				case ComparisonOperator.NOT_EQUAL_TO: return order != 0;
				case ComparisonOperator.LESS_THAN: return order < 0;
				case ComparisonOperator.GREATER_THAN: return order > 0;
				case ComparisonOperator.LESS_THAN_OR_EQUAL_TO: return order <= 0;
				case ComparisonOperator.GREATER_THAN_OR_EQUAL_TO: return order >= 0;
				default: found |= order == 0; break;
				}
			}
			return found;
		}

		/// <summary>The value of a column of the row or of a literal (in a one-element array), or null when it is neither (a
		/// pseudo column is an input of the request, not a value of the row).</summary>
		private static string[] Operand (SqlExpression e, AttributeBag row, TableColumns table) {
			if (e is Literal) return new string[] { e.Value ().Format ("") };
			ColumnInfo column = e is ColumnReference ? table.Column (((ColumnReference) e).Name ()) : null;
			if (column != null && !column.IsPseudoColumn ()) return new string[] { row.Get (column.Name) };
			return null;
		}

		/// <summary>Compares two values as numbers when both are (a bool value against 1 or 0 as a bit), as dates when both are
		/// (yyyy-MM-dd…), else as text ignoring case.</summary>
		internal static int Compare (string a, string b) {
			if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
			if (b == "1" || b == "0") a = Bit (a); else if (a == "1" || a == "0") b = Bit (b);
			decimal x, y;
			if (decimal.TryParse (a, Number, CultureInfo.InvariantCulture, out x) && decimal.TryParse (b, Number, CultureInfo.InvariantCulture, out y)) return x.CompareTo (y);
			DateTimeOffset p, q;
			if (IsDate (a) && IsDate (b) && DateTimeOffset.TryParse (a, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out p) && DateTimeOffset.TryParse (b, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out q)) return p.CompareTo (q);
			return string.Compare (a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A number as a value holds it: a sign and a decimal point, no exponent (an ID such as 1E-1700000000 is text).</summary>
		private const NumberStyles Number = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

		private static string Bit (string s) {
			return string.Equals (s, "true", StringComparison.OrdinalIgnoreCase) ? "1" : string.Equals (s, "false", StringComparison.OrdinalIgnoreCase) ? "0" : s;
		}

		private static bool IsDate (string s) {
			return s.Length >= 10 && char.IsDigit (s [0]) && s [4] == '-' && s [7] == '-';
		}

		/// <summary>The rows sorted by the ORDER BY columns (a stable sort; NULL first).</summary>
		private static List<AttributeBag> Order (List<AttributeBag> rows, List<KeyValuePair<string, bool>> order) {
			if (order.Count == 0) return rows;
			IOrderedEnumerable<AttributeBag> sorted = null;
			IComparer<string> comparer = Comparer<string>.Create (Compare);
			foreach (var column in order) {
				string name = column.Key;
				Func<AttributeBag, string> key = row => row.Get (name);
				sorted = sorted == null ? (column.Value ? rows.OrderByDescending (key, comparer) : rows.OrderBy (key, comparer))
					: (column.Value ? sorted.ThenByDescending (key, comparer) : sorted.ThenBy (key, comparer));
			}
			return sorted.ToList ();
		}

		/// <summary>A script value: text, or [name | def(x)] for an attribute of the row (or the input) with a default.</summary>
		internal static string Value (string text, AttributeBag item, AttributeBag input) {
			if (text == null || !text.StartsWith ("[") || !text.EndsWith ("]")) return text;
			string[] parts = text.Substring (1, text.Length - 2).Split ('|');
			string name = parts [0].Trim ();
			string value = item.Get (name);
			if (value == null && input != item) value = input.Get (name);
			for (int i = 1; i < parts.Length && value == null; i++) {
				string formatter = parts [i].Trim ();
				if (formatter.StartsWith ("def(") && formatter.EndsWith (")")) value = formatter.Substring (4, formatter.Length - 5).Trim ('\'', '"');
			}
			return value;
		}

		/// <summary>The number of records the last statement's operations said they changed, or -1.</summary>
		private int affected;

		/// <summary>Runs an operation with its input and gives the rows it writes. An operation that pages the rows of a query
		/// marks them with rows@next: it runs again from there (a new instance, the same query id) until a page has none.</summary>
		internal List<AttributeBag> Call (Operation operation, AttributeBag input, CommandContent fy, string queryid = null) {
			OperationContext context = new OperationContext (input);
			context.SetObject ("connection", providerConnection);
			context.SetObject ("statement", fy.Statement ());
			context.SetObject ("queryid", queryid ?? Guid.NewGuid ().ToString ());
			if (fy.Kind () == 1) context.SetObject ("table", new TableColumns (GetColumns (null, null, TargetName (fy, 1), null)));
			else ConnectionAttributes.Add (context, input);
			context.SetObject ("language.service", LanguageService.Create (context, this, operation));
			operation.Run (context);
			StatementResult wildcard = fy.Values () == null ? null : fy.Values ().Get ("@wildcard") as StatementResult;
			// A value written in a row not ended (a query with no rows writes its columns so) names a column too.
			foreach (AttributeBag row in wildcard == null ? new List<AttributeBag> () : context.Rows ().Concat (new[] { context.CurrentRow () }))
				foreach (string column in row.Names ())
					if (!wildcard.Columns.Exists (c => string.Equals (c.Name, column, StringComparison.OrdinalIgnoreCase)))
						wildcard.Columns.Add (new ColumnInfo (wildcard.Columns.Count, providerConnection.DefaultCatalog (), providerConnection.DefaultSchema (), TargetName (fy, 4), column, 16, 16, 2000, 0, 0, false, false, false, true, true, false, false, column, null, null));
			if (context.GetObject ("affectedrows") is int) affected = Math.Max (affected, 0) + (int) context.GetObject ("affectedrows");
			List<AttributeBag> rows = context.Rows ();
			string next = rows.Count == 0 ? null : rows [rows.Count - 1].Get ("rows@next");
			SelectStatement statement = fy.Statement ().Statement ();
			if (string.IsNullOrEmpty (next) || fy.Kind () != 1 || statement is InsertStatement || statement is UpdateStatement || statement is DeleteStatement) return rows;
			input.Set ("rows@next", next);
			rows.AddRange (Call ((Operation) Activator.CreateInstance (operation.GetType (), true), input, fy, (string) context.GetObject ("queryid")));
			return rows;
		}
	}
}
