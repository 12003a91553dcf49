using System;

namespace rqo240H {
	/// <summary>Statement helpers of the SQL engine (other parts add their own members in their partial file).</summary>
	internal static partial class qB {
		/// <summary>The column of a table, or null.</summary>
		public static ColumnInfo ColumnOf (string name, TableColumns table) { return table.Column (name); }

		/// <summary>The value a column list gives the named column, or null.</summary>
		public static string ColumnValue (SqlList<ColumnItem> columns, string name) {
			foreach (ColumnItem item in columns.Items ())
				if (string.Equals (item.Name (), name, StringComparison.OrdinalIgnoreCase)) return item.AssignedValue ().Format ("");
			return null;
		}

		/// <summary>The columns an UPDATE sets to NULL, comma separated.</summary>
		public static string NullColumns (UpdateStatement statement) {
			string names = "";
			foreach (ColumnItem item in statement.Columns ().Items ())
				if (item.AssignedValue ().Kind () == ValueKind.NULL) names += (names.Length > 0 ? "," : "") + item.Name ();
			return names;
		}

		/// <summary>The select columns that call the function (e.g. COUNT).</summary>
		public static WalkableList<string> FunctionColumns (string function, SelectStatement statement) {
			WalkableList<string> names = new WalkableList<string> ();
			foreach (ColumnItem item in statement.Columns ().Items ())
				if (item is FunctionCall && string.Equals (item.Name (), function, StringComparison.OrdinalIgnoreCase)) names.Add (item.Name ());
			return names;
		}

		/// <summary>Writes the count under each count column of the current row.</summary>
		public static void WriteCount (WalkableList<string> columns, string count, OperationContext context) {
			foreach (string name in columns) context.SetValue (name, count);
		}

		/// <summary>Keeps the result records of a batch in the session, each as its LastResultInfo.</summary>
		public static void KeepBatchResults (object statement, QuerySession session, SimpleList<AttributeBag> results) {
			foreach (AttributeBag result in results) session.KeepResult ("LastResultInfo", result);
		}

		/// <summary>Binds the parameter values to the statement's parameter markers, in order.</summary>
		public static void BindParameters (ParsedStatement statement, ParameterValues args, object variables) {
			if (args == null) return;
			for (int i = 0; i < statement.ParameterCount () && i < args.values.Length; i++) statement.BindParameter (i, args.values [i]);
		}

		/// <summary>True when the command carries no statement values (a script run on its own).</summary>
		public static bool HasNoStatementValues (ProviderConnection connection, CommandContent fy) { return fy.Statement () == null; }

		/// <summary>True for a stored procedure call.</summary>
		public static bool IsProcedureCall (CommandContent fy, ProviderConnection connection) { return fy.Statement ().IsProcedureCall (); }

		/// <summary>The size attributes a schema file writes for a type: columnsize, or precision and scale.</summary>
		public static string SizeAttributes (int type, int size, int precision, int scale) {
			if (type == 7) return " precision=\"" + precision + "\" scale=\"" + scale + "\" ";
			if (type == 16) return " columnsize=\"" + size + "\" ";
			return " ";
		}
	}

	/// <summary>The connection as the operations see it (Wk("connection")): its settings by name.</summary>
	internal partial class OperationConnection {
		internal System.Collections.Generic.Dictionary<string, string> settings = new System.Collections.Generic.Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

		internal QuerySession session;

		/// <summary>The schema folder (the Location setting).</summary>
		public string GetLocation () { return GetSetting ("Location"); }

		/// <summary>The query session of the connection.</summary>
		public QuerySession GetSession () { return session; }

		/// <summary>A setting, or null.</summary>
		public string GetSetting (string name) { string v; return settings.TryGetValue (name, out v) ? v : null; }

		public bool GetBoolSetting (string name, bool defaultValue) {
			string v = GetSetting (name);
			return string.IsNullOrEmpty (v) ? defaultValue : (v.Equals ("true", StringComparison.OrdinalIgnoreCase) || v == "1");
		}
	}
}
