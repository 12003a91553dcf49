namespace rqo240H
{
	/// <summary>
	/// The XML reader under ExpandedXmlStreamParser: Parse() parses a text into elements (ParsedElement) that keep their place in
	/// the text, SelectPath() moves to an element by path ("/QBXML/QBXMLMsgsRs", "[1]" for the first child,
	/// "Name[2]" for the second child of that name, "/" the root element), and the rest read the current element (current): its
	/// text, attributes, content, children. Processing instructions, comments and the DOCTYPE are
	/// skipped; CDATA is text. A missing path or unbalanced tags throw ComponentException.
	/// </summary>
	internal class XmlPathReader : ComponentBase
	{
		protected internal string documentText;
		private ParsedElement document;
		public ParsedElement current;
		private string currentPath = "";
		private bool buildDom = true;
		private bool fireEvents;
		private readonly XmlReaderEvents events;

		public XmlPathReader(object listener, object sync)
			: base(sync)
		{
			events = listener as XmlReaderEvents;
		}

		/// <summary>With events on, Parse() reports each element and text to the listener as it reads.</summary>
		public void SetFireEvents(bool value)
		{
			fireEvents = value;
		}

		private bool Firing()
		{
			return fireEvents && events != null;
		}

		public void Reset()
		{
			documentText = null;
			document = current = null;
			currentPath = "";
		}

		/// <summary>Parses a text, as Parse().</summary>
		public void go(string text)
		{
			Parse(text);
		}

		public void SetBuildDom(bool value)
		{
			buildDom = value;
		}

		protected internal string GetText(int start, int end)
		{
			return documentText.Substring(start, end - start);
		}

		public void Parse(string text)
		{
			documentText = text;
			document = new ParsedElement("", null);
			ParsedElement open = document;
			int index = 0;
			while (index < text.Length)
			{
				if (text[index] != '<')
				{
					int next = text.IndexOf('<', index);
					if (next == -1)
					{
						next = text.Length;
					}
					string characters = ExpandedXmlStreamParser.Decode(text.Substring(index, next - index));
					open.text.Append(characters);
					if (Firing() && open != document)
					{
						events.gL(characters);
					}
					index = next;
				}
				else if (string.CompareOrdinal(text, index, "<![CDATA[", 0, 9) == 0)
				{
					int end = Find(text, "]]>", index);
					open.text.Append(text, index + 9, end - index - 9);
					if (Firing())
					{
						events.gL(text.Substring(index + 9, end - index - 9));
					}
					index = end + 3;
				}
				else if (string.CompareOrdinal(text, index, "<!--", 0, 4) == 0)
				{
					index = Find(text, "-->", index) + 3;
				}
				else if (string.CompareOrdinal(text, index, "<?", 0, 2) == 0)
				{
					index = Find(text, "?>", index) + 2;
				}
				else if (string.CompareOrdinal(text, index, "<!", 0, 2) == 0)
				{
					int close = Find(text, ">", index);
					int subset = text.IndexOf('[', index, close - index);
					index = (subset == -1 ? close : Find(text, "]", subset) + 1);
					index = Find(text, ">", index) + 1;
				}
				else if (text[index + 1] == '/')
				{
					int end = Find(text, ">", index);
					if (open == document || text.Substring(index + 2, end - index - 2).Trim() != open.GetName())
					{
						throw new ComponentException(101, "Unbalanced element tag at position " + index + ".");
					}
					open.contentEnd = index;
					open.elementEnd = end + 1;
					current = open;
					if (Firing())
					{
						events.EndElement("", open.GetName(), open.GetName(), false);
					}
					open = open.parent;
					index = end + 1;
				}
				else
				{
					index = OpenElement(text, index, ref open);
				}
			}
			if (open != document)
			{
				throw new ComponentException(101, "Element " + open.GetName() + " is not closed.");
			}
			current = document;
		}

		private static int Find(string text, string value, int from)
		{
			int index = text.IndexOf(value, from, System.StringComparison.Ordinal);
			if (index == -1)
			{
				throw new ComponentException(101, "Unexpected end of the XML text.");
			}
			return index;
		}

		private int OpenElement(string text, int start, ref ParsedElement open)
		{
			int index = start + 1;
			while (index < text.Length && !char.IsWhiteSpace(text[index]) && text[index] != '/' && text[index] != '>')
			{
				index++;
			}
			ParsedElement element = new ParsedElement(text.Substring(start + 1, index - start - 1), open);
			element.elementStart = start;
			while (true)
			{
				while (index < text.Length && char.IsWhiteSpace(text[index]))
				{
					index++;
				}
				if (index >= text.Length)
				{
					throw new ComponentException(101, "Unexpected end of the XML text.");
				}
				if (text[index] == '>' || text[index] == '/')
				{
					break;
				}
				int equals = Find(text, "=", index);
				string name = text.Substring(index, equals - index).Trim();
				int quote = equals + 1;
				while (char.IsWhiteSpace(text[quote]))
				{
					quote++;
				}
				int close = Find(text, text[quote].ToString(), quote + 1);
				element.attributes.Add(new ParsedAttribute(name, text.Substring(quote + 1, close - quote - 1)));
				index = close + 1;
			}
			open.children.Add(element);
			current = element;
			bool empty = text[index] == '/';
			if (Firing())
			{
				events.StartElement("", element.GetName(), element.GetName(), empty);
			}
			if (empty)
			{
				index = Find(text, ">", index) + 1;
				element.contentStart = element.contentEnd = element.elementEnd = index;
				if (Firing())
				{
					events.EndElement("", element.GetName(), element.GetName(), true);
				}
				return index;
			}
			element.contentStart = index + 1;
			open = element;
			return index + 1;
		}

		private ParsedElement Select(string path)
		{
			ParsedElement node = path.StartsWith("/") || current == null ? document : current;
			foreach (string step in path.Split('/'))
			{
				if (node == null || step.Length == 0)
				{
					continue;
				}
				string name = step;
				int position = 1;
				int bracket = step.IndexOf('[');
				if (bracket != -1 && step.EndsWith("]"))
				{
					name = step.Substring(0, bracket);
					position = int.Parse(step.Substring(bracket + 1, step.Length - bracket - 2));
				}
				ParsedElement found = null;
				foreach (ParsedElement child in node.children)
				{
					if ((name.Length == 0 || name == "*" || child.GetName() == name) && --position == 0)
					{
						found = child;
						break;
					}
				}
				node = found;
			}
			// "/" alone is the root element.
			if (node == document && document.children.Count > 0)
			{
				node = (ParsedElement) document.children[0];
			}
			return node;
		}

		public void SelectPath(string path)
		{
			ParsedElement node = document == null ? null : Select(path);
			if (node == null)
			{
				throw new ComponentException(102, "XPath does not exist: " + path + ".");
			}
			current = node;
			currentPath = path;
		}

		/// <summary>Selects path when it exists and tells whether it did.</summary>
		public bool TrySelectPath(string path)
		{
			ParsedElement node = document == null ? null : Select(path);
			if (node == null)
			{
				return false;
			}
			current = node;
			currentPath = path;
			return true;
		}

		/// <summary>The element at path, or null.</summary>
		public ParsedElement FindElement(string path)
		{
			return document == null ? null : Select(path);
		}

		public bool PathExists(string path)
		{
			return document != null && Select(path) != null;
		}

		public string GetCurrentPath()
		{
			return currentPath;
		}

		public string GetElementName()
		{
			return current.GetName();
		}

		public string GetElementText()
		{
			return current.GetText();
		}

		public int GetChildCount()
		{
			return current.GetChildCount();
		}

		public ItemList GetChildren()
		{
			return current.children;
		}

		public string GetContent()
		{
			return GetText(current.contentStart, current.contentEnd);
		}

		/// <summary>The whole current element, its tags included.</summary>
		public string GetOuterXml()
		{
			return GetText(current.elementStart, current.elementEnd);
		}

		public int GetAttributeCount()
		{
			return current.attributes.Count;
		}

		public string GetAttributeName(int index)
		{
			return ((ParsedAttribute) current.attributes[index]).GetName();
		}

		public string GetAttributeValue(int index)
		{
			return ((ParsedAttribute) current.attributes[index]).GetValue();
		}

		public string GetAttributeValue(string name)
		{
			foreach (ParsedAttribute attribute in current.attributes)
			{
				if (attribute.GetName() == name)
				{
					return attribute.GetValue();
				}
			}
			return "";
		}
	}
}
