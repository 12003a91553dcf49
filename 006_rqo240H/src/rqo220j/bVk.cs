/*
 * Updates a Customer: it requires an "id" value, runs a query stage for it, recomputes billing and
 * shipping through B from b's own values, and then runs the modify stage. Each stage opens with Cp
 * naming it and closes with Cp on b.xP() in a finally; CC runs only after the stage succeeded.
 */
using System;

namespace rqo220j
{
	class bVk:bcR,mt{

public void sw(tfx a)
{
bxf b=new bxf(a);
	try{
_Update_Customer(a,b);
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


		private void _Update_Customer(tfx a,bxf b)
		{
			string id=a.Px("id");
bool flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="Customer";
throw bOq.B(code,message,args);}

flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}
	Cp(a,"CustomerQuery",null);

 try{
			Cn(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"CustomerQuery",b.xd());

			B(a,b);
			u(a,b);

			i(a,b);
			y(a,b);
			// Billing and shipping are set after the four preceding calls, so B sees the values
			// b.m() and b.ga() return at that point.
			b.O(B(a,"billing",b.m()));

			b.QE(B(a,"shipping",b.ga()));

			Cp(a,"CustomerMod",null);

 try{
			p(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"CustomerMod",null);

this.h(a,b);

        this.J(a,b);
}
	}
}
