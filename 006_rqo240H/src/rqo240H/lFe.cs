/*
 * Adds an invoice for a customer given by name or id. It loads the customer, copies its billing
 * and shipping addresses and an optional template onto the invoice, and then either runs the
 * invoice, keeps a batch fragment, or writes the full request to a file. Each step logs its
 * request and response, and any failure is rewrapped as OperationFailedException.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using rqo240H;

namespace rqo240H
{
	internal class lFe : InvoiceExecutorBase, Operation
	{
		
		public void Run(OperationContext request)
		{
			InvoiceWrapper invoice = new InvoiceWrapper(request);

			try
			{
				AddInvoice(request, invoice);

			} catch (Exception ex)
			{
				throw new OperationFailedException(ex);
			}
		}

		public string mj()
		{
			string result = "";
			return result;
		}
		
		private void AddInvoice(OperationContext request, InvoiceWrapper invoice)
		{
			CustomerWrapper customerQuery = new CustomerWrapper(request);
			string customerName = request.GetInput("customername");
			string customerId = request.GetInput("customerid");

			// The error is raised only when both the customer name and the customer id are absent;
			// either one is enough.
			if (!this.IsGiven(customerName) && !this.IsGiven(customerId)) {
				
				throw CodedErrors.Create("500", "Customer name or id is missing.");
			}

			if(TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true")){
				UseLookupResponse(customerQuery, request, TextHelper.OrFallback(customerId, customerName));
			}

			this.LogRequest(request, "CustomerQuery", null);
			try {
				// When both are given, the name wins, and the id is used only when there is no
				// name.
				if(this.IsGiven(customerName)){
					oV(request, customerQuery, customerName);
					invoice.SetCustomerName(customerName);
				} else {
					oQ(request, customerQuery, customerId);
					invoice.SetCustomerId(customerId);
				}
				

			} catch (Exception ex) {

				throw new OperationFailedException(ex);
			} finally {
				// This sits in finally, so the customer query request is logged even when the
				// lookup throws.
				LogRequest(request, null, customerQuery.Hq());
			}

			this.LogResponse(request, "CustomerQuery", customerQuery.HX());

			invoice.SetBillAddress(this.BuildAddress(request, "billing", customerQuery.GetBillAddress()));
			invoice.SetShipAddress(this.BuildAddress(request, "shipping", customerQuery.GetShipAddress()));

			if(!TextHelper.IsEmpty(request.GetInput("template"))){
				invoice.SetTemplateName(request.GetInput("template"));
			}
			
			base.l(request, invoice);
			
			this.G(request, invoice);

			// Defaults to the current culture, and a non-empty rcculture overrides it; only the
			// non-batch result path uses it.
			CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture; 
			if (!TextHelper.IsEmpty(request.GetInput("rcculture"))) {
				culture = OperationBase.GetCulture(request.GetInput("rcculture"));
			}
			
			if(TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true")){
				invoice.Sd(1);
			}
			
			LogRequest(request, "InvoiceAdd", null);
			// An empty writetofile input takes this path, and any other value writes the request
			// to a file instead.
			if (TextHelper.IsEmpty(request.GetInput("writetofile")))
			{
				try
				{
					this.T(request, invoice);
				} catch (Exception ex)
				{
					throw new OperationFailedException(ex);
					
				} finally {
					this.LogRequest(request, null, invoice.Hq());
				}
				
				this.LogResponse(request, "InvoiceAdd", null);
				
				u(request, invoice);
				if(TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true")){
					string batchXml = invoice.Hq();
					// Keeps only the part of the request XML between the InvoiceAddRq start and
					// the QBXMLMsgsRq end tag, so that it can be aggregated into a batch.
					batchXml = StringParts.Between(batchXml, batchXml.IndexOf("<InvoiceAddRq>"),batchXml.IndexOf("</QBXMLMsgsRq>"));
					request.SetValue("QBBatchRequestAggregate", batchXml);
					request.EndRow();
				} else {
					this.l(request, invoice, culture);
				}
			} else {
				invoice.Sk("FullRequest=True");
				invoice.Sd(1);
				this.T(request, invoice);
				WriteRequestToFile(request, invoice.Hq());
			}
			
		}
		
		protected internal override int EditMode()
		{
			int result = 0;
			return result;
		}
		
	}	
}
