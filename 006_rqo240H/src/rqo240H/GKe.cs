namespace rqo240H
{
	/// <summary>
	/// The events XmlPathReader fires while it reads a text with events on (Su): an element opens (LB), text
	/// (gL, entities resolved), an element closes (LP; an empty element fires both).
	/// </summary>
	internal interface GKe
	{
		void LB(string uri, string name, string qualifiedName, bool isEmpty);

		void gL(string text);

		void LP(string uri, string name, string qualifiedName, bool isEmpty);
	}
}
