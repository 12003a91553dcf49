using System;

namespace rqo240H {
  /// <summary>
  /// The error a component wrapper throws for a failed QuickBooks request (wraps ComponentException).
  /// </summary>
  internal class ComponentWrapperException : Exception {
    public ComponentWrapperException(ComponentException inner) : base(inner.Message, inner) {
    }
  }
}
