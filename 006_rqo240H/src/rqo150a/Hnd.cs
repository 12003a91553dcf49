/*
 * Handles a request that the info markup describes as adding a Check in QuickBooks. Jm fills one
 * parameter list through Ta, P and R, then branches on the writetofile input, and IG builds the
 * matching info markup.
 */
namespace rqo150a
{
	internal class Hnd : Hne, kqG
	{
		public Hnd() : base()
		{
		}

		public void Jm(kOf request)
		{
			lt parameters = new lt();
			this.Ta(request, parameters);
			this.P(request, parameters);
			this.R(request, parameters);
			// When kry.Rl rejects the writetofile value, the list is marked FullRequest=True and
			// pF's result goes to vf; otherwise pn runs before F and w.
			if (!kry.Rl(request.px("writetofile")))
			{
				parameters.Cu("FullRequest=True");
				this.vf(request, parameters.pF());
			}
			else
			{
				parameters.pn();
				this.F(request, parameters);
				this.w(request, parameters);
			}
		}

		public string IG()
		{
			kGS info = new kGS();
			info.oH("<rsb:info                   desc='Adds a Check in QuickBooks.'>");
			info.oH(HVl.ddk);
			info.oH(HVl.H);
			info.oH(HVl.K);
			info.oH("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
			info.oH(this.V());
			info.oH(HVl.x);
			info.oH(this.w());
			info.oH(this.R());
			info.oH(Hne.y);
			info.oH(Hne.U);
			info.oH(Hne.C);
			info.oH("</rsb:info>");
			string result = info.ToString();
			return result;
		}

		/// <summary>
		/// This override always returns zero.
		/// </summary>
		protected internal override int op()
		{
			int value = 0;
			return value;
		}
	}
}
