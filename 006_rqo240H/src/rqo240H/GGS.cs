/*
 * Updates an inventory adjustment. After reading the id and applying any includeretelements value,
 * it checks the id, queries the adjustment, calls F and then A with the wrapper, sends the Mod
 * request, and ends with r. Each request is logged before its call, and the last request text is
 * logged in a finally block even when the call throws.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGS : InventoryAdjustmentExecutorBase,Operation {
public void Run(OperationContext input) {
InventoryAdjustmentWrapper item=new InventoryAdjustmentWrapper(input);
try {
this.UpdateInventoryAdjustment(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
}
}
public string mj() {
string result="";
return result;
}
private void UpdateInventoryAdjustment(OperationContext input,InventoryAdjustmentWrapper item) {
string id=input.GetInput("id");
// includeretelements is applied before the id check, so it is set on the wrapper even when a
// missing id then throws.
bool flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "InventoryAdjustment"};
throw CodedErrors.Create(code,message,args);
}
this.LogRequest(input,"InventoryAdjustmentQuery",null);
try {
this.N(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"InventoryAdjustmentQuery",item.HX());
// F and A run in this order, only after the query succeeded and before the Mod request is logged.
this.F(input,item);
this.A(input,item);
this.LogRequest(input,"InventoryAdjustmentMod",null);
try {
this.e(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogRequest(input,"InventoryAdjustmentMod",null);
this.r(input,item);
}
protected internal override int EditMode() {
int result=1;
return result;
}
}
}
