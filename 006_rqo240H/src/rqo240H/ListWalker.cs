using System.Collections;
using System.Collections.Generic;

namespace rqo240H {
  /// <summary>Walks a list (MoveNext/Current); foreach can walk it too.</summary>
  internal class ListWalker<T> : IEnumerator<T>, IEnumerable<T> {
    private readonly IEnumerator<T> e;

    public ListWalker(IEnumerable<T> items) {
      e = items.GetEnumerator();
    }

    public T Current { get { return e.Current; } }
    object IEnumerator.Current { get { return e.Current; } }
    public bool MoveNext() { return e.MoveNext(); }
    public void Reset() { e.Reset(); }
    public void Dispose() { e.Dispose(); }
    public IEnumerator<T> GetEnumerator() { return this; }
    IEnumerator IEnumerable.GetEnumerator() { return this; }
  }
}
