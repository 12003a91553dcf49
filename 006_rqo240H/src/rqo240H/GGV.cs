/*
 * Updates a bill. After the id check and any includeretelements value, it queries the bill by id,
 * calls F, sends the Mod request, and then calls K and y in that order. Failures inside each
 * request are wrapped in OperationFailedException and wrapped again by the catch in Run.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGV : BillExecutorBase,Operation {
public void Run(OperationContext input) {
BillWrapper item=new BillWrapper(input);
try {
this.UpdateBill(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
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
private void UpdateBill(OperationContext input,BillWrapper item) {
string id=input.GetInput("id");
// TextHelper.IsEmpty decides the check, so a missing id throws the coded "500" error before any
// request is logged.
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Bill"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
this.LogRequest(input,"BillQuery",null);
try {
this.G(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"BillQuery",item.HX());
// F is reached only after the query succeeded, and it runs before the Mod request.
this.F(input,item);
this.LogRequest(input,"BillMod",null);
try {
this.A(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"BillMod",null);
this.K(input,item);
this.y(input,item);
}
}
}
