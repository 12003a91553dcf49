/*
 * Updates an Employee: it requires an "id" value, runs a query stage for it, makes one
 * intermediate call, then a modify stage and two follow-up calls. Each stage is bracketed by Cp
 * naming it and Cp on b.xP() in a finally, with CC only after success.
 */
using System;

namespace rqo220j
{
	class bVs:bcc,mt{

public void sw(tfx a)
{
bqZ b=new bqZ(a);
	try{
_Update_Employee(a,b);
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


		private void _Update_Employee(tfx a,bqZ b)
		{
			// A missing id raises the "500" error before IncludeRetElements is applied to b.
			string id=a.Px("id");
bool flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="Employee";
throw bOq.B(code,message,args);}

flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}
	Cp(a,"EmployeeQuery",null);

 try{
			B(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"EmployeeQuery",b.xd());

			this.J(a,b);

			Cp(a,"EmployeeMod",null);

 try{
			S(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

		CC(a,"EmployeeMod",null);

y(a,b);

			this.W(a,b);
}
	}
}
