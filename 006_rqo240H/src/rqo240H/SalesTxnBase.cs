using System.Xml.XPath;

namespace rqo240H {
  /// <summary>
  /// Shared header and total fields for sales transactions; subclasses must assign L (the customer)
  /// because this ZP never does.
  /// </summary>
  internal abstract class SalesTxnBase : LineTransactionBase {
    internal StringField H;
    internal NumberField fcv;
    internal StringField fcw;
    internal StringField R;
    internal StringField E;
    internal ReferenceField L;
    internal StringField W;
    internal DateField fcx;
    internal DateField g;
    internal DateField N;
    internal AddressField b;
    internal AddressField m;
    internal ReferenceField f;
    internal AmountField fcy;
    internal ReferenceField fcz;
    internal AmountField j;
    internal StringField o;
    internal ReferenceField fda;
    internal BoolField a;
    internal ReferenceField fdb;
    internal ReferenceField fdc;
    internal DecimalField fdd;
    internal StringField fde;
    internal ReferenceField fdf;
    internal AddressField fdg;
    internal AddressField fdh;
    internal BoolField q;
    internal BoolField fdi;
    internal StringField C;
    internal ReferenceField n;

    public SalesTxnBase(object parent): base(parent) {
    }

    protected override internal void BuildFields() {
      H = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
      fcw = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
      R = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
      // EditSequence is capped at 16 characters, RefNumber at 20, Memo at 4095 and FOB at 13, per
      // the trailing argument.
      E = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2,16);
      fcv = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
      W = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2,20);
      fcx = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
      g = new DateField(this, "", "ShipDate", "ShipDate", 1, 1, 2);
      N = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
      b = new AddressField(this, "", "ShippingAddress", "ShipAddress", 1, 1, 2);
      m = new AddressField(this, "", "BillingAddress", "BillAddress", 1, 1, 2);
      f = new ReferenceField(this, "", "ShipMethod", "ShipMethodRef", 1, 1, 2);
      fcy = new AmountField(this, "", "Subtotal", "Subtotal", 2, 2, 0);
      j = new AmountField(this, "", "SalesTaxTotal", "SalesTaxTotal", 2, 2, 0);
      fcz = new ReferenceField(this, "", "TaxItem", "ItemSalesTaxRef", 1, 1, 2);
      o = new StringField(this, "", "Memo", "Memo", 1, 1, 2,4095);
      fda = new ReferenceField(this, "", "CustomerMessage", "CustomerMsgRef", 1, 1, 2);
      a = new BoolField(this,false, "IsToBePrinted", "IsToBePrinted", 1, 1, 2);
      q = new BoolField(this,false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
      fdi = new BoolField(this,false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
      fdb = new ReferenceField(this, "", "SalesRep", "SalesRepRef", 1, 1, 2);
      fdc = new ReferenceField(this, "", "CustomerSalesTax", "CustomerSalesTaxCodeRef", 1, 1, 2);
      fdd = new DecimalField(this, "", "SalesTaxPercentage", "SalesTaxPercentage", 2, 2,2);
      fde = new StringField(this, "", "FOB", "FOB", 1, 1, 2,13);
      fdf = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
      // Tax1Total, Tax2Total and ExchangeRate exist in two places: base fields and this class's V,
      // so both must be kept in step.
      base.q = new AmountField(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
      w = new AmountField(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
      fbb = new StringField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
      ((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
      n = new ReferenceField(this, "", "Currency", "CurrencyRef", 2, 2, 0);
      fdh = new AddressField(this, "", "ShippingAddressBlock", "ShipAddressBlock", 2, 2, 2);
      fdg = new AddressField(this, "", "BillingAddressBlock", "BillAddressBlock", 2, 2, 2);
      C = new StringField(this, "", "Other", "Other", 2, 2, 0);
      ((QbField)((TransactionBase)this).V).h("8.0");
      fdh.h("6.0");
      fdg.h("6.0");
      // this.q here is IsToBeEmailed, distinct from base.q (Tax1Total) set just above; keep the
      // qualifiers when editing.
      this.q.h("6.0");
      fdi.h("6.0");
      C.h("6.0");
      base.q.h("CA2.0");
      w.h("CA2.0");
      fbb.h("CA2.0");
      n.h("8.0");
      ((QbField)base.q).x("CA3.0");
      ((QbField)w).x("CA3.0");
      fbb.x("CA3.0");
      q.T();
      fdi.T();
      n.T();
      // The customer tax code is written under CustomerTaxCodeRef rather than its read name.
      fdc.T("CustomerTaxCodeRef");
      // TaxItem, SalesTaxTotal and SalesTaxPercentage are marked EXCLUDE.
      fcz.T("EXCLUDE");
      j.T("EXCLUDE");
      fdd.T("EXCLUDE");
    }
    public string l() {
      string s = H.r();
      return s;
    }
    public string G() {
      string s = L.A();
      return s;
    }
    public string u() {
      string s = L.F();
      return s;
    }
    public string T() {
      string s = W.r();
      return s;
    }
    public string V() {
      string s = fcx.r();
      return s;
    }
    public string i() {
      string s = g.r();
      return s;
    }
    public string h() {
      string s = f.A();
      return s;
    }
    public string y() {
      string s = f.F();
      return s;
    }
    public string x() {
      string s = N.r();
      return s;
    }
    public string e() {
      string s = b.z();
      return s;
    }
    public string D() {
      string s = m.z();
      return s;
    }
    public string F() {
      string s = fcy.T();
      return s;
    }
    public string M() {
      string s = fcz.A();
      return s;
    }
    public string K() {
      string s = fcz.F();
      return s;
    }
    public string Wl() {
      string s = j.T();
      return s;
    }
    public string WG() {
      string s = o.r();
      return s;
    }
    public string Wu() {
      string s = fda.A();
      return s;
    }
    public string WT() {
      string s = fda.F();
      return s;
    }
    public bool WV() {
      bool b;
      b = a.F();
      return b;
    }
    public bool Wi() {
      bool b;
      b = q.F();
      return b;
    }
    public string Wh() {
      string s = fdb.A();
      return s;
    }
    public string Wy() {
      string s = fdb.F();
      return s;
    }
    public void p(string value) {
      L.M(value);
    }
    public void s(string value) {
      L.i(value);
    }
    public void r(string value) {
      W.V(value);
    }
    public void D(string value) {
      fcx.V(value);
    }
    public void e(string value) {
      g.V(value);
    }
    public void Q(string value) {
      f.M(value);
    }
    public void O(string value) {
      f.i(value);
    }
    public void F(string value) {
      N.V(value);
    }
    public void K(string value) {
      b.iH(value);
    }
    public void G(string value) {
      m.iH(value);
    }
    public void T(string value) {
      fcz.M(value);
    }
    public void z(string value) {
      fcz.i(value);
    }
    public void pn(string value) {
      o.V(value);
    }
    public void pp(string value) {
      fda.M(value);
    }
    public void ps(bool value) {
      a.M(value);
    }
    public void pH(bool value) {
      q.M(value);
    }
    public void pX(string value) {
      fda.i(value);
    }
    public void pr(string value) {
      fdb.M(value);
    }
    public void pD(string value) {
      fdb.i(value);
    }
    /// <summary>
    /// A field with A() true is a read and returns "True"/"False"; otherwise the value is written
    /// and an empty string returns.
    /// </summary>
    protected override internal string Config(ConfigLine field) {
      string s = "";
      if (field.IsNamed("IsToBeEmailed")) {
        if (field.IsRead()) s = Wi() ? "True" : "False";
        else pH(field.GetBool());
      }
      else if (field.IsNamed("TaxItem.AlteredByUser")) {
        if (field.IsRead()) s = fcz.IsModified() ? "True" : "False";
        else fcz.u(field.GetBool());
      }
      else s = base.Config(field);
      return s;
    }
  }
} 
