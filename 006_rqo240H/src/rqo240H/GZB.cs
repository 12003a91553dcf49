namespace rqo240H
{
	/// <summary>
	/// A request-only aggregate given as qbXML text (the invoice's SetCreditAggregate): the value is written as it is,
	/// with no element wrapper and no escaping; an empty value writes nothing.
	/// </summary>
	internal sealed class GZB : StringField
	{
		internal GZB(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, defaultValue, elementName, propertyName, fieldType, requirement, access)
		{
		}

		internal override string ToXml()
		{
			return currentValue;
		}
	}
}
