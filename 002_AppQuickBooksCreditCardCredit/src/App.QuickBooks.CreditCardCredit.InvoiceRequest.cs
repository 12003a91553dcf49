/*
 * Builds a request that adds an invoice. Process runs qR and then AddInvoice on one shared
 * RequestBuilder, and wraps any failure in a RequestException. AddInvoice picks the customer by
 * name or id, then adds billing, shipping, an optional template and further sections.
 * BuildRequestXml is separate: it assembles the description of the accepted inputs.
 */
using System;

namespace App.QuickBooks.CreditCardCredit
{
	internal class InvoiceRequest : BaseRequest, ICommand
	{
		public void Process(IRequestContext context)
		{
			RequestBuilder builder = new RequestBuilder();

			// Any exception is wrapped again, including a RequestException thrown inside
			// AddInvoice.
			try
			{
				this.qR(context, builder);
				this.AddInvoice(context, builder);
			}
			catch (System.Exception exception)
			{
				throw new RequestException(exception);
			}
		}
		
		public string BuildRequestXml()
		{
			DescriptionBuilder description = new DescriptionBuilder();
			
			// The fragments are appended in this order, and the result is the concatenated
			// description text.
			description.bv("<rsb:info               " +
				"desc='Adds an Invoice in QuickBooks.'>");
			description.bv(InfoSections.Y);
			description.bv(InfoSections.p);
			description.bv(InfoSections.C);
			description.bv("<input name=customername " +
				" desc='Customer name this invoice is to be recorded under. " +
				"Customer must exist in QuickBooks (in Customer list). " +
				"Either customer or customerid must be specified.'/>");
			description.bv("<input name=customerid " +
				" desc='Customer id this invoice is to be recorded under. " +
				"Customer must exist in QuickBooks (in Customer list). " +
				"Either customer or customerid must be specified.'/>");
			description.bv("<input name=referencenumber " +
				"  desc='Reference number.'/>");
			description.bv("<input name='outputitem' " +
				"        desc='The type of item to output. Unless otherwise " +
				"specified, each output item will be a transaction.' " +
				"default='transaction' " +
				"values='transaction,lineitem,linkedtxn'/>");
			description.bv(this.P());
			description.bv(InfoSections.cyv);
			description.bv(S);
			description.bv("</rsb:info>");

			return description.ToString();
		}
	
		void AddInvoice(IRequestContext context, RequestBuilder builder)
		{
			CustomerInfo customer = new CustomerInfo();
			this.qS(context, customer);

			string customerName = context.vH("customername");
			string customerId = context.vH("customerid");

			// If neither the name nor the id passes O, the request fails before anything is added
			// to the builder.
			bool flag = this.O(customerName) || this.O(customerId);
			if (!flag)
			{
				throw new RequestException("Customer name or id is missing.");
			}

			// When both are given, the name wins and the id is ignored.
			flag = !this.O(customerName);

			if (!flag)
			{
				customer.fm(customerName);
				builder.P(customerName);
			}
			else
			{
				customer.fP(customerId);
				builder.R(customerId);		
			}

			builder.d(this.g(context, "billing", customer.e()));
			builder.mc(this.g(context, "shipping", customer.RI()));

			flag = OptionParser.Bo(context.vH("template"));
			if (!flag)
			{
				builder.ms(context.vH("template"));
			}

			this.s(context, builder);
			this.B(context, builder);
			this.U(context, builder);

			// When Bo returns true for writetofile, the builder is finalized through CJ, x and j.
			// Otherwise the request is marked FullRequest=True and its Yr result is handed to kM.
			flag = !OptionParser.Bo(context.vH("writetofile"));
			
			if (!flag)
			{
				builder.CJ();
				this.x(context, builder);
				this.j(context, builder);			
			}
			else
			{
				builder.mf("FullRequest=True");
				this.kM(context, builder.Yr());
			}
		}
	
		/// <summary>
		/// No default flags are set, so this always returns zero.
		/// </summary>
		protected internal override int GetDefaultFlags()
		{
			int flags = 0;
			return flags;
		}
	}
}
