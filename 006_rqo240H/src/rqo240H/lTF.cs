using System.Collections;

namespace rqo240H {
  /// <summary>A list: h counts, p(n) gets, p(item, n) sets, r(n) removes item n.</summary>
  internal class lTF : ArrayList {
    public int h() {
      return Count;
    }

    public object p(int index) {
      return this[index];
    }

    public void p(object item, int index) {
      this[index] = item;
    }

    public object r(int index) {
      object item = this[index];
      RemoveAt(index);
      return item;
    }
  }
}
