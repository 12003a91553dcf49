namespace rqo240H
{
	using System;

	internal class lPR : lSy, MM
	{
		public void mU(llT context)
		{
			lMR company = new lMR(context);
			company.Sk("WarningCodes=500");
			string serverCert = context.Wo("SSLServerCert");
			bool noCert = Ro.bo(serverCert);
			if (!noCert)
			{
				company.Sk("SSLAcceptServerCert=" + serverCert);
			}
			this.RunQuery(context, company);
		}

		private void RunQuery(llT context, lMR company)
		{
			r(context, "CompanyQuery", null);
			try
			{
				try
				{
					cL(context, company);

				}
				catch (Exception exc)
				{
					throw new iG(exc);
				}
			}
			finally
			{
				r(context, null, company.Hq());
			}
			b(context, "CompanyQuery", company.HX());
			Q(context, "", company.F());
			context.aZ("name", company.A());
			context.aZ("type", company.r());
			context.aZ("ein", company.C());
			context.aZ("email", company.b());
			context.aZ("fax", company.e());
			context.aZ("firstmonthfiscal", company.x());
			context.aZ("firsmonthtax", company.p());
			Q(context, "legal", company.s());
			context.aZ("legalname", company.G());
			context.aZ("phone", company.D());
			context.aZ("openedcompanyfile", company.Sk("QBOpenCompanyFile"));
			for (int index = 0; index < company.i(); index++)
			{
				context.jW("services_domain", company.l(index), index);
				context.jW("services_status", company.u(index), index);
				context.jW("services_name", company.G(index), index);
			}
			Q(context, "shipping", company.u());
			context.aZ("ssn", company.M());
			context.aZ("taxform", company.AF());
			context.aZ("website", company.AA());
			context.SY();
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private static string OperationName = "getcompany";
	}
}
