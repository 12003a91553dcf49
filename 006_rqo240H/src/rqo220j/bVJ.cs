/*
 * Updates a CreditMemo: it requires an "id" value, runs a query stage for it, makes intermediate
 * calls, then runs a modify stage and follow-up calls. Each stage is bracketed by Cp naming it and
 * Cp on b.xP() in a finally, and CC is called only after the stage returns normally.
 */
using System;

namespace rqo220j
{
	class bVJ:bcb,mt{

public void sw(tfx a)
{
bxO b=new bxO(a);
	try{
_Update_CreditMemo(a,b);
	}catch(Exception ex){
throw new dP(ex);
}
}

public string qf()
{
	string a="";
return a;
}

		private void _Update_CreditMemo(tfx a,bxO b){
string id=a.Px("id");
bool flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="CreditMemo";
throw bOq.B(code,message,args);}

flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}
	// Unlike the modify stage, the query stage's opening Cp receives the id rather than null.
	Cp(a,"CreditMemoQuery",id);

 try{
			this.m(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"CreditMemoQuery",b.xd());

c(a,b);
y(a,b);

			Cp(a,"CreditMemoMod",null);

 try{
			this.W(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"CreditMemoQuery",null);

u(a,b);

        A(a,b);
}

protected internal override int xI()
{
int a=1;
	return a;
}
	}
}
