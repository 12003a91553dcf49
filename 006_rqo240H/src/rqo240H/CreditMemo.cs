/*
 * Describes a credit memo transaction built on the receivable and sales bases. BuildFields lets
 * the bases create their shared fields, adds the totals, template, linked transactions and credit
 * memo lines, and places them all into a 43-slot field array by fixed index. GetItemLinesIndex
 * reports slot 34, where the line list sits, and Config reaches individual CreditMemoLine items by
 * index. CheckUpdateSupported rejects modifying when the QBXML version is below 3.0. Config
 * handles the per-line inventory, unit-of-measure and rate settings and passes every other name to
 * the base classes.
 */
using System.Xml.XPath;

namespace rqo240H {
  internal sealed class CreditMemo : ReceivableTxnBase {
    /// <summary>
    /// Line list placed in slot 34; Config casts each of its items to CreditMemoLine.
    /// </summary>
    internal CreditMemoLineList creditMemoLines;
    internal AmountField totalAmount;
    internal AmountField creditRemaining;
    public CreditMemo(object parent, object context) : base(context) {
      // Events are wired only when the parent is an lMx; BuildFields runs afterwards in either
      // case.
      if (parent is lMx) {
        events = (lMx)parent;
      }
      BuildFields();
    }

    internal override string GetObjectName() {
      string s;
      s = "CreditMemo";
      return s;
    }

    internal override int GetItemLinesIndex() {
      int i;
      // Must match the slot that holds creditMemoLines in BuildFields, so moving the list means
      // changing both.
      i = 34;
      return i;
    }

    internal override int GetAccountLinesIndex() {
      int i;
      // -1 is not a valid slot, because no account line list is among a credit memo's fields.
      i = -1;
      return i;
    }

    /// <summary>
    /// Slots are filled by index, not in order, so every index 0 to 42 must be assigned exactly
    /// once; 43 must match fieldCount.
    /// </summary>
    protected override internal void BuildFields() {
      // Runs first because it creates txnId, L, arAccountRef and the other inherited fields placed
      // below; without it those slots would hold null.
      base.BuildFields();
      ((QbxmlComponent)this).fields = new QbField[43];
      // Slots 33 and 38 both get a field named ExchangeRate: the decimal V and the string fbb,
      // both created in SalesTxnBase.
      fieldCount = 43;
      totalAmount = new AmountField(this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
      creditRemaining = new AmountField(this, "", "CreditRemaining", "CreditRemaining", 2, 2, 0);
      // Template reference, placed in slot 8 and given "3.0" through h below.
      t = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);
      linkedTxns = new LinkedTxnList(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
      // Credit memo lines are held in a CreditMemoLineList so each parsed line becomes a CreditMemoLine.
      creditMemoLines = new CreditMemoLineList(this, "CreditMemoLine", "CreditMemoLineGroup", "CreditMemoLineRet","CreditMemoLineGroupRet", 1, 1, 2);
      t.h("3.0");
      ((QbxmlComponent)this).fields[0] = txnId;
      ((QbxmlComponent)this).fields[1] = timeCreated;
      ((QbxmlComponent)this).fields[2] = timeModified;
      ((QbxmlComponent)this).fields[3] = editSequence;
      ((QbxmlComponent)this).fields[4] = txnNumber;
      ((QbxmlComponent)this).fields[5] = L;
      ((QbxmlComponent)this).fields[7] = arAccountRef;
      ((QbxmlComponent)this).fields[10] = ((SalesTxnBase)this).refNumber;
      ((QbxmlComponent)this).fields[9] = txnDate;
      ((QbxmlComponent)this).fields[19] = shipDate;
      ((QbxmlComponent)this).fields[16] = dueDate;
      ((QbxmlComponent)this).fields[34] = creditMemoLines;
      ((QbxmlComponent)this).fields[12] = base.shipAddress;
      ((QbxmlComponent)this).fields[11] = billAddress;
      ((QbxmlComponent)this).fields[20] = shipMethodRef;
      ((QbxmlComponent)this).fields[21] = subtotal;
      ((QbxmlComponent)this).fields[22] = itemSalesTaxRef;
      ((QbxmlComponent)this).fields[24] = ((SalesTxnBase)this).salesTaxTotal;
      ((QbxmlComponent)this).fields[25] = totalAmount;
      ((QbxmlComponent)this).fields[26] = memo;
      ((QbxmlComponent)this).fields[27] = customerMsgRef;
      ((QbxmlComponent)this).fields[28] = isToBePrinted;
      ((QbxmlComponent)this).fields[29] = base.isToBeEmailed;
      ((QbxmlComponent)this).fields[30] = isTaxIncluded;
      ((QbxmlComponent)this).fields[17] = salesRepRef;
      ((QbxmlComponent)this).fields[13] = isPending;
      ((QbxmlComponent)this).fields[14] = poNumber;
      ((QbxmlComponent)this).fields[15] = termsRef;
      ((QbxmlComponent)this).fields[31] = customerSalesTaxCodeRef;
      ((QbxmlComponent)this).fields[32] = other;
      ((QbxmlComponent)this).fields[23] = salesTaxPercentage;
      ((QbxmlComponent)this).fields[18] = fob;
      ((QbxmlComponent)this).fields[6] = classRef;
      ((QbxmlComponent)this).fields[35] = linkedTxns;
      ((QbxmlComponent)this).fields[36] = ((TransactionBase)this).tax1Total;
      ((QbxmlComponent)this).fields[37] = tax2Total;
      ((QbxmlComponent)this).fields[38] = fbb;
      ((QbxmlComponent)this).fields[8] = t;
      ((QbxmlComponent)this).fields[39] = creditRemaining;
      ((QbxmlComponent)this).fields[40] = currencyRef;
      ((QbxmlComponent)this).fields[41] = billAddressBlock;
      ((QbxmlComponent)this).fields[42] = shipAddressBlock;
      ((QbxmlComponent)this).fields[33] = ((TransactionBase)this).V;
    }
    public string GetTotalAmount() {
      string s = totalAmount.GetValue();
      return s;
    }
    /// <summary>
    /// Overrides the base line getter so it returns the credit memo lines.
    /// </summary>
    public override ItemList UfP() {
      ItemList u = creditMemoLines.GetItems();
      return u;
    }
    public ItemList b() {
      ItemList u = linkedTxns.GetItems();
      return u;
    }
    protected override internal void CheckUpdateSupported() {
      // Versions below 3.0 raise QbxmlException 752 with the message below.
      if (!((QbxmlSession)this).IsVersionAtLeast("3.0"))
        throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Credit Memos.");
    }
    protected override internal string Config(ConfigLine field) {
      string sValue = "";
      int count;
      // Each LineItems name uses field.GetIndex() to pick the line. A write stores the value on
      // that line, and a read returns the line's current value. ResetRate and ResetRatePercent act
      // only on a read: they clear the line's rate or rate percent and leave the result empty. A
      // write of those two names is not handled by them.
      if (field.IsNamed("LineItems.InventorySiteId")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).XE(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).Ufo(); 
      }
      else if (field.IsNamed("LineItems.InventorySiteName")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).XH(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).Ufa(); 
      }
      else if (field.IsNamed("LineItems.InventorySiteLocationId")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((ItemLine)(CreditMemoLine)creditMemoLines.GetItems()[count]).D(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).GetInventorySiteLocationId(); 
      }
      else if (field.IsNamed("LineItems.InventorySiteLocationName")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).p(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).GetInventorySiteLocationName(); 
      }
      else if (field.IsNamed("LineItems.SerialNumber")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).An(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).iE(); 
      }
      else if (field.IsNamed("LineItems.LotNumber")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).Ap(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).iW(); 
      }
      else if (field.IsNamed("LineItems.OverrideUOMSetName")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).SetOverrideUOMSetName(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).GetOverrideUOMSetName(); 
      }
      else if (field.IsNamed("LineItems.OverrideUOMSetId")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).SetOverrideUOMSetId(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).GetOverrideUOMSetId(); 
      }
      else if (field.IsNamed("LineItems.ResetRate") && field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[field.GetIndex()]).ClearRate(); 
      else if (field.IsNamed("LineItems.ResetRatePercent") && field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[field.GetIndex()]).ClearRatePercent(); 
      else if (field.IsNamed("LineItems.Rate")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).SetRate(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).GetRate(); 
      }
      else if (field.IsNamed("LineItems.RatePercent")) {
        count = field.GetIndex();
        if (!field.IsRead()) ((CreditMemoLine)creditMemoLines.GetItems()[count]).SetRatePercent(field.GetValue());
        else sValue = ((CreditMemoLine)creditMemoLines.GetItems()[count]).GetRatePercent(); 
      }

      else sValue = base.Config(field);
      // Stays empty unless a read branch or base.Config set it.
      return sValue;
    }
  }
} 
