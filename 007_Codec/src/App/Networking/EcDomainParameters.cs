/*
 * Bundles a curve, base point, order and cofactor. The constructor rejects null inputs, a
 * non-positive order and a non-positive cofactor before storing anything.
 */
using System;

namespace App.Networking
{
	internal sealed class EcDomainParameters
	{
		private AffinePoint generator;
		private int cofactor;
		private CngAesCbcAlgorithm.FormatterContext values;

		public EcDomainParameters(EcCurve curve, AffinePoint generator, BigNumber order, int cofactor)
		{
			this.values = new CngAesCbcAlgorithm.FormatterContext();
			this.values.Context = null;
			this.generator = null;
			this.values.Formatter = null;
			this.cofactor = 0;
			if (curve == null)
			{
				throw new NullReferenceException("Curve is null");
			}

			if (generator == null)
			{
				throw new NullReferenceException("G is null");
			}

			if (order == null)
			{
				throw new NullReferenceException("N is null");
			}

			// Sign() must return exactly 1, so an order of zero fails as well as a negative one.
			if (order.Sign() != 1)
			{
				throw new ArgumentException("N is not positive");
			}

			// The int cofactor gets the same check, so 0 is rejected.
			if (cofactor <= 0)
			{
				throw new ArgumentException("H is not positive");
			}

			this.values.Context = curve;
			this.generator = generator;
			this.values.Formatter = order;
			this.cofactor = cofactor;
		}

		public EcCurve GetCurve()
		{
			return this.values.Context;
		}

		public AffinePoint GetG()
		{
			return this.generator;
		}

		public BigNumber GetOrder()
		{
			return this.values.Formatter;
		}
	}
}
