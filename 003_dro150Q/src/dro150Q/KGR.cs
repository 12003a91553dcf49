/*
 * Empty class with only a public parameterless constructor.
 */
namespace dro150Q
{
	internal class KGR
	{
		public KGR()
		{
		}
	}

}
