/*
 * Updates a CreditCardCredit: it requires an "id" value, runs a query stage for it, makes one
 * intermediate call, and then runs a modify stage. Each stage opens with Cp naming it and closes
 * with Cp on b.xP() in a finally, and CC is called only when the stage did not throw.
 */
using System;

namespace rqo220j
{
	class bVq:bcL,mt{

public void sw(tfx a)
{
bxq b=new bxq(a);
	try{
_Update_CreditCardCredit(a,b);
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


		private void _Update_CreditCardCredit(tfx a,bxq b){
// The id is checked before IncludeRetElements, so a missing id throws before b is touched.
string id=a.Px("id");
bool flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="CreditCardCredit";
throw bOq.B(code,message,args);}

flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

	Cp(a,"CreditCardCreditQuery",null);

 try{
			this.W(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"CreditCardCreditQuery",b.xd());

this.h(a,b);

			Cp(a,"CreditCardCreditMod",null);

 try{
			this.J(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"CreditCardCreditMod",null);

y(a,b);

	V(a,b);
}
	}
}
