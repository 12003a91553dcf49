/*
 * Wraps an Estimate component in an object that also receives the component's log, certificate,
 * status, request-text and warning callbacks and passes them on to an optional listener. The
 * three-argument constructor creates the component and resets its settings to fixed start values:
 * empty strings, true for Hr and 0 for the request mode. After that, callers read or write those
 * settings, edit the indexed estimate lines, read the linked transactions and run operations such
 * as Add, Update and Get. Setters and operations turn a ComponentException into a
 * ComponentWrapperException, while plain getters let every exception pass through unchanged.
 * Dispose releases the component and clears the field.
 */
using System;

namespace rqo240H
{
    /// <summary>
    /// Implements the event interfaces itself and hands this to the Estimate constructor, so the
    /// component's callbacks arrive at the virtual On* methods at the end of the class.
    /// </summary>
    internal class EstimateWrapperBase : EstimateEvents, QbxmlSessionEvents, TransportEvents, IDisposable
    {
        /// <summary>
        /// Chains to the one-argument constructor with a null listener, so every forwarded callback
        /// is dropped.
        /// </summary>
        public EstimateWrapperBase() : this(null)
        {
        }

        /// <summary>
        /// Chains with a null source, which makes the three-argument constructor pass this wrapper
        /// as the component's source as well as its event target.
        /// </summary>
        public EstimateWrapperBase(EstimateWrapperListener owner) : this(owner, null)
        {
        }

        /// <summary>
        /// Created in the constructor and set to null by Dispose; the members below use it with no
        /// null check, so they need a live, undisposed component.
        /// </summary>
        private Estimate component = null;
        /// <summary>
        /// Target for forwarded callbacks; when it is null, each On* method returns without doing
        /// anything.
        /// </summary>
        private EstimateWrapperListener listener = null;

        public EstimateWrapperBase(EstimateWrapperListener owner, object source)
        {
            // Stored before the component is created, so any callback the component raises while
            // it is being built or reset can already reach the listener.
            listener = owner;
            // A ComponentException from the constructor or from any reset is caught and discarded,
            // so construction never fails on it; if new Estimate throws, component stays null, and
            // if a reset throws, the resets after it are skipped.
            try
            {
                // A null source is replaced by this wrapper, so the component always receives a
                // non-null second argument.
                component = new Estimate(this, source == null ? this : source);
                // Each call from here on puts one setting to a fixed start value, so every new
                // wrapper begins from the same state; the scalar setters below change these same
                // component members later.
                component.e("");
                component.x("");
                component.M("");
                component.l("");
                component.T("");
                component.p("");
                component.Hr(true);
                component.b("");
                component.HT("");
                // The connection string starts empty; EstimateWrapper(OperationContext) fills it
                // in later through ApplyConnectionSettings, after this reset has run.
                component.SetConnectionString("");
                component.SetRequestMode(0);
                component.F("");
                component.z("");
                component.A("");
                component.K("");
                component.y("");
                component.Hx("");
                component.HF("");
                component.r("");
            }
            catch (ComponentException)
            {
            }
        }

        /// <summary>
        /// A second call finds the field null and does nothing, so Dispose can be called more than
        /// once.
        /// </summary>
        public void Dispose()
        {
            if (component != null)
            {
                component.Dispose();
                component = null;
            }
        }

        /// <summary>
        /// Getters like this one read straight from the component and catch nothing, so a
        /// ComponentException reaches the caller unwrapped, unlike with the setters.
        /// </summary>
        public string T()
        {
            string result = component.GetTotalAmount();
            return result;
        }

        public string D()
        {
            string result = component.J();
            return result;
        }

        /// <summary>
        /// Writes through component.e, the first member the constructor reset; a ComponentException
        /// is rethrown as a ComponentWrapperException built from the original exception.
        /// </summary>
        public void l(string value)
        {
            try
            {
                component.e(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string A()
        {
            string result = component.M();
            return result;
        }

        /// <summary>
        /// Writes through component.x, which the constructor also reset to an empty string; error
        /// handling is the same as in l(string).
        /// </summary>
        public void G(string value)
        {
            try
            {
                component.x(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string e()
        {
            string result = component.ii();
            return result;
        }

        /// <summary>
        /// Writes through component.M; this is the same pattern of forwarding to a differently
        /// named member and converting only ComponentException.
        /// </summary>
        public void u(string value)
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

        public string i()
        {
            string result = component.iq();
            return result;
        }

        public void T(string value)
        {
            try
            {
                component.l(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string J()
        {
            string result = component.b();
            return result;
        }

        public void V(string value)
        {
            try
            {
                component.T(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string V()
        {
            string result = component.K();
            return result;
        }

        public void i(string value)
        {
            try
            {
                component.p(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// The getter reads IsActive, while the overload below writes Hr(value), the flag the
        /// constructor set to true.
        /// </summary>
        public bool h()
        {
            bool result = component.IsActive();
            return result;
        }

        public void h(bool value)
        {
            try
            {
                component.Hr(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Removes one entry from the UfP() collection, the same collection that Q() counts and
        /// that every indexed line accessor reads.
        /// </summary>
        public void y(int index)
        {
            component.UfP().RemoveAt(index);
        }

        /// <summary>
        /// Empties the line collection, so Q() reports zero lines afterwards and no index is valid
        /// until K() adds a line again.
        /// </summary>
        public void y()
        {
            component.UfP().Clear();
        }

        /// <summary>
        /// Adds a blank EstimateLine, whose fields are then filled through the indexed setters, for
        /// example F(int, string) for its whole XML.
        /// </summary>
        public void K()
        {
            component.UfP().Add(new EstimateLine());
        }

        /// <summary>
        /// Gives the bound for the index argument of every line accessor; with Q() returning 3, the
        /// valid indexes are 0, 1 and 2.
        /// </summary>
        public int Q()
        {
            int count = component.UfP().Count;
            return count;
        }

        /// <summary>
        /// Each indexed accessor fetches the entry from UfP() again and casts it to EstimateLine; a
        /// bad index or a failed cast is not a ComponentException and is never wrapped.
        /// </summary>
        public string x(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetXml();
            return value;
        }

        public void F(int index, string value)
        {
            // Only the call on the line can raise the ComponentException that is converted here;
            // the lookup and the cast fail with their own exceptions.
            try
            {
                ((EstimateLine)component.UfP()[index]).SetXml(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string e(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).Q();
            return value;
        }

        /// <summary>
        /// Casts through EstimateLine to ItemLine before calling y, so the entry must also convert
        /// to ItemLine; D(int) reads through the same double cast.
        /// </summary>
        public void A(int index, string value)
        {
            try
            {
                ((ItemLine)(EstimateLine)component.UfP()[index]).y(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string D(int index)
        {
            string value = ((ItemLine)(EstimateLine)component.UfP()[index]).J();
            return value;
        }

        public void p(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).G(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads the class name through the ItemLine view of the entry, while the setter D(int,
        /// string) works on the EstimateLine view.
        /// </summary>
        public string F(int index)
        {
            string value = ((ItemLine)(EstimateLine)component.UfP()[index]).GetClassName();
            return value;
        }

        public void D(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).i(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string M(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).A();
            return value;
        }

        public void h(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).h(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string K(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).p();
            return value;
        }

        public void b(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).AA(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Wl(int index)
        {
            string value = ((ItemLine)(EstimateLine)component.UfP()[index]).G();
            return value;
        }

        public void V(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).AF(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string WG(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetItemId();
            return value;
        }

        public void i(int index, string value)
        {
            try
            {
                ((ItemLine)(EstimateLine)component.UfP()[index]).A(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Wu(int index)
        {
            string value = ((ItemLine)(EstimateLine)component.UfP()[index]).i();
            return value;
        }

        public void G(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).F(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Reads the line ID through QbRefAggregateField, a third view of the same entry; y(int,
        /// string) writes it back through that same cast.
        /// </summary>
        public string WT(int index)
        {
            string value = ((QbRefAggregateField)(EstimateLine)component.UfP()[index]).GetLineId();
            return value;
        }

        public void y(int index, string value)
        {
            try
            {
                ((QbRefAggregateField)(EstimateLine)component.UfP()[index]).SetLineId(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string WV(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).F();
            return value;
        }

        public void e(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).M(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Wi, We, WD, WF, Wh and Wy read the markup rate percent, rate, rate percent, service
        /// date, Other1 and Other2 of the entry at index, each through the EstimateLine view.
        /// </summary>
        public string Wi(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetMarkupRatePercent();
            return value;
        }

        public void r(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).N(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Wh(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetOther1();
            return value;
        }

        public void T(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).SetOther1(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Wy(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetOther2();
            return value;
        }

        public void z(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).SetOther2(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void AF(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).z(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void AA(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).T(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Wx(int index)
        {
            string value = ((ItemLine)(EstimateLine)component.UfP()[index]).y();
            return value;
        }

        public void Ao(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).b(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string We(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetRate();
            return value;
        }

        /// <summary>
        /// AS and WE-style pairs share an index: AS(i, v) followed by We(i) reads back the rate of
        /// the same entry, because both look up UfP()[i].
        /// </summary>
        public void AS(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).SetRate(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string WD(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetRatePercent();
            return value;
        }

        public void Ak(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).SetRatePercent(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string WF(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetServiceDate();
            return value;
        }

        public void Aq(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).SetServiceDate(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string WM(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetSalesTaxCodeId();
            return value;
        }

        public void An(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).r(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string WK(int index)
        {
            string value = ((EstimateLine)component.UfP()[index]).GetSalesTaxCodeName();
            return value;
        }

        public void Ap(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).e(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string jl(int index)
        {
            string value = ((ItemLine)(EstimateLine)component.UfP()[index]).b();
            return value;
        }

        public void AL(int index, string value)
        {
            try
            {
                ((EstimateLine)component.UfP()[index]).V(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Counts the linked transactions from iM(), a collection kept apart from the line list;
        /// the indexed getters below only read from it and take indexes below this count.
        /// </summary>
        public int b()
        {
            int count = component.iM().Count;
            return count;
        }

        /// <summary>
        /// Casts the entry to LinkedTxn; this and the following getters differ only in which
        /// LinkedTxn member they return.
        /// </summary>
        public string jG(int index)
        {
            string value = ((LinkedTxn)component.iM()[index]).GetAmount();
            return value;
        }

        public string ju(int index)
        {
            string value = ((LinkedTxn)component.iM()[index]).F();
            return value;
        }

        public string jT(int index)
        {
            string value = ((LinkedTxn)component.iM()[index]).GetLinkType();
            return value;
        }

        public string jV(int index)
        {
            string value = ((LinkedTxn)component.iM()[index]).GetRefNumber();
            return value;
        }

        public string ji(int index)
        {
            string value = ((LinkedTxn)component.iM()[index]).GetTxnId();
            return value;
        }

        public string jh(int index)
        {
            string value = ((LinkedTxn)component.iM()[index]).GetTxnType();
            return value;
        }

        /// <summary>
        /// Reads the memo through GetMemo, while jy(string) writes through component.b, which the
        /// constructor reset to an empty string.
        /// </summary>
        public string l()
        {
            string result = component.GetMemo();
            return result;
        }

        public void jy(string value)
        {
            try
            {
                component.b(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string M()
        {
            string result = component.GetPoNumber();
            return result;
        }

        public void jx(string value)
        {
            try
            {
                component.HT(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string w()
        {
            string result = component.GetConnectionString();
            return result;
        }

        /// <summary>
        /// Replaces the connection string the constructor left empty, with ComponentException
        /// converted as in the other setters.
        /// </summary>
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

        /// <summary>
        /// Casts the component to QbxmlComponent to reach GetLastRequest, which gives the request
        /// text for the last operation that was run.
        /// </summary>
        public string Hq()
        {
            string result = ((QbxmlComponent)component).GetLastRequest();
            return result;
        }

        /// <summary>
        /// Sets the request mode, which the constructor set to 0.
        /// </summary>
        public void Sd(int value)
        {
            try
            {
                component.SetRequestMode(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Uses the same QbxmlComponent cast as Hq() to read the last response text.
        /// </summary>
        public string HX()
        {
            string result = ((QbxmlComponent)component).GetLastResponse();
            return result;
        }

        /// <summary>
        /// Passes the given text unchanged to LoadResponse.
        /// </summary>
        public void SB(string value)
        {
            try
            {
                component.LoadResponse(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string r()
        {
            string result = component.GetQbxmlVersion();
            return result;
        }

        /// <summary>
        /// Sets the version string that r() reads back through GetQbxmlVersion.
        /// </summary>
        public void SP(string value)
        {
            try
            {
                component.SetQbxmlVersion(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string N()
        {
            string result = component.i();
            return result;
        }

        public string z()
        {
            string result = component.GetRefNumber();
            return result;
        }

        public void je(string value)
        {
            try
            {
                component.F(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string TP()
        {
            string result = component.iW();
            return result;
        }

        public void jD(string value)
        {
            try
            {
                component.z(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string TT()
        {
            string result = component.ib();
            return result;
        }

        public void jF(string value)
        {
            try
            {
                component.A(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string TD()
        {
            string result = component.GetSalesTaxPercentage();
            return result;
        }

        public string Tc()
        {
            string result = component.G();
            return result;
        }

        public string TA()
        {
            string result = component.GetSubtotal();
            return result;
        }

        public void jM(string value)
        {
            try
            {
                component.K(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string TU()
        {
            string result = component.N();
            return result;
        }

        public void jK(string value)
        {
            try
            {
                component.y(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Tf()
        {
            string result = component.ic();
            return result;
        }

        public void lo(string value)
        {
            try
            {
                component.Hx(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Te()
        {
            string result = component.iE();
            return result;
        }

        public void lW(string value)
        {
            try
            {
                component.HF(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Ti()
        {
            string result = component.y();
            return result;
        }

        public void lj(string value)
        {
            try
            {
                component.r(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Runs the component's Add; TV, ll and Th run WG, Get and Update the same way, each
        /// converting only ComponentException.
        /// </summary>
        public void TJ()
        {
            try
            {
                component.Add();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// The only wrapper member that both returns a value and converts ComponentException; the
        /// configuration text goes to Config unchanged.
        /// </summary>
        public string Sk(string value)
        {
            try
            {
                return component.Config(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void TV()
        {
            try
            {
                component.WG();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void ll(string value)
        {
            try
            {
                component.Get(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Passes the field name and value unchanged to SetCustomField.
        /// </summary>
        public void AD(string name, string value)
        {
            try
            {
                component.SetCustomField(name, value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void Th()
        {
            try
            {
                component.Update();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// The callbacks are virtual, so a subclass can handle them itself; the base versions
        /// forward to the listener only when one was given.
        /// </summary>
        public virtual void OnLog(int code, string message)
        {
            if (listener != null)
            {
                listener.OnLog(code, message);
            }
        }

        /// <summary>
        /// The flags array is passed as a reference, so values the listener writes into it are
        /// visible to the caller of this method after it returns.
        /// </summary>
        public virtual void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags)
        {
            if (listener != null)
            {
                listener.OnServerCertificate(data, first, second, third, flags);
            }
        }

        public virtual void OnStatus(string message)
        {
            if (listener != null)
            {
                listener.OnStatus(message);
            }
        }

        public virtual void OnRequestText(string message)
        {
            if (listener != null)
            {
                listener.OnRequestText(message);
            }
        }

        public virtual void OnWarning(int level, string message)
        {
            if (listener != null)
            {
                listener.OnWarning(level, message);
            }
        }
    }

    /// <summary>
    /// Adds the ComponentWrapper interface and a constructor that takes its connection setup from
    /// an operation context.
    /// </summary>
    internal class EstimateWrapper : EstimateWrapperBase, ComponentWrapper
    {
        public EstimateWrapper() : base()
        {
        }

        /// <summary>
        /// The parameterless base constructor runs first, so listener is null, the component gets
        /// this wrapper as its source and every setting is reset before ApplyConnectionSettings
        /// writes the request's values; that order keeps the reset from overwriting them.
        /// </summary>
        public EstimateWrapper(OperationContext request)
        {
            OperationBase.ApplyConnectionSettings(request, this);
        }
    }
}
