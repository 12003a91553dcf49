/*
 * Runs an "InventoryAdjustmentQuery" on a bYU set to "WarningCodes=500". It requires an id,
 * fetches through h, and after success calls CC and D.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJV : bcJ,mt
	{
		public void sw(tfx context)
		{
			bYU component = new bYU(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bYU component)
		{
			string id = context.Px("id");
			// This error is thrown before Cp is first called, so none of the Cp, CC or D steps run
			// when it fires.
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","InventoryAdjustment");
			}
			Cp(context,"InventoryAdjustmentQuery",null);
			// Any failure in h surfaces as dP, and component.xP() is still handed to Cp first.
			try
			{
				h(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"InventoryAdjustmentQuery",null);
			D(context,component);
		}
	}
}
