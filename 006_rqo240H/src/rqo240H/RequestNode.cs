using System.Collections;

namespace rqo240H {
	/// <summary>A node of the tree ObjectExecutorBase builds a request from: a list whose entries are its name, values and child nodes;
	/// Get(n) gets, Set(n, value) replaces, Size() counts.</summary>
	internal class RequestNode : ArrayList {
		public object Get(int index) {
			return this[index];
		}

		public void Set(int index, object value) {
			this[index] = value;
		}

		public int Size() {
			return Count;
		}
	}
}
