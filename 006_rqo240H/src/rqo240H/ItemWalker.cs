using System.Collections;

namespace rqo240H {
  /// <summary>Walks a collection: HasNext tells whether an item is left, Next gives it.</summary>
  internal class ItemWalker {
    private readonly IEnumerator e;
    private bool ready;
    private bool more;

    public ItemWalker(IEnumerable items) {
      e = items.GetEnumerator();
    }

    public bool HasNext() {
      if (!ready) {
        more = e.MoveNext();
        ready = true;
      }
      return more;
    }

    public object Next() {
      HasNext();
      ready = false;
      return e.Current;
    }
  }
}
