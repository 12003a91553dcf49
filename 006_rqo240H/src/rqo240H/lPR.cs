namespace rqo240H
{
	using System;

	internal class lPR : OperationBase, Operation
	{
		public void Run(OperationContext context)
		{
			CompanyWrapper company = new CompanyWrapper(context);
			company.Sk("WarningCodes=500");
			string serverCert = context.GetInput("SSLServerCert");
			bool noCert = TextHelper.IsEmpty(serverCert);
			if (!noCert)
			{
				company.Sk("SSLAcceptServerCert=" + serverCert);
			}
			this.RunQuery(context, company);
		}

		private void RunQuery(OperationContext context, CompanyWrapper company)
		{
			LogRequest(context, "CompanyQuery", null);
			try
			{
				try
				{
					cL(context, company);

				}
				catch (Exception exc)
				{
					throw new OperationFailedException(exc);
				}
			}
			finally
			{
				LogRequest(context, null, company.Hq());
			}
			LogResponse(context, "CompanyQuery", company.HX());
			WriteAddress(context, "", company.F());
			context.SetValue("name", company.A());
			context.SetValue("type", company.r());
			context.SetValue("ein", company.C());
			context.SetValue("email", company.b());
			context.SetValue("fax", company.e());
			context.SetValue("firstmonthfiscal", company.x());
			context.SetValue("firsmonthtax", company.p());
			WriteAddress(context, "legal", company.s());
			context.SetValue("legalname", company.G());
			context.SetValue("phone", company.D());
			context.SetValue("openedcompanyfile", company.Sk("QBOpenCompanyFile"));
			for (int index = 0; index < company.i(); index++)
			{
				context.SetValueAt("services_domain", company.l(index), index);
				context.SetValueAt("services_status", company.u(index), index);
				context.SetValueAt("services_name", company.G(index), index);
			}
			WriteAddress(context, "shipping", company.u());
			context.SetValue("ssn", company.M());
			context.SetValue("taxform", company.AF());
			context.SetValue("website", company.AA());
			context.EndRow();
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private static string OperationName = "getcompany";
	}
}
