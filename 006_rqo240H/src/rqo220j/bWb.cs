/*
 * Carries out an SQL SELECT. X reads the statement into a SqlRequestBuilder and chooses the nested
 * operation name from count mode, objectType and whether an id was given. It copies paging, limit,
 * date, balance, name, reference, entity, item, account, class and type filters into
 * operationInput. It then records the query's connection under its query id and runs the nested
 * operation with this object as the row receiver. The collected rows are written as a count, flat
 * records, records with child tables, paged line items or collection records. Run hands any
 * OperationException from X to ExecutorBase.PassError.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.Common;
using System.Security;
using rqo240H;
using System.Transactions;



namespace rqo220j
{
	internal class bWb : ExecutorBase, Operation, RowReceiver
	{

		public virtual void Run(OperationContext context)
		{
			ReadConnection(context);
			ReadStatement(context);
			AddConnectionSettings(context);
			try
			{
				X(context);
			}
			catch (OperationException ex)
			{
				ExecutorBase.PassError(ex);
			}
		}

		public void X(OperationContext context)
		{
			string methodName = "";
			SqlRequestBuilder query = this.NewRequestBuilder(context);
			query.ReadSelect(parsedStatement.Statement(), operationInput);
			string selectMode = query.CountModeName();
			WalkableList<string> countColumns = new WalkableList<string>();
			string includeRetElements = query.SelectColumns();
			string id = query.RecordId();
			// Kept in the field because the output branch at the end checks its size to choose the
			// writer.
			childTableList = query.ChildTableList();
			// PageSize is forwarded only when it converts to a positive number. For example, "50"
			// sends pagesize "50", while "0", or text that ToInt turns into its default 0, sends
			// nothing.
			if (!TextHelper.IsEmpty(driverConnection.GetSetting("PageSize")))
			{
				int pageSize = TextHelper.ToInt(driverConnection.GetSetting("PageSize"), 0);
				if (pageSize > 0)
				{
					operationInput.Set("pagesize", string.Concat(pageSize));
				}
			}
			// Count mode overrides objectType and always calls qbGetCount, with querytype falling
			// back to did when the context gives none. countColumns keeps the statement's count()
			// columns so the result can be written under them.
			if (selectMode.Equals("CountOnly"))
			{
				methodName = "qbGetCount";
				operationInput.Set("specialquerytype", did);
				operationInput.Set("objectname", did);
				if (!TextHelper.IsEmpty(context.GetInput("querytype")))
				{
					operationInput.Set("querytype", context.GetInput("querytype"));
				}
				else
				{
					operationInput.Set("querytype", did);
				}
				if (parsedStatement != null && parsedStatement.Statement() != null)
				{
					countColumns = qB.FunctionColumns("count", parsedStatement.Statement());
				}
			}
			else
			{
				// Known types search with qbSearch plus did when no id is given. Company is the
				// exception: it always uses qbGet plus did, even when the id is empty.
				if (this.objectType.Equals("KnownList") || this.objectType.Equals("KnownTransaction"))
				{
					if (!did.Equals("Company") && TextHelper.IsEmpty(id))
					{
						methodName = "qbSearch" + did;
						operationInput.Remove("id");
					}
					else
					{
						operationInput.Set("id", id);
						methodName = "qbGet" + did;
					}
				}
				else if (this.objectType.Equals("List") || this.objectType.Equals("Transaction"))
				{
					// Generic List and Transaction choose qbSearchEntities or qbGet by whether an
					// id is present, and send objecttype "Txn" or "List". They also require a
					// querytype input and fail with code 500 when it is empty.
					if (TextHelper.IsEmpty(id))
					{
						methodName = "qbSearchEntities";
						operationInput.Remove("id");
					}
					else
					{
						methodName = "qbGet";
						operationInput.Set("id", id);
					}
					if (this.objectType.Equals("Transaction"))
					{
						operationInput.Set("objecttype", "Txn");
					}
					else
					{
						operationInput.Set("objecttype", "List");
					}
					operationInput.Set("specialquerytype", did);
					operationInput.Set("objectname", did);
					if (TextHelper.IsEmpty(context.GetInput("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.objectType;
						throw CodedErrors.Create(code, message, args);
					}
					operationInput.Set("querytype", context.GetInput("querytype"));
				}
				else if (this.objectType.Equals("LineItem"))
				{
					methodName = "qbSearch" + did;
					// A LineItem id is split on the bar. For example, "123|45" sends id "123" and
					// keeps "45" in idLinePart, and the method becomes qbGet plus did.
					if (!TextHelper.IsEmpty(id))
					{
						methodName = "qbGet" + did;
						string[] idParts = TextHelper.Split(id, "|");
						operationInput.Set("id", idParts[0]);
						if (idParts.Length > 1)
						{
							idLinePart = idParts[1];
						}
					}
					else
					{
						operationInput.Remove("id");
					}
				}
				else if (this.objectType.Equals("OtherCollection"))
				{
					// OtherCollection has the same querytype requirement and takes its objecttype
					// from the listtype input.
					methodName = "qbSearchEntities";
					operationInput.Set("specialquerytype", did);
					operationInput.Set("objectname", did);
					if (TextHelper.IsEmpty(context.GetInput("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.objectType;
						throw CodedErrors.Create(code, message, args);
					}
					operationInput.Set("querytype", context.GetInput("querytype"));
					operationInput.Set("objecttype", context.GetInput("listtype"));
					// With an id, j_yH decides the form. When the query does not target the table
					// id, the id is sent unchanged. Otherwise the part before the bar becomes the
					// id, and a raw qbXML query for that listtype ID is built from it and the
					// qbxmlversion input.
					if (!TextHelper.IsEmpty(id))
					{
						methodName = "qbGet";
						if (j_yH(query))
						{
							operationInput.Set("id", id);
						}
						else
						{
							string[] idParts = TextHelper.Split(id, "|");
							operationInput.Set("id", idParts[0]);
							if (idParts.Length > 1)
							{
								idLinePart = idParts[1];
							}
							string qbxmlVersion = operationInput.Get("qbxmlversion");
							// SecurityElement.Escape turns XML special characters in the id into
							// entities, so "a<b" is embedded as "a&lt;b".
							string rawXml = "<?xml version=\"1.0\" ?><?qbxml version=\"" + qbxmlVersion + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + did + "QueryRq><" + operationInput.Get("listtype") + "ID>" + SecurityElement.Escape(idParts[0]) + "</" + operationInput.Get("listtype") + "ID></" + did + "QueryRq></QBXMLMsgsRq></QBXML>";
							operationInput.Set("rawxml", rawXml);
						}
					}
					else
					{
						operationInput.Remove("id");
					}
				}
			}
			// Both statuses are copied on every call, even when the builder returns them empty.
			operationInput.Set("PaidStatus", query.PaidStatus());
			operationInput.Set("ActiveStatus", query.ActiveStatus());
			// A positive LIMIT becomes maxresults; for example, LIMIT 10 sends "10", while 0 sends
			// nothing.
			if (parsedStatement.Statement().limit > 0)
			{
				operationInput.Set("maxresults", string.Concat(parsedStatement.Statement().limit));
			}
			operationInput.Set("includeretelements", includeRetElements);
			operationInput.Set("customFieldMode", driverConnection.GetSetting("CustomFieldMode"));
			string modifiedStart = query.ModifiedFrom();
			string modifiedEnd = query.ModifiedTo();
			string txnStart = query.DateFrom();
			string txnEnd = query.DateTo();
			// Modified-date bounds take precedence over transaction-date bounds. If either
			// modified bound is present, only startmodifieddate and endmodifieddate are set.
			if (TextHelper.IsEmpty(modifiedStart) && TextHelper.IsEmpty(modifiedEnd))
			{
				operationInput.Set("starttxndate", txnStart);
				operationInput.Set("endtxndate", txnEnd);
			}
			else
			{
				operationInput.Set("startmodifieddate", modifiedStart);
				operationInput.Set("endmodifieddate", modifiedEnd);
			}
			// Balance filters are exclusive in this order: the exact balance first, then the upper
			// bound, then the lower bound. The lower bound is set even when it is empty.
			if (!TextHelper.IsEmpty(query.BalanceExact()))
			{
				operationInput.Set("totalbalance", query.BalanceExact());
			}
			else if (!TextHelper.IsEmpty(query.BalanceTo()))
			{
				operationInput.Set("maxbalance", query.BalanceTo());
			}
			else
			{
				operationInput.Set("minbalance", query.BalanceFrom());
			}
			// Value filters are set when present and removed when absent, so no earlier value for
			// that key stays in operationInput. Their match-type and filter-type companions are
			// only ever set, never removed.
			if (!TextHelper.IsEmpty(query.NameValue()))
			{
				operationInput.Set("name", query.NameValue());
			}
			else
			{
				operationInput.Remove("name");
			}
			if (!TextHelper.IsEmpty(query.NameMatch()))
			{
				operationInput.Set("namematchtype", query.NameMatch());
			}
			if (!TextHelper.IsEmpty(query.RefNumberValue()))
			{
				operationInput.Set("referencenumber", query.RefNumberValue());
			}
			else
			{
				operationInput.Remove("referencenumber");
			}
			if (!TextHelper.IsEmpty(query.RefNumberMatch()))
			{
				operationInput.Set("referencenumbermatchtype", query.RefNumberMatch());
			}
			if (!TextHelper.IsEmpty(query.EntityValue()))
			{
				operationInput.Set("entity", query.EntityValue());
			}
			else
			{
				operationInput.Remove("entity");
			}
			if (!TextHelper.IsEmpty(query.EntityFilterType()))
			{
				operationInput.Set("entitytype", query.EntityFilterType());
			}
			if (!TextHelper.IsEmpty(query.ItemValue()))
			{
				operationInput.Set("item", query.ItemValue());
			}
			else
			{
				operationInput.Remove("item");
			}
			if (!TextHelper.IsEmpty(query.ItemFilterType()))
			{
				operationInput.Set("itemtype", query.ItemFilterType());
			}
			if (!TextHelper.IsEmpty(query.AccountValue()))
			{
				operationInput.Set("account", query.AccountValue());
			}
			else
			{
				operationInput.Remove("account");
			}
			if (!TextHelper.IsEmpty(query.AccountFilterType()))
			{
				operationInput.Set("accounttype", query.AccountFilterType());
			}
			if (!TextHelper.IsEmpty(query.ClassValue()))
			{
				operationInput.Set("class", query.ClassValue());
			}
			else
			{
				operationInput.Remove("class");
			}
			if (!TextHelper.IsEmpty(query.ClassFilterType()))
			{
				operationInput.Set("classtype", query.ClassFilterType());
			}
			if (!TextHelper.IsEmpty(query.DeletedTypes()))
			{
				operationInput.Set("deltype", query.DeletedTypes());
			}
			if (!TextHelper.IsEmpty(query.Types()))
			{
				operationInput.Set("txntype", query.Types());
			}
			if (!TextHelper.IsEmpty(query.DetailLevel()))
			{
				operationInput.Set("detaillevel", query.DetailLevel());
			}
			if (!TextHelper.IsEmpty(query.PostingStatus()))
			{
				operationInput.Set("postingstatus", query.PostingStatus());
			}
			string tableName = parsedStatement.Statement().TableName();
			// The templates table drops isactive, name and the modified-date filters, even though
			// they were set above.
			if (TextHelper.EqualsIgnoreCase(tableName, "templates"))
			{
				operationInput.Remove("isactive");
				operationInput.Remove("name");
				operationInput.Remove("startmodifieddate");
				operationInput.Remove("endmodifieddate");
			}
			// An entity name equal to "transaction" in any case sends includelineitems "false".
			if (operationInput.Get("entityname").ToLower().Equals("transaction"))
			{
				operationInput.Set("includelineitems", "false");
			}
			// Reached when objectType matched no branch, for example an empty or unrecognized
			// type, and it raises code 500.
			if (TextHelper.IsEmpty(methodName))
			{
				string errorCode = "500";
				string errorMessage = "Unknown {0}. Please set one of the following: {1}.";
				object[] errorArgs = new object[2];
				errorArgs[0] = "ObjectType";
				errorArgs[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction";
				throw CodedErrors.Create(errorCode, errorMessage, errorArgs);
			}
			// The first connection recorded for a query id stays in the shared openQueries map,
			// and later calls with the same id leave it unchanged. The id is also passed on as
			// connectionguid.
			string queryId = (string)context.GetObject("queryid");
			if (!ExecutorBase.openQueries.ContainsKey(queryId))
			{
				ExecutorBase.openQueries[queryId] = operationInput.Get("conn");
			}
			operationInput.Set("connectionguid", queryId);
			// Cleared so that returnedRecords holds only the rows from the nested call that
			// follows.
			returnedRecords.Clear();
			context.RunNestedInto(ExecutorBase.registry.Create(methodName), operationInput, this);
			if (!TextHelper.IsEmpty(lineItemObjectName))
			{
				lineItemObjectName = lineItemObjectName.ToLower();
			}
			// For counts, the "count" value of the first returned row is written under the count()
			// columns, and the row is then ended.
			if (methodName.Equals("qbGetCount"))
			{
				ResultRecord countRow = (ResultRecord)returnedRecords.At(0);
				qB.WriteCount(countColumns, countRow.Value("count"), context);
				context.EndRow();
			}
			else if (this.objectType.Equals("List") || this.objectType.Equals("Transaction") || this.objectType.Equals("KnownList") || this.objectType.Equals("KnownTransaction"))
			{
				if (childTableList.Size() < 1)
				{
					WriteRecords();
				}
				else
				{
					this.WriteRecordsWithChildTables();
				}
			}
			else if (this.objectType.Equals("LineItem"))
			{
				// Line items are fetched page by page. Each non-empty string returned by
				// WriteLineItemRecords is sent back as rows@next, and the nested call is rerun on
				// cleared records until the writer returns an empty value.
				string nextPage = WriteLineItemRecords(lineItemObjectName, false);
				while (!TextHelper.IsEmpty(nextPage))
				{
					operationInput.Set("rows@next", nextPage);
					returnedRecords.Clear();
					context.RunNestedInto(ExecutorBase.registry.Create(methodName), operationInput, this);
					nextPage = WriteLineItemRecords(lineItemObjectName, false);
				}
			}
			else if (this.objectType.Equals("OtherCollection"))
			{
				WriteCollectionRecords(lineItemObjectName);
			}
		}

		/// <summary>
		/// True when the query does not target the table id, which is the case where the id is sent
		/// unchanged.
		/// </summary>
		private static bool j_yH(SqlRequestBuilder query)
		{
			return !query.IsTableId();
		}

		/// <summary>
		/// Always returns an empty string.
		/// </summary>
		public string mj()
		{
			string result = "";
			return result;
		}

		/// <summary>
		/// Called for each row of the nested operation; the message must be a ReceivedRow or the
		/// cast throws.
		/// </summary>
		public void ReceiveRow(AttributeBag message)
		{
			ResultRecord row = ((ReceivedRow)message).ToRecord();
			returnedRecords.Add(row);
		}
	}

}
