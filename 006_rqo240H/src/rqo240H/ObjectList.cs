using System.Collections;

namespace rqo240H {
  /// <summary>A list: h counts, p(n) and r(n) get, p(item, n) sets.</summary>
  internal class ObjectList : ArrayList {
    public int Size() {
      return Count;
    }

    public object Get(int index) {
      return this[index];
    }

    public void Set(object item, int index) {
      this[index] = item;
    }

    public object r(int index) {
      return this[index];
    }
  }
}
