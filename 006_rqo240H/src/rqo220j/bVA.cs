/*
 * Updates a JournalEntry in two stages once an "id" value is present: a query stage run for that
 * id, then a modify stage. Each stage opens with Cp naming it and closes with Cp on b.xP() in a
 * finally, so that call runs even when the stage throws; CC follows only when the stage did not
 * throw.
 */
using System;

namespace rqo220j
{
	class bVA:bcP,mt{
public void sw(tfx a)
{
bkA b=new bkA(a);
	try{
_Update_JournalEntry(a,b);
	}catch(Exception ex){
// Every failure, including the missing-id error raised inside the update, leaves sw wrapped in dP.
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


		private void _Update_JournalEntry(tfx a,bkA b){
		string id;
// The IncludeRetElements setting is passed on only when iJ.QV does not hold for the value.
bool flag=iJ.QV(a.Px("includeretelements"));
if (!flag)
{b.Ij("IncludeRetElements="+a.Px("includeretelements"));}

id=a.Px("id");
flag=!iJ.QV(id);
if (!flag){
string code="500";
string message="Please enter the ID of the {0} you want to update.";
object[] args=new object[1];
args[0]="JournalEntry";
throw bOq.B(code,message,args);}

	Cp(a,"JournalEntryQuery",null);

 try{
			y(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"JournalEntryQuery",b.xd());

			p(a,b);
			X(a,b);

Cp(a,"JournalEntryMod",null);

 try{
			base.y(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"JournalEntryMod",null);

			B(a,b);

			n(a,b);
}
	}
}
