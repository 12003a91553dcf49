using System;

namespace rqo240H {
	/// <summary>
	/// The Customer wrapper (entity Customer) bound to an operation context, in the form of the other wrappers (PriceLevelWrapperBase/PriceLevelWrapper):
	/// ComponentException from the entity becomes ComponentWrapperException; ce sets the ID, b/ll the billing/shipping address (qbXML fragments), PO is the
	/// parent's full name (set for a job), lD/lb get a customer by ID/full name; Add, Update and Delete send.
	/// </summary>
	internal class CustomerWrapper : lMD, ComponentWrapper, IDisposable {

		private Customer client = null;

		public CustomerWrapper() {
			client = new Customer(this, this);
		}

		public CustomerWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public void ce(String value) {
			try {
				client.SetId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetBillAddress() {
			return client.GetBillAddress();
		}

		public void SetBillAddress(String value) {
			try {
				client.SetBillAddress(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetShipAddress() {
			return client.GetShipAddress();
		}

		public void SetShipAddress(String value) {
			try {
				client.SetShipAddress(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String PO() {
			return client.GetParentName();
		}

		public String GetId() {
			return client.GetId();
		}

		public void SetId(String value) {
			try {
				client.SetId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetName() {
			return client.GetName();
		}

		public void SetName(String value) {
			try {
				client.SetName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetFullName() {
			return client.GetFullName();
		}

		public bool GetIsActive() {
			return client.GetIsActive();
		}

		public void SetIsActive(bool value) {
			try {
				client.SetIsActive(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetParentName() {
			return client.GetParentName();
		}

		public void SetParentName(String value) {
			try {
				client.SetParentName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetParentId() {
			return client.GetParentId();
		}

		public void SetParentId(String value) {
			try {
				client.SetParentId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetCompanyName() {
			return client.GetCompanyName();
		}

		public void SetCompanyName(String value) {
			try {
				client.SetCompanyName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetFirstName() {
			return client.GetFirstName();
		}

		public void SetFirstName(String value) {
			try {
				client.SetFirstName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetLastName() {
			return client.GetLastName();
		}

		public void SetLastName(String value) {
			try {
				client.SetLastName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetPhone() {
			return client.GetPhone();
		}

		public void SetPhone(String value) {
			try {
				client.SetPhone(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetEmail() {
			return client.GetEmail();
		}

		public void SetEmail(String value) {
			try {
				client.SetEmail(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetBalance() {
			return client.GetBalance();
		}

		public String GetNotes() {
			return client.GetNotes();
		}

		public void SetNotes(String value) {
			try {
				client.SetNotes(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetEditSequence() {
			return client.GetEditSequence();
		}

		public String GetTimeCreated() {
			return client.GetTimeCreated();
		}

		public String GetTimeModified() {
			return client.GetTimeModified();
		}

		public String GetQBXMLVersion() {
			return client.GetQbxmlVersion();
		}

		public String PC() {
			return client.GetQbxmlVersion();
		}

		public String GetConnectionString() {
			return client.GetConnectionString();
		}

		public void GetById(String id) {
			try {
				client.Get(id);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void GetByName(String fullName) {
			try {
				client.GetByName(fullName);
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
				client.WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>A setting of the entity; ShipToAddressCount, AdditionalNotesCount and ContactsRetCount (what Gll asks)
		/// give how many ship-to addresses, notes and contacts the customer read holds.</summary>
		public String Sk(String value) {
			if (value == "ShipToAddressCount" || value == "AdditionalNotesCount" || value == "ContactsRetCount") {
				string element = "<" + (value == "AdditionalNotesCount" ? "AdditionalNotesRet" : value.Substring(0, value.Length - 5)) + ">";
				string xml = HX() ?? "";
				int count = 0;
				for (int at = xml.IndexOf(element, StringComparison.Ordinal); at >= 0; at = xml.IndexOf(element, at + 1, StringComparison.Ordinal)) {
					count++;
				}
				return count.ToString();
			}
			try {
				return client.Config(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String Hq() {
			return client.GetLastRequest();
		}

		public String HX() {
			return client.GetLastResponse();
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
