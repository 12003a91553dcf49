/*
 * Runs a general search. Run applies the shared search filters and calls F(1) for any entity name
 * outside SupportedEntities. It then calls ce, logs the request, calls cB, logs the response under
 * the entity name plus Query, and writes a single row holding count. CloseQuery is called at the
 * end of a successful run and, when any step throws, in finally before the error is rethrown.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPh : SearchExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			Exception ex = null;
			QbxmlQueryWrapper component = new QbxmlQueryWrapper(context);
			component.Sk("WarningCodes=500");
			try
			{
				// Only a null qbxmlversion is skipped; any other value, even an empty one, is
				// passed to SP.
				bool flag = context.GetInput("qbxmlversion") != null;
				if (flag)
				{
					component.SP(context.GetInput("qbxmlversion"));
				}
				SearchExecutorBase.SetSearchFilters(context, component);
				// F(1) is called only for names not found in SupportedEntities, and it runs after
				// SetSearchFilters.
				flag = TextHelper.ListContains(SupportedEntities, context.GetInput("entityname"), true);
				if (!flag)
				{
					component.F(1);
				}
				ce(context, component);
				this.LogQueryRequest(context, component);
				this.cB(context, component);
				LogResponse(context, context.GetInput("entityname") + "Query", component.HX());
				context.SetValue("count", string.Concat(component.K() + component.M()));
				context.EndRow();
				CloseQuery(context, component);
			}
			catch (Exception ex2)
			{
				ex = ex2;
			}
			finally
			{
				bool flag = ex != null;
				if (flag)
				{
					CloseQuery(context, component);
					// Only the message text of the caught exception is carried into the new
					// OperationFailedException.
					throw new OperationFailedException(TextHelper.ErrorMessage(ex));
				}
			}
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		/// <summary>
		/// Entity names that skip the F(1) call, matched through TextHelper.ListContains with true
		/// as its last argument.
		/// </summary>
		private string[] SupportedEntities = new string[]
		{
			"account",
			"class",
			"CompanyInfo",
			"CustomerMsg",
			"CustomerType",
			"DateDrivenTerms",
			"Employee",
			"Host",
			"JobType",
			"PaymentMethod",
			"PayrollItemWage",
			"Preferences",
			"PriceLevel",
			"SalesOrder",
			"SalesRep",
			"SalesTaxCode",
			"ShipMethod",
			"StandardTerms",
			"Template",
			"TimeTracking",
			"ToDo",
			"ARRefundCreditCard",
			"BuildAssembly",
			"Company",
			"DataExtDef",
			"VendorType",
			"ProfitAndLossDetail",
			"PayrollItemNonWage",
			"OtherName",
			"JournalEntry",
			"InventorySite",
			"check"
		};
	}
}
