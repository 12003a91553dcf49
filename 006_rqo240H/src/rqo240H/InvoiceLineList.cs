namespace rqo240H {
  /// <summary>The invoice line list (InvoiceLine/InvoiceLineGroup); each line parsed becomes an InvoiceLine.</summary>
  internal sealed class InvoiceLineList : PricedItemLineList {
    internal InvoiceLineList(object parent, string name, string groupName, string retName, string groupRetName, int access1, int access2, int access3) : base(parent, name, groupName, retName, groupRetName, access1, access2, access3) {
    }
    /// <summary>
    /// Invoice lines set their own element names in InvoiceLine, so the base copying of names is skipped here.
    /// </summary>
    public override void AddItem(string source) {
      if (T == null) T = new ItemList();
      T.Add(new InvoiceLine(source));
    }
  }
}
