/*
 * Adds a sales order for a customer identified by name or id. Run wraps the request and calls
 * AddSalesOrder, which looks up the customer, copies the billing and shipping addresses into the
 * order, and then does one of three things: writes the request to a file, stores it as one row of
 * a batch, or finishes with a final step. Run turns every exception from that flow into
 * OperationFailedException, and request logging is written before and after both the customer
 * query and the order add.
 */
using rqo240H;
using System;
namespace rqo240H
{
	internal class lqG : SalesOrderExecutorBase, Operation
	{
		public void Run(OperationContext request)
		{
			SalesOrderWrapper salesOrder = new SalesOrderWrapper(request);
			try
			{
				this.AddSalesOrder(request, salesOrder);
			}
			catch (Exception ex)
			{
				throw new OperationFailedException(ex);
			}
		}
		public string mj()
		{
			string str = "";
			return str;
		}
		private void AddSalesOrder(OperationContext request, SalesOrderWrapper salesOrder)
		{
			CustomerWrapper customerQuery = new CustomerWrapper(request);
			string customerName = request.GetInput("customername");
			string customerId = request.GetInput("customerid");
			// Either input is enough. When both are given, the name wins, because the branch below
			// uses the id only when the name is empty.
			if (TextHelper.IsEmpty(customerName) && TextHelper.IsEmpty(customerId))
			{
				throw CodedErrors.Create("500", "Customer name or id is missing.", new object[]
				{

				});
			}
			if (TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true"))
			{
				this.UseLookupResponse(customerQuery, request, TextHelper.OrFallback(customerId, customerName));
			}
			this.LogRequest(request, "CustomerQuery", null);
			try
			{
				if (TextHelper.IsEmpty(customerName))
				{
					this.oQ(request, customerQuery, customerId);
					salesOrder.SetCustomerId(customerId);
				}
				else
				{
					this.oV(request, customerQuery, customerName);
					salesOrder.SetCustomerName(customerName);
				}
			}
			catch (Exception ex)
			{
				throw new OperationFailedException(ex);
			}
			finally
			{
				// This is in finally so the query text is logged even when the lookup throws.
				this.LogRequest(request, null, customerQuery.Hq());
			}
			this.LogResponse(request, "CustomerQuery", customerQuery.HX());
			// Each address is built with the prefix "billing" or "shipping" plus the matching
			// address returned by the customer lookup.
			salesOrder.SetBillAddress(base.BuildAddress(request, "billing", customerQuery.GetBillAddress()));
			salesOrder.SetShipAddress(base.BuildAddress(request, "shipping", customerQuery.GetShipAddress()));
			this.u(request, salesOrder);
			this.T(request, salesOrder);
			if (TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true"))
			{
				salesOrder.Sd(1);
			}
			this.LogRequest(request, "SalesOrderAdd", null);
			// When writetofile is set, the order is built but never sent (Sd(1)) and
			// the full request is written to that file.
			if (!TextHelper.IsEmpty(request.GetInput("writetofile")))
			{
				salesOrder.Sk("FullRequest=True");
				salesOrder.Sd(1);
				this.V(request, salesOrder);
				this.WriteRequestToFile(request, salesOrder.Hq());
				return;
			}
			try
			{
				this.V(request, salesOrder);
			}
			catch (Exception ex2)
			{
				throw new OperationFailedException(ex2);
			}
			finally
			{
				this.LogRequest(request, null, salesOrder.Hq());
			}
			this.LogResponse(request, "SalesOrderAdd", null);
			this.l(request, salesOrder);
			if (TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true"))
			{
				string text = salesOrder.Hq();
				// This keeps the text from the SalesOrderAddRq opening tag up to the closing
				// QBXMLMsgsRq tag, so each batch row contributes only its order element to the
				// aggregate.
				text = StringParts.Between(text, text.IndexOf("<SalesOrderAddRq>"), text.IndexOf("</QBXMLMsgsRq>"));
				request.SetValue("QBBatchRequestAggregate", text);
				// Batch rows end here and never reach the final call to G.
				request.EndRow();
				return;
			}
			this.G(request, salesOrder);
		}
		protected internal override int EditMode()
		{
			int result = 0;
			return result;
		}
	}
}
