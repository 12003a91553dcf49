/*
 * Updates an ItemReceipt: it requires an "id" value, runs a query stage for it, then a modify
 * stage, each opened by Cp with the stage name and closed by Cp on b.xP() in a finally. CC runs
 * only after a stage returns normally, and any exception leaves sw wrapped in dP.
 */
using System;

namespace rqo220j
{
	class bVP:bcV,mt{

public void sw(tfx a)
{
bkV b=new bkV(a);
	try{
_Update_ItemReceipt(a,b);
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


		private void _Update_ItemReceipt(tfx a,bkV b){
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
args[0]="ItemReceipt";
throw bOq.B(code,message,args);}

	Cp(a,"ItemReceiptQuery",null);

 try{
			i(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"ItemReceiptQuery",b.xd());

			this.g(a,b);

			Cp(a,"ItemReceiptMod",null);

 try{
			this.W(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"ItemReceiptMod",null);

			this.e(a,b);

			this.m(a,b);
}
	}
}
