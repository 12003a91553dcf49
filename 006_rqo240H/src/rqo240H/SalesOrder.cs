/*
 * Models a sales order. BuildFields lets the base create the common fields, replaces the field
 * array with 41 slots, creates the sales-order fields and places common and new fields into slots
 * 0 to 40. The constructor builds the fields and then tries version 3.0; SetQbxmlVersion refuses
 * anything below 2.1, and modifying needs 3.0 or higher. Config resolves the LineItems properties
 * against one SalesOrderLine chosen by the property's index and passes every other property to the
 * base class.
 */
namespace rqo240H
{
internal sealed class SalesOrder : SalesTxnBase
{
protected internal override void BuildFields() {
// Must come first: fields such as txnId and memo are placed in slots below but not created here,
// so they have to exist already.
base.BuildFields ();
((QbxmlComponent)this).fields = new QbField[41];
this.fieldCount = 41;
// Replaces the base class's customer reference with a new one before it is placed in slot 5.
base.L = new ReferenceField (this, "", "Customer", "CustomerRef", 0, 1, 2);
this.isManuallyClosed = new BoolFlagField (this, 0, "IsManuallyClosed", "IsManuallyClosed", 1, 1, 2);
this.isFullyInvoiced = new BoolField (this, false, "IsFullyInvoiced", "IsFullyInvoiced", 2, 2, 0);
this.poNumber = new StringField (this, "", "PONumber", "PONumber", 1, 1, 2);
this.termsRef = new ReferenceField (this, "", "Terms", "TermsRef", 1, 1, 2);
this.totalAmount = new AmountField (this, "", "Amount", "TotalAmount", 2, 2, 0);
this.linkedTxns = new LinkedTxnList (this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
// Add and modify mode 0 together with query mode 2; GetItemLinesIndex returns 35, which is this collection's
// slot.
this.salesOrderLines = new SalesOrderLineList (this, "SalesOrderLine", "SalesOrderLineGroup", "SalesOrderLineRet", "SalesOrderLineGroupRet", 0, 0, 2);
base.t = new ReferenceField (this, "", "Template", "TemplateRef", 1, 1, 2);
this.isToBeEmailed = new BoolField (this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
this.isTaxIncluded = new BoolField (this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
this.other = new StringField (this, "", "Other", "Other", 1, 1, 2);
((TransactionBase)this).V = new DecimalField (this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
this.totalAmountInHomeCurrency = new AmountField (this, "", "TotalAmountInHomeCurrency", "TotalAmountInHomeCurrency", 2, 2, 0);
this.isToBeEmailed.h ("6.0");
this.isTaxIncluded.h ("6.0");
this.other.h ("6.0");
((QbField)((TransactionBase)this).V).h ("8.0");
base.t.h ("3.0");
this.totalAmountInHomeCurrency.h ("8.0");
this.fbb.SetMaxVersion ("CA3.0");
((QbxmlComponent)this).fields [25] = this.isManuallyClosed;
((QbxmlComponent)this).fields [26] = this.isFullyInvoiced;
((QbxmlComponent)this).fields [23] = this.totalAmount;
((QbxmlComponent)this).fields [0] = this.txnId;
((QbxmlComponent)this).fields [1] = this.timeCreated;
((QbxmlComponent)this).fields [2] = this.timeModified;
((QbxmlComponent)this).fields [3] = this.editSequence;
((QbxmlComponent)this).fields [4] = this.txnNumber;
((QbxmlComponent)this).fields [5] = base.L;
((QbxmlComponent)this).fields [9] = this.refNumber;
((QbxmlComponent)this).fields [8] = this.txnDate;
((QbxmlComponent)this).fields [17] = this.shipDate;
((QbxmlComponent)this).fields [14] = this.dueDate;
((QbxmlComponent)this).fields [35] = this.salesOrderLines;
((QbxmlComponent)this).fields [11] = base.shipAddress;
((QbxmlComponent)this).fields [10] = this.billAddress;
((QbxmlComponent)this).fields [18] = this.shipMethodRef;
((QbxmlComponent)this).fields [19] = this.subtotal;
((QbxmlComponent)this).fields [20] = this.itemSalesTaxRef;
((QbxmlComponent)this).fields [22] = base.salesTaxTotal;
((QbxmlComponent)this).fields [27] = this.memo;
((QbxmlComponent)this).fields [28] = this.customerMsgRef;
((QbxmlComponent)this).fields [29] = this.isToBePrinted;
((QbxmlComponent)this).fields [15] = this.salesRepRef;
((QbxmlComponent)this).fields [12] = this.poNumber;
((QbxmlComponent)this).fields [13] = this.termsRef;
((QbxmlComponent)this).fields [32] = this.customerSalesTaxCodeRef;
((QbxmlComponent)this).fields [21] = this.salesTaxPercentage;
((QbxmlComponent)this).fields [16] = this.fob;
((QbxmlComponent)this).fields [6] = this.classRef;
((QbxmlComponent)this).fields [36] = this.linkedTxns;
((QbxmlComponent)this).fields [37] = ((TransactionBase)this).tax1Total;
((QbxmlComponent)this).fields [38] = this.tax2Total;
((QbxmlComponent)this).fields [39] = this.fbb;
((QbxmlComponent)this).fields [7] = base.t;
((QbxmlComponent)this).fields [30] = this.isToBeEmailed;
((QbxmlComponent)this).fields [31] = this.isTaxIncluded;
((QbxmlComponent)this).fields [33] = this.other;
((QbxmlComponent)this).fields [34] = ((TransactionBase)this).V;
((QbxmlComponent)this).fields [40] = this.totalAmountInHomeCurrency;
((QbxmlComponent)this).fields [24] = this.currencyRef;
}
/// <summary>
/// Events are hooked only for a SalesOrderEvents parent, and BuildFields runs before the version is
/// set.
/// </summary>
public SalesOrder(object parent, object owner): base(owner) {
if (parent is SalesOrderEvents) {
this.events = (SalesOrderEvents)parent;
}
this.BuildFields ();
try {
// A ComponentException from setting version 3.0 is ignored, so construction still completes.
this.SetQbxmlVersion ("3.0");
}
catch (ComponentException) {
}
}
protected internal override void CheckUpdateSupported() {
if (!((QbxmlSession)this).IsVersionAtLeast ("3.0")) {
throw new QbxmlException (752, "QBXMLVersion must be 3.0 or higher to modify Sales Orders.");
}
}
public void M(string value) {
this.poNumber.V (value);
}
public void SetTermsId(string value) {
this.termsRef.SetListId (value);
}
public void SetTermsName(string value) {
this.termsRef.SetFullName (value);
}
/// <summary>
/// Takes an int state rather than a bool and passes it to the flag field; GetIsManuallyClosed
/// returns the same kind of value.
/// </summary>
public void SetManuallyClosed(int value) {
this.isManuallyClosed.SetState (value);
}
public void b(string value) {
this.other.V (value);
}
public string GetPoNumber() {
string value = this.poNumber.GetValue ();
return value;
}
public string GetTermsId() {
string value = this.termsRef.GetListId ();
return value;
}
public string GetTermsName() {
string value = this.termsRef.GetFullName ();
return value;
}
public string GetTotalAmount() {
string value = this.totalAmount.GetValue ();
return value;
}
public bool IsFullyInvoiced() {
bool value = this.isFullyInvoiced.GetValue ();
return value;
}
public int GetIsManuallyClosed() {
int value = this.isManuallyClosed.GetState ();
return value;
}
/// <summary>
/// Returns the items of the sales-order line collection, the one held in slot 35.
/// </summary>
public override ItemList UfP() {
ItemList list = this.salesOrderLines.GetItems ();
return list;
}
public ItemList u() {
ItemList list = this.linkedTxns.GetItems ();
return list;
}
public string GetOther() {
string value = this.other.GetValue ();
return value;
}
public override void SetQbxmlVersion(string version) {
// The 2.1 check runs before the base class sees the version; for example, 2.0 throws 752 and
// nothing is passed on.
if (!QbxmlSession.IsVersionAtLeast (version, "2.1")) {
throw new QbxmlException (752, "The SalesOrder component requires that QBXMLVersion be 2.1 or higher.");
}
base.SetQbxmlVersion (version);
}
/// <summary>
/// Each LineItems branch takes the line at property.GetIndex() and casts it to SalesOrderLine. A
/// read returns that line's value, and a write sets it and then reaches the final empty return.
/// </summary>
protected internal override string Config(ConfigLine property) {
int index;
if (property.IsNamed ("LineItems.InventorySiteId")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).Ufo ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).XE (property.GetValue ());
}
else if (property.IsNamed ("LineItems.InventorySiteName")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).Ufa ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).XH (property.GetValue ());
}
else if (property.IsNamed ("LineItems.SerialNumber")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).iE ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).An (property.GetValue ());
}
else if (property.IsNamed ("LineItems.LotNumber")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).iW ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).Ap (property.GetValue ());
}
else if (property.IsNamed ("LineItems.OverrideUOMSetName")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).GetOverrideUOMSetName ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).SetOverrideUOMSetName (property.GetValue ());
}
else if (property.IsNamed ("LineItems.OverrideUOMSetId")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).GetOverrideUOMSetId ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).SetOverrideUOMSetId (property.GetValue ());
}
else if (property.IsNamed ("LineItems.ResetRate") && property.IsRead ()) {
((SalesOrderLine)this.salesOrderLines.GetItems () [property.GetIndex ()]).ClearRate ();
}
else if (property.IsNamed ("LineItems.ResetRatePercent") && property.IsRead ()) {
((SalesOrderLine)this.salesOrderLines.GetItems () [property.GetIndex ()]).ClearRatePercent ();
}
else if (property.IsNamed ("LineItems.Rate")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).GetRate ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).SetRate (property.GetValue ());
}
else if (property.IsNamed ("LineItems.RatePercent")) {
index = property.GetIndex ();
if (property.IsRead ()) {
return ((SalesOrderLine)this.salesOrderLines.GetItems () [index]).GetRatePercent ();
}
((SalesOrderLine)this.salesOrderLines.GetItems () [index]).SetRatePercent (property.GetValue ());
}
else {
return base.Config (property);
}
return "";
}
internal BoolFlagField isManuallyClosed;
internal BoolField isFullyInvoiced;
internal StringField poNumber;
internal ReferenceField termsRef;
internal AmountField totalAmount;
internal SalesOrderLineList salesOrderLines;
internal AmountField totalAmountInHomeCurrency;
internal override string GetObjectName() {
string name = "SalesOrder";
return name;
}
internal override int GetAccountLinesIndex() {
// Returns -1 for account lines, while item lines are reported at slot 35.
int value = -1;
return value;
}
internal override int GetItemLinesIndex() {
int value = 35;
return value;
}
}
}
