/*
 * Updates a credit memo. It checks the id, applies any includeretelements value, queries the memo
 * by id, calls l and G, sends the Mod request, and ends with u and T.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGx : CreditMemoExecutorBase,Operation {
public void Run(OperationContext input) {
CreditMemoWrapper item=new CreditMemoWrapper(input);
try {
this.UpdateCreditMemo(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
}
}
public string mj() {
string result="";
return result;
}
private void UpdateCreditMemo(OperationContext input,CreditMemoWrapper item) {
string id=input.GetInput("id");
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "CreditMemo"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
// Unlike the other updates, the id is passed as the text argument when the query is logged.
this.LogRequest(input,"CreditMemoQuery",id);
try {
this.u(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CreditMemoQuery",item.HX());
this.l(input,item);
this.G(input,item);
this.LogRequest(input,"CreditMemoMod",null);
try {
this.h(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CreditMemoQuery",null);
// This u is the two-argument overload; the three-argument u, taking the id, ran the query above.
this.u(input,item);
this.T(input,item);
}
protected internal override int EditMode() {
int result=1;
return result;
}
}
}
