using System;

namespace rqo240H {
	/// <summary>
	/// The Item wrapper (entity QbItem) bound to an operation context, in the form of CustomerWrapper: ComponentException from the entity becomes
	/// ComponentWrapperException; y sets a new name, u is the number of group lines; GetById/GetByName get an item, Update and Delete send.
	/// </summary>
	internal class ItemWrapper : lMD, ComponentWrapper, IDisposable {

		private QbItem client = null;

		public ItemWrapper() {
			client = new QbItem(this, this);
		}

		public ItemWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public void SetName(String value) {
			try {
				client.SetName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public int GetLineCount() {
			return client.GetLineCount();
		}

		public String GetId() {
			return client.GetId();
		}

		public String GetName() {
			return client.GetName();
		}

		public String GetFullName() {
			return client.GetFullName();
		}

		public String GetItemType() {
			return client.GetItemType();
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

		public String GetSalesOrPurchase() {
			return client.GetSalesOrPurchase();
		}

		public void SetSalesOrPurchase(String value) {
			try {
				client.SetSalesOrPurchase(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetSalesOrPurchaseMod(String value) {
			try {
				client.SetSalesOrPurchaseMod(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetSalesDesc() {
			return client.GetSalesDesc();
		}

		public String GetSalesPrice() {
			return client.GetSalesPrice();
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

		public void SetItemType(String value) {
			client.SetItemType(value);
		}

		public String GetQBXMLVersion() {
			return client.GetQbxmlVersion();
		}

		public String GetConnectionString() {
			return client.GetConnectionString();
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

		public String Sk(String value) {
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
