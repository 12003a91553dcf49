/*
 * sw calls S, Q and then c on one context, and c passes a new bVL and x to that context's Nv; qf
 * always returns an empty string.
 */
using rm_l3ash.Tx1a.n833nf;
using rm_l3ash.ghnkq.n833nf;

namespace rqo220j
{
	internal class bWN : bik, mt
	{
		public void sw(tfx context)
		{
			S(context);
			Q(context);
			c(context);
		}

		public void c(tfx context)
		{
			context.Nv(new bVL(), x);
		}

		public string qf()
		{
			string result = "";
			return result;
		}
	}
}
