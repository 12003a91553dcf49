/*
 * Exposes one ItemReceipt component through short-named methods: scalar getters and setters, three
 * indexed lists reached through l(), UfP() and i(), and operations such as Add, Config, Get and
 * Update. The constructor creates the component and applies defaults; Dispose releases it and
 * clears the field, after which any call reaching the component throws NullReferenceException.
 * Setters and operations rethrow ComponentException as ComponentWrapperException, while getters
 * and the list add, remove and clear calls let exceptions through. The component receives the
 * wrapper as its first constructor argument, and the On-prefixed methods relay notifications to
 * the listener when one was given.
 */
namespace rqo240H
{
    using System;

    /// <summary>
    /// Wraps one ItemReceipt component. It forwards settings and list entries to the component, turns ComponentException
    /// raised by setters and operations into ComponentWrapperException, and relays callbacks to the optional ItemReceiptWrapperListener
    /// listener. Every member except Dispose dereferences component, so each one needs a live
    /// component.
    /// </summary>
    internal class ItemReceiptWrapperBase : ItemReceiptEvents, QbxmlSessionEvents, TransportEvents, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and cleared only by Dispose; each getter, setter and
        /// operation reads it afresh, so after Dispose they throw NullReferenceException rather
        /// than reach the released component.
        /// </summary>
        private ItemReceipt component;
        /// <summary>
        /// Assigned only in the constructor, so a listener cannot be attached, replaced or removed
        /// once the wrapper exists.
        /// </summary>
        private ItemReceiptWrapperListener events;
        /// <summary>
        /// Chains to the one-argument constructor with a null listener, which then passes a null
        /// owner, so a wrapper built this way relays no notifications and is its own owner.
        /// </summary>
        public ItemReceiptWrapperBase() : this(null)
        {
        }

        /// <summary>
        /// ItemReceiptWrapper's constructors reach this class through the parameterless path, so
        /// they always arrive here with a null listener and a null owner.
        /// </summary>
        public ItemReceiptWrapperBase(ItemReceiptWrapperListener events) : this(events, null)
        {
        }

        /// <summary>
        /// events may be null, and then every callback method below does nothing. A null owner
        /// makes this wrapper the owner passed to ItemReceipt.
        /// </summary>
        public ItemReceiptWrapperBase(ItemReceiptWrapperListener events, object owner)
        {
            this.component = null;
            this.events = null;
            // The listener is stored before the component is created, so a notification the
            // component raised from its own constructor or from a default setter would already be
            // relayed.
            this.events = events;
            // A ComponentException from creating or setting up the component is swallowed, so construction always
            // returns. If ItemReceipt's constructor threw, component stays null and later members throw
            // NullReferenceException. If a later setter threw, the defaults after it are not
            // applied.
            try
            {
                // The wrapper is always the first argument; for example, new
                // ItemReceiptWrapperBase(listener) passes owner null, so the component gets the
                // wrapper in both positions, while an explicit owner replaces only the second.
                this.component = new ItemReceipt(this, (owner == null) ? this : owner);
                // Defaults: every text setting empty, the TransactionBase flag false and the y setting 0. They
                // are applied in this order, and a failure stops at the failing call.
                this.component.SetApAccountId("");
                this.component.SetApAccountName("");
                ((TransactionBase) this.component).i(false);
                this.component.gL("");
                this.component.M("");
                this.component.SetConnectionString("");
                // The only numeric default; the other calls in this block pass empty strings or
                // false.
                this.component.SetRequestMode(0);
                this.component.O("");
                this.component.A("");
                this.component.SetVendorId("");
                this.component.SetVendorName("");
            }
            catch (ComponentException)
            {
            }
        }

        public void Dispose()
        {
            // The null check turns a second Dispose, or one after a failed construction, into a
            // no-op.
            if (this.component != null)
            {
                // If the component's Dispose throws, the next line is skipped and the field keeps
                // its reference, so a later Dispose calls it again.
                this.component.Dispose();
                this.component = null;
            }
        }

        /// <summary>
        /// Getters call the component outside any try, so a ComponentException they raise reaches the caller as
        /// ComponentException, not ComponentWrapperException.
        /// </summary>
        public string D()
        {
            string str = this.component.V();
            return str;
        }

        public string M()
        {
            // Returns the value that i(string) writes through SetApAccountId, which starts as the
            // empty string the constructor sets.
            string str = this.component.GetApAccountId();
            return str;
        }

        /// <summary>
        /// Virtual, so a subclass can override it; an override that does not call this base method
        /// also stops the listener from seeing the message.
        /// </summary>
        public virtual void OnLog(int status, string message)
        {
            bool flag = this.events != null;
            if (flag)
            {
                this.events.OnLog(status, message);
            }
        }

        public virtual void OnServerCertificate(byte[] data, string type, string method, string variable, bool[] status)
        {
            // status is an array, so element changes the listener makes are visible to whoever
            // passed it in; with no listener the array keeps its contents.
            bool flag = this.events != null;
            if (flag)
            {
                this.events.OnServerCertificate(data, type, method, variable, status);
            }
        }

        /// <summary>
        /// Setter pattern used throughout: only ComponentException is translated to ComponentWrapperException, with the original passed
        /// in. Other exception types pass through unchanged.
        /// </summary>
        public void i(string newName)
        {
            try
            {
                // For example, i("") puts the value back to the constructor's default.
                this.component.SetApAccountId(newName);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public virtual void OnStatus(string url)
        {
            bool flag = this.events != null;
            if (flag)
            {
                this.events.OnStatus(url);
            }
        }

        public string r()
        {
            // Returns what N(string) writes through SetApAccountName.
            string str = this.component.GetApAccountName();
            return str;
        }

        public virtual void OnRequestText(string str)
        {
            bool flag = this.events != null;
            if (flag)
            {
                this.events.OnRequestText(str);
            }
        }

        public virtual void OnWarning(int number, string name)
        {
            // No notification method catches what the listener throws, so a listener exception
            // leaves this method and reaches whatever raised the notification.
            bool flag = this.events != null;
            if (flag)
            {
                this.events.OnWarning(number, name);
            }
        }

        /// <summary>
        /// N has three overloads that reach different data: N(string) sets the AP account name,
        /// N(int, int) an ExpenseLine billable status, and N() appends an ItemLine, so the argument
        /// list alone decides which one a call hits.
        /// </summary>
        public void N(string newValue)
        {
            try
            {
                this.component.SetApAccountName(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// List operations on the LineTransactionBase list run outside any try, so whatever the list throws for a
        /// bad index reaches the caller unchanged.
        /// </summary>
        public void C(int index)
        {
            ((LineTransactionBase) this.component).l().RemoveAt(index);
        }

        /// <summary>
        /// y() clears the l() list, while y(int) reads an amount from one of its entries; any index
        /// held from before the clear must be checked against C() again.
        /// </summary>
        public void y()
        {
            ((LineTransactionBase) this.component).l().Clear();
        }

        /// <summary>
        /// Appends an entry with ExpenseLine defaults. Its index is the count before the call; for example,
        /// it lands at 2 when C() returned 2.
        /// </summary>
        public void T()
        {
            ((LineTransactionBase) this.component).l().Add(new ExpenseLine());
        }

        public int C()
        {
            // Counted on each call, so it follows T(), C(int) and y(); the ExpenseLine accessors
            // accept indexes 0 to this count minus 1, for example 0 to 2 when it returns 3.
            int num = ((LineTransactionBase) this.component).l().Count;
            return num;
        }

        public string u(int index)
        {
            // Each accessor fetches the element again by index and casts it to ExpenseLine, so an element
            // of any other type throws InvalidCastException.
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).x();
            return str;
        }

        public void h(int index, string newValue)
        {
            // The lookup and cast are inside the try, yet only ComponentException is caught, so a
            // bad index or an element that is not an ExpenseLine still escapes untranslated; only
            // errors from the element's own setter become ComponentWrapperException.
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).V(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// A(int) reads through s() and A(int, string) writes through s(string), the same element
        /// member name with and without an argument.
        /// </summary>
        public string A(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).s();
            return str;
        }

        public void e(int index, string newValue)
        {
            // e(int, string) writes an ExpenseLine field through b, whereas e() with no arguments
            // counts the LinkedTxn list.
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).b(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads the amount that x(int, string) writes through SetAmount for the same index.
        /// </summary>
        public string y(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).GetAmount();
            return str;
        }

        public void x(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).SetAmount(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Returns an int, unlike most readers here; N(int, int) writes it through
        /// SetBillableStatus.
        /// </summary>
        public int b(int index)
        {
            int num = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).GetBillableStatus();
            return num;
        }

        public void N(int index, int newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).SetBillableStatus(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Pairs with p(int, string), which calls SetClassId on the same element.
        /// </summary>
        public string K(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).GetClassId();
            return str;
        }

        public void p(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).SetClassId(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads GetClassName, while D(int, string) writes to the element through N.
        /// </summary>
        public string J(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).GetClassName();
            return str;
        }

        public void D(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).N(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Q(int) reads through J(), whereas Q(int, string) writes through SetLineId, so the two
        /// overloads call different element members.
        /// </summary>
        public string Q(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).J();
            return str;
        }

        public void G(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).l(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// D(int) reads an ExpenseLine through y(), while D() reads the component's V() and D(int,
        /// string) writes an ExpenseLine through N.
        /// </summary>
        public string D(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).y();
            return str;
        }

        public void T(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).M(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads GetLineId on the ExpenseLine itself, while Q(int, string) writes through a
        /// QbRefAggregateField cast.
        /// </summary>
        public string s(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).GetLineId();
            return str;
        }

        /// <summary>
        /// Same element, but N is called through the QbRefAggregateField view, so the call binds to QbRefAggregateField's N.
        /// </summary>
        public void Q(int index, string newValue)
        {
            // The element is cast to ExpenseLine before QbRefAggregateField, so an element that is
            // not an ExpenseLine fails at the first cast whatever else it implements.
            try
            {
                ((QbRefAggregateField) (ExpenseLine) ((LineTransactionBase) this.component).l()[index]).SetLineId(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string V(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).V();
            return str;
        }

        public void A(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).s(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// M(int) reads an ExpenseLine through h(), while M() returns the component's
        /// GetApAccountId.
        /// </summary>
        public string M(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).h();
            return str;
        }

        public void K(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).e(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// G(int) reads through z(), while G(int, string) writes the same element through l.
        /// </summary>
        public string G(int index)
        {
            string str = ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).z();
            return str;
        }

        /// <summary>
        /// C has three overloads: C() counts the l() list, C(int) removes an entry outside any try,
        /// and C(int, string) writes a field through D inside one.
        /// </summary>
        public void C(int index, string newValue)
        {
            try
            {
                ((ExpenseLine) ((LineTransactionBase) this.component).l()[index]).D(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads the TransactionBase flag that the constructor sets to false and that p(bool) writes.
        /// </summary>
        public bool F()
        {
            bool flag = ((TransactionBase) this.component).l();
            return flag;
        }

        /// <summary>
        /// p has three overloads: p() returns the connection string, p(bool) sets the
        /// TransactionBase flag through i(bool), and p(int, string) sets an ExpenseLine class id.
        /// </summary>
        public void p(bool newValue)
        {
            try
            {
                ((TransactionBase) this.component).i(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Second list, from UfP, holding ItemLine entries. It follows the same index rules as the ExpenseLine
        /// list, and RemoveAt, Clear and Add likewise get no ComponentWrapperException translation.
        /// </summary>
        public void z(int index)
        {
            this.component.UfP().RemoveAt(index);
        }

        /// <summary>
        /// b() clears the ItemLine list, while b(int) reads an ExpenseLine billable status.
        /// </summary>
        public void b()
        {
            this.component.UfP().Clear();
        }

        /// <summary>
        /// The new ItemLine starts with its own defaults; its fields are then set by index through
        /// the ItemLine setters such as w(int, string).
        /// </summary>
        public void N()
        {
            this.component.UfP().Add(new ItemLine());
        }

        /// <summary>
        /// The wrapper's i() counts the UfP() list and does not call the component's i(), which
        /// supplies the LinkedTxn list read further down.
        /// </summary>
        public int i()
        {
            int num = this.component.UfP().Count;
            return num;
        }

        public string iH(int index)
        {
            // Pairs with w(int, string), which calls SetXml on the same element; w() with no
            // arguments reads the memo instead.
            string str = ((ItemLine) this.component.UfP()[index]).GetXml();
            return str;
        }

        public void w(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).SetXml(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string ii(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).Q();
            return str;
        }

        public void F(int index, string newValue)
        {
            // F(int, string) writes an ItemLine through y, while F() reads the TransactionBase
            // flag.
            try
            {
                ((ItemLine) this.component.UfP()[index]).y(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Returns an int from z(); Rh(int, int) is the int-valued writer, through Ao.
        /// </summary>
        public int iR(int index)
        {
            int num = ((ItemLine) this.component.UfP()[index]).z();
            return num;
        }

        public void Rh(int index, int newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).Ao(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iE(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).J();
            return str;
        }

        public void Re(int index, string newValue)
        {
            // Re writes the element through G(string), while iy reads through G() with no
            // argument.
            try
            {
                ((ItemLine) this.component.UfP()[index]).G(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads GetClassName, while Rx(int, string) writes to the element through i.
        /// </summary>
        public string iW(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).GetClassName();
            return str;
        }

        public void Rx(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).i(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string io(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).iH();
            return str;
        }

        /// <summary>
        /// RN(int, string) writes an ItemLine field through AS, whereas RN(string) writes the
        /// component itself through A.
        /// </summary>
        public void RN(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).AS(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iN(int index)
        {
            // Reads GetCustomerId, while Rp(int, string) writes the element through Ak.
            string str = ((ItemLine) this.component.UfP()[index]).GetCustomerId();
            return str;
        }

        public void Rp(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).Ak(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iC(int index)
        {
            // Reads GetCustomerName, while RD(int, string) writes the element through Aq.
            string str = ((ItemLine) this.component.UfP()[index]).GetCustomerName();
            return str;
        }

        public void RD(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).Aq(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iu(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).A();
            return str;
        }

        public void RG(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).h(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iA(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).p();
            return str;
        }

        public void RT(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).AA(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iy(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).G();
            return str;
        }

        public void RQ(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).AF(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string ib(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).GetItemId();
            return str;
        }

        /// <summary>
        /// RA(int, string) writes an ItemLine field through A, whereas RA(string) runs the Get
        /// operation, so dropping the index argument changes the call from a field write to a
        /// component operation.
        /// </summary>
        public void RA(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).A(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iK(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).i();
            return str;
        }

        public void RK(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).F(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads through the QbRefAggregateField view, while RC(int, string) writes through ItemLine itself.
        /// </summary>
        public string iJ(int index)
        {
            string str = ((QbRefAggregateField) (ItemLine) this.component.UfP()[index]).GetLineId();
            return str;
        }

        /// <summary>
        /// RC(int, string) writes an ItemLine line id, whereas RC(string) sets the vendor id on the
        /// component.
        /// </summary>
        public void RC(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).SetLineId(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void Rw(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).z(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void RF(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).T(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iQ(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).y();
            return str;
        }

        public void Bo(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).b(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iD(int index)
        {
            // Reads GetSalesTaxCodeId, while BR(int, string) writes the element through r.
            string str = ((ItemLine) this.component.UfP()[index]).GetSalesTaxCodeId();
            return str;
        }

        public void BR(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).r(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string @is(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).GetSalesTaxCodeName();
            return str;
        }

        public void BB(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).e(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string iX(int index)
        {
            string str = ((ItemLine) this.component.UfP()[index]).b();
            return str;
        }

        public void Bh(int index, string newValue)
        {
            try
            {
                ((ItemLine) this.component.UfP()[index]).V(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Third list, from i(), holding LinkedTxn entries. This wrapper only reads it, with indexes 0 to
        /// e() - 1.
        /// </summary>
        public int e()
        {
            int num = this.component.i().Count;
            // Nothing in this wrapper adds to, removes from or clears this list, so its count
            // changes only through calls made on the component.
            return num;
        }

        public string iV(int index)
        {
            // Each LinkedTxn reader casts the element afresh outside any try, so an element of
            // another type throws InvalidCastException and a bad index whatever the list throws.
            string str = ((LinkedTxn) this.component.i()[index]).GetAmount();
            return str;
        }

        public string iM(int index)
        {
            string str = ((LinkedTxn) this.component.i()[index]).F();
            return str;
        }

        public string @if(int index)
        {
            string str = ((LinkedTxn) this.component.i()[index]).GetLinkType();
            return str;
        }

        public string iG(int index)
        {
            string str = ((LinkedTxn) this.component.i()[index]).GetRefNumber();
            return str;
        }

        public string it(int index)
        {
            string str = ((LinkedTxn) this.component.i()[index]).GetTxnId();
            return str;
        }

        public string ip(int index)
        {
            string str = ((LinkedTxn) this.component.i()[index]).GetTxnType();
            return str;
        }

        public void iL(string newValue)
        {
            try
            {
                // Writes through gL, the call the constructor makes with an empty string.
                this.component.gL(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads through the PurchaseTxnBase view of the component.
        /// </summary>
        public string w()
        {
            string str = ((PurchaseTxnBase) this.component).GetMemo();
            return str;
        }

        public void iz(string newValue)
        {
            try
            {
                // Writes through M(string), which the constructor also calls with an empty string;
                // w() reads the memo through the PurchaseTxnBase view.
                this.component.M(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string p()
        {
            // Returns the connection string that Sv sets and that the constructor starts as empty.
            string str = this.component.GetConnectionString();
            return str;
        }

        public void Sv(string newValue)
        {
            try
            {
                this.component.SetConnectionString(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Hq()
        {
            string str = this.component.GetLastRequest();
            return str;
        }

        public void Sd(int newValue)
        {
            try
            {
                // Any int is forwarded; the wrapper checks no range, and the constructor sets 0.
                this.component.SetRequestMode(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string HX()
        {
            string str = this.component.GetLastResponse();
            return str;
        }

        public void SB(string newValue)
        {
            try
            {
                // Passes the text to LoadResponse; HX() returns GetLastResponse and Hq()
                // GetLastRequest.
                this.component.LoadResponse(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string x()
        {
            // Reads the version that SP sets through SetQbxmlVersion; the constructor sets no
            // default for it.
            string str = this.component.GetQbxmlVersion();
            return str;
        }

        public void SP(string newValue)
        {
            try
            {
                this.component.SetQbxmlVersion(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string kD()
        {
            // kD, kM and kr read through the PurchaseTxnBase view, via l(), T() and G()
            // respectively.
            string str = ((PurchaseTxnBase) this.component).l();
            return str;
        }

        public string kM()
        {
            string str = ((PurchaseTxnBase) this.component).T();
            return str;
        }

        public void Ri(string newValue)
        {
            try
            {
                // Writes through O(string), which the constructor calls with an empty string.
                this.component.O(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string kr()
        {
            string str = ((PurchaseTxnBase) this.component).G();
            return str;
        }

        public void RN(string newValue)
        {
            try
            {
                // Writes through A(string), another of the empty-string defaults.
                this.component.A(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string ky()
        {
            // Pairs with RC(string), which calls SetVendorId; kT and Ru do the same for the vendor
            // name.
            string str = this.component.GetVendorId();
            return str;
        }

        public void RC(string newValue)
        {
            try
            {
                this.component.SetVendorId(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string kT()
        {
            string str = this.component.GetVendorName();
            return str;
        }

        public void Ru(string newValue)
        {
            try
            {
                // Writes the vendor name that kT reads; the constructor starts it as an empty
                // string.
                this.component.SetVendorName(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Operations forward to the component and translate ComponentException to ComponentWrapperException.
        /// </summary>
        public void kC()
        {
            try
            {
                this.component.Add();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Sk(string sql)
        {
            string str;
            try
            {
                // str is assigned only inside the try; when Config throws ComponentException the
                // wrapper rethrows and returns nothing.
                str = this.component.Config(sql);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
            return str;
        }

        public void kF()
        {
            try
            {
                // kF forwards to WG with no arguments and returns nothing.
                this.component.WG();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void RA(string tableNames)
        {
            try
            {
                // tableNames is passed to Get unchanged, with no null or empty check in the
                // wrapper.
                this.component.Get(tableNames);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void Be(string tableName, string columnName)
        {
            try
            {
                // Both names reach SetCustomField in the order given.
                this.component.SetCustomField(tableName, columnName);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void kb()
        {
            try
            {
                // kb forwards to Update; like the other operations except Sk, it returns nothing.
                this.component.Update();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }
    }
}
