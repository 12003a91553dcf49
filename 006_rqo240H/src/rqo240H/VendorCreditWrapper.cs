using System;
using System.Collections;

namespace rqo240H {
	/// <summary>
	/// The VendorCredit wrapper (entity VendorCredit) bound to an operation context, in the form of the other
	/// wrappers (CustomerWrapper): ComponentException from the entity becomes ComponentWrapperException; fields go through Sk ("Name=value"), lines through
	/// ItemLines and ExpenseLines; h/y/z count the item lines, expense lines and linked transactions, SetIncludeLineItems(true)
	/// asks for the lines; Add, Get, Update, Delete send.
	/// </summary>
	internal class VendorCreditWrapper : ComponentWrapper, IDisposable {

		private VendorCredit client = null;

		public VendorCreditWrapper() {
			client = new VendorCredit(this, this);
		}

		public VendorCreditWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public void SetIncludeLineItems(bool value) {
			client.J(value);
		}

		public int ItemLineCount() {
			return ((LineList)client.fields[client.GetItemLinesIndex()]).GetItems().Count;
		}

		public int ExpenseLineCount() {
			return ((LineList)client.fields[client.GetAccountLinesIndex()]).GetItems().Count;
		}

		public int LinkedTxnCount() {
			return client.linkedTxns.GetItems().Count;
		}

		/// <summary>The item lines (OperationBase.ItemLines changes them).</summary>
		public IList ItemLines() {
			return ((LineList)client.fields[client.GetItemLinesIndex()]).GetItems();
		}

		/// <summary>The expense lines (OperationBase.ExpenseLines changes them).</summary>
		public IList ExpenseLines() {
			return ((LineList)client.fields[client.GetAccountLinesIndex()]).GetItems();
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
				client.WG();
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
			return client.GetLastRequest();
		}

		public string HX() {
			return client.GetLastResponse();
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
