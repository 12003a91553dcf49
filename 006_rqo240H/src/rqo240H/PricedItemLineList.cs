using System.Transactions;

namespace rqo240H {
  internal class PricedItemLineList : LineList {
    internal PricedItemLineList(object parent, string name, string groupName, string retName, string groupRetName, int access1, int access2, int access3) : base(parent, name, groupName, retName, groupRetName, access1, access2, access3) {
    }
    /// <summary>
    /// Each new line takes this collection's line, group and ret element names, so it serializes
    /// under the same tags.
    /// </summary>
    public override void AddItem(string source) {
      if (T == null) T = new ItemList();
      T.Add(new PricedItemLine(source));

      ((QbRefAggregateField)(PricedItemLine)Bqi.y(T)).SetBaseName(i);
      ((PricedItemLine)Bqi.y(T)).SetElementName(S);
      ((QbRefAggregateField)(PricedItemLine)Bqi.y(T)).SetReferenceName(g);
      ((PricedItemLine)Bqi.y(T)).SetExtraName(c);
    }
  }// PricedItemLineList
}
