/*
 * Represents a point by two BigNumber coordinates, plus one shared PointAtInfinity instance. The
 * public constructor rejects null coordinates, so PointAtInfinity is the only instance whose
 * coordinates are null. Equals and GetHashCode treat that instance specially.
 */
using System;

namespace App.Networking
{
	internal sealed class AffinePoint
	{
		private BigNumber x = null;
		private BigNumber y = null;

		/// <summary>
		/// Used only to build PointAtInfinity, so GetX and GetY return null for that instance.
		/// </summary>
		private AffinePoint()
		{
			this.y = null;
			this.x = null;
		}

		public AffinePoint(BigNumber x, BigNumber y)
		{
			if (x == null || y == null)
			{
				throw new NullReferenceException("Affine coordinate x or y is null");
			}

			this.x = x;
			this.y = y;
		}

		public BigNumber GetX()
		{
			return this.x;
		}

		public BigNumber GetY()
		{
			return this.y;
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
			else if (object.ReferenceEquals(this, AffinePoint.PointAtInfinity))
			{
				// This branch is reached only when obj is a different object. So the infinity
				// point equals nothing but itself, and its null x is never dereferenced below.
				result = false;
			}
			else if (obj.GetType() != base.GetType())
			{
				result = false;
			}
			else
			{
				AffinePoint other = (AffinePoint)obj;
				result = this.x.Equals(other.x) && this.y.Equals(other.y);
			}

			return result;
		}

		public override int GetHashCode()
		{
			return this.Equals(AffinePoint.PointAtInfinity) ? 0 : this.x.GetHashCode() << 5 + this.y.GetHashCode();
		}

		public static readonly AffinePoint PointAtInfinity = new AffinePoint();
	}
}
