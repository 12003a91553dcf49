using System.Xml.XPath;

namespace rqo240H {
  internal abstract class CreditTxnBase : SalesTxnBase {
    internal ReferenceField arAccountRef;
    internal StringField poNumber;
    internal ReferenceField termsRef;
    internal BoolField isPending;

    public CreditTxnBase(object parent) : base(parent) {
    }

    protected override internal void BuildFields() {
      base.BuildFields();
      // Customer is the one required field (first access value 0) and fills the L slot the base
      // expects.
      L = new ReferenceField(this, "", "Customer", "CustomerRef", 0, 1, 2);
      arAccountRef = new ReferenceField(this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
      // PONumber is capped at 25 characters and hides the base W (RefNumber) within this class.
      poNumber = new StringField(this, "", "PONumber", "PONumber", 1, 1, 2,25);
      termsRef = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
      isPending = new BoolField(this,false, "IsPending", "IsPending", 1, 1, 2);
    }
    public string l() {
      string s = arAccountRef.A();
      return s;
    }
    public string G() {
      string s = arAccountRef.F();
      return s;
    }
    public string u() {
      string s = poNumber.r();
      return s;
    }
    /// <summary>
    /// T and V both read Terms, in the opposite order (F then A) to the ARAccount getters.
    /// </summary>
    public string T() {
      string s = termsRef.F();
      return s;
    }
    public string V() {
      string s = termsRef.A();
      return s;
    }
    public bool i() {
      bool b;
      b = isPending.F();
      return b;
    }
    public void l(string value) {
      arAccountRef.M(value);
    }
    public void G(string value) {
      arAccountRef.i(value);
    }
    public void u(string value) {
      poNumber.V(value);
    }
    public void T(string value) {
      termsRef.i(value);
    }
    public void V(string value) {
      termsRef.M(value);
    }
    public void i(bool value) {
      isPending.M(value);
    }
  }
} 
