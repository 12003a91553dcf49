using System.Collections.Generic;

namespace rqo240H {
  /// <summary>A list: i counts, K(n) gives item n.</summary>
  internal class lTq<T> : List<T> {
    public int i() {
      return Count;
    }

    public T K(int index) {
      return this[index];
    }
  }
}
