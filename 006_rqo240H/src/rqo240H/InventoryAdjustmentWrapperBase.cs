using System;

namespace rqo240H
{
        /// <summary>
        /// This type wraps the request object and exposes its fields and its line-item rows. Each
        /// setter rethrows ComponentException as ComponentWrapperException.
        /// </summary>
        internal class InventoryAdjustmentWrapperBase : InventoryAdjustmentEvents, QbxmlSessionEvents, TransportEvents, IDisposable
        {
            public InventoryAdjustmentWrapperBase() : this(null) {}

            public InventoryAdjustmentWrapperBase(InventoryAdjustmentWrapperListener pluginif) : this(pluginif, null) {}

            private InventoryAdjustment bodvobj = null;
            private InventoryAdjustmentWrapperListener plugin = null; 

            public InventoryAdjustmentWrapperBase(InventoryAdjustmentWrapperListener pluginif, Object parent)
			{
				plugin = pluginif;
				try {
               	 	// When no parent is given, the wrapper itself is used as the parent.
               	 	bodvobj = new InventoryAdjustment(this, parent == null ? this : parent);
                	// These calls reset every field to an empty string, and y(0) resets the
                	// numeric setting. A ComponentException raised during setup is swallowed, so construction
                	// never fails on it.
                	bodvobj.y("");
                	bodvobj.D("");
                	bodvobj.SetClassId("");
                	bodvobj.s("");
                	bodvobj.l("");
                	bodvobj.Q("");
                	bodvobj.w("");
                	bodvobj.SetConnectionString("");
                	bodvobj.SetRequestMode(0);
                	bodvobj.F("");
                	bodvobj.V("");
                } catch (ComponentException) {}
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

            public String GetAccountId()
			{
			    String retobj = bodvobj.M();
			    return retobj;            	
			}

             public void l(String param)
            {
                try {
                    bodvobj.y(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public String GetAccountName()
			{
			    String retobj = bodvobj.b();
			    return retobj;            	
			}

             public void G(String param) 
            {
                try {
                    bodvobj.D(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public void RemoveLine(Int32 row)
            {
                // The row index must be within the current item count. Otherwise the list indexer
                // throws.
                bodvobj.T().RemoveAt(row);
            }

            public void ClearLines()
            {
                 bodvobj.T().Clear();
            }

            public void AddLine()
            { 
                // i() appends a blank row, so callers add a row before setting fields on it at
                // index LineCount() - 1.
                bodvobj.T().Add(new InventoryAdjustmentLine());
            }             

            public Int32 LineCount() {
				Int32 size = bodvobj.T().Count;
				return size;
			}

            public String GetLineItemId(Int32 row)
            {
                String retobj = ((InventoryAdjustmentLine) bodvobj.T()[row]).A();
                return retobj;
            }

            public void SetLineItemId(Int32 row, String param)
            {
                try {
                    ((InventoryAdjustmentLine) bodvobj.T()[row]).gL(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String GetLineItemName(Int32 row)
            {
                String retobj = ((InventoryAdjustmentLine) bodvobj.T()[row]).x();
                return retobj;
            }

            public void SetLineItemName(Int32 row, String param)
            {
                try {
                    ((InventoryAdjustmentLine) bodvobj.T()[row]).gj(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String GetLineId(Int32 row)
            {
                String retobj = ((InventoryAdjustmentLine) bodvobj.T()[row]).GetLineId();
                return retobj;
            }

            public void SetLineId(Int32 row, String param)
            {
                try {
                    ((InventoryAdjustmentLine) bodvobj.T()[row]).SetLineId(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String GetLineNewQuantity(Int32 row)
            {
                String retobj = ((InventoryAdjustmentLine) bodvobj.T()[row]).GetNewQuantity();
                return retobj;
            }

            public void SetLineNewQuantity(Int32 row, String param)
            {
                try {
                    ((InventoryAdjustmentLine) bodvobj.T()[row]).gP(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String y(Int32 row)
            {
                String retobj = ((InventoryAdjustmentLine) bodvobj.T()[row]).GetNewValue();
                return retobj;
            }

            public void SetLineNewValue(Int32 row, String param)
            {
                try {
                    ((InventoryAdjustmentLine) bodvobj.T()[row]).gB(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String GetLineQuantityDifference(Int32 row)
            {
                String retobj = ((InventoryAdjustmentLine) bodvobj.T()[row]).GetQuantityDifference();
                return retobj;
            }

            public void SetLineQuantityDifference(Int32 row, String param)
            {
                try {
                    ((InventoryAdjustmentLine) bodvobj.T()[row]).gd(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String GetLineValueDifference(Int32 row)
            {
                String retobj = ((InventoryAdjustmentLine) bodvobj.T()[row]).GetValueDifference();
                return retobj;
            }

            public void SetLineValueDifference(Int32 row, String param)
            {
                try {
                    ((InventoryAdjustmentLine) bodvobj.T()[row]).gv(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String GetClassId()
			{
			    String retobj = bodvobj.GetClassId();
			    return retobj;            	
			}

             public void SetClassId(String param) 
            {
                try {
                    bodvobj.SetClassId(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public String GetClassName()
			{
			    String retobj = bodvobj.GetClassName();
			    return retobj;            	
			}

             public void SetClassName(String param) 
            {
                try {
                    bodvobj.s(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public String GetCustomerId()
			{
			    String retobj = bodvobj.J();
			    return retobj;            	
			}

             public void SetCustomerId(String param) 
            {
                try {
                    bodvobj.l(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public String GetCustomerName()
			{
			    String retobj = bodvobj.K();
			    return retobj;            	
			}

             public void SetCustomerName(String param) 
            {
                try {
                    bodvobj.Q(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public String GetMemo()
			{
			    String retobj = bodvobj.GetMemo();
			    return retobj;            	
			}

             public void SetMemo(String param) 
            {
                try {
                    bodvobj.w(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public void Sv(String param) 
            {
                try {
                    bodvobj.SetConnectionString(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }            

			public String Hq() {
				String retobj = ((QbxmlComponent) bodvobj).GetLastRequest();
				return retobj;
			}

			public void Sd(Int32 param) {
				try {
					bodvobj.SetRequestMode(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String HX() {
				String retobj = ((QbxmlComponent) bodvobj).GetLastResponse();
				return retobj;
			}

			public void SB(String xmlfragment) {
				try {
					bodvobj.LoadResponse(xmlfragment);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public void SP(String xmlfragment) {
				try {
					bodvobj.SetQbxmlVersion(xmlfragment);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String GetTxnId() {
				String retobj = bodvobj.i();
				return retobj;
			}

			public String GetRefNumber() {
				String retobj = bodvobj.GetRefNumber();
				return retobj;
			}

			public void SetRefNumber(String param) {
				try {
					bodvobj.F(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String GetTxnDate() {
				String retobj = bodvobj.GetTxnDate();
				return retobj;
			}

			public void SetTxnDate(String param) {
				try {
					bodvobj.V(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public void Add()
			{
				try
				{ 
					bodvobj.Add();
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			}
	
			public String Sk(String inParam)
			{
				try
				{
					return bodvobj.Config(inParam);
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			} 
	
			public void Delete()
			{
				try
				{
					bodvobj.WG();
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			} 

			public void Get(String field)
			{
				try
				{
					bodvobj.Get(field);
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			} 

			public virtual void OnLog(Int32 handle, String omnivalidationxmlfaultdetail)
			{
				// The callbacks in this block do nothing when no plugin was supplied.
				if (plugin!=null)
				{
					plugin.OnLog(handle, omnivalidationxmlfaultdetail);
				}
			} 

			public virtual void OnServerCertificate(byte[] handle, String filecallbackurladdress, String ftppath, String fileNameInArchive, bool[] isReplace)
			{
				if (plugin!=null)
				{
					plugin.OnServerCertificate(handle, filecallbackurladdress, ftppath, fileNameInArchive, isReplace);
				}
			} 

			public virtual void OnStatus(String url)
			{
				if (plugin!=null)
				{
					plugin.OnStatus(url);
				}
			} 
			
			public virtual void OnRequestText(String url)
			{
				if (plugin!=null)
				{
					plugin.OnRequestText(url);
				}
			} 

			public virtual void OnWarning(Int32 handle, String securitytoken)
			{
				if (plugin!=null)
				{
					plugin.OnWarning(handle, securitytoken);
				}
			} 
			
        }      

        internal class InventoryAdjustmentWrapper : InventoryAdjustmentWrapperBase, ComponentWrapper
        {
            public InventoryAdjustmentWrapper() : base() {}

            /// <summary>
            /// This constructor passes the new instance to OperationBase.ApplyConnectionSettings together with the handle map.
            /// </summary>
            public InventoryAdjustmentWrapper(OperationContext handlemap) : base()
            {
                OperationBase.ApplyConnectionSettings(handlemap,this);
            }
        }
}
