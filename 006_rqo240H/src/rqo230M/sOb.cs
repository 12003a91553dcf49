using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOb : gAs, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gHR receipt = new gHR(request);
			try
			{
				ModifyItemReceipt(request, receipt);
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
		/// <summary>Modifies an item receipt in QuickBooks.</summary>
		private void ModifyItemReceipt(mdY request, gHR receipt)
		{
			if (!eV.Kc(request.yO("includeretelements")))
			{
				receipt.LG("IncludeRetElements=" + request.yO("includeretelements"));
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
					"ItemReceipt"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified item receipt
			this.C(request, "ItemReceiptQuery", null);
			try
			{
				this.l(request, receipt, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, receipt.rz());
			}
			this.P(request, "ItemReceiptQuery", receipt.JQ());

			// Update values of old item receipt with new values of specified attributes
			H(request, receipt);

			this.C(request, "ItemReceiptMod", null);
			try
			{
				F(request, receipt);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, receipt.rz());
			}
			this.P(request, "ItemReceiptMod", null);

			// Create XML to be returned to caller
			g(request, receipt);
			q(request, receipt);
		}
	}
}
