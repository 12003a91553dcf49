/*
 * Removes the entry keyed by the context's queryid from lax.n. Only if that entry was there does
 * it report the key as connectionguid through c.oU; otherwise nothing is emitted.
 */
using Oexd;

namespace rqo240H
{
	internal class laa : lax, MM
	{
		// Methods
		public void mU(llT c)
		{
			this.b(c);
		}

		public void b(llT c)
		{
			this.o = c;
			this.dic = (FD)c.Wk("connection");
			this.dib = c.SI();
			Ro.ai(c.SR(), this.dib, false);
			laS.M(c, this.dib);
			string queryId = (string)c.Wk("queryid");
			if (lax.n.ContainsKey(queryId))
			{
				lax.n.Remove(queryId);
				this.dib.oq("connectionguid", queryId);
				c.oU(new lMT(), this.dib);
			}
		}

		public string mj()
		{
			string arg_21_0 = "";
			return arg_21_0;
		}
	}
}
