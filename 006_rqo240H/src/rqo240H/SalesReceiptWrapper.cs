using System;
using System.Collections;

namespace rqo240H {
	/// <summary>
	/// The SalesReceipt wrapper (entity SalesReceipt) bound to an operation context, in the form of the other wrappers
	/// (CustomerWrapper): ComponentException from the entity becomes ComponentWrapperException; h/s set the customer by ID/full name, C/Cd the billing/shipping
	/// address (qbXML fragments, read back by F/AW); other fields go through Sk
	/// ("Name=value"), lines through ItemLines (LineCount counts them); Add, Get, Update, Delete send.
	/// </summary>
	internal class SalesReceiptWrapper : ComponentWrapper, IDisposable {

		private SalesReceipt client = null;

		public SalesReceiptWrapper() {
			client = new SalesReceipt(this, this);
		}

		public SalesReceiptWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public void SetCustomerId(string value) {
			try {
				client.s(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetCustomerName(string value) {
			try {
				((SalesTxnBase)client).p(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string GetBillAddress() {
			return client.D();
		}

		public void SetBillAddress(string value) {
			try {
				client.G(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string GetShipAddress() {
			return client.e();
		}

		public void SetShipAddress(string value) {
			try {
				client.K(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public int LineCount() {
			return ((LineList)((QbxmlComponent)client).fields[client.GetItemLinesIndex()]).GetItems().Count;
		}

		/// <summary>The item lines (OperationBase.ItemLines changes them).</summary>
		public IList ItemLines() {
			return ((LineList)((QbxmlComponent)client).fields[client.GetItemLinesIndex()]).GetItems();
		}

		public void SetCustomField(string name, string value) {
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

		public void Get(string id) {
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
				((QbxmlComponent)client).WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Sk(string config) {
			try {
				return client.Config(config);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Hq() {
			return ((QbxmlComponent)client).GetLastRequest();
		}

		public string HX() {
			return ((QbxmlComponent)client).GetLastResponse();
		}

		public void SB(string response) {
			try {
				client.LoadResponse(response);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Sd(int mode) {
			try {
				client.SetRequestMode(mode);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SP(string version) {
			try {
				client.SetQbxmlVersion(version);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Sv(string connection) {
			try {
				client.SetConnectionString(connection);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}
	}
}
