/*
 * Holds ReferenceField lines, each with a list ID and a full name. Lines come from XML nodes or
 * from writes at an index, which grow the list when needed.
 */
using System;

namespace rqo240H
{
	/// <summary>
	/// Line collection named by objectName; rendering copies renderMode onto each line and skips lines
	/// without a value.
	/// </summary>
	internal sealed class uoo : LineList
	{
		public uoo(Object owner, String objectName, String prefix, String columnName, String xmlName,
							String parentName, int type, int mode, int flags)
			 : base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
			fieldName = objectName;
			// The list is created here, so AddItem, M, O, vP, vk, T and l use it without a null
			// check.
			base.T = new ItemList();
		}

		internal override String ToXml()
		{
			String result;
			if (base.T == null)
			{
				result = "";
			}
			else
			{
				String xml = "";
				for (int index = 0; index < base.T.Count; index++)
				{
					ReferenceField line = (ReferenceField)base.T[index];
					if (line.HasValue() == false)
					{
						continue;
					}
					line.renderMode = renderMode;
					xml = xml + line.ToXml();
				}
				result = xml;
			}
			return result;
		}

		public override void AddItem(String nodeXML)
		{
			// The whole node text goes to SetText, with no tag extraction as in LinkToTxnIdList.
			ReferenceField line = new ReferenceField(V(), "", this.S, this.S, GetAddMode(), ((QbField)this).A(), J());
			line.SetText(nodeXML);
			base.T.Add(line);
		}

		/// <summary>
		/// An index at or past the end reads as "" in both M and O.
		/// </summary>
		public String M(int index)
		{
			String value;
			if (index >= base.T.Count)
			{
				value = "";
			}
			else
			{
				value = ((ReferenceField)base.T[index]).GetListId();
			}
			return value;
		}

		public String O(int index)
		{
			String value;
			if (index >= base.T.Count)
			{
				value = "";
			}
			else
			{
				value = ((ReferenceField)base.T[index]).GetFullName();
			}
			return value;
		}

		public void vP(int index, String value)
		{
			if (index >= base.T.Count)
			{
				this.T(index + 1);
			}
			((ReferenceField)base.T[index]).SetListId(value);
		}

		public void vk(int index, String value)
		{
			if (index >= base.T.Count)
			{
				this.T(index + 1);
			}
			((ReferenceField)base.T[index]).SetFullName(value);
		}

		/// <summary>
		/// Same resize rule as in LinkToTxnIdList: truncate when smaller, pad with new lines when larger.
		/// </summary>
		public void T(int newCount)
		{
			if (newCount < base.T.Count)
			{
				base.T.Truncate(newCount);
			}
			else
			{
				for (; base.T.Count < newCount;)
				{
					ReferenceField line = new ReferenceField(V(), "", this.i, this.i, GetAddMode(), ((QbField)this).A(), J());
					base.T.Add(line);
				}
			}
		}

		public int l()
		{
			int count = base.T.Count;
			return count;
		}

	}
}
