using System;

namespace rqo240H
{
/// <summary>
/// ReceivePayment transaction; base.o holds 20 field slots, and ZP fills every index from 0 to 19.
/// </summary>
internal sealed class ReceivePayment : TransactionBase
{
internal StringField fml;
internal NumberField j;
internal StringField fmm;
internal StringField fmn;
internal StringField fmo;
internal ReferenceField H;
internal ReferenceField R;
internal DateField P;
internal StringField fmp;
internal AmountField fmq;
internal ReferenceField fmr;
internal StringField c;
internal ReferenceField E;
internal AmountField fms;
internal AmountField fmt;
internal AutoApplyField L;
internal AppliedToTxnList a;
internal CreditCardInfoField k;
internal ReferenceField o;
internal int W;
internal override string GetObjectName() {
string name = "ReceivePayment";
return name;
}
internal override int Ufd() {
int value = -1;
return value;
}
internal override int UfB() {
int value = -1;
return value;
}
protected internal override string Config(ConfigLine property) {
if (property.IsNamed ("CreditCardTxnInfo") || property.IsNamed ("CCAggregate")) {
if (!property.IsRead ()) {
this.F(property.GetValue ());
}
else {
return ib ();
}
}
else if (property.GetName ().StartsWith ("CreditCardTxnInfo/CreditCardTxnInputInfo/", System.StringComparison.Ordinal)) {
if (!property.IsRead ()) {
// 41 is the length of the prefix "CreditCardTxnInfo/CreditCardTxnInputInfo/", so only the
// sub-field name after it reaches k.
k.T(StringHelpers.SliceFrom(property.GetName (), 41), property.GetValue());
}
else {
return k.x (StringHelpers.SliceFrom (property.GetName (), 41));
}
}
else if (property.GetName ().StartsWith ("CreditCardTxnInfo/CreditCardTxnResultInfo/", System.StringComparison.Ordinal)) {
if (!property.IsRead ()) {
// 42 is the length of the "CreditCardTxnInfo/CreditCardTxnResultInfo/" prefix.
k.T(StringHelpers.SliceFrom(property.GetName (), 42), property.GetValue());
}
else {
return k.x (StringHelpers.SliceFrom (property.GetName (), 42));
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
// An index outside the applied transaction list reads as an empty string, and writes to it are
// ignored.
if (index < 0 || index >= this.a.A ().Count) {
return "";
}
AppliedToTxn appliedTo = (AppliedToTxn)this.a.A () [index];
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
this.a.G (parser);
base.ParseOtherElements (parser);
}
protected internal override void BuildFields() {
base.fields = new QbField[20];
this.fieldCount = 20;
this.fml = new StringField (this, "", "Id", "TxnID", 2, 0, 0);
this.j = new NumberField (this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
this.fmp = new StringField (this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
this.P = new DateField (this, "", "TransactionDate", "TxnDate", 1, 1, 2);
this.fmm = new StringField (this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
this.fmn = new StringField (this, "", "TimeModified", "TimeModified", 2, 2, 0);
this.fmo = new StringField (this, "", "EditSequence", "EditSequence", 2, 0, 0, 16);
this.H = new ReferenceField (this, "", "Customer", "CustomerRef", 0, 1, 2);
this.R = new ReferenceField (this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
this.fmr = new ReferenceField (this, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
this.c = new StringField (this, "", "Memo", "Memo", 1, 1, 2, 4095);
this.E = new ReferenceField (this, "", "DepositToAccount", "DepositToAccountRef", 1, 1, 2);
this.fmq = new AmountField (this, "", "Amount", "TotalAmount", 1, 1, 2);
this.fms = new AmountField (this, "", "UnusedPayment", "UnusedPayment", 2, 2, 0);
this.fmt = new AmountField (this, "", "UnusedCredits", "UnusedCredits", 2, 2, 0);
this.k = new CreditCardInfoField (this, "CreditCardTxnInfo", "CreditCardTxnInfo", 1, 2, 2);
this.a = new AppliedToTxnList (this, "AppliedToTxn", "", "AppliedToTxnRet", "", 1, 1, 2);
this.o = new ReferenceField (this, "", "Currency", "CurrencyRef", 2, 2, 0);
this.V = new DecimalField (this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
// Credit card details need version 4.1, and currency needs 8.0.
this.k.h ("4.1");
this.k.T ();
this.k.T ("EXCLUDE");
this.L = new AutoApplyField (this);
this.o.h ("8.0");
this.o.T ();
((QbField)this.V).h ("8.0");
// AutoApply starts at 2, so a new payment sends IsAutoApply 1 unless this is changed.
this.W = 2;
base.fields [0] = this.fml;
base.fields [1] = this.fmm;
base.fields [2] = this.fmn;
base.fields [3] = this.fmo;
base.fields [4] = this.j;
base.fields [8] = this.fmp;
base.fields [7] = this.P;
base.fields [9] = this.fmq;
base.fields [10] = this.o;
base.fields [15] = this.fms;
base.fields [16] = this.fmt;
base.fields [14] = this.E;
base.fields [6] = this.R;
base.fields [12] = this.fmr;
base.fields [5] = this.H;
base.fields [11] = this.V;
base.fields [13] = this.c;
base.fields [18] = this.L;
base.fields [19] = this.a;
base.fields [17] = this.k;
}
public ReceivePayment(object parent, object owner): base(owner) {
if (parent is Gox) {
this.events = (Gox)parent;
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
public string b() {
string value = this.fml.r ();
return value;
}
public string M() {
string value = this.fmp.r ();
return value;
}
public string h() {
string value = this.P.r ();
return value;
}
public string y() {
string value = this.H.A ();
return value;
}
public string K() {
string value = this.H.F ();
return value;
}
public string J() {
string value = this.R.A ();
return value;
}
public string F() {
string value = this.R.F ();
return value;
}
public string G() {
string value = this.c.r ();
return value;
}
public string N() {
string value = this.fmq.T ();
return value;
}
public string T() {
string value = this.E.A ();
return value;
}
public string O() {
string value = this.E.F ();
return value;
}
public string z() {
string value = this.fmr.A ();
return value;
}
public string iq() {
string value = this.fmr.F ();
return value;
}
public string ii() {
string value = this.fms.T ();
return value;
}
public string ib() {
string value = this.k.GetText ();
return value;
}
public ItemList iW() {
ItemList list = this.a.A ();
return list;
}
public void r(string value) {
this.fmp.ChangeValue (value);
}
public void b(string value) {
this.P.ChangeValue (value);
}
public void Q(string value) {
this.H.M (value);
}
public void C(string value) {
this.H.i (value);
}
public void N(string value) {
this.R.M (value);
}
public void s(string value) {
this.R.i (value);
}
public void i(string value) {
this.c.V (value);
}
public void D(string value) {
this.fmq.x (value);
}
public void J(string value) {
this.E.M (value);
}
public void p(string value) {
this.E.i (value);
}
public void e(string value) {
this.fmr.M (value);
}
public void u(string value) {
this.fmr.i (value);
}
public void F(string value) {
this.k.K (value);
}
protected internal override void CheckUpdateSupported() {
if (!((QbxmlSession)this).IsVersionAtLeast ("6.0")) {
throw new QbxmlException (752, "QBXMLVersion must be 6.0 or higher to modify Received Payments.");
}
}
protected internal override string BuildRequestBody(int mode) {
// An Add in mode 0 needs AutoApply set to something other than 0, or at least one applied
// transaction.
if (mode == 0 && 0 ==this.i() &&this.iW ().Count == 0) {
throw new QbxmlException (201, "You must specify either the AutoApply property, or individual transactions in the ApplyTo array properties.");
}
string body = base.BuildRequestBody (mode);
return body;
}
}
}
