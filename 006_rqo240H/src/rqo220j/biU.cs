using System;

namespace rqo220j
{
	/*
	 * This class opens a connection and assigns the cached connection ids that belong to it.
	 */
	internal class biU : bik, mt
	{
		public void sw(tfx b)
		{
			F(b);
		}

		public void F(tfx b)
		{
			dng = b;
			dnh = (Oh)b.Pj("connection");
			x = b.If();
			iJ.Qb(b.Iw(), x, false);
			biV.e(b, x);
			string connectionString = dnh.cx();
			int index = 0;
			tgt entries = bik.dnf.X();
			while (entries.Ux())
			{
				string guid = entries.UU().ToString();
				if (connectionString.Equals(bik.dnf.y(guid)))
				{
					x.Yf("connectionguid", guid, index++);
					bik.dnf.Remove(guid);
				}
			}
			b.Nv(new bxR(), x);
		}

		public string qf()
		{
			string text = "";
			return text;
		}
	}
}
