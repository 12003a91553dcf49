/*
 * Updates a check after passing qbxmlversion and 6.0 to RequireVersion. It validates the id,
 * applies any includeretelements value, queries the check by id, calls N, sends the Mod request,
 * and ends with x and then K. The last request text of each request is logged in a finally block,
 * and its response is logged only on success.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGc : CheckExecutorBase,Operation {
public void Run(OperationContext input) {
CheckWrapper item=new CheckWrapper(input);
try {
string setting=input.GetInput("qbxmlversion");
this.RequireVersion(setting,6.0);
this.UpdateCheck(input,item);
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
private void UpdateCheck(OperationContext input,CheckWrapper item) {
string id=input.GetInput("id");
// The id is checked before includeretelements is applied, so a missing id leaves the wrapper
// untouched.
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Check"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
this.LogRequest(input,"CheckQuery",null);
try {
this.D(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CheckQuery",item.HX());
// N is called only after the query succeeded, and before the Mod request is logged.
this.N(input,item);
this.LogRequest(input,"CheckMod",null);
try {
this.u(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CheckMod",null);
this.x(input,item);
this.K(input,item);
}
}
}
