namespace rqo240H
{
	/// <summary>
	/// The events XmlPathReader fires while it reads a text with events on (Su): an element opens (StartElement), text
	/// (gL, entities resolved), an element closes (EndElement; an empty element fires both).
	/// </summary>
	internal interface XmlReaderEvents
	{
		void StartElement(string uri, string name, string qualifiedName, bool isEmpty);

		void gL(string text);

		void EndElement(string uri, string name, string qualifiedName, bool isEmpty);
	}
}
