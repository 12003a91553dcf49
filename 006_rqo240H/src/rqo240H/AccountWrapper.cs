using System;

namespace rqo240H {
	/// <summary>
	/// The Account wrapper (entity QbAccount) bound to an operation context, in the form of the other wrappers: ComponentException
	/// from the entity becomes ComponentWrapperException. Getters and setters of the account's fields, add (p), update (u), delete (e), get by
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

		public String C() {
			return client.GetBankNumber();
		}

		public void w(String value) {
			try {
				client.SetBankNumber(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String J() {
			return client.GetId();
		}

		public String w() {
			return client.GetAccountName();
		}

		public void V(String value) {
			try {
				client.SetAccountName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String r() {
			return client.GetAccountNumber();
		}

		public void Q(String value) {
			try {
				client.SetAccountNumber(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String N() {
			return client.GetDescription();
		}

		public void M(String value) {
			try {
				client.SetDescription(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String i() {
			return client.GetParentId();
		}

		public void T(String value) {
			try {
				client.SetParentId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String D() {
			return client.GetParentName();
		}

		public void p(String value) {
			try {
				client.SetParentName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String Q() {
			return client.GetBalance();
		}

		public bool s() {
			return client.GetIsActive();
		}

		public void y(bool value) {
			try {
				client.SetIsActive(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public Int32 b() {
			return client.GetAccountType();
		}

		public void F(Int32 value) {
			try {
				client.SetAccountType(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void A(String value) {
			try {
				client.SetOpeningBalance(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void J(String value) {
			try {
				client.SetOpeningBalanceDate(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void p() {
			try {
				client.Add();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void u() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void e() {
			try {
				client.WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void b(String id) {
			try {
				client.Get(id);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void r(String fullName) {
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
