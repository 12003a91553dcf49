/*
 * Adds the receivable fields (customer, AR account, PO number, terms and the pending flag) to the
 * sales transaction fields. It exposes getters and setters that each touch one of them. Names go
 * through FullName and ids through ListId on the reference fields.
 */
using System.Xml.XPath;

namespace rqo240H {
  internal abstract class ReceivableTxnBase : SalesTxnBase {
    internal ReferenceField arAccountRef;
    internal StringField poNumber;
    internal ReferenceField termsRef;
    internal BoolField isPending;

    public ReceivableTxnBase(object parent) : base(parent) {
    }

    protected override internal void BuildFields() {
      // Runs first so the sales fields exist; the customer reference L, declared in SalesTxnBase,
      // is created only here.
      base.BuildFields();
      // The customer reference uses access 0,1,2, unlike the 1,1,2 of the other editable
      // references here.
      L = new ReferenceField(this, "", "Customer", "CustomerRef", 0, 1, 2);
      arAccountRef = new ReferenceField(this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
      // PONumber is capped at 25 characters.
      poNumber = new StringField(this, "", "PONumber", "PONumber", 1, 1, 2,25);
      termsRef = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
      isPending = new BoolField(this,false, "IsPending", "IsPending", 1, 1, 2);
    }
    public string GetArAccountName() {
      string s = arAccountRef.GetFullName();
      return s;
    }
    public string GetArAccountId() {
      string s = arAccountRef.GetListId();
      return s;
    }
    public string GetPoNumber() {
      string s = poNumber.GetValue();
      return s;
    }
    /// <summary>
    /// GetTermsId and GetTermsName both read Terms, in the opposite order (F then A) to the ARAccount getters.
    /// </summary>
    public string GetTermsId() {
      string s = termsRef.GetListId();
      return s;
    }
    public string GetTermsName() {
      string s = termsRef.GetFullName();
      return s;
    }
    public bool IsPending() {
      bool b;
      b = isPending.GetValue();
      return b;
    }
    /// <summary>
    /// Setting a name or an id touches only that part of the reference; the other part is not
    /// cleared here.
    /// </summary>
    public void SetArAccountName(string value) {
      arAccountRef.SetFullName(value);
    }
    public void SetArAccountId(string value) {
      arAccountRef.SetListId(value);
    }
    public void u(string value) {
      poNumber.V(value);
    }
    public void SetTermsId(string value) {
      termsRef.SetListId(value);
    }
    public void SetTermsName(string value) {
      termsRef.SetFullName(value);
    }
    public void i(bool value) {
      isPending.M(value);
    }
  }
} 
