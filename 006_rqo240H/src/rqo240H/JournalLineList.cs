using System;

namespace rqo240H
{
	/// <summary>
	/// The lines of a journal entry (JournalEntry): each JournalDebitLine or JournalCreditLine node becomes a JournalLine.
	/// </summary>
	internal sealed class JournalLineList : LineList
	{
		internal JournalLineList(Object owner, String prefix, String columnName, String xmlName,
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
			T.Add(new JournalLine(nodeXML));
		}
	}
}
