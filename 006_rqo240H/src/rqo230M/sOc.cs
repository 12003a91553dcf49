using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOc : gAm, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gHm item = new gHm(request);
			try
			{
				ModifyItem(request, item);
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
		/// <summary>Modifies an item in QuickBooks.</summary>
		private void ModifyItem(mdY request, gHm item)
		{
			if (!eV.Kc(request.yO("includeretelements")))
			{
				item.LG("IncludeRetElements=" + request.yO("includeretelements") + ",IncomeAccountRef,ExpenseAccount,SalesOrPurchase,SalesAndPurchase");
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
					"Item"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified item
			this.C(request, "ItemQuery", null);
			try
			{
				R(request, item, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, item.rz());
			}
			this.P(request, "ItemQuery", item.JQ());

			// Update values of old item with new values of specified attributes
			if (!(request.yO("newname") == null))
			{
				item.w(request.yO("newname"));
			}
			else
			{
			}
			g(request, item);

			this.C(request, "ItemMod", null);
			try
			{
				// Modify the item with the modified values
				this.A(request, item);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, item.rz());
			}
			this.P(request, "ItemMod", null);

			// Create XML to be returned to caller
			R(request, item);
			b(request, item);
		}
	}
}
