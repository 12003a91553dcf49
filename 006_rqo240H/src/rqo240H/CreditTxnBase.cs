using System.Xml.XPath;

namespace rqo240H {
  internal abstract class CreditTxnBase : SalesTxnBase {
    internal ReferenceField M;
    internal StringField W;
    internal ReferenceField j;
    internal BoolField k;

    public CreditTxnBase(object parent) : base(parent) {
    }

    protected override internal void BuildFields() {
      base.BuildFields();
      // Customer is the one required field (first access value 0) and fills the L slot the base
      // expects.
      L = new ReferenceField(this, "", "Customer", "CustomerRef", 0, 1, 2);
      M = new ReferenceField(this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
      // PONumber is capped at 25 characters and hides the base W (RefNumber) within this class.
      W = new StringField(this, "", "PONumber", "PONumber", 1, 1, 2,25);
      j = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
      k = new BoolField(this,false, "IsPending", "IsPending", 1, 1, 2);
    }
    public string l() {
      string s = M.A();
      return s;
    }
    public string G() {
      string s = M.F();
      return s;
    }
    public string u() {
      string s = W.r();
      return s;
    }
    /// <summary>
    /// T and V both read Terms, in the opposite order (F then A) to the ARAccount getters.
    /// </summary>
    public string T() {
      string s = j.F();
      return s;
    }
    public string V() {
      string s = j.A();
      return s;
    }
    public bool i() {
      bool b;
      b = k.F();
      return b;
    }
    public void l(string value) {
      M.M(value);
    }
    public void G(string value) {
      M.i(value);
    }
    public void u(string value) {
      W.V(value);
    }
    public void T(string value) {
      j.i(value);
    }
    public void V(string value) {
      j.M(value);
    }
    public void i(bool value) {
      k.M(value);
    }
  }
} 
