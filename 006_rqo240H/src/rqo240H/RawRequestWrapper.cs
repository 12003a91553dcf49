using System;

namespace rqo240H {
	/// <summary>
	/// The raw request wrapper (entity GPB) bound to an operation context: T() the request mode, p(request) sends a
	/// request as it is and gives the response; the object name and kind, fields, results, add/get/update/delete; the
	/// ComponentWrapper members as in the other wrappers.
	/// </summary>
	internal class RawRequestWrapper : GoR, ComponentWrapper, IDisposable {

		private GPB client = null;

		public RawRequestWrapper() {
			client = new GPB(this, this);
		}

		public RawRequestWrapper(OperationContext settings) : this() {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public Int32 T() {
			return client.GetRequestMode();
		}

		public String p(String request) {
			try {
				return client.K(request);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>The object's name (Customer, Invoice…): s sets, M gets.</summary>
		public void s(String value) {
			client.F(value);
		}

		public String M() {
			return client.G();
		}

		/// <summary>The object's kind (List or Txn): A sets, O gets.</summary>
		public void A(String value) {
			client.e(value);
		}

		public String O() {
			return client.u();
		}

		/// <summary>Adds a field (an element and its inner XML) to the request.</summary>
		public void p(String name, String xml) {
			client.M(name, xml);
		}

		/// <summary>The results of the last response: b counts them, u(n) gives the n-th one's XML.</summary>
		public Int32 b() {
			return client.l().Count;
		}

		public String u(Int32 index) {
			return ((GPT) client.l()[index]).l();
		}

		/// <summary>Add (w), get by ID (b), update (s) and delete (l).</summary>
		public void w() {
			try {
				client.Add();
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

		public void s() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void l() {
			try {
				client.WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>The qbXML version.</summary>
		public String y() {
			return client.GetQbxmlVersion();
		}

		/// <summary>Opens (G) and closes (K) the connection.</summary>
		public void G() {
			try {
				client.OpenConnection();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void K() {
			try {
				client.CloseConnection();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>Reads the response by path: Q moves to a path, N counts its children, D gives its text.</summary>
		public void Q(String path) {
			try {
				client.SelectPath(path);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public Int32 N() {
			return client.GetChildCount();
		}

		public String D() {
			return client.GetElementText();
		}

		/// <summary>The value of a field of the last response (V), and a fresh request (p).</summary>
		public String V(String name) {
			return client.b(name);
		}

		public void p() {
			client.Reset();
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
