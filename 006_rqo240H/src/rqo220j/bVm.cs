/*
 * Updates an Item: it requires an "id" value, runs a query stage for it, applies an optional new
 * name, and then runs the modify stage. Each stage is bracketed by Cp with its name and Cp on
 * b.xP() in a finally, and CC follows only on success.
 */
using System;

namespace rqo220j
{
	class bVm:bcU,mt{
public void sw(tfx a)
{
bks b=new bks(a);
	try{
_Update_Item(a,b);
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


		private void _Update_Item(tfx a,bks b){
			string id;
			bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements")+",IncomeAccountRef,ExpenseAccount,SalesOrPurchase,SalesAndPurchase");}

			id=a.Px("id");
			flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="Item";
throw bOq.B(code,message,args);}

	Cp(a,"ItemQuery",null);

 try{
			this.O(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"ItemQuery",b.xd());

			// The "newname" value is compared with null rather than checked with iJ.QV, so an
			// empty string is still passed to b.L.
			flag=a.Px("newname")==null;
if (!flag)
{b.L(a.Px("newname"));}

			this.O(a,b);

Cp(a,"ItemMod",null);

 try{
			Q(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

CC(a,"ItemMod",null);

u(a,b);

A(a,b);
}
	}
}
