/*
 * Builds an lP request from the input through TY, bK and bQ in that order, then finishes it along
 * one of two branches; IG returns the matching rsb:info description for a credit card charge.
 */
namespace rqo150a {
  internal class Hnt : Hni, kqG {
    public void Jm(kOf input) {
      lP request = new lP();
      TY(input, request);
      bK(input, request);
      bQ(input, request);
      // When kry.Rl returns false for the writetofile value, the request is flagged
      // FullRequest=True and its qG result goes to vf; otherwise qc, bN and be finish it.
      bool writeToFile = !kry.Rl(input.px("writetofile"));
      if (!writeToFile) {
        request.qc();
        bN(input, request);
        be(input, request);
      }
      else {
        request.Qm("FullRequest=True");
        vf(input, request.qG());
      }
    }

    public string IG() {
      kGS builder = new kGS();
      builder.oH("<rsb:info" + 
      "             desc='Adds a Credit card charge in QuickBooks.'>");
      builder.oH("<input name='outputitem'         desc='The type of item to output. Unles" + 
      "s otherwise specified, each output item will be a transaction.' default='tran" + 
      "saction' values='transaction,lineitem,expenseitem'/>");
      builder.oH(HVl.ddk);
      builder.oH(HVl.H);
      builder.oH(HVl.K);
      builder.oH(y());
      builder.oH(Hni.l);
      builder.oH("</rsb:info>");
      string info = builder.ToString();
      return info;
    }

    /// <summary>
    /// Always returns zero.
    /// </summary>
    protected internal override int op() {
      int result = 0;
      return result;
    }
  }
}
