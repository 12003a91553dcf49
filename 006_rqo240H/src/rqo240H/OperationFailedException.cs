using System;

namespace rqo240H {
  /// <summary>
  /// The one error type an operation lets out: it wraps the cause, keeping its message (and the
  /// code of a coded cause).
  /// </summary>
  internal class OperationFailedException : Exception {
    public OperationFailedException() {
    }

    public OperationFailedException(string message) : base(message) {
    }

    public OperationFailedException(Exception inner) : base(inner.Message, inner is OperationFailedException && inner.InnerException != null ? inner.InnerException : inner) {
    }
  }
}
