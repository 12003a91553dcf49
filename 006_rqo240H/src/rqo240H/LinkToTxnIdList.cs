/*
 * Keeps a record's LinkToTxnID values as StringField entries, plus a cursor, currentIndex, that V
 * and y read and write through. Entries come from XML nodes, from resizing, or from writing past
 * the end, which grows the list.
 */
using System;

namespace rqo240H
{
	internal sealed class LinkToTxnIdList : LineList
	{
		private int currentIndex = 0;
		public LinkToTxnIdList(Object owner, String prefix, String columnName, String xmlName,
							String parentName, int type, int mode, int flags)
			 : base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
			currentIndex = 0;
			// The list exists from construction, so p, l, x and F index it without a null check.
			T = new ItemList();
		}

		internal override String ToXml()
		{
			String result;
			if (T == null)
			{
				result = "";
			}
			else
			{
				String xml = "";
				for (int index = 0; index < T.Count; index++)
				{
					StringField field = (StringField)T[index];
					if (field.HasValue() == false)
					{
						continue;
					}
					// Each field takes the list's current renderMode just before rendering, so changes to
					// renderMode carry through.
					field.renderMode = renderMode;
					xml = xml + field.ToXml();
				}
				result = xml;
			}
			return result;
		}

		public override void AddItem(String nodeXML)
		{
			// Appends to the list, so every node's ID is kept.
			if (T == null)
			{
				T = new ItemList();
			}
			StringField field = new StringField(base.V(), "", "LinkToTxnID", "LinkToTxnID", GetAddMode(), ((QbField)this).A(), J());
			String openTag = "<" + field.GetXmlName() + ">";
			String closeTag = "</" + field.GetXmlName() + ">";
			// Takes the text between the first LinkToTxnID open tag and the first close tag. For
			// "<LinkToTxnID>ABC</LinkToTxnID>", start is 0 + 13 = 13 and end is 16, the span
			// holding ABC.
			int start = nodeXML.IndexOf(openTag, System.StringComparison.Ordinal) + openTag.Length;
			int end = nodeXML.IndexOf(closeTag, System.StringComparison.Ordinal);
			field.SetText(StringHelpers.Slice(nodeXML, start, end));
			T.Add(field);
		}

		public String V()
		{
			String value = p(currentIndex);
			return value;
		}

		public String p(int index)
		{
			String value;
			if (index < T.Count)
			{
				value = ((StringField)T[index]).GetValue();
			}
			else
			{
				value = "";
			}
			return value;
		}

		public void y(String value)
		{
			l(currentIndex, value);
		}

		/// <summary>
		/// Writing past the end grows the list first. With 2 entries, l(4, value) pads to 5 through
		/// x and then sets entry 4.
		/// </summary>
		public void l(int index, String value)
		{
			if (index >= T.Count)
			{
				x(index + 1);
			}
			((StringField)T[index]).V(value);
		}

		public void x(int newCount)
		{
			if (newCount < T.Count)
			{
				T.Truncate(newCount);
			}
			else
			{
				for (; T.Count < newCount;)
				{
					StringField field = new StringField(base.V(), "", "LinkToTxnID", "LinkToTxnID", GetAddMode(), ((QbField)this).A(), J());
					T.Add(field);
				}
			}
		}

		public int Q()
		{
			int index = currentIndex;
			return index;
		}

		/// <summary>
		/// The cursor is not range-checked here. If it is past the end, V returns "" and y grows
		/// the list to reach it.
		/// </summary>
		public void l(int index)
		{
			currentIndex = index;
		}

		public int F()
		{
			int count = T.Count;
			return count;
		}

	}
}
