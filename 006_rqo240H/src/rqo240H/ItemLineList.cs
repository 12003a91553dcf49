using System;

namespace rqo240H
{
	internal sealed class ItemLineList : LineList
	{
		internal ItemLineList(Object owner, String prefix, String columnName, String xmlName,
					   String parentName, int type, int mode, int flags)
					: base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
		}

		/// <summary>
		/// Stores each node as an ItemLine; the list is created on the first node.
		/// </summary>
		public override void AddItem(String nodeXML)
		{
			if (T == null)
			{
				T = new ItemList();
			}
			T.Add(new ItemLine(nodeXML));
		}
	}
}
