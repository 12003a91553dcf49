using System;

namespace rqo240H {
	/// <summary>
	/// The ReceivePayment wrapper (entity ReceivePayment) bound to an operation context, in the form of the other wrappers: ComponentException
	/// from the entity becomes ComponentWrapperException. The payment's fields, its applied-to lines (AppliedToTxn) by index, a custom field, add, get,
	/// update, delete, and the ComponentWrapper members.
	/// </summary>
	internal class ReceivePaymentWrapper : ReceivePaymentEvents, ComponentWrapper, IDisposable {

		private ReceivePayment client = null;

		public ReceivePaymentWrapper() {
			client = new ReceivePayment(this, this);
		}

		public ReceivePaymentWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		// The payment.

		public String uu() {
			return client.GetTxnId();
		}

		public String ut() {
			return client.M();
		}

		public String uW() {
			return client.GetUnusedPayment();
		}

		public String i() {
			return client.GetTotalAmount();
		}

		public String b() {
			return client.G();
		}

		public String C() {
			return client.GetArAccountName();
		}

		public String N() {
			return client.GetArAccountId();
		}

		public String r() {
			return client.GetCustomerName();
		}

		public String F() {
			return client.GetCustomerId();
		}

		public String l() {
			return client.GetDepositToAccountName();
		}

		public String D() {
			return client.GetDepositToAccountId();
		}

		public String ui() {
			return client.GetPaymentMethodName();
		}

		public String z() {
			return client.GetPaymentMethodId();
		}

		public String um() {
			return client.GetTxnDate();
		}

		public Int32 V() {
			return client.i();
		}

		public void PM(String value) {
			try {
				client.SetCustomerName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void u(String value) {
			try {
				client.SetCustomerId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void M(String value) {
			try {
				client.SetTotalAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void K(String value) {
			try {
				client.SetArAccountId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void D(String value) {
			try {
				client.SetArAccountName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void PN(String value) {
			try {
				client.SetDepositToAccountId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Py(String value) {
			try {
				client.SetDepositToAccountName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void PO(String value) {
			try {
				client.i(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void PC(String value) {
			try {
				client.SetRefNumber(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void PQ(String value) {
			try {
				client.SetPaymentMethodName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Pb(String value) {
			try {
				client.u(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Pi(String value) {
			try {
				client.b(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void T(Int32 value) {
			try {
				client.w(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		// The applied-to lines: K counts, p adds, N(index) removes, u removes all.

		public Int32 K() {
			return client.iW().Count;
		}

		public void p() {
			client.iW().Add(new AppliedToTxn());
		}

		public void N(Int32 index) {
			client.iW().RemoveAt(index);
		}

		public void u() {
			client.iW().Clear();
		}

		public String y(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetAmount();
		}

		public String O(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetBalanceRemaining();
		}

		public String b(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetCreditMemoAppliedAmount();
		}

		public String Q(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetCreditMemoId();
		}

		public String C(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).s();
		}

		public String i(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).l();
		}

		public String e(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetDiscountAmount();
		}

		public String V(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetPaymentAmount();
		}

		public String r(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetTxnId();
		}

		public String J(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetRefNumber();
		}

		public String F(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetTxnDate();
		}

		public String l(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetTxnType();
		}

		public void A(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetTxnId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void M(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetCreditMemoAppliedAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void V(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetCreditMemoId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void N(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).p(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void y(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).s(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void e(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetDiscountAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void C(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetPaymentAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		// A custom field (DataExt) of the payment.

		public void b(String name, String value) {
			try {
				client.SetCustomField(name, value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		// Add (ua), get by ID (Pe), update (uE), delete (uj).

		public void ua() {
			try {
				client.Add();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Pe(String id) {
			try {
				client.Get(id);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void uE() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void uj() {
			try {
				client.WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String Sk(String value) {
			try {
				return client.Config(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String Hq() {
			return client.M();
		}

		public String HX() {
			return ((QbxmlComponent) client).GetLastResponse();
		}

		public void SB(String value) {
			try {
				client.LoadResponse(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Sd(Int32 value) {
			try {
				client.SetRequestMode(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SP(String value) {
			try {
				client.SetQbxmlVersion(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Sv(String value) {
			try {
				client.SetConnectionString(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		// No listener: the component's events end here.
		public virtual void OnLog(Int32 level, String message) {
		}

		public virtual void OnWarning(Int32 code, String message) {
		}

		public virtual void OnRequestText(String text) {
		}

		public virtual void OnStatus(String text) {
		}

		public virtual void OnServerCertificate(Byte[] certificate, String subject, String issuer, String status, bool[] accept) {
		}
	}
}
