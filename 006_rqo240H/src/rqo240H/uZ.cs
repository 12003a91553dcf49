namespace rqo240H {
	/// <summary>
	/// A handler PathXmlReader calls while it walks a document (PathXmlReader.l(handler)): a at each element's start (the element's
	/// attributes are then readable on the PathXmlReader), m at its end.
	/// </summary>
	internal interface uZ {
		void a(string uri, string localName, string qualifiedName, bool empty);

		void m(string uri, string localName, string qualifiedName, bool empty);
	}
}
