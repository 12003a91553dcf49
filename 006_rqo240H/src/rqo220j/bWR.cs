using System;
using System.Collections.Generic;
using rm_l3ash.Tx1a.n833nf;
using rm_l3ash.ghnkq.n833nf;

namespace rqo220j
{
	internal class bWR : bik, mt, gN
	{
		public virtual void sw(tfx context)
		{
			S(context);
			n(context);
			Q(context);
			try
			{
				c(context);
			}
			catch (Rq ex)
			{
				bik.D(ex);
			}
		}

		public void c(tfx context)
		{
			string methodName = "";
			bWt query = this.y(context);
			query.m("selectindividualcolumns");
			if (!this.L.Equals("KnownList") && !this.L.Equals("KnownTransaction") && !this.L.Equals("LineItem"))
			{
				if (this.L.Equals("List") || this.L.Equals("Transaction") || this.L.Equals("OtherCollection"))
				{
					methodName = "qbUpdate";
					query.V(true);
					if (!iJ.QV(x.ds("listtype")))
					{
						x.os("objecttype", x.ds("listtype"));
					}
					else
					{
						if (this.L.Equals("List"))
						{
							x.os("objecttype", "List");
						}
						else
						{
							x.os("objecttype", "Txn");
						}
					}
					x.os("objectname", p);
				}
			}
			else
			{
				methodName = "qbUpdate" + p;
			}
			if (iJ.QV(methodName))
			{
				string errorCode = "500";
				string errorMessage = "Unknown {0}. Please set one of the following: {1}.";
				object[] args = new object[2];
				args[0] = "ObjectType";
				args[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction.";
				throw bOq.B(errorCode, errorMessage, args);
			}
			query.W(o.Mx(), x);
			string includeRetElements = query.c();
			if (o.Mx() != null && o.Mx().F() != null)
			{
				throw bOq.B("500", "Bulk updates are not allowed at this time.");
			}
			string[] columns = iJ.QW(query.V(o.W()), true, ",");
			foreach (string column in columns)
			{
				x.os(column, "");
			}
			string id = query.y();
			if (iJ.QV(id))
			{
				throw bOq.B("500", "The Id must be specified to perform an update.");
			}
			if (this.L.Equals("LineItem"))
			{
				this.X(x, "UPDATE");
				this.O(id);
			}
			else if (this.L.Equals("OtherCollection"))
			{
				this.O(id);
			}
			else
			{
				x.os("id", id);
			}
			x.os("includeretelements", includeRetElements);
			k.Clear();
			context.Yx(bik.dni.X(methodName), x, (gN)this);
			if (!iJ.QV(u))
			{
				u = u.ToLower();
			}
			A(1);
			if (!this.L.Equals("List") && !this.L.Equals("Transaction") && !this.L.Equals("KnownList") && !this.L.Equals("KnownTransaction"))
			{
				if (this.L.Equals("LineItem"))
				{
					e(u, true);
				}
				else if (this.L.Equals("OtherCollection"))
				{
					g(u);
				}
			}
			else
			{
				if (t.c() < 1)
				{
					c();
				}
				else
				{
					this.y();
				}
			}
		}

		public string qf()
		{
			string result = "";
			return result;
		}

		public void qP(tmA message)
		{
			tVW row = ((tmg)message).Q();
			k.Add(row);
		}
	}

}
