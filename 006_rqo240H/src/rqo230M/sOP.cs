using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOP : gAX, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gzA entry = new gzA(request);
			try
			{
				ModifyTimeTracking(request, entry);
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
		/// <summary>Modifies a time tracking entry in QuickBooks.</summary>
		private void ModifyTimeTracking(mdY request, gzA entry)
		{
			string id = request.yO("id");
			if (!eV.Kc(request.yO("includeretelements")))
			{
				entry.LG("IncludeRetElements=" + request.yO("includeretelements"));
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
					"TimeTracking"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified time tracking entry
			this.C(request, "TimeTrackingQuery", null);
			try
			{
				this.l(request, entry, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, entry.rz());
			}
			this.P(request, "TimeTrackingQuery", entry.JQ());

			// Update values of old time tracking entry with new values of specified attributes
			n(request, entry);

			this.C(request, "TimeTrackingMod", null);
			try
			{
				// Modify the time tracking entry with the modified values
				T(request, entry);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, entry.rz());
			}
			this.P(request, "TimeTrackingMod", null);

			// Create XML to be returned to caller.
			b(request, entry);
			x(request, entry);
		}
	}
}
