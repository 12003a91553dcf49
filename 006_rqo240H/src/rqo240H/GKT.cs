namespace rqo240H
{
  /// <summary>
  /// An ItemReceipt transaction (written from its wrapper lZS and the readable qbXML model; the fields of the
  /// vendor transaction base Gqx, as the Bill Gqn): vendor, AP account, date, reference number, memo, total,
  /// the transaction it links to (gL), item and expense lines and linked transactions (i).
  /// </summary>
  internal sealed class GKT : Gqx
  {
    internal GZu fbx;

    public GKT(object component, object parent) : base(parent)
    {
      if (component is lZa)
      {
        this.events = (lZa) component;
      }
      this.BuildFields();
    }

    internal override string GetObjectName()
    {
      string result = "ItemReceipt";
      return result;
    }

    internal override int Ufd()
    {
      int result = 16;
      return result;
    }

    internal override int UfB()
    {
      int result = 18;
      return result;
    }

    protected internal override void BuildFields()
    {
      base.BuildFields();
      this.o = new GFZ[22];
      this.fieldCount = 22;
      base.t = new GPF(this, "", "Amount", "TotalAmount", 2, 2, 0);
      this.fbo = new GZV(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
      this.fbx = new GZu(this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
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
      this.o[9] = fbp;
      this.o[10] = E;
      this.o[11] = fbu;
      this.o[12] = ((GqV) this).V;
      this.o[13] = fbx;
      this.o[14] = fba;
      this.o[15] = this.fbt;
      this.o[16] = ((Gqh) this).V;
      this.o[17] = fbs;
      this.o[18] = base.j;
      this.o[19] = this.q;
      this.o[20] = ((GqV) this).w;
      this.o[21] = fbb;
    }

    /// <summary>
    /// No version check, so an item receipt can be changed at any request version.
    /// </summary>
    protected internal override void CheckUpdateSupported()
    {
    }

    public void gL(string value)
    {
      fbx.V(value);
    }

    public ItemList i()
    {
      ItemList result = fba.A();
      return result;
    }
  }
}
