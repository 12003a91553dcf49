namespace rqo240H
{
	/// <summary>
	/// A list of strings: append, count, index of a value, value at an index.
	/// </summary>
	internal sealed class StringList
	{
		private readonly System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();

		public void Add(string value)
		{
			items.Add(value);
		}

		public int Count()
		{
			return items.Count;
		}

		public int IndexOf(string value)
		{
			return items.IndexOf(value);
		}

		public string Get(int index)
		{
			return items[index];
		}
	}
}
