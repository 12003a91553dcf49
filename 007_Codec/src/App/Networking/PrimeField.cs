/*
 * Wraps the positive modulus of a prime field. EcCurve uses GetP to range-check coefficients, and
 * Equals and GetHashCode compare only that modulus.
 */
using System;

namespace App.Networking
{
	internal sealed class PrimeField : EcPointCoords
	{
		private SignedDataContent.F primeHolder;

		public PrimeField(BigNumber prime)
		{
			this.primeHolder = new SignedDataContent.F();
			this.primeHolder.B = null;
			if (prime == null)
			{
				throw new NullReferenceException("P is null");
			}

			// Only the sign is checked: zero and negatives throw. Primality is not tested, so any
			// positive value is accepted.
			if (prime.Sign() != 1)
			{
				throw new ArgumentException("P is not positive");
			}

			this.primeHolder.B = prime;
		}

		public int GetBitLength()
		{
			return this.primeHolder.B.BitSize();
		}

		public BigNumber GetP()
		{
			return this.primeHolder.B;
		}

		public override bool Equals(object obj)
		{
			bool result;
			if (object.ReferenceEquals(null, obj))
			{
				result = false;
			}
			else if (object.ReferenceEquals(this, obj))
			{
				result = true;
			}
			else if (obj.GetType() != base.GetType())
			{
				result = false;
			}
			else
			{
				result = this.primeHolder.B.Equals(((PrimeField)obj).primeHolder.B);
			}

			return result;
		}

		public override int GetHashCode()
		{
			return this.primeHolder.B.GetHashCode();
		}
	}
}
