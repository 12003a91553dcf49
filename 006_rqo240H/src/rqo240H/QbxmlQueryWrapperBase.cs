/*
 * Exposes a QbxmlQuery component: flag and numeric settings on the component itself, a run of
 * setters that write to the object e() returns and have no readers here, and the session calls
 * OpenConnection, Search, SearchNext, CloseConnection and Sk. xx turns a text name into the number
 * xh writes, so callers can use either form. Reads are limited to a few getters, including M(),
 * the count K() and the indexed K(int), which casts entries of D() to GKD. As in the sibling
 * wrappers, setters and operations rethrow ComponentException as ComponentWrapperException, and
 * the On-prefixed methods relay to the listener when one is present.
 */
namespace rqo240H
{
    using System;

    /// <summary>
    /// Wraps a QbxmlQuery component and the sub-object returned by its e(), which most x-prefixed setters
    /// write to. It uses the same ComponentException-to-ComponentWrapperException translation and optional QbxmlQueryWrapperListener listener as the sibling
    /// wrappers.
    /// </summary>
    internal class QbxmlQueryWrapperBase : QbxmlQueryEvents, QbxmlSessionEvents, TransportEvents, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and cleared only by Dispose; each setter, getter and
        /// operation reads it afresh, including every e() and D() lookup.
        /// </summary>
        private QbxmlQuery component;
        /// <summary>
        /// Assigned only in the constructor, so no listener can be added once the wrapper exists.
        /// </summary>
        private QbxmlQueryWrapperListener events;
        /// <summary>
        /// QbxmlQueryWrapper's only constructor reaches the base through this one, so that path
        /// always has no listener and the wrapper as owner.
        /// </summary>
        public QbxmlQueryWrapperBase() : this(null)
        {
        }

        public QbxmlQueryWrapperBase(QbxmlQueryWrapperListener events) : this(events, null)
        {
        }

        /// <summary>
        /// The listener may be null. A ComponentException during setup is swallowed. If QbxmlQuery's constructor threw,
        /// component stays null and every member except Dispose throws NullReferenceException.
        /// </summary>
        public QbxmlQueryWrapperBase(QbxmlQueryWrapperListener events, object owner)
        {
            this.component = null;
            this.events = null;
            // The listener is stored before QbxmlQuery is created, so a notification raised during
            // its setup would already be relayed.
            this.events = events;
            try
            {
                // The wrapper is always the first argument and, unless an owner object was given,
                // the second too.
                this.component = new QbxmlQuery(this, (owner == null) ? this : owner);
                // Defaults in order: r(true), F(false), u(true), e(0), empty connection string,
                // l(0), p(0), K(false), y(""); h(bool), x(bool), T(bool), F(int), Sv, Sd, M(int)
                // and xr later write through the same calls, and a ComponentException stops the
                // sequence at the failing call.
                this.component.r(true);
                this.component.F(false);
                this.component.u(true);
                // e(0) is the int overload, separate from the argument-less e() whose result the
                // x-prefixed setters write to.
                this.component.e(0);
                this.component.SetConnectionString("");
                this.component.l(0);
                this.component.p(0);
                this.component.K(false);
                this.component.y("");
            }
            catch (ComponentException)
            {
            }
        }

        public void Dispose()
        {
            // A second Dispose, or one after a failed construction, finds null and does nothing;
            // if the component's Dispose throws, the field stays set and a later call tries again.
            if (this.component != null)
            {
                this.component.Dispose();
                this.component = null;
            }
        }

        public virtual void OnLog(int status, string message)
        {
            bool flag = this.events != null;
            if (flag)
            {
                // Virtual, so a subclass can override it; an override that skips this base method
                // also keeps the message from the listener.
                this.events.OnLog(status, message);
            }
        }

        public virtual void OnServerCertificate(byte[] data, string type, string method, string variable, bool[] status)
        {
            bool flag = this.events != null;
            if (flag)
            {
                // status is an array, so element changes the listener makes are visible to the
                // caller that passed it.
                this.events.OnServerCertificate(data, type, method, variable, status);
            }
        }

        public void h(bool newValue)
        {
            try
            {
                // h(bool) writes through r, while h() reads through b(); the shared wrapper name
                // is the only link between them in this code.
                this.component.r(newValue);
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

        public void x(bool newValue)
        {
            try
            {
                // x(bool) writes through F(bool), while x() returns the int from p().
                this.component.F(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public bool h()
        {
            // Reads through b() with no argument; SB hands its text to b(string).
            bool flag = this.component.b();
            return flag;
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
            if (flag)
            {
                // The listener's exceptions are not caught, so they reach whatever raised the
                // notification.
                this.events.OnWarning(number, name);
            }
        }

        public void T(bool newValue)
        {
            try
            {
                // T(bool) writes through u, which the constructor calls with true.
                this.component.u(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int x()
        {
            // Reads through p() with no argument; M(int) writes through p(int), and the
            // constructor calls p(0).
            int num = this.component.p();
            return num;
        }

        public void F(int newValue)
        {
            try
            {
                // F(int) writes through e(int), defaulted to 0, whereas the x-prefixed setters
                // write to the object from the argument-less e().
                this.component.e(newValue);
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
                this.component.SetConnectionString(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string Hq()
        {
            // This Hq returns GetRequestXml, where the ItemReceipt and JournalEntry wrappers
            // return GetLastRequest.
            string str = this.component.GetRequestXml();
            return str;
        }

        public int GetMode()
        {
            // GetMode reads the component's GetMode, while Sd writes through l(int), which the
            // constructor calls with 0.
            int num = this.component.GetMode();
            return num;
        }

        public void Sd(int newValue)
        {
            try
            {
                // Any int goes to l(int) with no range check in the wrapper.
                this.component.l(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string HX()
        {
            // Returns GetResponseXml, where the sibling wrappers' HX returns GetLastResponse.
            string str = this.component.GetResponseXml();
            return str;
        }

        public void SB(string newValue)
        {
            try
            {
                // Writes through b(string), where the sibling wrappers' SB calls LoadResponse.
                this.component.b(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// The cast binds to QbxmlSession's mO, which need not be the member HX() reaches through QbxmlQuery.
        /// </summary>
        public string GetQbxmlVersion()
        {
            string str = ((QbxmlSession) this.component).GetQbxmlVersion();
            return str;
        }

        public void SP(string newValue)
        {
            try
            {
                // SP writes SetQbxmlVersion on the component directly, while GetQbxmlVersion reads
                // through the QbxmlSession cast.
                this.component.SetQbxmlVersion(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void M(int newValue)
        {
            try
            {
                // M(int) writes through p(int), while M() returns O(), a different component
                // member.
                this.component.p(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int M()
        {
            int num = this.component.O();
            return num;
        }

        public int K()
        {
            // Counted afresh each call; K(int) accepts indexes 0 to this count minus 1, so a count
            // of 0 leaves no valid index.
            int num = this.component.D().Count;
            return num;
        }

        public string K(int index)
        {
            // The GKD cast is outside any try, so an element of another type throws
            // InvalidCastException and a bad index whatever D()'s list throws, neither translated.
            string str = ((GKD) this.component.D()[index]).M();
            return str;
        }

        public void C(string newValue)
        {
            try
            {
                // e() is called again on every setter, inside the try, so a ComponentException
                // from e() itself is translated too.
                this.component.e().Ue(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void y(string newValue)
        {
            try
            {
                this.component.e().UF(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void V(int newValue)
        {
            try
            {
                // V(int) writes an int through vF, one of the four int-valued e() setters with N,
                // xh and xy.
                this.component.e().vF(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void N(int newValue)
        {
            try
            {
                // N(int) calls h(int) on the e() object, not the wrapper's own h(bool).
                this.component.e().h(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void O(string newValue)
        {
            try
            {
                this.component.e().Ui(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void r(string newValue)
        {
            try
            {
                this.component.e().Ub(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xh(int newValue)
        {
            try
            {
                // Takes the raw number and checks no range; xx maps names onto 0 to 13 and then
                // calls this.
                this.component.e().Uz(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xx(string resourceString)
        {
            try
            {
                // Null and unknown names raise ComponentException inside the try, so the catch below turns them
                // into ComponentWrapperException like any component error.
                bool flag = !(resourceString == null);
                if (!flag)
                {
                    throw new ComponentException("The Enum string value can't be null.");
                }
                // ToUpper uses the current culture, so matching ignores case under that culture's
                // rules; for example "Service" and "service" both become "SERVICE" and reach
                // xh(1).
                switch (resourceString.ToUpper())
                {
                    case "ALL":
                        this.xh(0);
                        break;
                    case "SERVICE":
                        this.xh(1);
                        break;
                    case "INVENTORY":
                        this.xh(2);
                        break;
                    case "NON_INVENTORY":
                        this.xh(3);
                        break;
                    case "PAYMENT":
                        this.xh(4);
                        break;
                    case "DISCOUNT":
                        this.xh(5);
                        break;
                    case "SALES_TAX":
                        this.xh(6);
                        break;
                    case "SUBTOTAL":
                        this.xh(7);
                        break;
                    case "OTHER_CHARGE":
                        this.xh(8);
                        break;
                    case "INVENTORY_ASSEMBLY":
                        this.xh(9);
                        break;
                    case "GROUP":
                        this.xh(10);
                        break;
                    case "SALES_TAX_GROUP":
                        this.xh(11);
                        break;
                    case "FIXED_ASSET":
                        this.xh(12);
                        break;
                    // SITES gives 13, the largest value xx produces; each case needs an exact
                    // match after upper-casing, so "SALES_TAX" gives 6 and "SALES_TAX_GROUP" gives
                    // 11.
                    case "SITES":
                        this.xh(13);
                        break;
                    default:
                        // The message quotes resourceString as passed, before upper-casing; for
                        // example "bogus" produces a message naming 'bogus'.
                        throw new ComponentException("The Enum string value '" + resourceString + "' is invalid.");
                }
            }
            catch (ComponentException ex)
            {
                // Reached by the null and unknown-name exceptions thrown above, which arrive as
                // plain ComponentException.
                throw new ComponentWrapperException(ex);
            }
        }

        public void xT(string newValue)
        {
            try
            {
                // xT writes through e(string) on the e() object, unrelated to the int overload
                // e(int) the constructor calls on the component.
                this.component.e().e(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xF(string newValue)
        {
            try
            {
                this.component.e().F(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xU(string newValue)
        {
            try
            {
                this.component.e().db(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xM(string newValue)
        {
            try
            {
                this.component.e().dF(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xK(string newValue)
        {
            try
            {
                this.component.e().z(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xC(string newValue)
        {
            try
            {
                this.component.e().O(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xP(string newValue)
        {
            try
            {
                this.component.e().di(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xy(int newValue)
        {
            try
            {
                // xy passes its int to Uh, another int-valued setter on the e() object.
                this.component.e().Uh(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xg(string newValue)
        {
            try
            {
                this.component.e().UO(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xS(string newValue)
        {
            try
            {
                this.component.e().dh(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xj(string newValue)
        {
            try
            {
                this.component.e().dz(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xV(string newValue)
        {
            try
            {
                this.component.e().dM(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xN(string newValue)
        {
            try
            {
                this.component.e().dl(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xO(string newValue)
        {
            try
            {
                this.component.e().dO(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xE(string newValue)
        {
            try
            {
                this.component.e().dC(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xB(string newValue)
        {
            try
            {
                this.component.e().de(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xa(string newValue)
        {
            try
            {
                // xa and xW write through C and Q on the e() object.
                this.component.e().C(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void xW(string newValue)
        {
            try
            {
                this.component.e().Q(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Writes to QbxmlQuery itself rather than to the e() object.
        /// </summary>
        public void xr(string newValue)
        {
            try
            {
                // The constructor's last default is y(""), so this is the only x-prefixed setter
                // whose value the constructor sets.
                this.component.y(newValue);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// The call binds through the QbxmlSession view.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                ((QbxmlSession) this.component).CloseConnection();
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
                // str is assigned only inside the try; a translated failure returns nothing.
                str = this.component.Config(sql);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
            return str;
        }

        /// <summary>
        /// y() and V() both call Lr, but V() binds through QbxmlSession, so the two need not reach the same
        /// member.
        /// </summary>
        public void SearchNext()
        {
            try
            {
                // Calls the component directly, like Search, whereas OpenConnection and
                // CloseConnection go through the QbxmlSession cast.
                this.component.SearchNext();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void OpenConnection()
        {
            // Uses the same QbxmlSession cast as CloseConnection.
            try
            {
                ((QbxmlSession) this.component).OpenConnection();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        /// <summary>
        /// Calls me, with ComponentException turned into ComponentWrapperException.
        /// </summary>
        public void Search()
        {
            try
            {
                // Search and SearchNext take no arguments and return nothing.
                this.component.Search();
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }
    }
}
