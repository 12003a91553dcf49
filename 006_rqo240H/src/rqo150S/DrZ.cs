using aQR.Desktop;
using Microsoft;

namespace rqo150S {
	internal class DrZ : Dru, aMs {
		public void Ct(aLH request)
		{
			// Instantiate a new QbXmlRequest class.
			xE qbXmlRequest = new xE();

			// Setup the QBXML.
			He(request, qbXmlRequest);
			
			// Set more query parameters.
			U(request, qbXmlRequest);

			// Setup the query conditions.
			G(request, qbXmlRequest);
			
			// The writetofile input decides the path: one branch builds, sends and outputs the
			// request, the other never sends it.
			if (aEr.Mh(request.eA("writetofile"))) {

				// Build the QBXML request string.
				qbXmlRequest.wU();
			
				// Execute the query.
				r(request, qbXmlRequest);
			
				// Output the response.
				c(request, qbXmlRequest);

			} else {

				// Set before l() is called, so the request text passed to Rn is built with
				// FullRequest=True.
				qbXmlRequest.sr("FullRequest=True");
				Rn(request, qbXmlRequest.l());

			}
		}		
		
		/// <summary>
		/// Returns the rsb:info description of this operation's inputs and outputs.
		/// </summary>
		public string QX()
		{
			atD sb = new atD();
			sb.OL("<rsb:info             desc='Adds a Credit card charge in QuickBooks.'>");
			sb.OL("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
			sb.OL(DrL.ctk);
			sb.OL(DrL.s);
			sb.OL(DrL.P);
			sb.OL(W());
			sb.OL(Dru.x); 
			sb.OL("</rsb:info>");
			string info = sb.ToString();
			return info;
		}
		
		/// <summary>
		/// Always returns zero.
		/// </summary>
		protected internal override int Oe()
		{
			int cnt = 0;
			
			return cnt;
		}
	}
}
