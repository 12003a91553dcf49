using System;

namespace rqo240H {
	/// <summary>Size, precision and scale of a column type.</summary>
	internal class TypeSize {
		public int H, q, S;
		public TypeSize (int size, int precision, int scale) { H = size; q = precision; S = scale; }
	}

	/// <summary>
	/// The data types of the scripts: the type code of a type name (p), the ODBC SQL type of a code (O),
	/// procedure parameter rows (i) and the size attributes a schema writes for a type (q).
	/// </summary>
	internal static class ScriptDataTypes {
		// name, code, ODBC SQL type, default size, precision, scale, literal prefix/suffix
		internal static readonly object[][] Types = {
			new object[] { "string", 16, -9, 2000, 0, 0, "'" },
			new object[] { "longvarchar", 18, -10, 2147483647, 0, 0, "'" },
			new object[] { "int", 11, 4, 10, 10, 0, null },
			new object[] { "long", 12, -5, 19, 19, 0, null },
			new object[] { "double", 8, 8, 15, 15, 0, null },
			new object[] { "decimal", 7, 3, 38, 38, 2, null },
			new object[] { "bool", 3, -7, 1, 1, 0, null },
			new object[] { "date", 5, 91, 10, 10, 0, "'" },
			new object[] { "datetime", 6, 93, 23, 23, 3, "'" },
			new object[] { "time", 17, 92, 8, 8, 0, "'" },
		};

		/// <summary>The canonical name of a type name or alias, or null.</summary>
		internal static string Canonical (string name) {
			switch ((name ?? "").ToLowerInvariant ()) {
			case "string": case "varchar": case "nvarchar": case "text": case "char": return "string";
			case "longvarchar": return "longvarchar";
			case "int": case "integer": case "smallint": case "tinyint": return "int";
			case "long": case "bigint": return "long";
			case "double": case "float": case "real": return "double";
			case "decimal": case "numeric": case "money": return "decimal";
			case "bool": case "boolean": case "bit": return "bool";
			case "date": return "date";
			case "datetime": case "timestamp": return "datetime";
			case "time": return "time";
			}
			return null;
		}

		private static object[] Row (int code) {
			foreach (object[] row in Types) if ((int) row [1] == code) return row;
			return Types [0];
		}

		/// <summary>The type code of a type name; an unknown name is a string.</summary>
		public static int p (string typeName) {
			string name = Canonical (typeName) ?? "string";
			foreach (object[] row in Types) if ((string) row [0] == name) return (int) row [1];
			return 16;
		}

		/// <summary>The meta type code of a mapped type name (the same codes as p).</summary>
		public static int b (string mappedType) { return p (mappedType); }

		/// <summary>The ODBC SQL type of a type code.</summary>
		public static int O (int code) { return (int) Row (code) [2]; }

		/// <summary>True for a procedure that a built-in script serves.</summary>
		public static bool D (string procName) { return false; }

		/// <summary>Size, precision and scale of a type code, as a schema file writes them.</summary>
		public static int[] q (object connection, int code, string size, string precision, string scale, bool isKey) {
			TypeSize m = Sa.Describe (code, -1, precision, scale, isKey);
			return new int[] { m.H, m.q, m.S };
		}

		public static ProcedureColumnInfo i (string catalog, string schema, string procedure, string name, string paramType, bool isNullable, bool required,
				string dataType, string columnSize, string defaultValue, string description, int ordinal, WalkableList<string> other) {
			ProcedureColumnInfo p = new ProcedureColumnInfo ();
			p.Catalog = catalog; p.Schema = schema; p.Procedure = procedure; p.Name = name; p.ParamType = paramType; p.IsNullable = isNullable;
			p.Required = required; p.DataType = dataType ?? "string"; p.ColumnSize = columnSize; p.DefaultValue = defaultValue; p.Description = description;
			p.Ordinal = ordinal; p.other = other;
			return p;
		}
	}

	/// <summary>The data type generator: size, precision and scale of a column, and the SQLGetTypeInfo rows.</summary>
	internal class Sa {
		internal static TypeSize Describe (int code, int size, string precision, string scale, bool isKey) {
			object[] row = null;
			foreach (object[] r in ScriptDataTypes.Types) if ((int) r [1] == code) row = r;
			if (row == null) row = ScriptDataTypes.Types [0];
			int defSize = (int) row [3];
			if (code == 16 && isKey) defSize = 255;
			int prec = string.IsNullOrEmpty (precision) ? (int) row [4] : int.Parse (precision);
			int sc = string.IsNullOrEmpty (scale) ? (int) row [5] : int.Parse (scale);
			return new TypeSize (size > 0 ? size : defSize, prec, sc);
		}

		/// <summary>The type of a version 20 or later script.</summary>
		public TypeSize P (int code, int size, string precision, string scale, bool isKey) { return Describe (code, size, precision, scale, isKey); }

		/// <summary>The type of an older script.</summary>
		public TypeSize n (int code, int size, string precision, string scale, bool isKey) { return Describe (code, size, precision, scale, isKey); }

		/// <summary>The size of a string column that stands for a type that can't be mapped.</summary>
		public int Rv (int code, int size, bool isKey) { return size > 0 ? size : (isKey ? 255 : 2000); }

		/// <summary>
		/// The SQLGetTypeInfo rows, ordered by DATA_TYPE: TYPE_NAME, DATA_TYPE, COLUMN_SIZE, LITERAL_PREFIX,
		/// LITERAL_SUFFIX, CREATE_PARAMS, NULLABLE, CASE_SENSITIVE, SEARCHABLE, UNSIGNED_ATTRIBUTE, FIXED_PREC_SCALE,
		/// AUTO_UNIQUE_VALUE, LOCAL_TYPE_NAME, MINIMUM_SCALE, MAXIMUM_SCALE, SQL_DATA_TYPE, SQL_DATETIME_SUB,
		/// NUM_PREC_RADIX, INTERVAL_PRECISION. sqlType 0 (SQL_ALL_TYPES) gives every row.
		/// </summary>
		public System.Collections.Generic.List<object[]> TypeInfo (int sqlType) {
			var rows = new System.Collections.Generic.List<object[]> ();
			foreach (object[] r in ScriptDataTypes.Types) {
				int odbc = (int) r [2];
				if (sqlType != 0 && sqlType != odbc) continue;
				bool text = r [6] != null;
				bool numeric = !text && odbc != -7;
				int dateType = odbc >= 91 && odbc <= 93 ? 9 : odbc;
				rows.Add (new object[] { r [0], (short) odbc, (int) r [3], r [6], r [6], odbc == 3 ? "precision,scale" : null, (short) 1,
					(short) (text && odbc < 0 ? 1 : 0), (short) 3, numeric ? (short) 0 : null, (short) (odbc == 3 ? 1 : 0), numeric ? (short) 0 : null,
					r [0], (short) 0, (short) (int) r [5], (short) dateType, dateType == 9 ? (short) (odbc - 90) : null, numeric ? 10 : null, null });
			}
			rows.Sort ((a, b) => ((short) a [1]).CompareTo ((short) b [1]));
			return rows;
		}
	}
}
