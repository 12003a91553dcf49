/*
 * Updates a deposit after passing qbxmlversion and 7.0 to RequireVersion, a higher value than the
 * 6.0 the check and account updates pass. It validates the id, applies any includeretelements
 * value, queries the deposit, calls h, sends the Mod request, and ends with F and T.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGe : DepositExecutorBase,Operation {
public void Run(OperationContext input) {
try {
// The wrapper is created inside the try, so an exception from its constructor is also wrapped in
// OperationFailedException, unlike in the other update operations here.
DepositWrapper item=new DepositWrapper(input);
string setting=input.GetInput("qbxmlversion");
this.RequireVersion(setting,7.0);
this.UpdateDeposit(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
}
}
public string mj() {
string result="";
return result;
}
private void UpdateDeposit(OperationContext input,DepositWrapper item) {
string id=input.GetInput("id");
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Deposit"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
this.LogRequest(input,"DepositQuery",null);
try {
this.u(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"DepositQuery",item.HX());
// h runs between a successful query and the logging of the Mod request.
this.h(input,item);
this.LogRequest(input,"DepositMod",null);
try {
this.C(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"DepositMod",null);
this.F(input,item);
this.T(input,item);
}
protected internal override int EditMode() {
int result=1;
return result;
}
}
}
