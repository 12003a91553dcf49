using System;

namespace rqo240H {
	/// <summary>
	/// The CreditCardCharge wrapper (entity Gqa) bound to an operation context, in the form of the other wrappers
	/// (lMS): GKa from the entity becomes Bqa; fields go through Sk ("Name=value"), lines through AddItemLine and
	/// AddExpenseLine; x/K count the item and expense lines; Add, Get, Update, Delete send. lMy is the same wrapper over
	/// CreditCardCredit.
	/// </summary>
	internal class lMj : lSc, IDisposable {

		private GqD client = null;

		public lMj() {
			client = Create();
		}

		protected virtual GqD Create() {
			return new Gqa(this, this);
		}

		public lMj(llT settings) : this() {
			lSy.cU(settings, this);
		}

		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public int x() {
			return ((GqB)client.o[client.UfB()]).A().Count;
		}

		public int K() {
			return ((GqB)client.o[client.Ufd()]).A().Count;
		}

		public void AddItemLine(string itemName, string itemId, string quantity, string amount, string description) {
			Gql line = new Gql();
			if (!Ro.bo(itemName)) line.o.M(itemName);
			if (!Ro.bo(itemId)) line.o.i(itemId);
			if (!Ro.bo(quantity)) line.faf.b(quantity);
			if (!Ro.bo(amount)) line.fan.x(amount);
			if (!Ro.bo(description)) line.fak.gW(description);
			((GqB)client.o[client.UfB()]).T.Add(line);
		}

		public void AddExpenseLine(string accountName, string accountId, string amount, string memo) {
			GMM line = new GMM();
			if (!Ro.bo(accountName)) line.b(accountName);
			if (!Ro.bo(accountId)) line.V(accountId);
			if (!Ro.bo(amount)) line.p(amount);
			if (!Ro.bo(memo)) line.s(memo);
			((GqB)client.o[client.Ufd()]).T.Add(line);
		}

		public void SetCustomField(string name, string value) {
			try {
				client.J(name, value);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Add() {
			try {
				client.Zn();
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Get(string id) {
			try {
				client.XB(id);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Update() {
			try {
				client.ZW();
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Delete() {
			try {
				client.WG();
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public string Sk(string config) {
			try {
				return client.Hj(config);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public string Hq() {
			return client.M();
		}

		public string HX() {
			return client.K();
		}

		public void SB(string response) {
			try {
				client.Xd(response);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Sd(int mode) {
			try {
				client.y(mode);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void SP(string version) {
			try {
				client.XI(version);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}

		public void Sv(string connection) {
			try {
				client.hl(connection);
			} catch (GKa ex) {
				throw new Bqa(ex);
			}
		}
	}
}
