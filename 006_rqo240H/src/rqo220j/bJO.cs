/*
 * Runs a "CustomerQuery": sw builds a bxf from the context, sets "WarningCodes=500" on it and
 * calls RunQuery. RunQuery fetches through Cn by id when QV(id) is false, otherwise through CB by
 * name, and then calls CC and J.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJO : bcR,mt
	{
		public void sw(tfx context)
		{
			bxf component = new bxf(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bxf component)
		{
			string id = context.Px("id");
			string name = context.Px("name");
			bool hasId = !iJ.QV(id);
			if(!hasId && !iJ.QV(name))
			{
				throw bOq.B("500","Either id or name must be provided.");
			}
			Cp(context,"CustomerQuery",null);
			// Anything thrown by Cn or CB reaches the caller as dP, after the finally call to Cp
			// with component.xP() has run. The bOq error above is raised before the try, so it is
			// not wrapped.
			try
			{
				if(!iJ.QV(id))
				{
					Cn(context,component,id);
				}
				else
				{
					CB(context,component,name);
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
			CC(context,"CustomerQuery",null);
			J(context,component);
		}
	}
}
