/*
 * Runs a "DepositQuery" on a bqA set to "WarningCodes=500". It requires an id, fetches through t,
 * and after success calls CC and J.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJs : bci,mt
	{
		public void sw(tfx context)
		{
			bqA component = new bqA(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bqA component)
		{
			string id = context.Px("id");
			bool hasId = !iJ.QV(id);
			if(!hasId)
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","Deposit");
			}
			Cp(context,"DepositQuery",null);
			// Any exception from t reaches the caller as dP once the finally has passed
			// component.xP() to Cp.
			try
			{
				t(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"DepositQuery",null);
			J(context,component);
		}
	}
}
