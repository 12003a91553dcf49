/*
 * Builds a CreditCardChargeAdd message from a request. sr runs ProcessRequest and rethrows any
 * failure as QH. ProcessRequest fills a gfV message and then takes one of two paths, chosen by the
 * writetofile value: it either stores the text for batch aggregation or passes it on, or it marks
 * the message as a full request and hands its text to Pm.
 */
using System;
using System.Transactions;
using System.Web;
using System.Windows.Forms;

namespace rqo230M
{
	internal class gPl : gPI, dR
	{
		public void sr(mdY request)
		{
			gfV gfVMessage = new gfV(request);
			try
			{
				this.ProcessRequest(request, gfVMessage);
			}
			catch (Exception e)
			{
				throw new QH(e);
			}
		}
		public string kW()
		{
			string result = "";
			return result;
		}
		private void ProcessRequest(mdY request, gfV gfVMessage)
		{
			this.o(request, gfVMessage);
			if (eV.wo(request.yO("isBatchRequest"), "true"))
			{
				gfVMessage.Lp(1);
			}
			this.C(request, "CreditCardChargeAdd", null);
			if (eV.Kc(request.yO("writetofile")))
			{
				try
				{
					this.F(request, gfVMessage);
				}
				catch (Exception e)
				{
					throw new QH(e);
				}
				finally
				{
					// This runs in finally, so C receives the message text even when F throws; the
					// exception still surfaces as QH.
					this.C(request, null, gfVMessage.rz());
				}
				this.P(request, "CreditCardChargeAdd", null);
				this.v(request, gfVMessage);
				if (eV.wo(request.yO("isBatchRequest"), "true"))
				{
					string strRequest = gfVMessage.rz();
					// IndexOf returns -1 when either tag is missing, and that -1 goes straight
					// into ggK.F.
					strRequest = ggK.F(strRequest, strRequest.IndexOf("<CreditCardChargeAddRq>"), strRequest.IndexOf("</QBXMLMsgsRq>"));
					request.Op("QBBatchRequestAggregate", strRequest);
					request.Lh();
				}
				else
				{
					this.D(request, gfVMessage);
				}
			}
			else
			{
				// With writetofile, the whole request is built unsent (Lp(1)) and written through Pm
				// instead of being sent.
				gfVMessage.LG("FullRequest=True");
				gfVMessage.Lp(1);
				this.F(request, gfVMessage);
				this.Pm(request, gfVMessage.rz());
			}
		}
		protected internal override int JE()
		{
			int result = 0;
			return result;
		}
	}
}
