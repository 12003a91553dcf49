/*
 * Keeps one contact aggregate as raw XML text. ToXml returns that text only while it is non-empty
 * and the object is unmodified, and Clone gives a memberwise copy.
 */
using System;

namespace rqo240H
{
	internal sealed class Contact : QbRefAggregateField, System.ICloneable
	{
		public Contact()
		{
			V("ContactsRet", 1, 1, 2);
		}

		public object Clone()
		{
			object copy = MemberwiseClone();
			return copy;
		}

		public override String GetElementName()
		{
			String name = "ContactsRet";
			return name;
		}

		internal override String ToXml()
		{
			String result;
			if (((QbAggregateField)this).o.Length > 0 && IsModified() == false)
			{
				result = ((QbAggregateField)this).o;
			}
			else
			{
				result = "";
			}
			return result;
		}
	}
}
