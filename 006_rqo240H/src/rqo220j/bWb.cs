using System;
using System.Collections.Generic;
using System.Web;
using System.Data.Common;
using System.Security;
using rqo240H;
using System.Transactions;



namespace rqo220j
{
	internal class bWb : lax, MM, Wol
	{

		public virtual void mU(llT context)
		{
			D(context);
			s(context);
			y(context);
			try
			{
				X(context);
			}
			catch (OperationException ex)
			{
				lax.e(ex);
			}
		}

		public void X(llT context)
		{
			string methodName = "";
			lSj query = this.A(context);
			query.V(P.e(), dib);
			string selectMode = query.bW();
			Wii<string> countColumns = new Wii<string>();
			string includeRetElements = query.V();
			string id = query.b();
			i = query.bi();
			if (!Ro.bo(dic.GetSetting("PageSize")))
			{
				int pageSize = Ro.um(dic.GetSetting("PageSize"), 0);
				if (pageSize > 0)
				{
					dib.oq("pagesize", string.Concat(pageSize));
				}
			}
			if (selectMode.Equals("CountOnly"))
			{
				methodName = "qbGetCount";
				dib.oq("specialquerytype", did);
				dib.oq("objectname", did);
				if (!Ro.bo(context.Wo("querytype")))
				{
					dib.oq("querytype", context.Wo("querytype"));
				}
				else
				{
					dib.oq("querytype", did);
				}
				if (P != null && P.e() != null)
				{
					countColumns = qB.F("count", P.e());
				}
			}
			else
			{
				if (this.W.Equals("KnownList") || this.W.Equals("KnownTransaction"))
				{
					if (!did.Equals("Company") && Ro.bo(id))
					{
						methodName = "qbSearch" + did;
						dib.WZ("id");
					}
					else
					{
						dib.oq("id", id);
						methodName = "qbGet" + did;
					}
				}
				else if (this.W.Equals("List") || this.W.Equals("Transaction"))
				{
					if (Ro.bo(id))
					{
						methodName = "qbSearchEntities";
						dib.WZ("id");
					}
					else
					{
						methodName = "qbGet";
						dib.oq("id", id);
					}
					if (this.W.Equals("Transaction"))
					{
						dib.oq("objecttype", "Txn");
					}
					else
					{
						dib.oq("objecttype", "List");
					}
					dib.oq("specialquerytype", did);
					dib.oq("objectname", did);
					if (Ro.bo(context.Wo("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.W;
						throw CodedErrors.F(code, message, args);
					}
					dib.oq("querytype", context.Wo("querytype"));
				}
				else if (this.W.Equals("LineItem"))
				{
					methodName = "qbSearch" + did;
					if (!Ro.bo(id))
					{
						methodName = "qbGet" + did;
						string[] idParts = Ro.ta(id, "|");
						dib.oq("id", idParts[0]);
						if (idParts.Length > 1)
						{
							a = idParts[1];
						}
					}
					else
					{
						dib.WZ("id");
					}
				}
				else if (this.W.Equals("OtherCollection"))
				{
					methodName = "qbSearchEntities";
					dib.oq("specialquerytype", did);
					dib.oq("objectname", did);
					if (Ro.bo(context.Wo("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.W;
						throw CodedErrors.F(code, message, args);
					}
					dib.oq("querytype", context.Wo("querytype"));
					dib.oq("objecttype", context.Wo("listtype"));
					if (!Ro.bo(id))
					{
						methodName = "qbGet";
						if (j_yH(query))
						{
							dib.oq("id", id);
						}
						else
						{
							string[] idParts = Ro.ta(id, "|");
							dib.oq("id", idParts[0]);
							if (idParts.Length > 1)
							{
								a = idParts[1];
							}
							string qbxmlVersion = dib.Wq("qbxmlversion");
							string rawXml = "<?xml version=\"1.0\" ?><?qbxml version=\"" + qbxmlVersion + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + did + "QueryRq><" + dib.Wq("listtype") + "ID>" + SecurityElement.Escape(idParts[0]) + "</" + dib.Wq("listtype") + "ID></" + did + "QueryRq></QBXMLMsgsRq></QBXML>";
							dib.oq("rawxml", rawXml);
						}
					}
					else
					{
						dib.WZ("id");
					}
				}
			}
			dib.oq("PaidStatus", query.bX());
			dib.oq("ActiveStatus", query.bM());
			if (P.e().limit > 0)
			{
				dib.oq("maxresults", string.Concat(P.e().limit));
			}
			dib.oq("includeretelements", includeRetElements);
			dib.oq("customFieldMode", dic.GetSetting("CustomFieldMode"));
			string modifiedStart = query.p();
			string modifiedEnd = query.s();
			string txnStart = query.l();
			string txnEnd = query.M();
			if (Ro.bo(modifiedStart) && Ro.bo(modifiedEnd))
			{
				dib.oq("starttxndate", txnStart);
				dib.oq("endtxndate", txnEnd);
			}
			else
			{
				dib.oq("startmodifieddate", modifiedStart);
				dib.oq("endmodifieddate", modifiedEnd);
			}
			if (!Ro.bo(query.e()))
			{
				dib.oq("totalbalance", query.e());
			}
			else if (!Ro.bo(query.u()))
			{
				dib.oq("maxbalance", query.u());
			}
			else
			{
				dib.oq("minbalance", query.D());
			}
			if (!Ro.bo(query.r()))
			{
				dib.oq("name", query.r());
			}
			else
			{
				dib.WZ("name");
			}
			if (!Ro.bo(query.i()))
			{
				dib.oq("namematchtype", query.i());
			}
			if (!Ro.bo(query.O()))
			{
				dib.oq("referencenumber", query.O());
			}
			else
			{
				dib.WZ("referencenumber");
			}
			if (!Ro.bo(query.N()))
			{
				dib.oq("referencenumbermatchtype", query.N());
			}
			if (!Ro.bo(query.y()))
			{
				dib.oq("entity", query.y());
			}
			else
			{
				dib.WZ("entity");
			}
			if (!Ro.bo(query.bH()))
			{
				dib.oq("entitytype", query.bH());
			}
			if (!Ro.bo(query.z()))
			{
				dib.oq("item", query.z());
			}
			else
			{
				dib.WZ("item");
			}
			if (!Ro.bo(query.bj()))
			{
				dib.oq("itemtype", query.bj());
			}
			if (!Ro.bo(query.bV()))
			{
				dib.oq("account", query.bV());
			}
			else
			{
				dib.WZ("account");
			}
			if (!Ro.bo(query.bp()))
			{
				dib.oq("accounttype", query.bp());
			}
			if (!Ro.bo(query.bb()))
			{
				dib.oq("class", query.bb());
			}
			else
			{
				dib.WZ("class");
			}
			if (!Ro.bo(query.bf()))
			{
				dib.oq("classtype", query.bf());
			}
			if (!Ro.bo(query.bs()))
			{
				dib.oq("deltype", query.bs());
			}
			if (!Ro.bo(query.bl()))
			{
				dib.oq("txntype", query.bl());
			}
			if (!Ro.bo(query.bg()))
			{
				dib.oq("detaillevel", query.bg());
			}
			if (!Ro.bo(query.bk()))
			{
				dib.oq("postingstatus", query.bk());
			}
			string tableName = P.e().b();
			if (Ro.uN(tableName, "templates"))
			{
				dib.WZ("isactive");
				dib.WZ("name");
				dib.WZ("startmodifieddate");
				dib.WZ("endmodifieddate");
			}
			if (dib.Wq("entityname").ToLower().Equals("transaction"))
			{
				dib.oq("includelineitems", "false");
			}
			if (Ro.bo(methodName))
			{
				string errorCode = "500";
				string errorMessage = "Unknown {0}. Please set one of the following: {1}.";
				object[] errorArgs = new object[2];
				errorArgs[0] = "ObjectType";
				errorArgs[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction";
				throw CodedErrors.F(errorCode, errorMessage, errorArgs);
			}
			string queryId = (string)context.Wk("queryid");
			if (!lax.n.ContainsKey(queryId))
			{
				lax.n[queryId] = dib.Wq("conn");
			}
			dib.oq("connectionguid", queryId);
			q.Clear();
			context.jc(lax.dif.e(methodName), dib, this);
			if (!Ro.bo(die))
			{
				die = die.ToLower();
			}
			if (methodName.Equals("qbGetCount"))
			{
				lGG countRow = (lGG)q.p(0);
				qB.u(countColumns, countRow.y("count"), context);
				context.SY();
			}
			else if (this.W.Equals("List") || this.W.Equals("Transaction") || this.W.Equals("KnownList") || this.W.Equals("KnownTransaction"))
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
			else if (this.W.Equals("LineItem"))
			{
				string nextPage = b(die, false);
				while (!Ro.bo(nextPage))
				{
					dib.oq("rows@next", nextPage);
					q.Clear();
					context.jc(lax.dif.e(methodName), dib, this);
					nextPage = b(die, false);
				}
			}
			else if (this.W.Equals("OtherCollection"))
			{
				w(die);
			}
		}

		private static bool j_yH(lSj query)
		{
			return !query.ba();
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
