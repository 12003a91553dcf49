/*
 * Holds a mutable pair of integer bounds, Start and End, which the constructor sets together.
 */
#pragma warning disable 1591

namespace App.Networking
{

	internal sealed class IndexRange
	{
		
		public int Start;
		
		public int End;
		
		public IndexRange(int start, int end)
		{ // IndexRange
			Start = start;
			End = end;
		} // IndexRange
	} // IndexRange
} // App.Networking
#pragma warning restore 1591
