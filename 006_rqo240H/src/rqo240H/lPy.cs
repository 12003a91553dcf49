/*
 * Retrieves one credit card charge by id: Run prepares a CreditCardChargeWrapper, and RunQuery
 * checks the id, passes it to M inside a logged request, then hands the wrapper to b.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPy : CreditCardChargeExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			CreditCardChargeWrapper component = new CreditCardChargeWrapper(context);
			component.Sk("WarningCodes=500");
			this.RunQuery(context, component);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, CreditCardChargeWrapper component)
		{
			string value = context.GetInput("id");
			bool flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				// A missing id fails with a coded 500 error before any logging or any call on the
				// wrapper.
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", new object[]
				{
					"CreditCardCharge"
				});
			}
			LogRequest(context, "CreditCardChargeQuery", null);
			try
			{
				try
				{
					this.M(context, component, value);
				}
				catch (Exception ex)
				{
					throw new OperationFailedException(ex);
				}
			}
			finally
			{
				// Runs in finally, so the Hq value is logged even when M throws. That failure
				// still surfaces as OperationFailedException, and b is not reached.
				LogRequest(context, null, component.Hq());
			}
			LogResponse(context, "CreditCardChargeQuery", null);
			b(context, component);
		}
	}
}
