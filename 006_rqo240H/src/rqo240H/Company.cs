/*
 * Represents the company record read from the server. BuildFields creates nineteen fields, V sends
 * one company query and parses the reply into them, and the getters read single field values back.
 * An owner id set through T(string) adds an OwnerID filter to the query. After parsing, the
 * OwnerID found under DataExtRet is kept in fcu and, when it is present, the FileID custom field
 * is kept in k. The constructor calls BuildFields, so the fields exist before any query is sent.
 */
using System.Runtime.Versioning;

namespace rqo240H {
internal sealed class Company : QbxmlComponent {
  internal override string GetObjectName() {
    string s;
    s = "Company";
    return s;
  }

  internal override string GetQueryStart() {
    string s;
    s = "";
    return s;
  }

  internal override string GetQueryEnd() {
    string s;
    s = "";
    return s;
  }

  internal override string GetDeleteStart() {
    string s;
    s = "";
    return s;
  }

  internal override string GetDeleteEnd() {
    string s;
    s = "";
    return s;
  }

  internal StringField fcl = null;
  internal StringField P = null;
  internal AddressField fcm = null;
  internal AddressField fcn = null;
  internal AddressField D = null;
  internal StringField N = null;
  internal StringField fco = null;
  internal StringField O = null;
  internal StringField fcp = null;
  internal StringField fcq = null;
  internal StringField C = null;
  internal StringField i = null;
  internal StringField e = null;
  internal StringField fcr = null;
  internal StringField fcs = null;
  internal AddressField addressBlock;
  internal AddressField companyAddressBlockForCustomer;
  internal SubscribedServicesField subscribedServices;
  internal BoolField f = null;
  /// <summary>
  /// Owner id for the next query; ParseOtherElements overwrites it with the id from the last reply.
  /// </summary>
  internal string fcu = "";
  /// <summary>
  /// FileID custom field value, filled only when the last reply carried a non-empty OwnerID.
  /// </summary>
  internal string k = "";
  internal static char[] ce;
  protected override internal void BuildFields() {
    // Nineteen slots, one for each field placed below. The slot order differs from the
    // construction order: EIN is placed before SSN, although SSN is built first.
    fields = new QbField[19];
    f = new BoolField(this, false, "IsSampleCompany", "IsSampleCompany", 2, 2, 0);
    fcl = new StringField(this, "", "CompanyName", "CompanyName", 2, 2, 0);
    P = new StringField(this, "", "LegalName", "LegalCompanyName", 2, 2, 0);
    fcm = new AddressField(this, "", "Address", "Address", 2, 2, 0);
    fcn = new AddressField(this, "", "LegalAddress", "LegalAddress", 2, 2, 0);
    D = new AddressField(this, "", "ShipToAddress", "CompanyAddressForCustomer", 2, 2, 0);
    N = new StringField(this, "", "Phone", "Phone", 2, 2, 0);
    fco = new StringField(this, "", "Fax", "Fax", 2, 2, 0);
    O = new StringField(this, "", "Email", "Email", 2, 2, 0);
    fcp = new StringField(this, "", "Website", "CompanyWebSite", 2, 2, 0);
    fcq = new StringField(this, "", "FirstMonthFiscal", "FirstMonthFiscalYear", 2, 2, 0);
    C = new StringField(this, "", "FirstMonthTax", "FirstMonthIncomeTaxYear", 2, 2, 0);
    i = new StringField(this, "", "CompanyType", "CompanyType", 2, 2, 0);
    fcr = new StringField(this, "", "SSN", "SSN", 2, 2, 0);
    e = new StringField(this, "", "EIN", "EIN", 2, 2, 0);
    fcs = new StringField(this, "", "TaxForm", "TaxForm", 2, 2, 0);
    addressBlock = new AddressField(this, "", "AddressBlock", "AddressBlock", 2, 2, 0);
    companyAddressBlockForCustomer = new AddressField(this, "", "ShipToAddressBlock", "CompanyAddressBlockForCustomer", 2, 2,0);
    subscribedServices = new SubscribedServicesField(this, "SubscribedServices", "SubscribedServices", 2, 2, 0);
    companyAddressBlockForCustomer.V(true);
    addressBlock.V(true);
    fieldCount = 0;
    fields[fieldCount++] = f;
    fields[fieldCount++] = fcl;
    fields[fieldCount++] = P;
    fields[fieldCount++] = fcm;
    fields[fieldCount++] = fcn;
    fields[fieldCount++] = D;
    fields[fieldCount++] = N;
    fields[fieldCount++] = fco;
    fields[fieldCount++] = O;
    fields[fieldCount++] = fcp;
    fields[fieldCount++] = fcq;
    fields[fieldCount++] = C;
    fields[fieldCount++] = i;
    fields[fieldCount++] = e;
    fields[fieldCount++] = fcr;
    fields[fieldCount++] = fcs;
    fields[fieldCount++] = addressBlock;
    fields[fieldCount++] = companyAddressBlockForCustomer;
    fields[fieldCount++] = subscribedServices;
  }
  public Company(object parent, object context) : base(context) {
    // Events are wired only when the parent is a CompanyEvents; any other parent leaves events
    // unchanged.
    if (parent is CompanyEvents) {
      events = (CompanyEvents)parent;
    }
    BuildFields();
  }
  public void V() {
    // Opens the connection, then sends the header, the query and the footer as one request. The
    // same argument 3 goes to GetRequestHeader and SendAndParse. The connection is closed after
    // the reply is parsed.
    OpenConnection();
    string request = GetRequestHeader(3) + QueryRequest() + ((QbxmlSession)this).GetRequestFooter();
    SendAndParse(request, 3);
    CloseConnection();
  }
  public string Q() {
    string s = fcl.GetValue();
    return s;
  }
  public string F() {
    string s = P.GetValue();
    return s;
  }
  public string w() {
    string s = fcm.z();
    return s;
  }
  public string M() {
    string s = fcn.z();
    return s;
  }
  public string y() {
    string s = D.z();
    return s;
  }
  public string A() {
    string s = N.GetValue();
    return s;
  }
  public string J() {
    string s = fco.GetValue();
    return s;
  }
  public string T() {
    string s = O.GetValue();
    return s;
  }
  public string p() {
    string s = fcp.GetValue();
    return s;
  }
  public string r() {
    string s = fcq.GetValue();
    return s;
  }
  public string b() {
    string s = C.GetValue();
    return s;
  }
  public string oV() {
    string s = i.GetValue();
    return s;
  }
  public string oQ() {
    string s = e.GetValue();
    return s;
  }
  public string oF() {
    string s = fcr.GetValue();
    return s;
  }
  public string ow() {
    string s = fcs.GetValue();
    return s;
  }
  public ItemList oM() {
    ItemList u = subscribedServices.N();
    return u;
  }
  public void T(string ownerId) {
    fcu = ownerId;
  }
  string QueryRequest() {
    string s;
    string filter = GetIncludeRetElements();
    // With no owner id, the filter decides the form: an empty filter gives "<CompanyQueryRq />",
    // and any other filter is wrapped in the open and close tags.
    if (fcu == null || fcu.Length == 0) {
      s = ((ComponentBase)this).LengthOf(filter) > 0 ? "<CompanyQueryRq>" + filter + "</CompanyQueryRq>" : "<CompanyQueryRq />";
    }
    else {
      // With an owner id, the OwnerID element always follows the filter. For example, owner "0"
      // and an empty filter give "<CompanyQueryRq><OwnerID>0</OwnerID></CompanyQueryRq>".
      s = "<CompanyQueryRq>" + filter + "<OwnerID>" + fcu + "</OwnerID></CompanyQueryRq>";}
    return s;
  }
  protected override internal void ParseOtherElements(ExpandedXmlStreamParser response) {
    // Both values are cleared first. Otherwise a reply without an OwnerID would leave behind the
    // previous reply's values or the id set through T(string).
    fcu = "";
    k = "";
    if (response.PathExists("/[1]/DataExtRet/OwnerID")) {
      response.SelectPath("/[1]/DataExtRet/OwnerID");
      fcu = response.GetElementText();
    }
    // FileID is looked up only after a non-empty OwnerID was read.
    if (fcu != null && fcu.Length > 0) k = GetCustomField("FileID");
  }
}
}
