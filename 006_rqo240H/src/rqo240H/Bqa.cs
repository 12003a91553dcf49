using System;

namespace rqo240H {
  /// <summary>
  /// The error a component wrapper throws for a failed QuickBooks request (wraps GKa).
  /// </summary>
  internal class Bqa : Exception {
    public Bqa(GKa inner) : base(inner.Message, inner) {
    }
  }
}
