/*
 * Plain holder of four string fields and an int.
 */
namespace rqo220j
{
	internal sealed class biP
	{
		public string c = "";

		public string M = "";

		public string W = "string";

		public string R = "string";

		public int q = 0;
	}
}
