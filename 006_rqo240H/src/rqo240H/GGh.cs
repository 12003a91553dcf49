/*
 * Updates a credit card charge with a query-then-modify sequence on one wrapper: id check,
 * optional includeretelements value, query by id, V, the Mod request, and then G and b. No version
 * check is made before the update.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGh : CreditCardChargeExecutorBase,Operation {
public void Run(OperationContext input) {
CreditCardChargeWrapper item=new CreditCardChargeWrapper(input);
try {
this.UpdateCreditCardCharge(input,item);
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
private void UpdateCreditCardCharge(OperationContext input,CreditCardChargeWrapper item) {
string id=input.GetInput("id");
// A missing or empty id throws the coded "500" error, with "CreditCardCharge" paired to {0},
// before anything is logged.
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "CreditCardCharge"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
this.LogRequest(input,"CreditCardChargeQuery",null);
try {
this.M(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CreditCardChargeQuery",item.HX());
this.V(input,item);
this.LogRequest(input,"CreditCardChargeMod",null);
try {
this.p(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CreditCardChargeMod",null);
this.G(input,item);
this.b(input,item);
}
}
}
