/*
 * Retrieves one customer by id or by name: RunQuery picks oQ for an id or oV for a name inside a
 * logged request, then hands the wrapper to e.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPe : CustomerExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			CustomerWrapper component = new CustomerWrapper(context);
			component.Sk("WarningCodes=500");
			RunQuery(context, component);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, CustomerWrapper component)
		{
			string value = context.GetInput("id");
			string value2 = context.GetInput("name");
			// Either input is enough. When both are given, id is used and name is ignored.
			bool flag = !TextHelper.IsEmpty(value) || !TextHelper.IsEmpty(value2);
			if (!flag)
			{
				throw CodedErrors.Create("500", "Either id or name must be provided.", new object[0]);
			}
			LogRequest(context, "CustomerQuery", null);
			try
			{
				try
				{
					flag = TextHelper.IsEmpty(value);
					if (!flag)
					{
						this.oQ(context, component, value);
					}
					else
					{
						this.oV(context, component, value2);
					}
				}
				catch (Exception ex)
				{
					throw new OperationFailedException(ex);
				}
			}
			finally
			{
				// Runs in finally, so the Hq value is logged even when the lookup throws. That
				// failure still surfaces as OperationFailedException, and e is not reached.
				LogRequest(context, null, component.Hq());
			}
			LogResponse(context, "CustomerQuery", null);
			e(context, component);
		}
	}
}
