/*
 * Runs a generic object update. After a preliminary call p with the context, F gets the first
 * chance to handle the request, and only when F returns false does s query the record by id and
 * send a modification built from the input. Both the query and the Mod request go through the same
 * wrapper, so whatever the query leaves in it is available to the steps that follow.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGB : ObjectExecutorBase,Operation {
public void Run(OperationContext input) {
this.p(input);
RawRequestWrapper item=new RawRequestWrapper(input);
// The boolean from F decides the path; true skips both the query and the Mod request entirely.
bool handled=this.F(item);
if(!handled) {
this.s(input,item);
}
}
public string mj() {
string result="";
return result;
}
protected internal override int EditMode() {
int result=1;
return result;
}
protected internal void s(OperationContext input,RawRequestWrapper item) {
string id=input.GetInput("id");
// The id is checked directly against null and the empty string, so a missing id throws the coded
// "500" error before anything is logged.
bool flag=id!=null&&!id.Equals("");
if(!flag) {
throw CodedErrors.Create("500","The id must be specified.",new object[0]);
}
this.LogRequest(input,item.M()+"Query",null);
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
try {
this.V(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,item.M()+"Query",item.HX());
// EditSequence is read after the query and before the wrapper calls below, then set again under
// the same key, so the Mod request carries the value read after the query.
string editSequence=item.V("EditSequence");
item.p();
item.s(input.GetInput("objectname"));
item.A(input.GetInput("objecttype"));
// The key is the object type with "ID" appended, e.g. objecttype "Vendor" gives the key "VendorID"
// paired with the requested id.
item.p(input.GetInput("objecttype")+"ID",id);
item.p("EditSequence",editSequence);
this.A(item);
this.LogRequest(input,item.M()+"Mod",null);
try {
this.T(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.G(input,item,false,"Mod");
}
}
}
