/*
 * Adds a sales order from a request. After Fg fills the new order, a customer query is built from
 * the request's customer name or id and run, and its results supply the billing and shipping data.
 * The order is then either run through uT and ds or, when a writetofile value is present, marked
 * FullRequest=True and passed to tg. Failures in these steps are rethrown wrapped in Vy.
 */
using System;

namespace rqo200N
{
	internal class cDi : cDt, jV
	{
        public void qg(BGG request)
		{
			pii salesOrder = new pii();
			try
			{
				Fg(request, salesOrder);
				this.AddSalesOrder(request, salesOrder);
			}
			catch (Exception ex)
			{
				throw new Vy(ex);
			}
		}

		public string Eg()
		{
			string text = "";
			return text;
		}

		private void AddSalesOrder(BGG request, pii salesOrder)
		{
			pty customerQuery = new pty();
			this.nH(request, customerQuery);
			string customerName = request.pJ("customername");
			string customerId = request.pJ("customerid");
			// This throws only when both values fail the uk.cR check, so either one is enough.
			if (uk.cR(customerName) && uk.cR(customerId))
			{
				throw cri.c("500", "Customer name or id is missing.", new object[0]);
			}
			this.m(request, "CustomerQuery", null);
			try
			{
				// The name takes precedence, and the id is used only when the name fails uk.cR.
				if (!uk.cR(customerName))
				{
					customerQuery.IN(customerName);
					salesOrder.e(customerName);
				}
				else
				{
					customerQuery.Ij(customerId);
					salesOrder.a(customerId);
				}
				this.t(customerQuery);
			}
			catch (Exception ex)
			{
				throw new Vy(ex);
			}
			finally
			{
				// Because this is in finally, m gets ON() even when the query throws.
				this.m(request, null, customerQuery.ON());
			}
			this.Y(request, "CustomerQuery", customerQuery.Oz());
			salesOrder.H(this.P(request, "billing", customerQuery.Y()));
			salesOrder.Oj(this.P(request, "shipping", customerQuery.sE()));
			this.G(request, salesOrder);
			this.F(request, salesOrder);
			this.m(request, "SalesOrderAdd", null);
			// When uk.cR holds for writetofile, the order is run here and the method returns
			// early.
			if (uk.cR(request.pJ("writetofile")))
			{
				try
				{
					salesOrder.uT();
					this.ds(salesOrder);
				}
				catch (Exception ex)
				{
					throw new Vy(ex);
				}
				finally
				{
					this.m(request, null, salesOrder.Tc());
				}
				this.Y(request, "SalesOrderAdd", null);
				this.R(request, salesOrder);
				this.D(request, salesOrder);
				return;
			}
			// Instead of running the order, this marks it FullRequest=True and passes Tc() to tg.
			salesOrder.ba("FullRequest=True");
			this.tg(request, salesOrder.Tc());
		}

		protected internal override int kZ()
		{
			int result = 0;
			return result;
		}

		public cDi()
		{
		}
	}
}
