using System;

namespace rqo240H {
  /// <summary>
  /// An error with a code (such as "500") and a message; the operations' own errors.
  /// </summary>
  internal class Tc : Exception {
    private readonly string code;

    public Tc(string code, string message) : base(message) {
      this.code = code;
    }

    public Tc(string code, string message, Exception inner) : base(message, inner) {
      this.code = code;
    }
  }
}
