using System;
using System.Collections;

namespace rqo240H {
	/// <summary>
	/// The VendorCredit wrapper (entity VendorCredit) bound to an operation context, in the form of the other
	/// wrappers (lMS): GKa from the entity becomes Bqa; fields go through Sk ("Name=value"), lines through
	/// ItemLines and ExpenseLines; h/y/z count the item lines, expense lines and linked transactions, AA(true)
	/// asks for the lines; Add, Get, Update, Delete send.
	/// </summary>
	internal class Guh : lSc, IDisposable {

		private VendorCredit client = null;

		public Guh() {
			client = new VendorCredit(this, this);
		}

		public Guh(llT settings) : this() {
			lSy.cU(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public void AA(bool value) {
			((GqV)client).J(value);
		}

		public int h() {
			return ((GqB)((GFq)client).o[client.UfB()]).A().Count;
		}

		public int y() {
			return ((GqB)((GFq)client).o[client.Ufd()]).A().Count;
		}

		public int z() {
			return ((GqB)client.fba).A().Count;
		}

		/// <summary>The item lines (lSy.ItemLines changes them).</summary>
		public IList ItemLines() {
			return ((GqB)((GFq)client).o[client.UfB()]).A();
		}

		/// <summary>The expense lines (lSy.ExpenseLines changes them).</summary>
		public IList ExpenseLines() {
			return ((GqB)((GFq)client).o[client.Ufd()]).A();
		}

		public void SetCustomField(string name, string value) {
			try {
				((GFq)client).J(name, value);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Add() {
			try {
				((GFq)client).Zn();
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Get(string id) {
			try {
				((GFq)client).XB(id);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Update() {
			try {
				((GFq)client).ZW();
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Delete() {
			try {
				((GFq)client).WG();
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public string Sk(string config) {
			try {
				return ((GFq)client).Hj(config);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public string Hq() {
			return ((GFq)client).M();
		}

		public string HX() {
			return ((GFq)client).K();
		}

		public void SB(string response) {
			try {
				((GFq)client).Xd(response);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Sd(int mode) {
			try {
				((GFq)client).y(mode);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void SP(string version) {
			try {
				((GFq)client).XI(version);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Sv(string connection) {
			try {
				((GFq)client).hl(connection);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}
	}
}
