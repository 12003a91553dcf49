using System;
using System.Collections;

namespace rqo240H {
	/// <summary>
	/// The PurchaseOrder wrapper (entity PurchaseOrder) bound to an operation context, in the form of the other wrappers
	/// (CustomerWrapper): ComponentException from the entity becomes ComponentWrapperException; bA/bw set the vendor by full name/ID, bO the vendor address (a
	/// qbXML fragment), ShipAddress the ship-to address; N counts the lines, GetLineRatePercent(k) is the rate percent of line k,
	/// RemoveLine(k) removes it, SetIncludeLineItems(true) asks for the lines, SetLineManuallyClosed(k, state) sets its IsManuallyClosed; other fields go through Sk ("Name=value"), lines
	/// through ItemLines; Add, Get, Update, Delete send.
	/// </summary>
	internal class PurchaseOrderWrapper : ComponentWrapper, IDisposable {

		private PurchaseOrder client = null;

		public PurchaseOrderWrapper() {
			client = new PurchaseOrder(this, this);
		}

		public PurchaseOrderWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public void SetVendorName(string value) {
			try {
				client.SetVendorName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetVendorId(string value) {
			try {
				client.SetVendorId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetVendorAddress(string value) {
			try {
				client.qV(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void ShipAddress(string value) {
			try {
				client.qM(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetIncludeLineItems(bool value) {
			client.J(value);
		}

		public int LineCount() {
			return client.UfP().Count;
		}

		public string GetLineRatePercent(int index) {
			return ((PricedItemLine)client.UfP()[index]).ratePercent.GetValue();
		}

		public void RemoveLine(int index) {
			client.UfP().RemoveAt(index);
		}

		public void SetLineManuallyClosed(int index, int state) {
			QbFieldGroup line = (QbFieldGroup)client.UfP()[index];
			for (int i = 0; i < line.fieldCount; i++) {
				if (line.o[i].oM().Equals("IsManuallyClosed")) {
					((BoolFlagField)line.o[i]).SetState(state);
				}
			}
		}

		/// <summary>The item lines (OperationBase.ItemLines changes them).</summary>
		public IList ItemLines() {
			return client.UfP();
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
			return ((QbxmlComponent)client).GetLastRequest();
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
