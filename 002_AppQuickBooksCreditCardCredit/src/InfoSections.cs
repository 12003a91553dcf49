namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// Description fragments the operations put into their rsb:info text; their text is not in the tree.
  /// </summary>
  internal class InfoSections {
    internal static readonly string Header = "";
    internal static readonly string Inputs = "";
    internal static readonly string Outputs = "";
  }
}
