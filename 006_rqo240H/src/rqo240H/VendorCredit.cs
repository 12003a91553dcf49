namespace rqo240H
{
  /// <summary>
  /// A VendorCredit transaction (written from its wrapper VendorCreditWrapper and the readable qbXML model; the fields of
  /// the vendor transaction base VendorTxnBase, as the Bill Bill): vendor, AP account, date, reference number, memo,
  /// credit amount, item and expense lines and linked transactions.
  /// </summary>
  internal sealed class VendorCredit : VendorTxnBase
  {
    public VendorCredit(object component, object parent) : base(parent)
    {
      this.BuildFields();
    }

    internal override string GetObjectName()
    {
      string result = "VendorCredit";
      return result;
    }

    internal override int GetAccountLinesIndex()
    {
      int result = 17;
      return result;
    }

    internal override int GetItemLinesIndex()
    {
      int result = 19;
      return result;
    }

    protected internal override void BuildFields()
    {
      base.BuildFields();
      this.fields = new QbField[23];
      this.fieldCount = 23;
      base.t = new AmountField(this, "", "Amount", "CreditAmount", 2, 2, 0);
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
      this.fields[9] = currencyRef;
      this.fields[10] = refNumber;
      this.fields[11] = memo;
      this.fields[12] = isTaxIncluded;
      this.fields[13] = salesTaxCodeRef;
      this.fields[14] = ((TransactionBase) this).V;
      this.fields[15] = linkedTxns;
      this.fields[16] = this.clearExpenseLines;
      this.fields[17] = ((LineTransactionBase) this).expenseLines;
      this.fields[18] = clearItemLines;
      this.fields[19] = base.itemLines;
      this.fields[20] = this.tax1Total;
      this.fields[21] = ((TransactionBase) this).tax2Total;
      this.fields[22] = fbb;
    }

    protected internal override void CheckUpdateSupported()
    {
      if (!((QbxmlSession) this).IsVersionAtLeast("8.0"))
      {
        throw new QbxmlException(752, "QBXMLVersion must be 8.0 or higher to modify Vendor Credits.");
      }
    }
  }
}
