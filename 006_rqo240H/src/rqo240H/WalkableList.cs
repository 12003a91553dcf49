using System;
using System.Collections.Generic;

namespace rqo240H {
  /// <summary>A list: tY counts, Get(n) gives item n, J walks it, ToArray(type) copies it to an array.</summary>
  internal class WalkableList<T> : List<T> {
    public int Size() {
      return Count;
    }

    public T Get(int index) {
      return this[index];
    }

    public ListWalker<T> Walk() {
      return new ListWalker<T>(this);
    }

    public T[] ToArray(Type type) {
      return ToArray();
    }

    public T[] p() {
      return ToArray();
    }
  }
}
