/*
 * Holds a record's contacts as Contact objects, each given "13.0" through h and SetMinModVersion.
 * They are filled from parsed XML nodes or by resizing the list, and are read or written by index
 * as raw text.
 */
using System;

namespace rqo240H
{
	internal sealed class ContactsList : LineList
	{
		internal ContactsList(Object owner, String prefix, String columnName, String xmlName,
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
			Contact contact = new Contact();
			contact.h("13.0");
			contact.SetMinModVersion("13.0");
			contact.SetXml(nodeXML);
			T.Add(contact);
		}

		/// <summary>
		/// Concatenates each contact's ToXml in order, so contacts that are modified or hold no
		/// text add nothing.
		/// </summary>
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
					Contact contact = (Contact)T[index];
					xml = xml + contact.ToXml();
				}
				result = xml;
			}
			return result;
		}

		internal override bool HasValue()
		{
			bool hasValue = false;
			return hasValue;
		}

		public int u()
		{
			if (T == null)
			{
				T = new ItemList();
			}
			int count = T.Count;
			return count;
		}

		/// <summary>
		/// u() runs first and creates the list if it is absent, so Truncate is never called on
		/// null. For example, with 3 contacts, newCount 5 appends 2 empty ones and newCount 1 keeps
		/// only the first.
		/// </summary>
		public void Q(int newCount)
		{
			int missing = newCount - u();
			if (missing < 0)
			{
				T.Truncate(newCount);
			}
			else
			{
				for (; missing > 0; missing--)
				{
					Contact contact = new Contact();
					contact.h("13.0");
					contact.SetMinModVersion("13.0");
					T.Add(contact);
				}
			}
		}

		public Contact r(int index)
		{
			Contact contact;
			if (index < 0 || index >= u())
			{
				contact = null;
			}
			else
			{
				contact = (Contact)T[index];
			}
			return contact;
		}

		public String V(int index)
		{
			Contact contact = r(index);
			String value;
			if (contact == null)
			{
				value = "";
			}
			else
			{
				value = ((QbAggregateField)contact).o;
			}
			return value;
		}

		/// <summary>
		/// An out-of-range index is ignored here instead of growing the list.
		/// </summary>
		public void b(int index, String value)
		{
			Contact contact = r(index);
			if (contact != null)
			{
				((QbAggregateField)contact).o = value;
			}
		}

	}
}
