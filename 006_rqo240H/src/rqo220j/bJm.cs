/*
 * Runs an "InvoiceQuery" on a bkJ set to "WarningCodes=500" and V(true). The result is handed to
 * base.p together with a culture, which is the current culture unless the "rcculture" context
 * value passes QV, in which case bWJ.h builds it from that value.
 */
#define QA1
using System;
using System.Resources;
using System.Globalization;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJm : bcO,mt
	{
		public void sw(tfx context)
		{
			bkJ component = new bkJ(context);
			component.Ij("WarningCodes=500");
			CultureInfo culture = CultureInfo.CurrentCulture;
			if(!iJ.QV(context.Px("rcculture")))
			{
				culture = bWJ.h(context.Px("rcculture"));
			}
			component.V(true);
			RunQuery(context,component,culture);
		}
		public string qf()
		{
			string result = "";
			return result;
		}
		private void RunQuery(tfx context,bkJ component,CultureInfo culture)
		{
			string id = context.Px("id");
			if(iJ.QV(id))
			{
				throw bOq.B("500","Please enter the ID of the {0} you want to retrieve.","Invoice");
			}
			Cp(context,"InvoiceQuery",null);
			// Failures in L are rethrown as dP after component.xP() has gone to Cp. CC and base.p
			// run only on success.
			try
			{
				L(context,component,id);
			}
			catch (System.Exception ex)
			{
				throw new dP(ex);
			}
			finally
			{
				Cp(context,null,component.xP());
			}
			CC(context,"InvoiceQuery",null);
			base.p(context,component,culture);
		}
	}
}
