/*
 * Wraps one Bill component behind short-named members: scalar getters and setters, two editable
 * row lists, one read-only linked-transaction list, request actions, and event callbacks. The
 * constructor creates the Bill with this wrapper, which implements BillEvents, QbxmlSessionEvents
 * and TransportEvents, and the On methods pass those callbacks on to an optional listener. Setters
 * and actions convert ComponentException into ComponentWrapperException, while getters and row
 * add, remove and clear let exceptions through unchanged. To build a row, append an empty line,
 * then set its fields by index. Dispose releases the Bill, and after that no other member can be
 * used.
 */
using System;
using System.Data.Common;

using System.Runtime.CompilerServices;

namespace rqo240H
{



	

        /// <summary>
        /// This type wraps the incurred-cost request. It exposes two row lists, the one from LineTransactionBase's
        /// l() and the one from UfP(), plus a read-only collection from x(). Each setter rethrows
        /// ComponentException as ComponentWrapperException.
        /// </summary>
        internal class BillWrapperBase : BillEvents, QbxmlSessionEvents, TransportEvents, IDisposable
        {
            /// <summary>
            /// This chains to the two-argument constructor with a null listener and a null parent,
            /// so no events are forwarded and the Bill gets this wrapper as its parent.
            /// </summary>
            public BillWrapperBase() : this(null) {}

            public BillWrapperBase(BillWrapperListener pluginif) : this(pluginif, null) {}

            /// <summary>
            /// This is the single Bill that every getter, setter and action delegates to. Dispose
            /// sets it to null, so any member except Dispose called afterwards fails on the null
            /// reference.
            /// </summary>
            private Bill byzvobj = null;
            /// <summary>
            /// This may be null. Each On method checks it, so a wrapper built without a listener
            /// still receives callbacks but does nothing with them.
            /// </summary>
            private BillWrapperListener plugin = null; 

            /// <summary>
            /// The listener is stored before the Bill is built, so it is already in place if the
            /// Bill calls back into this wrapper while the reset calls run.
            /// </summary>
            public BillWrapperBase(BillWrapperListener pluginif, Object parent)
			{
				plugin = pluginif;
				try {
               	 	// When no parent is given, the wrapper itself is passed as the parent, so the
               	 	// Bill never receives a null parent from this constructor.
               	 	byzvobj = new Bill(this, parent == null ? this : parent);
                	// Every field is cleared, the flag reached through the TransactionBase view is set to
                	// false, and the numeric setting is set to 0. Some fields are reached through
                	// the TransactionBase, PurchaseTxnBase and VendorTxnBase views of the same object. A ComponentException raised here is
                	// swallowed.
                	byzvobj.SetApAccountId("");
                	byzvobj.SetApAccountName("");
                	byzvobj.s("");
                	((TransactionBase)byzvobj).i(false);
                	byzvobj.Q("");
                	byzvobj.M("");
                	byzvobj.SetConnectionString("");
                	byzvobj.SetRequestMode(0);
                	byzvobj.O("");
                	byzvobj.SetTermsId("");
                	byzvobj.SetTermsName("");
                	((PurchaseTxnBase)byzvobj).A("");
                	((VendorTxnBase)byzvobj).SetVendorId("");
                	byzvobj.SetVendorName("");
                }catch (ComponentException) {}
            }

			/// <summary>
			/// The null check and reset make a second Dispose call a no-op instead of disposing the
			/// Bill twice.
			/// </summary>
			public void Dispose()
			{
				if (byzvobj != null)
				{
					byzvobj.Dispose();
					byzvobj = null;
				}			
			} 

            /// <summary>
            /// Getters here return the Bill's value directly with no try block, so any exception
            /// from the Bill reaches the caller unwrapped, unlike the setters.
            /// </summary>
            public String D()
			{
			    String retobj = byzvobj.V();
			    return retobj;            	
			}

             public String y()
			{
			    String retobj = byzvobj.GetApAccountId();
			    return retobj;            	
			}

             /// <summary>
             /// Setters all use the same pattern: a ComponentException is rethrown as
             /// ComponentWrapperException wrapping the original, and other exception types pass
             /// through.
             /// </summary>
             public void i(String param) 
            {
                try {
                    byzvobj.SetApAccountId(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            /// <summary>
            /// This getter reads through the VendorTxnBase view, while M below writes through the
            /// Bill itself.
            /// </summary>
            public String A()
			{
			    String retobj = ((VendorTxnBase)byzvobj).GetApAccountName();
			    return retobj;            	
			}

             public void M(String param) 
            {
                try {
                    byzvobj.SetApAccountName(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public String s()
			{
			    String retobj = byzvobj.GetDueDate();
			    return retobj;            	
			}

             public void e(String param) 
            {
                try {
                    byzvobj.s(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            /// <summary>
            /// Row methods index the list from LineTransactionBase's l() directly, so an index outside 0 to F() - 1
            /// throws from the indexer.
            /// </summary>
            public void y(int row)
            {
                ((LineTransactionBase) byzvobj).l().RemoveAt(row);
            }

            /// <summary>
            /// After this, F() returns 0, and every indexed expense-row method throws until l()
            /// appends a row again.
            /// </summary>
            public void Q()
            {
                 ((LineTransactionBase) byzvobj).l().Clear();
            }

            /// <summary>
            /// Appends an empty ExpenseLine row, which then has its fields set by index.
            /// </summary>
            public void l()
            { 
                ((LineTransactionBase) byzvobj).l().Add(new ExpenseLine());
            }             

            /// <summary>
            /// The new row's index is F() - 1. For example, F() returns 0, l() appends a row, F()
            /// then returns 1, and the new row's fields are set with row 0.
            /// </summary>
            public int F() {
				int size = ((LineTransactionBase) byzvobj).l().Count;
				return size;
			}

            /// <summary>
            /// Each expense-row getter casts the list entry to ExpenseLine. Rows appended by l()
            /// are ExpenseLine, so the cast holds for them.
            /// </summary>
            public String h(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).x();
                return retobj;
            }

            /// <summary>
            /// Only the field write is inside the try block. A bad row index throws from the list
            /// indexer before the try block can convert anything.
            /// </summary>
            public void i(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).V(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String b(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).s();
                return retobj;
            }

            public void J(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).b(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String J(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).GetAmount();
                return retobj;
            }

            public void T(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).SetAmount(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            /// <summary>
            /// The billable status is an int that is passed through unchanged. This wrapper does
            /// not check its range; the setter p(int, int) hands any value to the line.
            /// </summary>
            public int Q(int row)
            {
                int retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).GetBillableStatus();
                return retobj;
            }

            public void p(int row, int param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).SetBillableStatus(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String p(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).GetClassId();
                return retobj;
            }

            public void u(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).SetClassId(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String O(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).GetClassName();
                return retobj;
            }

            public void e(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).N(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String x(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).J();
                return retobj;
            }

            public void r(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).l(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String l(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).y();
                return retobj;
            }

            public void N(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).M(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String G(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).GetLineId();
                return retobj;
            }

            /// <summary>
            /// The entry is cast to ExpenseLine and then to QbRefAggregateField before SetLineId.
            /// The second cast fails with InvalidCastException if the line is not also that type.
            /// The getter G(int) calls GetLineId on ExpenseLine directly.
            /// </summary>
            public void y(int row, String param)
            {
                try {
                    ((QbRefAggregateField) (ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).SetLineId(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String D(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).V();
                return retobj;
            }

            public void V(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).s(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String C(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).h();
                return retobj;
            }

            public void D(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).e(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String z(int row)
            {
                String retobj = ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).z();
                return retobj;
            }

            public void z(int row, String param)
            {
                try {
                    ((ExpenseLine) ((LineTransactionBase) byzvobj).l()[row]).D(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            /// <summary>
            /// This reads the same flag that the constructor clears through the TransactionBase view. Mi writes
            /// that flag.
            /// </summary>
            public bool V()
			{
			    bool retobj = ((TransactionBase)byzvobj).l();
			    return retobj;            	
			}

             public void Mi(bool param) 
            {
                try {
                    ((TransactionBase)byzvobj).i(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            /// <summary>
            /// This has no matching setter in this class, so the value can only come from the Bill
            /// itself.
            /// </summary>
            public bool w()
			{
			    bool retobj = byzvobj.IsPaid();
			    return retobj;            	
			}

            /// <summary>
            /// The methods for the UfP() list mirror the expense-row methods but operate on a
            /// separate list, so counts and indexes from F() do not apply here. Removing a row
            /// shifts later rows down one index.
            /// </summary>
            public void MM(int row)
            {
                byzvobj.UfP().RemoveAt(row);
            }

            /// <summary>
            /// This clears only the UfP() list. Expense rows added through l() stay.
            /// </summary>
            public void x()
            {
                 byzvobj.UfP().Clear();
            }

            /// <summary>
            /// Appends an empty ItemLine row, which then has its fields set by index.
            /// </summary>
            public void u()
            { 
                byzvobj.UfP().Add(new ItemLine());
            }             

            /// <summary>
            /// The ItemLine index range is 0 to G() - 1. For example, after x() and then two calls
            /// to u(), G() is 2 and rows 0 and 1 are valid.
            /// </summary>
            public int G() {
				int size = byzvobj.UfP().Count;
				return size;
			}

            /// <summary>
            /// Each ItemLine getter casts the entry to ItemLine. Rows appended by u() have that
            /// type.
            /// </summary>
            public String Ma(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).GetXml();
                return retobj;
            }

            /// <summary>
            /// This passes a raw string to the line's SetXml. Any ComponentException it raises is
            /// converted like other setters.
            /// </summary>
            public void gi(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).SetXml(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mv(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).Q();
                return retobj;
            }

            public void gg(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).y(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public int MW(int row)
            {
                int retobj = ((ItemLine) byzvobj.UfP()[row]).z();
                return retobj;
            }

            /// <summary>
            /// The int is passed unchanged to the line's Ao method. No range is checked here.
            /// </summary>
            public void gS(int row, int param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).Ao(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mn(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).J();
                return retobj;
            }

            public void gc(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).G(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Me(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).GetClassName();
                return retobj;
            }

            public void gJ(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).i(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String My(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).iH();
                return retobj;
            }

            public void gT(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).AS(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mh(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).GetCustomerId();
                return retobj;
            }

            public void gp(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).Ak(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mb(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).GetCustomerName();
                return retobj;
            }

            public void gu(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).Aq(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String MJ(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).A();
                return retobj;
            }

            public void ge(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).h(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String MU(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).p();
                return retobj;
            }

            public void gX(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).AA(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String MQ(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).G();
                return retobj;
            }

            public void gm(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).AF(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mf(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).GetItemId();
                return retobj;
            }

            public void gr(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).A(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mp(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).i();
                return retobj;
            }

            public void go(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).F(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            /// <summary>
            /// Here the entry goes through ItemLine to QbRefAggregateField before reading the line
            /// id, while the setter gf calls SetLineId on ItemLine directly.
            /// </summary>
            public String Mk(int row)
            {
                String retobj = ((QbRefAggregateField) (ItemLine) byzvobj.UfP()[row]).GetLineId();
                return retobj;
            }

            public void gf(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).SetLineId(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            /// <summary>
            /// gk and gW write to the line through z and T.
            /// </summary>
            public void gk(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).z(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public void gW(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).T(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mt(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).y();
                return retobj;
            }

            public void gN(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).b(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String MO(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).GetSalesTaxCodeId();
                return retobj;
            }

            public void gq(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).r(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Mx(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).GetSalesTaxCodeName();
                return retobj;
            }

            public void gy(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).e(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            public String Ml(int row)
            {
                String retobj = ((ItemLine) byzvobj.UfP()[row]).b();
                return retobj;
            }

            public void gL(int row, String param)
            {
                try {
                    ((ItemLine) byzvobj.UfP()[row]).V(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }
            }

            /// <summary>
            /// The linked-transaction collection is only read here. This class has no add, remove
            /// or set for it, so its contents come from the Bill.
            /// </summary>
            public int e()
			{
			    return byzvobj.x().Count;            	
			}

             /// <summary>
             /// Valid indexes run from 0 to e() - 1, and each entry is cast to LinkedTxn. On an
             /// empty collection any index fails in the indexer, and the wrapper does not convert
             /// that failure.
             /// </summary>
             public String MG(int index)
			{
			    String retobj = ((LinkedTxn) byzvobj.x()[index]).GetAmount();
			    return retobj;            	
			}

             public String MR(int index)
			{
			    String retobj = ((LinkedTxn) byzvobj.x()[index]).F();
			    return retobj;            	
			}

             public String MD(int index)
			{
			    String retobj = ((LinkedTxn) byzvobj.x()[index]).GetLinkType();
			    return retobj;            	
			}

             public String MS(int index)
			{
			    String retobj = ((LinkedTxn) byzvobj.x()[index]).GetRefNumber();
			    return retobj;            	
			}

             public String MC(int index)
			{
			    String retobj = ((LinkedTxn) byzvobj.x()[index]).GetTxnId();
			    return retobj;            	
			}

             public String Mz(int index)
			{
			    String retobj = ((LinkedTxn) byzvobj.x()[index]).GetTxnType();
			    return retobj;            	
			}

             /// <summary>
             /// K reads the field through the main object, but z and Dy read through the PurchaseTxnBase view.
             /// Setter and getter pairs do not always use the same view.
             /// </summary>
             public String K()
			{
			    String retobj = byzvobj.GetLinkToTxnId();
			    return retobj;            	
			}

             /// <summary>
             /// This writes through the Bill's Q method. The constructor reset the same field to an
             /// empty string through that method.
             /// </summary>
             public void ai(String param) 
            {
                try {
                    byzvobj.Q(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            /// <summary>
            /// The memo is read through the PurchaseTxnBase view, while aM writes through the
            /// Bill's M method.
            /// </summary>
            public String z()
			{
			    String retobj = ((PurchaseTxnBase)byzvobj).GetMemo();
			    return retobj;            	
			}

             public void aM(String param) 
            {
                try {
                    byzvobj.M(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

            public String Dj()
			{
			    String retobj = byzvobj.GetConnectionString();
			    return retobj;            	
			}

             /// <summary>
             /// The connection string starts as the empty string from the constructor.
             /// BillWrapper(OperationContext) can supply settings through
             /// OperationBase.ApplyConnectionSettings.
             /// </summary>
             public void Sv(String param) 
            {
                try {
                    byzvobj.SetConnectionString(param);
                } catch (ComponentException e) {
                    throw new ComponentWrapperException(e);
                }        
            }

			/// <summary>
			/// This returns whatever the Bill recorded as its last request. Read it after an action
			/// such as Dc or Dn to see what was sent.
			/// </summary>
			public String Hq() {
				String retobj = byzvobj.GetLastRequest();
				return retobj;
			}

			/// <summary>
			/// The constructor sets the mode to 0. Other values are passed to the Bill without
			/// checks.
			/// </summary>
			public void Sd(int param) {
				try {
					byzvobj.SetRequestMode(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String HX() {
				String retobj = byzvobj.GetLastResponse();
				return retobj;
			}

			/// <summary>
			/// This hands an XML fragment to the Bill's LoadResponse instead of sending a request,
			/// so the Bill can be given a response to process directly.
			/// </summary>
			public void SB(String xmlfragment) {
				try {
					byzvobj.LoadResponse(xmlfragment);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String DD() {
				String retobj = byzvobj.GetQbxmlVersion();
				return retobj;
			}

			/// <summary>
			/// The parameter name says fragment, but the value is passed to SetQbxmlVersion as the
			/// version string.
			/// </summary>
			public void SP(String xmlfragment) {
				try {
					byzvobj.SetQbxmlVersion(xmlfragment);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			/// <summary>
			/// Dy and DH read through the PurchaseTxnBase view, and there is no setter for either
			/// here.
			/// </summary>
			public String Dy() {
				String retobj = ((PurchaseTxnBase)byzvobj).l();
				return retobj;
			}

			public String DH() {
				String retobj = ((PurchaseTxnBase)byzvobj).T();
				return retobj;
			}

			public void ae(String param) {
				try {
					byzvobj.O(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String DA() {
				String retobj = byzvobj.GetTermsId();
				return retobj;
			}

			public void ay(String param) {
				try {
					byzvobj.SetTermsId(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String DB() {
				String retobj = byzvobj.GetTermsName();
				return retobj;
			}

			public void ah(String param) {
				try {
					byzvobj.SetTermsName(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			/// <summary>
			/// The getter and its setter ab both use the PurchaseTxnBase view. The constructor
			/// reset this field through that view with A("").
			/// </summary>
			public String Ds() {
				String retobj = ((PurchaseTxnBase)byzvobj).G();
				return retobj;
			}

			public void ab(String param) {
				try {
					((PurchaseTxnBase)byzvobj).A(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			/// <summary>
			/// The vendor id is read through the Bill, but aJ writes it through the VendorTxnBase
			/// view, which is also how the constructor cleared it.
			/// </summary>
			public String Do() {
				String retobj = byzvobj.GetVendorId();
				return retobj;
			}

			public void aJ(String param) {
				try {
					((VendorTxnBase)byzvobj).SetVendorId(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public String Dt() {
				String retobj = byzvobj.GetVendorName();
				return retobj;
			}

			public void aQ(String param) {
				try {
					byzvobj.SetVendorName(param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			/// <summary>
			/// Dc and Dn are the two actions that call Add and Update on the Bill. Fields and rows
			/// set beforehand are whatever the Bill holds at that moment.
			/// </summary>
			public void Dc()
			{
				try
				{ 
					byzvobj.Add();
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			}
	
			/// <summary>
			/// The Bill's Config result is returned as is, and any ComponentException becomes
			/// ComponentWrapperException.
			/// </summary>
			public String Sk(String inParam)
			{
				try
				{
					return byzvobj.Config(inParam);
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			} 
	
			/// <summary>
			/// This calls WG on the Bill and returns nothing, with the same exception conversion as
			/// the other actions.
			/// </summary>
			public void DQ()
			{
				try
				{
					byzvobj.WG();
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			} 

			/// <summary>
			/// Nothing is returned to the caller. The only visible result is a possible
			/// ComponentWrapperException when Get fails for the named field.
			/// </summary>
			public void ap(string field)
			{
				try
				{
					byzvobj.Get(field);
				}
				catch (ComponentException e)
				{
					throw new ComponentWrapperException(e);
				}
			} 

			/// <summary>
			/// This sets a named field, given as biName, on the request. Failures surface as ComponentWrapperException
			/// like the other setters.
			/// </summary>
			public void ga(string biName, String param) {
				try {
					byzvobj.SetCustomField(biName, param);
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			public void Dn() {
				try {
					byzvobj.Update();
				} catch (ComponentException e) {
					throw new ComponentWrapperException(e);
				}
			}

			/// <summary>
			/// The On methods are virtual, so a subclass can override them. The base versions
			/// forward to the listener only when one was supplied and otherwise do nothing.
			/// </summary>
			public virtual void OnLog(Int32 handle, String omnivalidationxmlfaultdetail)
			{
				if (plugin!=null)
				{
					plugin.OnLog(handle, omnivalidationxmlfaultdetail);
				}
			} 

			/// <summary>
			/// Arrays are passed by reference, so any value the listener writes into isReplace is
			/// visible to whoever raised this callback.
			/// </summary>
			public virtual void OnServerCertificate(byte[] handle, String filecallbackurladdress, String ftppath, String fileNameInArchive, bool[] isReplace)
			{
				if (plugin!=null)
				{
					plugin.OnServerCertificate(handle, filecallbackurladdress, ftppath, fileNameInArchive, isReplace);
				}
			} 

			/// <summary>
			/// OnStatus, OnRequestText and OnWarning forward their arguments unchanged. The
			/// parameter names do not affect what is passed.
			/// </summary>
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

        /// <summary>
        /// This adds the ComponentWrapper interface to the base wrapper and inherits all of its
        /// behavior. Both constructors call the base with no listener.
        /// </summary>
        internal class BillWrapper : BillWrapperBase, ComponentWrapper
        {
            /// <summary>
            /// This constructor does not apply connection settings, so the connection string stays
            /// empty until Sv sets it.
            /// </summary>
            public BillWrapper() : base() {}

            /// <summary>
            /// This constructor passes the new instance to OperationBase.ApplyConnectionSettings together with the handle map, in
            /// the same way as the vendor-credit subclass.
            /// </summary>
            public BillWrapper(OperationContext handlemap) : base()
            {
                // This runs after the base constructor has built and reset the Bill, so any
                // settings it applies are not overwritten by the constructor's defaults.
                OperationBase.ApplyConnectionSettings(handlemap,this);
            }
        }

	}
