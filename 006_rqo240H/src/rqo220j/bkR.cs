/*
 * Runs a "SalesOrderQuery" on a bUs set to "WarningCodes=500" and y(true). It requires an id,
 * fetches through F, and after success calls CC and V.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bkR : bYb,mt
	{
		public void sw(tfx context)
		{
			bUs component = new bUs(context);
			component.Ij("WarningCodes=500");
			component.y(true);
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bUs component)
		{
			string id = context.Px("id");
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","SalesOrder");
			}
			Cp(context,"SalesOrderQuery",null);
			// Exceptions from F are rethrown as dP after the finally has reported component.xP()
			// through Cp.
			try
			{
				F(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"SalesOrderQuery",null);
			V(context,component);
		}
	}
}
