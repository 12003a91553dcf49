namespace rqo240H
{
	/// <summary>
	/// One element of a parsed document: where it stands in the text (hem..hen the whole element,
	/// heo..n its content), its attributes (ParsedAttribute), its child elements and its decoded text.
	/// </summary>
	internal sealed class ParsedElement
	{
		internal int hem, hen, heo, n;
		internal ItemList hej = new ItemList();
		internal ItemList children = new ItemList();
		internal ParsedElement parent;
		private readonly string name;
		internal System.Text.StringBuilder text = new System.Text.StringBuilder();

		internal ParsedElement(string name, ParsedElement parent)
		{
			this.name = name;
			this.parent = parent;
		}

		public string u()
		{
			return name;
		}

		/// <summary>The number of child elements.</summary>
		public int M()
		{
			return children.Count;
		}

		/// <summary>The first child element named name, or null.</summary>
		public ParsedElement M(string name)
		{
			foreach (ParsedElement child in children)
			{
				if (child.u() == name)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>The child elements.</summary>
		public ItemList K()
		{
			return children;
		}

		public string WG()
		{
			return text.ToString();
		}
	}
}
