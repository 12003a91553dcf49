using System;
using evdefen.ado;
using System.Data.Common;
using evdefen.util;
using evdefen.client.api;
using evdefen.plugins.shared;
using evdefen.plugins.qbxml240;

using System.Runtime.CompilerServices;

namespace rqo240H
{
using Ro=QN;
using lVc=grj;
using Guh=rq;
using Bo=tV;
using Bj=Pd;
using Gqi=rqF;
using Bqa=rqL;
using GqR=rqI;
using Goh=rSF;
using lVn=Bgn;
using lVj=Bgj;
using Wlc=gJh;
using qB=hl;
using Wii=dDQ;



	

        /// <summary>
        /// This type turns input rows into a vendor-credit add request. It can write the request
        /// out, add it to a batch aggregate, or send it.
        /// </summary>
        internal class lqx : lqy, MM
        {
			public void mU(llT c)
			{
				Guh workrequest = new Guh(c);
				try {
					addRowsToWorkRequest(c, workrequest);
				} catch (Exception e) {
					// Any failure while building rows is rethrown wrapped in iG, so callers only
					// ever see one exception type from mU.
					throw new iG(e);
				}				
			}
	
			public String mj() {
				String s = "";								
				return s;
			}
				
			private void addRowsToWorkRequest(llT handlemap, Guh workrequest)
			{
				G(handlemap, workrequest);
				
				// The batch flag is compared against the literal "true", so any other value,
				// including a different case or an empty string, leaves the request unbatched.
				if (Ro.uN(handlemap.Wo("isBatchRequest"), "true")) {
					// Sd(1) has to run before any request text is produced, because the aggregate
					// extracted below is read from the text that Hq() returns.
					workrequest.Sd(1);
				} 

				// This first call passes the request name with a null body, and the call in the
				// finally block below passes a null name with the built text. The order of these
				// two calls should be kept.
				r(handlemap, "VendorCreditAdd", (String) null);
				
				// The writetofile setting decides between two paths. The first builds the request
				// here and either stores or sends it. The other path asks the work request for the
				// full request text and passes that text on.
				if (Ro.bo(handlemap.Wo("writetofile"))) {
					try {
						J(handlemap, workrequest);
					} catch (Exception e) {
						throw new iG(e);
					} finally {
						// This runs in the finally block, so the request text is passed on even
						// when J throws. The exception is still rethrown wrapped in iG afterwards.
						r(handlemap, (String) null, workrequest.Hq());
					}
					
					//FINAL ADD
					b(handlemap, "VendorCreditAdd", null);
					// A runs only after the final b call for VendorCreditAdd, so it sees the
					// complete request.
					A(handlemap, workrequest);
					
					if (Ro.uN(handlemap.Wo("isBatchRequest"), "true")) {
						String aggregateRequest = workrequest.Hq();
						// This keeps only the text from "<VendorCreditAddRq>" up to just before
						// "</QBXMLMsgsRq>", so many requests can be joined inside one envelope. If
						// either tag is missing, IndexOf returns -1 and the slice bounds become
						// invalid.
						aggregateRequest = lVc.i(aggregateRequest, aggregateRequest.IndexOf("<VendorCreditAddRq>"), aggregateRequest.IndexOf("</QBXMLMsgsRq>"));
						// The extracted fragment is stored under QBBatchRequestAggregate and the
						// row is committed with SY. In batch mode nothing is sent from here.
						handlemap.aZ("QBBatchRequestAggregate", aggregateRequest);
						handlemap.SY();
					} else {
						C(handlemap, workrequest);
					} 
				} else {
					// In this branch the work request is asked for the full request text instead
					// of sending anything.
					workrequest.Sk("FullRequest=True");
					cc(handlemap, workrequest.Hq());
				}
			}

			protected internal override int Hg()
			{
				int Hg = 0;																
				return Hg;
			}
        }
 
        /// <summary>
        /// This type wraps the request object and exposes its fields and its line-item rows. Each
        /// setter rethrows GKa as Bqa.
        /// </summary>
        internal class lqe : lqn, lSV, WM, IDisposable
        {
            public lqe() : this(null) {}

            public lqe(BqP pluginif) : this(pluginif, null) {}

            private Gqi bodvobj = null;
            private BqP plugin = null; 

            public lqe(BqP pluginif, Object parent)
			{
				plugin = pluginif;
				try {
               	 	// When no parent is given, the wrapper itself is used as the parent.
               	 	bodvobj = new Gqi(this, parent == null ? this : parent);
                	// These calls reset every field to an empty string, and y(0) resets the
                	// numeric setting. A GKa raised during setup is swallowed, so construction
                	// never fails on it.
                	bodvobj.y("");
                	bodvobj.D("");
                	bodvobj.A("");
                	bodvobj.s("");
                	bodvobj.l("");
                	bodvobj.Q("");
                	bodvobj.w("");
                	bodvobj.hl("");
                	bodvobj.y(0);
                	bodvobj.F("");
                	bodvobj.V("");
                } catch (GKa) {}
            }

			public void Dispose()
			{
				// Dispose can be called more than once, because the field is set to null after the
				// first call.
				if (bodvobj != null)
				{
					bodvobj.Dispose();
					bodvobj = null;
				}			
			} 

            public String D()
			{
			    String retobj = bodvobj.M();
			    return retobj;            	
			}

             public void l(String param)
            {
                try {
                    bodvobj.y(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }

            public String M()
			{
			    String retobj = bodvobj.b();
			    return retobj;            	
			}

             public void G(String param) 
            {
                try {
                    bodvobj.D(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }

            public void u(Int32 row)
            {
                // The row index must be within the current item count. Otherwise the list indexer
                // throws.
                bodvobj.T().RemoveAt(row);
            }

            public void x()
            {
                 bodvobj.T().Clear();
            }

            public void i()
            { 
                // i() appends a blank row, so callers add a row before setting fields on it at
                // index O() - 1.
                bodvobj.T().Add(new GqR());
            }             

            public Int32 O() {
				Int32 size = bodvobj.T().Count;
				return size;
			}

            public String T(Int32 row)
            {
                String retobj = ((GqR) bodvobj.T()[row]).A();
                return retobj;
            }

            public void M(Int32 row, String param)
            {
                try {
                    ((GqR) bodvobj.T()[row]).gL(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }
            }

            public String V(Int32 row)
            {
                String retobj = ((GqR) bodvobj.T()[row]).x();
                return retobj;
            }

            public void w(Int32 row, String param)
            {
                try {
                    ((GqR) bodvobj.T()[row]).gj(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }
            }

            public String i(Int32 row)
            {
                String retobj = ((GqR) bodvobj.T()[row]).D();
                return retobj;
            }

            public void i(Int32 row, String param)
            {
                try {
                    ((GqR) bodvobj.T()[row]).N(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }
            }

            public String h(Int32 row)
            {
                String retobj = ((GqR) bodvobj.T()[row]).r();
                return retobj;
            }

            public void s(Int32 row, String param)
            {
                try {
                    ((GqR) bodvobj.T()[row]).gP(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }
            }

            public String y(Int32 row)
            {
                String retobj = ((GqR) bodvobj.T()[row]).s();
                return retobj;
            }

            public void p(Int32 row, String param)
            {
                try {
                    ((GqR) bodvobj.T()[row]).gB(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }
            }

            public String x(Int32 row)
            {
                String retobj = ((GqR) bodvobj.T()[row]).b();
                return retobj;
            }

            public void K(Int32 row, String param)
            {
                try {
                    ((GqR) bodvobj.T()[row]).gd(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }
            }

            public String e(Int32 row)
            {
                String retobj = ((GqR) bodvobj.T()[row]).M();
                return retobj;
            }

            public void G(Int32 row, String param)
            {
                try {
                    ((GqR) bodvobj.T()[row]).gv(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }
            }

            public String T()
			{
			    String retobj = bodvobj.h();
			    return retobj;            	
			}

             public void D(String param) 
            {
                try {
                    bodvobj.A(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }

            public String G()
			{
			    String retobj = bodvobj.y();
			    return retobj;            	
			}

             public void F(String param) 
            {
                try {
                    bodvobj.s(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }

            public String Q()
			{
			    String retobj = bodvobj.J();
			    return retobj;            	
			}

             public void M(String param) 
            {
                try {
                    bodvobj.l(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }

            public String F()
			{
			    String retobj = bodvobj.K();
			    return retobj;            	
			}

             public void K(String param) 
            {
                try {
                    bodvobj.Q(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }

            public String K()
			{
			    String retobj = bodvobj.F();
			    return retobj;            	
			}

             public void Wl(String param) 
            {
                try {
                    bodvobj.w(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }

            public void Sv(String param) 
            {
                try {
                    bodvobj.hl(param);
                } catch (GKa e) {
                    throw new Bqa(e);
                }        
            }            

			public String Hq() {
				String retobj = ((GFq) bodvobj).M();
				return retobj;
			}

			public void Sd(Int32 param) {
				try {
					bodvobj.y(param);
				} catch (GKa e) {
					throw new Bqa(e);
				}
			}

			public String HX() {
				String retobj = ((GFq) bodvobj).K();
				return retobj;
			}

			public void SB(String xmlfragment) {
				try {
					bodvobj.Xd(xmlfragment);
				} catch (GKa e) {
					throw new Bqa(e);
				}
			}

			public void SP(String xmlfragment) {
				try {
					bodvobj.XI(xmlfragment);
				} catch (GKa e) {
					throw new Bqa(e);
				}
			}

			public String z() {
				String retobj = bodvobj.i();
				return retobj;
			}

			public String aD() {
				String retobj = bodvobj.G();
				return retobj;
			}

			public void WG(String param) {
				try {
					bodvobj.F(param);
				} catch (GKa e) {
					throw new Bqa(e);
				}
			}

			public String aM() {
				String retobj = bodvobj.N();
				return retobj;
			}

			public void Wu(String param) {
				try {
					bodvobj.V(param);
				} catch (GKa e) {
					throw new Bqa(e);
				}
			}

			public void ax()
			{
				try
				{ 
					bodvobj.Zn();
				}
				catch (GKa e)
				{
					throw new Bqa(e);
				}
			}
	
			public String Sk(String inParam)
			{
				try
				{
					return bodvobj.Hj(inParam);
				}
				catch (GKa e)
				{
					throw new Bqa(e);
				}
			} 
	
			public void ai()
			{
				try
				{
					bodvobj.WG();
				}
				catch (GKa e)
				{
					throw new Bqa(e);
				}
			} 

			public void WT(String field)
			{
				try
				{
					bodvobj.XB(field);
				}
				catch (GKa e)
				{
					throw new Bqa(e);
				}
			} 

			public virtual void a(Int32 handle, String omnivalidationxmlfaultdetail)
			{
				// The callbacks in this block do nothing when no plugin was supplied.
				if (plugin!=null)
				{
					plugin.SB(handle, omnivalidationxmlfaultdetail);
				}
			} 

			public virtual void f(byte[] handle, String filecallbackurladdress, String ftppath, String fileNameInArchive, bool[] isReplace)
			{
				if (plugin!=null)
				{
					plugin.Lt(handle, filecallbackurladdress, ftppath, fileNameInArchive, isReplace);
				}
			} 

			public virtual void m(String url)
			{
				if (plugin!=null)
				{
					plugin.Uta(url);
				}
			} 
			
			public virtual void St(String url)
			{
				if (plugin!=null)
				{
					plugin.Uto(url);
				}
			} 

			public virtual void tt(Int32 handle, String securitytoken)
			{
				if (plugin!=null)
				{
					plugin.SP(handle, securitytoken);
				}
			} 
			
        }      

        internal class lqD : lqe, lSc
        {
            public lqD() : base() {}

            /// <summary>
            /// This constructor passes the new instance to lSy.cU together with the handle map.
            /// </summary>
            public lqD(llT handlemap) : base()
            {
                lSy.cU(handlemap,this);
            }
        }
 
        /// <summary>
        /// This type runs the lookups for list records by ID or full name in batches and gathers
        /// the returned records by key.
        /// </summary>
        internal class lqa : lSy, MM, GP
        {
			private String lookupQueryContainer = "";
			private String lookupPkeyName = "";

			public void mU(llT handlemap)
			{	
				//Create a new "Work Request" to generate an xml request string to provider and
				//record pass through params.				
				Goh workrequest = new Goh(handlemap);									
				// Status code 500 is passed as a warning code for the lookup queries, since a
				// missing list record is expected for some keys.
				workrequest.Sk("WarningCodes=500");
				
				gJh xParamMap = qB.xn(handlemap);
				lVj colmap = (lVj) qB.eO(xParamMap , "lookupcolumns");
				
				// The XML and qbxml processing-instruction header is built once and put in front
				// of every packet that is enqueued.
				lVn sbuilder = new lVn("<?xml version=\"1.0\" ?>\r\n" + "<?qbxml version=\"");
				sbuilder.cP(workrequest.y()).cP("\"?>\r\n");				
				Bj _obj = createSBXmlRqDecoration();

				// query for each
		        int inlimit = 0;
		        lTP colmapkeys = Ro.oR(colmap);
		        while (colmapkeys.Hf()) 
		        {
			        // When the batchsize setting is missing, each packet defaults to 500 lookups.
			        // Once the packet is full it is sent, and a fresh decoration object is started
			        // with the index reset to 0.
			        if (inlimit == QN.um(handlemap.Wo("batchsize"), 500)) {
				        enqueuePacketForRequest(sbuilder.ToString() + _obj.ToString(), handlemap, workrequest);
				        _obj = createSBXmlRqDecoration();
				        inlimit = 0;
			        }				
					
			        string pkey = (string) colmapkeys.SZ();
			        // Each lookup column value has the form "container;kind", and kind "id"
			        // selects ListID. For example, "Vendor;id" for key K adds
			        // /QBXML/QBXMLMsgsRq/VendorQueryRq/ListID[0] = K.
			        string[] _objarr = QN.ta((String) colmap.D(pkey), ";");
			        // The index inlimit numbers the query elements within the current packet, from
			        // 0 up to batchsize - 1.
			        _obj.b("/QBXML/QBXMLMsgsRq/" + _objarr[0] + "QueryRq/" + (QN.uN("id", _objarr[1]) ? "ListID" : "FullName") + "[" + inlimit + "]", pkey);

					// The container and key name are taken from the first entry of each packet.
					// Response parsing for the whole packet uses them, so every entry in one
					// packet is assumed to share them.
					if (inlimit == 0) {
						lookupQueryContainer = _objarr[0];
						// This compares in the opposite argument order from the path built above.
						// Both comparisons must agree for the key element to be found in
						// responses.
						lookupPkeyName = QN.uN(_objarr[1], "id") ? "ListID" : "FullName";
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
				qB.x(xParamMap, "lookupcolumns", null);
				qB.x(xParamMap, "lookupresponse", m);
			}

			private Bj createSBXmlRqDecoration()
			{
				Bj _obj = new Bj();
				_obj.Q(false);
				// With onError set to continueOnError, one failed query does not stop the rest of
				// the queries in the same packet.
				_obj.b("/QBXML/QBXMLMsgsRq@onError", "continueOnError");
				return _obj;
			}
			
			private void enqueuePacketForRequest(String sb_xml, llT gEnv, Goh gWorkRequest)
	        {						
		        Bo wSvcClient = new Bo(gEnv);
		        wSvcClient.r((GP) this);
        		
		        lVj outParamMego = new lVj();
		        // This maps each returned record to the "response" output. {0} is replaced with
		        // the current container, for example /QBXML/QBXMLMsgsRs/VendorQueryRs/VendorRet.
		        outParamMego.y(QN.tg("/QBXML/QBXMLMsgsRs/{0}QueryRs/{0}Ret", lookupQueryContainer), "response");
		        wSvcClient.x(outParamMego);
		        
		        wSvcClient.T(this.T(gEnv, sb_xml, gWorkRequest), "/QBXML");	
	        }

			public void Uc(llT handlemap)
			{
				//It is appropriate to access the model's http response or okresponse here
				//if it is important to disambiguate its results from the original request type.
				lua mME = handlemap.SL();
				for (int answerpos = 0; answerpos < mME.WX("response"); answerpos++) {
					string _val = mME.oE("response", answerpos);
					
					// The key is the text between the opening and closing key tags. The +2 skips
					// the "<" and ">" characters, so for ListID the start is IndexOf("<ListID>") +
					// 8. If a response lacks the tag, the offsets are invalid.
					string pkey = lVc.i(_val, _val.IndexOf("<" + lookupPkeyName + ">") + lookupPkeyName.Length + 2, _val.IndexOf("</" + lookupPkeyName + ">"));					
					// Results are keyed by the extracted ListID or FullName, so a duplicate key
					// keeps whichever record y stores last.
					m.y(pkey, _val);
				}
			}

			public void US(Wii<lua> resp)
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
			private llT handlemap = null;
			private Tul attributes = null;
			private String currentPath = "";
			private bool includeInfoMessages = false;

			public lqS(llT handlemap, Tul attributes)
			{
				this.handlemap = handlemap;
				this.attributes = attributes;
				// Info-severity messages are dropped unless the includeinfomessages setting turns
				// them on. The default is false.
				includeInfoMessages = Ro.uE(handlemap.Wo("includeinfomessages"), includeInfoMessages);
			}

			private void writeStatusRow(String severity, String requestId, String statusMessage, String statusCode)
			{
				// Any failure while writing a status row is swallowed, so one bad row never
				// interrupts response parsing.
				try {
					handlemap.aZ("severity", severity);
					handlemap.aZ("requestid", requestId);
					handlemap.aZ("statusmessage", statusMessage);
					handlemap.aZ("statuscode", statusCode);
					handlemap.SY();
				} catch (Exception) {
				}
			}

			public void Rf(String value) {}

			public void RU(String value) {}

			public void m(String uri, String localName, String qualifiedName, bool empty)
			{
				// On each element end, the last path segment is removed. This keeps currentPath
				// matched to the nesting of elements.
				currentPath = lVc.i(currentPath, 0, currentPath.LastIndexOf('/'));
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
					for (int attrpos = 0; attrpos < attributes.G(); attrpos++) {
						if (attributes.i(attrpos).Equals("statusSeverity")) {
							severity = attributes.x(attrpos);
						} else if (attributes.i(attrpos).Equals("requestID")) {
							requestId = attributes.x(attrpos);
						} else if (attributes.i(attrpos).Equals("statusMessage")) {
							statusMessage = attributes.x(attrpos);
						} else if (attributes.i(attrpos).Equals("statusCode")) {
							statusCode = attributes.x(attrpos);
						}
					}
					// No row is written when severity fails Ro.bo's test, or when severity is Info
					// and info messages are off. Otherwise severity, request ID, message and code
					// are recorded together.
					if (!(Ro.bo(severity) || severity.Equals("Info") && !includeInfoMessages)) {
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
