using System;
using System.Globalization;

namespace rqo240H
{
	/// <summary>
	/// A quantity field: the number is kept as the text given (checked to parse), like AmountField.
	/// ChangeValue(text) sets it as user-set, h(text) sets it, GetValue() gives it.
	/// </summary>
	internal sealed class DecimalField : QbField
	{
		private string value;
		private string originalValue;

		internal DecimalField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.value = defaultValue;
			this.originalValue = defaultValue;
		}

		internal void ChangeValue(string text)
		{
			this.SetModified(true);
			this.h(text);
		}

		internal new void h(string text)
		{
			this.SetText(text);
		}

		internal override void SetText(string text)
		{
			if (text == null || text.Equals(""))
			{
				this.value = "";
				return;
			}
			double parsed;
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
			{
				throw new QbxmlException(108, "Internal Error: Failure to parse float " + text);
			}
			this.value = text;
		}

		internal string GetValue()
		{
			return this.value;
		}

		internal override string GetText()
		{
			return this.value;
		}

		internal override bool HasValue()
		{
			return !this.value.Equals(this.originalValue);
		}

		internal override string ToXml()
		{
			return "<" + this.GetXmlName() + ">" + this.value + "</" + this.GetXmlName() + ">";
		}
	}
}
