using System;
using System.Collections.Generic;
using System.Web;
using System.Data.Common;
using System.Security;
using rm_l3ash.Tx1a.n833nf;
using rm_l3ash.ghnkq.n833nf;
using rm_l3ash.yqcw7.l4sn.k0b1a;
using rm_l3ash.vnsq7.rqxq;
using System.Transactions;



namespace rqo220j
{
	internal class bWb : bik, mt, gN
	{

		public virtual void sw(tfx context)
		{
			S(context);
			n(context);
			Q(context);
			try
			{
				X(context);
			}
			catch (Rq ex)
			{
				bik.D(ex);
			}
		}

		public void X(tfx context)
		{
			string methodName = "";
			bWt query = this.y(context);
			query.i(W(p));
			query.Q(o.W(), x);
			string selectMode = query.yy();
			LYe<string> countColumns = new LYe<string>();
			string includeRetElements = query.c();
			string id = query.y();
			t = query.yb();
			if (!iJ.QV(dnh.YP("PageSize")))
			{
				int pageSize = dnh.lH("PageSize", 0);
				if (pageSize > 0)
				{
					x.os("pagesize", string.Concat((object)pageSize));
				}
			}
			if (selectMode.Equals("CountOnly"))
			{
				methodName = "qbGetCount";
				x.os("specialquerytype", p);
				x.os("objectname", p);
				if (!iJ.QV(dng.Px("querytype")))
				{
					x.os("querytype", dng.Px("querytype"));
				}
				else
				{
					x.os("querytype", p);
				}
				if (o != null && o.W() != null)
				{
					countColumns = Ub.F("count", o.W());
				}
			}
			else
			{
				if (this.L.Equals("KnownList") || this.L.Equals("KnownTransaction"))
				{
					if (!p.Equals("Company") && iJ.QV(id))
					{
						methodName = "qbSearch" + p;
						x.@do("id");
					}
					else
					{
						x.os("id", id);
						methodName = "qbGet" + p;
					}
				}
				else if (this.L.Equals("List") || this.L.Equals("Transaction"))
				{
					if (iJ.QV(id))
					{
						methodName = "qbSearchEntities";
						x.@do("id");
					}
					else
					{
						methodName = "qbGet";
						x.os("id", id);
					}
					if (this.L.Equals("Transaction"))
					{
						x.os("objecttype", "Txn");
					}
					else
					{
						x.os("objecttype", "List");
					}
					x.os("specialquerytype", p);
					x.os("objectname", p);
					if (iJ.QV(dng.Px("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.L;
						throw bOq.B(code, message, args);
					}
					x.os("querytype", dng.Px("querytype"));
				}
				else if (this.L.Equals("LineItem"))
				{
					methodName = "qbSearch" + p;
					if (!iJ.QV(id))
					{
						methodName = "qbGet" + p;
						string[] idParts = iJ.vu(id, "|");
						x.os("id", idParts[0]);
						if (idParts.Length > 1)
						{
							a = idParts[1];
						}
					}
					else
					{
						x.@do("id");
					}
				}
				else if (this.L.Equals("OtherCollection"))
				{
					methodName = "qbSearchEntities";
					x.os("specialquerytype", p);
					x.os("objectname", p);
					if (iJ.QV(dng.Px("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.L;
						throw bOq.B(code, message, args);
					}
					x.os("querytype", dng.Px("querytype"));
					x.os("objecttype", dng.Px("listtype"));
					if (!iJ.QV(id))
					{
						methodName = "qbGet";
						if (j_yH(query))
						{
							x.os("id", id);
						}
						else
						{
							string[] idParts = iJ.vu(id, "|");
							x.os("id", idParts[0]);
							if (idParts.Length > 1)
							{
								a = idParts[1];
							}
							string qbxmlVersion = x.ds("");
							string rawXml = "<?xml version=\"1.0\" ?><?qbxml version=\"" + qbxmlVersion + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + p + "QueryRq><" + x.ds("listtype") + "ID>" + SecurityElement.Escape(idParts[0]) + "</" + x.ds("listtype") + "ID></" + p + "QueryRq></QBXMLMsgsRq></QBXML>";
							x.os("rawxml", rawXml);
						}
					}
					else
					{
						x.@do("id");
					}
				}
			}
			x.os("PaidStatus", query.HV());
			x.os("ActiveStatus", query.Hg());
			if (!(dnh.lG("supportenhancedsql", true) && o.W().vf() != null || o.K() != Lsi.blw4 || !(o.O().t() > 0)))
			{
				x.os("maxresults", string.Concat((object)o.O().t()));
			}
			x.os("includeretelements", includeRetElements);
			x.os("customFieldMode", dnh.YP(biV.O));
			string modifiedStart = query.u();
			string modifiedEnd = query.A();
			string txnStart = query.t();
			string txnEnd = query.D();
			if (iJ.QV(modifiedStart) && iJ.QV(modifiedEnd))
			{
				x.os("starttxndate", txnStart);
				x.os("endtxndate", txnEnd);
			}
			else
			{
				x.os("startmodifieddate", modifiedStart);
				x.os("endmodifieddate", modifiedEnd);
			}
			if (!iJ.QV(query.n()))
			{
				x.os("totalbalance", query.n());
			}
			else if (!iJ.QV(query.V()))
			{
				x.os("maxbalance", query.V());
			}
			else
			{
				x.os("minbalance", query.S());
			}
			if (!iJ.QV(query.g()))
			{
				x.os("name", query.g());
			}
			else
			{
				x.@do("name");
			}
			if (!iJ.QV(query.W()))
			{
				x.os("namematchtype", query.W());
			}
			if (!iJ.QV(query.m()))
			{
				x.os("referencenumber", query.m());
			}
			else
			{
				x.@do("referencenumber");
			}
			if (!iJ.QV(query.i()))
			{
				x.os("referencenumbermatchtype", query.i());
			}
			if (!iJ.QV(query.Hc()))
			{
				x.os("entity", query.Hc());
			}
			else
			{
				x.@do("entity");
			}
			if (!iJ.QV(query.Ht()))
			{
				x.os("entitytype", query.Ht());
			}
			if (!iJ.QV(query.Hy()))
			{
				x.os("item", query.Hy());
			}
			else
			{
				x.@do("item");
			}
			if (!iJ.QV(query.HW()))
			{
				x.os("itemtype", query.HW());
			}
			if (!iJ.QV(query.Hu()))
			{
				x.os("account", query.Hu());
			}
			else
			{
				x.@do("account");
			}
			if (!iJ.QV(query.HD()))
			{
				x.os("accounttype", query.HD());
			}
			if (!iJ.QV(query.HA()))
			{
				x.os("class", query.HA());
			}
			else
			{
				x.@do("class");
			}
			if (!iJ.QV(query.Hi()))
			{
				x.os("classtype", query.Hi());
			}
			if (!iJ.QV(query.Hn()))
			{
				x.os("deltype", query.Hn());
			}
			if (!iJ.QV(query.HS()))
			{
				x.os("txntype", query.HS());
			}
			if (!iJ.QV(query.Hm()))
			{
				x.os("detaillevel", query.Hm());
			}
			if (!iJ.QV(query.yc()))
			{
				x.os("postingstatus", query.yc());
			}
			string tableName = o.W().J();
			if (tgO.n(tableName, "templates"))
			{
				x.@do("isactive");
				x.@do("name");
				x.@do("startmodifieddate");
				x.@do("endmodifieddate");
			}
			if (x.ds("entityname").ToLower().Equals("transaction"))
			{
				x.os("includelineitems", "false");
			}
			if (iJ.QV(methodName))
			{
				string errorCode = "500";
				string errorMessage = "Unknown {0}. Please set one of the following: {1}.";
				object[] errorArgs = new object[2];
				errorArgs[0] = "ObjectType";
				errorArgs[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction";
				throw bOq.B(errorCode, errorMessage, errorArgs);
			}
			string queryId = (string)context.Pj("queryid");
			if (!bik.dnf.ContainsKey((object)queryId))
			{
				bik.dnf.X((object)queryId, (object)dnh.cx());
			}
			x.os("connectionguid", queryId);
			k.Clear();
			((tfq)(object)context).lG(bik.dni.X(methodName), x, (gN)this, context.If());
			if (!iJ.QV(u))
			{
				u = u.ToLower();
			}
			if (methodName.Equals("qbGetCount"))
			{
				tVW countRow = (tVW)k.S(0);
				Ub.u(countColumns, countRow.u("count"), dng.IM());
				dng.Ij();
			}
			else if (this.L.Equals("List") || this.L.Equals("Transaction") || this.L.Equals("KnownList") || this.L.Equals("KnownTransaction"))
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
			else if (this.L.Equals("LineItem"))
			{
				string nextPage = e(u, false);
				while (!iJ.QV(nextPage))
				{
					x.os("rows@next", nextPage);
					k.Clear();
					((tfq)(object)context).Yx(bik.dni.X(methodName), x, (gN)this);
					nextPage = e(u, false);
				}
			}
			else if (this.L.Equals("OtherCollection"))
			{
				g(u);
			}
		}

		private static bool j_yH(bWt query)
		{
			return !query.yH();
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
