/*
 * Updates a sales receipt: it loads the receipt by id, optionally switches it to another customer,
 * sets billing and shipping addresses, applies the request's values with b and e, submits with A,
 * and builds the reply with g and R. The query, the customer lookup and the modify step are each
 * framed by C with the step name before the try and C with null and rz() in finally. P follows
 * each of them on success.
 */
using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOV : gAA, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gdR receipt = new gdR(request);
			try
			{
				// The id is tested here before ModifySalesReceipt runs, and again inside it. The
				// "500" error thrown in this try is caught by the catch below, so it reaches the
				// caller wrapped in QH.
				if (!eV.Kc(request.yO("id")))
				{
					ModifySalesReceipt(request, receipt);
				}
				else
				{
					string code = "500";
					string message = "Please enter the ID of the {0} you want to update.";
					object[] args = new object[]
					{
						"SalesReceipt"
					};
					throw gHd.b(code, message, args);
				}
			}
			catch (System.Exception e)
			{
				throw new QH(e);
			}
		}
		/// <see cref="dR.kW" />
		public string kW()
		{
			string result = "";
			return result;
		}
		/// <summary>Modifies a sales receipt in QuickBooks.</summary>
		private void ModifySalesReceipt(mdY request, gdR receipt)
		{
			gYs customer = new gYs(request);

			if (!eV.Kc(request.yO("includeretelements")))
			{
				receipt.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}

			// Get ID
			string id;
			// The assignment inside the condition keeps the id for the query below.
			if (eV.Kc(id = request.yO("id")))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"SalesReceipt"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified sales receipt
			this.C(request, "SalesReceiptQuery", null);
			try
			{
				b(request, receipt, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, receipt.rz());
			}
			this.P(request, "SalesReceiptQuery", receipt.JQ());

			string billingAddress;
			string shippingAddress;
			string customerName = request.yO("customername");
			string customerId = request.yO("customerid");
			// Customer data is fetched only when a name or id is given. In that case its b() and
			// hK() replace the receipt's own g() and JN() as the starting addresses, and a name
			// takes precedence over an id.
			if (!eV.Kc(customerName) || !eV.Kc(customerId))
			{
				this.C(request, "CustomerQuery", null);
				try
				{
					if (!eV.Kc(customerName))
					{
						bT(request, customer, customerName);
						receipt.l(customerName);
					}
					else
					{
						// This second test guards the id lookup, so bb and i run only for an id
						// that passes it.
						if (!eV.Kc(customerId))
						{
							this.bb(request, customer, customerId);
							receipt.i(customerId);
						}
						else
						{
						}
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
				billingAddress = receipt.g();
				shippingAddress = receipt.JN();
			}

			// Both addresses pass through i with the request before they are set, whichever source
			// was chosen above.
			receipt.H(i(request, "billing", billingAddress));
			receipt.HN(i(request, "shipping", shippingAddress));

			// Update values of old sales receipt with new values of specified attributes
			b(request, receipt);
			this.e(request, receipt);

			this.C(request, "SalesReceiptMod", null);
			try
			{
				// Modify the sales receipt with the modified values
				this.A(request, receipt);
			}
			catch (System.Exception ex3)
			{
				throw new QH(ex3);
			}
			finally
			{
				this.C(request, null, receipt.rz());
			}
			this.P(request, "SalesReceiptMod", null);

			// Create XML to be returned to caller.
			g(request, receipt);
			R(request, receipt);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
