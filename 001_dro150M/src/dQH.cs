/*
 * Reads QBPOS objects and pushes each one as a row. UG takes one of three paths: it parses a
 * caller-supplied ResponseXML, fetches one object by ID through a bz connection, or runs a paged
 * query through a bE request looked up in dQd.E by ConnectionGUID. Every path ends in
 * ParseResponse, which builds the path-to-attribute maps and hands the XML to dQV with this object
 * attached. Ux counts pushed rows, applies MaxResults and captures error details. The fields
 * hasError, errorResponse, itemsPushedCount and maxResults are the state shared by UG, Ux and
 * ThrowResponseError.
 */
using System;


namespace dro150M{
  internal class dQH : dQK, gy, Us {

    /// <summary>
    /// Gets the function information.
    /// </summary>
    /// <returns>The info.</returns>
    public string rv() {
      dXd utils = new dXd();
      utils.QD("<rsb:info                                desc='Performs an SELECT (get) on the desired QBPOS object.' >");
      utils.QD(dQd.F);
      utils.QD("<input name='ObjectName'                 desc='The name of the entity being searched for.' />");
      utils.QD("<input name='ObjectType'                 desc='The type of object. For instance, List, Transaction.' value='List, Txn' />");
      utils.QD("<input name='QBPOSXMLVersion'            desc='The version of QBPOSXML used in the outgoing message. />");
      utils.QD("<input name='QBPOSVersion'               desc='The QB POS software version used in the outgoing message to perform a connection. />");
      utils.QD("<input name='QBPOSPractice'              desc='Specifies whether to use the practice portion of QB POS. />");
      utils.QD("<input name='ID'                         desc='The ID of the specific object you wish to retrieve.' />");
      utils.QD("<input name='QueryXML'                   desc='The QueryXML used to filter the search results. Not applicable when ID is specified.' />");
      utils.QD("<input name='Conn'                       desc='The connection property.' />");
      utils.QD("<input name='MaxResults'                 desc='Maximum number of results to be returned from this search.'/>");
      utils.QD("<input name='PageSize'                   desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query.' default='0'/>");
      utils.QD("<input name='XMLResponsePath#'           desc='Collection of XML Paths to be renamed, each path must have an XMLResponseAttrName matching it.' />");
      utils.QD("<input name='XMLResponseAttrName#'       desc='Collection of XML Path attribute names (the attribute name the XMLResponsePath will be output as), each path must have an XMLResponsePath matching it.' />");
      utils.QD("<input name='XMLArrayResponsePath#'      desc='Collection of XML Paths to be renamed and put in an array, each path must have an XMLArrayResponseAttrName matching it.' />");
      utils.QD("<input name='XMLArrayResponseAttrName#'  desc='Collection of XML Path attribute names (the attribute name the XMLArrayResponsePath will be output as), each path must have an XMLArrayResponsePath matching it.' />");
      utils.QD("<input name='ResponseXML'                desc='The response XML from a previous request, skips the request, and parses this as the response.' />");
      utils.QD("<input name='ItemsPushed'                desc='The number of items pushed from previous calls.'/>");
      utils.QD("<input name='ConnectionGUID'             desc='A unique guid used to identify an individual connection to QuickBooks POS.'/>");
      utils.QD("<output name='*'                         desc='Entities may be returned with many values.' />");
      utils.QD("</rsb:info>");

      String retString;
      retString = utils.ToString();

      return retString;
    }

    public void UG(dPz context) {
      // Stored first because ParseResponse reads all its inputs through this.l rather than taking
      // the context as a parameter.
      this.l = context;
      String itemsPushed = context.ml("ItemsPushed");
      String connGUID = context.ml("ConnectionGUID");
      String query = dnH.K(context.ml("QueryXML"), "");
      String ret = dnH.K(context.ml("ResponseXML"), "");

      // When ResponseXML is supplied no request is sent; the given XML is parsed as-is in the
      // else branch below.
      if (dnH.JK(ret)) {
        // ObjectName and ObjectType are only required when a request is sent. A call with
        // ResponseXML skips these checks, and no QueryRs root is built from ObjectName.
        base.y = dnH.K(context.ml("ID"), "");
        D = dnH.K(context.ml("ObjectName"), "");
        if (dnH.JK(D)) {
          throw new dFH("QBPOSOpsReceiveData", "ObjectName must be set.");
        }

        T = dnH.K(context.ml("ObjectType"), "");
        if (dnH.JK(T)) {
          throw new dFH("QBPOSOpsReceiveData", "ObjectType must be set.");
        }

        // A given ID selects a single-object fetch through bz. Otherwise the paged query path
        // below runs.
        if (!dnH.JK(base.y)) {
          bz connection = new bz();
          connection.B("QBPOS=True");
          connection.B("QBPOSVersion=" + dnH.K(context.ml("QBPOSVersion"), "12"));
          connection.B("QBPOSPractice=" + (dnH.u(context.ml("QBPOSPractice"), false) ? "True" : "False"));
          connection.C(dnH.K(context.ml("QBPOSXMLVersion"), "1.0"));
          connection.j(dnH.K(context.ml("Conn"), ""));
          connection.s(D);
          connection.d(T);

          try {
            // The catch repeats the two o calls before ThrowResponseError, so they run whether the
            // request completes or throws.
            connection.M(base.y);
            o(dQd.ceo, context.ml("logfile"), connection.u(), "GET");
            o(dQd.d, context.ml("logfile"), connection.V(), "GET");
            ret = connection.V();
          }
          catch (Exception err) {
            this.hasError = true;
            o(dQd.ceo, context.ml("logfile"), connection.u(), "GET");
            o(dQd.d, context.ml("logfile"), connection.V(), "GET");
            this.ThrowResponseError(err.Message);
          }

          // With queryResultMode false, response paths and RepeatElement are used exactly as the
          // caller gave them.
          ParseResponse(ret, false);
        }
        else {
          bE queryRequest = new bE();
          bool isFirstPage = true;
          // A call is a continuation only when ItemsPushed and ConnectionGUID are both given and
          // dQd.E holds that GUID. Otherwise, ItemsPushed alone means the stored request is gone,
          // and a stored GUID without ItemsPushed gives no count to resume from; both cases throw.
          // A first page therefore needs neither ItemsPushed nor a GUID already held in dQd.E.
          if (!dnH.JK(itemsPushed) && !dnH.JK(connGUID) && dQd.E.ContainsKey(connGUID)) {
            isFirstPage = false;
          }
          else {
            if (!dnH.JK(itemsPushed)) {
              throw new dFH("QBPOSOpsReceiveData", "Unable to retrieve next page of results from a closed connection.");
            }

            if (!dnH.JK(connGUID) && dQd.E.ContainsKey(connGUID)) {
              throw new dFH("QBPOSOpsReceiveData", "Attempted to retrieve next page of results without a starting point.");
            }
          }

          // MaxResults is parsed without a guard. Only a bad PageSize gets the dedicated
          // non-integer message.
          this.maxResults = dnH.a(context.ml("maxresults"), 0);
          int pageSize = 0;
          try {
            pageSize = dnH.a(context.ml("pagesize"), 0);
          }
          catch (Exception) {
            throw new dFH("QBPOSOpsReceiveData", "A non-integral value was specified for PageSize, which must be an integer.");
          }

          if (isFirstPage) {
            this.F(context, queryRequest, connGUID);
            queryRequest.X(true);
            queryRequest.a(101);
            queryRequest.M(D);
            string maxReturnedXml = "";
            // MaxReturned takes the smaller positive limit. Example: MaxResults 50 with PageSize
            // 20 gives <MaxReturned>20</MaxReturned>. MaxResults 50 with PageSize 0 or 80 gives
            // 50. Both at 0 gives no element and X(false).
            if (this.maxResults > 0) {
              if (pageSize > 0 && pageSize < this.maxResults) {
                queryRequest.C(pageSize);
                maxReturnedXml = "<MaxReturned>" + pageSize + "</MaxReturned>";
              }
              else {
                queryRequest.C(this.maxResults);
                maxReturnedXml = "<MaxReturned>" + this.maxResults + "</MaxReturned>";
              }
            }
            else if (pageSize > 0) {
              queryRequest.C(pageSize);
              maxReturnedXml = "<MaxReturned>" + pageSize + "</MaxReturned>";
            }
            else {
              queryRequest.X(false);
            }

            // The limit element is placed in front of the caller's QueryXML, which is appended
            // unchanged.
            queryRequest.Y("RawSearchCriteriaXML=" + maxReturnedXml + query);

            try {
              queryRequest.Y();
              o(dQd.ceo, context.ml("logfile"), queryRequest.N(), "GET");
              o(dQd.d, context.ml("logfile"), queryRequest.L(), "GET");
              ret = queryRequest.L();
            }
            catch (Exception err) {
              this.hasError = true;
              o(dQd.ceo, context.ml("logfile"), queryRequest.N(), "GET");
              o(dQd.d, context.ml("logfile"), queryRequest.L(), "GET");
              this.ThrowResponseError(err.Message);
            }

            ParseResponse(ret, true);
          }
          else {
            queryRequest = (bE) dQd.E.X(connGUID);
            // Seeding the counter with ItemsPushed makes Ux continue the running total, so
            // rows@next and the MaxResults cut-off span all pages.
            this.itemsPushedCount = dnH.a(itemsPushed, 0);

            // Another page is fetched only when PageSize is positive, queryRequest.t() is positive
            // and, if MaxResults is set, fewer rows than MaxResults have been pushed. Every other
            // case passes the stored request to s.
            if (pageSize > 0 && queryRequest.t() > 0) {
              if (this.maxResults <= 0 || this.itemsPushedCount < this.maxResults) {
                try {
                  // C is reassigned only when t() or the remaining allowance is below PageSize;
                  // otherwise the earlier value stays. Example: MaxResults 50, PageSize 20 and
                  // ItemsPushed 40 give remaining 10, so C(10) when t() is at least 10.
                  if (this.maxResults <= 0 && queryRequest.t() < pageSize) {
                    queryRequest.C(queryRequest.t());
                  }
                  else {
                    if (this.maxResults > 0) {
                      int remaining = this.maxResults - this.itemsPushedCount;
                      if (remaining < pageSize) {
                        if (remaining < queryRequest.t()) {
                          queryRequest.C(remaining);
                        }
                        else {
                          queryRequest.C(queryRequest.t());
                        }
                      }
                      else if (queryRequest.t() < pageSize) {
                        queryRequest.C(queryRequest.t());
                      }
                    }
                  }

                  // The continuation sends with d, while the first page sent with Y(). Both read
                  // the result back through L.
                  queryRequest.d();
                  o(dQd.ceo, context.ml("logfile"), queryRequest.N(), "GET");
                  o(dQd.d, context.ml("logfile"), queryRequest.L(), "GET");
                  ret = queryRequest.L();
                }
                catch (Exception err) {
                  this.hasError = true;
                  o(dQd.ceo, context.ml("logfile"), queryRequest.N(), "GET");
                  o(dQd.d, context.ml("logfile"), queryRequest.L(), "GET");
                  this.ThrowResponseError(err.Message);
                }

                ParseResponse(ret, true);
              }
              else {
                s(context, queryRequest, connGUID);
              }
            }
            else {
              s(context, queryRequest, connGUID);
            }
          }
        }
      }
      else {
        ParseResponse(ret, false);
      }
    }

    /// <summary>
    /// Parses the response.
    /// </summary>
    /// <param name="response">The response.</param>
    private void ParseResponse(string response, bool queryResultMode) {
      // Example: ObjectName Customer in query mode gives /QBPOSXML/QBPOSXMLMsgsRs/CustomerQueryRs,
      // and RepeatElement /Item becomes .../CustomerQueryRs/Item. Values are concatenated
      // directly, so caller paths need their own leading '/'. Outside query mode the root is empty
      // and inputs pass through unchanged.
      string rootPath = queryResultMode ? "/QBPOSXML/QBPOSXMLMsgsRs/" + D + "QueryRs" : "";
      string repeatElement = rootPath + dnH.K(this.l.ml("RepeatElement"), "");
      string subRepeatElement = "";
      dcc responsePaths = new dcc();
      dcc arrayResponsePaths = new dcc();

      // Paths and attribute names are paired by index, so a count mismatch is rejected before any
      // pairing.
      if (this.l.mU("XMLResponsePath") != this.l.mU("XMLResponseAttrName")) {
        throw new dFH("QBPOSOpsReceiveData", "You must specify an XMLResponsePath for each XMLResponseAttrName, and vice versa.");
      }

      for (int index = 0; index < this.l.mU("XMLResponsePath"); index++) {
        if (rootPath.Length > 0) {
          responsePaths.O(rootPath + this.l.Eb("XMLResponsePath", index), this.l.Eb("XMLResponseAttrName", index));
        }
        else {
          responsePaths.O(this.l.Eb("XMLResponsePath", index), this.l.Eb("XMLResponseAttrName", index));
        }
      }

      if (this.l.mU("XMLArrayResponsePath") != this.l.mU("XMLarrayResponseAttrName")) {
        throw new dFH("QBPOSOpsReceiveData", "You must specify an XMLArrayResponsePath for each XMLArrayResponseAttrName, and vice versa.");
      }

      for (int index = 0; index < this.l.mU("XMLArrayResponsePath"); index++) {
        if (rootPath.Length > 0) {
          arrayResponsePaths.O(rootPath + this.l.Eb("XMLArrayResponsePath", index), this.l.Eb("XMLArrayResponseAttrName", index));
        }
        else {
          arrayResponsePaths.O(this.l.Eb("XMLArrayResponsePath", index), this.l.Eb("XMLArrayResponseAttrName", index));
        }
      }

      // The parser gets this object through O and the array map through C. SubRepeatElement, when
      // set, gets the same root prefix as the other paths.
      dQV parser = new dQV(this.l);
      parser.O(this);
      parser.C(arrayResponsePaths);
      if (!dnH.JK(this.l.ml("SubRepeatElement"))) {
        if (rootPath.Length > 0) {
          subRepeatElement = rootPath;
        }

        subRepeatElement += this.l.ml("SubRepeatElement");
        parser.K(subRepeatElement);
      }

      parser.e(response, responsePaths, repeatElement, true);
    }

    /// <summary>
    /// The raw message is used when no errorResponse was captured. Otherwise ErrorNumber is joined
    /// by ':' to Message, or to the validation message when that field is non-empty. Example:
    /// ErrorNumber 5 with Message Bad gives 5:Bad.
    /// </summary>
    private void ThrowResponseError(string message) {
      if (this.errorResponse == null) {
        throw new dFH("QBPOSOpsReceiveData", message);
      }

      if (dnH.JK(this.errorResponse.mi("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
        throw new dFH("QBPOSOpsReceiveData", this.errorResponse.mi("ErrorNumber") + ":" + this.errorResponse.mi("Message"));
      }

      if (!dnH.JK(this.errorResponse.mi("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
        throw new dFH("QBPOSOpsReceiveData", this.errorResponse.mi("ErrorNumber") + ":" + this.errorResponse.mi("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
      }

      throw new dFH("QBPOSOpsReceiveData", message);
    }

    /// <summary>
    /// With hasError set, the context is kept as errorResponse for ThrowResponseError and nothing
    /// is pushed. Otherwise every call advances itemsPushedCount first, then drops the row once the
    /// count passes a non-zero maxResults; with MaxResults 50, the 51st call returns without mf.
    /// rows@next, holding the running count, is added only when no ID was given.
    /// </summary>
    public void Ux(dPz context) {
      if (this.hasError) {
        this.errorResponse = context.lZ();
      }
      else {
        this.itemsPushedCount++;

        if (this.itemsPushedCount > this.maxResults && this.maxResults != 0) {
          return;
        }

        if (dnH.JK(base.y)) {
          context.EJ("rows@next", dnH.Jo(this.itemsPushedCount));
        }

        context.mf();
      }
    }

    /// <summary>
    /// Set in each request catch block, so a later Ux call records its context instead of pushing a
    /// row.
    /// </summary>
    protected internal bool hasError = false;
    protected internal dAH errorResponse = null;
    /// <summary>
    /// Running row count. It is seeded from ItemsPushed on continuation pages and compared against
    /// maxResults in Ux.
    /// </summary>
    protected internal int itemsPushedCount = 0;
    /// <summary>
    /// Zero means no limit in both UG and Ux.
    /// </summary>
    protected internal int maxResults = 0;
  }
}
