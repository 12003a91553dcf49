/*
 * Holds a lazily created list of GZD items, each given "12.0" through h and y before use. Items
 * come from XML nodes in gR or from resizing in N, and are reached by index through K and the
 * getter and setter pairs.
 */
using System;

namespace rqo240H
{
	internal sealed class GZa : GqB
	{
		internal GZa(Object owner, String prefix, String columnName, String xmlName,
					   String parentName, int type, int mode, int flags)
					: base(owner, prefix, columnName, xmlName, parentName, type, mode, flags)
		{
		}

		public override void gR(String nodeXML)
		{
			if (T == null)
			{
				T = new uGy();
			}
			GZD item = new GZD();
			item.h("12.0");
			((GFZ)item).y("12.0");
			item.O(nodeXML);
			T.Add(item);
		}

		/// <summary>
		/// Only items whose ZX() returns true are concatenated, and the rest are left out of the
		/// output.
		/// </summary>
		internal override String Zg()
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
					GZD item = (GZD)T[index];
					if (item.ZX() == false)
					{
						continue;
					}
					xml = xml + item.Zg();
				}
				result = xml;
			}
			return result;
		}

		public int l()
		{
			// Returns zero when there is no list.
			int count = T == null ? 0 : T.Count;
			return count;
		}

		/// <summary>
		/// The list is created before l() is read, so a missing list counts as zero and is filled
		/// up to newCount. Shrinking goes through y on the list.
		/// </summary>
		public void N(int newCount)
		{
			if (T == null)
			{
				T = new uGy();
			}
			int missing = newCount - l();
			if (missing < 0)
			{
				T.y(newCount);
			}
			else
			{
				for (; missing > 0; missing--)
				{
					GZD item = new GZD();
					item.h("12.0");
					((GFZ)item).y("12.0");
					T.Add(item);
				}
			}
		}

		public GZD K(int index)
		{
			GZD item;
			if (index < 0 || index >= l())
			{
				item = null;
			}
			else
			{
				item = (GZD)T[index];
			}
			return item;
		}

		/// <summary>
		/// Every index accessor goes through K, so an index below zero or past the end reads as ""
		/// and makes a write a no-op.
		/// </summary>
		public String A(int index)
		{
			GZD item = K(index);
			String value;
			if (item == null)
			{
				value = "";
			}
			else
			{
				value = item.Q();
			}
			return value;
		}

		public String G(int index)
		{
			GZD item = K(index);
			String value;
			if (item == null)
			{
				value = "";
			}
			else
			{
				value = item.b();
			}
			return value;
		}

		public void s(int index, String value)
		{
			GZD item = K(index);
			if (item != null)
			{
				item.D(value);
			}
		}

		public void A(int index, String value)
		{
			GZD item = K(index);
			if (item != null)
			{
				item.y(value);
			}
		}
	}
}
