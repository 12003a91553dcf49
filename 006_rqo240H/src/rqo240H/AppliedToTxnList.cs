using System;

namespace rqo240H
{
	internal sealed class AppliedToTxnList : LineList
	{
		public AppliedToTxnList(Object owner, String prefix, String columnName, String xmlName,
					   String parentName, int type, int mode, int flags)
					: base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
		}

		/// <summary>
		/// Each node is wrapped in an AppliedToTxn; no output override is defined here.
		/// </summary>
		public override void AddItem(String nodeXML)
		{
			if (T == null)
			{
				T = new ItemList();
			}
			AppliedToTxn reference = new AppliedToTxn(nodeXML);
			T.Add(reference);
		}



	}
}
