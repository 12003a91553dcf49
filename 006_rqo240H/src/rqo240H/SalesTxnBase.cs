/*
 * Holds the fields shared by sales transactions and builds them in BuildFields. The getters and
 * setters each read or write one field. BuildFields also gives some fields version strings,
 * maximum versions, marks and alternate names. The customer reference L is declared here but
 * created by ReceivableTxnBase.BuildFields, so a derived class must create it before its accessors
 * are used. Config handles IsToBeEmailed and TaxItem.AlteredByUser and passes every other name to
 * the base class.
 */
using System.Xml.XPath;

namespace rqo240H {
  internal abstract class SalesTxnBase : LineTransactionBase {
    internal StringField txnId;
    internal NumberField txnNumber;
    internal StringField timeCreated;
    internal StringField timeModified;
    internal StringField editSequence;
    /// <summary>
    /// Customer reference; it is not created in this class.
    /// </summary>
    internal ReferenceField L;
    internal StringField refNumber;
    internal DateField txnDate;
    internal DateField shipDate;
    internal DateField dueDate;
    internal AddressField shipAddress;
    internal AddressField billAddress;
    internal ReferenceField shipMethodRef;
    internal AmountField subtotal;
    internal ReferenceField itemSalesTaxRef;
    internal AmountField salesTaxTotal;
    internal StringField memo;
    internal ReferenceField customerMsgRef;
    internal BoolField isToBePrinted;
    internal ReferenceField salesRepRef;
    internal ReferenceField customerSalesTaxCodeRef;
    internal DecimalField salesTaxPercentage;
    internal StringField fob;
    internal ReferenceField classRef;
    internal AddressField billAddressBlock;
    internal AddressField shipAddressBlock;
    internal BoolField isToBeEmailed;
    internal BoolField isTaxIncluded;
    internal StringField other;
    internal ReferenceField currencyRef;

    /// <summary>
    /// Passes the parent to the base constructor. Fields are built only in BuildFields, not here.
    /// </summary>
    public SalesTxnBase(object parent): base(parent) {
    }

    protected override internal void BuildFields() {
      // BuildFields only creates the fields. Placing them in a field array is left to derived
      // classes, as CreditMemo does with its 43 slots.
      txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
      timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
      timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
      // EditSequence carries a trailing 16, the same extra argument that PONumber gets as 25 in
      // ReceivableTxnBase. RefNumber, Memo and FOB pass 20, 4095 and 13.
      editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2,16);
      txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
      refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2,20);
      txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
      shipDate = new DateField(this, "", "ShipDate", "ShipDate", 1, 1, 2);
      dueDate = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
      shipAddress = new AddressField(this, "", "ShippingAddress", "ShipAddress", 1, 1, 2);
      billAddress = new AddressField(this, "", "BillingAddress", "BillAddress", 1, 1, 2);
      shipMethodRef = new ReferenceField(this, "", "ShipMethod", "ShipMethodRef", 1, 1, 2);
      subtotal = new AmountField(this, "", "Subtotal", "Subtotal", 2, 2, 0);
      salesTaxTotal = new AmountField(this, "", "SalesTaxTotal", "SalesTaxTotal", 2, 2, 0);
      itemSalesTaxRef = new ReferenceField(this, "", "TaxItem", "ItemSalesTaxRef", 1, 1, 2);
      memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2,4095);
      customerMsgRef = new ReferenceField(this, "", "CustomerMessage", "CustomerMsgRef", 1, 1, 2);
      isToBePrinted = new BoolField(this,false, "IsToBePrinted", "IsToBePrinted", 1, 1, 2);
      isToBeEmailed = new BoolField(this,false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
      isTaxIncluded = new BoolField(this,false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
      salesRepRef = new ReferenceField(this, "", "SalesRep", "SalesRepRef", 1, 1, 2);
      customerSalesTaxCodeRef = new ReferenceField(this, "", "CustomerSalesTax", "CustomerSalesTaxCodeRef", 1, 1, 2);
      salesTaxPercentage = new DecimalField(this, "", "SalesTaxPercentage", "SalesTaxPercentage", 2, 2,2);
      fob = new StringField(this, "", "FOB", "FOB", 1, 1, 2,13);
      classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
      // tax1Total, tax2Total and fbb are inherited, not declared in the list above; tax1Total is
      // reached through base.
      base.tax1Total = new AmountField(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
      tax2Total = new AmountField(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
      fbb = new StringField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
      ((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
      currencyRef = new ReferenceField(this, "", "Currency", "CurrencyRef", 2, 2, 0);
      shipAddressBlock = new AddressField(this, "", "ShippingAddressBlock", "ShipAddressBlock", 2, 2, 2);
      billAddressBlock = new AddressField(this, "", "BillingAddressBlock", "BillAddressBlock", 2, 2, 2);
      other = new StringField(this, "", "Other", "Other", 2, 2, 0);
      ((QbField)((TransactionBase)this).V).h("8.0");
      shipAddressBlock.h("6.0");
      billAddressBlock.h("6.0");
      this.isToBeEmailed.h("6.0");
      isTaxIncluded.h("6.0");
      other.h("6.0");
      // Tax1Total, Tax2Total and the string ExchangeRate are given "CA2.0" through h and a maximum
      // version of CA3.0 below. The decimal ExchangeRate is given "8.0".
      base.tax1Total.h("CA2.0");
      tax2Total.h("CA2.0");
      fbb.h("CA2.0");
      currencyRef.h("8.0");
      ((QbField)base.tax1Total).SetMaxVersion("CA3.0");
      ((QbField)tax2Total).SetMaxVersion("CA3.0");
      fbb.SetMaxVersion("CA3.0");
      // Only these three fields are marked; all the others stay unmarked.
      isToBeEmailed.Mark();
      isTaxIncluded.Mark();
      currencyRef.Mark();
      // The customer sales tax code gets CustomerTaxCodeRef as its alternate name. The three
      // sales-tax fields below all share the alternate name EXCLUDE instead of an element name.
      customerSalesTaxCodeRef.SetAlternateName("CustomerTaxCodeRef");
      itemSalesTaxRef.SetAlternateName("EXCLUDE");
      salesTaxTotal.SetAlternateName("EXCLUDE");
      salesTaxPercentage.SetAlternateName("EXCLUDE");
    }
    /// <summary>
    /// The one-letter getters each read one field: l reads the TxnID, G and u the customer's name
    /// and id, and T the RefNumber.
    /// </summary>
    public string l() {
      string s = txnId.GetValue();
      return s;
    }
    public string G() {
      string s = L.GetFullName();
      return s;
    }
    public string u() {
      string s = L.GetListId();
      return s;
    }
    public string T() {
      string s = refNumber.GetValue();
      return s;
    }
    public string GetTxnDate() {
      string s = txnDate.GetValue();
      return s;
    }
    public string GetShipDate() {
      string s = shipDate.GetValue();
      return s;
    }
    public string GetShipMethodName() {
      string s = shipMethodRef.GetFullName();
      return s;
    }
    public string GetShipMethodId() {
      string s = shipMethodRef.GetListId();
      return s;
    }
    public string GetDueDate() {
      string s = dueDate.GetValue();
      return s;
    }
    /// <summary>
    /// e() and D() return the ship and bill addresses. The setters with the same names write
    /// different fields: e(string) sets ShipDate and D(string) sets TxnDate.
    /// </summary>
    public string e() {
      string s = shipAddress.z();
      return s;
    }
    public string D() {
      string s = billAddress.z();
      return s;
    }
    public string GetSubtotal() {
      string s = subtotal.GetValue();
      return s;
    }
    public string GetItemSalesTaxName() {
      string s = itemSalesTaxRef.GetFullName();
      return s;
    }
    public string GetItemSalesTaxId() {
      string s = itemSalesTaxRef.GetListId();
      return s;
    }
    public string GetSalesTaxTotal() {
      string s = salesTaxTotal.GetValue();
      return s;
    }
    public string GetMemo() {
      string s = memo.GetValue();
      return s;
    }
    public string GetCustomerMsgName() {
      string s = customerMsgRef.GetFullName();
      return s;
    }
    public string GetCustomerMsgId() {
      string s = customerMsgRef.GetListId();
      return s;
    }
    public bool IsToBePrinted() {
      bool b;
      b = isToBePrinted.GetValue();
      return b;
    }
    public bool IsToBeEmailed() {
      bool b;
      b = isToBeEmailed.GetValue();
      return b;
    }
    public string GetSalesRepName() {
      string s = salesRepRef.GetFullName();
      return s;
    }
    public string GetSalesRepId() {
      string s = salesRepRef.GetListId();
      return s;
    }
    /// <summary>
    /// p and s write the customer's name and id, r the RefNumber, F the DueDate, K and G the ship
    /// and bill addresses, pn the memo, and ps and pH the print and email flags.
    /// </summary>
    public void p(string value) {
      L.SetFullName(value);
    }
    public void s(string value) {
      L.SetListId(value);
    }
    public void r(string value) {
      refNumber.V(value);
    }
    public void D(string value) {
      txnDate.V(value);
    }
    public void e(string value) {
      shipDate.V(value);
    }
    public void SetShipMethodName(string value) {
      shipMethodRef.SetFullName(value);
    }
    public void SetShipMethodId(string value) {
      shipMethodRef.SetListId(value);
    }
    public void F(string value) {
      dueDate.V(value);
    }
    public void K(string value) {
      shipAddress.iH(value);
    }
    public void G(string value) {
      billAddress.iH(value);
    }
    public void SetItemSalesTaxName(string value) {
      itemSalesTaxRef.SetFullName(value);
    }
    public void SetItemSalesTaxId(string value) {
      itemSalesTaxRef.SetListId(value);
    }
    public void pn(string value) {
      memo.V(value);
    }
    public void SetCustomerMsgName(string value) {
      customerMsgRef.SetFullName(value);
    }
    public void ps(bool value) {
      isToBePrinted.M(value);
    }
    public void pH(bool value) {
      isToBeEmailed.M(value);
    }
    public void SetCustomerMsgId(string value) {
      customerMsgRef.SetListId(value);
    }
    public void SetSalesRepName(string value) {
      salesRepRef.SetFullName(value);
    }
    public void SetSalesRepId(string value) {
      salesRepRef.SetListId(value);
    }
    protected override internal string Config(ConfigLine field) {
      string s = "";
      if (field.IsNamed("IsToBeEmailed")) {
        // A read returns the literal strings "True" or "False"; a write takes field.GetBool() and
        // goes through pH.
        if (field.IsRead()) s = IsToBeEmailed() ? "True" : "False";
        else pH(field.GetBool());
      }
      else if (field.IsNamed("TaxItem.AlteredByUser")) {
        // AlteredByUser maps directly to the tax item reference's modified flag, for both reads
        // and writes.
        if (field.IsRead()) s = itemSalesTaxRef.IsModified() ? "True" : "False";
        else itemSalesTaxRef.SetModified(field.GetBool());
      }
      else s = base.Config(field);
      return s;
    }
  }
} 
