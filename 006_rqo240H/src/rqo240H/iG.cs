using System;

namespace rqo240H {
  /// <summary>
  /// The one error type an operation lets out: it wraps the cause, keeping its message (and the
  /// code of a coded cause).
  /// </summary>
  internal class iG : Exception {
    public iG() {
    }

    public iG(string message) : base(message) {
    }

    public iG(Exception inner) : base(inner.Message, inner is iG && inner.InnerException != null ? inner.InnerException : inner) {
    }
  }
}
