/*
 * Writes QuickBooks POS records. SD checks the inputs, folds the paired RequestFieldName and
 * RequestFieldValue lists through b into one field map, and takes out OwnerID and CustomFields. It
 * then sends the main record through process as INSERT, UPDATE or DELETE. Each custom field is
 * afterwards sent as its own DataExt request, tied to the ListID read from the main response.
 * Failures set error so that SJ keeps the reply in xmlResp, which process uses to build its
 * message.
 */
namespace dro150P {
    using System;

    internal class FIp : FIU, Tk, AC { //'WRITE'
        
        /// <summary>
        /// Names with no '_' after the first character pass through unchanged; the rest are grouped
        /// by the text before their first '_', and each group becomes one FGX value stored under
        /// that root. For example, ListRelationship_AggregationItem_FullName=X gives key
        /// ListRelationship, whose FGX received K("/AggregationItem_FullName", "X"). A name
        /// starting with '_' counts as plain, because IndexOf returns 0.
        /// </summary>
        public static Fwd<string, string> b(FVT a) {
            // iterates through all request fields
            // A '_' in the name indicates there are multiple levels in the name
            // like ListRelationship_AggregationItem_FullName
            Fwd<string, string> hashtableP = new Fwd<string, string>();
            Fwd<string, string> hashtableAgg = new Fwd<string, string>();

            for (int x = 0; x<a.GetAttrCount("RequestFieldName"); x++)
            {
                String key = a.GetAttr("RequestFieldName", x);
                if (key.IndexOf('_') > 0)
                {
                    hashtableAgg.f(key, a.GetAttr("RequestFieldValue", x));
                }
                else {
                    hashtableP.f(key, a.GetAttr("RequestFieldValue", x));
                }
            }

            FhG en;
            // Each outer pass starts from the first remaining key, gathers every key with the same
            // root and removes each one with s, so the loop stops once every root has been built.
            while (hashtableAgg.X() > 0)
            {
                FGX raw = new FGX();
                raw.o(false);

                en = hashtableAgg.T();
                String key2 = (String)en.HP();
                String rootKey = Fwj.R(key2, 0, key2.IndexOf('_'));

                // append to raw
                String appendKey = "/" + Fwj.X(key2, key2.IndexOf('_') + 1);
                raw.K(appendKey, hashtableAgg.V(key2));
                hashtableAgg.s(key2);

                while (en.Hx())
                {
                    key2 = (String)en.HP();
                    if (Fwj.R(key2, 0, key2.IndexOf('_')) == rootKey)
                    {
                        appendKey = "/" + Fwj.X(key2, key2.IndexOf('_') + 1);
                        raw.K(appendKey, hashtableAgg.V(key2));
                        hashtableAgg.s(key2);
                    }
                }
                hashtableP.f(rootKey, raw.ToString());
            }

            return hashtableP;
        }

        public String vc() {
            FwU results = new FwU();

            results.kI("<rsb:info                            desc='Performs an INSERT (put) on the desired QBPOS object.' >");
            results.kI(FIU.H);

            results.kI("<input name='ObjectName'             desc='The API name of QBPOS object, used in the URL.' required=true />");
            results.kI("<input name='ObjectType'             desc='The API type of QBPOS object, used in the URL.' required=true />");
            results.kI("<input name='RequestFieldName#'      desc='Collection of request field names to be renamed, each name must have a RequestFieldValue matching it.' />");
            results.kI("<input name='RequestFieldValue#'     desc='Collection of request field values, each value must have an RequestFieldName matching it.' />");
            results.kI("<input name='Operation'              desc='The type of operation you wish to perform when submitting the QBPOS data.' values='INSERT,UPDATE,DELETE' required=true />");
            results.kI("<input name='QBPOSXMLVersion'        desc='The version of QBPOSXML used in the outgoing message.' />"); 
            results.kI("<input name='QBPOSVersion'           desc='The QB POS software version used in the outgoing message to perform a connection.' />");
            results.kI("<input name='QBPOSPractice'          desc='Specifies whether to use the practice portion of QB POS.' />");
            results.kI("<input name='Conn'                   desc='The connection property.' />");

            results.kI("<output name='*'                     desc='Entities may be returned with many values.' />");

            results.kI("</rsb:info>");

            String returnString = results.ToString();
            return returnString;
        }

        public void SD(FCe p) {
            
            // Add in custom fields as necessary

            this.h = p; // copy to field for easy referencing

            D = FjT.i(h.Hl("ObjectName"), "");
            if (FjT.Mu(D)) {
                throw new FCT("QBPOSOpsSendData", "ObjectName must be set.");
            }
            ciz = FjT.i(h.Hl("ObjectType"), "");
            if (FjT.Mu(ciz)) {
                throw new FCT("QBPOSOpsSendData", "ObjectType must be set.");
            }

            // Names and values pair up by index in b, so unequal counts are rejected first.
            if (h.HS("RequestFieldName") != h.HS("RequestFieldValue"))
            {
                throw new FCT("QBPOSOpsSendData", "You must specify a RequestFieldName for each RequestFieldValue, and vice versa.");
            }

            String outXml = "";
            String opType = h.Hl("Operation");
            Fwd<string, string> htblP = b(h.lq());
            String customID = "0";
            String customFields = "";
            // OwnerID is taken out to become customID for the DataExt requests, except for
            // DataExtDef objects, where it stays a normal field. In all other cases customID stays
            // "0".
            if (htblP.ContainsKey("OwnerID") && !D.Equals("DataExtDef")) {
                customID = htblP.V("OwnerID");
                htblP.s("OwnerID");
            }
            if (htblP.ContainsKey("CustomFields"))
            {
                customFields = htblP.V("CustomFields");
                htblP.s("CustomFields");
            }

            // resp collects the parsed custom-field names and values as customfield_name# and
            // customfield_value# entries for the DataExt requests below.
            FVT resp = h.HI();
            
            if (!FjT.Mu(customFields)) {
                // Each item in the key should be added one at a time
                // The Key itself should be the name of the custom field to add
                // Each value should be the name of the custom field value to add and may or may not exist
                try
                {
                    nA xDoc = new nA();
                    // The fragment is wrapped in <Item> so that several CustomField elements form
                    // one document. Positions count from 1, as in XPath. Entries without a Name
                    // are skipped, a missing Value becomes "", and any failure turns into the
                    // invalid-format error.
                    xDoc.Z("<Item>"+customFields+"</Item>");
                    xDoc.L("/");
                    int count = xDoc.X();

                    for (int x = 1; x<=count; x++)
                    {
                        xDoc.L("/Item/CustomField["+x+"]/Name");
                        String cfName = xDoc.Y();
                        if (!FjT.Mu(cfName))
                        {
                            resp.SetAttr("customfield_name#", FjT.Mg(cfName));
                        }
                        else
                        {
                            continue;
                        }

                        xDoc.L("/Item/CustomField["+x+"]/Value");
                        String value = xDoc.Y();
                        if (FjT.Mu(value))
                        {
                            resp.SetAttr("customfield_value#", "");
                        }
                        else
                        {
                            resp.SetAttr("customfield_value#", FjT.Mg(value));
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    throw new FCT("QBPOSOpsSendData", "CustomFields contains an invalid XML format.");
                }
            }

            nj msg = new nj();
            msg.e("QBPOS=True");
            // QBPOSVersion defaults to "11" here, not the "12" used for reads.
            msg.e("QBPOSVersion=" + FjT.i(h.Hl("QBPOSVersion"), "11"));
            msg.e("QBPOSPractice=" + (FjT.V(h.Hl("QBPOSPractice"), false) ? "True" : "False"));
            msg.Q(FjT.i(h.Hl("QBPOSXMLVersion"), "1.0"));
            msg.M(FjT.i(h.Hl("Conn"), ""));
            msg.p(D);
            msg.b(ciz);

            FhG e = htblP.T();
            while (e.Hx()) {
                String k = (String)e.HP();
                String realKey = k;
                // A '#' after the first character is cut off together with everything after it, so
                // Name#2 is sent as Name; a leading '#' is kept.
                if (realKey.IndexOf('#') > 0) {
                    realKey = Fwj.R(realKey, 0, realKey.IndexOf('#'));
                }
                msg.o(realKey, htblP.V(k));
                
            }

            // The main record is sent first because the DataExt requests need the ListID from its
            // response.
            outXml = process(msg, opType);

            // Add custom fields
            if (resp.GetAttrCount("customfield_name") > 0)
            {
                String listId = "";
                nA parser = new nA();
                parser.Z(outXml);
                // listId stays empty when the response has no /[1]/ListID.
                if (parser.d("/[1]/ListID"))
                {
                    parser.L("/[1]/ListID");
                    listId = parser.Y();
                }

                for (int x = 0; x<resp.GetAttrCount("customfield_name"); x++)
                {
                    // msg is reset and rebuilt for each custom field, reusing the caller's
                    // connection settings and the same opType as the main record.
                    msg.R();

                    msg.e("QBPOS=True");
                    msg.e("QBPOSVersion=" + FjT.i(h.Hl("QBPOSVersion"), "11"));
                    msg.e("QBPOSPractice=" + (FjT.V(h.Hl("QBPOSPractice"), false) ? "True" : "False"));
                    msg.Q(FjT.i(h.Hl("QBPOSXMLVersion"), "1.0"));
                    msg.M(FjT.i(h.Hl("Conn"), ""));
                    msg.p("DataExt");
                    msg.b("List");

                    msg.o("OwnerID", customID);
                    // SecurityElement.Escape turns <, >, &, quotes and apostrophes into XML
                    // entities in names and values, while ListObjRef is built as raw XML around
                    // listId.
                    msg.o("DataExtName", System.Security.SecurityElement.Escape(resp.GetAttr("customfield_name", x)));
                    msg.o("ListDataExtType", D);
                    msg.o("ListObjRef", "<ListID>"+listId+"</ListID>");
                    msg.o("DataExtValue", System.Security.SecurityElement.Escape(resp.GetAttr("customfield_value", x)));

                    process(msg, opType);
                }
            } 

            // Write response

            p.EF("success", "true");
            p.EF("responseXml", outXml);
            p.HA();
        }

        /// <summary>
        /// Runs msg.o, msg.p or msg.h for INSERT, UPDATE or DELETE according to which one Fwd.M
        /// matches against opType. It then logs the request (Y, under FIU.K) and the response (a,
        /// under FIU.O) and returns the response.
        /// </summary>
        private String process(nj msg, String opType) {
            String retXml;
            try
            {
                if (Fwj.M(opType, "INSERT")) {
                    msg.o();
            
                    p(FIU.K,h.Hl("logfile"),msg.Y(),opType);
            
                    p(FIU.O,h.Hl("logfile"),msg.a(),opType);
                    
                    retXml = msg.a();
                    
                } else if (Fwj.M(opType, "UPDATE")) {
                    msg.p();

                    p(FIU.K,h.Hl("logfile"),msg.Y(),opType);
                
                    p(FIU.O,h.Hl("logfile"),msg.a(),opType);

                    retXml = msg.a();
                } else if (Fwj.M(opType, "DELETE")) {
                    msg.h();
                
                    p(FIU.K,h.Hl("logfile"),msg.Y(),opType);
                
                    p(FIU.O,h.Hl("logfile"),msg.a(),opType);

                    retXml = msg.a();
                } else {
                    // This FCT is caught by the FCT handler below, so an unknown operation is also
                    // marked as an error, logged and rethrown; when xmlResp is null, ex.o()
                    // supplies the text.
                    throw new FCT("QBPOSOpsSendData", "Invalid operation type specified.");
                }

                return retXml;
            } catch (FCT ex) { 
                // error is set before logging, so SJ, if called in between, keeps its value in
                // xmlResp. The message is then ErrorNumber joined by a colon to the validation
                // message or, failing that, to Message.
                error = true;
                p(FIU.K,h.Hl("logfile"),msg.Y(),opType);
                p(FIU.O,h.Hl("logfile"),msg.a(),opType);

                if (this.xmlResp == null) {
                    throw new FCT("QBPOSOpsSendData", ex.o());
                }
                if (FjT.Mu(this.xmlResp.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
                    throw new FCT("QBPOSOpsSendData", this.xmlResp.GetAttr("ErrorNumber")+":"+this.xmlResp.GetAttr("Message"));
                }
                if (!FjT.Mu(this.xmlResp.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
                    throw new FCT("QBPOSOpsSendData", this.xmlResp.GetAttr("ErrorNumber")+":"+this.xmlResp.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
                }

                throw new FCT("QBPOSOpsSendData", ex.o());

            } catch (Exception ex) {

                // Other exceptions log only the request side and rethrow with the exception's
                // Message.
                error = true;
                p(FIU.K,h.Hl("logfile"),msg.Y(),opType);

                throw new FCT("QBPOSOpsSendData", ex.Message);
            }
        }

        protected internal bool error = false;
        protected internal FVT xmlResp = null;

        /// <summary>
        /// Only failed calls keep the reply, in xmlResp for process; while error is false, SJ does
        /// nothing.
        /// </summary>
        public void SJ(FCe p) {
            if (this.error) {
                this.xmlResp = p.lz();
            }
        }
    }
}
