/*
 * Retrieves one credit card credit by id: Run prepares a CreditCardCreditWrapper, and RunQuery
 * checks the id, passes it to w inside a logged request, then hands the wrapper to V.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPx : CreditCardCreditExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			CreditCardCreditWrapper component = new CreditCardCreditWrapper(context);
			component.Sk("WarningCodes=500");
			this.RunQuery(context, component);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, CreditCardCreditWrapper component)
		{
			string value = context.GetInput("id");
			bool flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				// A missing id fails with a coded 500 error before any logging or any call on the
				// wrapper.
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", new object[]
				{
					"CreditCardCredit"
				});
			}
			LogRequest(context, "CreditCardCreditQuery", null);
			try
			{
				try
				{
					w(context, component, value);
				}
				catch (Exception ex)
				{
					throw new OperationFailedException(ex);
				}
			}
			finally
			{
				// Runs in finally, so the Hq value is logged even when w throws. That failure
				// still surfaces as OperationFailedException, and V is not reached.
				LogRequest(context, null, component.Hq());
			}
			LogResponse(context, "CreditCardCreditQuery", null);
			V(context, component);
		}
	}
}
