/*
 * Turns parsed SQL statements into settings for a request: each Read method walks one statement
 * and stores what it finds in fields, which callers then read back through the accessor methods.
 * The Set methods must run first, because the table definition, table name, version, select mode
 * and child-table lists decide which select columns are built, how WHERE comparisons map to filter
 * fields and how insert or update values are written. Select lists come from column references and
 * function arguments. WHERE clauses fill the range, match and status filters. Insert and update
 * values go into the AttributeBag, either per column or as property, type and value triples, and
 * child-table XML and custom-field content are unpacked into indexed entries. The Read methods
 * shown never clear these fields, and the type lists keep appending.
 */
using System;

namespace rqo240H {
	internal partial class SqlRequestBuilder : RequestBuilderBase {
		/// <summary>
		/// Used only by LoadTempTable to reach the session, so it must be set before any child
		/// content ending in #TEMP is read.
		/// </summary>
		protected internal OperationConnection connection;
		/// <summary>
		/// Used by nearly every build step without a null check; only BuildSelectColumns tests it
		/// and returns an empty list when it is unset.
		/// </summary>
		private TableColumns table = null;
		private string selectColumns = "";
		private string selectMode = "";
		private string tableName = "";
		/// <summary>
		/// Compared with each column's required version in AddSelectColumn; a column that needs a
		/// higher value is left out of the select list.
		/// </summary>
		private double version = 8.0;
		/// <summary>
		/// Keeps its default unless DetectCountMode finds a count call; CountModeName turns it into
		/// the name that is passed on.
		/// </summary>
		private Hj countMode;
		/// <summary>
		/// When true, AddPropertyValues writes property, type and value triples instead of one
		/// request entry per column.
		/// </summary>
		private bool propertyMode = false;
		private string customFieldFormat = "";
		private string aggregateColumns = "";
		private string childTables = "";
		private string childKeys = "";
		private bool preserveWhitespace = false;
		private ObjectList childTableList = new ObjectList();
		private string indexedPrefixes = "";
		private string recordId = "";
		private bool isTableId = false;
		private string modifiedFrom = "";
		private string modifiedTo = "";
		private string dateFrom = "";
		private string dateTo = "";
		private string nameMatch = "";
		private string nameValue;
		private string refNumberMatch = "";
		private string refNumberValue;
		private string balanceExact = "";
		private string balanceFrom = "";
		private string balanceTo = "";
		private string entityValue;
		private string entityFilterType;
		private string itemValue;
		private string itemFilterType;
		private string accountValue;
		private string accountFilterType;
		private string classValue;
		private string classFilterType;
		/// <summary>
		/// Both status filters stay ALL unless an equality test gives a recognised true or false
		/// value.
		/// </summary>
		private string paidStatus = "ALL";
		private string activeStatus = "ALL";
		private string detailLevel = "";
		/// <summary>
		/// Each collects comma-separated values, one per equality condition on its column, so
		/// several conditions combine rather than overwrite.
		/// </summary>
		private TextAppender deletedTypes = new TextAppender();
		private TextAppender types = new TextAppender();
		private string postingStatus = "Either";

		/// <summary>
		/// The select list is built before the criteria and child tables are read, and the count
		/// mode is taken from the select columns alone.
		/// </summary>
		public void ReadSelect(SelectStatement query, AttributeBag request) {
			selectColumns = BuildSelectColumns(query);
			ApplyCriteria(query, false, request);
			DetectCountMode(query);
			AddChildTables(query, request);
		}

		/// <summary>
		/// Inserts get no WHERE handling: the fixed key columns and the aggregate select names are
		/// appended, then values, custom fields, contact info and child rows go into the request.
		/// </summary>
		public void ReadInsert(InsertStatement query, AttributeBag request) {
			selectColumns = BuildSelectColumns(query);
			AppendKeyColumns(aggregateColumns);
			AddPropertyValues(query, request);
			AddNameValuePairs(request, query, "customfields", "CustomField", "customfield_name", "customfield_value", customFieldFormat);
			AddNameValuePairs(request, query, "additionalcontactinfo", "ContactInfo", "contactinfo_name", "contactinfo_value", "XML");
			AddChildTables(query, request);
		}

		/// <summary>
		/// Same steps as an insert, with the criteria read last, so id, date and other filters from
		/// WHERE fill their fields after the values are written.
		/// </summary>
		public void ReadUpdate(UpdateStatement query, AttributeBag request) {
			selectColumns = BuildSelectColumns(query);
			AppendKeyColumns(aggregateColumns);
			AddPropertyValues(query, request);
			AddNameValuePairs(request, query, "customfields", "CustomField", "customfield_name", "customfield_value", customFieldFormat);
			AddNameValuePairs(request, query, "additionalcontactinfo", "ContactInfo", "contactinfo_name", "contactinfo_value", "XML");
			AddChildTables(query, request);
			ApplyCriteria(query, false, request);
		}

		/// <summary>
		/// No request is passed, so only field-based filters are captured; pass-through, class and
		/// PostingStatus comparisons need a request and are dropped here.
		/// </summary>
		public void ReadDelete(DeleteStatement query) {
			ApplyCriteria(query, false, null);
		}

		public void ReadExec(ExecStatement query) {
			ApplyCriteria(query, false, null);
		}

		/// <summary>
		/// In pass-through mode every simple column comparison is copied into the request and none
		/// of the dedicated filter fields are set.
		/// </summary>
		public void ReadPassThroughCriteria(SelectStatement query, AttributeBag request) {
			ApplyCriteria(query, true, request);
		}

		public string SelectColumns() {
			string result = selectColumns;
			return result;
		}

		public string RecordId() {
			string result = recordId;
			return result;
		}

		public string ModifiedFrom() {
			string result = modifiedFrom;
			return result;
		}

		public string ModifiedTo() {
			string result = modifiedTo;
			return result;
		}

		public string DateFrom() {
			string result = dateFrom;
			return result;
		}

		public string DateTo() {
			string result = dateTo;
			return result;
		}

		public string NameMatch() {
			string result = nameMatch;
			return result;
		}

		public string RefNumberMatch() {
			string result = refNumberMatch;
			return result;
		}

		public string BalanceExact() {
			string result = balanceExact;
			return result;
		}

		public string BalanceFrom() {
			string result = balanceFrom;
			return result;
		}

		public string BalanceTo() {
			string result = balanceTo;
			return result;
		}

		public string NameValue() {
			string result = nameValue;
			return result;
		}

		public string RefNumberValue() {
			string result = refNumberValue;
			return result;
		}

		public string EntityValue() {
			string result = entityValue;
			return result;
		}

		public string ItemValue() {
			string result = itemValue;
			return result;
		}

		public string AccountValue() {
			string result = accountValue;
			return result;
		}

		public string ClassValue() {
			string result = classValue;
			return result;
		}

		public string EntityFilterType() {
			string result = entityFilterType;
			return result;
		}

		public string AccountFilterType() {
			string result = accountFilterType;
			return result;
		}

		public string ItemFilterType() {
			string result = itemFilterType;
			return result;
		}

		public string ClassFilterType() {
			string result = classFilterType;
			return result;
		}

		public string DeletedTypes() {
			string result = deletedTypes.ToString();
			return result;
		}

		public string Types() {
			string result = types.ToString();
			return result;
		}

		public string PaidStatus() {
			string result = paidStatus;
			return result;
		}

		public string ActiveStatus() {
			string result = activeStatus;
			return result;
		}

		public string DetailLevel() {
			string result = detailLevel;
			return result;
		}

		public string PostingStatus() {
			string result = postingStatus;
			return result;
		}

		public bool IsTableId() {
			bool result = isTableId;
			return result;
		}

		/// <summary>
		/// Selecting only count calls maps to CountOnly, count mixed with other columns maps to
		/// InlineCount, and no count maps to None.
		/// </summary>
		public string CountModeName() {
			string result;
			if (countMode == Hj.Page) {
				result = "InlineCount";
			} else if (countMode == Hj.InlinePage) {
				result = "CountOnly";
			} else {
				result = "None";
			}
			return result;
		}

		public ObjectList ChildTableList() {
			ObjectList result = childTableList;
			return result;
		}

		public void SetTableName(string name) {
			tableName = name;
		}

		public void SetTable(TableColumns tableDefinition) {
			table = tableDefinition;
		}

		/// <summary>
		/// A null mode is ignored and the previous one kept; ResolveSelectColumns may also change
		/// this field later.
		/// </summary>
		public void SetSelectMode(string mode) {
			if (mode != null) {
				selectMode = mode;
				return;
			}
		}

		public void SetVersion(double value) {
			version = value;
		}

		public void SetPropertyMode(bool value) {
			propertyMode = value;
		}

		/// <summary>
		/// An empty format falls back to XML; the only other value AddNameValuePairs tells apart is
		/// JSON.
		/// </summary>
		public void SetCustomFieldFormat(string format) {
			customFieldFormat = (TextHelper.IsEmpty(format) ? "XML" : format);
		}

		public void SetAggregateColumns(string columns) {
			aggregateColumns = columns;
		}

		public void SetChildTables(string tables) {
			childTables = tables;
		}

		public void SetChildKeys(string keys) {
			childKeys = keys;
		}

		public void SetPreserveWhitespace(bool value) {
			preserveWhitespace = value;
		}

		public void SetIndexedPrefixes(string prefixes) {
			indexedPrefixes = prefixes;
		}

		/// <summary>
		/// Adds the fixed key columns, then the select name of each listed aggregate column; the
		/// result of table.Column is used directly, so every listed name has to be known to the
		/// table.
		/// </summary>
		private void AppendKeyColumns(string columns) {
			selectColumns += ",ListID,TxnID,EditSequence,";

			if (!TextHelper.IsEmpty(columns)) {
				string[] names = TextHelper.SplitCommaList(columns, true);

				foreach (string name in names) {
					selectColumns += "," + table.Column(name).OtherValue("other:selectcolumnname");
				}
			}
		}

		/// <summary>
		/// A count call with no other column gives InlinePage, and a count beside other columns
		/// gives Page; with no count the mode is left as it was. The check needs a FunctionCall
		/// node and ignores case.
		/// </summary>
		private void DetectCountMode(SelectStatement query) {
			bool hasCount = false;
			bool hasOther = false;

			foreach (ColumnItem column in query.Columns().Items()) {
				if (column is FunctionCall && TextHelper.EqualsIgnoreCase(column.Name(), "count")) {
					hasCount = true;
				} else {
					hasOther = true;
				}
			}

			if (hasCount && !hasOther) {
				countMode = Hj.InlinePage;
			} else if (hasCount) {
				countMode = Hj.Page;
			}
		}

		/// <summary>
		/// Writes the values assigned in an insert or update into the request in the table's
		/// ordinal order. A '#n' suffix selects repeat index n-1, and a column the table does not
		/// contain is skipped.
		/// </summary>
		private void AddPropertyValues(SelectStatement query, AttributeBag request) {
			string[] aggregates = new string[1] {
				""
			}
			;

			if (!TextHelper.IsEmpty(aggregateColumns)) {
				aggregates = TextHelper.Split(aggregateColumns, ",");
			}

			string[] prefixes = new string[1] {
				""
			}
			;

			if (!TextHelper.IsEmpty(indexedPrefixes)) {
				prefixes = TextHelper.Split(indexedPrefixes, ",");
			}

			SqlList<ColumnItem> ordered = new SqlList<ColumnItem>();
			TextAppender positions = new TextAppender();

			// Each entry is 'ordinal:queryIndex'; a column at ordinal 5 in query slot 0 gives
			// '5:0'.
			for (int i = 0; i < query.Columns().Count(); i++) {
				ColumnItem column = query.Columns().ItemAt(i);
				string name = column.Name();
				name = ((name.IndexOf('#') > 0) ? StringParts.Between(name, 0, name.IndexOf('#')) : name);
				positions.Append(table.Column(name).OrdinalPosition()).Append(':').Append(i)
					.Append(',');
			}

			// Drops the trailing comma so the split yields no empty entry.
			positions.SetLength(positions.Length() - 1);
			string[] entries = TextHelper.Split(positions.ToString(), ',');

			// Swap sort on the ordinal part: '5:0,2:1' becomes '2:1,5:0', so the column in query
			// slot 1 is written first.
			for (int i = 0; i < entries.Length; i++) {
				for (int j = i + 1; j < entries.Length; j++) {
					if (TextHelper.ToInt(entries[i].Substring(0, entries[i].IndexOf(':'))) > TextHelper.ToInt(entries[j].Substring(0, entries[j].IndexOf(':')))) {
						string swap = entries[i];
						entries[i] = entries[j];
						entries[j] = swap;
					}
				}
			}

			string[] sorted = entries;

			foreach (string entry in sorted) {
				ordered.Add(query.Columns().ItemAt(TextHelper.ToInt(TextHelper.Split(entry, ":")[1])));
			}

			foreach (ColumnItem item in ordered.Items()) {
				string columnName = item.Name();
				int index = 0;

				// Only an integer suffix after a '#' that is neither first nor last counts:
				// 'Line#3' gives index 2 and column 'Line', while 'Line#x' keeps the full name and
				// index 0.
				if (columnName.IndexOf('#') > 0 && columnName.IndexOf('#') < columnName.Length - 1) {
					string suffix = StringParts.From(columnName, columnName.IndexOf('#') + 1);

					if (TextHelper.IsInteger(suffix)) {
						index = TextHelper.ToInt(suffix) - 1;
						columnName = StringParts.Between(columnName, 0, columnName.IndexOf('#'));
					}
				}

				if (!table.Contains(columnName)) {
					continue;
				}

				string value = "";
				// A SQL NULL, and a value that cannot be read or formatted, both become an empty
				// string.
				try {
					SqlValue literal = item.AssignedValue();

					if (literal.Kind() != ValueKind.NULL) {
						value = literal.Format("", System.Globalization.CultureInfo.InvariantCulture);
					}
				} catch (Exception) {
				}

				// In plain mode the value is stored under the column's identifier at the repeat
				// index, and the property steps below are skipped.
				if (!propertyMode) {
					request.SetAt(TextHelper.ToIdentifier(columnName), value, index);

					continue;
				}

				string property = table.PropertyOf(columnName);
				string propertyType = GetPropertyType(table.DataTypeOf(columnName));

				// A column listed in aggregateColumns gets type aggregate, and if its name ends in
				// Aggregate, that word in its property is replaced with Ret.
				for (int i = 0; i < aggregates.Length; i++) {
					if (aggregates[i].Equals(columnName)) {
						propertyType = "aggregate";

						if (columnName.EndsWith("Aggregate")) {
							property = ExecutorBase.ReplaceFirst(property, "Aggregate", "Ret");
						}
					}
				}

				// The first matching prefix gets the one-based repeat number inserted after it, so
				// prefix 'Line' with index 1 becomes 'Line#2' in the property.
				for (int i = 0; i < prefixes.Length; i++) {
					string prefix = prefixes[i];

					if (columnName.StartsWith(prefix)) {
						property = ExecutorBase.ReplaceFirst(property, prefix, prefix + "#" + (index + 1).ToString());

						break;
					}
				}

				request.Set("property#", property);
				request.Set("propertytype#", propertyType);

				// Date and datetime values are converted by the ExecutorBase formatters; every
				// other type is passed on as text.
				if (propertyType.Equals("date")) {
					request.Set("propertyvalue#", ExecutorBase.QbxmlDate(value));
				} else if (propertyType.Equals("datetime")) {
					request.Set("propertyvalue#", ExecutorBase.QbxmlDateTime(value));
				} else {
					request.Set("propertyvalue#", value);
				}
			}
		}

		/// <summary>
		/// Returns an empty list when no table is set. A '*' anywhere discards the names gathered
		/// so far and switches to select-all; otherwise WHERE columns that resolve through
		/// FindColumn are added, so filtered columns are fetched too.
		/// </summary>
		private string BuildSelectColumns(SelectStatement query) {
			WalkableList<string> names = new WalkableList<string>();
			bool selectAll = false;
			string result = "";

			if (table != null) {
				foreach (ColumnItem item in query.Columns().Items()) {
					if (item is AllColumns) {
						names.Clear();
						selectAll = true;

						break;
					}

					CollectColumnNames(names, item);
				}

				if (!selectAll) {
					foreach (string name in query.FilterColumns()) {
						if (FindColumn(name) != null) {
							CollectColumnNames(names, new ColumnReference(name));
						}
					}
				}

				result = ResolveSelectColumns(query, names, selectAll);
			}

			return result;
		}

		/// <summary>
		/// Collects lower-cased column names from references, from function arguments and from both
		/// sides of arithmetic, recursing into nesting; duplicates are skipped and literals add
		/// nothing. A negated expression's inner part is read as arithmetic.
		/// </summary>
		private void CollectColumnNames(WalkableList<string> names, SqlExpression expression) {
			if (!(expression is AllColumns)) {
				if (expression is ColumnReference) {
					ColumnReference column = (ColumnReference)expression;

					if (!names.Contains(column.Name().ToLower())) {
						names.Add(column.Name().ToLower());
					}
				} else if (expression is FunctionCall) {
					FunctionCall function = (FunctionCall)expression;

					foreach (SqlExpression item in function.Arguments().Items()) {
						CollectColumnNames(names, item);
					}
				} else if (expression is NegatedExpression || expression is ArithmeticExpression) {
					ArithmeticExpression operation = null;

					if (expression is ArithmeticExpression) {
						operation = (ArithmeticExpression)expression;
					} else if (expression is NegatedExpression) {
						operation = (ArithmeticExpression)((NegatedExpression)expression).Inner();
					}

					CollectColumnNames(names, operation.Left());
					CollectColumnNames(names, operation.Right());
				}
			}
		}

		private string ResolveSelectColumns(SelectStatement query, WalkableList<string> names, bool selectAll) {
			WalkableList<string> selected = new WalkableList<string>();

			// Tables whose name ends in shippingaddresses default to individual-column mode when
			// no mode was set, and the field keeps that value afterwards.
			if (selectMode.Equals("")) {
				string queryTable = query.TableName();

				if (queryTable.EndsWith("shippingaddresses")) {
					selectMode = "selectindividualcolumns";
				}
			}

			// Named columns are resolved and added unless they are pseudo columns. With
			// select-all, every non-pseudo table column is listed only in individual-column mode;
			// in any other mode the result is empty.
			if (!selectAll) {
				foreach (string item in names.Walk()) {
					ColumnInfo column = FindColumn(item);

					if (!column.IsPseudoColumn()) {
						AddSelectColumn(column, version, selected);
					}
				}
			} else if (selectAll && StringParts.EqualsIgnoreCase(selectMode, "selectindividualcolumns")) {
				for (int i = 0; i < table.Count(); i++) {
					ColumnInfo column = table.ColumnAt(i);

					if (!column.IsPseudoColumn()) {
						AddSelectColumn(column, version, selected);
					}
				}
			}

			TextAppender builder = new TextAppender();

			// Joins the names with commas and no trailing separator.
			foreach (string item in selected.Walk()) {
				builder.Append(builder.Length() > 0 ? ("," + item) : item);
			}

			string result = builder.ToString();

			return result;
		}

		/// <summary>
		/// Skips the column when the builder's version is below the column's required version,
		/// which is 1.0 when no value is set. A select name containing a comma is split into
		/// several names, each added only once.
		/// </summary>
		private void AddSelectColumn(ColumnInfo column, double currentVersion, WalkableList<string> selected) {
			string text = column.OtherValue("other:selectcolumnname");
			double requiredVersion = 1.0;

			if (!TextHelper.IsEmpty(column.OtherValue(""))) {
				requiredVersion = TextHelper.ToDouble(column.OtherValue(""), 1.0, System.Globalization.CultureInfo.InvariantCulture);
			}

			if (!(currentVersion >= requiredVersion)) {
				return;
			}

			if (!TextHelper.IsEmpty(text)) {
				if (text.IndexOf(',') > 0) {
					string[] parts = TextHelper.SplitCommaList(text, true);

					foreach (string part in parts) {
						if (!selected.Contains(part)) {
							selected.Add(part);
						}
					}
				} else if (!selected.Contains(text)) {
					selected.Add(text);
				}
			}
		}

		/// <summary>
		/// Without a WHERE clause every filter field keeps its default.
		/// </summary>
		private void ApplyCriteria(SelectStatement query, bool passThrough, AttributeBag request) {
			if (query.Where() != null) {
				ApplyCriterion(query.Where(), passThrough, request);
			}
		}

		/// <summary>
		/// Walks AND trees depth-first. OR and any other logical operator, and any comparison that
		/// is not between a column and a literal or IN list, add nothing.
		/// </summary>
		private void ApplyCriterion(SqlExpression expression, bool passThrough, AttributeBag request) {
			if (expression is LogicalExpression) {
				LogicalExpression logical = (LogicalExpression)expression;
				LogicalOperator logicalOp = logical.Operator();

				if (logicalOp == LogicalOperator.AND) {
					ApplyCriterion(logical.Left(), passThrough, request);
					ApplyCriterion(logical.Right(), passThrough, request);

					return;
				}
			} else if (expression is ComparisonExpression) {
				ComparisonExpression comparison = (ComparisonExpression)expression;

				if ((comparison.Left() is ColumnReference && (comparison.Right() is Literal || (comparison.Operator() == ComparisonOperator.IN && comparison.Right() is ValueList))) || ((comparison.Left() is Literal || (comparison.Operator() == ComparisonOperator.IN && comparison.Left() is ValueList)) && comparison.Right() is ColumnReference)) {
					string column = "";
					string value = "";
					ComparisonOperator op = comparison.Operator();

					// When the literal is on the left, the operator is mirrored so the rest reads
					// column, operator, value: 5 < balance becomes balance > 5. IN lists are
					// joined into one comma string.
					if (comparison.Left() is ColumnReference) {
						column = ((ColumnReference)comparison.Left()).Name();
						value = ((comparison.Right() is ValueList) ? JoinValues(((ValueList)comparison.Right()).Items()) : ((Literal)comparison.Right()).Value().Format(""));
					} else {
						column = ((ColumnReference)comparison.Right()).Name();
						value = ((comparison.Left() is ValueList) ? JoinValues(((ValueList)comparison.Left()).Items()) : ((Literal)comparison.Left()).Value().Format(""));

						if (op == ComparisonOperator.LESS_THAN) {
							op = ComparisonOperator.GREATER_THAN;
						} else if (op == ComparisonOperator.GREATER_THAN) {
							op = ComparisonOperator.LESS_THAN;
						} else if (op == ComparisonOperator.LESS_THAN_OR_EQUAL_TO) {
							op = ComparisonOperator.GREATER_THAN_OR_EQUAL_TO;
						} else if (op == ComparisonOperator.GREATER_THAN_OR_EQUAL_TO) {
							op = ComparisonOperator.LESS_THAN_OR_EQUAL_TO;
						}
					}

					// Tested first: when a request is given, pass-through sends every comparison
					// there and classname or classid equality always goes there, so classid = x
					// never reaches classValue in that case.
					if (request != null && (passThrough || ((TextHelper.EqualsIgnoreCase(column, "classname") || TextHelper.EqualsIgnoreCase(column, "classid")) && op == ComparisonOperator.EQUAL_TO))) {
						request.Set(column, value);
					} else if ((StringParts.EqualsIgnoreCase(column, "id") || StringParts.EqualsIgnoreCase(column, tableName + "id")) && op == ComparisonOperator.EQUAL_TO) {
						if (!TextHelper.EqualsIgnoreCase(tableName, "ReceivePaymentToDeposit")) {
							recordId = value;
							isTableId = StringParts.EqualsIgnoreCase(column, tableName + "id");
						}
					} else if (StringParts.EqualsIgnoreCase(column, "timemodified")) {
						if (op == ComparisonOperator.GREATER_THAN_OR_EQUAL_TO || op == ComparisonOperator.GREATER_THAN) {
							if (op == ComparisonOperator.GREATER_THAN) {
								DateValue time = DateValue.Parse(value);
								time.AddSeconds(1);
								value = time.Format("");
							}

							modifiedFrom = value;
						} else if (op == ComparisonOperator.LESS_THAN_OR_EQUAL_TO || op == ComparisonOperator.LESS_THAN) {
							if (op == ComparisonOperator.LESS_THAN) {
								DateValue time = DateValue.Parse(value);
								time.AddSeconds(-1);
								value = time.Format("");
							}

							modifiedTo = value;
						}
					} else if (StringParts.EqualsIgnoreCase(column, "date") || StringParts.EqualsIgnoreCase(column, "txndate")) {
						if (op == ComparisonOperator.GREATER_THAN_OR_EQUAL_TO) {
							dateFrom = value;
						} else if (op == ComparisonOperator.GREATER_THAN) {
							DateValue date = DateValue.Parse(value);
							date.AddDays(1);
							dateFrom = date.Format("yyyy-MM-dd");
						} else if (op == ComparisonOperator.LESS_THAN_OR_EQUAL_TO) {
							dateTo = value;
						} else if (op == ComparisonOperator.LESS_THAN) {
							DateValue date = DateValue.Parse(value);
							date.AddDays(-1);
							dateTo = date.Format("yyyy-MM-dd");
						} else {
							dateFrom = value;
							dateTo = value;
						}
					} else if ((StringParts.EqualsIgnoreCase(column, "name") || StringParts.EqualsIgnoreCase(column, "fullname") || StringParts.EqualsIgnoreCase(column, "parentname") || StringParts.EqualsIgnoreCase(column, "Initial")) && (op == ComparisonOperator.EQUAL_TO || op == ComparisonOperator.LIKE)) {
						if (StringParts.EqualsIgnoreCase(column, "parentname")) {
							if (op == ComparisonOperator.EQUAL_TO) {
								nameMatch = "STARTSWITH";

								if (!value.EndsWith(":")) {
									value += ":";
								}
							}
						} else if (op == ComparisonOperator.EQUAL_TO) {
							nameMatch = "EXACT";
						} else if (op == ComparisonOperator.LIKE) {
							nameMatch = GetMatchCriterion(value);
							value = StripWildcards(value);
						}

						nameValue = value;
					} else if ((StringParts.EqualsIgnoreCase(column, "referencenumber") || StringParts.EqualsIgnoreCase(column, "refnumber")) && (op == ComparisonOperator.EQUAL_TO || op == ComparisonOperator.LIKE)) {
						if (op == ComparisonOperator.EQUAL_TO) {
							refNumberMatch = "EXACT";
						} else if (op == ComparisonOperator.LIKE) {
							refNumberMatch = GetMatchCriterion(value);
							value = StripWildcards(value);
						}

						refNumberValue = value;
					} else if (StringParts.EqualsIgnoreCase(column, "balance")) {
						if (op == ComparisonOperator.EQUAL_TO) {
							balanceExact = value;
						} else if (op == ComparisonOperator.GREATER_THAN || op == ComparisonOperator.GREATER_THAN_OR_EQUAL_TO) {
							balanceFrom = value;
						} else if (op == ComparisonOperator.LESS_THAN || op == ComparisonOperator.LESS_THAN_OR_EQUAL_TO) {
							balanceTo = value;
						}
					} else if ((StringParts.EqualsIgnoreCase(column, "entity") || StringParts.EqualsIgnoreCase(column, "entityid")) && (op == ComparisonOperator.EQUAL_TO || op == ComparisonOperator.LIKE)) {
						entityValue = GetFilterValue(column, value, "entity", "entityid", op);
						entityFilterType = GetFilterType(column, value, "entity", "entityid", op);
					} else if ((StringParts.EqualsIgnoreCase(column, "item") || StringParts.EqualsIgnoreCase(column, "itemid")) && (op == ComparisonOperator.EQUAL_TO || op == ComparisonOperator.LIKE)) {
						itemValue = GetFilterValue(column, value, "item", "itemid", op);
						itemFilterType = GetFilterType(column, value, "item", "itemid", op);
					} else if ((StringParts.EqualsIgnoreCase(column, "account") || StringParts.EqualsIgnoreCase(column, "accountid")) && (op == ComparisonOperator.EQUAL_TO || op == ComparisonOperator.LIKE)) {
						accountValue = GetFilterValue(column, value, "account", "accountid", op);
						accountFilterType = GetFilterType(column, value, "account", "accountid", op);
					} else if ((StringParts.EqualsIgnoreCase(column, "class") || StringParts.EqualsIgnoreCase(column, "classid")) && (op == ComparisonOperator.EQUAL_TO || op == ComparisonOperator.LIKE)) {
						classValue = GetFilterValue(column, value, "class", "classid", op);
						classFilterType = GetFilterType(column, value, "class", "classid", op);
					} else if (StringParts.EqualsIgnoreCase(column, "PaidStatus") && op == ComparisonOperator.EQUAL_TO) {
						if (value.Equals("1") || TextHelper.EqualsIgnoreCase(value, "true") || TextHelper.EqualsIgnoreCase(value, "t")) {
							paidStatus = "PAID";
						} else if (value.Equals("0") || TextHelper.EqualsIgnoreCase(value, "false") || TextHelper.EqualsIgnoreCase(value, "f")) {
							paidStatus = "UNPAID";
						}
					} else if (StringParts.EqualsIgnoreCase(column, "ActiveStatus") && op == ComparisonOperator.EQUAL_TO) {
						if (value.Equals("1") || TextHelper.EqualsIgnoreCase(value, "true") || TextHelper.EqualsIgnoreCase(value, "t")) {
							activeStatus = "ACTIVE";
						} else if (value.Equals("0") || TextHelper.EqualsIgnoreCase(value, "false") || TextHelper.EqualsIgnoreCase(value, "f")) {
							activeStatus = "INACTIVE";
						}
					} else if ((StringParts.EqualsIgnoreCase(column, "TxnDelType") || StringParts.EqualsIgnoreCase(column, "ListDelType")) && op == ComparisonOperator.EQUAL_TO) {
						deletedTypes.Append((deletedTypes.Length() > 0) ? ("," + value) : value);
					} else if (StringParts.EqualsIgnoreCase(column, "Type") && op == ComparisonOperator.EQUAL_TO) {
						types.Append((types.Length() > 0) ? ("," + value) : value);
					} else if (StringParts.EqualsIgnoreCase(column, "DetailLevel") && op == ComparisonOperator.EQUAL_TO) {
						detailLevel = value;
					} else if (request != null && TextHelper.EqualsIgnoreCase(request.Get("objecttype"), "transaction") && StringParts.EqualsIgnoreCase(column, "PostingStatus") && op == ComparisonOperator.EQUAL_TO) {
						postingStatus = value;
					}
				}
			}
		}

		/// <summary>
		/// '%x%' gives CONTAINS, '%x' gives ENDSWITH, 'x%' gives STARTSWITH and no wildcard gives
		/// EXACT; only the two ends are checked.
		/// </summary>
		private string GetMatchCriterion(string pattern) {
			string result = "EXACT";

			if (pattern.StartsWith("%") && pattern.EndsWith("%")) {
				result = "CONTAINS";
			} else if (pattern.StartsWith("%")) {
				result = "ENDSWITH";
			} else if (pattern.EndsWith("%")) {
				result = "STARTSWITH";
			} else {
				result = "EXACT";
			}

			return result;
		}

		/// <summary>
		/// Removes only the end % signs that GetMatchCriterion looked at; a % inside the text
		/// stays.
		/// </summary>
		private string StripWildcards(string pattern) {
			string result;

			if (pattern.StartsWith("%") && pattern.EndsWith("%")) {
				pattern = StringParts.Between(pattern, 1, pattern.Length - 1);
			} else if (pattern.StartsWith("%")) {
				pattern = StringParts.From(pattern, 1);
			} else if (pattern.EndsWith("%")) {
				pattern = StringParts.Between(pattern, 0, pattern.Length - 1);
			}

			result = pattern;

			return result;
		}

		/// <summary>
		/// Uses the same case analysis as GetFilterType, so the two must change together; 'X:%'
		/// yields X.
		/// </summary>
		private string GetFilterValue(string column, string value, string nameColumn, string idColumn, ComparisonOperator op) {
			string result = "";

			if (StringParts.EqualsIgnoreCase(column, nameColumn) && op == ComparisonOperator.EQUAL_TO) {
				result = value;
			} else if (StringParts.EqualsIgnoreCase(column, nameColumn) && op == ComparisonOperator.LIKE && value.EndsWith(":%")) {
				result = StringParts.Between(value, 0, value.Length - 2);
			} else if (StringParts.EqualsIgnoreCase(column, idColumn) && op == ComparisonOperator.EQUAL_TO) {
				result = value;
			}

			return result;
		}

		private string GetFilterType(string column, string value, string nameColumn, string idColumn, ComparisonOperator op) {
			string result = "";

			if (StringParts.EqualsIgnoreCase(column, nameColumn) && op == ComparisonOperator.EQUAL_TO) {
				result = "Name";
			} else if (StringParts.EqualsIgnoreCase(column, nameColumn) && op == ComparisonOperator.LIKE && value.EndsWith(":%")) {
				result = "NameWithChildren";
			} else if (StringParts.EqualsIgnoreCase(column, idColumn) && op == ComparisonOperator.EQUAL_TO) {
				result = "ID";
			}

			return result;
		}

		/// <summary>
		/// Strips a '#n' repeat suffix before the lookup, so 'Line#2' looks up 'Line'.
		/// </summary>
		private ColumnInfo FindColumn(string name) {
			ColumnInfo result;

			if (name.IndexOf('#') > 0) {
				name = StringParts.Between(name, 0, name.IndexOf('#'));
			}

			result = qB.ColumnOf(name, table);

			return result;
		}

		/// <summary>
		/// Reads one column's assigned content and writes each name and value under the
		/// '#'-suffixed keys. JSON content is read entry by entry from index 1, trimmed and
		/// stripped of surrounding quotes; any other format is parsed as XML.
		/// </summary>
		private void AddNameValuePairs(AttributeBag request, SelectStatement query, string columnName, string elementName, string nameKey, string valueKey, string format) {
			string content = qB.ColumnValue(query.Columns(), columnName);

			if (!TextHelper.IsEmpty(content)) {
				int count;
				int index;

				if (StringParts.EqualsIgnoreCase(format, "JSON")) {
					jR json = new jR();
					json.x(content);
					json.G("/json/");
					count = json.h();

					for (index = 1; index < count + 1; index++) {
						json.G("/json/[" + index + "]");
						string name = json.x();

						if (!TextHelper.IsEmpty(name)) {
							request.Set(nameKey + "#", Unquote(TextHelper.Trim(name)));
						}

						string value = json.M();

						if (TextHelper.IsEmpty(value)) {
							request.Set(valueKey + "#", "");
						} else {
							request.Set(valueKey + "#", Unquote(TextHelper.Trim(value)));
						}
					}

					return;
				}

				// Wrapping the content in Item lets a fragment with several elements load as one
				// document.
				PathXmlReader xml = new PathXmlReader();
				xml.Load("<Item>" + content + "</Item>");
				xml.MoveTo("/Item");
				count = xml.ChildCount();

				// An entry with an empty Name is skipped together with its Value. Any failure in
				// this XML loop becomes a code 500 error; the JSON branch above has no such
				// wrapping.
				try {
					for (index = 1; index < count + 1; index++) {
						xml.MoveTo("/Item/" + elementName + "[" + index + "]/Name");
						string name = xml.Text();

						if (!TextHelper.IsEmpty(name)) {
							request.Set(nameKey + "#", TextHelper.XmlUnescape(name));
						} else {
							continue;
						}

						xml.MoveTo("/Item/" + elementName + "[" + index + "]/Value");
						string value = xml.Text();

						if (TextHelper.IsEmpty(value)) {
							request.Set(valueKey + "#", "");
						} else {
							request.Set(valueKey + "#", TextHelper.XmlUnescape(value));
						}
					}
				} catch (Exception) {
					throw CodedErrors.Create("500", "The custom fields have an invalid format.");
				}
			}
		}

		/// <summary>
		/// Removes one pair of surrounding double quotes only when the text starts and ends with
		/// one, so '"a"' gives 'a'; any other text is returned unchanged.
		/// </summary>
		private string Unquote(string text) {
			string result;

			if (TextHelper.IsEmpty(text) || text.IndexOf('"') != 0 || text.LastIndexOf('"') != text.Length - 1) {
				result = text;
			} else {
				text = StringParts.Between(text, 1, text.Length - 1);
				result = text;
			}

			return result;
		}

		/// <summary>
		/// Runs only when aggregate columns and child tables are both set, and pairs them only when
		/// their counts match; childKeys is read at the same index, so it needs at least as many
		/// entries. Each child entry records every IsArray column keyed by its lower-cased name and
		/// is added to ChildTableList whether or not it has content.
		/// </summary>
		private void AddChildTables(SelectStatement query, AttributeBag request) {
			if (TextHelper.IsEmpty(aggregateColumns) || TextHelper.IsEmpty(childTables)) {
				return;
			}

			string deleteAbsentLines = "";
			string[] columns = TextHelper.Split(aggregateColumns, ",");
			string[] tables = TextHelper.Split(childTables, ",");
			string[] keys = TextHelper.Split(childKeys, ",");

			if (columns.Length >= 1 && columns.Length == tables.Length) {
				for (int i = 0; i < tables.Length; i++) {
					lae child = new lae();
					child.o = tables[i];
					child.W = columns[i];
					child.j = keys[i];

					for (int j = 0; j < table.Count(); j++) {
						ColumnInfo column = table.ColumnAt(j);
						string name = column.ColumnName();

						if (TextHelper.ToBoolean(column.OtherValue("IsArray"), false)) {
							child.dii.Put(name.ToLower(), name);
						}
					}

					string content = qB.ColumnValue(query.Columns(), child.W);

					// Only children with content are listed in deleteabsentlines, each followed by
					// a comma ('A,B,'), and their column is removed from the request once its rows
					// are copied.
					if (!TextHelper.IsEmpty(content)) {
						deleteAbsentLines = deleteAbsentLines + child.o + ",";
						AddChildRows(request, child.o, child.W, content, child.j);
						request.Remove(child.W);
					}

					childTableList.Add(child);
				}
			}

			// Set even when no child had content, in which case it is an empty string.
			request.Set("deleteabsentlines", deleteAbsentLines);
		}

		/// <summary>
		/// Copies each Row element's fields into the request at index row minus one. For a bulk
		/// parent, rows whose referencenumber differs from the parent's are skipped, and
		/// referencenumber itself is not copied.
		/// </summary>
		private void AddChildRows(AttributeBag request, string childTable, string columnName, string content, string keyColumn) {
			string referenceNumber = "";
			bool isParentBulk = TextHelper.ToBoolean(request.Get("isParentBulk"), false);

			if (isParentBulk) {
				referenceNumber = TextHelper.OrFallback(request.Get("referencenumber"), "");
			}

			PathXmlReader xml = new PathXmlReader();

			if (preserveWhitespace) {
				xml.Config("PreserveWhitespace=true");
			}

			// Content ending in #TEMP names a temp table, whose rows are turned into XML before
			// parsing.
			if (TextHelper.EndsWith(content, "#TEMP", true)) {
				content = LoadTempTable(childTable, content);
			}

			xml.Load(content);
			keyColumn = keyColumn.ToLower();
			string actionColumn = ExecutorBase.LineBehaviorInput(keyColumn);

			try {
				string root = "/" + childTable;
				xml.MoveTo(root);
				// Child counts plus one serve as exclusive bounds for the one-based XML paths.
				int rowCount = xml.ChildCount() + 1;

				for (int i = 1; i < rowCount; i++) {
					xml.MoveTo(root + "/Row[" + i + "]");
					int fieldCount = xml.ChildCount() + 1;
					bool hasKey = false;
					string rowReference = "";

					if (xml.HasPath(root + "/Row[" + i + "]/referencenumber")) {
						xml.MoveTo(root + "/Row[" + i + "]/referencenumber");
						rowReference = TextHelper.XmlUnescape(xml.Text());
					}

					// A skipped row still uses up its index, so the rows after it keep index i-1.
					if (!TextHelper.IsEmpty(referenceNumber) && !TextHelper.IsEmpty(rowReference) && !TextHelper.EqualsIgnoreCase(rowReference, referenceNumber)) {
						continue;
					}

					for (int j = 1; j < fieldCount; j++) {
						xml.MoveTo(root + "/Row[" + i + "]/[" + j + "]");

						if (!isParentBulk || (isParentBulk && !TextHelper.EqualsIgnoreCase("referencenumber", xml.ElementName()))) {
							request.SetAt(xml.ElementName(), TextHelper.XmlUnescape(xml.Text()), i - 1);
						}

						if (xml.ElementName().ToLower().Equals(keyColumn)) {
							hasKey = true;
						}
					}

					// When a line-behavior input exists for the key column, rows that carry the
					// key are marked UPDATE and the rest ADD.
					if (!actionColumn.Equals("")) {
						if (hasKey) {
							request.SetAt(actionColumn, "UPDATE", i - 1);
						} else {
							request.SetAt(actionColumn, "ADD", i - 1);
						}
					}
				}
			} catch (Exception) {
				// Any parse or navigation failure in the rows is reported as a code 500 error
				// naming the column.
				throw CodedErrors.Create("500", "The input for {0} could not be parsed.", columnName);
			}
		}

		/// <summary>
		/// Reads the temp table's rows through the connection's session and writes each field at
		/// /childTable/Row[i]/name; any failure is wrapped in OperationFailedException.
		/// </summary>
		private string LoadTempTable(string childTable, string tempTable) {
			XmlPathBuilder builder = new XmlPathBuilder();
			builder.SetDeclaration(false);
			AttributeBag[] rows;

			try {
				rows = TempTables.Rows(connection.GetSession(), tempTable, tempTable, "", true, true);

				for (int i = 0; i < rows.Length; i++) {
					AttributeBag row = rows[i];

					foreach (string name in row.Names()) {
						builder.Set("/" + childTable + "/Row[" + i + "]/" + name, row.Get(name));
					}
				}
			} catch (Exception ex) {
				throw new OperationFailedException(ex);
			}

			string result = builder.ToString();

			return result;
		}

		/// <summary>
		/// Maps numeric data type codes to property type names; any code not listed gives string.
		/// </summary>
		private static string GetPropertyType(int dataType) {
			string result = "string";

			if (dataType == 8) {
				result = "double";
			} else if (dataType == 7) {
				result = "decimal";
			} else if (dataType == 3) {
				result = "boolean";
			} else if (dataType == 17) {
				result = "time";
			} else if (dataType == 5) {
				result = "date";
			} else if (dataType == 6) {
				result = "datetime";
			} else if (dataType == 11) {
				result = "integer";
			} else if (dataType == 12) {
				result = "long";
			} else {
				result = "string";
			}

			return result;
		}

		/// <summary>
		/// Joins each item's formatted value with commas, so IN (1, 2, 3) gives '1,2,3'; an empty
		/// list gives an empty string.
		/// </summary>
		private string JoinValues(SqlExpression[] values) {
			TextAppender builder = new TextAppender();

			for (int i = 0; i < values.Length; i++) {
				builder.Append(values[i].Value().Format("")).Append(",");
			}

			if (builder.Length() > 0) {
				builder.SetLength(builder.Length() - 1);
			}

			return builder.ToString();
		}
	}
}
