using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOQ : gAc, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gHQ entry = new gHQ(request);
			try
			{
				ModifyJournalEntry(request, entry);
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
		/// <summary>Modifies a journal entry in QuickBooks.</summary>
		private void ModifyJournalEntry(mdY request, gHQ entry)
		{
			if (!eV.Kc(request.yO("includeretelements")))
			{
				entry.LG("IncludeRetElements=" + request.yO("includeretelements"));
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
					"JournalEntry"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			// Query the specified journal entry
			this.C(request, "JournalEntryQuery", null);
			try
			{
				this.A(request, entry, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, entry.rz());
			}
			this.P(request, "JournalEntryQuery", entry.JQ());

			// Update values of old journal entry with new values of specified attributes
			K(request, entry);
			this.l(request, entry);

			this.C(request, "JournalEntryMod", null);
			try
			{
				D(request, entry);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, entry.rz());
			}
			this.P(request, "JournalEntryMod", null);

			// Create XML to be returned to caller
			w(request, entry);
			g(request, entry);
		}
	}
}
