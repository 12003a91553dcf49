/*
 * Updates a bill payment made by check, following the credit card variant but passing "check" to
 * s. RequireVersion is called with qbxmlversion and 6.0 both in Run and again at the start of
 * UpdateCheckPayment. The payment method is set to 1 in Run and then to 0 in UpdateCheckPayment.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGi : lSF,Operation {
public string mj() {
string result="";
return result;
}
public void Run(OperationContext input) {
BillPaymentWrapper item=new BillPaymentWrapper(input);
try {
string setting=input.GetInput("qbxmlversion");
this.RequireVersion(setting,6.0);
item.SetPaymentMethod(1);
this.UpdateCheckPayment(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
}
}
protected internal override int EditMode() {
int result=1;
return result;
}
private void UpdateCheckPayment(OperationContext input,BillPaymentWrapper item) {
string setting=input.GetInput("qbxmlversion");
this.RequireVersion(setting,6.0);
// This call runs after the one in Run, so 0 is the value the wrapper holds for the query and the
// Mod request.
item.SetPaymentMethod(0);
string id=input.GetInput("id");
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "BillPayment"};
throw CodedErrors.Create(code,message,args);
}
// The query is logged before includeretelements is applied, unlike in the other updates, but both
// happen before the query call itself.
this.LogRequest(input,"BillPaymentCheckQuery",null);
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
try {
this.Q(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"BillPaymentCheckQuery",item.HX());
// "check" is passed between the query and the Mod request, where the credit card variant passes
// "credit".
this.s(input,item,"check");
this.LogRequest(input,"BillPaymentCheckMod",null);
try {
this.M(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"BillPaymentCheckMod",null);
this.x(input,item);
this.A(input,item,"Update BillPayment Success.");
}
}
}
