/*
 * Runs a deleted-records query. sw reads setup through S, n and Q, calls c, and passes any Rq to
 * bik.D. c picks qbSearchDeletedEntities or qbSearchDeletedTransactions from the object type in L,
 * sends the modified-date range and deltype, and lets qP gather every response into k. Each
 * gathered item's listid or txnid is then written back to b through No and closed with Ij.
 * Depending on the iJ.QV check of rows@next, c instead goes straight to OutputDeletedItems, and
 * LineItem and OtherCollection searches also end with it.
 */
using System;

namespace rqo220j
{
	/*
	 * This class provides methods for executing SELECT statements resulting in a
	 * list of deleted entities and/or transactions or error information.
	 */
	internal class bWe : bik, mt, gN
	{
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
		 * Request: Return deleted entities or transactions from QuickBooks.
		 */
		public void c(tfx b)
		{
			bWt builder = this.y(b);
			builder.g(o.MK());
			string text = "";
			string text2 = "";
			x.os("startmodifieddate", builder.u());
			x.os("endmodifieddate", builder.A());
			if (this.L.Equals("KnownList") || this.L.Equals("List"))
			{
				text = "qbSearchDeletedEntities";
			}
			else
			{
				if (this.L.Equals("KnownTransaction") || this.L.Equals("Transaction"))
				{
					text = "qbSearchDeletedTransactions";
				}
				else
				{
					if (this.L.Equals("LineItem") || this.L.Equals("OtherCollection"))
					{
						// For LineItem and OtherCollection, only a listtype of exactly List
						// selects entities; null or any other value selects transactions. text2
						// keeps the matching KnownList or KnownTransaction for the later output
						// step.
						string text3 = b.Px("listtype");
						if (text3 != null && text3.Equals("List"))
						{
							text2 = "KnownList";
							text = "qbSearchDeletedEntities";
						}
						else
						{
							text2 = "KnownTransaction";
							text = "qbSearchDeletedTransactions";
						}
					}
				}
			}
			if (!iJ.QV(b.Px("rows@next")))
			{
				this.OutputDeletedItems(b, text2);
			}
			else
			{
				bool flag = iJ.QV(text);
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
				x.os("deltype", this.p);
				// k is cleared so the loop below sees only the chunks that qP adds during this Yx
				// call.
				this.k.Clear();
				b.Yx(bik.dni.X(text), x, this);
				for (int i = 0; i < this.k.c(); i++)
				{
					tmA item = (tmA)this.k.S(i);
					string text4 = "";
					flag = text.Equals("qbSearchDeletedEntities");
					if (flag)
					{
						flag = !iJ.QV(item.ds("listid"));
						if (flag)
						{
							text4 = item.ds("listid");
						}
					}
					else
					{
						flag = text.Equals("qbSearchDeletedTransactions");
						if (flag)
						{
							flag = !iJ.QV(item.ds("txnid"));
							if (flag)
							{
								text4 = item.ds("txnid");
							}
						}
					}
					flag = this.L.Equals("LineItem") || this.L.Equals("OtherCollection");
					if (flag)
					{
						// Line-level types key each item by a column built from bik.W(p) with Id
						// appended, and deleteby names that column; other types use a plain id
						// field.
						string text5 = bik.W(this.p);
						b.No("deleteby", text5 + "Id");
						b.No(text5 + "Id", text4);
					}
					else
					{
						b.No("id", text4);
					}
					b.Ij();
				}
				flag = this.L.Equals("LineItem") || this.L.Equals("OtherCollection");
				if (flag)
				{
					this.OutputDeletedItems(b, text2);
				}
			}
		}

		private void OutputDeletedItems(tfx b, string objecttype)
		{
			tmA request = b.If();
			iJ.Qb(b.Iw(), request, false);
			request.os("objecttype", objecttype);
			request.@do("outputitem");
			this.k.Clear();
			((tfq)(object)b).Yx(new bWb(), request, this);
			for (int i = 0; i < this.k.c(); i++)
			{
				tmA item = (tmA)this.k.S(i);
				string text = bik.W(this.p);
				b.No("deleteby", text + "Id");
				b.No(text + "Id", item.ds("id"));
				bool flag = iJ.QV(item.ds("rows@next"));
				if (!flag)
				{
					b.No("rows@next", item.ds("rows@next"));
				}
				b.Ij();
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
			this.k.Add(response);
		}
	}
}
