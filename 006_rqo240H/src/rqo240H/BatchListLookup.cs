using System;

namespace rqo240H
{
        /// <summary>
        /// This type runs the lookups for list records by ID or full name in batches and gathers
        /// the returned records by key.
        /// </summary>
        internal class BatchListLookup : OperationBase, Operation, GP
        {
			private String lookupQueryContainer = "";
			private String lookupPkeyName = "";

			public void Run(OperationContext handlemap)
			{	
				//Create a new "Work Request" to generate an xml request string to provider and
				//record pass through params.				
				RawRequestWrapper workrequest = new RawRequestWrapper(handlemap);									
				// Status code 500 is passed as a warning code for the lookup queries, since a
				// missing list record is expected for some keys.
				workrequest.Sk("WarningCodes=500");
				
				SharedParameters xParamMap = qB.GetSharedParameters(handlemap);
				LookupTable colmap = (LookupTable) qB.GetParameter(xParamMap , "lookupcolumns");
				
				// The XML and qbxml processing-instruction header is built once and put in front
				// of every packet that is enqueued.
				TextAppender sbuilder = new TextAppender("<?xml version=\"1.0\" ?>\r\n" + "<?qbxml version=\"");
				sbuilder.Append(workrequest.y()).Append("\"?>\r\n");				
				XmlPathBuilder _obj = createSBXmlRqDecoration();

				// query for each
		        int inlimit = 0;
		        ItemWalker colmapkeys = TextHelper.Keys(colmap);
		        while (colmapkeys.HasNext()) 
		        {
			        // When the batchsize setting is missing, each packet defaults to 500 lookups.
			        // Once the packet is full it is sent, and a fresh decoration object is started
			        // with the index reset to 0.
			        if (inlimit == TextHelper.ToInt(handlemap.GetInput("batchsize"), 500)) {
				        enqueuePacketForRequest(sbuilder.ToString() + _obj.ToString(), handlemap, workrequest);
				        _obj = createSBXmlRqDecoration();
				        inlimit = 0;
			        }				
					
			        string pkey = (string) colmapkeys.Next();
			        // Each lookup column value has the form "container;kind", and kind "id"
			        // selects ListID. For example, "Vendor;id" for key K adds
			        // /QBXML/QBXMLMsgsRq/VendorQueryRq/ListID[0] = K.
			        string[] _objarr = TextHelper.Split((String) colmap.Get(pkey), ";");
			        // The index inlimit numbers the query elements within the current packet, from
			        // 0 up to batchsize - 1.
			        _obj.Set("/QBXML/QBXMLMsgsRq/" + _objarr[0] + "QueryRq/" + (TextHelper.EqualsIgnoreCase("id", _objarr[1]) ? "ListID" : "FullName") + "[" + inlimit + "]", pkey);

					// The container and key name are taken from the first entry of each packet.
					// Response parsing for the whole packet uses them, so every entry in one
					// packet is assumed to share them.
					if (inlimit == 0) {
						lookupQueryContainer = _objarr[0];
						// This compares in the opposite argument order from the path built above.
						// Both comparisons must agree for the key element to be found in
						// responses.
						lookupPkeyName = TextHelper.EqualsIgnoreCase(_objarr[1], "id") ? "ListID" : "FullName";
					} 			        			        
			        inlimit++;
		        }

		        // A final partial packet is sent here. If there are no lookup columns, nothing is
		        // sent.
		        if (inlimit > 0) {
			        enqueuePacketForRequest(sbuilder.ToString() + _obj.ToString(), handlemap, workrequest);	
		        }
				// The lookupcolumns entry is set to null so the columns are not queried again. The
				// lookup results in m are then published under lookupresponse.
				qB.SetParameter(xParamMap, "lookupcolumns", null);
				qB.SetParameter(xParamMap, "lookupresponse", lookupResponses);
			}

			private XmlPathBuilder createSBXmlRqDecoration()
			{
				XmlPathBuilder _obj = new XmlPathBuilder();
				_obj.SetDeclaration(false);
				// With onError set to continueOnError, one failed query does not stop the rest of
				// the queries in the same packet.
				_obj.Set("/QBXML/QBXMLMsgsRq@onError", "continueOnError");
				return _obj;
			}
			
			private void enqueuePacketForRequest(String sb_xml, OperationContext gEnv, RawRequestWrapper gWorkRequest)
	        {						
		        Bo wSvcClient = new Bo(gEnv);
		        wSvcClient.r(this);
        		
		        LookupTable outParamMego = new LookupTable();
		        // This maps each returned record to the "response" output. {0} is replaced with
		        // the current container, for example /QBXML/QBXMLMsgsRs/VendorQueryRs/VendorRet.
		        outParamMego.Put(TextHelper.Format("/QBXML/QBXMLMsgsRs/{0}QueryRs/{0}Ret", lookupQueryContainer), "response");
		        wSvcClient.x(outParamMego);
		        
		        wSvcClient.T(this.SendRaw(gEnv, sb_xml, gWorkRequest), "/QBXML");	
	        }

			public void Uc(OperationContext handlemap)
			{
				//It is appropriate to access the model's http response or okresponse here
				//if it is important to disambiguate its results from the original request type.
				AttributeBag mME = handlemap.CurrentRow();
				for (int answerpos = 0; answerpos < mME.ValueCount("response"); answerpos++) {
					string _val = mME.GetAt("response", answerpos);
					
					// The key is the text between the opening and closing key tags. The +2 skips
					// the "<" and ">" characters, so for ListID the start is IndexOf("<ListID>") +
					// 8. If a response lacks the tag, the offsets are invalid.
					string pkey = StringParts.Between(_val, _val.IndexOf("<" + lookupPkeyName + ">") + lookupPkeyName.Length + 2, _val.IndexOf("</" + lookupPkeyName + ">"));					
					// Results are keyed by the extracted ListID or FullName, so a duplicate key
					// keeps whichever record y stores last.
					lookupResponses.Put(pkey, _val);
				}
			}

			public void US(WalkableList<AttributeBag> resp)
			{
				//It is appropriate to access the worker's actual destination http response here.
			}

	
			public String mj() {
			    String retstr = "";
			    return retstr;
			}
			
        }

        /// <summary>
        /// This type is a response handler. It keeps the current element path and turns status
        /// attributes into status rows.
        /// </summary>
        internal class lqS : uZ
        {
			private OperationContext handlemap = null;
			private PathXmlReader attributes = null;
			private String currentPath = "";
			private bool includeInfoMessages = false;

			public lqS(OperationContext handlemap, PathXmlReader attributes)
			{
				this.handlemap = handlemap;
				this.attributes = attributes;
				// Info-severity messages are dropped unless the includeinfomessages setting turns
				// them on. The default is false.
				includeInfoMessages = TextHelper.ToBoolean(handlemap.GetInput("includeinfomessages"), includeInfoMessages);
			}

			private void writeStatusRow(String severity, String requestId, String statusMessage, String statusCode)
			{
				// Any failure while writing a status row is swallowed, so one bad row never
				// interrupts response parsing.
				try {
					handlemap.SetValue("severity", severity);
					handlemap.SetValue("requestid", requestId);
					handlemap.SetValue("statusmessage", statusMessage);
					handlemap.SetValue("statuscode", statusCode);
					handlemap.EndRow();
				} catch (Exception) {
				}
			}

			public void Rf(String value) {}

			public void RU(String value) {}

			public void m(String uri, String localName, String qualifiedName, bool empty)
			{
				// On each element end, the last path segment is removed. This keeps currentPath
				// matched to the nesting of elements.
				currentPath = StringParts.Between(currentPath, 0, currentPath.LastIndexOf('/'));
			}

			public void RR(String value) {}

			public void UW(Int32 code, String message) {}

			public void Uc(String name, String[] values) {}

			public void RL(String value) {}

			public void Rj(String value) {}

			public void RI(String value) {}

			public void US(String name, String value) {}

			public void a(String uri, String localName, String qualifiedName, bool empty)
			{
				// The path is checked before it is extended, so this matches elements directly
				// under QBXMLMsgsRs. The attributes read here belong to those response elements.
				if (currentPath.Equals("/QBXML/QBXMLMsgsRs")) {
					String severity = null;
					String requestId = null;
					String statusMessage = null;
					String statusCode = null;
					for (int attrpos = 0; attrpos < attributes.AttributeCount(); attrpos++) {
						if (attributes.AttributeName(attrpos).Equals("statusSeverity")) {
							severity = attributes.AttributeValue(attrpos);
						} else if (attributes.AttributeName(attrpos).Equals("requestID")) {
							requestId = attributes.AttributeValue(attrpos);
						} else if (attributes.AttributeName(attrpos).Equals("statusMessage")) {
							statusMessage = attributes.AttributeValue(attrpos);
						} else if (attributes.AttributeName(attrpos).Equals("statusCode")) {
							statusCode = attributes.AttributeValue(attrpos);
						}
					}
					// No row is written when severity fails TextHelper.IsEmpty's test, or when severity is Info
					// and info messages are off. Otherwise severity, request ID, message and code
					// are recorded together.
					if (!(TextHelper.IsEmpty(severity) || severity.Equals("Info") && !includeInfoMessages)) {
						writeStatusRow(severity, requestId, statusMessage, statusCode);
					}
				}
				// The path is extended only after the check above, for example /QBXML/QBXMLMsgsRs
				// becomes /QBXML/QBXMLMsgsRs/VendorCreditAddRs.
				currentPath = currentPath + "/" + localName;
			}

			public void UH(String name, String value) {}
        }
}
