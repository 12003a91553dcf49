/*
 * Retrieves one invoice by id: Run picks a culture and asks for line items, and RunQuery checks
 * the id, passes it to G inside a logged request, then hands the wrapper and culture to l.
 */
namespace rqo240H
{
	using System;
	using System.Globalization;
	using System.Xml.XPath;

	internal class lPq : InvoiceExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			InvoiceWrapper component = new InvoiceWrapper(context);
			component.Sk("WarningCodes=500");
			// The current culture is the default. A non-empty rcculture replaces it through
			// GetCulture, and the chosen culture is used only in the call to l after the query.
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			bool flag = TextHelper.IsEmpty(context.GetInput("rcculture"));
			if (!flag)
			{
				culture = OperationBase.GetCulture(context.GetInput("rcculture"));
			}
			component.SetIncludeLineItems(true);
			RunQuery(context, component, culture);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, InvoiceWrapper component, System.Globalization.CultureInfo culture)
		{
			string value = context.GetInput("id");
			bool flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				// A missing id fails with a coded 500 error before any logging or any call on the
				// wrapper.
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", new object[]
				{
					"Invoice"
				});
			}
			LogRequest(context, "InvoiceQuery", null);
			try
			{
				try
				{
					this.G(context, component, value);
				}
				catch (Exception ex)
				{
					throw new OperationFailedException(ex);
				}
			}
			finally
			{
				// Runs in finally, so the Hq value is logged even when G throws. That failure
				// still surfaces as OperationFailedException, and l is not reached.
				LogRequest(context, null, component.Hq());
			}
			LogResponse(context, "InvoiceQuery", null);
			l(context, component, culture);
		}
	}
}
