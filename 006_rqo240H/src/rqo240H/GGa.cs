/*
 * Updates an estimate by querying it by id and optionally looking up a customer by name or id for
 * starting addresses. It sets the billing address, and sets the shipping address only for some
 * values returned by item.r(). It then calls A and x, sends the Mod request, and ends with y and
 * G. Errors inside each request are wrapped in OperationFailedException.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGa : EstimateExecutorBase,Operation {
public void Run(OperationContext input) {
EstimateWrapper item=new EstimateWrapper(input);
try {
this.UpdateEstimate(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
}
}
public string mj() {
string result="";
return result;
}
private void UpdateEstimate(OperationContext input,EstimateWrapper item) {
CustomerWrapper customer=new CustomerWrapper(input);
string id=input.GetInput("id");
string billingAddress;
string shippingAddress;
bool flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Estimate"};
throw CodedErrors.Create(code,message,args);
}
this.LogRequest(input,"EstimateQuery",null);
try {
this.N(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"EstimateQuery",item.HX());
string customerName=input.GetInput("customername");
string customerId=input.GetInput("customerid");
// When both customername and customerid are given, only the name is used for the lookup and passed
// to item.V; item.G receives the id only when the name is empty.
flag=TextHelper.IsEmpty(customerName)&&TextHelper.IsEmpty(customerId);
if(!flag) {
this.LogRequest(input,"CustomerQuery",null);
try {
flag=TextHelper.IsEmpty(customerName);
if(!flag) {
this.oV(input,customer,customerName);
item.V(customerName);
} else {
this.oQ(input,customer,customerId);
item.G(customerId);
}
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,customer.Hq());}this.LogResponse(input,"CustomerQuery",customer.HX());
billingAddress=customer.GetBillAddress();
shippingAddress=customer.GetShipAddress();
} else {
// Without a customer, billing starts from item.D() and shipping from Sk called with the bare name
// "ShippingAddress"; the shipping step below calls Sk with a name=value string instead.
billingAddress=item.D();
shippingAddress=item.Sk("ShippingAddress");
}
// The billing address is always rebuilt from the input, whereas writing the shipping address
// depends on the check below.
item.l(this.BuildAddress(input,"billing",billingAddress));
flag=!item.r().Equals("CA2.0")&&!item.r().Equals("CA3.0")&&!item.r().Equals("UK2.0")&&!item.r().Equals("UK3.0")&&!item.r().Equals("OZ2.0")&&!item.r().Equals("AU3.0")&&!(TextHelper.ToDouble(item.r(),8.0,CultureInfo.InvariantCulture)<7.0);
if(flag) {
item.Sk("ShippingAddress="+this.BuildAddress(input,"shipping",shippingAddress));
}
this.A(input,item);
this.x(input,item);
this.LogRequest(input,"EstimateMod",null);
try {
this.s(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"EstimateMod",null);
this.y(input,item);
this.G(input,item);
}
protected internal override int EditMode() {
int result=1;
return result;
}
}
}
