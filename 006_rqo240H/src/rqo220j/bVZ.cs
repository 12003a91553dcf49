/*
 * Updates a ReceivePayment: sw calls sp first, and then the update requires an "id" value, runs a
 * query stage for it, and follows with a modify stage. Each stage opens with Cp naming it and
 * closes with Cp on b.xP() in a finally, and CC runs only when the stage succeeded.
 */
using System;

namespace rqo220j
{
	class bVZ:bYL,mt{

public string qf()
{
	string result="";
	return result;
}
public void sw(tfx a)
{
bOO b=new bOO(a);
	try{
string value;
value=a.Px("");
// sp receives the value for an empty key and 6 inside the try, so its failures are also wrapped in
// dP.
sp(value,6d);
_Update_ReceivePayment(a,b);
	}
catch(Exception ex){
throw new dP(ex);
}
}

protected internal override int xI()
{
int a=1;
	return a;
}


		private void _Update_ReceivePayment(tfx a,bOO b){
		string id;

bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

id=a.Px("id");
flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="ReceivePayment";
throw bOq.B(code,message,args);}

	// This query stage's opening Cp passes bWJ.dol as its third argument rather than null.
	Cp(a,"ReceivePaymentQuery",bWJ.dol);

 try{
			y(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"ReceivePaymentQuery",b.xd());

			this.L(a,b);

Cp(a,"ReceivePaymentMod",null);

 try{
			this.W(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"ReceivePaymentMod",null);

			t(a,b);

			B(a,b,"");
}
	}
}
