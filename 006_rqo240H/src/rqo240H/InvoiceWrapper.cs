using System;

namespace rqo240H {
	/// <summary>
	/// The Invoice wrapper (entity Invoice) bound to an operation context, in the form of CustomerWrapper: ComponentException from the entity becomes
	/// ComponentWrapperException. h/T set the customer by full name/ID, u/l and lT/be the billing/shipping address (qbXML fragments), lc the
	/// template, e whether line items are asked for, bH the number of lines, bp of linked transactions.
	/// </summary>
	internal class InvoiceWrapper : InvoiceEvents, ComponentWrapper, IDisposable {

		private Invoice client = null;

		public InvoiceWrapper() {
			client = new Invoice(this, this);
		}

		public InvoiceWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		private void Set(StringField field, String value) {
			try {
				field.ChangeValue(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetCustomerName(String value) {
			((SalesTxnBase) client).L.SetFullName(value);
		}

		public void SetCustomerId(String value) {
			((SalesTxnBase) client).L.SetListId(value);
		}

		public String GetBillAddress() {
			return client.billAddress.h();
		}

		public void SetBillAddress(String value) {
			client.billAddress.z(value);
		}

		public String GetShipAddress() {
			return client.shipAddress.h();
		}

		public void SetShipAddress(String value) {
			client.shipAddress.z(value);
		}

		public void SetTemplateName(String value) {
			client.gI(value);
		}

		public void SetIncludeLineItems(bool value) {
			client.J(value);
		}

		public int LineCount() {
			return client.UfP() == null ? 0 : client.UfP().Count;
		}

		public int LinkedTxnCount() {
			return client.G() == null ? 0 : client.G().Count;
		}

		public String GetId() {
			return client.txnId.GetValue();
		}

		public String GetEditSequence() {
			return client.editSequence.GetValue();
		}

		public String GetTimeCreated() {
			return client.timeCreated.GetValue();
		}

		public String GetTimeModified() {
			return client.timeModified.GetValue();
		}

		public String GetCustomerName() {
			return ((SalesTxnBase) client).L.GetFullName();
		}

		public String GetCustomerId() {
			return ((SalesTxnBase) client).L.GetListId();
		}

		public String GetRefNumber() {
			return ((SalesTxnBase) client).refNumber.GetValue();
		}

		public void SetRefNumber(String value) {
			Set(((SalesTxnBase) client).refNumber, value);
		}

		public String GetDate() {
			return client.txnDate.GetValue();
		}

		public void SetDate(String value) {
			Set(client.txnDate, value);
		}

		public String GetDueDate() {
			return client.dueDate.GetValue();
		}

		public void SetDueDate(String value) {
			Set(client.dueDate, value);
		}

		public String GetMemo() {
			return client.memo.GetValue();
		}

		public void SetMemo(String value) {
			Set(client.memo, value);
		}

		public String GetPONumber() {
			return client.poNumber.GetValue();
		}

		public void SetPONumber(String value) {
			Set(client.poNumber, value);
		}

		public void SetTerms(String value) {
			((ReceivableTxnBase) client).termsRef.SetFullName(value);
		}

		public String GetSubtotal() {
			return client.subtotal.GetValue();
		}

		public String GetBalanceRemaining() {
			return client.GetBalanceRemaining();
		}

		public bool GetIsPaid() {
			return client.IsPaid();
		}

		/// <summary>The line at index (an InvoiceLine; group lines are left to the raw XML).</summary>
		public InvoiceLine Line(int index) {
			return client.UfP()[index] as InvoiceLine;
		}

		/// <summary>Removes the line at index.</summary>
		public void RemoveLine(int index) {
			client.UfP().RemoveAt(index);
		}

		/// <summary>Adds an empty line and gives it.</summary>
		public InvoiceLine AddLine() {
			InvoiceLine line = new InvoiceLine();
			client.UfP().Add(line);
			return line;
		}

		public void GetById(String id) {
			try {
				client.Get(id);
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

		public void Update() {
			try {
				client.Update();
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
