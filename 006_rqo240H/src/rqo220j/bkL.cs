/*
 * Runs a "PriceLevelQuery" on a bOb set to "WarningCodes=500", fetching by id through B or, when
 * QV(id) holds, by name through n. It finishes with CC and p with an empty string.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bkL : bcg,mt
	{
		public void sw(tfx context)
		{
			bOb component = new bOb(context);
			component.Ij("WarningCodes=500");
			RunQuery(context,component);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bOb component)
		{
			string id = context.Px("id");
			string name = context.Px("name");
			// The error is raised only when QV holds for both id and name, although its message
			// asks for an ID.
			if(iJ.QV(id) && iJ.QV(name))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","PriceLevel");
			}
			Cp(context,"PriceLevelQuery",null);
			// Exceptions from B or n become dP, and the finally still passes component.xP() to Cp.
			try
			{
				if(!iJ.QV(id))
				{
					B(context,component,id);
				}
				else
				{
					n(context,component,name);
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
			CC(context,"PriceLevelQuery",null);
			p(context,component,"");
		}
	}
}
