namespace rqo240H
{
  /// <summary>
  /// An ItemReceipt transaction (written from its wrapper ItemReceiptWrapperBase and the readable qbXML model; the fields of the
  /// vendor transaction base VendorTxnBase, as the Bill Bill): vendor, AP account, date, reference number, memo, total,
  /// the transaction it links to (gL), item and expense lines and linked transactions (i).
  /// </summary>
  internal sealed class ItemReceipt : VendorTxnBase
  {
    internal StringField linkToTxnId;

    public ItemReceipt(object component, object parent) : base(parent)
    {
      if (component is ItemReceiptEvents)
      {
        this.events = (ItemReceiptEvents) component;
      }
      this.BuildFields();
    }

    internal override string GetObjectName()
    {
      string result = "ItemReceipt";
      return result;
    }

    internal override int GetAccountLinesIndex()
    {
      int result = 16;
      return result;
    }

    internal override int GetItemLinesIndex()
    {
      int result = 18;
      return result;
    }

    protected internal override void BuildFields()
    {
      base.BuildFields();
      this.fields = new QbField[22];
      this.fieldCount = 22;
      base.t = new AmountField(this, "", "Amount", "TotalAmount", 2, 2, 0);
      this.fbo = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
      this.linkToTxnId = new StringField(this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
      this.linkedTxns = new LinkedTxnList(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
      this.fields[0] = this.txnId;
      this.fields[1] = timeCreated;
      this.fields[2] = timeModified;
      this.fields[3] = editSequence;
      this.fields[4] = base.txnNumber;
      this.fields[5] = vendorRef;
      this.fields[6] = apAccountRef;
      this.fields[7] = fbo;
      this.fields[8] = base.t;
      this.fields[9] = refNumber;
      this.fields[10] = memo;
      this.fields[11] = currencyRef;
      this.fields[12] = ((TransactionBase) this).V;
      this.fields[13] = linkToTxnId;
      this.fields[14] = linkedTxns;
      this.fields[15] = this.clearExpenseLines;
      this.fields[16] = ((LineTransactionBase) this).expenseLines;
      this.fields[17] = clearItemLines;
      this.fields[18] = base.itemLines;
      this.fields[19] = this.tax1Total;
      this.fields[20] = ((TransactionBase) this).tax2Total;
      this.fields[21] = fbb;
    }

    /// <summary>
    /// No version check, so an item receipt can be changed at any request version.
    /// </summary>
    protected internal override void CheckUpdateSupported()
    {
    }

    public void gL(string value)
    {
      linkToTxnId.V(value);
    }

    public ItemList i()
    {
      ItemList result = linkedTxns.GetItems();
      return result;
    }
  }
}
