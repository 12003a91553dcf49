/*
 * Runs a read against point-of-sale objects. dR either parses a supplied ResponseXML, fetches one
 * object by ID, or runs a search that can continue across calls, taking the kept xf from KGD.M by
 * ConnectionGUID and resuming from ItemsPushed. ParseResponse pairs response paths with output
 * names and hands the XML to a KRI parser, which is given this object. Each dc call either counts
 * a row in n against the MaxResults limit d, or, after a failure flagged in r, captures error
 * details into k for ThrowError.
 */
namespace dro150Q
{
	using System;
	using System.Collections.Generic;
	internal class KGx : KGA, SG, Rw
	{
		/// <summary>
		/// Set when a GET or search fails; it switches dc from counting rows to capturing error
		/// details.
		/// </summary>
		protected internal bool r = false;
		/// <summary>
		/// Error details captured by dc; while null, ThrowError uses the plain exception message.
		/// </summary>
		protected internal Kmp k = null;
		/// <summary>
		/// Rows pushed so far, seeded from ItemsPushed on a continued search. This int field hides
		/// an inherited n, which is why the transfer object is reached through ((KGD)this).n.
		/// </summary>
		protected internal int n = 0;
		/// <summary>
		/// MaxResults; 0 means no limit on pushed rows or page sizing.
		/// </summary>
		protected internal int d = 0;
		public string xP()
		{
			KNp info = new KNp();
			info.YK("<rsb:info                                desc='Performs an SELECT (get) on the desired QBPOS object.' >");
			info.YK(KGD.P);
			info.YK("<input name='ObjectName'                 desc='The name of the entity being searched for.' />");
			info.YK("<input name='ObjectType'                 desc='The type of object. For instance, List, Transaction.' value='List, Txn' />");
			info.YK("<input name='QBPOSXMLVersion'            desc='The version of QBPOSXML used in the outgoing message.' />");
			info.YK("<input name='QBPOSVersion'               desc='The QB POS software version used in the outgoing message to perform a connection.' />");
			info.YK("<input name='QBPOSPractice'              desc='Specifies whether to use the practice portion of QB POS.' />");
			info.YK("<input name='ID'                         desc='The ID of the specific object you wish to retrieve.' />");
			info.YK("<input name='QueryXML'                   desc='The QueryXML used to filter the search results. Not applicable when ID is specified.' />");
			info.YK("<input name='Conn'                       desc='The connection property.' />");
			info.YK("<input name='MaxResults'                 desc='Maximum number of results to be returned from this search.'/>");
			info.YK("<input name='PageSize'                   desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query.' default='0'/>");
			info.YK("<input name='XMLResponsePath#'           desc='Collection of XML Paths to be renamed, each path must have an XMLResponseAttrName matching it.' />");
			info.YK("<input name='XMLResponseAttrName#'       desc='Collection of XML Path attribute names (the attribute name the XMLResponsePath will be output as), each path must have an XMLResponsePath matching it.' />");
			info.YK("<input name='XMLArrayResponsePath#'      desc='Collection of XML Paths to be renamed and put in an array, each path must have an XMLArrayResponseAttrName matching it.' />");
			info.YK("<input name='XMLArrayResponseAttrName#'  desc='Collection of XML Path attribute names (the attribute name the XMLArrayResponsePath will be output as), each path must have an XMLArrayResponsePath matching it.' />");
			info.YK("<input name='ResponseXML'                desc='The response XML from a previous request, skips the request, and parses this as the response.' />");
			info.YK("<input name='ItemsPushed'                desc='The number of items pushed from previous calls.'/>");
			info.YK("<input name='ConnectionGUID'             desc='A unique guid used to identify an individual connection to QuickBooks POS.'/>");
			info.YK("<output name='*'                         desc='Entities may be returned with many values.' />");
			info.YK("</rsb:info>");
			return info.ToString();
		}
		/// <summary>
		/// When ResponseXML is supplied, no request is sent and it is parsed as a GET response.
		/// Otherwise an ID selects a single-object GET, and without one a paged search runs.
		/// </summary>
		public void dR(KQB dataTransfer)
		{
			((KGD)this).n = dataTransfer;
			string itemsPushed = dataTransfer.Nm("ItemsPushed");
			string connectionGuid = dataTransfer.Nm("ConnectionGUID");
			string queryXml = Kty.rr(dataTransfer.Nm("QueryXML"), "");
			string responseXml = Kty.rr(dataTransfer.Nm("ResponseXML"), "");
			// A supplied ResponseXML skips both the ObjectName/ObjectType checks and any request.
			if (Kty.fm(responseXml))
			{
				this.J = Kty.rr(dataTransfer.Nm("ID"), "");
				this.E = Kty.rr(dataTransfer.Nm("ObjectName"), "");
				if (Kty.fm(this.E))
				{
					throw new KQp("QBPOSOpsReceiveData", "ObjectName must be set.");
				}
				((KGD)this).T = Kty.rr(dataTransfer.Nm("ObjectType"), "");
				if (Kty.fm(((KGD)this).T))
				{
					throw new KQp("QBPOSOpsReceiveData", "ObjectType must be set.");
				}
				if (!Kty.fm(this.J))
				{
					So request = new So();
					request.S("QBPOS=True");
					request.S("QBPOSVersion=" + Kty.rr(dataTransfer.Nm("QBPOSVersion"), "12"));
					request.S("QBPOSPractice=" + (Kty.k(dataTransfer.Nm("QBPOSPractice"), false) ? "True" : "False"));
					request.r(Kty.rr(dataTransfer.Nm("QBPOSXMLVersion"), "1.0"));
					request.f(Kty.rr(dataTransfer.Nm("Conn"), ""));
					request.o(this.E);
					request.W(((KGD)this).T);
					try
					{
						// ThrowError ends in a throw on every path, so ParseResponse runs only
						// after a GET without an exception.
						request.n(this.J);
						this.G(KGD.I, dataTransfer.Nm("logfile"), request.D(), "GET");
						this.G(KGD.g, dataTransfer.Nm("logfile"), request.l(), "GET");
						responseXml = request.l();
					}
					catch (System.Exception ex)
					{
						this.r = true;
						this.G(KGD.I, dataTransfer.Nm("logfile"), request.D(), "GET");
						this.G(KGD.g, dataTransfer.Nm("logfile"), request.l(), "GET");
						this.ThrowError(ex.Message);
					}
					this.ParseResponse(responseXml, false);
				}
				else
				{
					xf search = new xf();
					bool isNewSearch = true;
					// A search continues only when neither ItemsPushed nor ConnectionGUID fails
					// the Kty.fm check and the GUID is a key of KGD.M. Otherwise, ItemsPushed with
					// an absent or unknown GUID is a closed connection, and a known GUID without
					// ItemsPushed has no starting point. Any other combination starts a new
					// search.
					if (!Kty.fm(itemsPushed) && !Kty.fm(connectionGuid) && KGD.M.ContainsKey(connectionGuid))
					{
						isNewSearch = false;
					}
					else
					{
						if (!Kty.fm(itemsPushed))
						{
							throw new KQp("QBPOSOpsReceiveData", "Unable to retrieve next page of results from a closed connection.");
						}
						if (!Kty.fm(connectionGuid) && KGD.M.ContainsKey(connectionGuid))
						{
							throw new KQp("QBPOSOpsReceiveData", "Attempted to retrieve next page of results without a starting point.");
						}
					}
					this.d = Kty.T(dataTransfer.Nm("maxresults"), 0);
					int pageSize = 0;
					try
					{
						pageSize = Kty.T(dataTransfer.Nm("pagesize"), 0);
					}
					catch (System.Exception)
					{
						throw new KQp("QBPOSOpsReceiveData", "A non-integral value was specified for PageSize, which must be an integer.");
					}
					if (isNewSearch)
					{
						base.n(dataTransfer, search, connectionGuid);
						search.W(true);
						search.l(101);
						search.r(this.E);
						string maxReturned = "";
						// For example, MaxResults 50 with PageSize 20 asks for 20, and with
						// PageSize 80 asks for 50. MaxResults 0 with PageSize 20 asks for 20, and
						// both 0 pass false to search.W and add no MaxReturned element.
						if (this.d > 0)
						{
							if (pageSize > 0 && pageSize < this.d)
							{
								search.f(pageSize);
								maxReturned = "<MaxReturned>" + pageSize + "</MaxReturned>";
							}
							else
							{
								search.f(this.d);
								maxReturned = "<MaxReturned>" + this.d + "</MaxReturned>";
							}
						}
						else if (pageSize > 0)
						{
							search.f(pageSize);
							maxReturned = "<MaxReturned>" + pageSize + "</MaxReturned>";
						}
						else
						{
							search.W(false);
						}
						// Any MaxReturned element goes before the caller's QueryXML, for example
						// RawSearchCriteriaXML=<MaxReturned>20</MaxReturned> followed by the
						// query.
						search.y("RawSearchCriteriaXML=" + maxReturned + queryXml);
						try
						{
							search.l();
							this.G(KGD.I, dataTransfer.Nm("logfile"), search.q(), "GET");
							this.G(KGD.g, dataTransfer.Nm("logfile"), search.I(), "GET");
							responseXml = search.I();
						}
						catch (System.Exception ex)
						{
							this.r = true;
							this.G(KGD.I, dataTransfer.Nm("logfile"), search.q(), "GET");
							this.G(KGD.g, dataTransfer.Nm("logfile"), search.I(), "GET");
							this.ThrowError(ex.Message);
						}
						this.ParseResponse(responseXml, true);
					}
					else
					{
						search = (xf)KGD.M.p(connectionGuid);
						this.n = Kty.T(itemsPushed, 0);
						// Another page is fetched only when PageSize is positive, search.W() is
						// above 0 and n has not reached a positive MaxResults; otherwise h is
						// called with the search instead.
						if (pageSize > 0 && search.W() > 0)
						{
							if (this.d > 0 && this.n >= this.d)
							{
								this.h(dataTransfer, search, connectionGuid);
							}
							else
							{
								try
								{
									// With no MaxResults, search.W() is used when it is below
									// PageSize. With MaxResults, the smaller of remaining and
									// search.W() is used when remaining is below PageSize, or else
									// search.W() when that is below PageSize. For example, d 50, n
									// 40, PageSize 20 and W() 30 give remaining 10 and f(10). When
									// no branch applies, f is not called for this page.
									if (!(this.d > 0) && search.W() < pageSize)
									{
										search.f(search.W());
									}
									else if (this.d > 0)
									{
										int remaining = this.d - this.n;
										if (remaining < pageSize)
										{
											if (remaining < search.W())
											{
												search.f(remaining);
											}
											else
											{
												search.f(search.W());
											}
										}
										else if (search.W() < pageSize)
										{
											search.f(search.W());
										}
									}
									search.C();
									this.G(KGD.I, dataTransfer.Nm("logfile"), search.q(), "GET");
									this.G(KGD.g, dataTransfer.Nm("logfile"), search.I(), "GET");
									responseXml = search.I();
								}
								catch (System.Exception ex)
								{
									this.r = true;
									this.G(KGD.I, dataTransfer.Nm("logfile"), search.q(), "GET");
									this.G(KGD.g, dataTransfer.Nm("logfile"), search.I(), "GET");
									this.ThrowError(ex.Message);
								}
								this.ParseResponse(responseXml, true);
							}
						}
						else
						{
							this.h(dataTransfer, search, connectionGuid);
						}
					}
				}
			}
			else
			{
				this.ParseResponse(responseXml, false);
			}
		}
		private void ParseResponse(string response, bool isQuery)
		{
			// For searches every configured path gets the query response element as prefix; for
			// example, ObjectName Customer gives /QBPOSXML/QBPOSXMLMsgsRs/CustomerQueryRs, so a
			// path input like /CustomerRet/Name is appended to it. For ID lookups and a supplied
			// ResponseXML, paths are used as given.
			string queryPath = isQuery ? ("/QBPOSXML/QBPOSXMLMsgsRs/" + this.E + "QueryRs") : "";
			string repeatElement = queryPath + Kty.rr(((KGD)this).n.Nm("RepeatElement"), "");
			string subRepeatElement = "";
			KhA responsePaths = new KhA();
			KhA arrayResponsePaths = new KhA();
			// Paths and names pair by index, so unequal counts are rejected before parsing.
			if (((KGD)this).n.Nd("XMLResponsePath") != ((KGD)this).n.Nd("XMLResponseAttrName"))
			{
				throw new KQp("QBPOSOpsReceiveData", "You must specify an XMLResponsePath for each XMLResponseAttrName, and vice versa.");
			}
			for (int i = 0; i < ((KGD)this).n.Nd("XMLResponsePath"); i++)
			{
				if (queryPath.Length > 0)
				{
					responsePaths.l(queryPath + ((KGD)this).n.wH("XMLResponsePath", i), ((KGD)this).n.wH("XMLResponseAttrName", i));
				}
				else
				{
					responsePaths.l(((KGD)this).n.wH("XMLResponsePath", i), ((KGD)this).n.wH("XMLResponseAttrName", i));
				}
			}
			if (((KGD)this).n.Nd("XMLArrayResponsePath") != ((KGD)this).n.Nd("XMLarrayResponseAttrName"))
			{
				throw new KQp("QBPOSOpsReceiveData", "You must specify an XMLArrayResponsePath for each XMLArrayResponseAttrName, and vice versa.");
			}
			for (int i = 0; i < ((KGD)this).n.Nd("XMLArrayResponsePath"); i++)
			{
				if (queryPath.Length > 0)
				{
					arrayResponsePaths.l(queryPath + ((KGD)this).n.wH("XMLArrayResponsePath", i), ((KGD)this).n.wH("XMLArrayResponseAttrName", i));
				}
				else
				{
					arrayResponsePaths.l(((KGD)this).n.wH("XMLArrayResponsePath", i), ((KGD)this).n.wH("XMLArrayResponseAttrName", i));
				}
			}
			KRI parser = new KRI(((KGD)this).n);
			parser.b(this);
			parser.U(arrayResponsePaths);
			if (!Kty.fm(((KGD)this).n.Nm("SubRepeatElement")))
			{
				if (queryPath.Length > 0)
				{
					subRepeatElement = queryPath;
				}
				subRepeatElement += ((KGD)this).n.Nm("SubRepeatElement");
				parser.G(subRepeatElement);
			}
			parser.a(response, responsePaths, repeatElement, true);
		}
		/// <summary>
		/// Every path ends in a throw. With k null the given message is used. Otherwise ErrorNumber
		/// is joined with Message when the validation-error message fails the Kty.fm check, or with
		/// that validation message when it passes.
		/// </summary>
		private void ThrowError(string message)
		{
			if (this.k == null)
			{
				throw new KQp("QBPOSOpsReceiveData", message);
			}
			if (Kty.fm(this.k.YN("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))
			{
				throw new KQp("QBPOSOpsReceiveData", this.k.YN("ErrorNumber") + ":" + this.k.YN("Message"));
			}
			if (!Kty.fm(this.k.YN("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))
			{
				throw new KQp("QBPOSOpsReceiveData", this.k.YN("ErrorNumber") + ":" + this.k.YN("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
			}
			throw new KQp("QBPOSOpsReceiveData", message);
		}
		public void dc(KQB dataTransfer)
		{
			// After a failure, dc only stores mz() into k. Otherwise each call counts one row and
			// pushes it only while n stays within d or d is 0; for example, d 50 with ItemsPushed
			// 48 lets two more rows through and drops the rest. rows@next, the running count, is
			// written only when Kty.fm(this.J) is true.
			if (this.r)
			{
				this.k = dataTransfer.mz();
			}
			else
			{
				this.n++;
				if (this.n <= this.d || 0 == this.d)
				{
					if (Kty.fm(this.J))
					{
						dataTransfer.wO("rows@next", Kty.fY(this.n));
					}
					dataTransfer.NJ();
				}
			}
		}
	}

}
