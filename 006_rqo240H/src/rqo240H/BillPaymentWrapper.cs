using System;

namespace rqo240H {
	/// <summary>
	/// The bill payment wrapper (entity BillPayment, BillPaymentCheck or BillPaymentCreditCard by its payment method) bound to an
	/// operation context, in the form of CustomerWrapper: ComponentException from the entity becomes ComponentWrapperException. Header fields (AP, bank and credit card
	/// accounts, payee, memo, reference number, date, to-be-printed), the applied-to lines by index (AppliedToTxn), and the
	/// add (gj), delete (gx), update (go) and get by ID (pv).
	/// </summary>
	internal class BillPaymentWrapper : BillPaymentEvents, ComponentWrapper, IDisposable {

		private BillPayment client = null;

		public BillPaymentWrapper() {
			client = new BillPayment(this, this);
		}

		public BillPaymentWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		private AppliedToTxn Line(int index) {
			return (AppliedToTxn) client.WT()[index];
		}

		public void T(String value) { client.i(value); }

		public void p(String value) { client.J(value); }

		public String K() { return client.u(); }

		public String V() { return client.T(); }

		public void pp(String value) { client.T(value); }

		public void pC(String value) { client.p(value); }

		public String h() { return client.V(); }

		public String F() { return client.i(); }

		public void pA(String value) { client.u(value); }

		public void pm(String value) { client.e(value); }

		public String b() { return client.h(); }

		public String T() { return client.y(); }

		public void pq(String value) { client.SetMemo(value); }

		public String w() { return client.GetMemo(); }

		public void ph(String value) { client.y(value); }

		public void pO(String value) { client.V(value); }

		public String y() { return client.D(); }

		public String C() { return client.F(); }

		public void pn(int method) {
			try {
				client.gi(method);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public int z() { return client.l(); }

		public void pk(String value) { client.D(value); }

		public String gg() { return client.M(); }

		public void pD(bool value) { client.r(value); }

		public bool D() { return client.IsToBePrinted(); }

		public void pE(String value) { client.SetTxnDate(value); }

		public String gN() { return client.GetTxnDate(); }

		public String x() { return client.GetAmount(); }

		public String gL() { return client.GetTxnId(); }

		public String N() { return client.WG(); }

		public int s() { return client.WT() == null ? 0 : client.WT().Count; }

		public void i() { client.WT().Clear(); }

		public void u() { client.WT().Add(new AppliedToTxn()); }

		public void C(int index) { client.WT().RemoveAt(index); }

		public String J(int index) { return Line(index).GetTxnId(); }

		public void J(int index, String value) { Line(index).SetTxnId(value); }

		public String h(int index) { return Line(index).GetCreditMemoAppliedAmount(); }

		public void p(int index, String value) { Line(index).SetCreditMemoAppliedAmount(value); }

		public String O(int index) { return Line(index).GetCreditMemoId(); }

		public void y(int index, String value) { Line(index).SetCreditMemoId(value); }

		public String r(int index) { return Line(index).s(); }

		public void x(int index, String value) { Line(index).p(value); }

		public String G(int index) { return Line(index).l(); }

		public void l(int index, String value) { Line(index).s(value); }

		public String F(int index) { return Line(index).GetDiscountAmount(); }

		public void r(int index, String value) { Line(index).SetDiscountAmount(value); }

		public void Q(int index, String value) { Line(index).SetPaymentAmount(value); }

		public String A(int index) { return Line(index).GetPaymentAmount(); }

		public String D(int index) { return Line(index).GetBalanceRemaining(); }

		public String y(int index) { return Line(index).GetRefNumber(); }

		public String l(int index) { return Line(index).GetTxnDate(); }

		public String pT(int index) { return Line(index).GetTxnType(); }

		public void G(String name, String value) {
			try {
				client.SetCustomField(name, value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void gj() {
			try {
				client.Add();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void gx() {
			try {
				((QbxmlComponent) client).WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void go() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void pv(String id) {
			try {
				client.Get(id);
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
			return ((QbxmlComponent) client).GetLastRequest();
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
