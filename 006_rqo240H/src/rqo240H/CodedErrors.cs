using System;

namespace rqo240H {
  /// <summary>
  /// Makes the coded errors the operations throw.
  /// </summary>
  internal static class CodedErrors {
    public static Exception Create(string code, string message) {
      return new OperationException(code, message);
    }

    public static Exception Create(string code, string message, params object[] args) {
      return new OperationException(code, string.Format(message, args));
    }
  }
}
