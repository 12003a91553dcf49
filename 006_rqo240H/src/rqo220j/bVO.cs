/*
 * Updates a Deposit: sw first calls sp, then the update requires an "id" value, runs a query stage
 * for it, and follows with a modify stage. Each stage is bracketed by Cp with its name and Cp on
 * b.xP() in a finally, and CC is called only when the stage did not throw.
 */
using System;

namespace rqo220j
{
	class bVO:bci,mt{

public void sw(tfx a)
{
	try{
bqA b=new bqA(a);
string value;
value=a.Px("");
// sp is called with the value read for an empty key and 7 inside the try, so a failure here also
// comes out as dP.
sp(value,7d);
_Update_Deposit(a,b);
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

		private void _Update_Deposit(tfx a,bqA b){
			string id=a.Px("id");
bool flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="Deposit";
throw bOq.B(code,message,args);}

flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}
	Cp(a,"DepositQuery",null);

 try{
			t(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"DepositQuery",b.xd());

			Q(a,b);

			Cp(a,"DepositMod",null);

 try{
			i(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"DepositMod",null);

this.g(a,b);

        this.J(a,b);
}

protected internal override int xI()
{
int a=1;
	return a;
}
	}
}
