/*
 * Updates an invoice: it loads the invoice by id, optionally looks up a different customer, sets
 * billing and shipping addresses, applies the request's values, submits the change and builds the
 * reply. When a customer name or id is given, the addresses start from that customer's b() and
 * hK(); otherwise they start from the invoice's own j() and wf(). A culture, CurrentCulture by
 * default, is carried through to the final x call.
 */
using System;
using System.Globalization;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOR : gAO, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gXz invoice = new gXz(request);
			try
			{
				ModifyInvoice(request, invoice);
			}
			catch (System.Exception e)
			{
				// An exception whose message contains the IsTaxIncluded text is swallowed, so sr
				// returns normally. Every other exception is wrapped in QH.
				if (e.Message.Contains("The field \"IsTaxIncluded\" is not supported by this implementation."))
				{
				}
				else
				{
					throw new QH(e);
				}
			}
		}
		/// <see cref="dR.kW" />
		public string kW()
		{
			string result = "";
			return result;
		}
		/// <summary>Modifies an invoice in QuickBooks.</summary>
		private void ModifyInvoice(mdY request, gXz invoice)
		{
			gYs customer = new gYs(request);
			string id = request.yO("id");
			if (!eV.Kc(request.yO("includeretelements")))
			{
				invoice.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}
			if (eV.Kc(id))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"Invoice"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified invoice
			this.C(request, "InvoiceQuery", null);
			try
			{
				v(request, invoice, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, invoice.rz());
			}
			this.P(request, "InvoiceQuery", invoice.JQ());

			string billingAddress;
			string shippingAddress;
			string customerName = request.yO("customername");
			string customerId = request.yO("customerid");
			if (!eV.Kc(customerName) || !eV.Kc(customerId))
			{
				this.C(request, "CustomerQuery", null);
				try
				{
					// The name wins when both name and id are given; the id branch runs only when
					// eV.Kc holds for the name.
					if (!eV.Kc(customerName))
					{
						bT(request, customer, customerName);
						invoice.A(customerName);
					}
					else
					{
						this.bb(request, customer, customerId);
						invoice.e(customerId);
					}
				}
				catch (System.Exception ex2)
				{
					throw new QH(ex2);
				}
				finally
				{
					this.C(request, null, customer.rz());
				}
				this.P(request, "CustomerQuery", customer.JQ());
				billingAddress = customer.b();
				shippingAddress = customer.hK();
			}
			else
			{
				billingAddress = invoice.j();
				shippingAddress = invoice.wf();
			}

			CultureInfo culture = CultureInfo.CurrentCulture;
			if (!eV.Kc(request.yO("template")))
			{
				invoice.mA(request.yO("template"));
			}
			else
			{
			}
			// When "rcculture" is given, gWd.w turns it into the culture later handed to x;
			// otherwise CurrentCulture stays.
			if (!eV.Kc(request.yO("rcculture")))
			{
				culture = gWd.w(request.yO("rcculture"));
			}
			else
			{
			}
			// i gets the request, a "billing" or "shipping" key and the address chosen above, so
			// that address is the starting point for each setter.
			invoice.b(i(request, "billing", billingAddress));
			invoice.mt(i(request, "shipping", shippingAddress));

			this.Y(request, invoice);
			this.P(request, invoice);

			this.C(request, "InvoiceMod", null);
			try
			{

				this.e(request, invoice);
			}
			catch (System.Exception ex3)
			{
				throw new QH(ex3);
			}
			finally
			{
				this.C(request, null, invoice.rz());
			}

			this.P(request, "InvoiceMod", null);
			w(request, invoice);
			x(request, invoice, culture);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
