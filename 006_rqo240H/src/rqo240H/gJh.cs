using System.Collections;

namespace rqo240H
{
	/// <summary>The parameters operations of one run share (lookup columns, lookup responses...).</summary>
	internal sealed class gJh : Hashtable
	{
	}

	internal static partial class qB
	{
		/// <summary>The shared parameter map of the run c belongs to (made on first use).</summary>
		public static gJh xn(OperationContext c)
		{
			gJh map = c.GetObject("xparammap") as gJh;
			if (map == null)
			{
				map = new gJh();
				c.SetObject("xparammap", map);
			}
			return map;
		}

		public static object eO(gJh map, string name)
		{
			return map[name];
		}

		public static void x(gJh map, string name, object value)
		{
			map[name] = value;
		}
	}
}
