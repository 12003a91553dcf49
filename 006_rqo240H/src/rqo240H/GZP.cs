using System;

namespace rqo240H
{
	internal sealed class GZP : GqB
	{
		public GZP(Object owner, String prefix, String columnName, String xmlName,
					   String parentName, int type, int mode, int flags)
					: base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
		}

		/// <summary>
		/// Each node is wrapped in a Gqc; no output override is defined here.
		/// </summary>
		public override void gR(String nodeXML)
		{
			if (T == null)
			{
				T = new ItemList();
			}
			Gqc reference = new Gqc(nodeXML);
			T.Add(reference);
		}



	}
}
