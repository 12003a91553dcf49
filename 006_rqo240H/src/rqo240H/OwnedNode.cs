/*
 * Base node that gives ComponentBase a fresh object, attaches any non-null owner through SetOwner,
 * and publishes static codes 0 to 6.
 */
namespace rqo240H
{
	internal class OwnedNode : ComponentBase
	{
		public OwnedNode(object owner) : base(new object())
		{
			if (owner != null)
			{
				SetOwner(owner);
			}
		}

		public static int Code0 = 0;

		public static int Code1 = 1;

		public static int Code2 = 2;

		public static int Code3 = 3;

		public static int Code4 = 4;

		public static int Code5 = 5;

		public static int Code6 = 6;
	}
}
