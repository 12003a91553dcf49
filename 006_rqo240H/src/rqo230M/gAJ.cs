/*
 * Builds an invoice from the context's customer, address, template and culture settings, then
 * either submits it or writes out the full request. sr runs ProcessInvoice and wraps any failure
 * in QH. ProcessInvoice looks the customer up by name, or by id when no name is given. It fills
 * the billing and shipping addresses from that query. The "writetofile" value then decides whether
 * the invoice is added and either batched or passed to x, or handed to Pm as text.
 */
using System;
using System.Xml.XPath;
using System.Globalization;

using System.Data.Common;
using System.Data.Odbc;
namespace rqo230M
{
	internal class gAJ : gAO, dR
	{
		#region Methods

		public void sr(mdY context)
		{
			gXz invoice = new gXz(context);

			try
			{

				ProcessInvoice(context, invoice);


			}
			catch (Exception ex) {
				// Failures already wrapped in QH inside ProcessInvoice get wrapped a second time
				// here.
				throw new QH(ex); 
				
			}	}












		public string kW()
		{
			string result = "";

			return result;
		}




		private void ProcessInvoice(mdY context, gXz invoice)
		{
			gYs customerQuery = new gYs(context);
			string customerName = context.yO("customername");
			string customerId = context.yO("customerid");

			//ERROR IF NEITHER CUSTOMERNAME NOR CUSTOMERID IS SET
			if (!(q(customerName) || q(customerId))) {
				// Raised when q holds for neither value, since the lookup below needs one of them.
				throw gHd.b("500", "Customer name or id is missing.");

			}	

			if ((eV.wo(context.yO("isBatchRequest"), "true"))) {
				this.bA(customerQuery, context, eV.we(customerId, customerName));
			}

			//QUERY CUSTOMER
			C(context, "CustomerQuery", (string)null);

			try {
				// Name wins: when both are set, the id is not used for the lookup.
				if ((q (customerName))) {
					bT( context , customerQuery , customerName );
					invoice.A(customerName );
				} else {
					this.bb( context , customerQuery , customerId );
					invoice.e(customerId );
				}

			}
			catch (Exception ex) {
				throw new QH(ex); 

			}	finally {

				// In finally, so C receives the query's rz text even when the lookup throws.
				C(context, (string)null, customerQuery.rz());
			}


			this.P(context, "CustomerQuery", customerQuery.JQ());

			//BILLING ADDRESS
			invoice.b (  i ( context ,"billing", customerQuery.b ())  );

			//SHIPPING ADDRESS
			invoice.mt ( i ( context, "shipping", customerQuery.hK())  );

			if ((!eV.Kc(context.yO("template")))) {
				invoice.mA(context.yO("template"));
			}

			this.Y(context, invoice);
			this.P(context, invoice );

			CultureInfo culture = CultureInfo.CurrentCulture;
			if ((!eV.Kc(context.yO("rcculture")))) {
				// Only the non-batch path uses this culture, through x.
				culture = gWd.w(context.yO("rcculture"));
			}

			if ((eV.wo(context.yO("isBatchRequest"), "true"))) {
				invoice.Lp(1);
			}

			//ADD INVOICES IN QUICKBOOKS
			C(context, "InvoiceAdd", (string)null);
			if ((eV.Kc(context.yO("writetofile")))) {
				//THIS SECTION ADDS THE INVOICE DIRECTLY INTO QB VIA THE SDK MODULE


				try {
					q(context, invoice);
				}
				catch (Exception ex) {
					throw new QH(ex); 

				}finally {

					C(context, (string)null, invoice.rz());
				}

				this.P(context ,"InvoiceAdd", (string)null);




				w(context, invoice);

				if ((eV.wo((context.yO("isBatchRequest")), "true"))) {
					//THIS IS PART OF A BATCH REQUEST. KEEP PROCESSING THE BATCH
					string batchXml = invoice.rz();
					// ggK.F gets the positions of the InvoiceAddRq opening tag and the QBXMLMsgsRq
					// closing tag in this request. Its result is what is stored under
					// QBBatchRequestAggregate.
					batchXml = ggK.F(batchXml, batchXml.IndexOf("<InvoiceAddRq>"), batchXml.IndexOf("</QBXMLMsgsRq>"));
					context.Op("QBBatchRequestAggregate", batchXml);
					context.Lh();
				} else {
					x(context ,invoice ,culture );
				}


			} else {
				//THIS SECTION SIMPLY WRITES THE INVOICE REQUEST TO THE FILE 
				invoice.LG("FullRequest=True");
				invoice.Lp(1);
				q(context, invoice);
				this.Pm(context, invoice.rz());
			}
		}







		protected internal override int JE()
		{
			int result = 0;

			return result;
		}


		#endregion
	}

}
