using System;
using System.Collections.Generic;
using rqo240H;

namespace rqo220j
{
	internal class bWR : lax, MM, Wol
	{
		public virtual void mU(llT context)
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
				lax.e(ex);
			}
		}

		public void c(llT context)
		{
			string methodName = "";
			lSj query = this.A(context);
			query.p("selectindividualcolumns");
			if (!this.W.Equals("KnownList") && !this.W.Equals("KnownTransaction") && !this.W.Equals("LineItem"))
			{
				if (this.W.Equals("List") || this.W.Equals("Transaction") || this.W.Equals("OtherCollection"))
				{
					methodName = "qbUpdate";
					query.u(true);
					if (!Ro.bo(dib.Wq("listtype")))
					{
						dib.oq("objecttype", dib.Wq("listtype"));
					}
					else
					{
						if (this.W.Equals("List"))
						{
							dib.oq("objecttype", "List");
						}
						else
						{
							dib.oq("objecttype", "Txn");
						}
					}
					dib.oq("objectname", did);
				}
			}
			else
			{
				methodName = "qbUpdate" + did;
			}
			if (Ro.bo(methodName))
			{
				string errorCode = "500";
				string errorMessage = "Unknown {0}. Please set one of the following: {1}.";
				object[] args = new object[2];
				args[0] = "ObjectType";
				args[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction.";
				throw CodedErrors.F(errorCode, errorMessage, args);
			}
			query.p((joR)P.e(), dib);
			string includeRetElements = query.V();
			if (P.e() is joR && ((joR)P.e()).F() != null)
			{
				throw CodedErrors.F("500", "Bulk updates are not allowed at this time.");
			}
			string[] columns = Ro.Mh(qB.E((joR)P.e()), true, ",");
			foreach (string column in columns)
			{
				dib.oq(column, "");
			}
			string id = query.b();
			if (Ro.bo(id))
			{
				throw CodedErrors.F("500", "The Id must be specified to perform an update.");
			}
			if (this.W.Equals("LineItem"))
			{
				this.V(dib, "UPDATE");
				this.O(id);
			}
			else if (this.W.Equals("OtherCollection"))
			{
				this.O(id);
			}
			else
			{
				dib.oq("id", id);
			}
			dib.oq("includeretelements", includeRetElements);
			q.Clear();
			context.jc(lax.dif.e(methodName), dib, this);
			if (!Ro.bo(die))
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

		public void aU(lua message)
		{
			lGG row = ((luS)message).V();
			q.Add(row);
		}
	}

}
