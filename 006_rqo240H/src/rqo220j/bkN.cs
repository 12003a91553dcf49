/*
 * Runs a "ReceivePaymentQuery" on a bOO set to "WarningCodes=500". It requires an id, fetches
 * through y, and then calls CC and B with a fixed success message.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bkN : bYL,mt
	{
		public string qf()
		{
			string result = "";
			return result;
		}
		public void sw(tfx context)
		{
			bOO component = new bOO(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		private void RunQuery(tfx context,bOO component)
		{
			string id = context.Px("id");
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","ReceivePayment");
			}
			Cp(context,"ReceivePaymentQuery",null);
			// Any failure in y is rethrown as dP after the finally's Cp call, so CC and B are
			// skipped.
			try
			{
				y(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"ReceivePaymentQuery",null);
			B(context,component,"Get ReceivePayment Success.");
		}
	}
}
