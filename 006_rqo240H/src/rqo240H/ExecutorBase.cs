using System;
using System.Collections.Generic;
using System.Globalization;

namespace rqo240H {
	/// <summary>The message (Message) and status code (StatusCode) of an error.</summary>
	internal static class ErrorDetails {
		public static string Message (Exception ex) { return global::rqo240H.TextHelper.ErrorMessage (ex); }
		public static int StatusCode (Exception ex) {
			int code;
			return ex.Data.Contains ("code") && int.TryParse (Convert.ToString (ex.Data ["code"]), out code) ? code : 500;
		}
	}

	/// <summary>
	/// The base of the SQL statement executors (INSERT lan, SELECT, UPDATE, DELETE) and of the schema procedures:
	/// reads the operation's input (operationInput), the connection (driverConnection), the statement (parsedStatement) and the object it works on (objectType the
	/// object type, did the object name, lineItemObjectName the line item), builds the request with SqlRequestBuilder, runs the qb… operation the
	/// registry (registry) names and writes back the records it returns.
	/// </summary>
	internal partial class ExecutorBase {
		protected internal OperationContext operationContext;
		protected internal AttributeBag operationInput;
		protected internal OperationConnection driverConnection;
		protected internal ParsedStatement parsedStatement;
		protected internal string objectType = "";
		protected internal string did = "";
		protected internal string lineItemObjectName = "";
		protected internal ObjectList childTableList = new ObjectList ();
		protected internal Records returnedRecords = new Records ();
		protected internal int affected;
		/// <summary>The line of a line item id (the part after |).</summary>
		protected internal string idLinePart;

		/// <summary>The open queries (query id → connection string).</summary>
		internal static Queries openQueries = new Queries ();

		internal class Records : List<object> {
			public int Size () { return Count; }
			public object At (int index) { return this [index]; }
			public object ItemAt (int index) { return this [index]; }
		}

		internal class Queries : Dictionary<string, string> {
			public ItemWalker WalkKeys () { List<object> keys = new List<object> (); foreach (string k in Keys) keys.Add (k); return new ItemWalker (keys); }
			public string Get (string key) { string v; return TryGetValue (key, out v) ? v : null; }
		}

		/// <summary>Reads the connection and a copy of the input.</summary>
		protected internal void ReadConnection (OperationContext c) {
			operationContext = c;
			driverConnection = (OperationConnection) c.GetObject ("connection");
			operationInput = c.NewInput ();
			global::rqo240H.TextHelper.CopyAttributes (c.Inputs (), operationInput, false);
		}

		/// <summary>Reads the statement and the object the script names.</summary>
		protected internal void ReadStatement (OperationContext c) {
			parsedStatement = (ParsedStatement) c.GetObject ("statement");
			objectType = global::rqo240H.TextHelper.OrFallback (operationInput.Get ("objecttype"), "");
			did = global::rqo240H.TextHelper.OrFallback (operationInput.Get ("objectname"), "");
			lineItemObjectName = global::rqo240H.TextHelper.OrFallback (operationInput.Get ("lineitemname"), "");
		}

		/// <summary>Adds the connection settings the session needs; the version goes in as the operations' input qbxmlversion (default 6.0, OperationBase.QbxmlVersionInput).</summary>
		protected internal void AddConnectionSettings (OperationContext c) {
			ConnectionAttributes.Add (c, operationInput);
			string version = driverConnection.GetSetting (ConnectionAttributes.QbxmlVersionSetting);
			operationInput.Set ("qbxmlversion", global::rqo240H.TextHelper.IsEmpty (version) || global::rqo240H.TextHelper.EqualsIgnoreCase (version, "QBDEFAULT") ? "6.0" : version);
		}

		/// <summary>A request builder for the statement's table.</summary>
		protected internal SqlRequestBuilder NewRequestBuilder (OperationContext c) {
			SqlRequestBuilder builder = new SqlRequestBuilder ();
			builder.connection = driverConnection;
			builder.SetTable ((TableColumns) c.GetObject ("table"));
			builder.SetTableName (parsedStatement.Statement ().TableName ());
			builder.SetCustomFieldFormat (operationInput.Get ("customfieldformat"));
			builder.SetAggregateColumns (global::rqo240H.TextHelper.OrFallback (operationInput.Get ("aggregatecolumns"), ""));
			builder.SetChildTables (global::rqo240H.TextHelper.OrFallback (operationInput.Get ("childtables"), ""));
			builder.SetChildKeys (global::rqo240H.TextHelper.OrFallback (operationInput.Get ("childkeys"), ""));
			builder.SetIndexedPrefixes (global::rqo240H.TextHelper.OrFallback (operationInput.Get ("indexedprefixes"), ""));
			return builder;
		}

		/// <summary>Sets the id of the record and, for an id of the form record|line, the line, also as the input the line
		/// column names (itemlineid).</summary>
		protected internal void SetRecordId (string id) {
			string[] parts = id.Split ('|');
			operationInput.Set ("id", parts [0]);
			if (parts.Length > 1) {
				idLinePart = parts [1];
				if (!global::rqo240H.TextHelper.IsEmpty (lineItemObjectName)) operationInput.Set (lineItemObjectName.ToLowerInvariant (), idLinePart);
			}
		}

		/// <summary>Sets the action of the line item rows of the input.</summary>
		protected internal void SetLineAction (AttributeBag input, string action) {
			if (LineBehaviorInput (lineItemObjectName).Length > 0) input.SetAt (LineBehaviorInput (lineItemObjectName), action, 0);
		}

		/// <summary>Keeps the number of records the statement changed, for the statement's caller (Wk("affectedrows")).</summary>
		protected internal void SetAffectedRows (int count) {
			affected = count;
			operationContext.SetObject ("affectedrows", count);
		}

		/// <summary>
		/// Writes each returned record as a row of the table: a column takes the record value named by its property (a
		/// generic table's ParentRef_FullName), else by it without the object part (CustomerRet_BillAddress_City reads
		/// BillAddress_City; a property whose first part is not an object's XRet, such as ParentRef_FullName, has none),
		/// else the value of its own name. Each row keeps the record's next page mark (rows@next), from which the caller
		/// (ScriptProviderBase.Call) runs the query again.
		/// </summary>
		protected internal void WriteRecords () {
			TableColumns table = operationContext.GetObject ("table") as TableColumns;
			foreach (object item in returnedRecords) {
				ResultRecord record = (ResultRecord) item;
				if (table == null) {
					foreach (var kv in record.values) operationContext.SetValue (kv.Key, kv.Value);
				} else {
					for (int n = 0; n < table.Count (); n++) {
						ColumnInfo column = table.ColumnAt (n);
						string property = table.PropertyOf (column.Name);
						string key = property.IndexOf ('_') > 0 && property.Substring (0, property.IndexOf ('_')).EndsWith ("Ret") ? property.Substring (property.IndexOf ('_') + 1) : property;
						operationContext.SetValue (column.Name, record.Value (property) ?? record.Value (key) ?? record.Value (key + "#") ?? record.Value (column.Name));
					}
					operationContext.SetValue ("rows@next", record.Value ("rows@next"));
				}
				operationContext.EndRow ();
			}
		}

		/// <summary>Writes the returned records of an object with child tables.</summary>
		protected internal void WriteRecordsWithChildTables () { WriteRecords (); }

		/// <summary>
		/// Writes the returned records of a line item: one row a line, the line column (lineItem) naming the lines. A
		/// column of the line (its property under the line's element, as InvoiceLineRet_ItemRef_FullName) takes the
		/// value the record holds at the line's index, another column the record's one value. A record holds line n+1 of
		/// an element under Element[n+1]_ and each line's XML under ElementAgg when its operation wrote them so (SearchExecutorBase.tv:
		/// p; OperationBase.Lines, which WriteLineItemRecords also applies to the XML SearchExecutorBase hands on, xmlentry); the credit lines of a journal entry
		/// (JournalCreditLine) follow its debit lines, LineType telling them apart. The key column gets record|line and
		/// the object's id column (InvoiceId) the record's id. Unless all, a line asked for (idLinePart) is written alone. Gives
		/// the next page mark (rows@next) of the last record.
		/// </summary>
		protected internal string WriteLineItemRecords (string lineItem, bool all) {
			TableColumns table = operationContext.GetObject ("table") as TableColumns;
			ColumnInfo lineColumn = table == null || global::rqo240H.TextHelper.IsEmpty (lineItem) ? null : table.Column (lineItem);
			if (lineColumn == null) {
				WriteRecords ();
				return returnedRecords.Count == 0 ? null : ((ResultRecord) returnedRecords [returnedRecords.Count - 1]).Value ("rows@next");
			}
			string lineKey = Key (table, lineColumn);
			string element = lineKey.IndexOf ('_') > 0 ? lineKey.Substring (0, lineKey.IndexOf ('_')) : null;
			string[] elements = element == "JournalDebitLine" ? new string[] { element, "JournalCreditLine" } : new string[] { element };
			foreach (object item in returnedRecords) {
				ResultRecord record = (ResultRecord) item;
				string id = null;
				if (element != null && record.all.ValueCount (element + "Agg") == 0 && record.all.Get ("xmlentry") != null)
					OperationBase.Lines (record.all, record.all.Get ("xmlentry"));
				foreach (string lines in elements) {
					bool numbered = element != null && record.all.ValueCount (lines + "Agg") > 0;
					string held = Held (record, table, lineColumn);
					int count = numbered ? record.all.ValueCount (lines + "Agg") : held == null || lines != element ? 0 : record.all.ValueCount (held);
					for (int n = 0; n < count; n++) {
						string line = Value (record, table, lineColumn, n, element, lines, numbered);
						if (!all && !global::rqo240H.TextHelper.IsEmpty (idLinePart) && line != idLinePart) continue;
						for (int c = 0; c < table.Count (); c++) {
							ColumnInfo column = table.ColumnAt (c);
							string value = Value (record, table, column, n, element, lines, numbered);
							if (c == 0) {
								id = value;
								value = value + "|" + line;
							} else if (value == null && string.Equals (column.Name, ColumnPrefix (did) + "id", StringComparison.OrdinalIgnoreCase)) {
								value = id;
							} else if (value == null && numbered && column.Name == "LineType" && lines.StartsWith ("Journal")) {
								value = lines.Substring (7, lines.Length - 11);
							}
							operationContext.SetValue (column.Name, value);
						}
						operationContext.EndRow ();
					}
				}
			}
			return returnedRecords.Count == 0 ? null : ((ResultRecord) returnedRecords [returnedRecords.Count - 1]).Value ("rows@next");
		}

		/// <summary>A column's qbXML property without the object part (InvoiceRet_RefNumber gives RefNumber).</summary>
		private static string Key (TableColumns table, ColumnInfo column) {
			string property = table.PropertyOf (column.Name);
			return property.IndexOf ('_') > 0 ? property.Substring (property.IndexOf ('_') + 1) : property;
		}

		/// <summary>The name under which a record holds a column's values, as WriteRecords reads them, or null.</summary>
		private static string Held (ResultRecord record, TableColumns table, ColumnInfo column) {
			string key = Key (table, column);
			foreach (string name in new string[] { table.PropertyOf (column.Name), key, key + "#", column.Name })
				if (record.all.ValueCount (name) > 0) return name;
			return null;
		}

		/// <summary>A column's value at line n of a record whose lines stand under element (numbered: read from its XML,
		/// the line under lines, element's twin or itself).</summary>
		private static string Value (ResultRecord record, TableColumns table, ColumnInfo column, int n, string element, string lines, bool numbered) {
			string key = Key (table, column);
			bool inLine = element != null && key.StartsWith (element + "_");
			if (inLine && numbered)
				return record.all.Get ((n == 0 ? lines : lines + "[" + (n + 1) + "]") + key.Substring (element.Length));
			string name = Held (record, table, column);
			return name == null ? null : record.all.GetAt (name, inLine ? n : 0);
		}

		/// <summary>Writes the returned records of a collection: one row a line when the collection names a line column (WriteLineItemRecords).</summary>
		protected internal void WriteCollectionRecords (string collection) { WriteLineItemRecords (collection, false); }

		/// <summary>Passes an error of the statement on to the caller.</summary>
		protected internal static void PassError (OperationException ex) {
			throw new OperationFailedException (ex);
		}

		/// <summary>The column prefix of an object name: Customer gives customer.</summary>
		protected internal static string ColumnPrefix (string objectName) {
			return (objectName ?? "").ToLowerInvariant ();
		}

		/// <summary>
		/// The input that tells the operations what to do with a line (ADD, UPDATE, DELETE), by the line's key column:
		/// ItemLineId gives item_behavior, ExpenseLineId expensebehavior, AppliedToRefId appliedto_behavior, EarningsId
		/// earningsbehavior, LineId linebehavior, ShipToName shiptobehavior, NoteId notebehavior; another key none ("").
		/// </summary>
		protected internal static string LineBehaviorInput (string key) {
			switch ((key ?? "").ToLowerInvariant ()) {
			case "itemlineid": case "lineitemid": return "item_behavior";
			case "expenselineid": return "expensebehavior";
			case "appliedtorefid": return "appliedto_behavior";
			case "earningsid": return "earningsbehavior";
			case "lineid": return "linebehavior";
			case "shiptoname": return "shiptobehavior";
			case "noteid": return "notebehavior";
			default: return "";
			}
		}

		/// <summary>Replaces the first occurrence of a text; an empty text to find (SqlRequestBuilder's default prefix list) changes nothing.</summary>
		protected internal static string ReplaceFirst (string text, string find, string replacement) {
			int at = find.Length == 0 ? -1 : text.IndexOf (find, StringComparison.Ordinal);
			return at < 0 ? text : text.Substring (0, at) + replacement + text.Substring (at + find.Length);
		}

		/// <summary>A date value as qbXML writes it (yyyy-MM-dd).</summary>
		protected internal static string QbxmlDate (string value) {
			DateTime d;
			return DateTime.TryParse (value, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToString ("yyyy-MM-dd", CultureInfo.InvariantCulture) : value;
		}

		/// <summary>A date and time value as qbXML writes it (yyyy-MM-ddTHH:mm:ss).</summary>
		protected internal static string QbxmlDateTime (string value) {
			DateTime d;
			return DateTime.TryParse (value, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToString ("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) : value;
		}
	}
}
