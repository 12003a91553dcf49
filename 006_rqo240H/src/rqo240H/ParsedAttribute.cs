namespace rqo240H
{
	/// <summary>
	/// One attribute of a parsed element: its name and its value as written (entities kept).
	/// </summary>
	internal sealed class ParsedAttribute
	{
		private readonly string name;
		private readonly string value;

		internal ParsedAttribute(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		public string GetName()
		{
			return name;
		}

		public string GetValue()
		{
			return value;
		}
	}
}
