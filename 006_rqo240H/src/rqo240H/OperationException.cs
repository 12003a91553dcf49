using System;

namespace rqo240H {
  /// <summary>
  /// An error with a code (such as "500") and a message; the operations' own errors.
  /// </summary>
  internal class OperationException : Exception {
    private readonly string code;

    public OperationException(string code, string message) : base(message) {
      this.code = code;
    }

    public OperationException(string code, string message, Exception inner) : base(message, inner) {
      this.code = code;
    }
  }
}
