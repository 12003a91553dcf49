using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOe : gAQ, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gHP priceLevel = new gHP(request);
			try
			{
				string version = request.yO("");
				this.Pt(version, 4.0);
				this.ModifyPriceLevel(request, priceLevel);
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

		/// <summary>Modifies a price level in QuickBooks.</summary>
		private void ModifyPriceLevel(mdY request, gHP priceLevel)
		{
			if (!eV.Kc(request.yO("includeretelements")))
			{
				priceLevel.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}

			string id = request.yO("id");
			if (eV.Kc(id))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"PriceLevel"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified price level
			this.C(request, "PriceLevelQuery", null);
			try
			{
				S(request, priceLevel, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, priceLevel.rz());
			}
			this.P(request, "PriceLevelQuery", priceLevel.JQ());

			// Update values of old price level with new values of specified attributes
			q(request, priceLevel);
			R(request, priceLevel);

			this.C(request, "PriceLevelMod", null);
			try
			{
				// Modify the price level with the modified values
				D(request, priceLevel);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, priceLevel.rz());
			}
			this.P(request, "PriceLevelMod", null);

			// Create XML to be returned to caller
			this.b(request, priceLevel, "");
		}
	}
}
