/*
 * Runs an "ItemReceiptQuery" on a bkV that gets "WarningCodes=500" and WL(true) before RunQuery.
 * RunQuery requires an id, fetches through i, and then calls CC and m.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJZ : bcV,mt
	{
		public void sw(tfx context)
		{
			bkV component = new bkV(context);
			component.Ij("WarningCodes=500");
			component.WL(true);
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bkV component)
		{
			string id = context.Px("id");
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","ItemReceipt");
			}
			Cp(context,"ItemReceiptQuery",null);
			// The finally reports component.xP() through Cp even when i throws. The exception then
			// reaches the caller as dP, and CC and m do not run.
			try
			{
				i(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"ItemReceiptQuery",null);
			m(context,component);
		}
	}
}
