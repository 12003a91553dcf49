/*
 * Reads the company record and copies its details into a single output row. Run prepares a
 * CompanyWrapper, adding an SSLAcceptServerCert setting only when SSLServerCert is given. RunQuery
 * calls cL inside a logged request, then writes each field. Addresses go through WriteAddress with
 * a prefix of none, legal or shipping, and subscribed services become indexed values.
 */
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
				// Runs in finally, so the Hq value is logged even when cL fails. That failure
				// still propagates as OperationFailedException, and no row is written.
				LogRequest(context, null, company.Hq());
			}
			LogResponse(context, "CompanyQuery", company.HX());
			WriteAddress(context, "", company.GetAddress());
			context.SetValue("name", company.GetCompanyName());
			context.SetValue("type", company.GetCompanyType());
			context.SetValue("ein", company.GetEin());
			context.SetValue("email", company.GetEmail());
			context.SetValue("fax", company.GetFax());
			context.SetValue("firstmonthfiscal", company.GetFirstMonthFiscalYear());
			context.SetValue("firsmonthtax", company.GetFirstMonthIncomeTaxYear());
			WriteAddress(context, "legal", company.GetLegalAddress());
			context.SetValue("legalname", company.GetLegalCompanyName());
			context.SetValue("phone", company.GetPhone());
			context.SetValue("openedcompanyfile", company.Sk("QBOpenCompanyFile"));
			// Each service writes three values at the same index, so two services fill index 0 and
			// 1 of services_domain, services_status and services_name.
			for (int index = 0; index < company.SubscribedServiceCount(); index++)
			{
				context.SetValueAt("services_domain", company.GetServiceDomain(index), index);
				context.SetValueAt("services_status", company.GetServiceStatus(index), index);
				context.SetValueAt("services_name", company.GetServiceName(index), index);
			}
			WriteAddress(context, "shipping", company.GetShipAddress());
			context.SetValue("ssn", company.GetSsn());
			context.SetValue("taxform", company.GetTaxForm());
			context.SetValue("website", company.GetWebsite());
			// A single row is ended after all fields, including the indexed services.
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
