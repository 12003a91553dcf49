/*
 * Runs a "TimeTrackingQuery" on a bVN set to "WarningCodes=500". It requires an id, fetches
 * through u, and then calls CC and B.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bkW : bYc,mt
	{
		public void sw(tfx context)
		{
			bVN component = new bVN(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bVN component)
		{
			string id = context.Px("id");
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","TimeTracking");
			}
			Cp(context,"TimeTrackingQuery",null);
			// A failure in u reaches the caller as dP, and the Cp call in the finally still runs
			// before it.
			try
			{
				u(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"TimeTrackingQuery",null);
			B(context,component);
		}
	}
}
