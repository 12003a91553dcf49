/*
 * Updates an employee using two requests on one wrapper. After checking the id, it queries the
 * employee by id, calls N with the input and the wrapper, sends the Mod request, and then calls y
 * and O. Each request is logged before it starts, and its last request text is logged in a finally
 * block, so it is recorded even when the call throws.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGD : EmployeeExecutorBase,Operation {
public void Run(OperationContext input) {
EmployeeWrapper item=new EmployeeWrapper(input);
try {
this.UpdateEmployee(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
}
}
public string mj() {
string result="";
return result;
}
private void UpdateEmployee(OperationContext input,EmployeeWrapper item) {
string id=input.GetInput("id");
// An empty or missing id stops the operation with code "500" before any request is made; the
// one-element args array pairs "Employee" with the {0} placeholder.
bool flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Employee"};
throw CodedErrors.Create(code,message,args);
}
flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
this.LogRequest(input,"EmployeeQuery",null);
try {
this.IY(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"EmployeeQuery",item.HX());
this.N(input,item);
this.LogRequest(input,"EmployeeMod",null);
try {
this.C(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"EmployeeMod",null);
this.y(input,item);
this.O(input,item);
}
protected internal override int EditMode() {
int result=1;
return result;
}
}
}
