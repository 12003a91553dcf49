using System;
using rqo240H;

namespace EvdeFen.ODBCU {
  /// <summary>
  /// The base of ItemAdd (written from its calls, in the form of the other operation bases such as lFu): Initialize
  /// copies the inputs to the item (type, name, active flag, parent; only inputs that are given), the other members
  /// send the add, write its custom fields and write the added item as a row. Request logging is lSy's (r, b, cc).
  /// </summary>
  internal abstract class AbstractExecute : lSy {
    // The item types by the type input (ignoring case) and the element name each gives (Item<name>AddRq).
    private static readonly string[] Types = { "Group", "Inventory", "InventoryAssembly", "NonInventory", "OtherCharge", "SubTotal", "Payment", "SalesTax", "SalesTaxGroup", "Discount", "FixedAsset", "Receipt", "Service" };
    private static readonly string[] Kinds = { "Group", "Inventory", "InventoryAssembly", "NonInventory", "OtherCharge", "Subtotal", "Payment", "SalesTax", "SalesTaxGroup", "Discount", "FixedAsset", "Receipt", "Service" };

    protected internal void Initialize(llT Row, CreateQBWriter qbWriter) {
      int type = Ro.uq(Types, Row.Wo("type"));
      qbWriter.client.kind = type < 0 ? "Service" : Kinds[type];
      qbWriter.Sk("Name=" + Row.Wo("name"));
      if (!Ro.bo(Row.Wo("isactive"))) {
        qbWriter.client.isActiveField.F(GuD.b(Row.Wo("isactive")));
      }
      if (w(Row.Wo("parentname"))) {
        qbWriter.Sk("ParentName=" + Row.Wo("parentname"));
      }
      if (w(Row.Wo("parentid"))) {
        qbWriter.Sk("ParentId=" + Row.Wo("parentid"));
      }
    }

    protected internal void StartupSavePassThroughHeader(llT Row, CreateQBWriter qbWriter) {
      qbWriter.Add();
      lay.Ij(qbWriter, Row, null);
    }

    /// <summary>The customfields input (CustomField elements of Name and Value) as DataExtAdd requests on the item.</summary>
    protected internal void EndAddWrite(llT Row, CreateQBWriter qbWriter) {
      lTq<string[]> fields = ParseNameValuePairs(Row.Wo("customfields"), "CustomFields", "CustomField");
      for (int n = 0; n < fields.i(); n++) {
        string[] field = fields.K(n);
        string xml = string.Format("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n{1}", qbWriter.client.mO(), BuildDataExtRequest("Add", false, "Item", qbWriter.Sk("Id"), "", field[0], field[1]));
        r(Row, "DataExtAdd", xml);
        b(Row, "DataExtAdd", SendRaw(Row, xml, qbWriter.client.mN()));
      }
    }

    protected internal void SavePassthroughResults(llT Row, CreateQBWriter qbWriter) {
      Row.aZ("id", qbWriter.Sk("Id"));
      Row.aZ("name", qbWriter.Sk("Name"));
      Row.aZ("fullname", qbWriter.Sk("FullName"));
      Row.aZ("type", qbWriter.client.kind);
      Row.aZ("isactive", qbWriter.client.isActiveField.F() ? "true" : "false");
      Row.aZ("parentname", qbWriter.Sk("ParentName"));
      Row.aZ("parentid", qbWriter.Sk("ParentId"));
      Row.aZ("editsequence", qbWriter.Sk("EditSequence"));
      Row.aZ("timecreated", qbWriter.Sk("TimeCreated"));
      Row.aZ("timemodified", qbWriter.Sk("TimeModified"));
      Row.SY();
    }
  }
}
