using System;

namespace rqo240H {
	/// <summary>
	/// The Account wrapper (entity QbAccount) bound to an operation context, in the form of the other wrappers: ComponentException
	/// from the entity becomes ComponentWrapperException. Getters and setters of the account's fields, add (p), update (Update), delete (Delete), get by
	/// ID (b) or full name (r), and the ComponentWrapper members.
	/// </summary>
	internal class AccountWrapper : AccountEvents, ComponentWrapper, IDisposable {

		private QbAccount client = null;

		public AccountWrapper() {
			client = new QbAccount(this, this);
		}

		public AccountWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public String GetBankNumber() {
			return client.GetBankNumber();
		}

		public void SetBankNumber(String value) {
			try {
				client.SetBankNumber(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetId() {
			return client.GetId();
		}

		public String GetAccountName() {
			return client.GetAccountName();
		}

		public void SetAccountName(String value) {
			try {
				client.SetAccountName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetAccountNumber() {
			return client.GetAccountNumber();
		}

		public void SetAccountNumber(String value) {
			try {
				client.SetAccountNumber(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetDescription() {
			return client.GetDescription();
		}

		public void SetDescription(String value) {
			try {
				client.SetDescription(value);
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

		public String GetBalance() {
			return client.GetBalance();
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

		public Int32 GetAccountType() {
			return client.GetAccountType();
		}

		public void SetAccountType(Int32 value) {
			try {
				client.SetAccountType(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetOpeningBalance(String value) {
			try {
				client.SetOpeningBalance(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SetOpeningBalanceDate(String value) {
			try {
				client.SetOpeningBalanceDate(value);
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
