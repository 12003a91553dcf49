using System;

namespace dro150A {
/// <summary>
/// Reads QBPOS records either by ID or by query, one page at a time, and pushes each parsed record
/// as an output row.
/// </summary>
internal class LUN : LUA, oP, Bo {


	public string Kp() {

		LVK sb = new LVK();
		sb.vr("<rsb:info" + 
                            "                                " + 
                            "desc='Performs an SELECT (get) on the desired QBPOS object.' >");
		sb.vr(LUK.a);
		sb.vr("<input name='ObjectName'                 " + 
                            "desc='The name of the entity being searched for.' />");
		sb.vr("<input name='ObjectType'                 " + 
                            "desc='The type of object. For instance, List, Transaction.' value='List, Txn' />");
		sb.vr("<input name='QBPOSXMLVersion'            " + 
                            "desc='The version of QBPOSXML used in the outgoing message. />");
		sb.vr("<input name='QBPOSVersion'               " + 
                            "desc='The QB POS software version used in the outgoing message to perform a connection. />");
		sb.vr("<input name='QBPOSPractice'              " + 
                            "desc='Specifies whether to use the practice portion of QB POS. />");
		sb.vr("<input name='ID'                         " + 
                            "desc='The ID of the specific object you wish to retrieve.' />");
		sb.vr("<input name='QueryXML'                   " + 
                            "desc='The QueryXML used to filter the search results. Not applicable when ID is specified.' />");
		sb.vr("<input name='Conn'                       " + 
                            "desc='The connection property.' />");
		sb.vr("<input name='MaxResults'                 " + 
                            "desc='Maximum number of results to be returned from this search.'/>");
		sb.vr("<input name='PageSize'                   " + 
                            "desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query.' default='0'/>");
		sb.vr("<input name='XMLResponsePath#'           " + 
                            "desc='Collection of XML Paths to be renamed, each path must have an XMLResponseAttrName matching it.' />");
		sb.vr("<input name='XMLResponseAttrName#'       " + 
                            "desc='Collection of XML Path attribute names (the attribute name the XMLResponsePath will be output as), each path must have an XMLResponsePath matching it.' />");
		sb.vr("<input name='XMLArrayResponsePath#'      " + 
                            "desc='Collection of XML Paths to be renamed and put in an array, each path must have an XMLArrayResponseAttrName matching it.' />");
		sb.vr("<input name='XMLArrayResponseAttrName#'  " + 
                            "desc='Collection of XML Path attribute names (the attribute name the XMLArrayResponsePath will be output as), each path must have an XMLArrayResponsePath matching it.' />");
		sb.vr("<input name='ResponseXML'                " + 
                            "desc='The response XML from a previous request, skips the request, and parses this as the response.' />");
		sb.vr("<input name='ItemsPushed'                " + 
                            "desc='The number of items pushed from previous calls.'/>");
		sb.vr("<input name='ConnectionGUID'             " + 
                            "desc='A unique guid used to identify an individual connection to QuickBooks POS.'/>");
		sb.vr("<output name='*'                         " + 
                            "desc='Entities may be returned with many values.' />");
		sb.vr("</rsb:info>");
		return sb.ToString();

	}

	/// <summary>
	/// Supplying ResponseXML skips every request and only the code below it that needs a live
	/// connection is bypassed; ObjectName and ObjectType are required only when a request is sent.
	/// </summary>
	public void So(LAt rb) {

		e = rb;
		string itemsPushedStr = rb.MF("ItemsPushed");
		string connGUID = rb.MF("ConnectionGUID");

		// Determine the type of request being made
		string openOp = LRN.AA(rb.MF("QueryXML"), "");
		string responseXML = LRN.AA(rb.MF("ResponseXML"), "");

		// A request is only sent when no ResponseXML has been provided.
		if (LRN.AK(responseXML)) {

			// Setup for a new request (acts like an "Open")
			this.n = LRN.AA(rb.MF("ID"), "");
			this.v = LRN.AA(rb.MF("ObjectName"), "");
			if (LRN.AK(this.v)) {
				throw new LAN("QBPOSOpsReceiveData", "ObjectName must be set.");
			}
			base.P = LRN.AA(rb.MF("ObjectType"), "");
			if (LRN.AK(base.P)) {
				throw new LAN("QBPOSOpsReceiveData", "ObjectType must be set.");
			}

			// A non-empty ID always wins over QueryXML, so QueryXML is ignored whenever ID is set.
			if (!LRN.AK(this.n)) {

				// Perform a Get request here, as we were given an ID.
				oh xmlG = new oh();

				xmlG.T("QBPOS=True");
				// QBPOSVersion defaults to "12" here, while the send operation defaults it to
				// "11".
				xmlG.T("QBPOSVersion=" + LRN.AA(rb.MF("QBPOSVersion"), "12"));
				xmlG.T("QBPOSPractice=" + (LRN.X(rb.MF("QBPOSPractice"), false) ? "True" : "False"));
				xmlG.B(LRN.AA(rb.MF("QBPOSXMLVersion"), "1.0"));
				xmlG.l(LRN.AA(rb.MF("Conn"), ""));
				xmlG.s(this.v);
				xmlG.N(base.P);

				try {

					xmlG.D(this.n);
					// Both the request and the response are logged before the response is used,
					// and again on failure, so a failed call still leaves a trace in the log file.
					l(LUK.R, rb.MF("logfile"), xmlG.k(), "GET");
					l(LUK.p, rb.MF("logfile"), xmlG.l(), "GET");
					responseXML = xmlG.l();

				} catch (Exception ex) {

					this.hasError = true;
					l(LUK.R, rb.MF("logfile"), xmlG.k(), "GET");
					l(LUK.p, rb.MF("logfile"), xmlG.l(), "GET");
					throwResponseError(ex.Message);

				}

				// Get responses are parsed with no parent path, so response paths must be given as
				// absolute paths.
				parseResponse(responseXML, false);

			} else {

				// Perform a Query here, as we were not given an ID.
				Pd xmlH = new Pd();
				bool perfNewReq = true;

				// A new query is sent only when ItemsPushed and ConnectionGUID are both present
				// and the GUID is still held in the open-connection table; otherwise the stored
				// query is resumed.
				if (LRN.AK(itemsPushedStr) || LRN.AK(connGUID) || !LUK.Y.ContainsKey(connGUID)) {

					perfNewReq = false;

				} else {

					if (!LRN.AK(itemsPushedStr)) {

						throw new LAN("QBPOSOpsReceiveData", "Unable to retrieve next page of results from a closed connection.");

					}

					if (!(LRN.AK(connGUID) || !LUK.Y.ContainsKey(connGUID))) {

						throw new LAN("QBPOSOpsReceiveData", "Attempted to retrieve next page of results without a starting point.");

					}

				}

				// MaxResults of 0 or less means no overall limit.
				this.maxResults = LRN.H(rb.MF("maxresults"), 0);

				int tmpPageSize = 0;
				// Only a non-integral PageSize is turned into this message; a missing value
				// becomes 0, meaning a single query.
				try {
					tmpPageSize = LRN.H(rb.MF("pagesize"), 0);
				} catch (Exception ex) {
					throw new LAN("QBPOSOpsReceiveData", "A non-integral value was specified for PageSize, which must be an integer.");
				}

				if (perfNewReq) {

					this.D(rb, xmlH, connGUID);
					xmlH.l(true);

					// The same value is passed on every new query.
					xmlH.P(101);

					xmlH.u(this.v);
					string maxResultsStr = "";
					if (this.maxResults > 0) {

						// With both limits set, the first page holds the smaller of the two, e.g.
						// PageSize 50 and MaxResults 120 asks for 50 rows.
						if (tmpPageSize > 0 && tmpPageSize < this.maxResults) {

							xmlH.V(tmpPageSize);
							maxResultsStr = "<MaxReturned>" + tmpPageSize + "</MaxReturned>";

						} else {

							xmlH.V(this.maxResults);
							maxResultsStr = "<MaxReturned>" + this.maxResults + "</MaxReturned>";

						}

					} else {

						// Apply pageSize here
						if (tmpPageSize > 0) {

							xmlH.V(tmpPageSize);
							maxResultsStr = "<MaxReturned>" + tmpPageSize + "</MaxReturned>";

						} else {

							// Neither set
							xmlH.l(false);

						}

					}

					// The MaxReturned element is placed ahead of the caller's QueryXML, so
					// QueryXML must not carry its own MaxReturned.
					xmlH.Q("RawSearchCriteriaXML=" + maxResultsStr + openOp);

					try {

						xmlH.V();
						l(LUK.R, rb.MF("logfile"), xmlH.H(), "GET");
						l(LUK.p, rb.MF("logfile"), xmlH.u(), "GET");
						responseXML = xmlH.u();

					} catch (Exception ex) {

						this.hasError = true;
						l(LUK.R, rb.MF("logfile"), xmlH.H(), "GET");
						l(LUK.p, rb.MF("logfile"), xmlH.u(), "GET");
						throwResponseError(ex.Message);

					}

					parseResponse(responseXML, true);

				} else {

					// We've already performed a request (an outstanding query).
					xmlH = (Pd)LUK.Y.k(connGUID);

					// ItemsPushed counts rows already returned, so the remaining allowance is
					// MaxResults minus this value.
					this.itemsPushed = LRN.H(itemsPushedStr, 0);

					// Paging continues only while PageSize is set and the stored query still
					// reports a positive count; otherwise the connection is closed.
					if (tmpPageSize > 0 && xmlH.Q() > 0) {

						int totalResults;
						// Once the limit has been reached the connection is closed and no further
						// page is fetched.
						if (this.maxResults > 0 && this.itemsPushed >= this.maxResults) {

							O(rb, xmlH, connGUID);

						} else {

							try {

								// Without a limit, a remainder smaller than a page shrinks the
								// last request to that remainder.
								if (this.maxResults <= 0 && xmlH.Q() < tmpPageSize) {

									xmlH.V(xmlH.Q());

								} else {

									if (this.maxResults > 0) {

										// For example, MaxResults 120 with 100 pushed leaves 20,
										// which is requested instead of a full page of 50.
										totalResults = (this.maxResults - this.itemsPushed);
										if (totalResults < tmpPageSize) {

											if ((totalResults) < (xmlH.Q())) {

												xmlH.V(totalResults);

											} else {

												xmlH.V(xmlH.Q());

											}

										} else {

											if(xmlH.Q() < tmpPageSize) {

												xmlH.V(xmlH.Q());

											}

										}

									}

								}

								xmlH.O();

								l(LUK.R, rb.MF("logfile"), xmlH.H(), "GET");
								l(LUK.p, rb.MF("logfile"), xmlH.u(), "GET");
								responseXML = xmlH.u();

							} catch (Exception ex) {

								this.hasError = true;
								l(LUK.R, rb.MF("logfile"), xmlH.H(), "GET");
								l(LUK.p, rb.MF("logfile"), xmlH.u(), "GET");
								throwResponseError(ex.Message);

							}

							parseResponse(responseXML, true);

						}

					} else {

						O(rb, xmlH, connGUID);

					}
				}
			}

		}

	}

	/// <summary>
	/// For queries, every path is placed under /QBPOSXML/QBPOSXMLMsgsRs/&lt;ObjectName&gt;QueryRs;
	/// Get responses use the paths as given.
	/// </summary>
	private void parseResponse(string wb, bool xb) {

		// Create a parent string if we are query performing the search
		string parentPath;
		if (xb) {
			parentPath = "/QBPOSXML/QBPOSXMLMsgsRs/" + this.v + "QueryRs";
		} else {
			parentPath = "";
		}

		// This is fine since the parentPath defaults to nothing
		string xmlPath = parentPath + LRN.AA(e.MF("RepeatElement"), "");
		string subRepeatPath = "";

		Lfm xmlPathMapping = new Lfm();
		Lfm xmlArrayPathMapping = new Lfm();

		// Path and attribute-name lists are paired by index, so their counts must match.
		if (e.MS("XMLResponsePath") != e.MS("XMLResponseAttrName")) {
			throw new LAN("QBPOSOpsReceiveData", "You must specify an XMLResponsePath for each XMLResponseAttrName, and vice versa.");
		}

		for (int i = 0; i < e.MS("XMLResponsePath"); i++) {

			if (parentPath.Length > 0) {
				xmlPathMapping.f(parentPath + e.nL("XMLResponsePath", i), e.nL("XMLResponseAttrName", i));
			} else {
				xmlPathMapping.f(e.nL("XMLResponsePath", i), e.nL("XMLResponseAttrName", i));

			}
		}

		// This count reads "XMLarrayResponseAttrName" with a lowercase "a", unlike the input name
		// listed in the info block.
		if (e.MS("XMLArrayResponsePath") != e.MS("XMLarrayResponseAttrName")) {
			throw new LAN("QBPOSOpsReceiveData", "You must specify an XMLArrayResponsePath for each XMLArrayResponseAttrName, and vice versa.");
		}

		for (int i = 0; i < e.MS("XMLArrayResponsePath"); i++) {

			if (parentPath.Length > 0) {
				xmlArrayPathMapping.f(parentPath + e.nL("XMLArrayResponsePath", i), e.nL("XMLArrayResponseAttrName", i));
			} else {
				xmlArrayPathMapping.f(e.nL("XMLArrayResponsePath", i), e.nL("XMLArrayResponseAttrName", i));
			}

		}

		LBL lr = new LBL(e);
		lr.G(this);
		lr.P(xmlArrayPathMapping);

		if (!(LRN.AK(e.MF("SubRepeatElement")))) {

			if (parentPath.Length > 0) {
				subRepeatPath = parentPath;
			}
			subRepeatPath += e.MF("SubRepeatElement");
			lr.V(subRepeatPath);

		}

		lr.e(wb, xmlPathMapping, xmlPath, true);
	}

	/// <summary>
	/// Throws in every case: the raw message when no error response was captured, otherwise the
	/// error number with either the validation message or the general message.
	/// </summary>
	private void throwResponseError(string qb) {

		if (this.errorResponse == null) {
			// Happens when no response was sent by the provider to the connector
			throw new LAN("QBPOSOpsReceiveData", qb);

		}

		if (LRN.AK(this.errorResponse.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
			throw new LAN("QBPOSOpsReceiveData", this.errorResponse.GetAttr("ErrorNumber") + ":" + this.errorResponse.GetAttr("Message"));
		}

		if (!(LRN.AK(this.errorResponse.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))) {
			throw new LAN("QBPOSOpsReceiveData", this.errorResponse.GetAttr("ErrorNumber") + ":" + this.errorResponse.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
		}

		throw new LAN("QBPOSOpsReceiveData", qb);
	}

	/// <summary>
	/// While an error is pending the row is kept as the error response rather than output.
	/// </summary>
	public void Sg(LAt rb) {

		if (hasError) {
			errorResponse = rb.FZ();
		} else {

			// Rows past MaxResults are counted but not output; a MaxResults of 0 outputs every
			// row.
			this.itemsPushed = (this.itemsPushed + 1);
			if (this.itemsPushed <= maxResults || maxResults == 0) {

				// rows@next is set only for queries, giving the caller the ItemsPushed value to
				// send with the next page request.
				if (LRN.AK(this.n)) {
					rb.nU("rows@next", LRN.Au(this.itemsPushed));
				}
				rb.My();

			}

		}

	}

	protected internal bool hasError = false;

	protected internal LEN errorResponse = null;

	protected internal int itemsPushed = 0;

	protected internal int maxResults = 0;

}
}
