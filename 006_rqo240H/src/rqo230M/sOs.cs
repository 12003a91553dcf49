using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOs : gPd, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gfm adjustment = new gfm(request);
			try
			{
				ModifyInventoryAdjustment(request, adjustment);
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
		private void ModifyInventoryAdjustment(mdY request, gfm adjustment)
		{
			string id = request.yO("id");
			if (!eV.Kc(request.yO("includeretelements")))
			{
				adjustment.LG("IncludeRetElements=" + request.yO("includeretelements"));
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
					"InventoryAdjustment"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified inventory adjustment
			this.C(request, "InventoryAdjustmentQuery", null);
			try
			{
				D(request, adjustment, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, adjustment.rz());
			}
			this.P(request, "InventoryAdjustmentQuery", adjustment.JQ());

			// Update values of old inventory adjustment with new values of specified attributes
			this.C(request, adjustment);
			b(request, adjustment);

			this.C(request, "InventoryAdjustmentMod", null);
			try
			{
				// Modify the inventory adjustment with the modified values
				o(request, adjustment);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, adjustment.rz());
			}
			this.C(request, "InventoryAdjustmentMod", null);
			// Create XML to be returned to caller.
			this.M(request, adjustment);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
