using System.Collections;

namespace rqo240H {
  /// <summary>A list: y(n) cuts it to n items, G(item, n) sets item n.</summary>
  internal class ItemList : ArrayList {
    public void y(int count) {
      RemoveRange(count, Count - count);
    }

    public void G(object item, int index) {
      this[index] = item;
    }
  }
}
