/*
 * Builds one request through three steps on the same context, then branches on the writetofile
 * input. When that input yields true, the request is tagged FullRequest=True and its text is
 * passed on. Otherwise the request goes through um and two further steps. QX assembles the
 * command's info block of inputs and outputs.
 */
using System.Runtime.CompilerServices;

namespace rqo150S
{
	internal class AddCheck : Dri, aMs
	{
		#region aMs Members

		public void Ct(aLH context)
		{
			xZ request = new xZ();
			this.Hj(context, request);
			this.G(context, request);
			this.n(context, request);
			bool writeToFile = !aEr.Mh(context.eA("writetofile"));
			if (writeToFile)
			{
				request.Lt("FullRequest=True");
				this.Rn(context, request.uu());
			}
			else
			{
				request.um();
				this.m(context, request);
				this.T(context, request);
			}
		}

		public string QX()
		{
			atD info = new atD();
			info.OL("<rsb:info                   desc='Adds a Check in QuickBooks.'>");
			info.OL(DrL.ctk);
			info.OL(DrL.s);
			info.OL(DrL.P);
			info.OL("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
			info.OL(this.G());
			info.OL(DrL.k);
			info.OL(this.F());
			info.OL(this.V());
			info.OL(Dri.a);
			info.OL(Dri.ctv);
			info.OL(Dri.I);
			info.OL("</rsb:info>");
			string result = info.ToString();
			return result;
		}

		#endregion
		/// <summary>
		/// Overrides the base value with a constant zero for this command.
		/// </summary>
		protected internal override int Oe()
		{
			int result = 0;
			return result;
		}
	}
}
