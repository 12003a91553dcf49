using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOO : gPA, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gYs customer = new gYs(request);
			try
			{
				ModifyCustomer(request, customer);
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
		/// <summary>Modifies a customer in QuickBooks.</summary>
		private void ModifyCustomer(mdY request, gYs customer)
		{
			string id = request.yO("id");
			if (eV.Kc(id))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"Customer"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			if (!eV.Kc(request.yO("includeretelements")))
			{
				customer.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}
			// Query the specified customer
			this.C(request, "CustomerQuery", null);
			try
			{
				this.bb(request, customer, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, customer.rz());
			}
			this.P(request, "CustomerQuery", customer.JQ());

			// Update values of old customer with new values of specified attributes
			w(request, customer);
			base.g(request, customer);
			this.A(request, customer);

			F(request, customer);

			// Address Information
			customer.P(i(request, "billing", customer.b()));
			customer.re(i(request, "shipping", customer.hK()));

			this.C(request, "CustomerMod", null);
			try
			{
				// Modify the customer with the modified values
				this.Z(request, customer);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, customer.rz());
			}
			this.P(request, "CustomerMod", null);

			// Create XML to be returned to caller.
			this.P(request, customer);
			H(request, customer);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
