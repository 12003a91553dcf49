/*
 * Updates a Vendor: it requires an "id" value, runs a query stage for it, makes one intermediate
 * call, and then runs the modify stage. Each stage is bracketed by Cp naming it and Cp on b.xP()
 * in a finally, and CC runs only after the stage succeeded.
 */
using System;

namespace rqo220j
{
	class bmN:bYx,mt{




public void sw(tfx a)
{
bmW b=new bmW(a);
	try{
// Any exception from the update, including the missing-id one, is rethrown wrapped in dP.
_Update_Vendor(a,b);
	}catch(Exception ex){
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

		private void _Update_Vendor(tfx a,bmW b){
string id=a.Px("id");

bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="Vendor";
throw bOq.B(code,message,args);}

	Cp(a,"VendorQuery",null);

 try{
			Cf(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"VendorQuery",b.xd());

			base.c(a,b);

			Cp(a,"VendorMod",null);

 try{
			D(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"VendorMod",null);

			y(a,b);

			u(a,b);
}
	}
}
