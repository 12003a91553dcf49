using System.Transactions;

namespace rqo240H {
  internal sealed class CreditMemoLineList : PricedItemLineList {
    internal CreditMemoLineList(object parent, string name, string groupName, string retName, string groupRetName, int access1, int access2, int access3) : base(parent, name, groupName, retName, groupRetName, access1, access2, access3) {
    }
    /// <summary>
    /// Credit memo lines set their own element names in CreditMemoLine, so the base copying of names is
    /// skipped here.
    /// </summary>
    public override void AddItem(string source) {
      if (T == null) T = new ItemList();
      T.Add(new CreditMemoLine(source));
    }
  }// CreditMemoLineList
}
