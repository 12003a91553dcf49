using System;
using rqo240H;

namespace EvdeFen.ODBCU {
  /// <summary>
  /// The base of ItemAdd (written from its calls, in the form of the other operation bases such as CustomerExecutorBase), over the
  /// Item wrapper ItemWrapper: Initialize copies the inputs to the item (type, name, active flag, and description, price and
  /// account as SalesOrPurchase; only inputs that are given),
  /// the other members send the add, write its custom fields and write the added item as a row. Request logging is
  /// OperationBase's (r, b, cc).
  /// </summary>
  internal abstract class AbstractExecute : OperationBase {
    // The item types by the type input (ignoring case) and the element name each gives (Item<name>AddRq).
    private static readonly string[] Types = { "Group", "Inventory", "InventoryAssembly", "NonInventory", "OtherCharge", "SubTotal", "Payment", "SalesTax", "SalesTaxGroup", "Discount", "FixedAsset", "Receipt", "Service" };
    private static readonly string[] Kinds = { "Group", "Inventory", "InventoryAssembly", "NonInventory", "OtherCharge", "Subtotal", "Payment", "SalesTax", "SalesTaxGroup", "Discount", "FixedAsset", "Receipt", "Service" };

    protected internal void Initialize(OperationContext Row, ItemWrapper qbWriter) {
      int type = TextHelper.IndexOf(Types, Row.GetInput("type"));
      qbWriter.SetItemType(type < 0 ? "Service" : Kinds[type]);
      qbWriter.SetName(Row.GetInput("name"));
      if (!TextHelper.IsEmpty(Row.GetInput("isactive"))) {
        qbWriter.SetIsActive(InputParser.ToBoolean(Row.GetInput("isactive")));
      }
      string description = Row.GetInput("description"), price = Row.GetInput("price"), account = Row.GetInput("accountname");
      if (description != null || price != null || account != null) {
        qbWriter.SetSalesOrPurchase("<SalesOrPurchase>" + (description != null ? "<Desc>" + ExpandedXmlStreamParser.b(description) + "</Desc>" : "") + (price != null ? "<Price>" + ExpandedXmlStreamParser.b(price) + "</Price>" : "")
          + (account != null ? "<AccountRef><FullName>" + ExpandedXmlStreamParser.b(account) + "</FullName></AccountRef>" : "") + "</SalesOrPurchase>");
      }
    }

    protected internal void StartupSavePassThroughHeader(OperationContext Row, ItemWrapper qbWriter) {
      qbWriter.Add();
      ExchangeSteps.AfterExchange(qbWriter, Row, null);
    }

    /// <summary>The customfields input (CustomField elements of Name and Value) as DataExtAdd requests on the item.</summary>
    protected internal void EndAddWrite(OperationContext Row, ItemWrapper qbWriter) {
      SimpleList<string[]> fields = ParseNameValuePairs(Row.GetInput("customfields"), "CustomFields", "CustomField");
      for (int n = 0; n < fields.Size(); n++) {
        string[] field = fields.Get(n);
        string xml = string.Format("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n{1}", qbWriter.GetQBXMLVersion(), BuildDataExtRequest("Add", false, "Item", qbWriter.GetId(), "", field[0], field[1]));
        LogRequest(Row, "DataExtAdd", xml);
        LogResponse(Row, "DataExtAdd", SendRaw(Row, xml, qbWriter.GetConnectionString()));
      }
    }

    protected internal void SavePassthroughResults(OperationContext Row, ItemWrapper qbWriter) {
      Row.SetValue("id", qbWriter.GetId());
      Row.SetValue("name", qbWriter.GetName());
      Row.SetValue("fullname", qbWriter.GetFullName());
      Row.SetValue("type", qbWriter.GetItemType());
      Row.SetValue("isactive", qbWriter.GetIsActive() ? "true" : "false");
      Row.SetValue("editsequence", qbWriter.GetEditSequence());
      Row.SetValue("timecreated", qbWriter.GetTimeCreated());
      Row.SetValue("timemodified", qbWriter.GetTimeModified());
      Row.EndRow();
    }
  }
}
