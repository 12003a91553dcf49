/*
 * Runs a query whose returned records are loaded into InvoiceWrapper objects and written to the
 * context as output rows, one page per call, with values formatted in a chosen culture. Run
 * resolves the culture, paging, date, reference, customer, account and paid-status inputs, then
 * either starts a query and stores it in OperationBase.queriesById under connectionguid, or
 * resumes the stored one when rows@next is also supplied. Each kept record is passed to l together
 * with the include list and culture. Any exception is captured, the query is closed, and the
 * message is rethrown as OperationFailedException.
 */
using System;
using System.Globalization;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Windows.Forms;

namespace rqo240H {
internal class Glc : InvoiceExecutorBase, Operation {
public void Run(OperationContext context){
int rowCount=0;
// The current culture is the default; a non-empty rcculture input replaces it through
// OperationBase.GetCulture, and the result is passed to l for each row.
System.Globalization.CultureInfo culture=System.Globalization.CultureInfo.CurrentCulture;
if(!TextHelper.IsEmpty(context.GetInput("rcculture"))){
culture=OperationBase.GetCulture(context.GetInput("rcculture"));
}
string nextRow=context.GetInput("rows@next");
string connectionId=context.GetInput("connectionguid");
string outputItem=TextHelper.OrFallback(context.GetInput("outputitem"), "transaction");
System.Exception error=null;
// The request exists before the try block so that the finally block can close it even when input
// checks throw.
QbxmlQueryWrapper request = new QbxmlQueryWrapper (context); request.Sk("WarningCodes=500");
string includeRetElements=context.GetInput("includeretelements");
SimpleList<string> retElements=new SimpleList<string>();
// includeretelements is split on commas into retElements for l, and the raw string also goes on
// the request for a first page.
OperationBase.AddCommaSeparated(includeRetElements,retElements);
try{
int maxResults=0;
int pageSize = 0;
string versionText=context.GetInput("qbxmlversion");
string maxResultsText=context.GetInput("maxresults");
string pageSizeText=context.GetInput("pagesize");
// A blank pagesize means no paging; a non-numeric value becomes a coded 500 error naming PageSize.
if(!TextHelper.IsEmpty(pageSizeText)){
try{
pageSize=(int)InputParser.ToNumber(pageSizeText);
}catch(System.Exception){
throw CodedErrors.Create("500", "A non-integral value was specified for {0}, which must be an integer.", new object[] { "PageSize" });
}
}
double version=ParseNumber(versionText);
// Versions below 5 turn paging off, which makes any later resume call only close the stored query.
if(version<5){
pageSize=0;
}
// maxResults is read only while paging is on and otherwise stays 0, meaning no row limit.
// F(pageSize) runs here for no limit or a limit above the page size, and after the filters for a
// limit within it, so it runs once whenever pageSize is positive.
if(pageSize>0){
if(!TextHelper.IsEmpty(maxResultsText)){
maxResults=(int)InputParser.ToNumber(maxResultsText);
}
if(maxResults<=0||maxResults>pageSize){
request.F(pageSize);
}
}
bool isFirstPage=true;
// A resume call needs rows@next plus a stored query for connectionguid; either one alone raises a
// coded 500 error.
if(!TextHelper.IsEmpty(nextRow)&&!TextHelper.IsEmpty(connectionId)&&OperationBase.queriesById.ContainsKey(connectionId)){
isFirstPage=false;
}else{
if(!TextHelper.IsEmpty(nextRow)){
throw CodedErrors.Create("500", "Unable to retrieve next page of results from a closed connection.", new object[0]);
}
if(!TextHelper.IsEmpty(connectionId)&&OperationBase.queriesById.ContainsKey(connectionId)){
throw CodedErrors.Create("500", "Attempted to retrieve next page of results without a starting point.", new object[0]);
}
}
if(isFirstPage){
// Storing the request before sending lets a later call with the same connectionguid continue it.
OperationBase.queriesById.Put(connectionId,request);
ce(context,request);request.M(4);
string referenceNumber=context.GetInput("referencenumber");
string customerName=context.GetInput("customername");
string customerId=context.GetInput("customerid");
string account=context.GetInput("account");
string accountId=context.GetInput("accountid");
// Transaction-date inputs override startdate and enddate; date sets both ends only when both are
// still empty.
string startDate=OperationBase.FormatDate(context.GetInput("startdate"));
string endDate=OperationBase.FormatDate(context.GetInput("enddate"));
if(!TextHelper.IsEmpty(context.GetInput("starttxndate"))){
startDate=OperationBase.FormatDate(context.GetInput("starttxndate"));
}
if(!TextHelper.IsEmpty(context.GetInput("endtxndate"))){
endDate=OperationBase.FormatDate(context.GetInput("endtxndate"));
}
if(!TextHelper.IsEmpty(context.GetInput("date"))&&TextHelper.IsEmpty(startDate)&&TextHelper.IsEmpty(endDate)){
startDate=OperationBase.FormatDate(context.GetInput("date"));
endDate=OperationBase.FormatDate(context.GetInput("date"));
}
string startModifiedDate=FormatDateTime(context,context.GetInput("startmodifieddate"));
string endModifiedDate=FormatDateTime(context,context.GetInput("endmodifieddate"));
if(!TextHelper.IsEmpty(includeRetElements)){
request.Sk("IncludeRetElements="+includeRetElements);
}
ApplyTransactionFilters(context, request, referenceNumber, customerName, customerId, account, accountId, startDate, endDate, startModifiedDate, endModifiedDate, maxResultsText);
// paidstatus is matched after lower-casing; anything else, including empty, selects 0.
string paidStatus=context.GetInput("paidstatus").ToLower();
if(paidStatus.Equals("all")){
request.xy(1);
}else if(paidStatus.Equals("paid")){
request.xy(2);
}else if(paidStatus.Equals("unpaid")){
request.xy(3);
}else{
request.xy(0);
}
// ispaid, when recognised, overrides paidstatus and is matched case-sensitively, so "TRUE" is
// ignored.
if(!TextHelper.IsEmpty(context.GetInput("ispaid"))){
string isPaid=context.GetInput("ispaid");
if(isPaid.Equals("true")||isPaid.Equals("t")||isPaid.Equals("1")){
request.xy(2);
}else if(isPaid.Equals("false")||isPaid.Equals("f")||isPaid.Equals("0")){
request.xy(3);
}
}
if(pageSize>0){
if(maxResults>0&&maxResults<=pageSize){
request.F(pageSize);
}
}
this.LogQueryRequest(context,request);
this.cB(context,request);
LogResponse(context,context.GetInput("entityname")+"Query",null);

// The loop runs until maxresults rows are counted or index reaches request.K().
for(int index=0;(((maxResults<=0||rowCount<maxResults)));++index){
if(!(index<request.K())){
break;
}
InvoiceWrapper row=new InvoiceWrapper();
row.Sk("EnforceMaxLength=False");
row.SB(request.K(index));
context.RestartRow(null);
// Besides transaction, lineitem keeps only records with line items and linkedtxn only records with
// linked transactions; other records are not counted.
if(outputItem.Equals("transaction")||(outputItem.Equals("lineitem")&&row.LineCount()>0)||(outputItem.Equals("linkedtxn")&&row.LinkedTxnCount()>0)){
rowCount++;
// The marker is the running count, or empty for the row that reaches maxresults or when M()
// returns 0. Example: maxresults 2 gives "1" then "".
if(maxResults!=rowCount&&request.M()!=0){
l(context,row,rowCount+"", retElements,culture);
}else{
l(context,row,"", retElements,culture);
}
}else if (request.M()>0){
context.SetValue("rows@next",Convert.ToString(rowCount));
context.EndRow();
}
}
// Otherwise the query stays open for the next page.
if(maxResults==rowCount&&maxResults!=0 || request.M()==0){
CloseQuery(context,request,connectionId);
}
}else{
// The stored request is reused, so filter and paid-status inputs sent with a resume call have no
// effect.
request=(QbxmlQueryWrapper)OperationBase.queriesById.Get(connectionId);
if(pageSize>0&&request.M()>0){
if(maxResults>0&&rowCount>=maxResults){
CloseQuery(context,request,connectionId);
}else{
string nextRowText=context.GetInput("rows@next");
// rowCount restarts from rows@next so that numbering and the limit continue; int.Parse throws on a
// non-numeric value, which is then captured.
rowCount=int.Parse(nextRowText);
cN(request,context);
for(int index=0;(((maxResults<=0||rowCount<maxResults)));++index){
if(!(index<request.K())){
break;
}
InvoiceWrapper row=new InvoiceWrapper();
row.Sk("EnforceMaxLength=False");
row.SB(request.K(index));
context.RestartRow(null);
if(outputItem.Equals("transaction")||(outputItem.Equals("lineitem")&&row.LineCount()>0)||(outputItem.Equals("linkedtxn")&&row.LinkedTxnCount()>0)){
rowCount++;
if(maxResults!=rowCount&&request.M()!=0){
l(context,row,rowCount+"", retElements,culture);
}else{
l(context,row,"", retElements,culture);
}
}else if (request.M()>0){
context.SetValue("rows@next",Convert.ToString(rowCount));
context.EndRow();
}
}
if(maxResults==rowCount&&maxResults!=0 || request.M()==0){
CloseQuery(context,request,connectionId);
}
}
}else{
// Without paging, or when M() is not positive, a resume call just closes the stored query.
CloseQuery(context,request,connectionId);
}
}
}catch(System.Exception exception){ error = exception; }finally{
if(error!=null){
// The query is closed before the message is rethrown as OperationFailedException.
CloseQuery(context,request,connectionId);
throw new OperationFailedException(TextHelper.ErrorMessage(error));
}
}
}
/// <summary>
/// mj always returns an empty string.
/// </summary>
public string mj(){ string result = "";  return result; }
public Glc (){}
private static string q="searchinvoices";
}
}
