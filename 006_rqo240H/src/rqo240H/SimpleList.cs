using System.Collections.Generic;

namespace rqo240H {
  /// <summary>A list: i counts, Get(n) gives item n.</summary>
  internal class SimpleList<T> : List<T> {
    public int Size() {
      return Count;
    }

    public T Get(int index) {
      return this[index];
    }

    /// <summary>Contains for an item given as object (a name cast to object).</summary>
    public bool Contains(object item) {
      return item is T && base.Contains((T)item);
    }
  }
}
