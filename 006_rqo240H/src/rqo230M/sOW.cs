using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOW : gAY, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gzt charge = new gzt(request);
			try
			{
				ModifyStatementCharge(request, charge);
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
		/// <summary>Modifies a statement charge in QuickBooks.</summary>
		private void ModifyStatementCharge(mdY request, gzt charge)
		{
			string id = request.yO("id");
			if (!eV.Kc(request.yO("includeretelements")))
			{
				charge.LG("IncludeRetElements=" + request.yO("includeretelements"));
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
					"StatementCharge"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified statement charge
			this.C(request, "ChargeQuery", null);
			try
			{
				this.A(request, charge, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, charge.rz());
			}
			this.P(request, "ChargeQuery", charge.JQ());

			// Update values of old statement charge with new values of specified attributes
			S(request, charge);

			this.C(request, "ChargeMod", null);
			try
			{
				// Modify the statement charge with the modified values
				T(request, charge);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, charge.rz());
			}
			this.P(request, "ChargeMod", null);

			// Create XML to be returned to caller.
			q(request, charge);
			this.l(request, charge);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
