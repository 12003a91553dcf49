/*
 * Carries out an SQL UPDATE. Run prepares the connection and statement, then c picks the nested
 * operation name from objectType. It fills operationInput with the record id, the nulled columns
 * and the requested return columns, and runs that operation with this object as the row receiver.
 * Finally it writes out the rows collected. ReceiveRow turns each received message into a
 * ResultRecord and appends it to returnedRecords. Any OperationException raised inside c is handed
 * to ExecutorBase.PassError rather than escaping Run.
 */
using System;
using System.Collections.Generic;
using rqo240H;

namespace rqo220j
{
	internal class bWR : ExecutorBase, Operation, RowReceiver
	{
		public virtual void Run(OperationContext context)
		{
			ReadConnection(context);
			ReadStatement(context);
			AddConnectionSettings(context);
			try
			{
				c(context);
			}
			catch (OperationException ex)
			{
				ExecutorBase.PassError(ex);
			}
		}

		public void c(OperationContext context)
		{
			string methodName = "";
			SqlRequestBuilder query = this.NewRequestBuilder(context);
			query.SetSelectMode("selectindividualcolumns");
			// LineItem and the Known types call a per-object method: did "X" gives "qbUpdateX".
			// List, Transaction and OtherCollection share qbUpdate and pass objecttype and
			// objectname as inputs. Any other objectType leaves methodName empty, which is
			// rejected below with code 500.
			if (!this.objectType.Equals("KnownList") && !this.objectType.Equals("KnownTransaction") && !this.objectType.Equals("LineItem"))
			{
				if (this.objectType.Equals("List") || this.objectType.Equals("Transaction") || this.objectType.Equals("OtherCollection"))
				{
					methodName = "qbUpdate";
					query.SetPropertyMode(true);
					// A non-empty listtype input wins; otherwise List maps to "List", and both
					// Transaction and OtherCollection map to "Txn".
					if (!TextHelper.IsEmpty(operationInput.Get("listtype")))
					{
						operationInput.Set("objecttype", operationInput.Get("listtype"));
					}
					else
					{
						if (this.objectType.Equals("List"))
						{
							operationInput.Set("objecttype", "List");
						}
						else
						{
							operationInput.Set("objecttype", "Txn");
						}
					}
					operationInput.Set("objectname", did);
				}
			}
			else
			{
				methodName = "qbUpdate" + did;
			}
			if (TextHelper.IsEmpty(methodName))
			{
				string errorCode = "500";
				string errorMessage = "Unknown {0}. Please set one of the following: {1}.";
				object[] args = new object[2];
				args[0] = "ObjectType";
				args[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction.";
				throw CodedErrors.Create(errorCode, errorMessage, args);
			}
			query.ReadUpdate((UpdateStatement)parsedStatement.Statement(), operationInput);
			string includeRetElements = query.SelectColumns();
			// An UPDATE whose statement has a Source is refused with code 500, so only
			// single-record updates reach the nested operation.
			if (parsedStatement.Statement() is UpdateStatement && ((UpdateStatement)parsedStatement.Statement()).Source() != null)
			{
				throw CodedErrors.Create("500", "Bulk updates are not allowed at this time.");
			}
			// Each column the statement sets to NULL is written into operationInput as an empty
			// string.
			string[] columns = TextHelper.SplitAny(qB.NullColumns((UpdateStatement)parsedStatement.Statement()), true, ",");
			foreach (string column in columns)
			{
				operationInput.Set(column, "");
			}
			string id = query.RecordId();
			if (TextHelper.IsEmpty(id))
			{
				throw CodedErrors.Create("500", "The Id must be specified to perform an update.");
			}
			// LineItem passes the id through SetRecordId after setting the line action to UPDATE,
			// and OtherCollection passes it through SetRecordId alone. Every other type sends it
			// as the plain id input.
			if (this.objectType.Equals("LineItem"))
			{
				this.SetLineAction(operationInput, "UPDATE");
				this.SetRecordId(id);
			}
			else if (this.objectType.Equals("OtherCollection"))
			{
				this.SetRecordId(id);
			}
			else
			{
				operationInput.Set("id", id);
			}
			operationInput.Set("includeretelements", includeRetElements);
			// Cleared so that ReceiveRow's appends hold only the rows from this nested call.
			returnedRecords.Clear();
			context.RunNestedInto(ExecutorBase.registry.Create(methodName), operationInput, this);
			if (!TextHelper.IsEmpty(lineItemObjectName))
			{
				lineItemObjectName = lineItemObjectName.ToLower();
			}
			// The affected-row count is fixed at 1, in line with the single-record rule enforced
			// above.
			SetAffectedRows(1);
			// List, Transaction and the Known types write flat records, or records with child
			// tables when childTableList is non-empty. LineItem and OtherCollection use their own
			// writers with the lowercased line item object name.
			if (!this.objectType.Equals("List") && !this.objectType.Equals("Transaction") && !this.objectType.Equals("KnownList") && !this.objectType.Equals("KnownTransaction"))
			{
				if (this.objectType.Equals("LineItem"))
				{
					WriteLineItemRecords(lineItemObjectName, true);
				}
				else if (this.objectType.Equals("OtherCollection"))
				{
					WriteCollectionRecords(lineItemObjectName);
				}
			}
			else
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
