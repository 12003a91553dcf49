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

		public bool K(string other)
		{
			return string.Equals(name, other, System.StringComparison.OrdinalIgnoreCase);
		}

		public string G()
		{
			return name;
		}

		/// <summary>The index given in brackets, -1 when none.</summary>
		public int N()
		{
			return index;
		}

		public bool A()
		{
			return value == null;
		}

		public string V()
		{
			return value;
		}

		public string C()
		{
			return value;
		}

		public bool b()
		{
			string text = value.Trim();
			return text.Equals("true", System.StringComparison.OrdinalIgnoreCase) || text == "1";
		}

		public int T()
		{
			return int.Parse(value.Trim());
		}
	}
}
