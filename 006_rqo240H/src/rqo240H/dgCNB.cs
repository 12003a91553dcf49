using System;

namespace rqo240H {
	internal class PriceLevelWrapperBase : PriceLevelEvents, QbxmlSessionEvents, TransportEvents, IDisposable {
	
		public PriceLevelWrapperBase() : this(null) {
		}
		public PriceLevelWrapperBase(PriceLevelWrapperListener listener) : this(listener, null) {
		}

		private PriceLevel client = null;
		private PriceLevelWrapperListener events = null;
		public PriceLevelWrapperBase(PriceLevelWrapperListener listener, Object owner) {
			events = listener;

			try {
				client = new PriceLevel(this, (owner == null ? this : owner));
	
				client.A("");
				client.SetActive(true);
				client.SetName("");
				client.M(0);
				client.SetConnectionString("");
				client.SetRequestMode(0);
			} catch (ComponentException) {
			}

        }

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public String s() {
			return client.GetFixedPercentage();
		}

		public void N(String value) {
			try {
				client.A(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public bool A() {
			return client.IsActive();
		}

		public void K(bool value) {
			try {
				client.SetActive(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void u() {
			client.UfH().Add(new PriceLevelPerItem());
		}

		public Int32 Q() {
			return client.UfH().Count;
		}

		public String A(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).GetCustomPrice();
		}

		public void M(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).p(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String G(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).GetCustomPricePercent();
		}

		public void w(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).s(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String V(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).GetItemId();
		}

		public void i(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).SetItemId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String C(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).i();
		}

		public void s(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).SetItemName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String b() {
			return client.GetName();
		}

		public void b(String value) {
			try {
				client.SetName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public Int32 V() {
			return client.GetPriceLevelType();
		}

		public void T(Int32 value) {
			try {
				client.M(value);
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

		public String Hq() {
			return client.GetLastRequest();
		}

		public void Sd(Int32 value) {
			try {
				client.SetRequestMode(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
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

		public void SP(String value) {
			try {
				client.SetQbxmlVersion(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String p() {
			return client.GetId();
		}

		public void M() {
			try {
				client.Add();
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

		public void w() {
			try {
				client.WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void y(String value) {
			try {
				client.Get(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void z(String value) {
			try {
				client.GetByName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void z() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public virtual void OnLog(Int32 code, String message) {
			if (events != null) {
				events.HX(code, message);
			}
		}

		public virtual void OnServerCertificate(Byte[] data, String first, String second, String third, bool[] flags) {
			if (events != null) {
				events.jR(data, first, second, third, flags);
			}
		}

		public virtual void OnStatus(String value) {
			if (events != null) {
				events.UvW(value);
			}
		}

		public virtual void OnRequestText(String value) {
			if (events != null) {
				events.Uvc(value);
			}
		}

		public virtual void OnWarning(Int32 code, String message) {
			if (events != null) {
				events.Hg(code, message);
			}
		}
	}

	/// <summary>
	///   Connection Class
	/// </summary>
	internal class PriceLevelWrapper : PriceLevelWrapperBase, ComponentWrapper {

		public PriceLevelWrapper() {
		}

		public PriceLevelWrapper(OperationContext settings) {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

	}

}
