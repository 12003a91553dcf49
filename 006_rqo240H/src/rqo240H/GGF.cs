/*
 * Updates an invoice. It queries the invoice by id and can look up a customer by name or id to
 * take starting billing and shipping addresses from. It then rebuilds both addresses from the
 * input, sends the Mod request, and finishes with u and with l using a chosen culture. Run
 * tolerates one failure: any exception whose message contains the unsupported IsTaxIncluded text
 * is swallowed, so Run returns normally even though the steps after the throw did not run.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGF : InvoiceExecutorBase,Operation {
public void Run(OperationContext input) {
InvoiceWrapper item=new InvoiceWrapper(input);
try {
this.UpdateInvoice(input,item);
} catch(System.Exception ex) {
// Only this exact text is tolerated; every other exception is wrapped in OperationFailedException.
bool unsupportedField=ex.Message.Contains("The field \"IsTaxIncluded\" is not supported by this implementation.");
if(!unsupportedField) {
throw new OperationFailedException(ex);
}
}
}
public string mj() {
string result="";
return result;
}
private void UpdateInvoice(OperationContext input,InvoiceWrapper item) {
CustomerWrapper customer=new CustomerWrapper(input);
string id=input.GetInput("id");
string billingAddress;
string shippingAddress;
bool flag=TextHelper.IsEmpty(input.GetInput("includeretelements"));
if(!flag) {
item.Sk("IncludeRetElements="+input.GetInput("includeretelements"));
}
// The id is checked after the IncludeRetElements value is applied but before any request, so a
// missing id still sends nothing.
flag=!TextHelper.IsEmpty(id);
if(!flag) {
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1] { "Invoice"};
throw CodedErrors.Create(code,message,args);
}
this.LogRequest(input,"InvoiceQuery",null);
try {
this.G(input,item,id);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"InvoiceQuery",item.HX());
string customerName=input.GetInput("customername");
string customerId=input.GetInput("customerid");
// The customer lookup runs when either customername or customerid is given. When both are given
// the name wins: with name "N1" and id "X1", oV looks up "N1" and only SetCustomerName is called.
flag=TextHelper.IsEmpty(customerName)&&TextHelper.IsEmpty(customerId);
if(!flag) {
this.LogRequest(input,"CustomerQuery",null);
try {
flag=TextHelper.IsEmpty(customerName);
if(!flag) {
this.oV(input,customer,customerName);
item.SetCustomerName(customerName);
} else {
this.oQ(input,customer,customerId);
item.SetCustomerId(customerId);
}
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,customer.Hq());}this.LogResponse(input,"CustomerQuery",customer.HX());
billingAddress=customer.GetBillAddress();
shippingAddress=customer.GetShipAddress();
} else {
// Without a customer, the addresses already held by the invoice wrapper after the query become the
// starting values for BuildAddress.
billingAddress=item.GetBillAddress();
shippingAddress=item.GetShipAddress();
}
flag=TextHelper.IsEmpty(input.GetInput("template"));
if(!flag) {
item.SetTemplateName(input.GetInput("template"));
}
// The culture defaults to CultureInfo.CurrentCulture and is replaced only when rcculture is given;
// it is used only in the final l call.
System.Globalization.CultureInfo culture=CultureInfo.CurrentCulture;
flag=TextHelper.IsEmpty(input.GetInput("rcculture"));
if(!flag) {
culture=OperationBase.GetCulture(input.GetInput("rcculture"));
}
// Both addresses are rebuilt from the input even when no customer was given, starting from
// whichever source was chosen above.
item.SetBillAddress(this.BuildAddress(input,"billing",billingAddress));
item.SetShipAddress(this.BuildAddress(input,"shipping",shippingAddress));
this.l(input,item);
this.G(input,item);
this.LogRequest(input,"InvoiceMod",null);
try {
this.i(input,item);
} catch(System.Exception ex) {
throw new OperationFailedException(ex);
} finally {this.LogRequest(input,null,item.Hq());}this.LogResponse(input,"InvoiceMod",null);
this.u(input,item);
this.l(input,item,culture);
}
protected internal override int EditMode() {
int result=1;
return result;
}
}
}
