/*
 * Reads QBPOS records and writes each one as an output row. Run takes one of three paths. It
 * parses a supplied ResponseXML directly, or it does a Get by ID through GPB, or it runs a
 * QbxmlQuery search that can be resumed page by page across calls. A resumed search uses
 * ConnectionGUID, looked up in QBPOSOperationLogger.Connections, and ItemsPushed. parseResponse
 * turns the XMLResponsePath and XMLArrayResponsePath inputs into path-to-name maps and hands the
 * XML to ResponseRowReader, which calls back ReceiveRow for each row. The fields itemsPushed,
 * maxResults, hasError and errorResponse are shared between Run, ReceiveRow and
 * throwResponseError. CurrentOperation must be set before parsing, because parseResponse reads its
 * inputs from it.
 */
using System;
using rqo240H;

namespace dro150A {
internal class QBPOSReceiveData : QBPOSConnectionManager, Operation, IRowReceiver {


	/// <summary>
	/// Builds the rsb:info descriptor. Names ending in '#' are collections whose entries
	/// parseResponse pairs by index.
	/// </summary>
	public string mj() {

		TextAppender sb = new TextAppender();
		sb.Append("<rsb:info" + 
                            "                                " + 
                            "desc='Performs an SELECT (get) on the desired QBPOS object.' >");
		sb.Append(QBPOSOperationLogger.NamespaceDeclaration);
		sb.Append("<input name='ObjectName'                 " + 
                            "desc='The name of the entity being searched for.' />");
		sb.Append("<input name='ObjectType'                 " + 
                            "desc='The type of object. For instance, List, Transaction.' value='List, Txn' />");
		sb.Append("<input name='QBPOSXMLVersion'            " + 
                            "desc='The version of QBPOSXML used in the outgoing message.' />");
		sb.Append("<input name='QBPOSVersion'               " + 
                            "desc='The QB POS software version used in the outgoing message to perform a connection.' />");
		sb.Append("<input name='QBPOSPractice'              " + 
                            "desc='Specifies whether to use the practice portion of QB POS.' />");
		sb.Append("<input name='ID'                         " + 
                            "desc='The ID of the specific object you wish to retrieve.' />");
		sb.Append("<input name='QueryXML'                   " + 
                            "desc='The QueryXML used to filter the search results. Not applicable when ID is specified.' />");
		sb.Append("<input name='Conn'                       " + 
                            "desc='The connection property.' />");
		sb.Append("<input name='MaxResults'                 " + 
                            "desc='Maximum number of results to be returned from this search.'/>");
		sb.Append("<input name='PageSize'                   " + 
                            "desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query.' default='0'/>");
		sb.Append("<input name='XMLResponsePath#'           " + 
                            "desc='Collection of XML Paths to be renamed, each path must have an XMLResponseAttrName matching it.' />");
		sb.Append("<input name='XMLResponseAttrName#'       " + 
                            "desc='Collection of XML Path attribute names (the attribute name the XMLResponsePath will be output as), each path must have an XMLResponsePath matching it.' />");
		sb.Append("<input name='XMLArrayResponsePath#'      " + 
                            "desc='Collection of XML Paths to be renamed and put in an array, each path must have an XMLArrayResponseAttrName matching it.' />");
		sb.Append("<input name='XMLArrayResponseAttrName#'  " + 
                            "desc='Collection of XML Path attribute names (the attribute name the XMLArrayResponsePath will be output as), each path must have an XMLArrayResponsePath matching it.' />");
		sb.Append("<input name='ResponseXML'                " + 
                            "desc='The response XML from a previous request, skips the request, and parses this as the response.' />");
		sb.Append("<input name='ItemsPushed'                " + 
                            "desc='The number of items pushed from previous calls.'/>");
		sb.Append("<input name='ConnectionGUID'             " + 
                            "desc='A unique guid used to identify an individual connection to QuickBooks POS.'/>");
		sb.Append("<output name='*'                         " + 
                            "desc='Entities may be returned with many values.' />");
		sb.Append("</rsb:info>");
		return sb.ToString();

	}

	public void Run(OperationContext rb) {

		// Set first, because parseResponse reads RepeatElement, SubRepeatElement and the path
		// collections from CurrentOperation rather than from rb.
		CurrentOperation = rb;
		string itemsPushedStr = rb.GetInput("ItemsPushed");
		string connGUID = rb.GetInput("ConnectionGUID");

		// Determine the type of request being made
		string openOp = TextHelper.OrFallback(rb.GetInput("QueryXML"), "");
		string responseXML = TextHelper.OrFallback(rb.GetInput("ResponseXML"), "");

		// A request is only sent when no ResponseXML has been provided.
		if (TextHelper.IsEmpty(responseXML)) {

			// Setup for a new request (acts like an "Open")
			this.ActionName = TextHelper.OrFallback(rb.GetInput("ID"), "");
			// ObjectName and ObjectType are checked only on the request paths; a call that
			// supplies ResponseXML needs neither.
			this.EntityName = TextHelper.OrFallback(rb.GetInput("ObjectName"), "");
			if (TextHelper.IsEmpty(this.EntityName)) {
				throw new OperationException("QBPOSOpsReceiveData", "ObjectName must be set.");
			}
			base.TableName = TextHelper.OrFallback(rb.GetInput("ObjectType"), "");
			if (TextHelper.IsEmpty(base.TableName)) {
				throw new OperationException("QBPOSOpsReceiveData", "ObjectType must be set.");
			}

			// A non-empty ID selects a single Get. ActionName keeps that ID, and ReceiveRow later
			// uses it to leave out rows@next.
			if (!TextHelper.IsEmpty(this.ActionName)) {

				// Perform a Get request here, as we were given an ID.
				GPB xmlG = new GPB(null, new object());

				xmlG.Config("QBPOS=True");
				// QBPOSVersion defaults to "12" here and QBPOSXMLVersion to "1.0"; QBPOSPractice
				// is reduced to the literal strings True or False.
				xmlG.Config("QBPOSVersion=" + TextHelper.OrFallback(rb.GetInput("QBPOSVersion"), "12"));
				xmlG.Config("QBPOSPractice=" + (TextHelper.ToBoolean(rb.GetInput("QBPOSPractice"), false) ? "True" : "False"));
				xmlG.SetQbxmlVersion(TextHelper.OrFallback(rb.GetInput("QBPOSXMLVersion"), "1.0"));
				xmlG.SetConnectionString(TextHelper.OrFallback(rb.GetInput("Conn"), ""));
				xmlG.F(this.EntityName);
				xmlG.e(base.TableName);

				try {

					xmlG.Get(this.ActionName);
					LogExchange(QBPOSOperationLogger.RequestSent, rb.GetInput("logfile"), xmlG.GetLastRequest(), "GET");
					LogExchange(QBPOSOperationLogger.ResponseReceived, rb.GetInput("logfile"), xmlG.GetLastResponse(), "GET");
					responseXML = xmlG.GetLastResponse();

				} catch (Exception ex) {

					// The exchange is logged before throwResponseError, which throws on every
					// path, so parseResponse below runs only after a successful Get.
					this.hasError = true;
					LogExchange(QBPOSOperationLogger.RequestSent, rb.GetInput("logfile"), xmlG.GetLastRequest(), "GET");
					LogExchange(QBPOSOperationLogger.ResponseReceived, rb.GetInput("logfile"), xmlG.GetLastResponse(), "GET");
					throwResponseError(ex.Message);

				}

				// false means no QueryRs prefix, so the configured paths are used exactly as
				// given.
				parseResponse(responseXML, false);

			} else {

				// Perform a Query here, as we were not given an ID.
				QbxmlQuery xmlH = new QbxmlQuery(null, new object());
				bool perfNewReq = true;

				// The stored query is resumed only when ItemsPushed and ConnectionGUID are both
				// present and the GUID is still held in the open-connection table; otherwise a new
				// query is sent.
				if (!(TextHelper.IsEmpty(itemsPushedStr) || TextHelper.IsEmpty(connGUID) || !QBPOSOperationLogger.Connections.ContainsKey(connGUID))) {

					perfNewReq = false;

				} else {

					// There is no resumable connection here, so asking for a next page with
					// ItemsPushed is an error even if a GUID was given.
					if (!TextHelper.IsEmpty(itemsPushedStr)) {

						throw new OperationException("QBPOSOpsReceiveData", "Unable to retrieve next page of results from a closed connection.");

					}

					// Only ItemsPushed is empty at this point. A GUID that is still live without
					// ItemsPushed is rejected, while a GUID absent from the table starts a new
					// query under that GUID.
					if (!(TextHelper.IsEmpty(connGUID) || !QBPOSOperationLogger.Connections.ContainsKey(connGUID))) {

						throw new OperationException("QBPOSOpsReceiveData", "Attempted to retrieve next page of results without a starting point.");

					}

				}

				// 0 means no limit; ReceiveRow treats a maxResults of 0 as unlimited.
				this.maxResults = TextHelper.ToInt(rb.GetInput("maxresults"), 0);

				int tmpPageSize = 0;
				// A PageSize that does not parse is reported with a PageSize-specific message.
				try {
					tmpPageSize = TextHelper.ToInt(rb.GetInput("pagesize"), 0);
				} catch (Exception ex) {
					throw new OperationException("QBPOSOpsReceiveData", "A non-integral value was specified for PageSize, which must be an integer.");
				}

				if (perfNewReq) {

					this.OpenQuery(rb, xmlH, connGUID);
					xmlH.u(true);

					xmlH.p(101);

					xmlH.y(this.EntityName);
					string maxResultsStr = "";
					// The first request asks for the smaller limit. For example, maxResults 250
					// with page size 100 requests 100; maxResults 50 with page size 100 requests
					// 50; maxResults 0 with page size 100 requests 100. With neither set, u(false)
					// is called and no MaxReturned element is written.
					if (this.maxResults > 0) {

						if (tmpPageSize > 0 && tmpPageSize < this.maxResults) {

							xmlH.e(tmpPageSize);
							maxResultsStr = "<MaxReturned>" + tmpPageSize + "</MaxReturned>";

						} else {

							xmlH.e(this.maxResults);
							maxResultsStr = "<MaxReturned>" + this.maxResults + "</MaxReturned>";

						}

					} else {

						// Apply pageSize here
						if (tmpPageSize > 0) {

							xmlH.e(tmpPageSize);
							maxResultsStr = "<MaxReturned>" + tmpPageSize + "</MaxReturned>";

						} else {

							// Neither set
							xmlH.u(false);

						}

					}

					// For example, page size 100 gives "<MaxReturned>100</MaxReturned>" followed
					// by the caller's QueryXML.
					xmlH.Config("RawSearchCriteriaXML=" + maxResultsStr + openOp);

					try {

						xmlH.Search();
						LogExchange(QBPOSOperationLogger.RequestSent, rb.GetInput("logfile"), xmlH.GetRequestXml(), "GET");
						LogExchange(QBPOSOperationLogger.ResponseReceived, rb.GetInput("logfile"), xmlH.GetResponseXml(), "GET");
						responseXML = xmlH.GetResponseXml();

					} catch (Exception ex) {

						this.hasError = true;
						LogExchange(QBPOSOperationLogger.RequestSent, rb.GetInput("logfile"), xmlH.GetRequestXml(), "GET");
						LogExchange(QBPOSOperationLogger.ResponseReceived, rb.GetInput("logfile"), xmlH.GetResponseXml(), "GET");
						throwResponseError(ex.Message);

					}

					// true prefixes every configured path with /QBPOSXML/QBPOSXMLMsgsRs/ plus
					// EntityName plus QueryRs.
					parseResponse(responseXML, true);

				} else {

					// We've already performed a request (an outstanding query).
					xmlH = (QbxmlQuery)QBPOSOperationLogger.Connections.Get(connGUID);

					// The count from earlier calls is restored, so ReceiveRow keeps numbering
					// rows@next and checking maxResults across pages.
					this.itemsPushed = TextHelper.ToInt(itemsPushedStr, 0);

					// Paging continues only with a positive page size and a positive xmlH.O();
					// otherwise the stored query is closed and no rows are written.
					if (tmpPageSize > 0 && xmlH.O() > 0) {

						int totalResults;
						// The limit has already been reached, for example maxResults 200 with 200
						// items pushed, so the query is closed instead of fetching more.
						if (this.maxResults > 0 && this.itemsPushed >= this.maxResults) {

							CloseQuery(rb, xmlH, connGUID);

						} else {

							try {

								// With no limit and xmlH.O() below the page size, the next fetch
								// is sized to xmlH.O().
								if (this.maxResults <= 0 && xmlH.O() < tmpPageSize) {

									xmlH.e(xmlH.O());

								} else {

									if (this.maxResults > 0) {

										// Worked example: maxResults 250 with 200 pushed leaves
										// 50, which is below page size 100. If xmlH.O() is 80,
										// e(50) is used; if xmlH.O() is 30, e(30) is used.
										totalResults = (this.maxResults - this.itemsPushed);
										if (totalResults < tmpPageSize) {

											if ((totalResults) < (xmlH.O())) {

												xmlH.e(totalResults);

											} else {

												xmlH.e(xmlH.O());

											}

										} else {

											// With at least a full page left, the size is lowered
											// only when xmlH.O() is smaller than the page size;
											// otherwise the size set earlier stays.
											if(xmlH.O() < tmpPageSize) {

												xmlH.e(xmlH.O());

											}

										}

									}

								}

								xmlH.SearchNext();

								LogExchange(QBPOSOperationLogger.RequestSent, rb.GetInput("logfile"), xmlH.GetRequestXml(), "GET");
								LogExchange(QBPOSOperationLogger.ResponseReceived, rb.GetInput("logfile"), xmlH.GetResponseXml(), "GET");
								responseXML = xmlH.GetResponseXml();

							} catch (Exception ex) {

								this.hasError = true;
								LogExchange(QBPOSOperationLogger.RequestSent, rb.GetInput("logfile"), xmlH.GetRequestXml(), "GET");
								LogExchange(QBPOSOperationLogger.ResponseReceived, rb.GetInput("logfile"), xmlH.GetResponseXml(), "GET");
								throwResponseError(ex.Message);

							}

							// Page results are parsed with the QueryRs prefix, like the first
							// page.
							parseResponse(responseXML, true);

						}

					} else {

						CloseQuery(rb, xmlH, connGUID);

					}
				}
			}

		} else {

			// A given response (such as the one a send returned) is read as a Get response.
			parseResponse(responseXML, false);

		}

	}

	/// <summary>
	/// Maps each configured response path to its output attribute name and streams the XML through
	/// ResponseRowReader, with this object as the row receiver.
	/// </summary>
	private void parseResponse(string wb, bool xb) {

		// Create a parent string if we are query performing the search
		string parentPath;
		if (xb) {
			parentPath = "/QBPOSXML/QBPOSXMLMsgsRs/" + this.EntityName + "QueryRs";
		} else {
			parentPath = "";
		}

		// This is fine since the parentPath defaults to nothing
		string xmlPath = parentPath + TextHelper.OrFallback(CurrentOperation.GetInput("RepeatElement"), "");
		string subRepeatPath = "";

		LookupTable xmlPathMapping = new LookupTable();
		LookupTable xmlArrayPathMapping = new LookupTable();

		// Mismatched counts are rejected before any reading, since paths and names are paired by
		// index.
		if (CurrentOperation.InputCount("XMLResponsePath") != CurrentOperation.InputCount("XMLResponseAttrName")) {
			throw new OperationException("QBPOSOpsReceiveData", "You must specify an XMLResponsePath for each XMLResponseAttrName, and vice versa.");
		}

		for (int i = 0; i < CurrentOperation.InputCount("XMLResponsePath"); i++) {

			if (parentPath.Length > 0) {
				// For example, entity Item with path "/ItemRet/ListID" becomes
				// "/QBPOSXML/QBPOSXMLMsgsRs/ItemQueryRs/ItemRet/ListID".
				xmlPathMapping.Put(parentPath + CurrentOperation.GetInputAt("XMLResponsePath", i), CurrentOperation.GetInputAt("XMLResponseAttrName", i));
			} else {
				xmlPathMapping.Put(CurrentOperation.GetInputAt("XMLResponsePath", i), CurrentOperation.GetInputAt("XMLResponseAttrName", i));

			}
		}

		if (CurrentOperation.InputCount("XMLArrayResponsePath") != CurrentOperation.InputCount("XMLarrayResponseAttrName")) {
			throw new OperationException("QBPOSOpsReceiveData", "You must specify an XMLArrayResponsePath for each XMLArrayResponseAttrName, and vice versa.");
		}

		for (int i = 0; i < CurrentOperation.InputCount("XMLArrayResponsePath"); i++) {

			if (parentPath.Length > 0) {
				xmlArrayPathMapping.Put(parentPath + CurrentOperation.GetInputAt("XMLArrayResponsePath", i), CurrentOperation.GetInputAt("XMLArrayResponseAttrName", i));
			} else {
				xmlArrayPathMapping.Put(CurrentOperation.GetInputAt("XMLArrayResponsePath", i), CurrentOperation.GetInputAt("XMLArrayResponseAttrName", i));
			}

		}

		// The array mapping is given to the reader before e runs, and rows are delivered to
		// ReceiveRow.
		ResponseRowReader lr = new ResponseRowReader(CurrentOperation);
		lr.SetReceiver(this);
		lr.P(xmlArrayPathMapping);

		if (!(TextHelper.IsEmpty(CurrentOperation.GetInput("SubRepeatElement")))) {

			// SubRepeatElement gets the same prefix as the other paths when parsing a query
			// response.
			if (parentPath.Length > 0) {
				subRepeatPath = parentPath;
			}
			subRepeatPath += CurrentOperation.GetInput("SubRepeatElement");
			lr.V(subRepeatPath);

		}

		lr.e(wb, xmlPathMapping, xmlPath, true);
	}

	/// <summary>
	/// Throws on every path. With no captured error row it uses the caught message. If the row has
	/// no validation message, it uses "ErrorNumber:Message". Otherwise it uses "ErrorNumber:"
	/// followed by the validation message.
	/// </summary>
	private void throwResponseError(string qb) {

		if (this.errorResponse == null) {
			// Happens when no response was sent by the provider to the connector
			throw new OperationException("QBPOSOpsReceiveData", qb);

		}

		if (TextHelper.IsEmpty(this.errorResponse.Get("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
			throw new OperationException("QBPOSOpsReceiveData", this.errorResponse.Get("ErrorNumber") + ":" + this.errorResponse.Get("Message"));
		}

		if (!(TextHelper.IsEmpty(this.errorResponse.Get("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))) {
			throw new OperationException("QBPOSOpsReceiveData", this.errorResponse.Get("ErrorNumber") + ":" + this.errorResponse.Get("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
		}

		throw new OperationException("QBPOSOpsReceiveData", qb);
	}

	/// <summary>
	/// In error mode the row is stored as errorResponse and not written. Otherwise the row is
	/// counted and written only while within maxResults, or when maxResults is 0. For example, with
	/// maxResults 2 rows one and two are written and a third is counted but dropped.
	/// </summary>
	public void ReceiveRow(OperationContext rb) {

		if (hasError) {
			errorResponse = rb.CurrentRow();
		} else {

			this.itemsPushed = (this.itemsPushed + 1);
			if (this.itemsPushed <= maxResults || maxResults == 0) {

				if (TextHelper.IsEmpty(this.ActionName)) {
					// For queries only, rows@next carries the running count, which a caller passes
					// back as ItemsPushed to get the next page.
					rb.SetValue("rows@next", TextHelper.ToText(this.itemsPushed));
				}
				rb.EndRow();

			}

		}

	}

	/// <summary>
	/// Set when a request fails; it switches ReceiveRow from writing rows to capturing the error
	/// row.
	/// </summary>
	protected internal bool hasError = false;

	protected internal AttributeBag errorResponse = null;

	/// <summary>
	/// Number of rows counted so far, including rows from earlier pages when a query is resumed.
	/// </summary>
	protected internal int itemsPushed = 0;

	protected internal int maxResults = 0;

}
}
