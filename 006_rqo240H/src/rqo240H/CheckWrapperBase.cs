/*
 * Wraps one Check engine component behind flat get and set methods: plain settings, an
 * expense-entry list reached through the LineTransactionBase view, an item-entry list reached
 * through UfP(), request and response text, and actions that call Add, Update, Get, WG, Config and
 * SetCustomField. The constructor builds the component with this instance as its event sink and
 * resets several settings before any other method is called. Index-based accessors are positional:
 * an entry has to be appended with Q() or s() before its index can be read or written, and
 * removals shift later indexes down. Dispose releases the component and nulls the field, so
 * methods called afterwards have no component to work on. Engine callbacks pass through the On*
 * methods to the listener given at construction, if there is one.
 */
using System;
using System.Data.Common;
using System.Resources;
using System.Runtime;


namespace rqo240H
{
  /// <summary>
  /// Wraps one Check engine component. Settings and two entry lists are read and written through it.
  /// Engine ComponentException errors from writes and actions are rethrown as ComponentWrapperException, and engine callbacks are
  /// forwarded to an optional CheckWrapperListener listener.
  /// </summary>
  internal class CheckWrapperBase:CheckEvents,QbxmlSessionEvents,TransportEvents,System.IDisposable 
  {

		/// <summary>
		/// Chains with a null listener, so every engine callback received by this instance is
		/// dropped.
		/// </summary>
		public CheckWrapperBase():this(null)
		{
		}

		/// <summary>
		/// Chains with a null owner, so the component is given this wrapper instance as its owner.
		/// </summary>
		public CheckWrapperBase(CheckWrapperListener listener):
			this(listener, null)
		{
		}

		/// <summary>
		/// Set once in the constructor and cleared by Dispose. It stays null if the Check
		/// constructor itself throws a ComponentException, because that exception is swallowed.
		/// </summary>
		private Check component = null;

    /// <summary>
    /// May be null. Each On* callback tests it before forwarding.
    /// </summary>
    private CheckWrapperListener eventListener = null;
		public CheckWrapperBase(CheckWrapperListener listener, object owner)
		{
			eventListener = listener;
			// A ComponentException raised while building or resetting the component is caught and not rethrown,
			// unlike in the setters, so construction still completes.
			try
			{
				// The first argument makes this instance the receiver of the component's
				// callbacks. The second is the owner, or this instance when no owner was given.
				component = new Check(this, (owner == null) ? this : owner);
				// Each reset runs inside the same try block. If one throws, the resets after it
				// are skipped and the component keeps whatever values it had for them.
				component.SetAccountId("");
				component.SetAccountName("");
				component.i("");
				component.SetToBePrinted(false);
				component.M("");
				component.SetPayeeEntityId("");
				component.SetPayeeEntityName("");
				component.SetConnectionString("");
				// Request mode starts at 0. Sd can change it later.
				component.SetRequestMode(0);
				component.O("");
				((PurchaseTxnBase)component).A("");
			}
			catch (ComponentException )
			{
			}
		}

		/// <summary>
		/// A second call does nothing, because the first call sets component to null.
		/// </summary>
		public void Dispose()
		{
			bool disposed = component == null;
			if (!disposed)
			{
				component.Dispose();
				// Clearing the field is what makes repeated Dispose calls harmless.
				component = null;
			}
		}

		/// <summary>
		/// Getters call the engine directly and let its exceptions pass unchanged. Only setters and
		/// actions translate ComponentException into ComponentWrapperException.
		/// </summary>
		public string e()
		{
			// No try block, so any engine exception reaches the caller as thrown.
			string result = component.GetAccountId();
			return result;
		}

		/// <summary>
		/// Setter pattern used throughout: the engine's ComponentException is wrapped in a ComponentWrapperException built from the
		/// original, so callers only need to catch ComponentWrapperException.
		/// </summary>
		public void p(string value)
		{
			try
			{
				component.SetAccountId(value);
			}
			catch (ComponentException ex)
			{
				// The original exception is passed to the wrapper, so its details travel with it.
				throw new ComponentWrapperException(ex);
			}
		}

		public string C()
		{
			string result = component.GetAccountName();
			return result;
		}

		public void s(string value)
		{
			try
			{
				component.SetAccountName(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string i()
		{
			// Paired with r, which writes the same value through i(value). The constructor resets
			// it with i("").
			string result = component.p();
			return result;
		}

		public void r(string value)
		{
			try
			{
				component.i(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string l()
		{
			string result = component.V();
			return result;
		}

		/// <summary>
		/// Entries after index move down by one. For example, removing index 1 from three entries
		/// makes the old index 2 become index 1.
		/// </summary>
		public void D(int index)
		{
			((LineTransactionBase)component).l().RemoveAt(index);
		}

		/// <summary>
		/// Empties the expense list. V() then returns 0 until Q() appends again.
		/// </summary>
		public void w()
		{
			((LineTransactionBase)component).l().Clear();
		}

		/// <summary>
		/// Appends a fresh ExpenseLine with the engine's defaults. The indexed accessors below cast every
		/// element to ExpenseLine, and this is the only kind of element this class adds.
		/// </summary>
		public void Q()
		{
			((LineTransactionBase)component).l().Add(new ExpenseLine());
		}

		/// <summary>
		/// Valid indexes for the expense accessors run from 0 to V()-1.
		/// </summary>
		public int V()
		{
			int count = ((LineTransactionBase)component).l().Count;
			return count;
		}

		public string e(int index)
		{
			// Each indexed expense accessor re-reads the list and casts the element to ExpenseLine
			// on every call; it does not keep a reference between calls.
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).x();
			return result;
		}

		public void F(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).V(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string Q(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).s();
			return result;
		}

		public void e(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).b(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string O(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).GetAmount();
			return result;
		}

		public void b(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).SetAmount(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Billable status is an int, unlike the string fields around it. Its setter is K(int,
		/// int).
		/// </summary>
		public int F(int index)
		{
			int result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).GetBillableStatus();
			return result;
		}

		/// <summary>
		/// A ComponentException from SetBillableStatus is wrapped; an error from the index lookup
		/// or the cast is not a ComponentException and passes through unchanged.
		/// </summary>
		public void K(int index, int value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).SetBillableStatus(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}
		public string K(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).GetClassId();
			return result;
		}

		public void y(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).SetClassId(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string G(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).GetClassName();
			return result;
		}

		public void O(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).N(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string T(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).J();
			return result;
		}

		public void w(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).l(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string z(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).y();
			return result;
		}

		public void A(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).M(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Reads the line id through ExpenseLine.GetLineId, while its setter h writes through the
		/// QbRefAggregateField view.
		/// </summary>
		public string pn(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).GetLineId();
			return result;
		}

		/// <summary>
		/// This setter goes through the QbRefAggregateField view of the entry, while the paired getter pn reads D
		/// from ExpenseLine directly.
		/// </summary>
		public void h(int index, string value)
		{
			try
			{
				((QbRefAggregateField)((ExpenseLine)((LineTransactionBase)component).l()[index])).SetLineId(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pp(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).V();
			return result;
		}

		public void G(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).s(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string ps(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).h();
			return result;
		}

		public void s(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).e(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pH(int index)
		{
			string result = ((ExpenseLine)((LineTransactionBase)component).l()[index]).z();
			return result;
		}

		public void eF(int index, string value)
		{
			try
			{
				((ExpenseLine)((LineTransactionBase)component).l()[index]).D(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}
		/// <summary>
		/// Paired with pX. The constructor sets this flag to false.
		/// </summary>
		public bool p()
		{
			bool result = component.IsToBePrinted();
			return result;
		}

		public void pX(bool value)
		{
			try
			{
				component.SetToBePrinted(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Second list, kept on component.UfP(). It follows the same positional rules as the first
		/// and holds ItemLine elements appended by s().
		/// </summary>
		public void pr(int index)
		{
			// Works on the item list only; the expense list is untouched.
			component.UfP().RemoveAt(index);
		}

		public void b()
		{
			// After this call D() returns 0 until s() appends an ItemLine.
			component.UfP().Clear();
		}

		public void s()
		{
			// The new ItemLine starts with the engine's defaults. It can be reached at index D()-1
			// right after this call.
			component.UfP().Add(new ItemLine());
		}

		public int D()
		{
			// Valid indexes for the item accessors run from 0 to D()-1.
			int count = component.UfP().Count;
			return count;
		}

		public string pD(int index)
		{
			// Returns the entry's XML text through GetXml. ee writes it back through SetXml.
			string result = ((ItemLine)component.UfP()[index]).GetXml();
			return result;
		}

		public void ee(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).SetXml(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pe(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).Q();
			return result;
		}

		public void eb(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).y(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public int pc(int index)
		{
			// The one int-valued item accessor. eK is its setter.
			int result = ((ItemLine)component.UfP()[index]).z();
			return result;
		}

		public void eK(int index, int value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).Ao(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pW(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).J();
			return result;
		}

		public void ey(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).G(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pB(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetClassName();
			return result;
		}

		public void ec(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).i(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pj(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).iH();
			return result;
		}

		public void eq(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).AS(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pI(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetCustomerId();
			return result;
		}

		public void et(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).Ak(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pQ(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetCustomerName();
			return result;
		}

		public void eO(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).Aq(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pY(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).A();
			return result;
		}

		public void ew(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).h(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pa(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).p();
			return result;
		}

		public void eL(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).AA(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pv(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).G();
			return result;
		}

		public void eA(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).AF(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pU(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetItemId();
			return result;
		}

		public void ed(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).A(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pO(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).i();
			return result;
		}

		public void eU(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).F(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// The getter reads through the QbRefAggregateField view, while its setter en calls N on ItemLine directly.
		/// </summary>
		public string pL(int index)
		{
			// pL reads the line id through the QbRefAggregateField view, and en sets it through
			// ItemLine.SetLineId.
			string result = ((QbRefAggregateField)((ItemLine)component.UfP()[index])).GetLineId();
			return result;
		}

		public void en(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).SetLineId(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pF(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetOverrideItemAccountId();
			return result;
		}

		public void eR(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).z(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pm(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetOverrideItemAccountName();
			return result;
		}

		public void em(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).T(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pK(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).y();
			return result;
		}

		public void eP(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).b(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pG(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetSalesTaxCodeId();
			return result;
		}

		public void eI(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).r(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pT(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).GetSalesTaxCodeName();
			return result;
		}

		public void eh(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).e(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string pz(int index)
		{
			string result = ((ItemLine)component.UfP()[index]).b();
			return result;
		}

		public void eX(int index, string value)
		{
			try
			{
				((ItemLine)component.UfP()[index]).V(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}
		public string N()
		{
			// Written through component.M, the same call the constructor uses to clear it to an
			// empty string.
			string result = component.GetMemo();
			return result;
		}

		public void sn(string value)
		{
			try
			{
				component.M(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string J()
		{
			string result = component.GetPayeeEntityId();
			return result;
		}

		public void sp(string value)
		{
			try
			{
				// The payee id and the payee name are separate settings; setting one does not
				// change the other here.
				component.SetPayeeEntityId(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string u()
		{
			string result = component.GetPayeeEntityName();
			return result;
		}

		public void ss(string value)
		{
			try
			{
				component.SetPayeeEntityName(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string ae()
		{
			// Starts as an empty string after construction. Sv replaces it.
			string result = component.GetConnectionString();
			return result;
		}

		public void Sv(string value)
		{
			try
			{
				component.SetConnectionString(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string Hq()
		{
			// Hq and HX only return what the component last stored. They send nothing themselves.
			string result = component.GetLastRequest();
			return result;
		}

		public void Sd(int value)
		{
			try
			{
				// The constructor sets this to 0. There is no getter for it in this class.
				component.SetRequestMode(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string HX()
		{
			string result = component.GetLastResponse();
			return result;
		}

		public void SB(string value)
		{
			try
			{
				// Hands response text to the component through LoadResponse instead of through a
				// request.
				component.LoadResponse(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string aC()
		{
			string result = component.GetQbxmlVersion();
			return result;
		}

		public void SP(string value)
		{
			try
			{
				// aC returns this setting through GetQbxmlVersion.
				component.SetQbxmlVersion(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string ai()
		{
			// Read-only here: no paired setter is called in this class.
			string result = component.l();
			return result;
		}

		public string al()
		{
			// Reads through the PurchaseTxnBase view. sX writes through the same view, and so does
			// the constructor's reset A("").
			string result = ((PurchaseTxnBase)component).T();
			return result;
		}

		public void sH(string value)
		{
			try
			{
				// The constructor resets this setting with O("").
				component.O(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string aw()
		{
			string result = component.G();
			return result;
		}

		public void sX(string value)
		{
			try
			{
				((PurchaseTxnBase)component).A(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}
		/// <summary>
		/// Actions and the named lookup below translate ComponentException to ComponentWrapperException like the setters; Sk returns the
		/// engine's value unchanged.
		/// </summary>
		public void aQ()
		{
			try
			{
				// Runs the component's Add action. Values set earlier through this wrapper are
				// whatever the component holds when Add runs.
				component.Add();
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string Sk(string name)
		{
			try
			{
				// The return is inside the try, so a failing lookup is wrapped instead of
				// returning a value.
				return component.Config(name);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void aV()
		{
			try
			{
				// Calls WG on the component with no arguments.
				component.WG();
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void sr(string value)
		{
			try
			{
				// Passes value to component.Get; this method returns nothing itself.
				component.Get(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void eG(string name, string value)
		{
			try
			{
				// Passes name and value unchanged to SetCustomField.
				component.SetCustomField(name, value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}
		public void ap()
		{
			try
			{
				// Runs Update; engine failures reach the caller as ComponentWrapperException.
				component.Update();
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}	
		/// <summary>
		/// Virtual, so a subclass can handle the callback itself; the base version forwards only
		/// when a listener exists.
		/// </summary>
		public virtual void OnLog(int code, string message)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnLog(code, message);
			}
		}

		/// <summary>
		/// The flags array is passed by reference, so elements changed by the listener are seen by
		/// the code that raised the callback.
		/// </summary>
		public virtual void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnServerCertificate(data, first, second, third, flags);
			}
		}

		/// <summary>
		/// Same null test as OnLog; without a listener the status text is discarded.
		/// </summary>
		public virtual void OnStatus(string text)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnStatus(text);
			}
		}

		public virtual void OnRequestText(string text)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnRequestText(text);
			}
		}

		public virtual void OnWarning(int code, string message)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnWarning(code, message);
			}
		}
	}
}
