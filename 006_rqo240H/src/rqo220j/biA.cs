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
			D(b);
			s(b);
			y(b);
			try
			{
				this.c(b);
			}
			catch (OperationException e)
			{
				ExecutorBase.e(e);
			}
		}

		/*
		 * Request: Delete a record from a QuickBooks list or transaction type.
		 */
		public void c(OperationContext b)
		{
			string text = "";
			SqlRequestBuilder builder = this.A(b);
			builder.ReadDelete((DeleteStatement)P.Statement());
			string text2 = builder.RecordId();
			bool flag = TextHelper.IsEmpty(text2);
			if (flag)
			{
				throw CodedErrors.F("500", "The Id must be specified to perform a delete.", new object[0]);
			}
			flag = (this.W.Equals("KnownList") || this.W.Equals("KnownTransaction"));
			if (flag)
			{
				text = "qbDelete" + this.did;
				operationInput.Set("id", text2);
			}
			else
			{
				flag = (this.W.Equals("List") || this.W.Equals("Transaction"));
				if (flag)
				{
					text = "qbDelete";
					flag = this.W.Equals("List");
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
					flag = this.W.Equals("LineItem");
					if (flag)
					{
						text = "qbUpdate" + this.did;
						this.O(text2);
						this.V(operationInput, "DELETE");
						TableColumns columns = (TableColumns)b.GetObject("table");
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
				throw CodedErrors.F(paramValue, paramValue2, messageObjs);
			}
			this.q.Clear();
			b.RunNestedInto(ExecutorBase.registry.e(text), operationInput, this);
			flag = (this.q.h() > 0);
			if (flag)
			{
				V(1);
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
			ResultRecord value = ((ReceivedRow)response).V();
			this.q.Add(value);
		}
	}
}
