using System;
namespace rqo240H {
		/// Stored procedure that adds sales receipts.
		internal class SalesReceiptAdd : SalesReceiptExecutorBase, Operation {
			/// Adds a Sales Receipt to the QuickBooks Application
			/// <param name="Arguments"> Parameters for the stored procedure.</param>
			public void Run(OperationContext Arguments) {

				// The request object is built from the arguments before the try block. A failure
				// here is not wrapped in iG, unlike failures inside InternalExecute.
				SalesReceiptWrapper rq = new SalesReceiptWrapper(Arguments);
				try {
					this.InternalExecute(Arguments, rq);
				}
				catch(Exception ex) {
					throw new OperationFailedException(ex);
				}
			}

			/// Returns a string of metadata that can be optionally appended to the configuration string and used to create data source based resource defaults.
			/// <returns>A string of metadata.</returns>
            public string mj() {
				// No metadata is offered, so no defaults are appended to the configuration string.
				string metadata = "";return metadata;
			}


			/// <param name="Arguments"> Parameters for the stored procedure.</param>
			/// <param name="rq"> The sales receipt request.</param>
			private void InternalExecute(OperationContext Arguments, SalesReceiptWrapper rq) {

				CustomerWrapper customerRq = new CustomerWrapper(Arguments);
				string customerName = Arguments.GetInput("customername");
				string customerId = Arguments.GetInput("customerid");

				// The batch flag is compared as text with "true" through TextHelper.EqualsIgnoreCase. The same flag
				// picks both the extra customer step and the aggregate output further on.
				bool isBatchRequest = TextHelper.EqualsIgnoreCase(Arguments.GetInput("isBatchRequest"), "true");

				if(isBatchRequest) {
					// This customer step runs only for batch requests, before the customer query
					// below. It receives the id and the name through TextHelper.OrFallback.
					UseLookupResponse(customerRq, Arguments, TextHelper.OrFallback(customerId, customerName));
				}

				LogRequest(Arguments, "CustomerQuery", null);
				try {
					// A customer name takes precedence: the id is used only when the name check
					// fails. Only one of the two ends up on the receipt.
					if(!TextHelper.IsEmpty(customerName)) {
						oV(Arguments, customerRq, customerName);
						rq.SetCustomerName(customerName);
					}
					else if(!TextHelper.IsEmpty(customerId)) {
						oQ(Arguments, customerRq, customerId);
						rq.SetCustomerId(customerId);
					}
				}
				catch(Exception ex) {
					throw new OperationFailedException(ex);
				}
				finally
				{
					// The customer query text is recorded in the finally block, so it is kept
					// whether the lookup succeeded or threw.
					LogRequest(Arguments, null, customerRq.Hq());
				}
				LogResponse(Arguments, "CustomerQuery", customerRq.HX());

				// Billing and shipping addresses come from the customer query result, so the
				// lookup above must run first.
				rq.SetBillAddress(this.BuildAddress(Arguments, "billing", customerRq.GetBillAddress()));
				rq.SetShipAddress(this.BuildAddress(Arguments, "shipping", customerRq.GetShipAddress()));
				
				this.F(Arguments, rq);
				r(Arguments, rq);

				if(isBatchRequest)
				{
					// Batch mode is flagged before the request is built and sent, so the later
					// slicing finds the message wrapper.
					rq.Sd(1);
				}
				
				LogRequest(Arguments, "SalesReceiptAdd", null);

				// When this check on writetofile holds, the request is sent and its response is
				// read back. Otherwise the request is only built unsent (Sd(1)) and its full text
				// (FullRequest=True) written to that file, so nothing reaches the accounting program.
				if(TextHelper.IsEmpty(Arguments.GetInput("writetofile"))) {
					try {
						p(Arguments, rq);
					}
					catch(Exception ex) {
						throw new OperationFailedException(ex);
					}
					finally
					{
						// The sent request text is recorded even when sending fails.
						LogRequest(Arguments, null, rq.Hq());
					}
					LogResponse(Arguments, "SalesReceiptAdd", null);
					this.T(Arguments, rq);
					if(isBatchRequest)
					{
						string xml = rq.Hq();
						// The batch aggregate is the slice from the first SalesReceiptAddRq
						// element up to the closing QBXMLMsgsRq tag. IndexOf returns -1 for a
						// marker that is absent, so both markers must stay in step with the
						// element names the request writes.
						int startIndex = xml.IndexOf("<SalesReceiptAddRq>");
						int endIndex = xml.IndexOf("</QBXMLMsgsRq>");
						string parsedAggXml = StringParts.Between(xml, startIndex, endIndex);
						// In batch mode the caller gets this aggregate text instead of the result
						// fields that x writes in the non-batch branch.
						Arguments.SetValue("QBBatchRequestAggregate", parsedAggXml);
						Arguments.EndRow();
					}
					else
					{
						this.x(Arguments, rq);
					}
				}
				else {
					rq.Sk("FullRequest=True");
					rq.Sd(1);
					p(Arguments, rq);
					WriteRequestToFile(Arguments, rq.Hq());
				}
			}

			/// Used to retrieve the number of additional requests that have been added to the request.
			/// <returns> An integer representing the number of additional requests.</returns>
			protected internal override int EditMode() {
				// This procedure never adds follow-up requests, so the count is always zero.
				int Addi = 0;return Addi;
			}
		}

}
