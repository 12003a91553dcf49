using System;

namespace rqo240H {
	/// <summary>
	/// The bill payment wrapper (entity BillPayment, BillPaymentCheck or BillPaymentCreditCard by its payment method) bound to an
	/// operation context, in the form of CustomerWrapper: ComponentException from the entity becomes ComponentWrapperException. Header fields (AP, bank and credit card
	/// accounts, payee, memo, reference number, date, to-be-printed), the applied-to lines by index (AppliedToTxn), and the
	/// add (Add), delete (Delete), update (Update) and get by ID (Get).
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

		public void SetApAccountId(String value) { client.i(value); }

		public void SetApAccountName(String value) { client.J(value); }

		public String GetApAccountId() { return client.u(); }

		public String GetApAccountName() { return client.T(); }

		public void SetBankAccountId(String value) { client.T(value); }

		public void SetBankAccountName(String value) { client.p(value); }

		public String GetBankAccountId() { return client.V(); }

		public String GetBankAccountName() { return client.i(); }

		public void SetCreditCardAccountId(String value) { client.u(value); }

		public void SetCreditCardAccountName(String value) { client.e(value); }

		public String GetCreditCardAccountId() { return client.h(); }

		public String GetCreditCardAccountName() { return client.y(); }

		public void SetMemo(String value) { client.SetMemo(value); }

		public String GetMemo() { return client.GetMemo(); }

		public void SetPayeeId(String value) { client.y(value); }

		public void SetPayeeName(String value) { client.V(value); }

		public String GetPayeeId() { return client.D(); }

		public String GetPayeeName() { return client.F(); }

		public void SetPaymentMethod(int method) {
			try {
				client.gi(method);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public int GetPaymentMethod() { return client.l(); }

		public void SetRefNumber(String value) { client.D(value); }

		public String GetRefNumber() { return client.M(); }

		public void SetIsToBePrinted(bool value) { client.r(value); }

		public bool IsToBePrinted() { return client.IsToBePrinted(); }

		public void SetTxnDate(String value) { client.SetTxnDate(value); }

		public String GetTxnDate() { return client.GetTxnDate(); }

		public String GetAmount() { return client.GetAmount(); }

		public String GetTxnId() { return client.GetTxnId(); }

		public String GetAddress() { return client.WG(); }

		public int AppliedToTxnCount() { return client.WT() == null ? 0 : client.WT().Count; }

		public void ClearAppliedToTxns() { client.WT().Clear(); }

		public void AddAppliedToTxn() { client.WT().Add(new AppliedToTxn()); }

		public void RemoveAppliedToTxn(int index) { client.WT().RemoveAt(index); }

		public String GetAppliedToTxnId(int index) { return Line(index).GetTxnId(); }

		public void SetAppliedToTxnId(int index, String value) { Line(index).SetTxnId(value); }

		public String GetAppliedToTxnCreditMemoAppliedAmount(int index) { return Line(index).GetCreditMemoAppliedAmount(); }

		public void SetAppliedToTxnCreditMemoAppliedAmount(int index, String value) { Line(index).SetCreditMemoAppliedAmount(value); }

		public String GetAppliedToTxnCreditMemoId(int index) { return Line(index).GetCreditMemoId(); }

		public void SetAppliedToTxnCreditMemoId(int index, String value) { Line(index).SetCreditMemoId(value); }

		public String GetAppliedToTxnDiscountAccountId(int index) { return Line(index).s(); }

		public void SetAppliedToTxnDiscountAccountId(int index, String value) { Line(index).p(value); }

		public String GetAppliedToTxnDiscountAccountName(int index) { return Line(index).l(); }

		public void SetAppliedToTxnDiscountAccountName(int index, String value) { Line(index).s(value); }

		public String GetAppliedToTxnDiscountAmount(int index) { return Line(index).GetDiscountAmount(); }

		public void SetAppliedToTxnDiscountAmount(int index, String value) { Line(index).SetDiscountAmount(value); }

		public void SetAppliedToTxnPaymentAmount(int index, String value) { Line(index).SetPaymentAmount(value); }

		public String GetAppliedToTxnPaymentAmount(int index) { return Line(index).GetPaymentAmount(); }

		public String GetAppliedToTxnBalanceRemaining(int index) { return Line(index).GetBalanceRemaining(); }

		public String GetAppliedToTxnRefNumber(int index) { return Line(index).GetRefNumber(); }

		public String GetAppliedToTxnDate(int index) { return Line(index).GetTxnDate(); }

		public String GetAppliedToTxnType(int index) { return Line(index).GetTxnType(); }

		public void SetCustomField(String name, String value) {
			try {
				client.SetCustomField(name, value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Add() {
			try {
				client.Add();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Delete() {
			try {
				((QbxmlComponent) client).WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Update() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Get(String id) {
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
