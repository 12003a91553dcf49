/*
 * Updates an estimate: it loads the estimate by id, optionally looks up a different customer, sets
 * addresses, applies the request's values with T and P, submits with e, and builds the reply with
 * j and base.i. The billing address is always set. The shipping address is written only when the
 * estimate's Yw() passes the test below. Each query or modify step is framed by C before the try
 * and C with rz() in finally.
 */
using System;
using System.Globalization;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOg : gPK, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gNW estimate = new gNW(request);
			try
			{
				ModifyEstimate(request, estimate);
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
		/// <summary>Modifies an Estimate in QuickBooks.</summary>
		private void ModifyEstimate(mdY request, gNW estimate)
		{
			gYs customer = new gYs(request);
			string id = request.yO("id");
			if (!eV.Kc(request.yO("includeretelements")))
			{
				estimate.LG("IncludeRetElements=" + request.yO("includeretelements"));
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
					"Estimate"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified estimate
			this.C(request, "EstimateQuery", null);
			try
			{
				this.A(request, estimate, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, estimate.rz());
			}
			this.P(request, "EstimateQuery", estimate.JQ());

			string billingAddress;
			string shippingAddress;
			string customerName = request.yO("customername");
			string customerId = request.yO("customerid");
			if (!eV.Kc(customerName) || !eV.Kc(customerId))
			{
				this.C(request, "CustomerQuery", null);
				try
				{
					// The name wins when both are given; the id is used only when eV.Kc holds for
					// the name.
					if (!eV.Kc(customerName))
					{
						bT(request, customer, customerName);
						estimate.R(customerName);
					}
					else
					{
						this.bb(request, customer, customerId);
						estimate.w(customerId);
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
				billingAddress = estimate.P();
				// Without a customer lookup, the billing address comes from P() and the shipping
				// address from LG("ShippingAddress"). This is the same LG that later receives a
				// "ShippingAddress=" pair.
				shippingAddress = estimate.LG("ShippingAddress");
			}

			estimate.A(i(request, "billing", billingAddress));
			// The shipping address is set only when Yw() equals none of the six listed strings and
			// eV.e, given Yw(), 8.0 and the invariant culture, returns 7.0 or more. For example, a
			// Yw() of "UK3.0" skips it whatever eV.e returns.
			if (
				!estimate.Yw().Equals("CA2.0")
				&& !estimate.Yw().Equals("CA3.0")
				&& !estimate.Yw().Equals("UK2.0")
				&& !estimate.Yw().Equals("UK3.0")
				&& !estimate.Yw().Equals("OZ2.0")
				&& !estimate.Yw().Equals("AU3.0")
				&& !(eV.e(estimate.Yw(), 8.0, CultureInfo.InvariantCulture) < 7.0)
			)
			{
				// Unlike billing, which uses a dedicated setter, the shipping value goes in
				// through LG as a "ShippingAddress=" pair.
				estimate.LG("ShippingAddress=" + i(request, "shipping", shippingAddress));
			}

			T(request, estimate);
			this.P(request, estimate);

			this.C(request, "EstimateMod", null);
			try
			{
				this.e(request, estimate);
			}
			catch (System.Exception ex3)
			{
				throw new QH(ex3);
			}
			finally
			{
				this.C(request, null, estimate.rz());
			}
			this.P(request, "EstimateMod", null);
			j(request, estimate);
			base.i(request, estimate);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
