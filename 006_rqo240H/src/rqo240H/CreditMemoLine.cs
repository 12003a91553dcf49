/*
 * Priced item line for credit memos. Both constructors call V with the CreditMemoLine name, and
 * the string constructor also loads the source text and keeps it in W. InitializeFields sets the
 * four element names that CreditMemo passes to CreditMemoLineList.
 */
using System.Xml.XPath;

namespace rqo240H {
  internal sealed class CreditMemoLine : PricedItemLine {
    public CreditMemoLine() {
      V("CreditMemoLine", 1, 1, 2);
    }

    public CreditMemoLine(string source) {
      V("CreditMemoLine", 1, 1, 2);
      SetText(source);
      ((QbAggregateField)this).W = source;
    }

    protected override internal void InitializeFields() {
      base.InitializeFields();
      ((QbRefAggregateField)this).SetBaseName("CreditMemoLine");
      ((QbRefAggregateField)this).SetReferenceName("CreditMemoLineGroup");
      SetElementName("CreditMemoLineRet");
      SetExtraName("CreditMemoLineGroupRet");
    }
  }
}
