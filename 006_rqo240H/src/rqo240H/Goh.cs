using System;

namespace rqo240H {
	/// <summary>
	/// The raw request wrapper (entity GPB) bound to an operation context: T() the request mode, p(request) sends a
	/// request as it is and gives the response; the lSc members as in the other wrappers.
	/// </summary>
	internal class Goh : GoR, lSc, IDisposable {

		private GPB client = null;

		public Goh() {
			client = new GPB(this, this);
		}

		public Goh(llT settings) : this() {
			lSy.cU(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public Int32 T() {
			return client.F();
		}

		public String p(String request) {
			try {
				return client.K(request);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public String Sk(String value) {
			try {
				return client.Hj(value);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public String Hq() {
			return client.M();
		}

		public String HX() {
			return client.K();
		}

		public void SB(String value) {
			try {
				client.Xd(value);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Sd(Int32 value) {
			try {
				client.y(value);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void SP(String value) {
			try {
				client.XI(value);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Sv(String value) {
			try {
				client.hl(value);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		// No listener: the component's events end here.
		public virtual void a(Int32 level, String message) {
		}

		public virtual void tt(Int32 code, String message) {
		}

		public virtual void St(String text) {
		}

		public virtual void m(String text) {
		}

		public virtual void f(Byte[] certificate, String subject, String issuer, String status, bool[] accept) {
		}
	}
}
