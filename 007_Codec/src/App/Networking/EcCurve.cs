/*
 * Describes an elliptic curve by its field, two coefficients and an optional seed, checking
 * everything except the seed in the constructor. For a PrimeField, CheckCoefficient requires each
 * coefficient to lie in [0, p); other field types skip that test. The seed passes through
 * ByteUtil.CopyOf both when it is stored and when GetSeed returns it. Equals compares field,
 * coefficients and seed, and GetHashCode mixes the same parts.
 */
using System;

namespace App.Networking
{
	internal sealed class EcCurve
	{
		private UL.cr values;

		public EcCurve(EcPointCoords field, BigNumber a, BigNumber b, byte[] seed)
		{
			this.values.x = null;
			this.values.H = null;
			this.values.t = null;
			this.values.Y = null;
			if (field == null)
			{
				throw new NullReferenceException("field is null");
			}

			if (a == null)
			{
				throw new NullReferenceException("first coefficient is null");
			}

			if (b == null)
			{
				throw new NullReferenceException("second coefficient is null");
			}

			EcCurve.CheckCoefficient(field, a, "first coefficient");
			EcCurve.CheckCoefficient(field, b, "second coefficient");
			this.values.x = field;
			this.values.H = a;
			this.values.t = b;
			// A null seed is allowed; the stored seed then stays null, and GetSeed returns null.
			if (seed != null)
			{
				this.values.Y = ByteUtil.CopyOf(seed);
			}
		}

		public EcPointCoords GetField()
		{
			return this.values.x;
		}

		public BigNumber GetA()
		{
			return this.values.H;
		}

		public BigNumber GetB()
		{
			return this.values.t;
		}

		public byte[] GetSeed()
		{
			return this.values.Y == null ? null : ByteUtil.CopyOf(this.values.Y);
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
				EcCurve other = (EcCurve)obj;
				result = this.values.x.Equals(other.values.x) && this.values.H.Equals(other.values.H) && this.values.t.Equals(other.values.t) && object.Equals(this.values.Y, other.values.Y);
			}

			return result;
		}

		public override int GetHashCode()
		{
			// Field, a and b are weighted by shifts of 6, 4 and 2 bits. The seed contributes only
			// its length, or 0 when it is absent.
			return (this.values.x.GetHashCode() << 6) + (this.values.H.GetHashCode() << 4) + (this.values.t.GetHashCode() << 2) + (this.values.Y == null ? 0 : this.values.Y.Length);
		}

		/// <summary>
		/// Example with p = 23: 22 passes, and 23 is rejected as too large because CompareWith must
		/// return 1. The value -1 passes that test but fails the sign test.
		/// </summary>
		private static void CheckCoefficient(EcPointCoords field, BigNumber coefficient, string text)
		{
			if (field is PrimeField)
			{
				BigNumber prime = ((PrimeField)field).GetP();
				if (prime.CompareWith(coefficient) != 1)
				{
					throw new ArgumentException(text + " is too large");
				}

				if (coefficient.Sign() < 0)
				{
					throw new ArgumentException(text + " is negative");
				}
			}
		}
	}
}
