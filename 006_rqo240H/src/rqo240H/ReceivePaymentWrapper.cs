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

		public String GetTxnId() {
			return client.GetTxnId();
		}

		public String GetRefNumber() {
			return client.M();
		}

		public String GetUnusedPayment() {
			return client.GetUnusedPayment();
		}

		public String GetTotalAmount() {
			return client.GetTotalAmount();
		}

		public String GetMemo() {
			return client.G();
		}

		public String GetArAccountName() {
			return client.GetArAccountName();
		}

		public String GetArAccountId() {
			return client.GetArAccountId();
		}

		public String GetCustomerName() {
			return client.GetCustomerName();
		}

		public String GetCustomerId() {
			return client.GetCustomerId();
		}

		public String GetDepositToAccountName() {
			return client.GetDepositToAccountName();
		}

		public String GetDepositToAccountId() {
			return client.GetDepositToAccountId();
		}

		public String GetPaymentMethodName() {
			return client.GetPaymentMethodName();
		}

		public String GetPaymentMethodId() {
			return client.GetPaymentMethodId();
		}

		public String GetTxnDate() {
			return client.GetTxnDate();
		}

		public Int32 V() {
			return client.i();
		}

		public void SetCustomerName(String value) {
			try {
				client.SetCustomerName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetCustomerId(String value) {
			try {
				client.SetCustomerId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetTotalAmount(String value) {
			try {
				client.SetTotalAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetArAccountId(String value) {
			try {
				client.SetArAccountId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetArAccountName(String value) {
			try {
				client.SetArAccountName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetDepositToAccountId(String value) {
			try {
				client.SetDepositToAccountId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetDepositToAccountName(String value) {
			try {
				client.SetDepositToAccountName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetMemo(String value) {
			try {
				client.i(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetRefNumber(String value) {
			try {
				client.SetRefNumber(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetPaymentMethodName(String value) {
			try {
				client.SetPaymentMethodName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetPaymentMethodId(String value) {
			try {
				client.u(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetTxnDate(String value) {
			try {
				client.b(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetAutoApply(Int32 value) {
			try {
				client.w(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		// The applied-to lines: K counts, p adds, N(index) removes, u removes all.

		public Int32 AppliedToTxnCount() {
			return client.iW().Count;
		}

		public void AddAppliedToTxn() {
			client.iW().Add(new AppliedToTxn());
		}

		public void RemoveAppliedToTxn(Int32 index) {
			client.iW().RemoveAt(index);
		}

		public void ClearAppliedToTxns() {
			client.iW().Clear();
		}

		public String GetAppliedToTxnAmount(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetAmount();
		}

		public String GetAppliedToTxnBalanceRemaining(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetBalanceRemaining();
		}

		public String GetAppliedToTxnCreditMemoAppliedAmount(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetCreditMemoAppliedAmount();
		}

		public String GetAppliedToTxnCreditMemoId(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetCreditMemoId();
		}

		public String GetAppliedToTxnDiscountAccountId(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).s();
		}

		public String GetAppliedToTxnDiscountAccountName(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).l();
		}

		public String GetAppliedToTxnDiscountAmount(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetDiscountAmount();
		}

		public String GetAppliedToTxnPaymentAmount(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetPaymentAmount();
		}

		public String GetAppliedToTxnId(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetTxnId();
		}

		public String GetAppliedToTxnRefNumber(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetRefNumber();
		}

		public String GetAppliedToTxnDate(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetTxnDate();
		}

		public String GetAppliedToTxnType(Int32 index) {
			return ((AppliedToTxn) client.iW()[index]).GetTxnType();
		}

		public void SetAppliedToTxnId(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetTxnId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetAppliedToTxnCreditMemoAppliedAmount(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetCreditMemoAppliedAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetAppliedToTxnCreditMemoId(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetCreditMemoId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetAppliedToTxnDiscountAccountId(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).p(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetAppliedToTxnDiscountAccountName(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).s(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetAppliedToTxnDiscountAmount(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetDiscountAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetAppliedToTxnPaymentAmount(Int32 index, String value) {
			try {
				((AppliedToTxn) client.iW()[index]).SetPaymentAmount(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		// A custom field (DataExt) of the payment.

		public void SetCustomField(String name, String value) {
			try {
				client.SetCustomField(name, value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		// Add (Add), get by ID (Get), update (Update), delete (Delete).

		public void Add() {
			try {
				client.Add();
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

		public void Update() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Delete() {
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
