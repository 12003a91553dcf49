/*
 * Extends RsaPrivateKeySpec with the public exponent and the CRT values. The modulus and private
 * exponent go to the base constructor. primeP, primeQ and primeExponentQ are stored in fields that
 * the base class declares and its own constructor leaves null.
 */
namespace App.Networking
{
	internal sealed class RsaPrivateCrtKeySpec : RsaPrivateKeySpec
	{
		private BigNumber publicExponent;

		private BigNumber primeExponentP;

		internal static char[] charBuffer;

		private SignedDataContent.F crtHolder;

		public RsaPrivateCrtKeySpec(BigNumber modulus, BigNumber publicExponent, BigNumber privateExponent, BigNumber primeP, BigNumber primeQ, BigNumber primeExponentP, BigNumber crtCoefficient, BigNumber primeExponentQ) : base(modulus, privateExponent)
		{
			this.crtHolder = new SignedDataContent.F();
			this.publicExponent = null;
			this.primeP = null;
			this.primeQ = null;
			this.primeExponentP = null;
			this.crtHolder.B = null;
			this.primeExponentQ = null;
			this.publicExponent = publicExponent;
			this.primeP = primeP;
			this.primeQ = primeQ;
			this.primeExponentP = primeExponentP;
			this.crtHolder.B = crtCoefficient;
			this.primeExponentQ = primeExponentQ;
		}

		public BigNumber GetPublicExponent()
		{
			return this.publicExponent;
		}

		public BigNumber GetPrimeP()
		{
			return this.primeP;
		}

		/// <summary>
		/// This method hides the base method with new instead of overriding it, and it returns
		/// primeQ. So the result depends on the reference's static type: through RsaPrivateKeySpec
		/// it is the private exponent, and through this class it is primeQ.
		/// </summary>
		public new BigNumber GetPrivateExponent()
		{
			return this.primeQ;
		}

		public BigNumber GetPrimeExponentP()
		{
			return this.primeExponentP;
		}

		public BigNumber GetCrtCoefficient()
		{
			return this.crtHolder.B;
		}

		public BigNumber GetPrimeExponentQ()
		{
			return this.primeExponentQ;
		}
	}
}
