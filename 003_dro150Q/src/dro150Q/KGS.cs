/*
 * Performs an insert, update or delete on a point-of-sale object. dR checks the inputs, and X
 * turns the RequestFieldName/RequestFieldValue pairs into a field map. Each field is passed to an
 * So request, which SendRequest submits for the chosen operation. A CustomFields XML fragment then
 * yields one DataExt/List request per custom field, tied to the ListID from the first response.
 * Failures set i, and dc stores mz() into o only while i is set, so SendRequest can build its
 * error message from it.
 */
namespace dro150Q
{
	using System;
	using System.Collections.Generic;
	internal class KGS : KGD, SG, Rw
	{
		/// <summary>
		/// Names whose first underscore is past position 0 are grouped by the part before it. Each
		/// group is built with a KRc into one entry under that prefix, and all other names go
		/// straight to result. For example, Address_City, Address_Zip and Name give a Name entry
		/// plus one Address entry built from /City and /Zip. A leading underscore, as in _Name,
		/// does not group.
		/// </summary>
		public static Khx<string, string> X(Kmp input)
		{
			Khx<string, string> result = new Khx<string, string>();
			Khx<string, string> nested = new Khx<string, string>();
			for (int i = 0; i < input.YY("RequestFieldName"); i++)
			{
				string name = input.xN("RequestFieldName", i);
				if (name.IndexOf('_') > 0)
				{
					nested.D(name, input.xN("RequestFieldValue", i));
				}
				else
				{
					result.D(name, input.xN("RequestFieldValue", i));
				}
			}
			while (nested.f() > 0)
			{
				KRc builder = new KRc();
				builder.T(false);
				Khy keys = nested.M();
				string key = (string)keys.Yg();
				string prefix = KNB.M(key, 0, key.IndexOf('_'));
				// Every key in nested has an underscore past position 0, so IndexOf never returns
				// -1 here; for example, Address_City gives the path /City.
				string path = "/" + KNB.b(key, key.IndexOf('_') + 1);
				builder.T(path, nested.I(key));
				nested.S(key);
				while (keys.YK())
				{
					key = (string)keys.Yg();
					if (KNB.M(key, 0, key.IndexOf('_')) == prefix)
					{
						path = "/" + KNB.b(key, key.IndexOf('_') + 1);
						builder.T(path, nested.I(key));
						nested.S(key);
					}
				}
				result.D(prefix, builder.ToString());
			}
			return result;
		}
		public string xP()
		{
			KNp info = new KNp();
			info.YK("<rsb:info                            desc='Performs an INSERT (put) on the desired QBPOS object.' >");
			info.YK(KGD.P);
			info.YK("<input name='ObjectName'             desc='The API name of QBPOS object, used in the URL.' required=true />");
			info.YK("<input name='ObjectType'             desc='The API type of QBPOS object, used in the URL.' required=true />");
			info.YK("<input name='RequestFieldName#'      desc='Collection of request field names to be renamed, each name must have a RequestFieldValue matching it.' />");
			info.YK("<input name='RequestFieldValue#'     desc='Collection of request field values, each value must have an RequestFieldName matching it.' />");
			info.YK("<input name='Operation'              desc='The type of operation you wish to perform when submitting the QBPOS data.' values='INSERT,UPDATE,DELETE' required=true />");
			info.YK("<input name='QBPOSXMLVersion'        desc='The version of QBPOSXML used in the outgoing message.' />");
			info.YK("<input name='QBPOSVersion'           desc='The QB POS software version used in the outgoing message to perform a connection. />");
			info.YK("<input name='QBPOSPractice'          desc='Specifies whether to use the practice portion of QB POS. />");
			info.YK("<input name='Conn'                   desc='The connection property.' />");
			info.YK("<output name='*'                     desc='Entities may be returned with many values.' />");
			info.YK("</rsb:info>");
			return info.ToString();
		}
		protected internal bool i = false;
		/// <summary>
		/// Filled only by dc while i is set; if it is still null when a KQp is caught, the
		/// exception's own text is used.
		/// </summary>
		protected internal Kmp o = null;
		public void dR(KQB dataTransfer)
		{
			base.n = dataTransfer;
			this.E = Kty.rr(dataTransfer.Nm("ObjectName"), "");
			if (Kty.fm(this.E))
			{
				throw new KQp("QBPOSOpsSendData", "ObjectName must be set.");
			}
			this.T = Kty.rr(dataTransfer.Nm("ObjectType"), "");
			if (Kty.fm(this.T))
			{
				throw new KQp("QBPOSOpsSendData", "ObjectType must be set.");
			}
			// X pairs names with values by index, so unequal counts are rejected before anything
			// is sent.
			if (dataTransfer.Nd("RequestFieldName") != dataTransfer.Nd("RequestFieldValue"))
			{
				throw new KQp("QBPOSOpsSendData", "You must specify a RequestFieldName for each RequestFieldValue, and vice versa.");
			}
			string response = "";
			string operation = dataTransfer.Nm("Operation");
			Khx<string, string> fields = KGS.X(dataTransfer.mL());
			string ownerId = "0";
			string customFieldsXml = "";
			// ownerId starts as "0" and is used only by the custom-field requests; for ObjectName
			// DataExtDef a given OwnerID stays in fields and is sent with the main request.
			if (fields.ContainsKey("OwnerID") && !this.E.Equals("DataExtDef"))
			{
				ownerId = fields.I("OwnerID");
				fields.S("OwnerID");
			}
			if (fields.ContainsKey("CustomFields"))
			{
				customFieldsXml = fields.I("CustomFields");
				fields.S("CustomFields");
			}
			Kmp customFields = dataTransfer.NV();
			if (!Kty.fm(customFieldsXml))
			{
				try
				{
					SN document = new SN();
					// Wrapping in <Item> lets several sibling CustomField elements load as one
					// document; they are then read by 1-based index, for example
					// /Item/CustomField[2]/Name.
					document.p("<Item>" + customFieldsXml + "</Item>");
					document.j("/Item");
					int count = document.C();
					int index = 1;
					while (index <= count)
					{
						document.j("/Item/CustomField[" + index + "]/Name");
						string name = document.D();
						// Entries whose name fails the Kty.fm test are skipped, and every accepted
						// name gets exactly one value entry, the value or "", so names and values
						// stay aligned by index.
						if (!Kty.fm(name))
						{
							customFields.xY("customfield_name#", Kty.fu(name));
							document.j("/Item/CustomField[" + index + "]/Value");
							string value = document.D();
							if (!Kty.fm(value))
							{
								customFields.xY("customfield_value#", Kty.fu(value));
							}
							else
							{
								customFields.xY("customfield_value#", "");
							}
						}
						index++;
					}
				}
				catch (System.Exception)
				{
					// Any exception in the block above, not only a parse error, is reported with
					// this invalid-XML message.
					throw new KQp("QBPOSOpsSendData", "CustomFields contains an invalid XML format.");
				}
			}
			So request = new So();
			request.S("QBPOS=True");
			request.S("QBPOSVersion=" + Kty.rr(dataTransfer.Nm("QBPOSVersion"), "11"));
			request.S("QBPOSPractice=" + (Kty.k(dataTransfer.Nm("QBPOSPractice"), false) ? "True" : "False"));
			request.r(Kty.rr(dataTransfer.Nm("QBPOSXMLVersion"), "1.0"));
			request.f(Kty.rr(dataTransfer.Nm("Conn"), ""));
			request.o(this.E);
			request.W(this.T);
			Khy keys = fields.M();
			while (keys.YK())
			{
				string key = (string)keys.Yg();
				string fieldName = key;
				// KNB.M takes the part before '#', so keys such as Item#2 are sent under Item and
				// repeated fields can share one name; a '#' at position 0 leaves the key whole.
				if (fieldName.IndexOf('#') > 0)
				{
					fieldName = KNB.M(fieldName, 0, fieldName.IndexOf('#'));
				}
				request.p(fieldName, fields.I(key));
			}
			response = this.SendRequest(request, operation);
			if (customFields.YY("customfield_name") > 0)
			{
				string listId = "";
				SN document = new SN();
				document.p(response);
				// Without /[1]/ListID in the first response, listId stays empty and every
				// custom-field request carries <ListID></ListID>.
				if (document.q("/[1]/ListID"))
				{
					document.j("/[1]/ListID");
					listId = document.D();
				}
				for (int index = 0; index < customFields.YY("customfield_name"); index++)
				{
					request.y();
					request.S("QBPOS=True");
					request.S("QBPOSVersion=" + Kty.rr(dataTransfer.Nm("QBPOSVersion"), "11"));
					request.S("QBPOSPractice=" + (Kty.k(dataTransfer.Nm("QBPOSPractice"), false) ? "True" : "False"));
					request.r(Kty.rr(dataTransfer.Nm("QBPOSXMLVersion"), "1.0"));
					request.f(Kty.rr(dataTransfer.Nm("Conn"), ""));
					request.o("DataExt");
					request.W("List");
					request.p("OwnerID", ownerId);
					request.p("DataExtName", Kty.fJ(customFields.xN("customfield_name", index)));
					request.p("ListDataExtType", this.E);
					request.p("ListObjRef", "<ListID>" + listId + "</ListID>");
					request.p("DataExtValue", Kty.fJ(customFields.xN("customfield_value", index)));
					this.SendRequest(request, operation);
				}
			}
			// Reached only when every request returned without an exception; responseXml holds the
			// first response only, since the custom-field responses are not kept.
			dataTransfer.wO("success", "true");
			dataTransfer.wO("responseXml", response);
			dataTransfer.NJ();
		}
		/// <summary>
		/// Calls request.M, r or h for INSERT, UPDATE or DELETE, logs request.D() and request.l()
		/// through G, and returns request.l(). An operation matching none of the three KNB.y checks
		/// throws a KQp inside the try, so it passes through the KQp handler below.
		/// </summary>
		private string SendRequest(So request, string operation)
		{
			Kty.rT(Kty.C(), Kty.u);
			string result;
			try
			{
				if (KNB.y(operation, "INSERT"))
				{
					request.M();
					this.G(KGD.I, base.n.Nm("logfile"), request.D(), operation);
					this.G(KGD.g, base.n.Nm("logfile"), request.l(), operation);
					result = request.l();
				}
				else if (KNB.y(operation, "UPDATE"))
				{
					request.r();
					this.G(KGD.I, base.n.Nm("logfile"), request.D(), operation);
					this.G(KGD.g, base.n.Nm("logfile"), request.l(), operation);
					result = request.l();
				}
				else
				{
					if (!KNB.y(operation, "DELETE"))
					{
						throw new KQp("QBPOSOpsSendData", "Invalid operation type specified.");
					}
					request.h();
					this.G(KGD.I, base.n.Nm("logfile"), request.D(), operation);
					this.G(KGD.g, base.n.Nm("logfile"), request.l(), operation);
					result = request.l();
				}
			}
			catch (KQp ex)
			{
				// i is set before logging so dc can fill o. The message is then ex.S() when o is
				// null, or ErrorNumber:Message when the validation message fails the Kty.fm test,
				// or otherwise ErrorNumber with the validation message.
				this.i = true;
				this.G(KGD.I, base.n.Nm("logfile"), request.D(), operation);
				this.G(KGD.g, base.n.Nm("logfile"), request.l(), operation);
				if (this.o == null)
				{
					throw new KQp("QBPOSOpsSendData", ex.S());
				}
				if (Kty.fm(this.o.YN("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))
				{
					throw new KQp("QBPOSOpsSendData", this.o.YN("ErrorNumber") + ":" + this.o.YN("Message"));
				}
				if (!Kty.fm(this.o.YN("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))
				{
					throw new KQp("QBPOSOpsSendData", this.o.YN("ErrorNumber") + ":" + this.o.YN("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
				}
				throw new KQp("QBPOSOpsSendData", ex.S());
			}
			catch (System.Exception ex)
			{
				// Other exceptions log only the request text and are rethrown with Message; a KQp
				// thrown from the handler above never arrives here, because one catch clause does
				// not handle exceptions raised in a sibling catch.
				this.i = true;
				this.G(KGD.I, base.n.Nm("logfile"), request.D(), operation);
				throw new KQp("QBPOSOpsSendData", ex.Message);
			}
			return result;
		}
		public void dc(KQB dataTransfer)
		{
			if (this.i)
			{
				this.o = dataTransfer.mz();
			}
		}
	}

}
