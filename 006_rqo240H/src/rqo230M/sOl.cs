using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOl : gAt, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gKJ payment = new gKJ(request);
			try
			{
				string version = request.yO("");
				this.Pt(version, 6.0);
				ModifyReceivePayment(request, payment);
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

		/// <summary>Modifies a receive payment in QuickBooks.</summary>
		private void ModifyReceivePayment(mdY request, gKJ payment)
		{
			if (!eV.Kc(request.yO("includeretelements")))
			{
				payment.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}

			// Get ID
			string id = request.yO("id");
			if (eV.Kc(id))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"ReceivePayment"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified receive payment
			this.C(request, "ReceivePaymentQuery", gWd.Q);
			try
			{
				M(request, payment, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, payment.rz());
			}
			this.P(request, "ReceivePaymentQuery", payment.JQ());

			// Update values of old receive payment with new values of specified attributes
			g(request, payment);

			this.C(request, "ReceivePaymentMod", null);
			try
			{
				// Modify the receive payment with the modified values
				this.l(request, payment);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, payment.rz());
			}
			this.P(request, "ReceivePaymentMod", null);

			// Create XML to be returned to caller
			v(request, payment);
			this.C(request, payment, "");
		}
	}
}
