/*
 * Updates a sales order: it loads the order by id, optionally looks up a different customer, sets
 * billing and shipping addresses, applies the request's values with v and C, submits with b, and
 * builds the reply with P and j. Addresses start from the customer's b() and hK() when a customer
 * name or id is given, and otherwise from the order's A() and AH().
 */
using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOt : gAW, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gdm salesOrder = new gdm(request);
			try
			{
				ModifySalesOrder(request, salesOrder);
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
		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
		/// <summary>Modifies a sales order in QuickBooks.</summary>
		private void ModifySalesOrder(mdY request, gdm salesOrder)
		{
			gYs customer = new gYs(request);

			if (!eV.Kc(request.yO("includeretelements")))
			{
				// Two line element names are always appended after the request's value, so "TxnID"
				// becomes "IncludeRetElements=TxnID,SalesOrderLineRet,SalesOrderLineGroupRet". LG
				// is called only when eV.Kc is false for that value.
				salesOrder.LG("IncludeRetElements=" + request.yO("includeretelements") + ",SalesOrderLineRet,SalesOrderLineGroupRet");
			}
			else
			{
			}
			// Get ID
			string id;
			if (eV.Kc(id = request.yO("id")))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"SalesOrder"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified sales order
			this.C(request, "SalesOrderQuery", null);
			try
			{
				w(request, salesOrder, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, salesOrder.rz());
			}
			this.P(request, "SalesOrderQuery", salesOrder.JQ());

			// Update values of old sales order with new values of specified attributes
			string billingAddress;
			string shippingAddress;
			string customerName = request.yO("customername");
			string customerId = request.yO("customerid");
			if (!eV.Kc(customerName) || !eV.Kc(customerId))
			{
				this.C(request, "CustomerQuery", null);
				try
				{
					// A name takes precedence; the id lookup runs only when eV.Kc holds for the
					// name.
					if (!eV.Kc(customerName))
					{
						bT(request, customer, customerName);
						salesOrder.U(customerName);
					}
					else
					{
						this.bb(request, customer, customerId);
						salesOrder.H(customerId);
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
				billingAddress = salesOrder.A();
				shippingAddress = salesOrder.AH();
			}

			salesOrder.F(i(request, "billing", billingAddress));
			salesOrder.HF(i(request, "shipping", shippingAddress));

			v(request, salesOrder);
			C(request, salesOrder);

			this.C(request, "SalesOrderMod", null);
			try
			{
				this.b(request, salesOrder);
			}
			catch (System.Exception ex3)
			{
				throw new QH(ex3);
			}
			finally
			{
				// This call runs whether b succeeds or throws, while P with "SalesOrderMod" below
				// runs only on success.
				this.C(request, null, salesOrder.rz());
			}
			this.P(request, "SalesOrderMod", null);
			this.P(request, salesOrder);
			j(request, salesOrder);
		}
	}
}
