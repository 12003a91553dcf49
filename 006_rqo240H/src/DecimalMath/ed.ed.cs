/*
 * Holds a digit count and a rounding mode, which the constructor checks once and the getters then
 * only read, with four preset contexts built when the type initializes.
 */
namespace DecimalMath
{
	using System;
	using System.Dynamic;

	internal class MathContext {
		private int precision;
		private RoundingMode roundingMode;

		public MathContext(int digitsP, RoundingMode roundingModeP) {
			// The check is strict, so a precision of exactly MinDigits (0) passes and any negative
			// value throws.
			if (digitsP < MathContext.MinDigits) {
				throw new Exception("Digits < 0");
			}
			if (roundingModeP == null)
			{
				throw new Exception("MyRoundingMode is null");
			}

			precision= digitsP;
			this.roundingMode= roundingModeP;
		}

		public int GetPrecision() {
			return precision;
		}

		public RoundingMode GetRoundingMode() {
			return roundingMode;
		}

		public static readonly int MinDigits= 0;
		public static readonly int MaxDigits= 9;

		public static readonly RoundingMode DefaultRoundingMode= RoundingMode.HalfUp; // default rounding-mode

		/// <summary>
		/// These presets call the constructor, which reads MinDigits, so they must stay declared
		/// after it.
		/// </summary>
		public static readonly MathContext Unlimited= new MathContext(0, RoundingMode.HalfUp);
		public static readonly MathContext Decimal32= new MathContext(7, RoundingMode.HalfEven);
		public static readonly MathContext Decimal64= new MathContext(16, RoundingMode.HalfEven);
		public static readonly MathContext Decimal128= new MathContext(34, RoundingMode.HalfEven);
	}
}
