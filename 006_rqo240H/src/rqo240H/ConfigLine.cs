namespace rqo240H
{
	/// <summary>
	/// One config line "Name[index]=value" or "Name[index].Field=value": a read when there is no '=', a write otherwise.
	/// </summary>
	internal sealed class ConfigLine
	{
		private readonly string name;
		private readonly string value;
		private readonly int index = -1;

		public ConfigLine(string text)
		{
			int equals = text.IndexOf('=');
			name = (equals < 0 ? text : text.Substring(0, equals)).Trim();
			value = equals < 0 ? null : text.Substring(equals + 1);
			int open = name.IndexOf('[');
			int close = open < 0 ? -1 : name.IndexOf(']', open);
			if (close > open)
			{
				// "Lines[2].Amount" names the field Lines.Amount at index 2.
				index = int.Parse(name.Substring(open + 1, close - open - 1));
				name = name.Substring(0, open) + name.Substring(close + 1);
			}
		}

		public bool IsNamed(string other)
		{
			return string.Equals(name, other, System.StringComparison.OrdinalIgnoreCase);
		}

		public string GetName()
		{
			return name;
		}

		/// <summary>The index given in brackets, -1 when none.</summary>
		public int GetIndex()
		{
			return index;
		}

		public bool IsRead()
		{
			return value == null;
		}

		public string GetValue()
		{
			return value;
		}

		public string C()
		{
			return value;
		}

		public bool GetBool()
		{
			string text = value.Trim();
			return text.Equals("true", System.StringComparison.OrdinalIgnoreCase) || text == "1";
		}

		public int GetInt()
		{
			return int.Parse(value.Trim());
		}
	}
}
