/*
 * Handles a request by passing one output object through HY, r and G, then either finishing it
 * with n and V or marking it FullRequest=True and handing it to Rn. Also returns an info block
 * describing the operation.
 */
using System.Data.Common;
using System.Data.Odbc;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Data.OleDb;

namespace rqo150S {
	class DPa: DPM, aMs {
		public void Ct(aLH request) {
			xx output = new xx();
			HY(request, output);
			r(request, output);
			G(request, output);

			// The request's writetofile value, tested by aEr.Mh, picks the branch.
			if (aEr.Mh(request.eA("writetofile"))) {
				output.SH();
				n(request, output);
				V(request, output);
			} else {
				output.Hi("FullRequest=True");
				Rn(request, output.Sk());
			}
		}

		public string QX() {
			atD info = new atD();
			info.OL("<rsb:info             desc='Adds a Credit card credit in QuickBooks.'>");
			info.OL(DrL.ctk);
			info.OL(DrL.s);
			info.OL("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
			info.OL(DrL.P);
			info.OL(W());
			info.OL(DPM.cty);
			info.OL("</rsb:info>");
			string result = info.ToString();
			return result;
		}

		/// <summary>
		/// Always returns zero.
		/// </summary>
		protected internal override int Oe() {
			int count = 0;
			return count;
		}
	}
}
