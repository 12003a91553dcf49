/*
 * Prepares the request attributes for entity delete and property-change calls, then turns the rows
 * those calls return into output records. InitDelete must run first: it stores the operation, the
 * request and the entity name, object type and line key that every other method reads.
 * BuildUpdateProperties and PrepareChildTables clear the shared rows list, run a column query
 * through the operation, and use what rows then holds to map inputs onto property and child-row
 * attributes. The Write methods later walk rows as result records, writing each as one output
 * through tj and closing it with ei.
 */
using System;

namespace rqo150S
{
	
	internal class EntityChangeHelper
	{
		public EntityChangeHelper()
		{
		}
		
		/// <summary>
		/// Throws aHZ when aEr.Mh flags the entity name. It also throws when the object type is
		/// exactly "LineItem" and aEr.Mh flags the line key; any other object type may leave the
		/// line key unset.
		/// </summary>
		protected internal void InitDelete(aLH op)
		{
			this.operation = op;
			this.request = op.eu();
			aEr.UU(op.ej(), this.request, false);
			DDF.c(op, this.request);
			this.entityName = op.eA("entityname");
			bool check = !aEr.Mh(this.entityName);
			if (!check)
			{
				throw new aHZ("The name of the entity must be specified to perform a delete.");
			}
			this.objectType = op.eA("objecttype");
			this.lineKey = op.eA("linekey");
			check = !aEr.Mh(this.lineKey) || !this.objectType.Equals("LineItem");
			if (!check)
			{
				throw new aHZ("The line key must be specified if the object type is LineItem.");
			}
		}
		
		/// <summary>
		/// Needs InitDelete first, because it reads lineKey and writes into request.
		/// </summary>
		protected internal void SetLineBehaviors(aLH op, string behavior)
		{
			// maxCount becomes the largest value count of any input attribute, so every value
			// position gets a behavior slot. For example, if one input has 3 values, attr#1
			// through attr#3 are set.
			aVu inputs = op.ej();
			string[] names = inputs.ListAttrs();
			int maxCount = 0;
			int i = 0;
			while (i < names.Length)
			{
				bool larger = inputs.GetAttrCount(names[i]) > maxCount;
				if (larger)
				{
					maxCount = inputs.GetAttrCount(names[i]);
				}
				i++;
			}
			// Line keys that match none of the cases fall back to item_behavior here, while
			// GetBehaviorAttr returns "" for them.
			string attr = "item_behavior";
			bool match = this.lineKey.ToLower().Equals("itemlineid") || this.lineKey.ToLower().Equals("lineitemid");
			if (match)
			{
				attr = "item_behavior";
			}
			else
			{
				match = this.lineKey.ToLower().Equals("expenselineid");
				if (match)
				{
					attr = "expensebehavior";
				}
				else
				{
					match = this.lineKey.ToLower().Equals("appliedtorefid");
					if (match)
					{
						attr = "appliedto_behavior";
					}
					else
					{
						match = this.lineKey.ToLower().Equals("earningsid");
						if (match)
						{
							attr = "earningsbehavior";
						}
						else
						{
							match = this.lineKey.ToLower().Equals("lineid");
							if (match)
							{
								attr = "linebehavior";
							}
							else
							{
								match = this.lineKey.ToLower().Equals("shiptoname");
								if (match)
								{
									attr = "shiptobehavior";
								}
								else
								{
									match = this.lineKey.ToLower().Equals("noteid");
									if (match)
									{
										attr = "notebehavior";
									}
								}
							}
						}
					}
				}
			}
			i = 0;
			while (i < maxCount)
			{
				this.request.SetAttr(attr + "#" + (i + 1), behavior);
				i++;
			}
		}
		
		/// <summary>
		/// Matching ignores case because the key is lowercased first. A key outside the listed ones
		/// returns "", which ParseChildRows reads as "set no behavior".
		/// </summary>
		protected internal string GetBehaviorAttr(string key)
		{
			string attr = "";
			bool match = key.ToLower().Equals("itemlineid") || key.ToLower().Equals("lineitemid");
			if (match)
			{
				attr = "item_behavior";
			}
			else
			{
				match = key.ToLower().Equals("expenselineid");
				if (match)
				{
					attr = "expensebehavior";
				}
				else
				{
					match = key.ToLower().Equals("appliedtorefid");
					if (match)
					{
						attr = "appliedto_behavior";
					}
					else
					{
						match = key.ToLower().Equals("earningsid");
						if (match)
						{
							attr = "earningsbehavior";
						}
						else
						{
							match = key.ToLower().Equals("lineid");
							if (match)
							{
								attr = "linebehavior";
							}
							else
							{
								match = key.ToLower().Equals("shiptoname");
								if (match)
								{
									attr = "shiptobehavior";
								}
								else
								{
									match = key.ToLower().Equals("noteid");
									if (match)
									{
										attr = "notebehavior";
									}
								}
							}
						}
					}
				}
			}
			string result;
			return result = attr;
		}
		
		/// <summary>
		/// The first piece that aEr.Qe returns for the "|" separator becomes id. A second piece,
		/// when there is one, becomes lineId and is set under the line key. This reads the id|line
		/// form that WriteLineResults and WriteLineItemRows write to qb:id and id.
		/// </summary>
		protected internal void SetDeleteId(string value)
		{
			string[] parts = aEr.Qe(value, "|");
			this.request.SetAttr("id", parts[0]);
			bool hasLine = parts.Length > 1;
			if (hasLine)
			{
				this.lineId = parts[1];
				this.request.SetAttr(this.lineKey, this.lineId);
			}
		}
		
		/// <summary>
		/// An explicit listtype input overrides the object type. Otherwise only "List" stays as it
		/// is, and every other object type is sent as "Txn".
		/// </summary>
		protected internal void BuildUpdateProperties(aLH op, aDM context)
		{
			bool check = aEr.Mh(this.operation.eA("listtype"));
			if (check)
			{
				bool isList = this.objectType.Equals("List");
				if (isList)
				{
					this.request.SetAttr("objecttype", "List");
				}
				else
				{
					this.request.SetAttr("objecttype", "Txn");
				}
			}
			else
			{
				this.request.SetAttr("objecttype", this.operation.eA("listtype"));
			}
			this.request.SetAttr("objectname", this.entityName);

			aNg language = (aNg)op.ew("language.service");
			aVu query = language.ee("_query");
			string table = query.GetAttr("table");
			// rows is cleared so that, after the query below, it holds only this entity table's
			// column descriptions.
			this.rows.Clear();
			aVu queryRequest = op.eu();
			queryRequest.SetAttr("query:table", table);
			// Queries the table named by the language service's _query settings, using the
			// operation's connection object.
			queryRequest.SetAttr("connectionobject", DDF.d(this.operation));
			((aLE)this.operation).DO(new aMJ(), queryRequest, context);
			aVu inputs = op.ej();
			// Names in qbcollections are prefixes of repeating column groups. They receive a
			// 1-based position, so the value at index 0 of "Line..." becomes "Line#1...".
			aQx collections = new aQx();
			int z = 0;
			while (z < inputs.GetAttrCount("qbcollections"))
			{
				collections.Add(inputs.GetAttr("qbcollections", z));
				z++;
			}
			// With no aggregatecolumns input, a single "" entry stands in, and no real column name
			// is equal to it.
			string[] defaults = new string[1];
			defaults[0] = "";
			string[] aggregates = defaults;
			check = aEr.Mh(op.eA("aggregatecolumns"));
			if (!check)
			{
				aggregates = aEr.Qe(op.eA("aggregatecolumns"), ",");
			}
			int col = 0;
			while (col < this.rows.q())
			{
				aoB column = (aoB)this.rows.Y(col);
				string columnName = column.o("columnname");
				string readOnly = column.o("isreadonly");
				string dataType = column.o("datatype");
				columnName = this.ReplaceText(columnName, "#", "");
				// A column is sent only when the input has values for it and its isreadonly flag
				// reads "false" in any case. Columns that are read-only, or have no flag, are
				// skipped.
				check = inputs.GetAttrCount(columnName) == 0 || aEr.Mh(readOnly) || !readOnly.ToLower().Equals("false");
				if (!check)
				{
					for (int index = 0; index < inputs.GetAttrCount(columnName); index++)
					{
						string property = columnName;
						z = 0;
						while (z < aggregates.Length)
						{
							// A column listed in aggregatecolumns is sent with type "aggregate". A
							// name ending in "Aggregate" goes through ReplaceText to swap that
							// suffix for "Ret".
							check = !aggregates[z].Equals(columnName);
							if (!check)
							{
								dataType = "aggregate";
								check = !columnName.EndsWith("Aggregate");
								if (!check)
								{
									property = this.ReplaceText(columnName, "Aggregate", "Ret");
								}
							}
							z++;
						}
						z = 0;
						// Only the first matching collection prefix is applied, because the loop
						// breaks on it.
						while (z < collections.q())
						{
							string collection = (string)collections.Y(z);
							check = !columnName.StartsWith(collection);
							if (!check)
							{
								property = this.ReplaceText(columnName, collection, collection + "#" + (index + 1));
								break;
							}
							z++;
						}
						string value = inputs.GetAttr(columnName, index);
						// The three "#" attributes are set together for every value, so property,
						// type and value stay in step.
						this.request.SetAttr("property#", property);
						this.request.SetAttr("propertytype#", dataType);
						// Date values go out as yyyy-MM-dd and datetime values in the date
						// parser's default aD form. Every other type is passed through unchanged.
						check = !dataType.Equals("date");
						if (!check)
						{
							this.request.SetAttr("propertyvalue#", this.FormatDate(value));
						}
						else
						{
							check = !dataType.Equals("datetime");
							if (!check)
							{
								this.request.SetAttr("propertyvalue#", this.FormatDateTime(value));
							}
							else
							{
								this.request.SetAttr("propertyvalue#", value);
							}
						}
					}
				}
				col++;
			}
		}
		
		/// <summary>
		/// Writes one output per entry in rows. Each output gets a copy of the row's data, the
		/// fixed outputs and any custom fields, and for List objects the row's listid is also
		/// written under qb:id.
		/// </summary>
		public void WriteQueryResults()
		{
			string[] outputNames = this.fixedOutputs.ListAttrs();
			string[] renames = new string[0];
			bool check = aEr.Mh(this.operation.eA("renameoutputs"));
			if (!check)
			{
				// renameoutputs holds source,target pairs, read two at a time: the value at
				// renames[k] is copied to the output named renames[k+1].
				renames = aEr.QO(this.operation.eA("renameoutputs"), ',');
			}
			aNV language = (aNV)this.operation.ew("language.service");
			aVu connection = language.ee("_connection");
			// The connection's DDF.S setting picks between JSON and XML custom fields. DDF.csu is
			// used when aEr.Mh flags that setting.
			string format = connection.GetAttr(DDF.S);
			check = !aEr.Mh(format);
			if (!check)
			{
				format = DDF.csu;
			}
			int rowIndex = 0;
			while (rowIndex < this.rows.q())
			{
				aoB row = (aoB)this.rows.Y(rowIndex);
				aoB output = ((aVZ)this.operation.eR()).G();
				output.l(row.s());
				int i = 0;
				while (i < outputNames.Length)
				{
					this.operation.tj(outputNames[i], this.fixedOutputs.GetAttr(outputNames[i]));
					i++;
				}
				check = aEr.Mh(output.h("customfield_name", 1));
				if (!check)
				{
					this.WriteCustomFields(output, "customfield_name", format);
				}
				check = !this.objectType.Equals("List");
				if (!check)
				{
					string listId = output.o("listid");
					check = aEr.Mh(listId);
					if (!check)
					{
						this.operation.tj("qb:id", listId);
					}
				}
				else
				{
					check = !this.objectType.Equals("Transaction");
					if (!check)
					{
						string txnId = output.o("txnid");
						check = aEr.Mh(txnId);
						if (!check)
						{
							this.operation.tj("qb:id", txnId);
						}
					}
				}
				for (int k = 0; k < renames.Length; k += 2)
				{
					this.operation.tj(renames[k + 1], this.operation.eR().GetAttr(renames[k]));
				}
				this.operation.ei();
				rowIndex++;
			}
		}
		
		/// <summary>
		/// Turns each result row into one output. Scalar qb:* attributes become plain columns, and
		/// list attributes of each child table are gathered into an XML block of &lt;Row&gt;
		/// elements under the child's column name.
		/// </summary>
		public void WriteAggregateResults()
		{
			string[] outputNames = this.fixedOutputs.ListAttrs();
			// listColumns holds "qb:" plus each ListColumns key of every child table. These are
			// the lowercased column names that PrepareChildTables marked as lists.
			aQu<string> listColumns = new aQu<string>();
			int childCount = this.childTables.q();
			int k = 0;
			while (k < childCount)
			{
				EntityChangeHelper.ChildTable child = (EntityChangeHelper.ChildTable)this.childTables.Y(k);
				aFa keys = child.ListColumns.d();
				while (keys.Ot())
				{
					listColumns.Add("qb:" + (string)keys.Ov());
				}
				k++;
			}
			int rowIndex = 0;
			while (rowIndex < this.rows.q())
			{
				aoB row = (aoB)this.rows.Y(rowIndex);
				aNV language = (aNV)this.operation.ew("language.service");
				aVu connection = language.ee("_connection");
				string format = connection.GetAttr(DDF.S);
				bool check = !aEr.Mh(format);
				if (!check)
				{
					format = DDF.csu;
				}
				// maxCount is the largest value that row.Y reports for any qb:* attribute of this
				// row. It sets how many child <Row> blocks can be built.
				aQx attrNames = row.h("qb:*");
				int maxCount = 0;
				int i = 0;
				while (i < attrNames.q())
				{
					check = row.Y((string)attrNames.m(i)) > maxCount;
					if (!check)
					{
					}
					else
					{
						maxCount = row.Y((string)attrNames.m(i));
					}
					i++;
				}
				i = 0;
				while (i < outputNames.Length)
				{
					this.operation.tj(outputNames[i], this.fixedOutputs.GetAttr(outputNames[i]));
					i++;
				}
				int attrCount = attrNames.q();
				i = 0;
				while (i < attrCount)
				{
					string attrName = (string)attrNames.m(i);
					// List columns are skipped here and written only inside the child table XML
					// below.
					check = !listColumns.Contains(attrName);
					if (!check)
					{
						i++;
						continue;
					}
					check = !this.objectType.Equals("List");
					if (!check)
					{
						check = !attrName.Equals("qb:listid");
						if (!check)
						{
							this.operation.tj("id", row.o(attrName));
						}
					}
					else
					{
						check = !this.objectType.Equals("Transaction");
						if (!check)
						{
							check = !attrName.Equals("qb:txnid");
							if (!check)
							{
								this.operation.tj("id", row.o(attrName));
							}
						}
					}
					// The output name is taken from aFu.o with the length of the "qb:" prefix, and
					// the first value is used.
					int prefixLength = "qb:".Length;
					check = !attrName.Equals("qb:customfield_name");
					if (!check)
					{
						this.WriteCustomFields(row, attrName, format);
					}
					else
					{
						this.operation.tj(aFu.o(attrName, prefixLength), row.h(attrName, 1));
					}
					i++;
				}
				int columnCount = listColumns.l();
				int index = 1;
				// For each position 1..maxCount, every list column holding a value at that
				// position adds one element to its child's current row. The ListColumns lookup
				// restores the column's original casing for the element name.
				while (index <= maxCount)
				{
					i = 0;
					while (i < columnCount)
					{
						string attrName = listColumns.o(i);
						int prefixLength = "qb:".Length;
						check = row.Y(attrName) >= index;
						if (!check)
						{
							i++;
							continue;
						}
						string value = row.h(attrName, index);
						check = aEr.Mh(value);
						if (!check)
						{
							string columnName = aFu.o(attrName, prefixLength);
							k = 0;
							while (k < childCount)
							{
								EntityChangeHelper.ChildTable child = (EntityChangeHelper.ChildTable)this.childTables.Y(k);
								check = !child.ListColumns.ContainsKey(columnName);
								if (!check)
								{
									columnName = (string)child.ListColumns.K(columnName);
									this.AppendElement(child.RowBuilder, columnName, value);
									break;
								}
								k++;
							}
						}
						i++;
					}
					k = 0;
					while (k < childCount)
					{
						EntityChangeHelper.ChildTable child = (EntityChangeHelper.ChildTable)this.childTables.Y(k);
						// A child gets a <Row> block for this position only if some element was
						// added. RowBuilder.h(0) is then called before the next position.
						check = child.RowBuilder.Y() > 0;
						if (check)
						{
							child.RowsBuilder.OL("  <Row>\r\n" + child.RowBuilder + "  </Row>\r\n");
							child.RowBuilder.h(0);
						}
						k++;
					}
					index++;
				}
				k = 0;
				while (k < childCount)
				{
					EntityChangeHelper.ChildTable child = (EntityChangeHelper.ChildTable)this.childTables.Y(k);
					check = child.RowsBuilder.Y() > 0;
					if (check)
					{
						// The finished block is wrapped in an element named after the child table,
						// and RowsBuilder.h(0) is called before the next result row.
						this.operation.tj(child.ColumnName, "<" + child.TableName + ">\r\n" + child.RowsBuilder.ToString() + "</" + child.TableName + ">");
						child.RowsBuilder.h(0);
					}
					k++;
				}
				this.operation.ei();
				rowIndex++;
			}
		}
		
		/// <summary>
		/// Writes the rows whose line key column equals lineId, or every row when lineId is "".
		/// With lastOnly set, only the last row is checked. Returns rows@next, but only if no
		/// matched row produced an output.
		/// </summary>
		public string WriteLineResults(string lineKeyColumn, bool lastOnly)
		{
			aNV language = (aNV)this.operation.ew("language.service");
			aVu connection = language.ee("_connection");
			string format = connection.GetAttr(DDF.S);
			bool check = !aEr.Mh(format);
			if (!check)
			{
				format = DDF.csu;
			}
			string next = "";
			bool found = false;
			string[] outputNames = this.fixedOutputs.ListAttrs();
			int i = 0;
			check = !lastOnly || !(this.rows.q() > 0);
			if (!check)
			{
				i = this.rows.q() - 1;
			}
			while (i < this.rows.q())
			{
				aoB row = (aoB)this.rows.Y(i);
				check = this.lineId.Equals("") || row.o(lineKeyColumn).Equals(this.lineId);
				if (!check)
				{
				}
				else
				{
					aoB output = ((aVZ)this.operation.eR()).G();
					output.l(row.s());
					for (int k = 0; k < outputNames.Length; k++)
					{
						this.operation.tj(outputNames[k], this.fixedOutputs.GetAttr(outputNames[k]));
					}
					// The id column is the first of id, txnid and listid that aEr.Mh does not
					// flag, in that order.
					string idColumn = "";
					check = aEr.Mh(output.o("id"));
					if (!check)
					{
						idColumn = "id";
					}
					else
					{
						check = aEr.Mh(output.o("txnid"));
						if (!check)
						{
							idColumn = "txnid";
						}
						else
						{
							check = aEr.Mh(output.o("listid"));
							if (!check)
							{
								idColumn = "listid";
							}
						}
					}
					// When both the id and the line key value are present, qb:id is written as
					// id|line, which SetDeleteId later splits. The entity-specific prefix from
					// GetIdPrefix names a second id output, such as BillPaymentid for
					// BillPaymentCheck.
					check = aEr.Mh(idColumn) || aEr.Mh(lineKeyColumn) || aEr.Mh(output.o(lineKeyColumn));
					if (!check)
					{
						string prefix = this.GetIdPrefix();
						this.operation.tj(prefix + "id", output.o(idColumn));
						this.operation.tj("qb:id", output.o(idColumn) + "|" + output.o(lineKeyColumn));
					}
					check = aEr.Mh(output.h("customfield_name", 1));
					if (!check)
					{
						this.WriteCustomFields(row, "customfield_name", format);
					}
					// A row is written out only when it has an id. A later row with an id resets
					// next to "", so a next page marker seen earlier is dropped once any row is
					// written.
					check = aEr.Mh(output.o(idColumn));
					if (!check)
					{
						this.operation.ei();
						next = "";
						found = true;
					}
					else
					{
						check = found;
						if (!check)
						{
							next = output.o("rows@next");
						}
					}
				}
				i++;
			}
			string result;
			return result = next;
		}
		
		/// <summary>
		/// Writes one output for each line position of each row. Positions run from 1 to the count
		/// that row.Y reports for the line key column, filtered by lineId when it is set.
		/// </summary>
		public void WriteLineItemRows(string lineKeyColumn)
		{
			string[] outputNames = this.fixedOutputs.ListAttrs();
			int rowIndex = 0;
			while (rowIndex < this.rows.q())
			{
				aoB row = (aoB)this.rows.Y(rowIndex);
				aQx attrNames = row.h("qb:*");
				int line = 1;
				for (; line <= row.Y(lineKeyColumn); line++)
				{
					bool check = this.lineId.Equals("") || row.h(lineKeyColumn, line).Equals(this.lineId);
					if (!check)
					{
					}
					else
					{
						for (int k = 0; k < outputNames.Length; k++)
						{
							this.operation.tj(outputNames[k], this.fixedOutputs.GetAttr(outputNames[k]));
						}
						for (int k = 0; k < attrNames.q(); k++)
						{
							string attrName = (string)attrNames.m(k);
							// The id attributes give two outputs: the entity-prefixed id, and id
							// in the id|line form that SetDeleteId reads.
							bool notId = !attrName.Equals("qb:id") && !attrName.Equals("qb:txnid") && !attrName.Equals("qb:listid");
							if (!notId)
							{
								string prefix = this.GetIdPrefix();
								this.operation.tj(prefix + "id", row.o(attrName));
								this.operation.tj("id", row.o(attrName) + "|" + row.h(lineKeyColumn, line));
							}
							else
							{
								// An attribute with a single value is repeated on every line
								// output, and one with several values gives the value at this line
								// position. The 3 passed to aFu.o equals the length of "qb:".
								notId = !(row.Y(attrName) == 1);
								if (!notId)
								{
									this.operation.tj(aFu.o(attrName, 3), row.o(attrName));
								}
								else
								{
									this.operation.tj(aFu.o(attrName, 3), row.h(attrName, line));
								}
							}
						}
						this.operation.ei();
					}
				}
				rowIndex++;
			}
		}
		
		/// <summary>
		/// Only the value goes through aEr.AA. The element name is written as it is, on its own
		/// indented line, inside a &lt;Row&gt; block.
		/// </summary>
		private void AppendElement(atD builder, string name, string value)
		{
			string[] parts = new string[7];
			parts[0] = "    <";
			parts[1] = name;
			parts[2] = ">";
			parts[3] = aEr.AA(value);
			parts[4] = "</";
			parts[5] = name;
			parts[6] = ">\r\n";
			builder.OL(string.Concat(parts));
		}
		
		/// <summary>
		/// The startdate and enddate inputs are read through aHx and written as starttxndate and
		/// endtxndate in yyyy-MM-dd form. Either one is skipped when aEr.Mh flags it.
		/// </summary>
		public void SetDateRange(aVu target)
		{
			bool check = aEr.Mh(this.operation.eA("startdate"));
			if (!check)
			{
				target.SetAttr("starttxndate", aHx.a(this.operation.eA("startdate")).aD("yyyy-MM-dd"));
			}
			check = aEr.Mh(this.operation.eA("enddate"));
			if (!check)
			{
				target.SetAttr("endtxndate", aHx.a(this.operation.eA("enddate")).aD("yyyy-MM-dd"));
			}
		}
		
		public void PrepareChildTables(aDM context)
		{
			// Runs only when both aggregatecolumns and childtables are given. The two lists must
			// have the same nonzero length, and the i-th aggregate column pairs with the i-th
			// child table and the i-th child line key.
			bool check = aEr.Mh(this.operation.eA("aggregatecolumns")) || aEr.Mh(this.operation.eA("childtables"));
			if (!check)
			{
				string deleteAbsent = "";
				string[] aggregates = aEr.Qe(this.operation.eA("aggregatecolumns"), ",");
				string[] tables = aEr.Qe(this.operation.eA("childtables"), ",");
				string[] keys = aEr.Qe(this.operation.eA("childlinekeys"), ",");
				check = aggregates.Length < 1 || !(aggregates.Length == tables.Length);
				if (!check)
				{
					int i = 0;
					while (i < tables.Length)
					{
						EntityChangeHelper.ChildTable child = new EntityChangeHelper.ChildTable();
						child.TableName = tables[i];
						child.ColumnName = aggregates[i];
						child.LineKey = keys[i];
						// rows is reused for each child table's column query, so whatever it held
						// before is lost.
						this.rows.Clear();
						aVu queryRequest = this.operation.eu();
						queryRequest.SetAttr("query:table", child.TableName);
						queryRequest.SetAttr("connectionobject", DDF.d(this.operation));
						((aLE)this.operation).DO(new aMJ(), queryRequest, context);
						int k = 0;
						while (k < this.rows.q())
						{
							aoB column = (aoB)this.rows.Y(k);
							string columnName = column.o("columnname");
							string isList = column.o("islist");
							// Only columns whose islist value is exactly "true" become list
							// columns. They are keyed by their lowercased name and mapped to the
							// original name.
							check = aEr.Mh(isList) || !isList.Equals("true");
							if (!check)
							{
								child.ListColumns.d(columnName.ToLower(), columnName);
							}
							k++;
						}
						string input = this.operation.eA(child.ColumnName);
						check = aEr.Mh(input);
						if (!check)
						{
							// Each table whose input was given is added with a trailing comma to
							// deleteabsentlines. The raw input is then cleared from the request,
							// since ParseChildRows has already spread it into row-indexed
							// attributes.
							deleteAbsent = deleteAbsent + child.TableName + ",";
							this.ParseChildRows(child.TableName, child.ColumnName, input, child.LineKey);
							this.request.ClearAttrs(child.ColumnName);
						}
						this.childTables.Add(child);
						i++;
					}
				}
				// deleteabsentlines is set even when it stays "", as long as both inputs were
				// present.
				this.request.SetAttr("deleteabsentlines", deleteAbsent);
			}
		}
		
		/// <summary>
		/// Reads name and value pairs at positions 1..row.Y(nameAttr). The value attribute's name
		/// is the name attribute's name with customfield_name replaced by customfield_value. JSON
		/// joins quoted name:value pairs with ", " inside braces, and XML writes one CustomField
		/// element for each pair.
		/// </summary>
		private void WriteCustomFields(aoB row, string nameAttr, string format)
		{
			atD builder = new atD();
			bool check;
			int index = 1;
			while (index <= row.Y(nameAttr))
			{
				string name = row.h(nameAttr, index);
				string value = row.h(nameAttr.Replace("customfield_name", "customfield_value"), index);
				check = !aFu.U(format, "JSON");
				if (!check)
				{
					check = index > 1;
					if (!check)
					{
					}
					else
					{
						builder.OL(", ");
					}
					builder.OL(string.Format("{0}:{1}", aEr.Au(name), aEr.Au(value)));
				}
				else
				{
					builder.OL("<CustomField><Name>" + name + "</Name><Value>" + aEr.AA(value) + "</Value></CustomField>");
				}
				index++;
			}
			check = !aFu.U(format, "JSON");
			if (!check)
			{
				this.operation.tj("customfields", "{" + builder.ToString() + "}");
			}
			else
			{
				this.operation.tj("customfields", builder.ToString());
			}
		}
		
		/// <summary>
		/// Spreads the custom fields input into repeated name and value attributes on target. In
		/// the XML form, an entry whose name is flagged by aEr.Mh is skipped together with its
		/// value. In the JSON form, the value is still written even when the name is skipped.
		/// </summary>
		protected internal void ParseCustomFields(aVu target, aLH op, string inputName, string elementName, string nameAttr, string valueAttr, string format)
		{
			bool check = aEr.Mh(op.eA(inputName));
			if (!check)
			{
				string input = op.eA(inputName);
				check = !aFu.U(format, "JSON");
				if (!check)
				{
					ZZ json = new ZZ();
					json.l(input);
					json.h("/json/");
					int count = json.s();
					int index = 1;
					while (index < count + 1)
					{
						json.h("/json/[" + index + "]");
						string name = json.T();
						check = aEr.Mh(name);
						if (!check)
						{
							target.SetAttr(nameAttr + "#", this.StripQuotes(aEr.AV(name)));
						}
						string value = json.n();
						check = !aEr.Mh(value);
						if (!check)
						{
							target.SetAttr(valueAttr + "#", "");
						}
						else
						{
							target.SetAttr(valueAttr + "#", this.StripQuotes(aEr.AV(value)));
						}
						index++;
					}
				}
				else
				{
					aMa parser = new aMa();
					// The input is wrapped in <Item> so that several custom field elements share
					// one root for the /Item/... paths.
					parser.ar("<Item>" + input + "</Item>");
					parser.aM("/");
					int count = parser.G();
					try
					{
						for (int index = 1; index < count + 1; index++)
						{
							parser.aM("/Item/" + elementName + "[" + index + "]/Name");
							string name = parser.W();
							check = aEr.Mh(name);
							if (!check)
							{
								target.SetAttr(nameAttr + "#", aEr.AO(name));
							}
							else
							{
								continue;
							}
							parser.aM("/Item/" + elementName + "[" + index + "]/Value");
							string value = parser.W();
							check = !aEr.Mh(value);
							if (!check)
							{
								target.SetAttr(valueAttr + "#", "");
							}
							else
							{
								target.SetAttr(valueAttr + "#", aEr.AO(value));
							}
						}
					}
					catch (Exception)
					{
						throw new aHZ("The custom fields have an invalid format.");
					}
				}
			}
		}
		
		/// <summary>
		/// Text is passed to aFu.U only when its first character and its last character are both a
		/// double quote. Any other text comes back unchanged.
		/// </summary>
		private string StripQuotes(string text)
		{
			bool check = aEr.Mh(text) || text.IndexOf('"') != 0 || !(text.LastIndexOf('"') == text.Length - 1);
			if (!check)
			{
				text = aFu.U(text, 1, text.Length - 1);
			}
			string result;
			return result = text;
		}
		
		/// <summary>
		/// Each field of the n-th Row element is set on the request at index n-1, so request index
		/// 0 holds the first row. A row containing the line key field, matched without regard to
		/// case, is marked UPDATE, and one without it is marked ADD. No behavior is set when the
		/// key has no behavior attribute.
		/// </summary>
		protected internal void ParseChildRows(string tableName, string columnName, string xml, string key)
		{
			aMa parser = new aMa();
			parser.ar(xml);
			key = key.ToLower();
			string behaviorAttr = this.GetBehaviorAttr(key);
			try
			{
				string root = "/" + tableName;
				parser.aM(root);
				int rowCount = parser.G() + 1;
				int rowIndex = 1;
				for (; rowIndex < rowCount; rowIndex++)
				{
					parser.aM(root + "/Row[" + rowIndex + "]");
					int fieldCount = parser.G() + 1;
					bool hasKey = false;
					int fieldIndex = 1;
					while (fieldIndex < fieldCount)
					{
						parser.aM(root + "/Row[" + rowIndex + "]/[" + fieldIndex + "]");
						this.request.SetAttr(parser.b(), aEr.AO(parser.W()), rowIndex - 1);
						bool notKey = !parser.b().ToLower().Equals(key);
						if (!notKey)
						{
							hasKey = true;
						}
						fieldIndex++;
					}
					bool check = !behaviorAttr.Equals("");
					if (!check)
					{
					}
					else
					{
						check = !hasKey;
						if (!check)
						{
							this.request.SetAttr(behaviorAttr, "UPDATE", rowIndex - 1);
						}
						else
						{
							this.request.SetAttr(behaviorAttr, "ADD", rowIndex - 1);
						}
					}
				}
			}
			catch (Exception)
			{
				throw new aHZ("The input for " + columnName + " could not be parsed.");
			}
		}
		
		/// <summary>
		/// Both bill payment kinds share the BillPayment prefix, and the two credit card types are
		/// shortened. Any other entity name is used as it stands.
		/// </summary>
		protected internal string GetIdPrefix()
		{
			string prefix = this.entityName;
			bool check = !this.entityName.Equals("BillPaymentCheck") && !this.entityName.Equals("BillPaymentCreditCard");
			if (!check)
			{
				prefix = "BillPayment";
			}
			else
			{
				check = !this.entityName.Equals("CreditCardCredit");
				if (!check)
				{
					prefix = "CCCredit";
				}
				else
				{
					check = !this.entityName.Equals("CreditCardCharge");
					if (!check)
					{
						prefix = "CCCharge";
					}
				}
			}
			string result;
			return result = prefix;
		}
		
		/// <summary>
		/// Returns text unchanged when aEr.Mh flags oldValue, and otherwise returns what aEr.V
		/// produces.
		/// </summary>
		public string ReplaceText(string text, string oldValue, string newValue)
		{
			bool check = !aEr.Mh(oldValue);
			string result;
			if (check)
			{
				text = aEr.V(text, oldValue, newValue);
				result = text;
			}
			else
			{
				result = text;
			}
			return result;
		}
		
		protected internal string FormatDate(string value)
		{
			string formatted = this.dateParser.r(value).aD("yyyy-MM-dd");
			string result;
			return result = formatted;
		}
		
		protected internal string FormatDateTime(string value)
		{
			string formatted = this.dateParser.r(value).aD("");
			string result;
			return result = formatted;
		}
		
		/// <summary>
		/// Name and value pairs copied onto every output record by each Write method. They are not
		/// set in this class.
		/// </summary>
		protected internal aVu fixedOutputs;

		/// <summary>
		/// Shared list of rows: column descriptions after BuildUpdateProperties or
		/// PrepareChildTables, and result rows when the Write methods run.
		/// </summary>
		protected internal aQx rows = new aQx();

		/// <summary>
		/// ChildTable entries added by PrepareChildTables and read by WriteAggregateResults.
		/// </summary>
		protected internal aQx childTables = new aQx();

		protected internal aLH operation = null;

		protected internal aVu request = null;

		protected internal string entityName = "";

		protected internal string objectType = "";

		/// <summary>
		/// The line being targeted, taken from the second piece in SetDeleteId. "" means every line
		/// matches.
		/// </summary>
		protected internal string lineId = "";

		protected internal string lineKey = "";

		private aHx dateParser = new aHx();

		protected internal static aFP columnMap = new aFP();

		protected internal static string[] filterColumns = new string[]
		{
			"OpeningBalance",
			"OpeningDate",
			"ActiveStatus",
			"StartModifiedDate",
			"EndModifiedDate",
			"StartTxnDate",
			"EndTxnDate"
		};

		protected internal static DrN sharedState = new DrN();

		/// <summary>
		/// One child table: TableName is both the queried table and the XML root, and ColumnName is
		/// the input and output column holding its XML. RowBuilder collects one row's elements, and
		/// RowsBuilder collects finished &lt;Row&gt; blocks.
		/// </summary>
		protected internal sealed class ChildTable
		{
			public string TableName = "";

			public string ColumnName = "";

			public aFP ListColumns = new aFP();

			public atD RowBuilder = new atD(512);

			public atD RowsBuilder = new atD(512);

			public string LineKey = "";
		}
	}
}
