using System;
using System.Collections.Generic;

namespace rqo240H {
  /// <summary>A list: tY counts, ov(n) gives item n, J walks it, A(type) copies it to an array.</summary>
  internal class Wii<T> : List<T> {
    public int tY() {
      return Count;
    }

    public T ov(int index) {
      return this[index];
    }

    public lVG<T> J() {
      return new lVG<T>(this);
    }

    public T[] A(Type type) {
      return ToArray();
    }

    public T[] p() {
      return ToArray();
    }
  }
}
