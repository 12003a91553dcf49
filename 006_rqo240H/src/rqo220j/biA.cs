/*
 * Executes a DELETE. Run reads the connection and statement, adds settings, calls c and passes any
 * OperationException to PassError. c takes the record id from the parsed DELETE and chooses a
 * nested request from objectType. It runs that request with this as the receiver, so ReceiveRow
 * collects the returned records, and reports one affected row when any come back.
 */
using System;
using rqo240H;

namespace rqo220j
{
	/*
	 * This class provides methods for executing DELETE statements.
	 */
	internal class biA : ExecutorBase, Operation, RowReceiver
	{
		/*
		 * Request: Start response chain.
		 */
		public virtual void Run(OperationContext b)
		{
			ReadConnection(b);
			ReadStatement(b);
			AddConnectionSettings(b);
			try
			{
				this.c(b);
			}
			catch (OperationException e)
			{
				ExecutorBase.PassError(e);
			}
		}

		/*
		 * Request: Delete a record from a QuickBooks list or transaction type.
		 */
		public void c(OperationContext b)
		{
			string text = "";
			SqlRequestBuilder builder = this.NewRequestBuilder(b);
			builder.ReadDelete((DeleteStatement)parsedStatement.Statement());
			string text2 = builder.RecordId();
			bool flag = TextHelper.IsEmpty(text2);
			if (flag)
			{
				throw CodedErrors.Create("500", "The Id must be specified to perform a delete.", new object[0]);
			}
			// Known types use a type-specific qbDelete request named with did. List and
			// Transaction use the generic qbDelete, with objecttype List or Txn and did as
			// objectname. LineItem becomes a qbUpdate whose line action is DELETE.
			flag = (this.objectType.Equals("KnownList") || this.objectType.Equals("KnownTransaction"));
			if (flag)
			{
				text = "qbDelete" + this.did;
				operationInput.Set("id", text2);
			}
			else
			{
				flag = (this.objectType.Equals("List") || this.objectType.Equals("Transaction"));
				if (flag)
				{
					text = "qbDelete";
					flag = this.objectType.Equals("List");
					if (flag)
					{
						operationInput.Set("objecttype", "List");
					}
					else
					{
						operationInput.Set("objecttype", "Txn");
					}
					operationInput.Set("id", text2);
					operationInput.Set("objectname", this.did);
				}
				else
				{
					flag = this.objectType.Equals("LineItem");
					if (flag)
					{
						text = "qbUpdate" + this.did;
						this.SetRecordId(text2);
						this.SetLineAction(operationInput, "DELETE");
						TableColumns columns = (TableColumns)b.GetObject("table");
						// The return elements are EditSequence plus the first table column's
						// other:selectcolumnname, joined by a comma.
						operationInput.Set("includeretelements", "EditSequence," + columns.ColumnAt(0).OtherValue("other:selectcolumnname"));
					}
				}
			}
			flag = TextHelper.IsEmpty(text);
			if (flag)
			{
				string paramValue = "500";
				string paramValue2 = "Unknown {0}. Please set one of the following: {1}.";
				object[] messageObjs = new object[]
				{
					"ObjectType",
					"KnownList, KnownTransaction, LineItem, List, or Transaction."
				};
				throw CodedErrors.Create(paramValue, paramValue2, messageObjs);
			}
			this.returnedRecords.Clear();
			b.RunNestedInto(ExecutorBase.registry.Create(text), operationInput, this);
			// The affected count is 1 whenever at least one record came back, however many there
			// are.
			flag = (this.returnedRecords.Size() > 0);
			if (flag)
			{
				SetAffectedRows(1);
			}
		}

		/*
		 * Response: Return no request text.
		 */
		public string mj()
		{
			string text = "";
			return text;
		}

		/*
		 * Response: Save single chunk of results.
		 */
		public void ReceiveRow(AttributeBag response)
		{
			ResultRecord value = ((ReceivedRow)response).ToRecord();
			this.returnedRecords.Add(value);
		}
	}
}
