/*
 * Retrieves one inventory adjustment by id: Run prepares an InventoryAdjustmentWrapper, and
 * RunQuery checks the id, passes it to N inside a logged request, then hands the wrapper to r.
 */
namespace rqo240H
{
	using System;
	using System.Xml.XPath;

	internal class lPF : InventoryAdjustmentExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			InventoryAdjustmentWrapper component = new InventoryAdjustmentWrapper(context);
			component.Sk("WarningCodes=500");
			this.RunQuery(context, component);
		}

		public string mj()
		{
			string result = "";
			return result;
		}

		private void RunQuery(OperationContext context, InventoryAdjustmentWrapper component)
		{
			string value = context.GetInput("id");
			bool flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				// A missing id fails with a coded 500 error before any logging or any call on the
				// wrapper.
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", new object[]
				{
					"InventoryAdjustment"
				});
			}
			LogRequest(context, "InventoryAdjustmentQuery", null);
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
				// still surfaces as OperationFailedException, and r is not reached.
				LogRequest(context, null, component.Hq());
			}
			LogResponse(context, "InventoryAdjustmentQuery", null);
			r(context, component);
		}
	}
}
