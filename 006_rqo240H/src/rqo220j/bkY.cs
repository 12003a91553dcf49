/*
 * Runs a "VendorCreditQuery" on a bmx set to "WarningCodes=500" and qc(true). It requires an id,
 * fetches through B, and on success calls CC and R.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bkY : bYJ,mt
	{
		public void sw(tfx context)
		{
			bmx component = new bmx(context);
			component.Ij("WarningCodes=500");
			component.qc(true);
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bmx component)
		{
			string id = context.Px("id");
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","VendorCredit");
			}
			Cp(context,"VendorCreditQuery",null);
			// Anything thrown by B is rethrown as dP once component.xP() has been passed to Cp in
			// the finally.
			try
			{
				B(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"VendorCreditQuery",null);
			R(context,component);
		}
	}
}
