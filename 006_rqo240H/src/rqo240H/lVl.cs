using System.Collections;

namespace rqo240H {
	/// <summary>A node of the tree ObjectExecutorBase builds a request from: a list whose entries are its name, values and child nodes;
	/// i(n) gets, p(n, value) replaces, s() counts.</summary>
	internal class lVl : ArrayList {
		public object i(int index) {
			return this[index];
		}

		public void p(int index, object value) {
			this[index] = value;
		}

		public int s() {
			return Count;
		}
	}
}
