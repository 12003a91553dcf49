/*
 * Runs an "EmployeeQuery" on a bqZ set to "WarningCodes=500": an id goes to B and, when QV(id)
 * holds, the name goes to D. Then CC and W follow.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJU : bcc,mt
	{
		public void sw(tfx context)
		{
			bqZ component = new bqZ(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bqZ component)
		{
			string id = context.Px("id");
			string name = context.Px("name");
			bool hasKey = !iJ.QV(id) || !iJ.QV(name);
			if(!hasKey)
			{
				throw bOq.B("500","Either id or name must be provided.");
			}
			Cp(context,"EmployeeQuery",null);
			// Every exception from B or D is rethrown as dP after the finally has passed
			// component.xP() to Cp. CC and W are skipped in that case.
			try
			{
				if(!iJ.QV(id))
				{
					B(context,component,id);
				}
				else
				{
					D(context,component,name);
				}
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"EmployeeQuery",null);
			W(context,component);
		}
	}
}
