/*
 * Updates a PurchaseOrder: it requires an "id" value and runs a query stage, removes entries whose
 * b.Nt text contains "%", optionally runs a vendor query stage by name or id, and then runs the
 * modify stage. Each stage is bracketed by Cp naming it and Cp on b.xP() in a finally, with CC
 * only on success.
 */
using System;

namespace rqo220j
{
	class bVh:bcZ,mt{

public void sw(tfx a)
{
bOd b=new bOd(a);
	try{
_Update_PurchaseOrder(a,b);
	}catch(Exception ex){
throw new dP(ex);
}
}

public string qf()
{
	string a="";
return a;
}

		
private void _Update_PurchaseOrder(tfx a,bOd b){
int i;
bmW vendor=new bmW(a);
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
args[0]="PurchaseOrder";
throw bOq.B(code,message,args);}

	Cp(a,"PurchaseOrderQuery",null);

 try{
			this.L(a,b,id);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"PurchaseOrderQuery",b.xd());

			i=0;

 // b.J() is re-read on every pass. After b.e(i), i is decremented, so the same index is checked
 // again on the next pass; if entries 0 and 1 both contain "%", index 0 is examined twice.
 for(;i<b.J();i++){
			if(!b.Nt(i).Contains("%")){continue;}


			b.e(i);
			i--;
}

			string vendorId=a.Px("vendorid"),vendorName=a.Px("vendorname");

			// The vendor stage runs when a vendor name or id is non-empty; the name wins when both
			// are set.
			flag=iJ.QV(vendorName) && iJ.QV(vendorId);
if (!flag){
					Cp(a,"VendorQuery",null);

 try{
					flag=iJ.QV(vendorName);
					if (!flag){
				Cy(a,vendor,vendorName);
				b.tt(vendorName);

					}else
					{Cf(a,vendor,vendorId);
				b.tN(vendorId);

					}
					}catch(Exception ex){
throw new dP(ex);
}
finally{
					Cp(a,null,vendor.xP());
}
					CC(a,"VendorQuery",vendor.xd());
			}

				// b.tv is set from B with "vendor" whether or not the vendor stage ran.
				b.tv(B(a,"vendor",""));


		t(a,b,"update");

				B(a,b);

			p(a,b);

				Cp(a,"PurchaseOrderMod",null);

 try{
			i(a,b);
			}catch(Exception ex){
throw new dP(ex);
}
finally{
				Cp(a,null,b.xP());
}

			CC(a,"PurchaseOrderMod",null);

			base.t(a,b);

			y(a,b);
		}
		protected internal override int xI()
		{
int a=1;
	return a;
}
}
}
