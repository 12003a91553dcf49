using System.Collections;

namespace rqo240H {
  /// <summary>A hash map: y puts, D gets (null when absent), A counts.</summary>
  internal class lVj : Hashtable {
    public object y(object key, object value) {
      object old = this[key];
      this[key] = value;
      return old;
    }

    public object D(object key) {
      return this[key];
    }

    public int A() {
      return Count;
    }

    /// <summary>The keys, to walk.</summary>
    public ItemWalker M() {
      return new ItemWalker(new ArrayList(Keys));
    }
  }
}
