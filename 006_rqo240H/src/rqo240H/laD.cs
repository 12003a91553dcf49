/*
 * Removes every entry of lax.n whose value equals the connection id, records each removed key as a
 * numbered connectionguid on the bag from c.SI(), and passes that bag to c.oU.
 */
using Oexd;
using System;

namespace rqo240H
{
	internal class laD : lax, MM
	{
		// Methods
		public void mU(llT c)
		{
			this.G(c);
		}

		public void G(llT c)
		{
			this.o = c;
			this.dic = (FD)c.Wk("connection");
			this.dib = c.SI();
			Ro.ai(c.SR(), this.dib, false);
			laS.M(c, this.dib);
			string connectionId = this.dic.ec();
			int index = 0;
			lTP keys = lax.n.M();
			while (keys.Hf())
			{
				string key = keys.SZ().ToString();
				if (connectionId.Equals(lax.n.D(key)))
				{
					this.dib.jX("connectionguid", key, index++);
					lax.n.Remove(key);
				}
			}
			c.oU(new lMB(), this.dib);
		}

		public string mj()
		{
			string arg_21_0 = "";
			return arg_21_0;
		}
	}
}
