/*
 * Updates an InventoryAdjustment: it requires an "id" value, runs a query stage for it and then a
 * modify stage. Each stage opens with Cp naming it and closes with Cp on b.xP() in a finally, so
 * that call runs on failure too; any exception leaves sw as dP.
 */
using System;

namespace rqo220j
{
	class bVf:bcJ,mt{
public void sw(tfx a)
{
bYU b=new bYU(a);
	try{
_Update_InventoryAdjustment(a,b);
	}catch(Exception ex){
throw new dP(ex);
}
}

public string qf()
{
	string a="";
return a;
}

		private void _Update_InventoryAdjustment(tfx a,bYU b){
		string id=a.Px("id");

bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="InventoryAdjustment";
throw bOq.B(code,message,args);}

	Cp(a,"InventoryAdjustmentQuery",null);

 try{
			this.h(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			// CC for the query stage is reached only when the query call returned without
			// throwing.
			CC(a,"InventoryAdjustmentQuery",b.xd());

			base.X(a,b);

			Q(a,b);


			Cp(a,"InventoryAdjustmentMod",null);

 try{
			this.O(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

Cp(a,"InventoryAdjustmentMod",null);


D(a,b);
}
		protected internal override int xI(){
int a=1;
			return a;
}
	}
}
