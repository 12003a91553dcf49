using System;
using System.Collections.Generic;
using rqo240H;

namespace rqo220j
{
	internal class bWR : ExecutorBase, Operation, RowReceiver
	{
		public virtual void Run(OperationContext context)
		{
			D(context);
			s(context);
			y(context);
			try
			{
				c(context);
			}
			catch (OperationException ex)
			{
				ExecutorBase.e(ex);
			}
		}

		public void c(OperationContext context)
		{
			string methodName = "";
			SqlRequestBuilder query = this.A(context);
			query.SetSelectMode("selectindividualcolumns");
			if (!this.W.Equals("KnownList") && !this.W.Equals("KnownTransaction") && !this.W.Equals("LineItem"))
			{
				if (this.W.Equals("List") || this.W.Equals("Transaction") || this.W.Equals("OtherCollection"))
				{
					methodName = "qbUpdate";
					query.SetPropertyMode(true);
					if (!TextHelper.IsEmpty(operationInput.Get("listtype")))
					{
						operationInput.Set("objecttype", operationInput.Get("listtype"));
					}
					else
					{
						if (this.W.Equals("List"))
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
				throw CodedErrors.F(errorCode, errorMessage, args);
			}
			query.ReadUpdate((UpdateStatement)P.Statement(), operationInput);
			string includeRetElements = query.SelectColumns();
			if (P.Statement() is UpdateStatement && ((UpdateStatement)P.Statement()).Source() != null)
			{
				throw CodedErrors.F("500", "Bulk updates are not allowed at this time.");
			}
			string[] columns = TextHelper.Mh(qB.E((UpdateStatement)P.Statement()), true, ",");
			foreach (string column in columns)
			{
				operationInput.Set(column, "");
			}
			string id = query.RecordId();
			if (TextHelper.IsEmpty(id))
			{
				throw CodedErrors.F("500", "The Id must be specified to perform an update.");
			}
			if (this.W.Equals("LineItem"))
			{
				this.V(operationInput, "UPDATE");
				this.O(id);
			}
			else if (this.W.Equals("OtherCollection"))
			{
				this.O(id);
			}
			else
			{
				operationInput.Set("id", id);
			}
			operationInput.Set("includeretelements", includeRetElements);
			q.Clear();
			context.RunNestedInto(ExecutorBase.registry.e(methodName), operationInput, this);
			if (!TextHelper.IsEmpty(die))
			{
				die = die.ToLower();
			}
			V(1);
			if (!this.W.Equals("List") && !this.W.Equals("Transaction") && !this.W.Equals("KnownList") && !this.W.Equals("KnownTransaction"))
			{
				if (this.W.Equals("LineItem"))
				{
					b(die, true);
				}
				else if (this.W.Equals("OtherCollection"))
				{
					w(die);
				}
			}
			else
			{
				if (i.h() < 1)
				{
					K();
				}
				else
				{
					this.w();
				}
			}
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		public void ReceiveRow(AttributeBag message)
		{
			ResultRecord row = ((ReceivedRow)message).V();
			q.Add(row);
		}
	}

}
