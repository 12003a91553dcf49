using System;

namespace rqo240H
{
    internal class EmployeeWrapperBase : EmployeeEvents, QbxmlSessionEvents, TransportEvents, IDisposable
    {
        public EmployeeWrapperBase() : this(null)
        {
        }

        public EmployeeWrapperBase(EmployeeWrapperListener owner) : this(owner, null)
        {
        }

        private Employee component = null;
        private EmployeeWrapperListener listener = null;

        public EmployeeWrapperBase(EmployeeWrapperListener owner, object source)
        {
            this.listener = owner;
            try
            {
                component = new Employee(this, source == null ? this : source);
                component.SetFirstName("");
                component.SetLastName("");
                component.F("");
                component.SetEmail("");
                component.SetMobile("");
                component.SetGender(0);
                component.SetEmployeeType(0);
                component.SetHiredDate("");
                component.SetActive(true);
                component.e("");
                component.mr(0);
                component.SetSsn("");
                component.SetAccountNumber("");
                component.SetNotes("");
                component.SetConnectionString("");
                component.SetRequestMode(0);
                component.SetSalutation("");
                component.SetPrintAs("");
                component.cw(0);
            }
            catch (ComponentException)
            {
            }
        }

        public void Dispose()
        {
            if (component != null)
            {
                component.Dispose();
                component = null;
            }
        }

        public string GetFirstName()
        {
            string result = component.GetFirstName();
            return result;
        }

        public void SetFirstName(string value)
        {
            try
            {
                component.SetFirstName(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetLastName()
        {
            string result = component.y();
            return result;
        }

        public void SetLastName(string value)
        {
            try
            {
                component.SetLastName(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetPhone()
        {
            string result = component.GetPhone();
            return result;
        }

        public void SetPhone(string value)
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

        public void e(int index)
        {
            component.VV().RemoveAt(index);
        }

        public void p()
        {
            component.VV().Clear();
        }

        public void u()
        {
            component.VV().Add(new GMD());
        }

        public int e()
        {
            int count = component.VV().Count;
            return count;
        }

        public string i(int index)
        {
            string value = ((GMD)component.VV()[index]).l();
            return value;
        }

        public void M(int index, string value)
        {
            try
            {
                ((GMD)component.VV()[index]).h(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string J(int index)
        {
            string value = ((GMD)component.VV()[index]).M();
            return value;
        }

        public void O(int index, string value)
        {
            try
            {
                ((GMD)component.VV()[index]).p(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string V(int index)
        {
            string value = ((GMD)component.VV()[index]).h();
            return value;
        }

        public void T(int index, string value)
        {
            try
            {
                ((GMD)component.VV()[index]).x(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string h(int index)
        {
            string value = ((GMD)component.VV()[index]).F();
            return value;
        }

        public void y(int index, string value)
        {
            try
            {
                ((GMD)component.VV()[index]).C(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetEmail()
        {
            string result = component.GetEmail();
            return result;
        }

        public void SetEmail(string value)
        {
            try
            {
                component.SetEmail(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetMobile()
        {
            string result = component.GetMobile();
            return result;
        }

        public void SetMobile(string value)
        {
            try
            {
                component.SetMobile(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int y()
        {
            int result = component.r();
            return result;
        }

        public void SetGender(int value)
        {
            try
            {
                component.SetGender(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int GetEmployeeType()
        {
            int result = component.GetEmployeeType();
            return result;
        }

        public void SetEmployeeType(int value)
        {
            try
            {
                component.SetEmployeeType(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetHiredDate()
        {
            string result = component.GetHiredDate();
            return result;
        }

        public void SetHiredDate(string value)
        {
            try
            {
                component.SetHiredDate(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public bool IsActive()
        {
            bool result = component.IsActive();
            return result;
        }

        public void SetActive(bool value)
        {
            try
            {
                component.SetActive(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gi()
        {
            string result = component.F();
            return result;
        }

        public void w(string value)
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

        public int gg()
        {
            int result = component.@or();
            return result;
        }

        public void r(int value)
        {
            try
            {
                component.mr(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetSsn()
        {
            string result = component.GetSsn();
            return result;
        }

        public void SetSsn(string value)
        {
            try
            {
                component.SetSsn(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetAccountNumber()
        {
            string result = component.GetAccountNumber();
            return result;
        }

        public void SetAccountNumber(string value)
        {
            try
            {
                component.SetAccountNumber(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string GetNotes()
        {
            string result = component.GetNotes();
            return result;
        }

        public void SetNotes(string value)
        {
            try
            {
                component.SetNotes(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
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
            string result = component.GetLastRequest();
            return result;
        }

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

        public string HX()
        {
            string result = component.GetLastResponse();
            return result;
        }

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

        public string GetName()
        {
            string result = component.V();
            return result;
        }

        public string GetId()
        {
            string result = component.GetId();
            return result;
        }

        public void SetSalutation(string value)
        {
            try
            {
                component.SetSalutation(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int gu()
        {
            int result = component.VQ().F();
            return result;
        }

        public void TD(int value)
        {
            try
            {
                component.VQ().D(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string ge()
        {
            string result = component.VQ().A();
            return result;
        }

        public void Tc(string value)
        {
            try
            {
                component.VQ().M(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gX()
        {
            string result = component.VQ().p();
            return result;
        }

        public void TA(string value)
        {
            try
            {
                component.VQ().r(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gm()
        {
            string result = component.VQ().D();
            return result;
        }

        public void TU(string value)
        {
            try
            {
                component.VQ().y(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gr()
        {
            string result = component.VQ().h();
            return result;
        }

        public void Tf(string value)
        {
            try
            {
                component.VQ().T(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public bool go()
        {
            bool result = component.VQ().b();
            return result;
        }

        public void Te(bool value)
        {
            try
            {
                component.VQ().F(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gf()
        {
            string result = component.VQ().V();
            return result;
        }

        public void Ti(string value)
        {
            try
            {
                component.VQ().C(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gk()
        {
            string result = component.T();
            return result;
        }

        public void SetPrintAs(string value)
        {
            try
            {
                component.SetPrintAs(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int gW()
        {
            int result = component.Vo();
            return result;
        }

        public void TV(int value)
        {
            try
            {
                component.cw(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public int gN()
        {
            int result = component.VL().F();
            return result;
        }

        public void Th(int value)
        {
            try
            {
                component.VL().D(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gq()
        {
            string result = component.VL().A();
            return result;
        }

        public void Tg(string value)
        {
            try
            {
                component.VL().M(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gy()
        {
            string result = component.VL().p();
            return result;
        }

        public void To(string value)
        {
            try
            {
                component.VL().r(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gL()
        {
            string result = component.VL().D();
            return result;
        }

        public void Ty(string value)
        {
            try
            {
                component.VL().y(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string ga()
        {
            string result = component.VL().h();
            return result;
        }

        public void TK(string value)
        {
            try
            {
                component.VL().T(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public bool gB()
        {
            bool result = component.VL().b();
            return result;
        }

        public void TX(bool value)
        {
            try
            {
                component.VL().F(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public string gH()
        {
            string result = component.VL().V();
            return result;
        }

        public void TQ(string value)
        {
            try
            {
                component.VL().C(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void Add()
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

        public void Delete()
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

        public void Get(string value)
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

        public void GetByName(string value)
        {
            try
            {
                component.GetByName(value);
            }
            catch (ComponentException ex)
            {
                throw new ComponentWrapperException(ex);
            }
        }

        public void SetCustomField(string name, string value)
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

        public void Update()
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

        public virtual void OnLog(int code, string message)
        {
            if (this.listener != null)
            {
                this.listener.OnLog(code, message);
            }
        }

        public virtual void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags)
        {
            if (this.listener != null)
            {
                this.listener.OnServerCertificate(data, first, second, third, flags);
            }
        }

        public virtual void OnStatus(string message)
        {
            if (this.listener != null)
            {
                this.listener.OnStatus(message);
            }
        }

        public virtual void OnRequestText(string message)
        {
            if (this.listener != null)
            {
                this.listener.OnRequestText(message);
            }
        }

        public virtual void OnWarning(int level, string message)
        {
            if (this.listener != null)
            {
                this.listener.OnWarning(level, message);
            }
        }
    }

    internal class EmployeeWrapper : EmployeeWrapperBase, ComponentWrapper
    {
        public EmployeeWrapper() : base()
        {
        }

        public EmployeeWrapper(OperationContext request)
        {
            OperationBase.ApplyConnectionSettings(request, this);
        }
    }
}
