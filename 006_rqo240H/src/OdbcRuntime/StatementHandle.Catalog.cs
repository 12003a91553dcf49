using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using rqo240H;

namespace OdbcRuntime
{
	/// <summary>The catalog calls and the statement run: each sets the columns and rows of a result.</summary>
	internal sealed partial class StatementHandle
	{
		private const string ColumnsColumns = "TABLE_CAT:s,TABLE_SCHEM:s,TABLE_NAME:s,COLUMN_NAME:s,DATA_TYPE:h,TYPE_NAME:s,COLUMN_SIZE:i,BUFFER_LENGTH:i,DECIMAL_DIGITS:h,NUM_PREC_RADIX:h,NULLABLE:h,REMARKS:s,COLUMN_DEF:s,SQL_DATA_TYPE:h,SQL_DATETIME_SUB:h,CHAR_OCTET_LENGTH:i,ORDINAL_POSITION:i,IS_NULLABLE:s";

		public int Tables(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr tableName, short nameLength3, IntPtr tableType, short nameLength4, int codepage)
		{
			BeginCall();
			string[] names = Names(codepage, catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3, tableType, nameLength4);
			SetColumns("TABLE_CAT:s,TABLE_SCHEM:s,TABLE_NAME:s,TABLE_TYPE:s,REMARKS:s");
			return EndCall(Catalog("tables", names));
		}

		public int Columns(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr tableName, short nameLength3, IntPtr columnName, short nameLength4, int codepage)
		{
			BeginCall();
			string[] names = Names(codepage, catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3, columnName, nameLength4);
			SetColumns(ColumnsColumns);
			return EndCall(Catalog("columns", names));
		}

		public int Procedures(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr procName, short nameLength3, int codepage)
		{
			BeginCall();
			string[] names = Names(codepage, catalogName, nameLength1, schemaName, nameLength2, procName, nameLength3);
			SetColumns("PROCEDURE_CAT:s,PROCEDURE_SCHEM:s,PROCEDURE_NAME:s,NUM_INPUT_PARAMS:i,NUM_OUTPUT_PARAMS:i,NUM_RESULT_SETS:i,REMARKS:s,PROCEDURE_TYPE:h");
			return EndCall(Catalog("procedures", names));
		}

		public int ProcedureColumns(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr procName, short nameLength3, IntPtr columnName, short nameLength4, int codepage)
		{
			BeginCall();
			string[] names = Names(codepage, catalogName, nameLength1, schemaName, nameLength2, procName, nameLength3, columnName, nameLength4);
			SetColumns("PROCEDURE_CAT:s,PROCEDURE_SCHEM:s,PROCEDURE_NAME:s,COLUMN_NAME:s,COLUMN_TYPE:h,DATA_TYPE:h,TYPE_NAME:s,COLUMN_SIZE:i,BUFFER_LENGTH:i,DECIMAL_DIGITS:h,NUM_PREC_RADIX:h,NULLABLE:h,REMARKS:s,COLUMN_DEF:s,SQL_DATA_TYPE:h,SQL_DATETIME_SUB:h,CHAR_OCTET_LENGTH:i,ORDINAL_POSITION:i,IS_NULLABLE:s");
			return EndCall(Catalog("procedurecolumns", names));
		}

		public int PrimaryKeys(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr tableName, short nameLength3, int codepage)
		{
			BeginCall();
			string[] names = Names(codepage, catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3);
			SetColumns("TABLE_CAT:s,TABLE_SCHEM:s,TABLE_NAME:s,COLUMN_NAME:s,KEY_SEQ:h,PK_NAME:s");
			return EndCall(Catalog("primarykeys", names));
		}

		public int ForeignKeys(IntPtr pkCatalogName, short nameLength1, IntPtr pkSchemaName, short nameLength2, IntPtr pkTableName, short nameLength3, IntPtr fkCatalogName, short nameLength4, IntPtr fkSchemaName, short nameLength5, IntPtr fkTableName, short nameLength6, int codepage)
		{
			BeginCall();
			string[] names = Names(codepage, pkCatalogName, nameLength1, pkSchemaName, nameLength2, pkTableName, nameLength3, fkCatalogName, nameLength4, fkSchemaName, nameLength5, fkTableName, nameLength6);
			SetColumns("PKTABLE_CAT:s,PKTABLE_SCHEM:s,PKTABLE_NAME:s,PKCOLUMN_NAME:s,FKTABLE_CAT:s,FKTABLE_SCHEM:s,FKTABLE_NAME:s,FKCOLUMN_NAME:s,KEY_SEQ:h,UPDATE_RULE:h,DELETE_RULE:h,FK_NAME:s,PK_NAME:s,DEFERRABILITY:h");
			return EndCall(Catalog("foreignkeys", names));
		}

		/// <summary>QuickBooks tables have no indexes the driver can name: only the table row.</summary>
		public int Statistics(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr tableName, short nameLength3, ushort unique, ushort reserved, int codepage)
		{
			BeginCall();
			Names(codepage, catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3);
			SetColumns("TABLE_CAT:s,TABLE_SCHEM:s,TABLE_NAME:s,NON_UNIQUE:h,INDEX_QUALIFIER:s,INDEX_NAME:s,TYPE:h,ORDINAL_POSITION:h,COLUMN_NAME:s,ASC_OR_DESC:s,CARDINALITY:i,PAGES:i,FILTER_CONDITION:s");
			return EndCall(null);
		}

		public int SpecialColumns(ushort identifierType, IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr tableName, short nameLength3, ushort scope, ushort nullable, int codepage)
		{
			BeginCall();
			string[] names = Names(codepage, catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3);
			SetColumns("SCOPE:h,COLUMN_NAME:s,DATA_TYPE:h,TYPE_NAME:s,COLUMN_SIZE:i,BUFFER_LENGTH:i,DECIMAL_DIGITS:h,PSEUDO_COLUMN:h");
			return EndCall(identifierType == 1 ? Catalog("specialcolumns", names) : null);
		}

		/// <summary>QuickBooks has no grants: the privilege results are empty.</summary>
		public int ColumnPrivileges(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr tableName, short nameLength3, IntPtr columnName, short nameLength4, int codepage)
		{
			BeginCall();
			SetColumns("TABLE_CAT:s,TABLE_SCHEM:s,TABLE_NAME:s,COLUMN_NAME:s,GRANTOR:s,GRANTEE:s,PRIVILEGE:s,IS_GRANTABLE:s");
			return EndCall(null);
		}

		public int TablePrivileges(IntPtr catalogName, short nameLength1, IntPtr schemaName, short nameLength2, IntPtr tableName, short nameLength3, int codepage)
		{
			BeginCall();
			SetColumns("TABLE_CAT:s,TABLE_SCHEM:s,TABLE_NAME:s,GRANTOR:s,GRANTEE:s,PRIVILEGE:s,IS_GRANTABLE:s");
			return EndCall(null);
		}

		/// <summary>The SQL types of the driver's columns, from its type generator.</summary>
		public int GetTypeInfo(short dataType, int codepage)
		{
			BeginCall();
			if (connection.Session == null)
			{
				return EndCall(OdbcError.NotConnected);
			}
			SetColumns("TYPE_NAME:s,DATA_TYPE:h,COLUMN_SIZE:i,LITERAL_PREFIX:s,LITERAL_SUFFIX:s,CREATE_PARAMS:s,NULLABLE:h,CASE_SENSITIVE:h,SEARCHABLE:h,UNSIGNED_ATTRIBUTE:h,FIXED_PREC_SCALE:h,AUTO_UNIQUE_VALUE:h,LOCAL_TYPE_NAME:s,MINIMUM_SCALE:h,MAXIMUM_SCALE:h,SQL_DATA_TYPE:h,SQL_DATETIME_SUB:h,NUM_PREC_RADIX:i,INTERVAL_PRECISION:h");
			rows.AddRange(connection.Session.Types().TypeInfo(dataType));
			return EndCall(null);
		}

		/// <summary>Reads the (text, length) pairs of a catalog call; a null pointer gives null.</summary>
		private string[] Names(int codepage, params object[] pairs)
		{
			string[] names = new string[pairs.Length / 2];
			for (int i = 0; i < names.Length; i++)
			{
				BufferMarshal.ReadString((IntPtr)pairs[2 * i], ConnectionHandle.Bytes((short)pairs[2 * i + 1], codepage), out names[i], codepage);
			}
			return names;
		}

		/// <summary>Fills the result of a catalog call from the driver's metadata (ScriptProvider).</summary>
		private OdbcError Catalog(string call, string[] names)
		{
			ScriptProvider provider = connection.Provider;
			if (provider == null)
			{
				Close();
				return OdbcError.NotConnected;
			}
			switch (call)
			{
				case "tables":
					string[] types = names[3] == null ? null : names[3].Replace("'", "").Split(',');
					for (int i = 0; types != null && i < types.Length; i++)
					{
						types[i] = types[i].Trim();
					}
					foreach (TableInfo table in Tables(provider, names, types))
					{
						rows.Add(new object[] { table.Catalog, table.Schema, table.Name, table.Type, table.Description });
					}
					break;
				case "columns":
				case "primarykeys":
				case "specialcolumns":
					short key = 0;
					List<ColumnInfo> columns = new List<ColumnInfo>();
					if (call == "columns")
					{
						foreach (TableInfo table in Tables(provider, names, null))
						{
							columns.AddRange(Array.FindAll(provider.GetColumns(names[0], Given(names[1]), table.Name, null), column => Matches(names[3], column.Name)));
						}
					}
					else
					{
						columns.AddRange(provider.GetColumns(names[0], names[1], names[2], null));
					}
					foreach (ColumnInfo column in columns)
					{
						short type = (short)ScriptDataTypes.O(column.SqlType);
						short verbose = type >= 91 && type <= 93 ? (short)9 : type;
						if (call == "columns")
						{
							rows.Add(new object[] { column.Catalog, column.Schema, column.Table, column.Name, type, TypeName(column.SqlType), column.Size, column.Size, (short)column.Scale, (short)10,
								(short)(column.IsNullable ? 1 : 0), column.Description, null, verbose, verbose == 9 ? (short)(type - 90) : null, column.Size, column.Ordinal + 1, column.IsNullable ? "YES" : "NO" });
						}
						else if (call == "primarykeys" && column.IsPrimaryKey)
						{
							rows.Add(new object[] { column.Catalog, column.Schema, column.Table, column.Name, ++key, null });
						}
						else if (call == "specialcolumns" && column.IsKey)
						{
							rows.Add(new object[] { (short)2, column.Name, type, TypeName(column.SqlType), column.Size, column.Size, (short)column.Scale, (short)1 });
						}
					}
					break;
				case "procedures":
					foreach (ProcedureInfo procedure in Array.FindAll(provider.GetProcedures(names[0], Given(names[1]), Given(names[2])), procedure => Matches(names[1], procedure.Schema) && Matches(names[2], procedure.Name)))
					{
						rows.Add(new object[] { procedure.Catalog, procedure.Schema, procedure.Name, null, null, null, procedure.Description, (short)1 });
					}
					break;
				case "procedurecolumns":
					foreach (ProcedureColumnInfo parameter in Array.FindAll(provider.GetProcedureColumns(names[0], Given(names[1]), Given(names[2])), parameter => Matches(names[1], parameter.Schema) && Matches(names[2], parameter.Procedure) && Matches(names[3], parameter.Name)))
					{
						int code = ScriptDataTypes.p(parameter.DataType);
						short type = (short)ScriptDataTypes.O(code);
						int size;
						int.TryParse(parameter.ColumnSize, out size);
						short kind = parameter.ParamType == "IN" ? (short)1 : parameter.ParamType == "INOUT" ? (short)2 : parameter.ParamType == "OUT" ? (short)4 : (short)3;
						rows.Add(new object[] { parameter.Catalog, parameter.Schema, parameter.Procedure, parameter.Name, kind, type, TypeName(code), size, size, (short)0, (short)10,
							(short)(parameter.IsNullable ? 1 : 0), parameter.Description, parameter.DefaultValue, type >= 91 && type <= 93 ? (short)9 : type, null, size, parameter.Ordinal + 1, parameter.IsNullable ? "YES" : "NO" });
					}
					break;
			}
			return null;
		}

		/// <summary>The tables whose schema and name match the schema and table arguments of SQLTables or SQLColumns.</summary>
		private List<TableInfo> Tables(ScriptProvider provider, string[] names, string[] types)
		{
			List<TableInfo> tables = new List<TableInfo>();
			foreach (TableInfo table in provider.GetTables(names[0], Given(names[1]), Given(names[2]), types))
			{
				if (Matches(names[1], table.Schema) && Matches(names[2], table.Name))
				{
					tables.Add(table);
				}
			}
			return tables;
		}

		/// <summary>
		/// A catalog argument as the metadata takes it: a name as it is, a pattern (with SQL_ATTR_METADATA_ID
		/// off, one holding %, _ or the escape \) as null, and Matches then picks the names it matches.
		/// </summary>
		private string Given(string name)
		{
			return attributes[10014] == 0 && name != null && name.IndexOfAny(new[] { '%', '_', '\\' }) >= 0 ? null : name;
		}

		/// <summary>
		/// Whether a name matches a catalog argument: % is any run of characters, _ any one, \ makes the next
		/// one plain; with SQL_ATTR_METADATA_ID on only the name itself. Case is ignored, as the metadata
		/// ignores it; no argument matches every name.
		/// </summary>
		private bool Matches(string argument, string name)
		{
			if (string.IsNullOrEmpty(argument))
			{
				return true;
			}
			string pattern = attributes[10014] != 0 ? Regex.Escape(argument) : Regex.Replace(argument, @"\\(.)|.", part => part.Value == "%" ? ".*" : part.Value == "_" ? "." : Regex.Escape(part.Groups[1].Success ? part.Groups[1].Value : part.Value), RegexOptions.Singleline);
			return Regex.IsMatch(name ?? "", "^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		/// <summary>The driver's name of a type code (ScriptDataTypes), as SQLGetTypeInfo lists it.</summary>
		private static string TypeName(int code)
		{
			foreach (object[] type in ScriptDataTypes.Types)
			{
				if ((int)type[1] == code)
				{
					return (string)type[0];
				}
			}
			return "string";
		}

		/// <summary>Runs a statement with its parameters (the engine's StatementCommand, run by ScriptProvider): a result set, or a count of rows.</summary>
		private OdbcError Run(string text, object[] parameters, int options = 0)
		{
			if (connection.Provider == null)
			{
				return OdbcError.NotConnected;
			}
			StatementCommand command = new StatementCommand(text);
			ParsedStatement statement = command.Content().Statement();
			for (int i = 0; i < statement.ParameterCount() && i < parameters.Length; i++)
			{
				statement.BindParameter(i, parameters[i]);
			}
			StatementResult result = connection.Provider.Execute(command, new ParameterValues(), options);
			rowCount = result.AffectedRows;
			if (result.Columns.Count > 0)
			{
				SetColumns(null);
				foreach (ColumnInfo column in result.Columns)
				{
					AddColumn(column.Name, (short)ScriptDataTypes.O(column.SqlType), column.Size, (short)column.Scale, (short)(column.IsNullable ? 1 : 0), column.Table, TypeName(column.SqlType));
				}
				rows = result.Rows;
				long maxRows = attributes[1]; // SQL_ATTR_MAX_ROWS: 0 is all
				if (maxRows > 0 && rows.Count > maxRows)
				{
					rows.RemoveRange((int)maxRows, rows.Count - (int)maxRows);
				}
			}
			return null;
		}
	}
}
