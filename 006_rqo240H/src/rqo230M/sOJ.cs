/*
 * Updates a deposit: after Pt receives a request value and 7.0, it loads the deposit by id,
 * applies the request's values through b, submits with Y, and builds the reply with w and A. Both
 * the query and the modify step pass their name to C before the try and call C with null and rz()
 * in finally.
 */
using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOJ : gPY, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			try
			{
				gNQ deposit = new gNQ(request);
				string version = request.yO("");
				// Pt runs inside the try, so anything it throws reaches the caller as QH before
				// any query starts.
				this.Pt(version, 7.0);
				ModifyDeposit(request, deposit);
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
		private void ModifyDeposit(mdY request, gNQ deposit)
		{
			string id = request.yO("id");
			// The id is tested before IncludeRetElements is read, so a missing id throws the "500"
			// error without touching the deposit.
			if (eV.Kc(id))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"Deposit"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			if (!eV.Kc(request.yO("includeretelements")))
			{
				deposit.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}
			// Query the specified deposit
			this.C(request, "DepositQuery", null);
			try
			{
				i(request, deposit, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, deposit.rz());
			}
			this.P(request, "DepositQuery", deposit.JQ());

			// Update values of old deposit with new values of specified attributes
			b(request, deposit);

			this.C(request, "DepositMod", null);
			try
			{
				// Modify the deposit with the modified values
				this.Y(request, deposit);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, deposit.rz());
			}
			this.P(request, "DepositMod", null);

			// Create XML to be returned to caller.
			w(request, deposit);
			this.A(request, deposit);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
