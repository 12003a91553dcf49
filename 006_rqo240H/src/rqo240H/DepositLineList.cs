using System;

namespace rqo240H
{
	/// <summary>
	/// The deposit lines of a deposit (Deposit): each DepositLineRet node becomes a DepositLine.
	/// </summary>
	internal sealed class DepositLineList : LineList
	{
		internal DepositLineList(Object owner, String prefix, String columnName, String xmlName,
					   String parentName, int type, int mode, int flags)
					: base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
		}

		public override void AddItem(String nodeXML)
		{
			if (T == null)
			{
				T = new ItemList();
			}
			T.Add(new DepositLine(nodeXML));
		}
	}
}
