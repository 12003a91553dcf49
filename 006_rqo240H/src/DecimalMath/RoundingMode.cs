/*
 * Pairs eight integer rounding codes with one shared instance per code. Callers pick a mode by its
 * static instance and read the code back through GetFlag. The constructor is private, so these
 * instances are the only ones and can be compared by reference.
 */
namespace DecimalMath
{
	/*
	Description:	Defines the behavior of the rounding for floating point numbers.
	*/
	internal class RoundingMode
	{
		private int flag;

		private RoundingMode(int flagP) { flag= flagP; }

		public int GetFlag() { return flag; }

		public static readonly int RoundUp			= 0;
		public static readonly int RoundDown		= 1;
		public static readonly int RoundCeiling		= 2;
		public static readonly int RoundFloor		= 3;
		public static readonly int RoundHalfUp		= 4;
		public static readonly int RoundHalfDown	= 5;
		public static readonly int RoundHalfEven	= 6;
		public static readonly int RoundUnnecessary	= 7;

		/// <summary>
		/// Static readonly fields are set in textual order, so the integer codes above must stay
		/// declared first; if they were moved below, each instance would capture 0.
		/// </summary>
		public static readonly RoundingMode Up			= new RoundingMode(RoundingMode.RoundUp);
		public static readonly RoundingMode Down		= new RoundingMode(RoundingMode.RoundDown);
		public static readonly RoundingMode Ceiling		= new RoundingMode(RoundingMode.RoundCeiling);
		public static readonly RoundingMode Floor		= new RoundingMode(RoundingMode.RoundFloor);
		public static readonly RoundingMode HalfUp		= new RoundingMode(RoundingMode.RoundHalfUp);
		public static readonly RoundingMode HalfDown	= new RoundingMode(RoundingMode.RoundHalfDown);
		public static readonly RoundingMode HalfEven	= new RoundingMode(RoundingMode.RoundHalfEven);
		public static readonly RoundingMode Unnecessary	= new RoundingMode(RoundingMode.RoundUnnecessary);
	}
}
