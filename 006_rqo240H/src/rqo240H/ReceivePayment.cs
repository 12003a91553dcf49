/*
 * Models a received payment. BuildFields creates its fields and places them in a 20-slot array,
 * while the accessors and Config read and write those fields by name or index. W holds the
 * auto-apply choice, which defaults to 2, and the AutoApplyField in slot 18 reads it when the
 * request is written. In mode 0, BuildRequestBody requires W or an applied-to entry before the
 * base class builds the body, and modifying requires QBXML version 6.0 or higher.
 */
using System;

namespace rqo240H
{
internal sealed class ReceivePayment : TransactionBase
{
internal StringField txnId;
internal NumberField txnNumber;
internal StringField timeCreated;
internal StringField timeModified;
internal StringField editSequence;
internal ReferenceField customerRef;
internal ReferenceField arAccountRef;
internal DateField txnDate;
internal StringField refNumber;
internal AmountField totalAmount;
internal ReferenceField paymentMethodRef;
internal StringField memo;
internal ReferenceField depositToAccountRef;
internal AmountField unusedPayment;
internal AmountField unusedCredits;
/// <summary>
/// Constructed with this payment as owner, so it reads W directly when serializing.
/// </summary>
internal AutoApplyField L;
internal AppliedToTxnList appliedToTxns;
internal CreditCardInfoField creditCardTxnInfo;
internal ReferenceField currencyRef;
/// <summary>
/// Auto-apply choice from 0 to 3. The serializer treats 0 as unset and writes 1 or 2 as IsAutoApply
/// 0 or 1, while 3 needs AppliedTo entries.
/// </summary>
internal int W;
internal override string GetObjectName() {
string name = "ReceivePayment";
return name;
}
/// <summary>
/// Returns -1 here and in GetItemLinesIndex, whereas SalesOrder returns its line collection's slot.
/// </summary>
internal override int GetAccountLinesIndex() {
int value = -1;
return value;
}
internal override int GetItemLinesIndex() {
int value = -1;
return value;
}
/// <summary>
/// A read returns the field's text, and a write returns an empty string. CreditCardTxnInfo and
/// CCAggregate are two names for the whole credit-card block.
/// </summary>
protected internal override string Config(ConfigLine property) {
if (property.IsNamed ("CreditCardTxnInfo") || property.IsNamed ("CCAggregate")) {
if (!property.IsRead ()) {
this.F(property.GetValue ());
}
else {
return GetCreditCardTxnInfo ();
}
}
else if (property.GetName ().StartsWith ("CreditCardTxnInfo/CreditCardTxnInputInfo/", System.StringComparison.Ordinal)) {
if (!property.IsRead ()) {
// 41 is the length of the prefix "CreditCardTxnInfo/CreditCardTxnInputInfo/", so only the
// sub-field name after it reaches creditCardTxnInfo.
creditCardTxnInfo.SetFieldText(StringHelpers.SliceFrom(property.GetName (), 41), property.GetValue());
}
else {
return creditCardTxnInfo.GetFieldText (StringHelpers.SliceFrom (property.GetName (), 41));
}
}
else if (property.GetName ().StartsWith ("CreditCardTxnInfo/CreditCardTxnResultInfo/", System.StringComparison.Ordinal)) {
if (!property.IsRead ()) {
// 42 is the length of CreditCardTxnInfo/CreditCardTxnResultInfo/, so only the sub-field name is
// passed on. Input and result names therefore share one lookup in creditCardTxnInfo.
creditCardTxnInfo.SetFieldText(StringHelpers.SliceFrom(property.GetName (), 42), property.GetValue());
}
else {
return creditCardTxnInfo.GetFieldText (StringHelpers.SliceFrom (property.GetName (), 42));
}
}
else if (property.IsNamed ("TotalAmountInHomeCurrency") && property.IsRead ()) {
ItemList names = base.unmatchedNames;
int index = names.IndexOf (property.GetName ());
if (index != -1) {
return (string)base.unmatchedValues [index];
}
return "";
}
else if (property.IsNamed ("AppliedToAggregate")) {
int index = property.GetIndex ();
// An index outside the applied-to list gives an empty string on read and drops a write. A valid
// write passes the value to that entry's N.
if (index < 0 || index >= this.appliedToTxns.GetItems ().Count) {
return "";
}
AppliedToTxn appliedTo = (AppliedToTxn)this.appliedToTxns.GetItems () [index];
if (property.IsRead ()) {
return appliedTo.GetText ();
}
appliedTo.N (property.GetValue ());
}
else {
return base.Config (property);
}
return "";
}
protected internal override void ParseOtherElements(ExpandedXmlStreamParser parser) {
// The applied-to list gets the parser before the base class does.
this.appliedToTxns.G (parser);
base.ParseOtherElements (parser);
}
/// <summary>
/// Slots are filled out of textual order: the index, not the statement order, fixes each field's
/// position, and every slot from 0 to 19 is assigned.
/// </summary>
protected internal override void BuildFields() {
base.fields = new QbField[20];
this.fieldCount = 20;
this.txnId = new StringField (this, "", "Id", "TxnID", 2, 0, 0);
this.txnNumber = new NumberField (this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
this.refNumber = new StringField (this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
this.txnDate = new DateField (this, "", "TransactionDate", "TxnDate", 1, 1, 2);
this.timeCreated = new StringField (this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
this.timeModified = new StringField (this, "", "TimeModified", "TimeModified", 2, 2, 0);
this.editSequence = new StringField (this, "", "EditSequence", "EditSequence", 2, 0, 0, 16);
this.customerRef = new ReferenceField (this, "", "Customer", "CustomerRef", 0, 1, 2);
this.arAccountRef = new ReferenceField (this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
this.paymentMethodRef = new ReferenceField (this, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
this.memo = new StringField (this, "", "Memo", "Memo", 1, 1, 2, 4095);
this.depositToAccountRef = new ReferenceField (this, "", "DepositToAccount", "DepositToAccountRef", 1, 1, 2);
this.totalAmount = new AmountField (this, "", "Amount", "TotalAmount", 1, 1, 2);
this.unusedPayment = new AmountField (this, "", "UnusedPayment", "UnusedPayment", 2, 2, 0);
this.unusedCredits = new AmountField (this, "", "UnusedCredits", "UnusedCredits", 2, 2, 0);
this.creditCardTxnInfo = new CreditCardInfoField (this, "CreditCardTxnInfo", "CreditCardTxnInfo", 1, 2, 2);
this.appliedToTxns = new AppliedToTxnList (this, "AppliedToTxn", "", "AppliedToTxnRet", "", 1, 1, 2);
this.currencyRef = new ReferenceField (this, "", "Currency", "CurrencyRef", 2, 2, 0);
this.V = new DecimalField (this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
this.creditCardTxnInfo.h ("4.1");
this.creditCardTxnInfo.Mark ();
this.creditCardTxnInfo.SetAlternateName ("EXCLUDE");
this.L = new AutoApplyField (this);
this.currencyRef.h ("8.0");
this.currencyRef.Mark ();
((QbField)this.V).h ("8.0");
// With this default, AutoApplyField writes IsAutoApply 1 and the mode-0 check in BuildRequestBody
// passes.
this.W = 2;
base.fields [0] = this.txnId;
base.fields [1] = this.timeCreated;
base.fields [2] = this.timeModified;
base.fields [3] = this.editSequence;
base.fields [4] = this.txnNumber;
base.fields [8] = this.refNumber;
base.fields [7] = this.txnDate;
base.fields [9] = this.totalAmount;
base.fields [10] = this.currencyRef;
base.fields [15] = this.unusedPayment;
base.fields [16] = this.unusedCredits;
base.fields [14] = this.depositToAccountRef;
base.fields [6] = this.arAccountRef;
base.fields [12] = this.paymentMethodRef;
base.fields [5] = this.customerRef;
base.fields [11] = this.V;
base.fields [13] = this.memo;
base.fields [18] = this.L;
base.fields [19] = this.appliedToTxns;
base.fields [17] = this.creditCardTxnInfo;
}
public ReceivePayment(object parent, object owner): base(owner) {
if (parent is ReceivePaymentEvents) {
this.events = (ReceivePaymentEvents)parent;
}
this.BuildFields ();
}
public int i() {
int value = this.W;
return value;
}
public void w(int value) {
// Only values from 0 to 3 are accepted; AutoApplyField maps each one when writing an Add.
switch (value) {
case 0:
case 1:
case 2:
case 3:
this.W = value;
break;
default:
throw new QbxmlException (104, "Bad value for enumerated field AutoApply.");
}
}
public string GetTxnId() {
string value = this.txnId.GetValue ();
return value;
}
public string M() {
string value = this.refNumber.GetValue ();
return value;
}
public string GetTxnDate() {
string value = this.txnDate.GetValue ();
return value;
}
public string GetCustomerName() {
string value = this.customerRef.GetFullName ();
return value;
}
public string GetCustomerId() {
string value = this.customerRef.GetListId ();
return value;
}
public string GetArAccountName() {
string value = this.arAccountRef.GetFullName ();
return value;
}
public string GetArAccountId() {
string value = this.arAccountRef.GetListId ();
return value;
}
public string G() {
string value = this.memo.GetValue ();
return value;
}
public string GetTotalAmount() {
string value = this.totalAmount.GetValue ();
return value;
}
public string GetDepositToAccountName() {
string value = this.depositToAccountRef.GetFullName ();
return value;
}
public string GetDepositToAccountId() {
string value = this.depositToAccountRef.GetListId ();
return value;
}
public string GetPaymentMethodName() {
string value = this.paymentMethodRef.GetFullName ();
return value;
}
public string GetPaymentMethodId() {
string value = this.paymentMethodRef.GetListId ();
return value;
}
public string GetUnusedPayment() {
string value = this.unusedPayment.GetValue ();
return value;
}
public string GetCreditCardTxnInfo() {
string value = this.creditCardTxnInfo.GetText ();
return value;
}
public ItemList iW() {
ItemList list = this.appliedToTxns.GetItems ();
return list;
}
public void SetRefNumber(string value) {
this.refNumber.ChangeValue (value);
}
public void b(string value) {
this.txnDate.ChangeValue (value);
}
public void SetCustomerName(string value) {
this.customerRef.SetFullName (value);
}
public void SetCustomerId(string value) {
this.customerRef.SetListId (value);
}
public void SetArAccountName(string value) {
this.arAccountRef.SetFullName (value);
}
public void SetArAccountId(string value) {
this.arAccountRef.SetListId (value);
}
public void i(string value) {
this.memo.V (value);
}
public void SetTotalAmount(string value) {
this.totalAmount.ChangeValue (value);
}
public void SetDepositToAccountName(string value) {
this.depositToAccountRef.SetFullName (value);
}
public void SetDepositToAccountId(string value) {
this.depositToAccountRef.SetListId (value);
}
public void SetPaymentMethodName(string value) {
this.paymentMethodRef.SetFullName (value);
}
public void u(string value) {
this.paymentMethodRef.SetListId (value);
}
public void F(string value) {
this.creditCardTxnInfo.K (value);
}
protected internal override void CheckUpdateSupported() {
if (!((QbxmlSession)this).IsVersionAtLeast ("6.0")) {
throw new QbxmlException (752, "QBXMLVersion must be 6.0 or higher to modify Received Payments.");
}
}
protected internal override string BuildRequestBody(int mode) {
// Example: W 0 with an empty applied-to list throws 201 in mode 0. W 0 with one entry, or W from 1
// to 3 with no entries, gets past this check.
if (mode == 0 && 0 ==this.i() &&this.iW ().Count == 0) {
throw new QbxmlException (201, "You must specify either the AutoApply property, or individual transactions in the ApplyTo array properties.");
}
string body = base.BuildRequestBody (mode);
return body;
}
}
}
