/*
 * Builds QBXML requests from name/value pairs or raw XML and parses the replies into a list of GPT
 * entries, each pairing an object type with XML. fieldNames and fieldValues are parallel lists:
 * BuildRequestBody walks them, and ParseResponse appends to them. LoadResponse, K and
 * ParseResponse all end in ParseResults, which reads each reply element's statusCode and then
 * throws, reports a warning, or stores the entry in results.
 */
using System;

namespace rqo240H
{
internal sealed class GPB : QbxmlComponent
{
/// <summary>
/// Kept index-aligned with fieldValues: every Add to one is paired with an Add to the other, so
/// position i in both lists describes one element.
/// </summary>
private ItemList fieldNames;
private ItemList fieldValues;
/// <summary>
/// Each direct child of the first top-level element becomes a name/value pair. A leaf gives its
/// text and any other element gives its inner content, so nested XML is kept as a string. Pairs are
/// added after those already held, and parser failures surface as code 901 carrying the XML.
/// </summary>
protected internal override void ParseResponse(string xml, bool append) {
try {
this.results = new ItemList ();
responseParser.Reset();
responseParser.SetBuildDom (true);
responseParser.Parse (xml);
responseParser.SelectPath ("/[1]");
ItemList children = responseParser.GetChildren ();
int index = 0;
while (index < children.Count) {
ParsedElement node = (ParsedElement)children [index];
string name = node.GetName ();
string value = "";
if (node.GetChildCount () == 0) {
value = node.GetText ();
} else {
value = this.responseParser.GetContent (node);
}
this.fieldNames.Add (name);
this.fieldValues.Add (value);
index++;
}
ParseResults ();
} catch (ComponentException ex) {
throw new QbxmlException (901, "Error in XML Parser:" +ex.GetErrorMessage (), xml);
}
}
protected internal override string BuildRequest(int mode, string prefix, string suffix) {
string request = GetRequestHeader(mode) +prefix +BuildRequestBody(mode) + suffix +((QbxmlSession)this).GetRequestFooter();
return request;
}
protected internal override string BuildRequestBody(int mode) {
TextBuffer builder = new TextBuffer ();
int index = 0;
while (index < fieldNames.Count) {
// For the pair ("TxnID", "12-34") this writes <TxnID>12-34</TxnID>, and the value is appended here
// as given.
builder.Append ("<" +(string) fieldNames [index] +">");
builder.Append ((string) fieldValues [index]);
builder.Append ("</" +(string) fieldNames [index] +">");
// In mode 5 only the first pair is written: index jumps to Count, and the increment below then
// ends the loop.
if (mode == 5) {
index = fieldNames.Count;
}
index++;
}
string body = builder.GetText ();
return body;
}
private string objectType = "";
private string category = "List";
private ItemList results = new ItemList ();
private bool parseResponse = true;
private bool includeLineItems = false;
private bool includeLinkedTxns = false;
/// <summary>
/// Queued request text that T wraps in a header and footer; Reset replaces it with an empty buffer.
/// </summary>
internal TextBuffer fmk = new TextBuffer ();
/// <summary>
/// Events are hooked only when the parent is a GoR. BuildFields then creates the empty lists that
/// M, b and BuildRequestBody depend on.
/// </summary>
public GPB (object parent, object owner): base(owner) {
if (parent is GoR) {
events = (GoR)parent;
}
this.BuildFields ();
}
public ItemList l() {
ItemList list = results;
return list;
}
public string G() {
string value = this.objectType;
return value;
}
public void F(string value) {
this.objectType =value;
}
public string u() {
string value = category;
return value;
}
public void e(string value) {
category =value;
}
protected internal override void BuildFields() {
this.fieldNames = new ItemList ();
this.fieldValues = new ItemList ();
results = new ItemList ();
}
public void M(string name, string value) {
fieldNames.Add (name);
fieldValues.Add (value);
}
/// <summary>
/// IndexOf finds the first match, so with duplicate names the earliest value wins; an unknown name
/// gives an empty string.
/// </summary>
public string b(string name) {
int index = fieldNames.IndexOf (name);
string value;
if (0 > index){
 value = "";
 }
else {
 value = (string)fieldValues [index];
 }
return value;
}
/// <summary>
/// A write to QueueAggregate matches no branch and reaches base.Config. The flags are read back
/// through string.Concat, which renders a bool as True or False.
/// </summary>
protected internal override string Config(ConfigLine property) {
if (property.IsNamed ("QueueAggregate")) {
if (property.IsRead ()) {
return this.T();
}
}
else if (property.IsNamed ("ParseResponse")) {
if (property.IsRead ()) {
return string.Concat (this.parseResponse);
}
parseResponse = property.GetBool ();
return "";
}
else if (property.IsNamed ("IncludeLineItems")) {
if (property.IsRead ()) {
return string.Concat (this.includeLineItems);
}
includeLineItems = property.GetBool ();
return "";
}
else if (property.IsNamed ("IncludeLinkedTxns")) {
if (property.IsRead ()) {
return string.Concat (this.includeLinkedTxns);
}
includeLinkedTxns = property.GetBool ();
return "";
}
return base.Config (property);
}
internal string T() {
string aggregate = this.GetRequestHeader () +this.fmk.GetText () + ((QbxmlSession)this).GetRequestFooter();
return aggregate;
}
internal override string GetObjectName() {
string value = this.objectType;
return value;
}
/// <summary>
/// Example: objectType Invoice with category Txn gives &lt;InvoiceQueryRq&gt;&lt;TxnID&gt;; with
/// the default category List it is &lt;InvoiceQueryRq&gt;&lt;ListID&gt;.
/// </summary>
internal override string GetQueryStart() {
string prefix = "<" + this.objectType +"QueryRq><" +category +"ID>";
return prefix;
}
internal override string GetQueryEnd() {
string suffix = "</" + this .category +"ID>";
// The include flags are added only when category is exactly Txn. For example, Invoice with
// IncludeLineItems ends with </TxnID><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>.
if (this.category.Equals ("Txn")){
 if (this.includeLineItems) {
suffix +="<IncludeLineItems>true</IncludeLineItems>";
}
if (this.includeLinkedTxns) {
suffix +="<IncludeLinkedTxns>true</IncludeLinkedTxns>";
}
}
string result = suffix +"</" +this.objectType +"QueryRq>";
return result;
}
internal override string GetDeleteStart() {
// Example: category List and objectType Customer give
// <ListDelRq><ListDelType>Customer</ListDelType>.
string prefix = "<" + category +"DelRq><" +category +"DelType>" +this.objectType +"</" +category +"DelType>";
return prefix;
}
internal override string GetDeleteEnd() {
string suffix = "</" +category +"DelRq>";
return suffix;
}
public string K(string request) {
if (request.Length == 0) {
throw new QbxmlException (201, "You cannot send an empty request with the SendRawXML method.");
}
// Cleared before sending, so it stays empty if SendToQuickBooks throws. With ParseResponse off,
// results keep their previous entries and only the raw reply is returned.
lastResponse ="";
lastResponse = SendToQuickBooks (request, 0);
if (this.parseResponse) {
responseParser.Reset();
responseParser.SetBuildDom (true);
responseParser.Parse (lastResponse);
ParseResults ();
}
string response = lastResponse;
return response;
}
public override void Reset() {
this.results =new ItemList ();
this.fmk =new TextBuffer ();
responseParser.Reset();
base.Reset ();
}
/// <summary>
/// Handles a full response envelope. Signon status is checked only when a final session ticket is
/// held, and any messageSetStatusCode attribute is reported as a reused request id. Entries are
/// then gathered with errors kept rather than raised.
/// </summary>
private void ParseForReturnedObject(string xml) {
ComponentException error;
try {
responseParser.Reset();
responseParser.SetBuildDom (true);
responseParser.Parse (xml);
} catch (ComponentException ex) {
error = ex;
throw new QbxmlException (901, "Internal error in XML Parser (ParseForReturnedObject)");
}
if (!qboeFinalSessionTicket.Equals ("")) {
error = GetStatusError (responseParser, -1, "/" +this.GetXmlRootName() +"/SignonMsgsRs/SignonTicketRs");
if (error != null) {
throw error;
}
}
try {
this.responseParser.SelectPath ("/" +this.GetXmlRootName() + "/" +this.GetXmlRootName() +"MsgsRs");
} catch (ComponentException ex) {
error = ex;
throw new QbxmlException (901, "Internal error in XML Parser (ParseForReturnedObject)");
}
int attributeCount = responseParser.GetAttributeCount ();
int index = 0;
while (index < attributeCount) {
if (responseParser.GetAttributeName (index).Equals ("messageSetStatusCode")) {
throw new QbxmlException (511, "The QBRequestId has been used previously for another request. Please use a different Id.");
}
index++;
}
this.ParseResults (false);
}
/// <summary>
/// The checks run in order, so prefix rules win over suffix rules. ItemInventoryRet gives Item,
/// ItemAssembliesCanBuildQueryRs skips the first branch and gives QBObject, CustomerTypeQueryRs
/// gives QBLists, CustomerQueryRs gives Customer, and InvoiceAddRs gives Invoice.
/// </summary>
private string GetObjectType(string name) {
if (name.StartsWith ("Item", System.StringComparison.Ordinal) && !name.StartsWith ("ItemAssembliesCanBuild", System.StringComparison.Ordinal)) {
name = "Item";
}
else if (name.StartsWith ("CreditCardCharge", System.StringComparison.Ordinal)) {
name = "CCCharge";
}
else if (name.StartsWith ("CreditCardCredit", System.StringComparison.Ordinal)) {
name = "CCCredit";
}
else if (name.StartsWith ("Class", System.StringComparison.Ordinal) ||
name.StartsWith ("CustomerType", System.StringComparison.Ordinal) ||
name.StartsWith ("JobType", System.StringComparison.Ordinal) ||
name.StartsWith ("PaymentMethod", System.StringComparison.Ordinal) ||
name.StartsWith ("PayrollItemWage", System.StringComparison.Ordinal) ||
name.StartsWith ("SalesTaxCode", System.StringComparison.Ordinal) ||
name.StartsWith ("ShipMethod", System.StringComparison.Ordinal) ||
name.StartsWith ("SalesRep", System.StringComparison.Ordinal) ||
name.StartsWith ("VendorType", System.StringComparison.Ordinal)) {
return "QBLists";
}
else if (name.StartsWith ("BillToPay", System.StringComparison.Ordinal) ||
name.StartsWith ("ItemAssembliesCanBuild", System.StringComparison.Ordinal) ||
name.StartsWith ("ListDeleted", System.StringComparison.Ordinal) ||
name.StartsWith ("ReceivePaymentToDeposit", System.StringComparison.Ordinal) ||
name.StartsWith ("Preferences", System.StringComparison.Ordinal) ||
name.StartsWith ("SalesTaxPaymentCheck", System.StringComparison.Ordinal) ||
name.StartsWith ("TxnDeleted", System.StringComparison.Ordinal)) {
return "QBObject";
}
else if (name.EndsWith ("QueryRs", System.StringComparison.Ordinal)) {
return StringHelpers.Slice(name, 0, name.Length - "QueryRs".Length);
}
else if (name.EndsWith ("AddRs", System.StringComparison.Ordinal) || name.EndsWith ("ModRs", System.StringComparison.Ordinal)) {
// AddRs and ModRs are both five characters long, so one cut serves both.
return StringHelpers.Slice(name, 0, name.Length - 5);
}
else if (name.EndsWith ("Ret", System.StringComparison.Ordinal)) {
return StringHelpers.Slice(name, 0, name.Length - 3);
}
return name;
}
private void ParseResults() {
this.ParseResults (true);
}
private void ParseResults(bool raiseErrors) {
results = new ItemList ();
string messagesPath = "/" + GetXmlRootName() + "/" +this.GetXmlRootName() +"MsgsRs/";
bool hasMessages = this.responseParser.TrySelectPath (messagesPath);
// With no message-set element the reply is taken as one object: only a root whose name ends in Ret
// yields an entry, and otherwise results stay empty.
if (!hasMessages) {
this.responseParser.SelectPath ("/");
if (this.responseParser.GetElementName ().EndsWith ("Ret", System.StringComparison.Ordinal)) {
results.Add (new GPT (GetObjectType(this.responseParser.GetElementName()), this.responseParser.GetOuterXml()));
}
return;
}
ItemList responses = this.responseParser.GetChildren ();
int index = 0;
while (index < responses.Count) {
ParsedElement response = (ParsedElement)responses [index];
string objectName = GetObjectType(response.GetName ());
string statusCode = this.responseParser.GetAttributeValue (response, "statusCode");
// The code must be a non-empty run of ASCII digits; a sign, a space or an empty attribute fails
// with 901 before int.Parse runs.
if (statusCode.Length == 0) {
throw new QbxmlException (901, "Failure to parse error code");
}
int position = 0;
while (position < statusCode.Length) {
if (statusCode [position] < '0' || statusCode [position] > '9') {
throw new QbxmlException (901, "Failure to parse error code");
}
position++;
}
int code = int.Parse (statusCode);
string message = this.responseParser.GetAttributeValue (response, "statusMessage");
ComponentException error = this.MapStatusCode(code, message, -1);
string content = this.responseParser.GetContent (response);
// A nonzero mapped error is thrown unless it counts as a warning, and nothing is raised when
// raiseErrors is false. If the entry is still kept, its XML is the whole reply element wrapped
// again in root and message-set tags, not its inner content.
if ((error != null) && (error.GetCode () != 0)) {
if (raiseErrors) {
if (this.IsWarningCode (code)) {
this.ReportWarning (code, error.GetErrorMessage ());
}
else {
throw error;
}
}
content = "<" + GetXmlRootName() +"><" +this.GetXmlRootName() +"MsgsRs>" +this.responseParser.GetOuterXml (response) +"</" +GetXmlRootName() +"MsgsRs></" +this.GetXmlRootName() +">";
}
try {
this.results.Add (new GPT (objectName, content));
} catch (ComponentException) {
throw new QbxmlException (901, "Internal error in XML Parser (ParseResults).");
}
index++;
}
}
public override void LoadResponse(string response) {
// Reset runs first so entries from an earlier load are dropped. Text containing the root start tag
// takes the envelope path, other non-empty text is parsed as bare elements, and an empty string
// only clears state.
this.Reset ();
lastResponse =response;
if (response.IndexOf ("<" + this.GetXmlRootName() +">", System.StringComparison.Ordinal) != -1) {
ParseForReturnedObject(response);
}
else if (!"".Equals (response)) {
ParseResponse(response, false);
}
}
protected internal override void CheckUpdateSupported() {
}
}
}
