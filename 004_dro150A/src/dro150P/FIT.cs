/*
 * Reads QuickBooks POS records and emits them as rows. SD either takes ResponseXML as given or
 * builds a request: an ID gives a single-record lookup through nj, and otherwise a query runs
 * through nl, whose state FIU.N keeps under ConnectionGUID so later calls can fetch further pages.
 * Every fetched XML goes to caseStart, which builds the path-to-attribute maps and hands the
 * document to an FGr reader registered with this object. SJ then receives the rows, counting them
 * against MaxResults. Failures set error first, so any row SJ receives afterwards lands in xmlV,
 * and throwError builds its message from it.
 */
namespace dro150P {
    using System;
    using System.IO;
    
    internal class FIT : FIn, Tk, AC { //'READ' 
    
        public String vc() {
            FwU results = new FwU();

            results.kI("<rsb:info                                desc='Performs an SELECT (get) on the desired QBPOS object.' >");
            results.kI(FIU.H);

            // INPUT
            results.kI("<input name='ObjectName'                 desc='The name of the entity being searched for.' />");
            results.kI("<input name='ObjectType'                 desc='The type of object. For instance, List, Transaction.' value='List, Txn' />");
            results.kI("<input name='QBPOSXMLVersion'            desc='The version of QBPOSXML used in the outgoing message.' />"); 
            results.kI("<input name='QBPOSVersion'               desc='The QB POS software version used in the outgoing message to perform a connection.' />");
            results.kI("<input name='QBPOSPractice'              desc='Specifies whether to use the practice portion of QB POS.' />");
            results.kI("<input name='ID'                         desc='The ID of the specific object you wish to retrieve.' />");
            results.kI("<input name='QueryXML'                   desc='The QueryXML used to filter the search results. Not applicable when ID is specified.' />");
            results.kI("<input name='Conn'                       desc='The connection property.' />");
            results.kI("<input name='MaxResults'                 desc='Maximum number of results to be returned from this search.'/>");
            results.kI("<input name='PageSize'                   desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query.' default='0'/>");
            // The '#' suffix marks an indexed collection; caseStart reads these entries by index,
            // from 0 up to the count that HS gives.
            results.kI("<input name='XMLResponsePath#'           desc='Collection of XML Paths to be renamed, each path must have an XMLResponseAttrName matching it.' />");
            results.kI("<input name='XMLResponseAttrName#'       desc='Collection of XML Path attribute names (the attribute name the XMLResponsePath will be output as), each path must have an XMLResponsePath matching it.' />");
            results.kI("<input name='XMLArrayResponsePath#'      desc='Collection of XML Paths to be renamed and put in an array, each path must have an XMLArrayResponseAttrName matching it.' />");
            results.kI("<input name='XMLArrayResponseAttrName#'  desc='Collection of XML Path attribute names (the attribute name the XMLArrayResponsePath will be output as), each path must have an XMLArrayResponsePath matching it.' />");
            results.kI("<input name='ResponseXML'                desc='The response XML from a previous request, skips the request, and parses this as the response.' />");
            results.kI("<input name='ItemsPushed'                desc='The number of items pushed from previous calls.'/>");
            results.kI("<input name='ConnectionGUID'             desc='A unique guid used to identify an individual connection to QuickBooks POS.'/>");

            // OUTPUT 
            results.kI("<output name='*'                         desc='Entities may be returned with many values.' />");

            results.kI("</rsb:info>");

            String returnString = results.ToString();
            return returnString;
        }
        public void SD(FCe rs) {

            h = rs; // copy to field for easy referencing
            String itemsPushed = h.Hl("ItemsPushed");
            String connectionGUID = h.Hl("ConnectionGUID");
            String queryXml = FjT.i(h.Hl("QueryXML"),"");

            String xml = FjT.i(h.Hl("ResponseXML"), "");
            // When ResponseXML is not Mu, every request below is skipped and the text goes
            // straight to caseStart as a non-query, so its paths are used without the QueryRs
            // prefix.
            if (FjT.Mu(xml)) {

                L = FjT.i(h.Hl("ID"), "");
                D = FjT.i(h.Hl("ObjectName"), "");
                if (FjT.Mu(D)) {
                    throw new FCT("QBPOSOpsReceiveData", "ObjectName must be set.");
                }
                ciz = FjT.i(h.Hl("ObjectType"), "");
                if (FjT.Mu(ciz)) {
                    throw new FCT("QBPOSOpsReceiveData", "ObjectType must be set.");
                }
                nj msg;

                if (!FjT.Mu(L)) { // Single item lookup by ID

                    // Defaults when these inputs are absent: QBPOSVersion "12", practice off,
                    // QBPOSXML version "1.0".
                    msg = new nj();
                    msg.e("QBPOS=True");
                    msg.e("QBPOSVersion=" + FjT.i(h.Hl("QBPOSVersion"), "12"));
                    msg.e("QBPOSPractice=" + (FjT.V(h.Hl("QBPOSPractice"), false) ? "True" : "False"));
                    msg.Q(FjT.i(h.Hl("QBPOSXMLVersion"), "1.0"));
                    msg.M(FjT.i(h.Hl("Conn"), ""));
                    msg.p(D);
                    msg.b(ciz);

                    try {
                        msg.w(L);
                        // The request text (Y, logged under FIU.K) and the response text (a,
                        // logged under FIU.O) are both logged before the response is kept as xml.
                        p(FIU.K, h.Hl("logfile"), msg.Y(), "GET");

                        p(FIU.O, h.Hl("logfile"), msg.a(), "GET");

                        xml = msg.a();

                    } catch (Exception ex) {

                        // error is set before the logging and throwError calls, so that SJ, if
                        // called in between, stores what it receives in xmlV, which throwError
                        // reads.
                        error = true;

                        p(FIU.K, h.Hl("logfile"), msg.Y(), "GET");
                        p(FIU.O, h.Hl("logfile"), msg.a(), "GET");

                        throwError(ex.Message);
                    }
                    
                    caseStart(xml, false);
                } else {

                    nl info = new nl();

                    // If connectionGUID == "" then pageing is starting  
                    // Check to see if we already have a connection context id
                    bool startNewConn = true;
                    // Only one combination continues paging: ItemsPushed and ConnectionGUID both
                    // pass FjT.Mu as false and FIU.N holds the GUID. ItemsPushed without a stored
                    // context is refused as a closed connection, and a stored GUID without
                    // ItemsPushed is refused as having no starting point. Every other combination
                    // starts a new query.
                    if (!FjT.Mu(itemsPushed) && !FjT.Mu(connectionGUID) && FIU.N.ContainsKey(connectionGUID)) {
                        startNewConn = false;
                    }
                    else if (!FjT.Mu(itemsPushed))
                    {
                        throw new FCT("QBPOSOpsReceiveData", "Unable to retrieve next page of results from a closed connection.");
                    }
                    else if (!FjT.Mu(connectionGUID) && FIU.N.ContainsKey(connectionGUID)) {
                        throw new FCT("QBPOSOpsReceiveData",  "Attempted to retrieve next page of results without a starting point.");
                    }

                    // Both limits default to 0, and 0 leaves that limit off. Only the PageSize
                    // parse is wrapped to give its own non-integer message.
                    maxResults = FjT.n(h.Hl("maxresults"), 0);
                    int pageSize = 0;
                    try {
                        pageSize = FjT.n(h.Hl("pagesize"), 0);
                    } catch (Exception ex) {
                        throw new FCT("QBPOSOpsReceiveData", "A non-integral value was specified for PageSize, which must be an integer.");
                    }

                    if (startNewConn) {

                        // 1. Need to get the list of items and the iterator

                        M(h, info, connectionGUID);

                        info.L(true);
                        info.b(101);
                        info.G(D);

                        String rawSearchCrit = "";
                        // MaxReturned takes the smaller positive limit. MaxResults 50 with
                        // PageSize 20 gives info.T(20) and <MaxReturned>20</MaxReturned>.
                        // MaxResults 10 with PageSize 20 gives 10. With neither set, info.L(false)
                        // is called and only the QueryXML remains in the criteria.
                        if (maxResults > 0) {
                            // If both are specified use the smaller one
                            if(pageSize > 0 && pageSize < maxResults ) {
                                info.T(pageSize);
                                rawSearchCrit = "<MaxReturned>"+pageSize+"</MaxReturned>";
                            } else {
                                info.T(maxResults);
                                rawSearchCrit = "<MaxReturned>"+maxResults+"</MaxReturned>";
                            }
                        } else if (pageSize > 0) {
                             info.T(pageSize);
                             rawSearchCrit = "<MaxReturned>"+pageSize+"</MaxReturned>";
                        } else {
                            info.L(false);
                        }
                        // When present, the MaxReturned element is placed ahead of the caller's
                        // QueryXML in the raw criteria.
                        info.d("RawSearchCriteriaXML=" + rawSearchCrit + queryXml);

                        try {

                            info.R();

                            p(FIU.K, h.Hl("logfile"), info.s(), "GET");
                            p(FIU.O, h.Hl("logfile"), info.a(), "GET");

                            xml = info.a();

                        } catch (Exception ex) {

                            error = true;

                            p(FIU.K, h.Hl("logfile"), info.s(), "GET");
                            p(FIU.O, h.Hl("logfile"), info.a(), "GET");

                            throwError(ex.Message);
                        }

                        // Queries reach caseStart with isQuery true, so every path gains the
                        // /QBPOSXML/QBPOSXMLMsgsRs/<ObjectName>QueryRs prefix.
                        caseStart(xml, true);
                    }
                    else {
                        // 2. Need to get an item and return it

                        info = (nl)FIU.N.M(connectionGUID);

                        // itemCount restarts from ItemsPushed, so SJ's count, and with it
                        // rows@next, carries on from the previous page instead of starting at
                        // zero.
                        itemCount = FjT.n(itemsPushed, 0);
                        // With PageSize 0, or when info.U() is not above 0, w is called and
                        // nothing more is fetched.
                        if (pageSize > 0 && info.U() > 0 )
                        { // paging is on and we have multiple entries left to page through
                            
                            // If we have completed all items requested return end of rows
                            if (maxResults > 0 && itemCount >= maxResults)
                            {
                                w(h, info, connectionGUID);
                            }
                            else
                            {
                                // 2 situations
                                // the total number of results requested is < pageSize
                                // the total number of results requested is >= pageSize

                                // Fix up the actual pagesize
                                try
                                {
                                    // T is brought down to what is left before info.b() runs. With
                                    // MaxResults 0, PageSize 20 and U() 5 it becomes 5. With
                                    // MaxResults 50, ItemsPushed 40, PageSize 20 and U() 30 it
                                    // becomes 10, since only 10 remain. With MaxResults 100,
                                    // ItemsPushed 20, PageSize 20 and U() 15 it becomes 15.
                                    // Otherwise T keeps its earlier value.
                                    if (maxResults <= 0 && info.U() < pageSize)
                                    {
                                        info.T(info.U());
                                    }
                                    else if (maxResults > 0)
                                    {
                                        int pageCount = maxResults - itemCount;
                                        if (pageCount < pageSize)
                                        {
                                            if (pageCount < info.U())
                                            {
                                                info.T(pageCount);
                                            }
                                            else
                                            {
                                                info.T(info.U());
                                            }
                                        }
                                        else
                                        {
                                            if (info.U() < pageSize) {
                                                info.T(info.U());
                                            }
                                        }
                                    }
                                    info.b();

                                    p(FIU.K, h.Hl("logfile"), info.s(), "GET");
                                    p(FIU.O, h.Hl("logfile"), info.a(), "GET");

                                    xml = info.a();
                                }
                                catch (Exception ex)
                                {
                                    error = true;

                                    p(FIU.K, h.Hl("logfile"), info.s(), "GET");
                                    p(FIU.O, h.Hl("logfile"), info.a(), "GET");

                                    throwError(ex.Message);
                                }

                                caseStart(xml, true);
                            }
                        }
                        else {
                            w(h, info, connectionGUID);
                        }
                    }
                }
            } else {
                caseStart(xml, false);
            }
        }

        /// <summary>
        /// Builds the row locator and the two path maps, then passes them with xml to an FGr
        /// reader, registering this object through K. For queries every configured path is prefixed
        /// with the QueryRs element. For example, ObjectName Customer with RepeatElement
        /// /CustomerRet gives the locator /QBPOSXML/QBPOSXMLMsgsRs/CustomerQueryRs/CustomerRet.
        /// Non-queries use the paths exactly as given.
        /// </summary>
        private void caseStart(String xml, bool isQuery) {

            String obj = (isQuery) ? "/QBPOSXML/QBPOSXMLMsgsRs/" + D + "QueryRs" : "";

            String locator = obj + FjT.i(base.h.Hl("RepeatElement"), "");
            String subLocator = "";

            FhZ pathSet = new FhZ();
            FhZ arrayPathSet = new FhZ();
            
            // Paths and attribute names pair up by index, so unequal counts are rejected before
            // any entry is used.
            if (base.h.HS("XMLResponsePath") != base.h.HS("XMLResponseAttrName"))
            {
                throw new FCT("QBPOSOpsReceiveData", "You must specify an XMLResponsePath for each XMLResponseAttrName, and vice versa.");
            }

            int x;
            for (x = 0; x<base.h.HS("XMLResponsePath"); x++) {
                if (obj.Length > 0)
                {
                    pathSet.f(obj + base.h.EW("XMLResponsePath", x), base.h.EW("XMLResponseAttrName", x));
                }
                else {
                    pathSet.f(base.h.EW("XMLResponsePath", x), base.h.EW("XMLResponseAttrName", x));
                }
            }
            
            if (base.h.HS("XMLArrayResponsePath") != base.h.HS("XMLarrayResponseAttrName"))
            {
                throw new FCT("QBPOSOpsReceiveData", "You must specify an XMLArrayResponsePath for each XMLArrayResponseAttrName, and vice versa.");
            }
            for (x = 0; x<base.h.HS("XMLArrayResponsePath"); x++) {
                if (obj.Length > 0)
                {
                    arrayPathSet.f(obj + base.h.EW("XMLArrayResponsePath", x), base.h.EW("XMLArrayResponseAttrName", x));
                }
                else {
                    arrayPathSet.f(base.h.EW("XMLArrayResponsePath", x), base.h.EW("XMLArrayResponseAttrName", x));
                }
            }

            FGr reader = new FGr(base.h);
            reader.K(this);
            reader.p(arrayPathSet);

            // SubRepeatElement takes the same QueryRs prefix as the locator for queries; when it
            // is Mu, V is not called.
            if (!FjT.Mu(base.h.Hl("SubRepeatElement")))
            {
                if (obj.Length > 0)
                {
                    subLocator = obj;
                }
                subLocator += base.h.Hl("SubRepeatElement");
                reader.V(subLocator);
            }
            
            reader.J(xml, pathSet, locator,true);
        }

        /// <summary>
        /// Picks the error text and always throws. With no xmlV, the given message is used.
        /// Otherwise the text is ErrorNumber, a colon, and then the validation message when xmlV
        /// has one, or its Message attribute when it does not.
        /// </summary>
        private void throwError(string message) {

            if (this.xmlV == null) {
                throw new FCT("QBPOSOpsReceiveData", message);
            }
            if (FjT.Mu(this.xmlV.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
                throw new FCT("QBPOSOpsReceiveData", this.xmlV.GetAttr("ErrorNumber")+":"+this.xmlV.GetAttr("Message"));
            }
            if (!FjT.Mu(this.xmlV.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
                throw new FCT("QBPOSOpsReceiveData", this.xmlV.GetAttr("ErrorNumber")+":"+this.xmlV.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
            }

            throw new FCT("QBPOSOpsReceiveData", message);
            
        }

        /// <summary>
        /// error and xmlV connect the failure paths to SJ, and itemCount and maxResults carry the
        /// row count between SD and SJ.
        /// </summary>
        protected internal bool error = false;
        protected internal FVT xmlV = null;

        protected internal int itemCount = 0;
        protected internal int maxResults = 0;

        /// <summary>
        /// While error is set, the incoming value is kept in xmlV and nothing is emitted. Otherwise
        /// each row raises itemCount and is emitted only while maxResults is 0 or itemCount stays
        /// at or below it. For example, ItemsPushed 20 followed by three rows gives rows@next
        /// values from FjT.MA of 21, 22 and 23. ID lookups skip rows@next.
        /// </summary>
        public void SJ(FCe p) {
            
            if (this.error) {
                this.xmlV = p.lz();
            } else {
                this.itemCount++;
                if (this.itemCount > this.maxResults && this.maxResults != 0) {
                } else {
                    if (FjT.Mu(L)) { // Won't fetch rows if it's a single item lookup
                        p.EF("rows@next", FjT.MA(this.itemCount));
                    }

                    p.HA();
                }
            }
        }
    }
}
