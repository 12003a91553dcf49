/*
 * Holds an RSA modulus and a public exponent, which the two getters return unchanged. No null or
 * range checks are made; RsaKeyFactory reads both values when it builds a public key.
 */
namespace App.Networking
{
	internal sealed class RsaPublicKeySpec : KeySpec
	{
		private BigNumber modulus;

		private SignedDataContent.F exponentHolder;

		public RsaPublicKeySpec(BigNumber modulus, BigNumber publicExponent)
		{
			this.exponentHolder = new SignedDataContent.F();
			this.modulus = null;
			this.exponentHolder.B = null;
			this.modulus = modulus;
			this.exponentHolder.B = publicExponent;
		}

		public BigNumber GetModulus()
		{
			return this.modulus;
		}

		public BigNumber GetPublicExponent()
		{
			return this.exponentHolder.B;
		}
	}
}
