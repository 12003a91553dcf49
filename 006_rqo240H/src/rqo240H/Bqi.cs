using System.Collections;

namespace rqo240H
{
	/// <summary>List helpers of the line collections.</summary>
	internal static class Bqi
	{
		/// <summary>The last item of list.</summary>
		public static object y(IList list)
		{
			return list[list.Count - 1];
		}
	}
}
