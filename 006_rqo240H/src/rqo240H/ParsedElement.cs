namespace rqo240H
{
	/// <summary>
	/// One element of a parsed document: where it stands in the text (elementStart..elementEnd the whole element,
	/// contentStart..n its content), its attributes (ParsedAttribute), its child elements and its decoded text.
	/// </summary>
	internal sealed class ParsedElement
	{
		internal int elementStart, elementEnd, contentStart, contentEnd;
		internal ItemList attributes = new ItemList();
		internal ItemList children = new ItemList();
		internal ParsedElement parent;
		private readonly string name;
		internal System.Text.StringBuilder text = new System.Text.StringBuilder();

		internal ParsedElement(string name, ParsedElement parent)
		{
			this.name = name;
			this.parent = parent;
		}

		public string GetName()
		{
			return name;
		}

		/// <summary>The number of child elements.</summary>
		public int GetChildCount()
		{
			return children.Count;
		}

		/// <summary>The first child element named name, or null.</summary>
		public ParsedElement FindChild(string name)
		{
			foreach (ParsedElement child in children)
			{
				if (child.GetName() == name)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>The child elements.</summary>
		public ItemList GetChildren()
		{
			return children;
		}

		public string GetText()
		{
			return text.ToString();
		}
	}
}
