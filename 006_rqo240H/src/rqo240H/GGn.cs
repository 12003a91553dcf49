/*
 * Updates a customer. After the id check and any includeretelements value, it queries the customer
 * by id, calls V, s, b and p, rebuilds billing and shipping addresses from the input, sends the
 * Mod request, and finishes with i and e.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGn : CustomerExecutorBase,Operation {
public void Run(OperationContext input) {
CustomerWrapper item=new CustomerWrapper(input);
try {
this.UpdateCustomer(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
}
}
public string mj() {
string result="";
return result;
}
private void UpdateCustomer(OperationContext input,CustomerWrapper item) {
string id=input.GetInput("id");
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Customer"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
this.LogRequest(input,"CustomerQuery",null);
try {
// oQ is the same call the invoice and estimate updates use to look up a customer by id, here run
// on the customer being updated.
this.oQ(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CustomerQuery",item.HX());
this.V(input,item);
this.s(input,item);
this.b(input,item);
this.p(input,item);
// GetBillAddress and GetShipAddress are read after the query and the four calls above, passed to
// BuildAddress as starting values, and written back before the Mod request.
item.SetBillAddress(this.BuildAddress(input,"billing",item.GetBillAddress()));
item.SetShipAddress(this.BuildAddress(input,"shipping",item.GetShipAddress()));
this.LogRequest(input,"CustomerMod",null);
try {
this.O(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"CustomerMod",null);
this.i(input,item);
this.e(input,item);
}
protected internal override int EditMode() {
int result=1;
return result;
}
}
}
