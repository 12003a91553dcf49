using System;

namespace rqo220j
{
	/*
	 * This class provides methods for executing DELETE statements.
	 */
	internal class biA : bik, mt, gN
	{
		/*
		 * Request: Start response chain.
		 */
		public virtual void sw(tfx b)
		{
			S(b);
			n(b);
			Q(b);
			try
			{
				this.c(b);
			}
			catch (Rq e)
			{
				bik.D(e);
			}
		}

		/*
		 * Request: Delete a record from a QuickBooks list or transaction type.
		 */
		public void c(tfx b)
		{
			string text = "";
			bWt builder = this.y(b);
			builder.K(o.MW());
			string text2 = builder.y();
			bool flag = iJ.QV(text2);
			if (flag)
			{
				throw bOq.B("500", "The Id must be specified to perform a delete.", new object[0]);
			}
			flag = (this.L.Equals("KnownList") || this.L.Equals("KnownTransaction"));
			if (flag)
			{
				text = "qbDelete" + this.p;
				x.os("id", text2);
			}
			else
			{
				flag = (this.L.Equals("List") || this.L.Equals("Transaction"));
				if (flag)
				{
					text = "qbDelete";
					flag = this.L.Equals("List");
					if (flag)
					{
						x.os("objecttype", "List");
					}
					else
					{
						x.os("objecttype", "Txn");
					}
					x.os("id", text2);
					x.os("objectname", this.p);
				}
				else
				{
					flag = this.L.Equals("LineItem");
					if (flag)
					{
						text = "qbUpdate" + this.p;
						this.O(text2);
						this.X(x, "DELETE");
						LPe[] columns = Ub.e(b, o.W().J());
						x.os("includeretelements", "EditSequence," + columns[0].ar("other:selectcolumnname"));
					}
				}
			}
			flag = iJ.QV(text);
			if (flag)
			{
				string paramValue = "500";
				string paramValue2 = "Unknown {0}. Please set one of the following: {1}.";
				object[] messageObjs = new object[]
				{
					"ObjectType",
					"KnownList, KnownTransaction, LineItem, List, or Transaction."
				};
				throw bOq.B(paramValue, paramValue2, messageObjs);
			}
			this.k.Clear();
			b.Yx(bik.dni.X(text), x, this);
			flag = (this.k.c() > 0);
			if (flag)
			{
				A(1);
			}
		}

		/*
		 * Response: Return no request text.
		 */
		public string qf()
		{
			string text = "";
			return text;
		}

		/*
		 * Response: Save single chunk of results.
		 */
		public void qP(tmA response)
		{
			tVW value = ((tmg)(object)response).Q();
			this.k.Add(value);
		}
	}
}
