using System;
using System.Collections.Generic;
using System.Linq;

namespace rqo240H {
	// Catalog rows that ScriptProvider returns (tables, columns, procedures, parameters, catalogs, schemas)
	// and the provider capabilities it asks about.

	internal enum ProviderCapability { SupportsCatalogs, SupportsSchemas, GeneratedSchemaTypes, ProceduresInRequestedSchema, PlainExecution, ValidateStoredProcedureParameters }

	/// <summary>Extra name/value properties, kept as a flat name, value, name, value list.</summary>
	internal abstract class CatalogRow {
		internal WalkableList<string> other;
		public string OtherValue (string key) {
			if (other != null)
				for (int i = 0; i + 1 < other.Count; i += 2)
					if (string.Equals (other [i], key, StringComparison.OrdinalIgnoreCase)) return other [i + 1];
			return null;
		}
	}

	/// <summary>A table (SQLTables row).</summary>
	internal class TableInfo : CatalogRow {
		public string Catalog, Schema, Name, Type, Properties, Description;
		public bool Hidden;
		public TableInfo (string catalog, string schema, string name, string type, string properties, string description, bool hidden, WalkableList<string> other) {
			Catalog = catalog; Schema = schema; Name = name; Type = type; Properties = properties; Description = description; Hidden = hidden; this.other = other;
		}
		public string CatalogName () { return Catalog; }
		public string SchemaName () { return Schema; }
		public string TableName () { return Name; }
	}

	/// <summary>A column (SQLColumns row). SqlType and MetaType are ScriptDataTypes codes; ScriptDataTypes.O gives the ODBC type.</summary>
	internal class ColumnInfo : CatalogRow {
		public int Ordinal, SqlType, MetaType, Size, Precision, Scale;
		public string Catalog, Schema, Table, Name, Description, References;
		public bool IsGenerated, IsPrimaryKey, IsNullable, IsReadOnly, IsKey;
		public ColumnInfo (int ordinal, string catalog, string schema, string table, string name, int sqlType, int metaType, int size, int precision, int scale,
				bool isGenerated, bool isPrimaryKey, bool unused1, bool isNullable, bool isReadOnly, bool isKey, bool unused2, string description, string references, WalkableList<string> other) {
			Ordinal = ordinal; Catalog = catalog; Schema = schema; Table = table; Name = name; SqlType = sqlType; MetaType = metaType; Size = size;
			Precision = precision; Scale = scale; IsGenerated = isGenerated; IsPrimaryKey = isPrimaryKey; IsNullable = isNullable; IsReadOnly = isReadOnly;
			IsKey = isKey; Description = description; References = references; this.other = other;
		}
		public string CatalogName () { return Catalog; }
		public string SchemaName () { return Schema; }
		public string TableName () { return Table; }
		public string ColumnName () { return Name; }
		public int OrdinalPosition () { return Ordinal; }
		/// <summary>True for a pseudo column (a script input that is not sent back as data).</summary>
		public bool IsPseudoColumn () { return "true".Equals (OtherValue ("IsPseudoColumn")); }

		/// <summary>
		/// The column as a descriptor row (GetTableColumns, a query item): its fields by name, ColumnName, DataType (the
		/// script type name) and its other properties, script attributes without their info: prefix (IsList, Required…).
		/// </summary>
		public AttributeBag Row () {
			AttributeBag row = new AttributeBag ();
			foreach (System.Reflection.FieldInfo field in GetType ().GetFields ()) row.Set (field.Name, Convert.ToString (field.GetValue (this)));
			row.Set ("ColumnName", Name);
			row.Set ("DataType", (string) ScriptDataTypes.Types.First (t => (int) t [1] == MetaType) [0]);
			for (int i = 0; other != null && i + 1 < other.Count; i += 2)
				row.Set (other [i].StartsWith ("info:") ? other [i].Substring (5) : other [i], other [i + 1]);
			return row;
		}
	}

	/// <summary>A stored procedure (SQLProcedures row).</summary>
	internal class ProcedureInfo : CatalogRow {
		public string Catalog, Schema, Name, Type, Description;
		public bool Hidden;
		public ProcedureInfo (string catalog, string schema, string name, string type, bool hidden, string description, WalkableList<string> other) {
			Catalog = catalog; Schema = schema; Name = name; Type = type; Hidden = hidden; Description = description; this.other = other;
		}
	}

	/// <summary>A procedure parameter or result column (SQLProcedureColumns row).</summary>
	internal class ProcedureColumnInfo : CatalogRow {
		public string Catalog, Schema, Procedure, Name, ParamType, DataType, ColumnSize, DefaultValue, Description;
		public bool IsNullable, Required;
		public int Ordinal;
	}

	/// <summary>A catalog.</summary>
	internal class CatalogInfo {
		private string name;
		public CatalogInfo (string name) { this.name = name; }
		public string Name () { return name; }
	}

	/// <summary>A schema of a catalog.</summary>
	internal class SchemaInfo {
		private string catalog, schema, description;
		public SchemaInfo (string catalog, string schema, string description) { this.catalog = catalog; this.schema = schema; this.description = description; }
		public string CatalogName () { return catalog; }
		public string SchemaName () { return schema; }
		public static SchemaInfo CopyWith (SchemaInfo source, string catalog, string schema) { return new SchemaInfo (catalog, schema, source.description); }
	}

	/// <summary>Key, index and privilege rows, served only by an inner provider.</summary>
	internal class jlh { }
	internal class jjP { }
	internal class jlj { }

	/// <summary>A set of procedures: Add adds, SortByName sorts by name, ToList lists.</summary>
	internal class ProcedureSet {
		private List<ProcedureInfo> items = new List<ProcedureInfo> ();
		public void Add (ProcedureInfo item) { items.Add (item); }
		public void SortByName () { items.Sort ((a, b) => string.Compare (a.Name, b.Name, StringComparison.OrdinalIgnoreCase)); }
		public WalkableList<ProcedureInfo> ToList () { WalkableList<ProcedureInfo> list = new WalkableList<ProcedureInfo> (); list.AddRange (items); return list; }
	}

	/// <summary>A set of tables: Add adds, SortByName sorts by name, ToList lists, ToArray gives an array.</summary>
	internal class TableSet {
		private List<TableInfo> items = new List<TableInfo> ();
		public void Add (TableInfo item) { items.Add (item); }
		public void SortByName () { items.Sort ((a, b) => string.Compare (a.Name, b.Name, StringComparison.OrdinalIgnoreCase)); }
		public WalkableList<TableInfo> ToList () { WalkableList<TableInfo> list = new WalkableList<TableInfo> (); list.AddRange (items); return list; }
		public TableInfo[] ToArray () { return items.ToArray (); }
	}

	internal enum TableKindCode { Default }

	/// <summary>The kind of table a statement is on.</summary>
	internal abstract class StatementTableKind { }

	internal class TableKindValue : StatementTableKind {
		internal TableKindCode kind;
		public TableKindValue (TableKindCode kind) { this.kind = kind; }
	}

	/// <summary>Tells the table kind of a command.</summary>
	internal interface TableKindSource {
		StatementTableKind TableKindOf (StatementCommand command);
		StatementTableKind TableKindOf (CommandContent fy);
	}

	/// <summary>Cache calls of a provider.</summary>
	internal interface ProviderCache {
		StatementResult Ym (string name);
		StatementResult Ya (string name);
		void Yo (string name);
		void Yt (TableInfo table);
		void Lt (TableReference parm, ColumnInfo[] cols);
		void ClearCache ();
		void Yc ();
		void Yv (TableReference table);
	}

	/// <summary>Marks a provider that serves scripts.</summary>
	internal interface ScriptServingProvider { }

	/// <summary>Execute option bits.</summary>
	internal static class ExecuteOptions {
		/// <summary>True when the options ask for the user variables to stay unresolved.</summary>
		public static bool KeepsUserVariables (int options) { return (options & 1) != 0; }
	}

	/// <summary>Script-listing switches.</summary>
	internal class ScriptListing {
		private static ScriptListing instance = new ScriptListing ();
		public static ScriptListing Instance () { return instance; }
		/// <summary>True when .rsb procedures are not listed.</summary>
		public bool SkipsProcedures () { return false; }
	}
}
