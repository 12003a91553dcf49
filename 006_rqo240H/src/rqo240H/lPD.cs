/*
 * Retrieves one deposit by id: Run prepares a DepositWrapper, and RunQuery checks the id, passes
 * it to u inside a logged request, then hands the wrapper to T.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPD : DepositExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			DepositWrapper component = new DepositWrapper(context);
			component.Sk("WarningCodes=500");
			this.RunQuery(context, component);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, DepositWrapper component)
		{
			string value = context.GetInput("id");
			bool flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				// A missing id fails with a coded 500 error before any logging or any call on the
				// wrapper.
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", new object[]
				{
					"Deposit"
				});
			}
			LogRequest(context, "DepositQuery", null);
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
			LogResponse(context, "DepositQuery", null);
			this.T(context, component);
		}
	}
}
