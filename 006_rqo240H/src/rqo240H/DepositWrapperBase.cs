/*
 * Adapts one Deposit component to a flat set of methods. The constructors create the component and
 * reset its header fields. Getters read straight through, while setters and actions forward to it
 * and turn ComponentException into ComponentWrapperException. The On methods pass component events
 * on to a listener when one was given. Deposit lines sit in the collection returned by
 * component.b(), and the indexed methods reach into it by position, so a caller adds a line with
 * AddLine before setting that line's fields. The property, line and action members use the
 * component field without a null check, so none of them may be called after Dispose.
 */
using System;
using System.Data.Common;
namespace rqo240H {
    /// <summary>
    /// Wraps one Deposit component. Its setters and actions turn ComponentException into ComponentWrapperException, and its events go to an
    /// optional listener.
    /// </summary>
    internal class DepositWrapperBase : DepositEvents, QbxmlSessionEvents, TransportEvents, IDisposable {
        /// <summary>
        /// Chains to the listener constructor with null, so a wrapper built this way drops every
        /// event, as DepositWrapper's parameterless constructor does.
        /// </summary>
        public DepositWrapperBase() : this(null) {
        }
        /// <summary>
        /// Chains on with a null owner, which the three-argument constructor then replaces with the
        /// wrapper itself.
        /// </summary>
        public DepositWrapperBase(DepositWrapperListener listener) : this(listener, null) {
        }
        /// <summary>
        /// Created once in the constructor and cleared by Dispose; every getter, setter, line
        /// method and action dereferences it.
        /// </summary>
        private Deposit component = null;
        /// <summary>
        /// Assigned only in the constructor and never changed afterwards; while it is null, each On
        /// method returns without doing anything.
        /// </summary>
        private rqo240H.DepositWrapperListener listener = null;
        /// <summary>
        /// When owner is null, the wrapper itself is passed to Deposit as owner, so the component
        /// always gets a non-null owner.
        /// </summary>
        public DepositWrapperBase(DepositWrapperListener listener, object owner) {
            // Stored before the try block, so the listener is kept even when creating or resetting
            // the component throws.
            this.listener = listener;
            // A ComponentException from any step ends this block silently. The resets after the
            // failing call are skipped, and the constructor still returns normally. If the Deposit
            // constructor itself throws, component stays null.
            try {
                // The first argument is the wrapper. It implements the DepositEvents,
                // QbxmlSessionEvents and TransportEvents interfaces whose On methods below relay
                // to the listener.
                component = new Deposit(this, (owner == null) ? this : owner);
                // Each reset is the same component call that a wrapper setter makes. For example,
                // p("") is what SetCashBackAccountId("") does, K("") matches SetTxnDate("") and
                // SetRequestMode(0) matches Sd(0). Here they run without exception translation.
                component.p("");
                component.V("");
                component.u("");
                component.l("");
                component.D("");
                component.SetDepositToAccountName("");
                component.G("");
                component.SetConnectionString("");
                component.SetRequestMode(0);
                component.K("");
            } catch (ComponentException) {}
        }
        public void Dispose() {
            bool hasComponent = component != null;
            if (hasComponent) {
                component.Dispose();
                // Clearing the field after disposing makes a second Dispose call do nothing.
                component = null;
            }
        }
        /// <summary>
        /// Getters call the component directly, so unlike the setters they do not turn ComponentException into
        /// ComponentWrapperException.
        /// </summary>
        public string GetCashBackAccountId() {
            string result = component.T();
            return result;
        }
        /// <summary>
        /// Setters rethrow ComponentException as ComponentWrapperException, so callers handle one exception type for invalid values.
        /// </summary>
        public void SetCashBackAccountId(string value) {
            try {
                component.p(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetCashBackAccountName() {
            string result = component.J();
            return result;
        }
        public void SetCashBackAccountName(string value) {
            try {
                component.V(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetCashBackAmount() {
            string result = component.r();
            return result;
        }
        public void SetCashBackAmount(string value) {
            try {
                component.u(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// T reads component.A(), and this wrapper has no setter that writes the same member.
        /// </summary>
        public string T() {
            string result = component.A();
            return result;
        }
        public string GetCashBackMemo() {
            string result = component.p();
            return result;
        }
        public void SetCashBackMemo(string value) {
            try {
                component.l(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// None of the line-list methods catch anything, so whatever the collection throws for a
        /// bad index reaches the caller unchanged.
        /// </summary>
        public void RemoveLine(int index) {
            component.b().RemoveAt(index);
        }
        /// <summary>
        /// After Clear, indexes that pointed at earlier lines no longer refer to any entry, and
        /// LineCount drops to whatever the collection reports.
        /// </summary>
        public void ClearLines() {
            component.b().Clear();
        }
        /// <summary>
        /// Adds a new, empty DepositLine entry at the end of the list. Fill it in afterwards through the
        /// indexed setters with index y() - 1.
        /// </summary>
        public void AddLine() {
            // The new entry is a plain DepositLine, so every DepositLine accessor works on it.
            // GetLineId and SetLineId succeed on it only if DepositLine is also a
            // QbRefAggregateField.
            component.b().Add(new DepositLine());
        }
        public int LineCount() {
            // Valid line indexes run from 0 to LineCount() - 1. After two AddLine calls on an
            // empty list the count is 2, so indexes 0 and 1 are usable and index 2 fails in the
            // collection.
            int count = component.b().Count;
            return count;
        }
        /// <summary>
        /// The indexed accessors cast each entry to DepositLine. An entry of another type throws
        /// InvalidCastException.
        /// </summary>
        public string GetLineAccountId(int index) {
            // A bad index or an entry of the wrong type fails with the collection's or the cast's
            // own exception, never with ComponentWrapperException.
            string result = ((DepositLine)component.b()[index]).O();
            return result;
        }
        public void SetLineAccountId(int index, string value) {
            // The indexer and the cast sit inside the try as well. Their exceptions are not
            // ComponentException, so only an error from the line's own setter is translated and
            // the rest pass through unchanged.
            try {
                ((DepositLine)component.b()[index]).x(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineAccountName(int index) {
            string result = ((DepositLine)component.b()[index]).T();
            return result;
        }
        public void SetLineAccountName(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).l(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineAmount(int index) {
            string result = ((DepositLine)component.b()[index]).GetAmount();
            return result;
        }
        public void SetLineAmount(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).SetAmount(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineCheckNumber(int index) {
            string result = ((DepositLine)component.b()[index]).GetCheckNumber();
            return result;
        }
        public void SetLineCheckNumber(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).SetCheckNumber(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineClassId(int index) {
            string result = ((DepositLine)component.b()[index]).GetClassId();
            return result;
        }
        public void SetLineClassId(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).N(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineClassName(int index) {
            string result = ((DepositLine)component.b()[index]).GetClassName();
            return result;
        }
        public void SetLineClassName(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).s(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineEntityId(int index) {
            string result = ((DepositLine)component.b()[index]).x();
            return result;
        }
        public void SetLineEntityId(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).p(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineEntityName(int index) {
            string result = ((DepositLine)component.b()[index]).i();
            return result;
        }
        public void SetLineEntityName(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).y(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// This pair casts the entry to QbRefAggregateField instead of DepositLine, so an entry must be a QbRefAggregateField for these two
        /// calls to work.
        /// </summary>
        public string GetLineId(int index) {
            string result = ((QbRefAggregateField)component.b()[index]).GetLineId();
            return result;
        }
        public void SetLineId(int index, string value) {
            try {
                ((QbRefAggregateField)component.b()[index]).SetLineId(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLineMemo(int index) {
            string result = ((DepositLine)component.b()[index]).G();
            return result;
        }
        public void SetLineMemo(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).SetMemo(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLinePaymentTxnId(int index) {
            string result = ((DepositLine)component.b()[index]).GetPaymentTxnId();
            return result;
        }
        public void SetLinePaymentTxnId(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).SetPaymentTxnId(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLinePaymentTxnLineId(int index) {
            string result = ((DepositLine)component.b()[index]).GetPaymentTxnLineId();
            return result;
        }
        public void SetLinePaymentTxnLineId(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).SetPaymentTxnLineId(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLinePaymentMethodId(int index) {
            string result = ((DepositLine)component.b()[index]).F();
            return result;
        }
        public void SetLinePaymentMethodId(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).J(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetLinePaymentMethodName(int index) {
            string result = ((DepositLine)component.b()[index]).K();
            return result;
        }
        public void SetLinePaymentMethodName(int index, string value) {
            try {
                ((DepositLine)component.b()[index]).G(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// The reference transaction id of a line has no setter here, so this wrapper can only read
        /// it.
        /// </summary>
        public string GetLineRefTxnId(int index) {
            string result = ((DepositLine)component.b()[index]).GetRefTxnId();
            return result;
        }
        public string GetDepositToAccountId() {
            string result = component.y();
            return result;
        }
        public void SetDepositToAccountId(string value) {
            try {
                component.D(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string GetDepositToAccountName() {
            string result = component.M();
            return result;
        }
        public void SetDepositToAccountName(string value) {
            try {
                component.SetDepositToAccountName(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Reads component.GetMemo(), while SetMemo writes through component.G, so the pair uses
        /// two differently named component members.
        /// </summary>
        public string GetMemo() {
            string result = component.GetMemo();
            return result;
        }
        public void SetMemo(string value) {
            try {
                component.G(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Sv writes the connection string, which the constructor first set to an empty string.
        /// </summary>
        public void Sv(string value) {
            try {
                component.SetConnectionString(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Reads M through the QbxmlComponent view of the component, not through Deposit's own M.
        /// </summary>
        public string Hq() {
            // The cast to QbxmlComponent is not guarded, so an InvalidCastException would reach
            // the caller untranslated.
            string result = ((QbxmlComponent)component).GetLastRequest();
            return result;
        }
        /// <summary>
        /// Sd overwrites the request mode that the constructor set to 0.
        /// </summary>
        public void Sd(int value) {
            try {
                component.SetRequestMode(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string HX() {
            string result = component.GetLastResponse();
            return result;
        }
        /// <summary>
        /// SB passes the given text to component.LoadResponse, translating a ComponentException as
        /// the setters do.
        /// </summary>
        public void SB(string value) {
            try {
                component.LoadResponse(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// The qbxml version is not reset in the constructor, so it keeps the component's own
        /// starting value until SP is called.
        /// </summary>
        public void SP(string value) {
            try {
                component.SetQbxmlVersion(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// The transaction id and the deposit total have no setters here; both are only read from
        /// the component.
        /// </summary>
        public string GetTxnId() {
            string result = component.V();
            return result;
        }
        public string GetDepositTotal() {
            string result = component.GetDepositTotal();
            return result;
        }
        public string GetTxnDate() {
            string result = component.F();
            return result;
        }
        public void SetTxnDate(string value) {
            try {
                component.K(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Add, Delete, Get, Update and SetCustomField follow the setter pattern: only
        /// ComponentException is turned into ComponentWrapperException, and any other exception
        /// passes through as it is.
        /// </summary>
        public void Add() {
            try {
                component.Add();
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// The only action here that returns a value. A ComponentException is still turned into ComponentWrapperException rather than
        /// giving a result.
        /// </summary>
        public string Sk(string value) {
            try {
                string result = component.Config(value);
                return result;
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Delete forwards to component.WG(), not to a method named Delete on the component.
        /// </summary>
        public void Delete() {
            try {
                component.WG();
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void Get(string value) {
            try {
                component.Get(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void SetCustomField(string name, string value) {
            try {
                component.SetCustomField(name, value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void Update() {
            try {
                component.Update();
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Virtual so that a subclass can handle the event itself. The base version forwards only
        /// when a listener was supplied and otherwise drops the event.
        /// </summary>
        virtual public void OnLog(int code, string message) {
            bool hasListener = listener != null;
            if (hasListener) {
                listener.OnLog(code, message);
            }
        }
        /// <summary>
        /// The flags array is handed over as the same object, so any values the listener writes
        /// into it are visible to the code that raised the event.
        /// </summary>
        virtual public void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags) {
            bool hasListener = listener != null;
            if (hasListener) {
                listener.OnServerCertificate(data, first, second, third, flags);
            }
        }
        /// <summary>
        /// Status, request-text and warning events follow the same null check as OnLog before
        /// forwarding.
        /// </summary>
        virtual public void OnStatus(string message) {
            bool hasListener = listener != null;
            if (hasListener) {
                listener.OnStatus(message);
            }
        }
        virtual public void OnRequestText(string message) {
            bool hasListener = listener != null;
            if (hasListener) {
                listener.OnRequestText(message);
            }
        }
        virtual public void OnWarning(int code, string message) {
            bool hasListener = listener != null;
            if (hasListener) {
                listener.OnWarning(code, message);
            }
        }
    }
}
