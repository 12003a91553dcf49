using System.Collections;

namespace rqo240H {
  /// <summary>A hash map: y puts, D gets (null when absent), A counts.</summary>
  internal class LookupTable : Hashtable {
    public object Put(object key, object value) {
      object old = this[key];
      this[key] = value;
      return old;
    }

    public object Get(object key) {
      return this[key];
    }

    public int Size() {
      return Count;
    }

    /// <summary>The keys, to walk.</summary>
    public ItemWalker WalkKeys() {
      return new ItemWalker(new ArrayList(Keys));
    }
  }
}
