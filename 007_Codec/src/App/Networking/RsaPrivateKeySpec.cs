/*
 * Holds an RSA modulus and a private exponent. It also declares the primeP, primeQ and
 * primeExponentQ fields that the CRT subclass constructor fills; this constructor leaves them
 * null.
 */
namespace App.Networking
{
	internal class RsaPrivateKeySpec : KeySpec
	{
		private BigNumber modulus;

		private SignedDataContent.F exponentHolder;

		internal BigNumber primeP;

		internal BigNumber primeQ;

		internal BigNumber primeExponentQ;

		public RsaPrivateKeySpec(BigNumber modulus, BigNumber privateExponent)
		{
			this.exponentHolder = new SignedDataContent.F();
			this.modulus = null;
			this.exponentHolder.B = null;
			this.modulus = modulus;
			this.exponentHolder.B = privateExponent;
		}

		public BigNumber GetModulus()
		{
			return this.modulus;
		}

		public BigNumber GetPrivateExponent()
		{
			return this.exponentHolder.B;
		}

		/// <summary>
		/// LayoutKind.Auto lets the runtime order these fields freely, so the struct has no fixed
		/// memory layout to rely on.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
		internal struct DigestState
		{
			internal bool isPresent;
			internal System.Security.Cryptography.HashAlgorithm hash;
			internal string label;
			internal byte[] data;
			internal int start;
			internal int count;
		}
	}
}
