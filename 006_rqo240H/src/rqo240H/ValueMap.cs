using System.Collections.Generic;

namespace rqo240H {
  /// <summary>A map: l(key) gets (default when absent), l(key, value) puts, h counts, T walks the keys.</summary>
  internal class ValueMap<K, V> : Dictionary<K, V> {
    public V Get(K key) {
      V value;
      TryGetValue(key, out value);
      return value;
    }

    public void Set(K key, V value) {
      this[key] = value;
    }

    public int Size() {
      return Count;
    }

    public ItemWalker WalkKeys() {
      return new ItemWalker(new List<K>(Keys));
    }
  }
}
