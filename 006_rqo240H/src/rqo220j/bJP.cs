/*
 * Runs an "ItemQuery" on a bks set to "WarningCodes=500": RunQuery reads id and name from the
 * context, prefers id (through O) over name (through R), and after success calls CC and A.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJP : bcU,mt
	{
		public void sw(tfx context)
		{
			bks component = new bks(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bks component)
		{
			string id = context.Px("id");
			string name = context.Px("name");
			// The check fails only when QV holds for both id and name, so a name alone is enough.
			bool hasKey = !iJ.QV(id) || !iJ.QV(name);
			if(!hasKey)
			{
				throw bOq.B("500","Either id or name must be provided.");
			}
			Cp(context,"ItemQuery",null);
			// Cp is called with the query name before the fetch and with component.xP() in the
			// finally, whether or not the fetch threw. CC and A run only when no exception
			// occurred.
			try
			{
				if(!iJ.QV(id))
				{
					O(context,component,id);
				}
				else
				{
					R(context,component,name);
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
			CC(context,"ItemQuery",null);
			A(context,component);
		}
	}
}
