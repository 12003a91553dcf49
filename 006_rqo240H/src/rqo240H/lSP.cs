/*
 * Runs a CheckAdd request. mU wraps the request in an lMu message and calls ExecuteCheckAdd,
 * rethrowing any exception wrapped in iG. ExecuteCheckAdd branches on the writetofile value: batch
 * requests store text cut from the message in QBBatchRequestAggregate, and other requests go to K.
 */
using System;
namespace rqo240H{internal class lSP:lSK, MM{
public void mU(llT request){
lMu message=new lMu(request);
try{ExecuteCheckAdd(request, message);}
catch(Exception error){
throw new iG(error);}}
public string mj() {
string result="";
return result;
}

private void ExecuteCheckAdd(llT request, lMu message){
N(request, message);
string text;
bool notBatch=!Ro.uN(request.Wo("isBatchRequest"),"true");
if(!notBatch){
message.Sd(1);}
r(request,"CheckAdd",null);
bool notWriteToFile=Ro.bo(request.Wo("writetofile"));
if(notWriteToFile){
try{
try{V(request, message);}
catch(Exception error){
throw new iG(error);}}
finally {r(request, null, message.Hq());}
b(request,"CheckAdd",null);
x(request, message);
notBatch=!Ro.uN(request.Wo("isBatchRequest"),"true");
if(!notBatch){
text=message.Hq();
// The cut is bounded by the positions of the CheckAddRq opening tag and the QBXMLMsgsRq closing
// tag in the message text.
text=lVc.i(text,text.IndexOf("<CheckAddRq>"),text.IndexOf("</QBXMLMsgsRq>"));
request.aZ("QBBatchRequestAggregate",text);
request.SY();}else {
K(request, message);}}else {
message.Sk("FullRequest=True");
message.Sd(1);V(request, message);
cc(request, message.Hq());}}
protected internal override int Hg(){
int result=0;
return result;}}}
