/*
 * Updates an account after passing qbxmlversion and 6.0 to RequireVersion. It queries the account
 * by id, calls l with the wrapper, sends the Mod request, and ends with G. Any exception,
 * including the coded "500" error for a missing id, leaves Run wrapped in
 * OperationFailedException.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGT : AccountExecutorBase,Operation {
public void Run(OperationContext input) {
AccountWrapper item=new AccountWrapper(input);
try {
string setting=input.GetInput("qbxmlversion");
this.RequireVersion(setting,6.0);
this.UpdateAccount(input,item);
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
private void UpdateAccount(OperationContext input,AccountWrapper item) {
// includeretelements is handled before the id is read, so an empty id throws only after that value
// has been applied to the wrapper.
bool flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
string id=input.GetInput("id");
flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Account"};
throw CodedErrors.Create(code,message,args);
}
this.LogRequest(input,"AccountQuery",null);
try {
this.oF(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"AccountQuery",item.HX());
// l runs only after the query returned without throwing, since a failed query rethrows out of the
// method.
this.l(input,item);
this.LogRequest(input,"AccountMod",null);
try {
this.V(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"AccountMod",null);
this.G(input,item);
}
}
}
