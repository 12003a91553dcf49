using System.Collections;

namespace rqo240H
{
	/// <summary>The parameters operations of one run share (lookup columns, lookup responses...).</summary>
	internal sealed class SharedParameters : Hashtable
	{
	}

	internal static partial class qB
	{
		/// <summary>The shared parameter map of the run c belongs to (made on first use).</summary>
		public static SharedParameters GetSharedParameters(OperationContext c)
		{
			SharedParameters map = c.GetObject("xparammap") as SharedParameters;
			if (map == null)
			{
				map = new SharedParameters();
				c.SetObject("xparammap", map);
			}
			return map;
		}

		public static object GetParameter(SharedParameters map, string name)
		{
			return map[name];
		}

		public static void SetParameter(SharedParameters map, string name, object value)
		{
			map[name] = value;
		}
	}
}
