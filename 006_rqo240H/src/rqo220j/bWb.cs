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

		public virtual void Run(OperationContext context)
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

		public void X(OperationContext context)
		{
			string methodName = "";
			SqlRequestBuilder query = this.A(context);
			query.V(P.e(), dib);
			string selectMode = query.CountModeName();
			Wii<string> countColumns = new Wii<string>();
			string includeRetElements = query.V();
			string id = query.b();
			i = query.bi();
			if (!TextHelper.IsEmpty(dic.GetSetting("PageSize")))
			{
				int pageSize = TextHelper.ToInt(dic.GetSetting("PageSize"), 0);
				if (pageSize > 0)
				{
					dib.Set("pagesize", string.Concat(pageSize));
				}
			}
			if (selectMode.Equals("CountOnly"))
			{
				methodName = "qbGetCount";
				dib.Set("specialquerytype", did);
				dib.Set("objectname", did);
				if (!TextHelper.IsEmpty(context.Wo("querytype")))
				{
					dib.Set("querytype", context.Wo("querytype"));
				}
				else
				{
					dib.Set("querytype", did);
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
					if (!did.Equals("Company") && TextHelper.IsEmpty(id))
					{
						methodName = "qbSearch" + did;
						dib.Remove("id");
					}
					else
					{
						dib.Set("id", id);
						methodName = "qbGet" + did;
					}
				}
				else if (this.W.Equals("List") || this.W.Equals("Transaction"))
				{
					if (TextHelper.IsEmpty(id))
					{
						methodName = "qbSearchEntities";
						dib.Remove("id");
					}
					else
					{
						methodName = "qbGet";
						dib.Set("id", id);
					}
					if (this.W.Equals("Transaction"))
					{
						dib.Set("objecttype", "Txn");
					}
					else
					{
						dib.Set("objecttype", "List");
					}
					dib.Set("specialquerytype", did);
					dib.Set("objectname", did);
					if (TextHelper.IsEmpty(context.Wo("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.W;
						throw CodedErrors.F(code, message, args);
					}
					dib.Set("querytype", context.Wo("querytype"));
				}
				else if (this.W.Equals("LineItem"))
				{
					methodName = "qbSearch" + did;
					if (!TextHelper.IsEmpty(id))
					{
						methodName = "qbGet" + did;
						string[] idParts = TextHelper.Split(id, "|");
						dib.Set("id", idParts[0]);
						if (idParts.Length > 1)
						{
							a = idParts[1];
						}
					}
					else
					{
						dib.Remove("id");
					}
				}
				else if (this.W.Equals("OtherCollection"))
				{
					methodName = "qbSearchEntities";
					dib.Set("specialquerytype", did);
					dib.Set("objectname", did);
					if (TextHelper.IsEmpty(context.Wo("querytype")))
					{
						string code = "500";
						string message = "A querytype must be specified if the object type is {0}.";
						object[] args = new object[1];
						args[0] = this.W;
						throw CodedErrors.F(code, message, args);
					}
					dib.Set("querytype", context.Wo("querytype"));
					dib.Set("objecttype", context.Wo("listtype"));
					if (!TextHelper.IsEmpty(id))
					{
						methodName = "qbGet";
						if (j_yH(query))
						{
							dib.Set("id", id);
						}
						else
						{
							string[] idParts = TextHelper.Split(id, "|");
							dib.Set("id", idParts[0]);
							if (idParts.Length > 1)
							{
								a = idParts[1];
							}
							string qbxmlVersion = dib.Get("qbxmlversion");
							string rawXml = "<?xml version=\"1.0\" ?><?qbxml version=\"" + qbxmlVersion + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + did + "QueryRq><" + dib.Get("listtype") + "ID>" + SecurityElement.Escape(idParts[0]) + "</" + dib.Get("listtype") + "ID></" + did + "QueryRq></QBXMLMsgsRq></QBXML>";
							dib.Set("rawxml", rawXml);
						}
					}
					else
					{
						dib.Remove("id");
					}
				}
			}
			dib.Set("PaidStatus", query.PaidStatus());
			dib.Set("ActiveStatus", query.ActiveStatus());
			if (P.e().limit > 0)
			{
				dib.Set("maxresults", string.Concat(P.e().limit));
			}
			dib.Set("includeretelements", includeRetElements);
			dib.Set("customFieldMode", dic.GetSetting("CustomFieldMode"));
			string modifiedStart = query.p();
			string modifiedEnd = query.s();
			string txnStart = query.l();
			string txnEnd = query.M();
			if (TextHelper.IsEmpty(modifiedStart) && TextHelper.IsEmpty(modifiedEnd))
			{
				dib.Set("starttxndate", txnStart);
				dib.Set("endtxndate", txnEnd);
			}
			else
			{
				dib.Set("startmodifieddate", modifiedStart);
				dib.Set("endmodifieddate", modifiedEnd);
			}
			if (!TextHelper.IsEmpty(query.e()))
			{
				dib.Set("totalbalance", query.e());
			}
			else if (!TextHelper.IsEmpty(query.u()))
			{
				dib.Set("maxbalance", query.u());
			}
			else
			{
				dib.Set("minbalance", query.D());
			}
			if (!TextHelper.IsEmpty(query.r()))
			{
				dib.Set("name", query.r());
			}
			else
			{
				dib.Remove("name");
			}
			if (!TextHelper.IsEmpty(query.i()))
			{
				dib.Set("namematchtype", query.i());
			}
			if (!TextHelper.IsEmpty(query.O()))
			{
				dib.Set("referencenumber", query.O());
			}
			else
			{
				dib.Remove("referencenumber");
			}
			if (!TextHelper.IsEmpty(query.N()))
			{
				dib.Set("referencenumbermatchtype", query.N());
			}
			if (!TextHelper.IsEmpty(query.y()))
			{
				dib.Set("entity", query.y());
			}
			else
			{
				dib.Remove("entity");
			}
			if (!TextHelper.IsEmpty(query.bH()))
			{
				dib.Set("entitytype", query.bH());
			}
			if (!TextHelper.IsEmpty(query.z()))
			{
				dib.Set("item", query.z());
			}
			else
			{
				dib.Remove("item");
			}
			if (!TextHelper.IsEmpty(query.bj()))
			{
				dib.Set("itemtype", query.bj());
			}
			if (!TextHelper.IsEmpty(query.AccountValue()))
			{
				dib.Set("account", query.AccountValue());
			}
			else
			{
				dib.Remove("account");
			}
			if (!TextHelper.IsEmpty(query.bp()))
			{
				dib.Set("accounttype", query.bp());
			}
			if (!TextHelper.IsEmpty(query.ClassValue()))
			{
				dib.Set("class", query.ClassValue());
			}
			else
			{
				dib.Remove("class");
			}
			if (!TextHelper.IsEmpty(query.ClassFilterType()))
			{
				dib.Set("classtype", query.ClassFilterType());
			}
			if (!TextHelper.IsEmpty(query.bs()))
			{
				dib.Set("deltype", query.bs());
			}
			if (!TextHelper.IsEmpty(query.Types()))
			{
				dib.Set("txntype", query.Types());
			}
			if (!TextHelper.IsEmpty(query.bg()))
			{
				dib.Set("detaillevel", query.bg());
			}
			if (!TextHelper.IsEmpty(query.PostingStatus()))
			{
				dib.Set("postingstatus", query.PostingStatus());
			}
			string tableName = P.e().b();
			if (TextHelper.EqualsIgnoreCase(tableName, "templates"))
			{
				dib.Remove("isactive");
				dib.Remove("name");
				dib.Remove("startmodifieddate");
				dib.Remove("endmodifieddate");
			}
			if (dib.Get("entityname").ToLower().Equals("transaction"))
			{
				dib.Set("includelineitems", "false");
			}
			if (TextHelper.IsEmpty(methodName))
			{
				string errorCode = "500";
				string errorMessage = "Unknown {0}. Please set one of the following: {1}.";
				object[] errorArgs = new object[2];
				errorArgs[0] = "ObjectType";
				errorArgs[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction";
				throw CodedErrors.F(errorCode, errorMessage, errorArgs);
			}
			string queryId = (string)context.GetObject("queryid");
			if (!lax.n.ContainsKey(queryId))
			{
				lax.n[queryId] = dib.Get("conn");
			}
			dib.Set("connectionguid", queryId);
			q.Clear();
			context.RunNestedInto(lax.dif.e(methodName), dib, this);
			if (!TextHelper.IsEmpty(die))
			{
				die = die.ToLower();
			}
			if (methodName.Equals("qbGetCount"))
			{
				lGG countRow = (lGG)q.p(0);
				qB.u(countColumns, countRow.y("count"), context);
				context.EndRow();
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
				while (!TextHelper.IsEmpty(nextPage))
				{
					dib.Set("rows@next", nextPage);
					q.Clear();
					context.RunNestedInto(lax.dif.e(methodName), dib, this);
					nextPage = b(die, false);
				}
			}
			else if (this.W.Equals("OtherCollection"))
			{
				w(die);
			}
		}

		private static bool j_yH(SqlRequestBuilder query)
		{
			return !query.IsTableId();
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		public void aU(AttributeBag message)
		{
			lGG row = ((luS)message).V();
			q.Add(row);
		}
	}

}
