/*
 * Wraps a Vendor component so callers get plain getters, setters and actions plus a single
 * exception type. The constructors chain down to the three-argument one, which creates the inner
 * Vendor and gives its properties starting values. The property and action members forward to that
 * inner object. Setters and actions turn ComponentException into ComponentWrapperException, while
 * getters let exceptions from inner pass through unchanged. Event callbacks from the component are
 * passed on to the optional listener given at construction, and Dispose releases the inner object
 * once.
 */
using System;
namespace rqo240H
{
    class VendorWrapperBase : VendorEvents, QbxmlSessionEvents, TransportEvents, IDisposable
    {

        #region Function Constructors

        /// <summary>
        /// Builds a wrapper with no listener, so every event callback below is dropped.
        /// </summary>
        public VendorWrapperBase()
            : this(null)
        {
        }

        public VendorWrapperBase(VendorWrapperListener outFunc)
            : this(outFunc, null) 
        {
        }

        private Vendor inner = null;
        private VendorWrapperListener owner = null;

        /// <summary>
        /// outFunc becomes the event listener and may be null; when outerObject is null the wrapper
        /// itself is passed to Vendor as the second argument, so Vendor always receives a non-null
        /// object there.
        /// </summary>
        public VendorWrapperBase(VendorWrapperListener outFunc, object outerObject)
        {
            owner = outFunc;
            // A ComponentException thrown by the Vendor constructor or by any of these calls is
            // swallowed: the constructor still returns, inner stays null if Vendor itself failed,
            // and the defaults after the failing call are skipped.
            try
            {
                this.inner = new Vendor(this, (outerObject == null) ? this : outerObject);
                this.inner.SetName("");
                this.inner.SetCompanyName("");
                this.inner.SetFirstName("");
                this.inner.SetLastName("");
                // T with a string argument is the phone setter (SetPhone forwards to it), so this
                // blanks the phone; likewise vA, HQ and Q below blank the address, terms name and
                // vendor type name.
                this.inner.T("");
                this.inner.SetFax("");
                // The credit limit starts as the text "0" rather than empty, and the vendor starts
                // active and not eligible for 1099.
                this.inner.SetCreditLimit("0");
                this.inner.SetEligibleFor1099(false);
                this.inner.SetEmail("");
                this.inner.SetContact("");
                this.inner.SetActive(true);
                this.inner.SetAccountNumber("");
                this.inner.SetNotes("");
                this.inner.vA("");
                this.inner.SetConnectionString("");
                // Request mode starts at 0, the value that Sd can later replace.
                this.inner.SetRequestMode(0);
                this.inner.SetAltPhone("");
                this.inner.SetNameOnCheck("");
                this.inner.HQ("");
                this.inner.Q("");
                this.inner.SetTaxIdent("");
                this.inner.SetAltContact("");
            }
            catch (ComponentException)
            {
            }
        }
        #endregion

        /// <summary>
        /// A second call does nothing because inner is nulled after the first; every other member
        /// except the event handlers dereferences inner, so those members throw
        /// NullReferenceException once the object is disposed.
        /// </summary>
        public void Dispose()
        {
            // make sure not already cleaned up
            if (this.inner != null)
            {
                this.inner.Dispose();
            this.inner = null;
            }
        }

        /// <summary>
        /// Getters have no try block, so any exception from inner reaches the caller unwrapped,
        /// unlike the setters.
        /// </summary>
        public string GetName()
        {
            string temp = this.inner.GetName();
            return temp;
        }

        /// <summary>
        /// Each setter converts ComponentException into ComponentWrapperException carrying the
        /// original; other exception types pass through as they are.
        /// </summary>
        public void SetName(string val)
        {
            try
            {
                this.inner.SetName(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetCompanyName()
        {
            string temp = this.inner.GetCompanyName();
            return temp;
        }

        public void SetCompanyName(string val)
        {
            try
            {
                this.inner.SetCompanyName(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetFirstName()
        {
            // The first name is read through inner.e rather than a named getter; last name uses D,
            // fax u, account number r and address V in the same way.
            string temp = this.inner.e();
            return temp;
        }

        public void SetFirstName(string val)
        {
            try
            {
                this.inner.SetFirstName(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetLastName()
        {
            string temp = this.inner.D();
            return temp;
        }

        public void SetLastName(string val)
        {
            try
            {
                this.inner.SetLastName(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetBalance()
        {
            // Balance has a getter only, and the constructor gives it no starting value, so it
            // reports whatever inner holds.
            string temp = this.inner.GetBalance();
            return temp;
        }

        public string GetPhone()
        {
            string temp = this.inner.GetPhone();
            return temp;
        }

        public void SetPhone(string val)
        {
            try
            {
                // The phone setter forwards to T(string), while IsActive below reads the
                // parameterless T(); they are separate overloads.
                this.inner.T(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetFax()
        {
            string temp = this.inner.u();
            return temp;
        }

        public void SetFax(string val)
        {
            try
            {
                this.inner.SetFax(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// The credit limit is handled as text in both directions, starting from "0" after
        /// construction.
        /// </summary>
        public string GetCreditLimit()
        {
            string temp = this.inner.GetCreditLimit();
            return temp;
        }

        public void SetCreditLimit(string val)
        {
            try
            {
                this.inner.SetCreditLimit(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public bool GetEligibleFor1099()
        {
            bool temp = this.inner.GetEligibleFor1099();
            return temp;
        }

        public void SetEligibleFor1099(bool val)
        {
            try
            {
                this.inner.SetEligibleFor1099(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetEmail()
        {
            string temp = this.inner.GetEmail();
            return temp;
        }

        public void SetEmail(string val)
        {
            try
            {
                this.inner.SetEmail(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetContact()
        {
            string temp = this.inner.GetContact();
            return temp;
        }

        public void SetContact(string val)
        {
            try
            {
                this.inner.SetContact(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public bool IsActive()
        {
            bool temp = this.inner.T();
            return temp;
        }

        /// <summary>
        /// The constructor starts every vendor active, so SetActive(false) is needed for an
        /// inactive one.
        /// </summary>
        public void SetActive(bool val)
        {
            try
            {
                this.inner.SetActive(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetAccountNumber()
        {
            string temp = this.inner.r();
            return temp;
        }

        public void SetAccountNumber(string val)
        {
            try
            {
                this.inner.SetAccountNumber(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetNotes()
        {
            string temp = this.inner.GetNotes();
            return temp;
        }

        public void SetNotes(string val)
        {
            try
            {
                this.inner.SetNotes(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetAddress()
        {
            string temp = this.inner.V();
            return temp;
        }

        public void SetAddress(string val)
        {
            try
            {
                this.inner.vA(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// Sv, Sd, SB and SP are short-named setters for the connection string, the request mode, a
        /// response text passed to LoadResponse, and the qbxml version; they wrap
        /// ComponentException like the named setters.
        /// </summary>
        public void Sv(string val)
        {
            try
            {
                this.inner.SetConnectionString(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// Hq returns the inner object's last request text and HX its last response, both read
        /// without catching exceptions.
        /// </summary>
        public string Hq()
        {
            string temp = this.inner.GetLastRequest();
            return temp;
        }

        public void Sd(int val)
        {
            try
            {
                this.inner.SetRequestMode(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string HX()
        {
            string temp = this.inner.GetLastResponse();
            return temp;
        }

        public void SB(string val)
        {
            try
            {
                this.inner.LoadResponse(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public void SP(string val)
        {
            try
            {
                this.inner.SetQbxmlVersion(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// The vendor id has a getter only, read through inner.i; there is no setter here.
        /// </summary>
        public string GetId()
        {
            string temp = this.inner.i();
            return temp;
        }

        public string GetAltPhone()
        {
            string temp = this.inner.GetAltPhone();
            return temp;
        }

        public void SetAltPhone(string val)
        {
            try
            {
                this.inner.SetAltPhone(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetNameOnCheck()
        {
            string temp = this.inner.GetNameOnCheck();
            return temp;
        }

        public void SetNameOnCheck(string val)
        {
            try
            {
                this.inner.SetNameOnCheck(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// Terms name is read through gy and written through HQ, and vendor type name below pairs J
        /// with Q, matching the blank values set in the constructor.
        /// </summary>
        public string GetTermsName()
        {
            string temp = this.inner.gy();
            return temp;
        }

        public void SetTermsName(string val)
        {
            try
            {
                this.inner.HQ(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetVendorTypeName()
        {
            string temp = this.inner.J();
            return temp;
        }

        public void SetVendorTypeName(string val)
        {
            try
            {
                this.inner.Q(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetTaxIdent()
        {
            string temp = this.inner.GetTaxIdent();
            return temp;
        }

        public void SetTaxIdent(string val)
        {
            try
            {
                this.inner.SetTaxIdent(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string GetAltContact()
        {
            string temp = this.inner.GetAltContact();
            return temp;
        }

        public void SetAltContact(string val)
        {
            try
            {
                this.inner.SetAltContact(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// Add, Delete, Get, GetByName, Reset, SetCustomField and Update each forward one call to
        /// inner and convert ComponentException the same way as the setters.
        /// </summary>
        public void Add()
        {
            try
            {
                this.inner.Add();
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// Sk passes its argument unchanged to inner.Config and returns Config's result; the
        /// operations pass strings such as "IncludeRetElements=Name" to their wrappers' Sk.
        /// </summary>
        public string Sk(string path)
        {
            try
            {
                return this.inner.Config(path);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public void Delete()
        {
            try
            {
                // Delete forwards to inner.WG, not to a method named Delete.
                this.inner.WG();
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// Get and GetByName return nothing themselves; each forwards its string to inner's method
        /// of the same name.
        /// </summary>
        public void Get(string val)
        {
            try
            {
                this.inner.Get(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public void GetByName(string val)
        {
            try
            {
                this.inner.GetByName(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        /// <summary>
        /// Reset forwards to inner.Reset; this wrapper does not reapply the constructor's starting
        /// values afterwards.
        /// </summary>
        public void Reset()
        {
            try
            {
                this.inner.Reset();
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }
        public void SetCustomField(string path, string val)
        {
            try
            {
                this.inner.SetCustomField(path, val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public void Update()
        {
            try
            {
                this.inner.Update();
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }
        /// <summary>
        /// Each event handler forwards its arguments unchanged to owner when one was given and
        /// otherwise does nothing; being virtual, each can be overridden by a subclass that calls
        /// or skips this forwarding.
        /// </summary>
        public virtual void OnLog(int severityText, string descriptionText)
        {
            if (owner != null)
            {
                owner.OnLog(severityText, descriptionText);
            }
        }

        /// <summary>
        /// All five arguments are passed through as the same references, so any change owner makes
        /// to the bool array is visible to the caller of OnServerCertificate.
        /// </summary>
        public virtual void OnServerCertificate(byte[] fileData, string filePath, string schemaExpansion, string schemaVersion, bool[] retObjectsToReturn)
        {
            if (owner != null)
            {
                owner.OnServerCertificate(fileData, filePath, schemaExpansion, schemaVersion, retObjectsToReturn);
            }
        }

        /// <summary>
        /// OnStatus and OnRequestText pass a single string, while OnLog and OnWarning pass a
        /// severity number and a text.
        /// </summary>
        public virtual void OnStatus(string result)
        {
            if (owner != null)
            {
                owner.OnStatus(result);
            }
        }

        public virtual void OnRequestText(string result)
        {
            if (owner != null)
            {
                owner.OnRequestText(result);
            }
        }

        public virtual void OnWarning(int severityText, string descriptionText)
        {
            if (owner != null)
            {
                owner.OnWarning(severityText, descriptionText);
            }
        }
    }
}
