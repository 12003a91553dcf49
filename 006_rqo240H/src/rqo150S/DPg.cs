/*
 * Builds the request for adding an invoice and supplies the descriptor text that lists its inputs.
 * Ct creates a fresh request, runs BB and then BuildRequest on it, and rethrows any exception
 * wrapped in aHZ. BuildRequest picks the customer, fills billing and shipping through c using the
 * customer's values, adds an optional template, then picks one of two output paths by the
 * writetofile input.
 */
using System;

namespace rqo150S
{
	internal class DPg:DPV,aMs
	{
		public void Ct(aLH input)
		{
			var request = new rsb.cmd.uo();
			try
			{
				BB(input,request);
				BuildRequest(input,request);
			}
			catch(Exception ex)
			{
				// Wrapping keeps the cause while giving callers a single exception type.
				throw new aHZ(ex);
			}
		}
		public string QX()
		{
			var info = new rsb.dpt.atD();
			info.OL(@"<rsb:info               desc='Adds an Invoice in QuickBooks.'>");
			info.OL(DrL.ctk);
			info.OL(DrL.s);
			info.OL(DrL.P);
			info.OL("<input name=customername  desc='Customer name this invoice is to be recorded under. Customer must exist in QuickBooks (in Customer list). Either customer or customerid must be specified.'/>");
			info.OL("<input name=customerid  desc='Customer id this invoice is to be recorded under. Customer must exist in QuickBooks (in Customer list). Either customer or customerid must be specified.'/>");
			info.OL("<input name=referencenumber   desc='Reference number.'/>");
			info.OL("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,linkedtxn'/>");
			info.OL(K());
			info.OL(DrL.k);
			info.OL(DPV.n);
			info.OL(@"</rsb:info>");
			string v = info.ToString();
			return v;
		}
		private void BuildRequest( aLH input,  rsb.cmd.uo request)
		{
			var customer = new rsb.cmd.uB();
			Hi(input,customer);
			string customerName = input.eA("customername");
			string customerId = input.eA("customerid");
			// At least one of name or id must pass l, or the request is rejected.
			bool flag = l(customerName) || l(customerId);
			if(!flag)
			{
				throw new aHZ("Customer name or id is missing.");
			}
			// When both pass l, the name is used and the id is ignored.
			flag = (l(customerName)==false);
			if(!flag)
			{
				customer.oq(customerName);
				request.l(customerName);
			}
			else
			{
				customer.oU(customerId);
				request.h(customerId);
			}
			request.c(c(input,"billing",customer.d()));
			request.AE(c(input,"shipping",customer.ny()));
			flag = (aEr.Mh(input.eA("template")));
			if(!flag)
			{
				request.Aw(input.eA("template"));
			}
			V(input,request);
			x(input,request);
			p(input,request);
			// When aEr.Mh holds for writetofile, mc, b and d run; otherwise the request is marked
			// FullRequest=True and handed to Rn.
			flag = (aEr.Mh(input.eA("writetofile"))==false);
			if(!flag)
			{
				request.mc();
				b(input,request);
				d(input,request);
			}
			else
			{
				request.Ap("FullRequest=True");
				Rn(input,request.cs());
			}
		}
		
		/// <summary>
		/// Always returns zero.
		/// </summary>
		protected internal override int Oe()
		{
		    int nCount = 0;

		    return nCount;
		}
	}
}
