/*
 * Retrieves one credit memo by id: Run prepares a CreditMemoWrapper with line items included, and
 * RunQuery checks the id, passes it to u inside a logged request, then hands the wrapper to T.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPn : CreditMemoExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			CreditMemoWrapper component = new CreditMemoWrapper(context);
			component.Sk("WarningCodes=500");
			// Line items are requested on the wrapper before RunQuery, and so before the call to
			// u.
			component.SetIncludeLineItems(true);
			this.RunQuery(context, component);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, CreditMemoWrapper component)
		{
			string value = context.GetInput("id");
			bool flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				// A missing id fails with a coded 500 error before any logging or any call on the
				// wrapper.
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", new object[]
				{
					"CreditMemo"
				});
			}
			LogRequest(context, "CreditMemoQuery", null);
			try
			{
				try
				{
					u(context, component, value);
				}
				catch (Exception ex)
				{
					throw new OperationFailedException(ex);
				}
			}
			finally
			{
				// Runs in finally, so the Hq value is logged even when u throws. That failure
				// still surfaces as OperationFailedException, and T is not reached.
				LogRequest(context, null, component.Hq());
			}
			LogResponse(context, "CreditMemoQuery", null);
			this.T(context, component);
		}
	}
}
