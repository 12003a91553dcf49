/*
 * Runs an "EstimateQuery" on a bJt given both "WarningCodes=500" and "IncludeLinkedTxns=True"
 * through Ij. RunQuery requires an id, fetches through u, and finishes with CC and O.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJf : bcx,mt
	{
		public void sw(tfx context)
		{
			bJt component = new bJt(context);
			component.Ij("WarningCodes=500");
			component.Ij("IncludeLinkedTxns=True");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bJt component)
		{
			string id = context.Px("id");
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","Estimate");
			}
			Cp(context,"EstimateQuery",null);
			// Exceptions from u are wrapped in dP. The Cp call with component.xP() in the finally
			// runs either way.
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
			CC(context,"EstimateQuery",null);
			O(context,component);
		}
	}
}
