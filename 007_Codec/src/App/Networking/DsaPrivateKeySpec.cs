/*
 * A plain holder for the four DSA private-key numbers p, q, g and x. Each getter returns the
 * matching constructor argument unchanged, and none of them is checked for null.
 */
namespace App.Networking
{
	internal sealed class DsaPrivateKeySpec : KeySpec
	{
		private BigNumber q;

		private DsaPrivateKeySpecFields.B values;

		public DsaPrivateKeySpec(BigNumber p, BigNumber q, BigNumber g, BigNumber x)
		{
			this.values = new DsaPrivateKeySpecFields.B();
			this.values.P = null;
			this.q = null;
			this.values.I = null;
			this.values.Q = null;
			this.values.P = p;
			this.q = q;
			this.values.I = g;
			this.values.Q = x;
		}

		public BigNumber GetP()
		{
			return this.values.P;
		}

		public BigNumber GetQ()
		{
			return this.q;
		}

		public BigNumber GetG()
		{
			return this.values.I;
		}

		public BigNumber GetX()
		{
			return this.values.Q;
		}
	}
}
