/*
 * Updates a credit card credit: id check, optional includeretelements value, the query by id
 * through w, a call to u, the Mod request through N, and then G and V. Each request logs its name
 * first and its last request text in a finally block, and only a successful query has its response
 * text logged.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGy : CreditCardCreditExecutorBase,Operation {
public void Run(OperationContext input) {
CreditCardCreditWrapper item=new CreditCardCreditWrapper(input);
try {
this.UpdateCreditCardCredit(input,item);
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
private void UpdateCreditCardCredit(OperationContext input,CreditCardCreditWrapper item) {
string id=input.GetInput("id");
// A missing or empty id throws the coded "500" error, with "CreditCardCredit" paired to {0},
// before any logging.
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "CreditCardCredit"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
this.LogRequest(input,"CreditCardCreditQuery",null);
try {
this.w(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CreditCardCreditQuery",item.HX());
// u sits between a successful query and the logging of the Mod request, so it never runs when the
// query failed.
this.u(input,item);
this.LogRequest(input,"CreditCardCreditMod",null);
try {
this.N(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CreditCardCreditMod",null);
this.G(input,item);
this.V(input,item);
}
}
}
