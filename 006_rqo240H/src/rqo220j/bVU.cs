/*
 * Updates an Estimate: after requiring an "id" value and running a query stage for it, it picks
 * billing and shipping values, sets them on b, and then runs the modify stage. When a customer
 * name or id is given, a customer query stage supplies the addresses; otherwise they are read from
 * b. Every stage is bracketed by Cp calls, the closing one in a finally, with CC only on success.
 */
using System;
using System.Globalization;

namespace rqo220j
{
	class bVU:bcx,mt{
public void sw(tfx a)
{
bJt b=new bJt(a);
	try{
_Update_Estimate(a,b);
	}catch(Exception ex){
throw new dP(ex);
}
}

public string qf()
{
	string a="";
return a;
}

		private void _Update_Estimate(tfx a,bJt b){
bxf customer=new bxf(a);
string id=a.Px("id");
string billing,shipping;


bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="Estimate";
throw bOq.B(code,message,args);}

	Cp(a,"EstimateQuery",null);

 try{
			u(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"EstimateQuery",b.xd());

			string customerName=a.Px("customername"),customerId=a.Px("customerid");

			// The customer stage runs when at least one of "customername" and "customerid" is not
			// empty under iJ.QV.
			flag=iJ.QV(customerName) && iJ.QV(customerId);
if (!flag){
				Cp(a,"CustomerQuery",null);

 try{
				// A customer name takes precedence; the id is used only when the name is empty, so
				// if both are given the id is ignored.
				flag=iJ.QV(customerName);
				if (!flag){
				CB(a,customer,customerName);

				b.V(customerName);

					}else
					{
				Cn(a,customer,customerId);

				b.g(customerId);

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
			billing=b.L();
			shipping=b.Ij("ShippingAddress");
}
			b.y(this.B(a,"billing",billing));
// The shipping value is set only when b.CP() equals none of the six listed strings and iJ.L of it,
// called with 8 and the invariant culture, is not below 7; for "UK3.0" the whole condition is
// false and nothing is set.
flag=!b.CP().Equals("CA2.0") && !b.CP().Equals("CA3.0") && !b.CP().Equals("UK2.0") && !b.CP().Equals("UK3.0") && !b.CP().Equals("OZ2.0") && !b.CP().Equals("AU3.0") && !(iJ.L(b.CP(),8d,System.Globalization.CultureInfo.InvariantCulture)<7d);
if (!flag){
} else
{
			b.Ij("ShippingAddress="+this.B(a,"shipping",shipping));}

			base.Q(a,b);
			this.h(a,b);

			Cp(a,"EstimateMod",null);

 try{
			this.J(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"EstimateMod",null);

			F(a,b);

this.O(a,b);
}

protected internal override int xI()
{
int a=1;
	return a;
}
	}
}
