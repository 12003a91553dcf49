using System;

namespace rqo240H
{
	internal sealed class LinkedTxnList : LineList
	{
		internal LinkedTxnList(Object owner, String prefix, String columnName, String xmlName,
					   String parentName, int type, int mode, int flags)
					: base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
		}

		/// <summary>
		/// Stores each node as a LinkedTxn; this class adds no XML output of its own.
		/// </summary>
		public override void AddItem(String nodeXML)
		{
			if (T == null)
			{
				T = new ItemList();
			}
			T.Add(new LinkedTxn(nodeXML));
		}
	}
}
