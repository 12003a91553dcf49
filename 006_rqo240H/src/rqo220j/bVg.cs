/*
 * Updates a PriceLevel: sw calls sp first, and then the update requires an "id" value, runs a
 * query stage for it, and then a modify stage. Each stage is bracketed by Cp with its name and Cp
 * on b.xP() in a finally, with CC only after success.
 */
using System;

namespace rqo220j
{
	class bVg:bcg,mt{

public void sw(tfx a)
{
bOb b=new bOb(a);
	try{
string value;
value=a.Px("");
// sp gets the value for an empty key and 4, inside the try so that its errors also become dP.
sp(value,4d);
_Update_PriceLevel(a,b);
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

		private void _Update_PriceLevel(tfx a,bOb b){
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
args[0]="PriceLevel";
throw bOq.B(code,message,args);}

	Cp(a,"PriceLevelQuery",null);

 try{
			B(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"PriceLevelQuery",b.xd());

			this.g(a,b);

			this.L(a,b);

Cp(a,"PriceLevelMod",null);

 try{
			D(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

CC(a,"PriceLevelMod",null);

p(a,b,"");
}
	}
}
