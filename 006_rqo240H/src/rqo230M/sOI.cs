/*
 * Updates one purchase order for a request: it loads the order by id, optionally resolves a new
 * vendor, applies the request's values, submits the change, then hands the result to U and g. Each
 * query or modify step is framed the same way: C gets the step name before the try, and C gets
 * null and the object's rz() in finally, so that call runs even when the step throws. P then
 * follows with the step name, but only on success. Every exception is wrapped in QH, and sr wraps
 * it again.
 */
using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOI : gAI, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gHY purchaseOrder = new gHY(request);
			try
			{
				ModifyPurchaseOrder(request, purchaseOrder);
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
		/// <summary>Modifies a purchase order in QuickBooks.</summary>
		private void ModifyPurchaseOrder(mdY request, gHY purchaseOrder)
		{
			sOX vendor = new sOX(request);

			// LG receives "IncludeRetElements=" plus the request's value only when eV.Kc is false
			// for that value, and it is set before the query below runs.
			if (!eV.Kc(request.yO("includeretelements")))
			{
				purchaseOrder.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}

			// Get ID
			string id = request.yO("id");
			// A throw here happens before any query; "PurchaseOrder" fills the {0} in the message.
			if (eV.Kc(id))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"PurchaseOrder"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified purchase order
			this.C(request, "PurchaseOrderQuery", null);
			try
			{
				this.A(request, purchaseOrder, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, purchaseOrder.rz());
			}
			this.P(request, "PurchaseOrderQuery", purchaseOrder.JQ());

			// line-- makes the next pass read the same index again after w(line) is called, and
			// H() is read anew on each pass, so the bound follows any change w makes.
			for (int line = 0; line < purchaseOrder.H(); line++)
			{
				if (purchaseOrder.cj(line).Contains("%"))
				{
					purchaseOrder.w(line);
					line--;
				}
				else
				{
				}
			}

			string vendorId = request.yO("vendorid");
			string vendorName = request.yO("vendorname");
			// The vendor lookup runs only when a vendor name or id is given; when both are given,
			// the name wins and the id is never used.
			if (!eV.Kc(vendorName) || !eV.Kc(vendorId))
			{
				this.C(request, "VendorQuery", null);
				try
				{
					if (!eV.Kc(vendorName))
					{
						bi(request, vendor, vendorName);
						purchaseOrder.Ij(vendorName);
					}
					else
					{
						this.bU(request, vendor, vendorId);
						purchaseOrder.Ir(vendorId);
					}
				}
				catch (System.Exception ex2)
				{
					throw new QH(ex2);
				}
				finally
				{
					this.C(request, null, vendor.rz());
				}
				this.P(request, "VendorQuery", vendor.JQ());
			}

			// Update values of old PO with new values of specified attributes
			purchaseOrder.Id(i(request, "vendor", ""));

			this.P(request, purchaseOrder, "update");
			C(request, purchaseOrder);
			this.A(request, purchaseOrder);

			this.C(request, "PurchaseOrderMod", null);
			try
			{
				// Vn(line, 0) is applied to each line only when the order has more than one line
				// and eV.Kc holds for "ismanuallyclosed"; a single-line order goes to S unchanged.
				if (purchaseOrder.H() > 1)
				{
					for (int line = 0; line < purchaseOrder.H(); line++)
					{
						if (eV.Kc(request.yO("ismanuallyclosed")))
						{
							purchaseOrder.Vn(line, 0);
						}
						else
						{
						}
					}
				}
				else
				{
				}

				S(request, purchaseOrder);
			}
			catch (System.Exception ex3)
			{
				throw new QH(ex3);
			}
			finally
			{
				this.C(request, null, purchaseOrder.rz());
			}
			this.P(request, "PurchaseOrderMod", null);
			U(request, purchaseOrder);
			g(request, purchaseOrder);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
