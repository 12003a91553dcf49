/*
 * Retrieves one estimate by id: Run prepares an EstimateWrapper with IncludeLinkedTxns=True, and
 * RunQuery checks the id, passes it to N inside a logged request, then hands the wrapper to G.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPS : EstimateExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			EstimateWrapper component = new EstimateWrapper(context);
			component.Sk("WarningCodes=500");
			// The setting is passed before RunQuery, so it is in place before the call to N.
			component.Sk("IncludeLinkedTxns=True");
			this.RunQuery(context, component);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, EstimateWrapper component)
		{
			string value = context.GetInput("id");
			bool flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				// A missing id fails with a coded 500 error before any logging or any call on the
				// wrapper.
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", new object[]
				{
					"Estimate"
				});
			}
			LogRequest(context, "EstimateQuery", null);
			try
			{
				try
				{
					N(context, component, value);
				}
				catch (Exception ex)
				{
					throw new OperationFailedException(ex);
				}
			}
			finally
			{
				// Runs in finally, so the Hq value is logged even when N throws. That failure
				// still surfaces as OperationFailedException, and G is not reached.
				LogRequest(context, null, component.Hq());
			}
			LogResponse(context, "EstimateQuery", null);
			this.G(context, component);
		}
	}
}
