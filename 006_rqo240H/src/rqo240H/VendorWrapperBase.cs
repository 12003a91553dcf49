using System;
namespace rqo240H
{
    class VendorWrapperBase : VendorEvents, QbxmlSessionEvents, TransportEvents, IDisposable
    {

        #region Function Constructors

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

        public VendorWrapperBase(VendorWrapperListener outFunc, object outerObject)
        {
            owner = outFunc;
            try
            {
                this.inner = new Vendor(this, (outerObject == null) ? this : outerObject);
                this.inner.SetName("");
                this.inner.SetCompanyName("");
                this.inner.SetFirstName("");
                this.inner.SetLastName("");
                this.inner.T("");
                this.inner.SetFax("");
                this.inner.SetCreditLimit("0");
                this.inner.SetEligibleFor1099(false);
                this.inner.SetEmail("");
                this.inner.SetContact("");
                this.inner.SetActive(true);
                this.inner.SetAccountNumber("");
                this.inner.SetNotes("");
                this.inner.vA("");
                this.inner.SetConnectionString("");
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

        public void Dispose()
        {
            // make sure not already cleaned up
            if (this.inner != null)
            {
                this.inner.Dispose();
            this.inner = null;
            }
        }

        public string T()
        {
            string temp = this.inner.GetName();
            return temp;
        }

        public void i(string val)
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

        public string x()
        {
            string temp = this.inner.GetCompanyName();
            return temp;
        }

        public void J(string val)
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

        public string F()
        {
            string temp = this.inner.e();
            return temp;
        }

        public void T(string val)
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

        public string r()
        {
            string temp = this.inner.D();
            return temp;
        }

        public void p(string val)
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

        public string p()
        {
            string temp = this.inner.GetBalance();
            return temp;
        }

        public string e()
        {
            string temp = this.inner.GetPhone();
            return temp;
        }

        public void u(string val)
        {
            try
            {
                this.inner.T(val);
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public string u()
        {
            string temp = this.inner.u();
            return temp;
        }

        public void e(string val)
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

        public string y()
        {
            string temp = this.inner.GetCreditLimit();
            return temp;
        }

        public void r(string val)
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

        public bool K()
        {
            bool temp = this.inner.GetEligibleFor1099();
            return temp;
        }

        public void N(bool val)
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

        public string b()
        {
            string temp = this.inner.GetEmail();
            return temp;
        }

        public void y(string val)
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

        public string l()
        {
            string temp = this.inner.GetContact();
            return temp;
        }

        public void V(string val)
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

        public bool M()
        {
            bool temp = this.inner.T();
            return temp;
        }

        public void D(bool val)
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

        public string A()
        {
            string temp = this.inner.r();
            return temp;
        }

        public void z(string val)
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

        public string z()
        {
            string temp = this.inner.GetNotes();
            return temp;
        }

        public void gi(string val)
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

        public string HT()
        {
            string temp = this.inner.V();
            return temp;
        }

        public void gg(string val)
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

        public string Hx()
        {
            string temp = this.inner.i();
            return temp;
        }

        public string HF()
        {
            string temp = this.inner.GetAltPhone();
            return temp;
        }

        public void gS(string val)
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

        public string Hr()
        {
            string temp = this.inner.GetNameOnCheck();
            return temp;
        }

        public void gc(string val)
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

        public string Hp()
        {
            string temp = this.inner.gy();
            return temp;
        }

        public void gJ(string val)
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

        public string He()
        {
            string temp = this.inner.J();
            return temp;
        }

        public void gT(string val)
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

        public string Hu()
        {
            string temp = this.inner.GetTaxIdent();
            return temp;
        }

        public void gp(string val)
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

        public string Hy()
        {
            string temp = this.inner.GetAltContact();
            return temp;
        }

        public void gu(string val)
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

        public void HK()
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

        public void Hb()
        {
            try
            {
                this.inner.WG();
            }
            catch (ComponentException iaex)
            {
                throw new ComponentWrapperException(iaex);
            }

        }

        public void ge(string val)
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

        public void gX(string val)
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

        public void Hl()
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
        public void T(string path, string val)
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

        public void HM()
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
        public virtual void OnLog(int severityText, string descriptionText)
        {
            if (owner != null)
            {
                owner.EW(severityText, descriptionText);
            }
        }

        public virtual void OnServerCertificate(byte[] fileData, string filePath, string schemaExpansion, string schemaVersion, bool[] retObjectsToReturn)
        {
            if (owner != null)
            {
                owner.jd(fileData, filePath, schemaExpansion, schemaVersion, retObjectsToReturn);
            }
        }

        public virtual void OnStatus(string result)
        {
            if (owner != null)
            {
                owner.Udo(result);
            }
        }

        public virtual void OnRequestText(string result)
        {
            if (owner != null)
            {
                owner.Udt(result);
            }
        }

        public virtual void OnWarning(int severityText, string descriptionText)
        {
            if (owner != null)
            {
                owner.Ec(severityText, descriptionText);
            }
        }
    }
}
