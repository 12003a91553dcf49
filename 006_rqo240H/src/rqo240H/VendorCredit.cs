namespace rqo240H
{
  /// <summary>
  /// A VendorCredit transaction (written from its wrapper Guh and the readable qbXML model; the fields of
  /// the vendor transaction base Gqx, as the Bill Gqn): vendor, AP account, date, reference number, memo,
  /// credit amount, item and expense lines and linked transactions.
  /// </summary>
  internal sealed class VendorCredit : Gqx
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
      this.o = new GFZ[23];
      this.fieldCount = 23;
      base.t = new GPF(this, "", "Amount", "CreditAmount", 2, 2, 0);
      this.fba = new GZq(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
      this.o[0] = this.L;
      this.o[1] = fbn;
      this.o[2] = w;
      this.o[3] = a;
      this.o[4] = base.F;
      this.o[5] = fbv;
      this.o[6] = fbw;
      this.o[7] = fbo;
      this.o[8] = base.t;
      this.o[9] = fbu;
      this.o[10] = fbp;
      this.o[11] = E;
      this.o[12] = fbq;
      this.o[13] = fbr;
      this.o[14] = ((GqV) this).V;
      this.o[15] = fba;
      this.o[16] = this.fbt;
      this.o[17] = ((Gqh) this).V;
      this.o[18] = fbs;
      this.o[19] = base.j;
      this.o[20] = this.q;
      this.o[21] = ((GqV) this).w;
      this.o[22] = fbb;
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
