/*
 * A plain holder for the four DSA public-key numbers p, q, g and y. Each getter returns the
 * matching constructor argument unchanged, with no null or range checks.
 */
namespace App.Networking
{
	internal sealed class DsaPublicKeySpec : KeySpec
	{
		private BigNumber g;

		private BigNumber y;

		private DsaPublicKeySpecFields.c values;

		public DsaPublicKeySpec(BigNumber p, BigNumber q, BigNumber g, BigNumber y)
		{
			this.values = new DsaPublicKeySpecFields.c();
			this.values.W = null;
			this.values.h = null;
			this.g = null;
			this.y = null;
			this.values.W = p;
			this.values.h = q;
			this.g = g;
			this.y = y;
		}

		public BigNumber GetP()
		{
			return this.values.W;
		}

		public BigNumber GetQ()
		{
			return this.values.h;
		}

		public BigNumber GetG()
		{
			return this.g;
		}

		public BigNumber GetY()
		{
			return this.y;
		}
	}
}
