/*
 * Updates an Invoice: it requires an "id" value, runs a query stage, takes billing and shipping
 * either from a customer query stage or from b, applies the optional template and culture
 * settings, and then runs the modify stage. Each stage is bracketed by Cp with its name and Cp on
 * b.xP() in a finally, with CC only on success.
 */
using System;
using System.Globalization;

namespace rqo220j
{
	class bVV:bcO,mt{
public void sw(tfx a)
{
bkJ b=new bkJ(a);
	try{
_Update_Invoice(a,b);
	}catch(Exception ex){
// An exception whose Message contains this exact text is swallowed, so sw returns normally; any
// other exception is rethrown wrapped in dP.
bool ignored=ex.Message.Contains("The field \"IsTaxIncluded\" is not supported by this implementation.");
if (!ignored)
{throw new dP(ex);}
}
}

public string qf()
{
	string a="";
return a;
}

		private void _Update_Invoice(tfx a,bkJ b){
bxf customer=new bxf(a);
string id=a.Px("id");
string billing,shipping;
System.Globalization.CultureInfo culture;
bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="Invoice";
throw bOq.B(code,message,args);}

	Cp(a,"InvoiceQuery",null);

 try{
			this.L(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"InvoiceQuery",b.xd());

			string customerName=a.Px("customername"),customerId=a.Px("customerid");

			// A customer stage runs if either the name or the id is non-empty; when both are
			// given, the name is used.
			flag=iJ.QV(customerName) && iJ.QV(customerId);
if (!flag){
				Cp(a,"CustomerQuery",null);

 try{
				flag=iJ.QV(customerName);
				if (!flag){
				CB(a,customer,customerName);

				b.A(customerName);

					}else
					{Cn(a,customer,customerId);

				b.B(customerId);

					}
				}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,customer.xP());
}

				CC(a,"CustomerQuery",customer.xd());

				billing=customer.m();
				shipping=customer.ga();
}else
{
			billing=b.S();

			shipping=b.ut();

}
				// The template is applied only when the "template" value is non-empty under iJ.QV.
				flag=iJ.QV(a.Px("template"));
				if (!flag){
				b.cu(a.Px("template"));
}

		// The current culture is the default; a non-empty "rcculture" value replaces it with the
		// culture bWJ.h returns, and the result is passed to the final p call.
		culture=System.Globalization.CultureInfo.CurrentCulture;

				flag=iJ.QV(a.Px("rcculture"));
				if (!flag){
					culture=bWJ.h(a.Px("rcculture"));
}

			b.c(B(a,"billing",billing));

			b.ct(B(a,"shipping",shipping));

y(a,b);

this.O(a,b);

			Cp(a,"InvoiceMod",null);

 try{
			this.h(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"InvoiceMod",null);

		this.L(a,b);

			p(a,b,culture);
}

protected internal override int xI()
{
int a=1;
	return a;
}
	}
}
