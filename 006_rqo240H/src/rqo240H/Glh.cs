/*
 * Runs a query whose returned records are loaded into ItemWrapper objects and written as output
 * rows, with an exact-name lookup as a separate path. When namematchtype is EXACT, Run sends a
 * single request for the given name and returns without storing anything in
 * OperationBase.queriesById. Otherwise it builds a paged list query from modified-date, include
 * and type inputs, stores it under connectionguid, and a later call with rows@next resumes it.
 * Captured errors close the query and are rethrown as OperationFailedException.
 */
using System;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Windows.Forms;

namespace rqo240H {
internal class Glh : ItemExecutorBase, Operation {
public void Run(OperationContext context){
int rowCount=0;
string nextRow=context.GetInput("rows@next");
string connectionId=context.GetInput("connectionguid");
// The default output is entity, not transaction; lineitem keeps only records whose GetLineCount()
// is positive.
string outputItem=TextHelper.OrFallback(context.GetInput("outputitem"), "entity");
System.Exception error=null;
// Created before the try block so that the finally block can close it on failure.
QbxmlQueryWrapper request = new QbxmlQueryWrapper (context); request.Sk("WarningCodes=500");
try{
int maxResults=0;
int pageSize = 0;
string versionText=context.GetInput("qbxmlversion");
string maxResultsText=context.GetInput("maxresults");
string pageSizeText=context.GetInput("pagesize");
// An empty pagesize disables paging; a non-numeric one becomes a coded 500 error naming PageSize.
if(!TextHelper.IsEmpty(pageSizeText)){
try{
pageSize=(int)InputParser.ToNumber(pageSizeText);
}catch(System.Exception){
throw CodedErrors.Create("500", "A non-integral value was specified for {0}, which must be an integer.", new object[] { "PageSize" });
}
}
double version=ParseNumber(versionText);
// Below version 5 paging is off, so a resume call only closes the stored query.
if(version<5){
pageSize=0;
}
// maxResults is read only while paging is on and otherwise stays 0, meaning unlimited. F(pageSize)
// is called here for no limit or a limit above the page size, and after the filters for a limit
// within it.
if(pageSize>0){
if(!TextHelper.IsEmpty(maxResultsText)){
maxResults=(int)InputParser.ToNumber(maxResultsText);
}
if(maxResults<=0||maxResults>pageSize){
request.F(pageSize);
}
}
bool isFirstPage=true;
// rows@next and a stored query for connectionguid must come together; either alone raises a coded
// 500 error.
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
string nameMatchType=TextHelper.OrFallback(context.GetInput("namematchtype"), "");
// The match is case-sensitive, so "exact" goes through the paged list path instead.
if(nameMatchType.Equals("EXACT")){
ItemWrapper getRequest = new ItemWrapper(context);
getRequest.Sk("WarningCodes=500");
string name=context.GetInput("name");
// The exact path needs a name; an empty one raises a coded 500 error.
if (TextHelper.IsEmpty(name)){
throw CodedErrors.Create("500", "Please enter the {0} fullname to search for in QuickBooks.", new object[] { "Item" });
}
try{
IY(context,getRequest,name);
}finally{
// The get request is logged in the finally block, so it is recorded even when IY throws.
LogRequest(context,"Item Get Request:", getRequest.Hq());
}
this.F(context, getRequest);
// This path returns before anything is stored in queriesById, so it can't be resumed with
// rows@next.
return;
}
OperationBase.queriesById.Put(connectionId,request);
ce(context,request);request.M(18);
// startdate and enddate are formatted as date-times and act as the modified range;
// startmodifieddate and endmodifieddate override them one end at a time.
string startModifiedDate=FormatDateTime(context,context.GetInput("startdate"));
string endModifiedDate=FormatDateTime(context,context.GetInput("enddate"));
if(!TextHelper.IsEmpty(context.GetInput("startmodifieddate"))){
startModifiedDate=FormatDateTime(context,context.GetInput("startmodifieddate"));
}
if(!TextHelper.IsEmpty(context.GetInput("endmodifieddate"))){
endModifiedDate=FormatDateTime(context,context.GetInput("endmodifieddate"));
}
string includeRetElements=context.GetInput("includeretelements");
if(!TextHelper.IsEmpty(includeRetElements)){
request.Sk("IncludeRetElements="+includeRetElements);
}
ApplyListFilters(context, request, startModifiedDate, endModifiedDate, maxResultsText);
// type is lower-cased and defaults to all (0); an unrecognised value makes no xh call.
string itemType=TextHelper.OrFallback(context.GetInput("type"), "all").ToLower();
if(itemType.Equals("all")){
request.xh(0);
}else if(itemType.Equals("discount")){
request.xh(5);
}else if(itemType.Equals("group")){
request.xh(10);
}else if(itemType.Equals("inventory")){
request.xh(2);
}else if(itemType.Equals("inventoryassembly")){
request.xh(9);
}else if(itemType.Equals("noninventory")){
request.xh(3);
}else if(itemType.Equals("othercharge")){
request.xh(8);
}else if(itemType.Equals("payment")){
request.xh(4);
}else if(itemType.Equals("salestax")){
request.xh(6);
}else if(itemType.Equals("salestaxgroup")){
request.xh(11);
}else if(itemType.Equals("service")){
request.xh(1);
}else if(itemType.Equals("subtotal")){
request.xh(7);
}
if(pageSize>0){
if(maxResults>0&&maxResults<=pageSize){
request.F(pageSize);
}
}
this.LogQueryRequest(context,request);
this.cB(context,request);
LogResponse(context,context.GetInput("entityname")+"Query",null);

// The loop stops at maxresults counted rows or when index reaches request.K().
for(int index=0;(((maxResults<=0||rowCount<maxResults)));++index){
if(!(index<request.K())){
break;
}
ItemWrapper row=new ItemWrapper();
row.Sk("EnforceMaxLength=False");
row.SB(request.K(index));
context.RestartRow(null);
if(outputItem.Equals("entity")||(outputItem.Equals("lineitem")&&row.GetLineCount()>0)){
rowCount++;
// The marker is the running count, or empty for the row that reaches maxresults or when M()
// returns 0.
if(maxResults!=rowCount&&request.M()!=0){
Ij(context,row,rowCount+"");
}else{
Ij(context,row,"");
}
}else if (request.M()>0 && outputItem.Equals("lineitem")){
context.SetValue("rows@next",Convert.ToString(rowCount));
context.EndRow();
}
}
// If neither condition holds, the query remains open for the next page.
if(maxResults==rowCount&&maxResults!=0 || request.M()==0){
CloseQuery(context,request,connectionId);
}
}else{
// The stored request is reused, so filter inputs sent with a resume call are not applied.
request=(QbxmlQueryWrapper)OperationBase.queriesById.Get(connectionId);
if(pageSize>0&&request.M()>0){
if(maxResults>0&&rowCount>=maxResults){
CloseQuery(context,request,connectionId);
}else{
string nextRowText=context.GetInput("rows@next");
// rowCount continues from rows@next; a non-numeric value makes int.Parse throw, which is captured
// below.
rowCount=int.Parse(nextRowText);
cN(request,context);
for(int index=0;(((maxResults<=0||rowCount<maxResults)));++index){
if(!(index<request.K())){
break;
}
ItemWrapper row=new ItemWrapper(context);
row.Sk("EnforceMaxLength=False");
row.SB(request.K(index));
context.RestartRow(null);
if(outputItem.Equals("entity")||(outputItem.Equals("lineitem")&&row.GetLineCount()>0)){
rowCount++;
if(maxResults!=rowCount&&request.M()!=0){
Ij(context,row,rowCount+"");
}else{
Ij(context,row,"");
}
}else if (request.M()>0 && outputItem.Equals("lineitem")){
context.SetValue("rows@next",Convert.ToString(rowCount));
context.EndRow();
}
}
if(maxResults==rowCount&&maxResults!=0 || request.M()==0){
CloseQuery(context,request,connectionId);
}
}
}else{
// A resume call without paging, or when M() is not positive, only closes the stored query.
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
public Glh (){}
}
}
