namespace rqo240H
{
  /// <summary>
  /// A VendorCredit transaction (written from its wrapper Guh and the readable qbXML model; the fields of
  /// the vendor transaction base ReceiptBase, as the Bill Bill): vendor, AP account, date, reference number, memo,
  /// credit amount, item and expense lines and linked transactions.
  /// </summary>
  internal sealed class VendorCredit : ReceiptBase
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

    internal override int Ufd()
    {
      int result = 17;
      return result;
    }

    internal override int UfB()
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
      this.fba = new LinkedTxnList(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
      this.fields[0] = this.L;
      this.fields[1] = fbn;
      this.fields[2] = w;
      this.fields[3] = a;
      this.fields[4] = base.F;
      this.fields[5] = fbv;
      this.fields[6] = fbw;
      this.fields[7] = fbo;
      this.fields[8] = base.t;
      this.fields[9] = fbu;
      this.fields[10] = fbp;
      this.fields[11] = E;
      this.fields[12] = fbq;
      this.fields[13] = fbr;
      this.fields[14] = ((TransactionBase) this).V;
      this.fields[15] = fba;
      this.fields[16] = this.fbt;
      this.fields[17] = ((LineTransactionBase) this).V;
      this.fields[18] = fbs;
      this.fields[19] = base.j;
      this.fields[20] = this.q;
      this.fields[21] = ((TransactionBase) this).w;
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
