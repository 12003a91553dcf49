/*
 * Updates a VendorCredit: it requires an "id" value, runs a query stage for it, makes one
 * intermediate call, then runs the modify stage and two follow-up calls. Each stage opens with Cp
 * naming it and closes with Cp on b.xP() in a finally, with CC reached only on success.
 */
using System;

namespace rqo220j
{
	class bmR:bYJ,mt{
public void sw(tfx a)
{
bmx b=new bmx(a);
	try{
_Update_VendorCredit(a,b);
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





		private void _Update_VendorCredit(tfx a,bmx b){
string id=a.Px("id");
// IncludeRetElements is applied before the id check, so a missing id still throws after b.Ij was
// called.
bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="VendorCredit";
throw bOq.B(code,message,args);}

	Cp(a,"VendorCreditQuery",null);

 try{
			B(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"VendorCreditQuery",b.xd());

			base.p(a,b);

			Cp(a,"VendorCreditMod",null);

 try{
			K(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"VendorCreditMod",null);

			n(a,b);

			this.R(a,b);
		}
	}
}
