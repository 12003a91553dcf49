using System.Collections;

namespace rqo240H {
  /// <summary>A list: Truncate(n) cuts it to n items, SetAt(item, n) sets item n.</summary>
  internal class ItemList : ArrayList {
    public void Truncate(int count) {
      RemoveRange(count, Count - count);
    }

    public void SetAt(object item, int index) {
      this[index] = item;
    }
  }
}
