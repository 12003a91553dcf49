/*
 * Sealed class whose private constructor blocks outside instantiation and subclassing.
 */
namespace dro150Q
{
	internal sealed class KGj
	{
		private KGj()
		{
		}
	}

}
