using System;
using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// Description fragments the operations put into their rsb:info text (their text is not in the tree), and the
  /// base of the query operations: the driver's operation base (OperationBase).
  /// </summary>
  internal class InfoSections : OperationBase {
    internal static readonly string Header = "";
    internal static readonly string Inputs = "";
    internal static readonly string Outputs = "";
    internal static readonly string Y = "";
    internal static readonly new string p = "";
    internal static readonly string cyp = "";

    /// <summary>An error the operation raised itself (iG) goes on as it is; any other is left to the caller to wrap.</summary>
    internal static bool RethrowIfOwnError(Exception e) {
      if (e is OperationFailedException) throw e;
      return false;
    }
  }
}
