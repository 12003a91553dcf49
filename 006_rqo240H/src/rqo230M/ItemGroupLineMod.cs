/*
 * Builds and reads one modify element for a group of transaction lines, in one of seven kinds
 * chosen by an integer group type from 0 to 6. Calling i sets the kind and renames the nested line
 * collection A to match. S writes the opening tag, TxnLineID, group reference, quantity, unit of
 * measure and the converted lines, then the closing tag. o reads a returned element into the
 * fields, works out the kind from the root name, and only then lets A load the same document. rf
 * serves per-line inventory, serial, lot and part columns by line index. sNJ holds a six-field
 * linked transaction record.
 */
using System;
using rqo230M;
#pragma warning disable CS1591
namespace rqo230M {
internal sealed class sNO : sAQ {
public sNO(object source, object parent) : base(parent) { am(); }

internal sHm s;
internal sHO T;
internal sYz A;
internal int ffa = 0;
internal string ffb = "";
internal string ffc = "";
internal bool ffd = false;
internal string y = "";
internal string ffe = "";

/// <summary>
/// Creates the three child elements and resets the scalar fields. A starts with the ItemLine names,
/// which stay in place until i picks another kind.
/// </summary>
protected internal override void ac() {
  T = new sHO((object)this, "", "Quantity", "Quantity", 1, 1, 2);
  this.s = new sHm(this, "", "ItemGroupRef", "ItemGroupRef", 1, 1, 2);
  this.A = new sYz(this, "ItemLine", "ItemLineGroup", "ItemLineRet", "ItemLineGroupRet", 1, 1, 2);
  this.ffd = false;
  this.ffa = 0;
  this.ffc = "";
  this.ffb = "";
  this.y = "";
  this.ffe = "";
}

/// <summary>
/// All five of these overrides return an empty string, so the base class gets no text from this
/// element through them.
/// </summary>
internal override string ay() {
  string result = "";
  return result;
}

internal override string aW() {
  string result = "";
  return result;
}

internal override string aV() {
  string result = "";
  return result;
}

internal override string aG() {
  string result = "";
  return result;
}

internal override string aB() {
  string result = "";
  return result;
}

public void K(string value) { s.H(value); }
public void q(string value) { s.M(value); }
public void P(string value) { T.x(value); }
/// <summary>
/// S writes ffb verbatim between TxnLineID tags, so it appears in every output, even when it is
/// empty.
/// </summary>
public void n(string value) { ffb = value; }
public void F(string value) { ffc = value; }
/// <summary>
/// Only values 0 to 6 pass; 7 or -1 throws sNc with code 104 before ffa changes. The switch renames
/// A's single and returned line elements, so i(3) gives InvoiceLine and InvoiceLineRet, and 0 falls
/// to the ItemLine default.
/// </summary>
public void i(int groupType) {
  bool valid = groupType >= 0 && groupType < 7;
  if (!valid) {
    throw new sNc(104, "Invalid value for GroupType.");
  }

  ffa = groupType;
  switch (ffa) {
  case 4:
    this.A.U("PurchaseOrderLineRet");
    this.A.A("PurchaseOrderLine");
    break;

  case 2:
    this.A.U("EstimateLineRet");
    this.A.A("EstimateLine");
    break;

  case 5:
    this.A.U("SalesOrderLineRet");
    this.A.A("SalesOrderLine");
    break;

  case 6:
    this.A.U("SalesReceiptLineRet");
    this.A.A("SalesReceiptLine");
    break;

  case 3:
    this.A.U("InvoiceLineRet");
    this.A.A("InvoiceLine");
    break;

  case 1:
    this.A.U("CreditMemoLineRet");
    this.A.A("CreditMemoLine");
    break;

  default:
    this.A.U("ItemLineRet");
    this.A.A("ItemLine");
    break;
  }
}

/// <summary>
/// S emits UnitOfMeasure only when this value is non-empty.
/// </summary>
public void l(string value) { ffe = value; }
public string H() { string result = this.s.H(); return result; }
public string M() { string result = this.s.M(); return result; }
public string i() { string result = ffb; return result; }
public int g() { int result = ffa; return result; }
public bool C() { bool result = ffd; return result; }
/// <summary>
/// y is set only by o, from a TotalAmount child; no setter writes it.
/// </summary>
public string l() { string result = y; return result; }
/// <summary>
/// Returns A's line list, the same list that rf indexes by column position.
/// </summary>
public szd Y() { szd result = this.A.g(); return result; }
/// <summary>
/// OpenTag and CloseTag switch on the same values and must stay paired, or S produces mismatched
/// tags. For example, type 6 gives SalesReceiptLineGroupMod on both sides.
/// </summary>
private string OpenTag() {
  string result;
  switch (g()) {
  case 4:
    result = "<PurchaseOrderLineGroupMod>";
    break;

  case 2:
    result = "<EstimateLineGroupMod>";
    break;

  case 5:
    result = "<SalesOrderLineGroupMod>";
    break;

  case 6:
    result = "<SalesReceiptLineGroupMod>";
    break;

  case 3:
    result = "<InvoiceLineGroupMod>";
    break;

  case 1:
    result = "<CreditMemoLineGroupMod>";
    break;

  default:
    result = "<ItemGroupLineMod>";
    break;
  }

  return result;
}

private string CloseTag() {
  string result;
  switch (g()) {
  case 4:
    result = "</PurchaseOrderLineGroupMod>";
    break;

  case 2:
    result = "</EstimateLineGroupMod>";
    break;

  case 5:
    result = "</SalesOrderLineGroupMod>";
    break;

  case 6:
    result = "</SalesReceiptLineGroupMod>";
    break;

  case 3:
    result = "</InvoiceLineGroupMod>";
    break;

  case 1:
    result = "</CreditMemoLineGroupMod>";
    break;

  default:
    result = "</ItemGroupLineMod>";
    break;
  }

  return result;
}

/// <summary>
/// The steps are appended in a fixed order: tag, TxnLineID, group reference, quantity, unit, lines,
/// closing tag.
/// </summary>
public string S() {
  string result = "";
  result += OpenTag();
  result = result + "<TxnLineID>" + ffb + "</TxnLineID>";
  result += this.s.zE();
  // The flag is the negation, so the quantity is written when T.zQ() is true or T.ewh is set.
  bool flag = !T.zQ() && !T.ewh;
  if (!flag) {
    result += T.zE();
  }

  flag = ffe.Length > 0;
  if (flag) {
    result = result + "<UnitOfMeasure>" + ffe + "</UnitOfMeasure>";
  }

  // When A.zQ() holds, A's lines are written out and wrapped in a Dummy root so that the fragment
  // parses as one document. A new collection for the current kind, built with a Mod-suffixed name,
  // then reads that document and writes the lines.
  flag = this.A.zQ();
  if (flag) {
    sNP document = new sNP();
    document.Ij(true);
    document.dh("<Dummy>" + this.A.Bx(1) + "</Dummy>");
    switch (g()) {
    case 4:
      sNl purchaseOrderLines = new sNl(this, "PurchaseOrderLine", "", "PurchaseOrderLineMod", "", 1, 1, 2);
      purchaseOrderLines.F(document);
      result += purchaseOrderLines.Bx(1);
      break;

    case 2:
      sYc estimateLines = new sYc(this, "EstimateLine", "", "EstimateLineMod", "", 1, 1, 2);
      estimateLines.F(document);
      result += estimateLines.Bx(1);
      break;

    case 5:
      sNd salesOrderLines = new sNd(this, "SalesOrderLine", "", "SalesOrderLineMod", "", 1, 1, 2);
      salesOrderLines.F(document);
      result += salesOrderLines.Bx(1);
      break;

    case 6:
      // The sales receipt, invoice and credit memo kinds all use sft and differ only in the
      // element names passed in.
      sft salesReceiptLines = new sft(this, "SalesReceiptLine", "", "SalesReceiptLineMod", "", 1, 1, 2);
      salesReceiptLines.F(document);
      result += salesReceiptLines.Bx(1);
      break;

    case 3:
      sft invoiceLines = new sft(this, "InvoiceLine", "", "InvoiceLineMod", "", 1, 1, 2);
      invoiceLines.F(document);
      result += invoiceLines.Bx(1);
      break;

    case 1:
      sft creditMemoLines = new sft(this, "CreditMemoLine", "", "CreditMemoLineMod", "", 1, 1, 2);
      creditMemoLines.F(document);
      result += creditMemoLines.Bx(1);
      break;

    default:
      // Types 0, and any value the switch does not match, fall here to the plain ItemLine
      // collection.
      sHI itemLines = new sHI(this, "ItemLine", "", "ItemLineMod", "", 1, 1, 2);
      itemLines.F(document);
      result += itemLines.Bx(1);
      break;
    }
  }

  result += this.CloseTag();
  return result;
}

/// <summary>
/// Parses the XML and selects the first element as the root. Each child is matched by exact,
/// case-sensitive name, and children with any other name are ignored.
/// </summary>
public void o(string xml) {
  sNP document = new sNP();
  document.Ij(true);
  document.dh(xml);
  document.po("/[1]");
  RIH root = document.G;
  string rootName = root.A();
  szd children = root.rg();
  int index = 0;
  while (index < children.Count) {
    RIH child = (RIH)children[index];
    string name = child.A();
    bool matches = name.Equals("TxnLineID");
    if (matches) {
      this.n(child.rx());
    }
    else {
      matches = name.Equals("Quantity");
      if (matches) {
        this.T.Iy(child.rx());
      }
      else {
        matches = name.Equals("UnitOfMeasure");
        if (matches) {
          this.ffe = child.rx();
        }
        else {
          matches = name.Equals("TotalAmount");
          if (matches) {
            this.y = child.rx();
          }
          else {
            matches = name.Equals("Desc");
            if (matches) {
              this.F(child.rx());
            }
            else {
              matches = name.Equals("ItemGroupRef");
              if (matches) {
                // Unlike the other children, the group reference receives the child's markup from
                // the document rather than only its text.
                this.s.Iy(document.v(child));
              }
            }
          }
        }
      }
    }

    index++;
  }

  // This call follows the loop, so it comes after any Quantity child has been loaded into T.
  this.T.D(false);
  // The root name is tested by ordinal prefix, so InvoiceLineGroupRet gives type 3 and an
  // unmatched name gives 0. None of the six prefixes starts another, so the order of the tests
  // does not change the outcome.
  bool isGroup = rootName.StartsWith("PurchaseOrderLineGroup", System.StringComparison.Ordinal);
  if (isGroup) {
    this.i(4);
  }
  else {
    isGroup = rootName.StartsWith("EstimateLineGroup", System.StringComparison.Ordinal);
    if (isGroup) {
      this.i(2);
    }
    else {
      isGroup = rootName.StartsWith("SalesOrderLineGroup", System.StringComparison.Ordinal);
      if (isGroup) {
        this.i(5);
      }
      else {
        isGroup = rootName.StartsWith("SalesReceiptLineGroup", System.StringComparison.Ordinal);
        if (isGroup) {
          this.i(6);
        }
        else {
          isGroup = rootName.StartsWith("InvoiceLineGroup", System.StringComparison.Ordinal);
          if (isGroup) {
            this.i(3);
          }
          else {
            isGroup = rootName.StartsWith("CreditMemoLineGroup", System.StringComparison.Ordinal);
            if (isGroup) {
              this.i(1);
            }
            else {
              this.i(0);
            }
          }
        }
      }
    }
  }

  // A reads the document only after i has renamed it for the detected kind.
  this.A.F(document);
}

/// <summary>
/// Dispatches on the column name. For the site, location, serial and lot columns, the index from
/// column.P() is first checked against A's line count. An out-of-range index returns an empty
/// string, so index 3 with three lines yields "". When column.T() is true, the line's value is
/// returned. Otherwise column.q() is passed to the line's matching method, and the result is empty.
/// </summary>
protected internal override string rf(cPU column) {
  string result;
  bool flag = column.T("LineItems.InvoicedAmount") && column.T();
  if (flag) {
    // This branch indexes A's lines without the range check used in the other branches.
    result = ((sYd)this.A.g()[column.P()]).w();
  }
  else {
    flag = column.T("ItemLineInventorySiteName") || column.T("LineItems.InventorySiteName");
    if (flag) {
      int index = column.P();
      flag = index >= 0 && index < this.A.g().Count;
      if (!flag) {
        result = "";
      }
      else {
        sAA line = (sAA)this.A.g()[index];
        flag = column.T();
        if (flag) {
          result = line.zp();
        }
        else {
          line.Ir(column.q());
          result = "";
        }
      }
    }
    else {
      flag = column.T("ItemLineInventorySiteId") || column.T("LineItems.InventorySiteId");
      if (flag) {
        int index = column.P();
        flag = index >= 0 && index < this.A.g().Count;
        if (!flag) {
          result = "";
        }
        else {
          sAA line = (sAA)this.A.g()[index];
          flag = column.T();
          if (flag) {
            result = line.zB();
          }
          else {
            line.IJ(column.q());
            result = "";
          }
        }
      }
      else {
        flag = column.T("ItemLineInventorySiteLocationName") || column.T("LineItems.InventorySiteLocationName");
        if (flag) {
          int index = column.P();
          flag = index >= 0 && index < this.A.g().Count;
          if (!flag) {
            result = "";
          }
          else {
            sAA line = (sAA)this.A.g()[index];
            flag = column.T();
            if (flag) {
              result = line.e();
            }
            else {
              line.x(column.q());
              result = "";
            }
          }
        }
        else {
          flag = column.T("ItemLineInventorySiteLocationId") || column.T("LineItems.InventorySiteLocationId");
          if (flag) {
            int index = column.P();
            flag = index >= 0 && index < this.A.g().Count;
            if (!flag) {
              result = "";
            }
            else {
              sAA line = (sAA)this.A.g()[index];
              flag = column.T();
              if (flag) {
                result = line.v();
              }
              else {
                line.i(column.q());
                result = "";
              }
            }
          }
          else {
            flag = column.T("ItemLineSerialNumber") || column.T("LineItems.SerialNumber");
            if (flag) {
              int index = column.P();
              flag = index >= 0 && index < this.A.g().Count;
              if (!flag) {
                result = "";
              }
              else {
                sAA line = (sAA)this.A.g()[index];
                flag = column.T();
                if (flag) {
                  result = line.op();
                }
                else {
                  line.hg(column.q());
                  result = "";
                }
              }
            }
            else {
              flag = column.T("ItemLineLotNumber") || column.T("LineItems.LotNumber");
              if (flag) {
                int index = column.P();
                flag = index >= 0 && index < this.A.g().Count;
                if (!flag) {
                  result = "";
                }
                else {
                  sAA line = (sAA)this.A.g()[index];
                  flag = column.T();
                  if (flag) {
                    result = line.@or();
                  }
                  else {
                    line.hj(column.q());
                    result = "";
                  }
                }
              }
              else {
                // The part number and received quantity are handled only when column.T() is true.
                // In that case they are read through an sNV built from the line's zh() value.
                flag = (column.T("ItemLinePartNumber") || column.T("LineItems.PartNumber")) && column.T();
                if (flag) {
                  int index = column.P();
                  flag = index >= 0 && index < this.A.g().Count;
                  if (!flag) {
                    result = "";
                  }
                  else {
                    sNV details = new sNV(((sAA)this.A.g()[index]).zh());
                    result = details.i();
                  }
                }
                else {
                  flag = (column.T("ItemLineReceivedQuantity") || column.T("LineItems.ReceivedQuantity")) && column.T();
                  if (flag) {
                    int index = column.P();
                    flag = index >= 0 && index < this.A.g().Count;
                    if (!flag) {
                      result = "";
                    }
                    else {
                      sNV details = new sNV(((sAA)this.A.g()[index]).zh());
                      result = details.H();
                    }
                  }
                  else {
                    // Any column not matched above falls through to the base class.
                    result = base.rf(column);
                  }
                }
              }
            }
          }
        }
      }
    }
  }

  return result;
}

}

/// <summary>
/// A linked transaction record with six fields, set up by zO and read back through the one-letter
/// getters.
/// </summary>
internal sealed class sNJ : sAP, ICloneable {
public sNJ() { this.fs("LinkedTxn", 1, 1, 2); }
/// <summary>
/// Registers the element name before Iy loads the XML, in the same way as the parameterless
/// constructor.
/// </summary>
public sNJ(string xml) {
  this.fs("LinkedTxn", 1, 1, 2);
  this.Iy(xml);
}

/// <summary>
/// MemberwiseClone copies only references, so the copy and the original share the same six field
/// objects and the same base.Q array.
/// </summary>
public object Clone() { object copy = MemberwiseClone(); return copy; }

/// <summary>
/// Creates the six fields and stores them in base.Q in a fixed order: TxnID, TxnType, TxnDate,
/// RefNumber, LinkType, Amount. A counts the registered entries.
/// </summary>
protected internal override void zO() {
  base.zO();
  Q = new sXY((object)null, "", "TxnId", "TxnID", 2, 2, 0);
  E = new sXY((object)null, "", "TxnType", "TxnType", 2, 2, 0);
  C = new sXH((object)null, "", "TxnDate", "TxnDate", 2, 2, 0);
  X = new sXY((object)null, "", "RefNumber", "RefNumber", 2, 2, 0);
  f = new sXY((object)null, "", "LinkType", "LinkType", 2, 2, 0);
  this.O = new sXb((object)null, "", "Amount", "Amount", 2, 2, 0);
  this.A = 0;
  base.Q = new sAt[6];
  sAt[] fields1 = base.Q;
  int index;
  // The post-increment places each field at the old value of A, so A goes from 0 to 6 and ends
  // equal to the array length.
  this.A = (index = this.A) + 1;
  fields1[index] = Q;
  sAt[] fields2 = base.Q;
  this.A = (index = this.A) + 1;
  fields2[index] = E;
  sAt[] fields3 = base.Q;
  this.A = (index = this.A) + 1;
  fields3[index] = C;
  sAt[] fields4 = base.Q;
  this.A = (index = this.A) + 1;
  fields4[index] = X;
  sAt[] fields5 = base.Q;
  this.A = (index = this.A) + 1;
  fields5[index] = f;
  sAt[] fields6 = base.Q;
  this.A = (index = this.A) + 1;
  fields6[index] = this.O;
}

/// <summary>
/// Each getter returns the g() text of its matching field, for example Q for the transaction ID and
/// O for the amount.
/// </summary>
public string g() { string value = Q.g(); return value; }
public string R() { string value = E.g(); return value; }
public string b() { string value = C.g(); return value; }
public string e() { string value = X.g(); return value; }
public string l() { string value = f.g(); return value; }
public string P() { string value = this.O.g(); return value; }
internal sXY Q;
internal sXY E;
internal sXH C;
internal sXY X;
internal sXY f;
internal sXb O;
}

}
