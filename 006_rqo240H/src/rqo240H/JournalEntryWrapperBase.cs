/*
 * Exposes one JournalEntry component through descriptively named getters and setters, one
 * JournalLine list reached through p(), the short-named connection and response members shared
 * with the sibling wrappers, and the operations Add, Sk, Delete, Get, SetCustomField and Update.
 * The constructor creates the component and applies defaults; Dispose releases it and clears the
 * field, after which any call reaching the component throws NullReferenceException. Setters and
 * operations rethrow ComponentException as ComponentWrapperException, while getters and the list's
 * add, remove and clear calls let exceptions through.
 */
namespace rqo240H
{
    using System;

    /// <summary>
    /// Same pattern around JournalEntry: ComponentException from setters and operations becomes ComponentWrapperException, and callbacks go to
    /// the optional JournalEntryWrapperListener listener.
    /// </summary>
    internal class JournalEntryWrapperBase : JournalEntryEvents, QbxmlSessionEvents, TransportEvents, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and cleared only by Dispose; each getter, setter and
        /// operation reads it afresh, so a disposed wrapper throws NullReferenceException instead
        /// of reaching the released component.
        /// </summary>
        private JournalEntry component;
        /// <summary>
        /// Assigned only in the constructor, so the listener is fixed for the wrapper's lifetime.
        /// </summary>
        private JournalEntryWrapperListener events;
        /// <summary>
        /// Passes a null listener to the next constructor, which supplies a null owner;
        /// JournalEntryWrapper's constructors reach the base this way, so they relay no
        /// notifications and pass themselves as owner.
        /// </summary>
        public JournalEntryWrapperBase() : this(null)
        {
        }

        public JournalEntryWrapperBase(JournalEntryWrapperListener events) : this(events, null)
        {
        }

        /// <summary>
        /// The listener may be null. A ComponentException during setup is swallowed. If JournalEntry's constructor threw,
        /// component stays null and every member except Dispose throws NullReferenceException.
        /// </summary>
        public JournalEntryWrapperBase(JournalEntryWrapperListener events, object owner)
        {
            this.component = null;
            this.events = null;
            // The listener is stored before JournalEntry is created, so a notification the
            // component raised during its setup would already be relayed.
            this.events = events;
            try
            {
                // The wrapper is always the first argument and, unless an owner object was given,
                // the second as well.
                this.component = new JournalEntry(this, (owner == null) ? this : owner);
                // Defaults run in order: adjustment 0, empty connection string, request mode 0,
                // empty reference number, then b(""), the call SetTxnDate also makes; a
                // ComponentException ends the sequence where it occurs.
                this.component.SetAdjustment(0);
                this.component.SetConnectionString("");
                this.component.SetRequestMode(0);
                this.component.SetRefNumber("");
                this.component.b("");
            }
            catch (ComponentException)
            {
            }
        }

        public void Dispose()
        {
            // A second Dispose, or one after a failed construction, finds null and does nothing.
            if (this.component != null)
            {
                // If the component's Dispose throws, the field keeps its reference and a later
                // Dispose tries again.
                this.component.Dispose();
                this.component = null;
            }
        }

        /// <summary>
        /// Getter outside any try, so a ComponentException from r() is not translated.
        /// </summary>
        public int GetIsAdjustment()
        {
            int num = this.component.GetIsAdjustment();
            return num;
        }

        public virtual void OnLog(int status, string message)
        {
            // Virtual, so a subclass can override it; an override that skips this base method also
            // keeps the message from the listener.
            bool flag = this.events != null;
            if (flag)
            {
                this.events.OnLog(status, message);
            }
        }

        public virtual void OnServerCertificate(byte[] data, string type, string method, string variable, bool[] status)
        {
            bool flag = this.events != null;
            if (flag)
            {
                // status is an array, so any element the listener changes is visible to the caller
                // that passed it.
                this.events.OnServerCertificate(data, type, method, variable, status);
            }
        }

        public void SetIsAdjustment(int newValue)
        {
            try
            {
                // The constructor has already called SetAdjustment(0), and GetIsAdjustment reads
                // the component's GetIsAdjustment.
                this.component.SetAdjustment(newValue);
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
            bool flag = this.events != null;
            // The listener's exceptions are not caught here, so they leave this method and reach
            // whatever raised the notification.
            if (flag)
            {
                this.events.OnWarning(number, name);
            }
        }

        public void RemoveLine(int index)
        {
            // Runs outside any try, so an index error or ComponentException from the list reaches
            // the caller unchanged; valid indexes run from 0 to LineCount() - 1.
            this.component.p().RemoveAt(index);
        }

        public void ClearLines()
        {
            // Any index held from before the clear must be checked against LineCount() again.
            this.component.p().Clear();
        }

        /// <summary>
        /// The new JournalLine entry lands at the index e() returned before the call.
        /// </summary>
        public void AddLine()
        {
            // The new JournalLine starts with its own defaults; its fields are then set by index
            // through the SetLine setters.
            this.component.p().Add(new JournalLine());
        }

        public int LineCount()
        {
            // Counted on each call, so it follows AddLine, RemoveLine and ClearLines; for example,
            // with 3 lines the getters and setters accept indexes 0, 1 and 2.
            int num = this.component.p().Count;
            return num;
        }

        public string GetLineAccountId(int index)
        {
            // The element is fetched again and cast to JournalLine on every access. Valid indexes run from
            // 0 to e() - 1.
            string str = ((JournalLine) this.component.p()[index]).e();
            return str;
        }

        /// <summary>
        /// Only ComponentException is translated to ComponentWrapperException; other exceptions pass through.
        /// </summary>
        public void SetLineAccountId(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).y(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineAccountName(int index)
        {
            // Reads through F(), while SetLineAccountName writes through D(string).
            string str = ((JournalLine) this.component.p()[index]).F();
            return str;
        }

        public void SetLineAccountName(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).D(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineAmount(int index)
        {
            string str = ((JournalLine) this.component.p()[index]).GetAmount();
            return str;
        }

        public void SetLineAmount(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).SetAmount(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int GetLineBillableStatus(int index)
        {
            // Returns an int, like GetLineType; the other line readers return strings.
            int num = ((JournalLine) this.component.p()[index]).GetBillableStatus();
            return num;
        }

        public void SetLineBillableStatus(int index, int newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).SetBillableStatus(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineClassId(int index)
        {
            string str = ((JournalLine) this.component.p()[index]).GetClassId();
            return str;
        }

        public void SetLineClassId(int index, string newValue)
        {
            // Writes through V(string), while GetLineClassId reads GetClassId.
            try
            {
                ((JournalLine) this.component.p()[index]).V(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineClassName(int index)
        {
            string str = ((JournalLine) this.component.p()[index]).GetClassName();
            return str;
        }

        public void SetLineClassName(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).SetClassName(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineEntityId(int index)
        {
            // Reads through O(); SetLineEntityId writes through l(string), and GetLineEntityName
            // and SetLineEntityName use y() and Q(string).
            string str = ((JournalLine) this.component.p()[index]).O();
            return str;
        }

        public void SetLineEntityId(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).l(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineEntityName(int index)
        {
            string str = ((JournalLine) this.component.p()[index]).y();
            return str;
        }

        public void SetLineEntityName(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).Q(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineId(int index)
        {
            string str = ((JournalLine) this.component.p()[index]).GetLineId();
            return str;
        }

        public void SetLineId(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).SetLineId(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int GetLineType(int index)
        {
            int num = ((JournalLine) this.component.p()[index]).GetLineType();
            return num;
        }

        public void SetLineType(int index, int newValue)
        {
            // Any int is forwarded to SetLineType; the wrapper checks no range.
            try
            {
                ((JournalLine) this.component.p()[index]).SetLineType(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineMemo(int index)
        {
            string str = ((JournalLine) this.component.p()[index]).GetMemo();
            return str;
        }

        public void SetLineMemo(int index, string newValue)
        {
            // Writes through s(string), whereas GetLineMemo reads GetMemo and
            // GetLineSalesTaxItemName reads through s() with no argument.
            try
            {
                ((JournalLine) this.component.p()[index]).s(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineSalesTaxItemId(int index)
        {
            // Reads through G(); SetLineSalesTaxItemId writes through x(string), and the sales tax
            // item name pair uses s() and u(string).
            string str = ((JournalLine) this.component.p()[index]).G();
            return str;
        }

        public void SetLineSalesTaxItemId(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).x(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLineSalesTaxItemName(int index)
        {
            string str = ((JournalLine) this.component.p()[index]).s();
            return str;
        }

        public void SetLineSalesTaxItemName(int index, string newValue)
        {
            try
            {
                ((JournalLine) this.component.p()[index]).u(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void Sv(string newValue)
        {
            try
            {
                // Sv, Hq, Sd, HX, SB and SP keep the short names the ItemReceipt wrapper uses for
                // the same connection, request and response calls, starting from the empty
                // connection string and mode 0 set in the constructor.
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
                // Passes the text to LoadResponse; HX() returns GetLastResponse.
                this.component.LoadResponse(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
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

        public string GetTxnId()
        {
            // Reads through T(); no member here writes the transaction id.
            string str = this.component.T();
            return str;
        }

        public string GetRefNumber()
        {
            // Reads through x(), while SetRefNumber forwards to the component's SetRefNumber; the
            // constructor starts it empty.
            string str = this.component.x();
            return str;
        }

        public void SetRefNumber(string newValue)
        {
            try
            {
                this.component.SetRefNumber(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetTxnDate()
        {
            // Reads through F(), while SetTxnDate writes through b(string), the call the
            // constructor makes with an empty string.
            string str = this.component.F();
            return str;
        }

        public void SetTxnDate(string newValue)
        {
            try
            {
                this.component.b(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Calls Zn, with ComponentException turned into ComponentWrapperException.
        /// </summary>
        public void Add()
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
                // str is assigned only inside the try, so a translated failure returns nothing.
                str = this.component.Config(sql);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
            return str;
        }

        public void Delete()
        {
            try
            {
                // Delete forwards to WG; like Add, Get and Update it returns nothing.
                this.component.WG();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void Get(string tableNames)
        {
            try
            {
                // tableNames reaches Get unchanged, with no null or empty check here.
                this.component.Get(tableNames);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void SetCustomField(string tableName, string columnName)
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

        public void Update()
        {
            try
            {
                this.component.Update();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }
    }
}
