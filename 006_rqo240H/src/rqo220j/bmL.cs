/*
 * Updates a SalesReceipt: sw checks for an "id" value before calling the update, which checks it
 * again, runs a query stage, picks billing and shipping from a customer query stage or from b,
 * sets both on b, and then runs the modify stage. Each stage opens with Cp naming it and closes
 * with Cp on b.xP() in a finally; CC follows only on success.
 */
using System;

namespace rqo220j
{
	class bmL:bYR,mt{

public void sw(tfx a)
{
bUV b=new bUV(a);
	try{
		// The missing-id error is thrown inside the try, so it reaches the caller wrapped in dP
		// like any other failure.
		bool flag=iJ.QV(a.Px("id"));
if (!flag){
_Update_SalesReceipt(a,b);
} else
{		string code="500";
		string message="Please enter the ID of the {0} you want to update.";
		object[] args=new object[1];
args[0]="SalesReceipt";
throw bOq.B(code,message,args);}
}
	catch(Exception ex){
throw new dP(ex);
}
}

public string qf()
{
	string a="";
return a;
}
protected internal override int xI()
{
int a=1;
	return a;
}
		private void _Update_SalesReceipt(tfx a,bUV b){
bxf customer=new bxf(a);
		string billing,shipping,id;

bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

			id=a.Px("id");
			flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="SalesReceipt";
throw bOq.B(code,message,args);}

	Cp(a,"SalesReceiptQuery",null);

 try{
			D(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"SalesReceiptQuery",b.xd());

			string customerName=a.Px("customername"),customerId=a.Px("customerid");

			// The customer stage runs if the name or the id is non-empty, and the name is
			// preferred when both are present.
			flag=iJ.QV(customerName) && iJ.QV(customerId);
if (!flag){
				Cp(a,"CustomerQuery",null);

 try{
				flag=iJ.QV(customerName);
				if (!flag){
				CB(a,customer,customerName);

				b.O(customerName);

					}else
					{
					// When control reaches this point the name is empty and the outer test
					// guarantees the id is not, so this check always passes.
					flag=iJ.QV(customerId);
					if (!flag){
				Cn(a,customer,customerId);

				b.y(customerId);

						}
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
			// With no customer given, the billing and shipping values already held by b are
			// reused.
			billing=b.u();

			shipping=b.Qc();

}
			b.t(this.B(a,"billing",billing));

				b.sm(this.B(a,"shipping",shipping));

			A(a,b);
			y(a,b);



Cp(a,"SalesReceiptMod",null);

 try{
			p(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"SalesReceiptMod",null);

			base.O(a,b);

			this.m(a,b);
		}
	}
}
