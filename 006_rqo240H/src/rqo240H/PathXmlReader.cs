using System;
using System.Xml;

namespace rqo240H {
	/// <summary>
	/// Reads XML by path: WT loads the text, K moves to a path such as /Item/CustomField[2]/Name or /Lines/Row[1]/[3]
	/// ([n] alone is the n-th child of any name), Wu tells whether a path exists; s counts the children of the current
	/// element, D gives its name and x its text. Config("PreserveWhitespace=true") keeps white space.
	/// </summary>
	internal class PathXmlReader {
		private XmlDocument doc = new XmlDocument ();
		private XmlNode current;

		public string Config (string setting) {
			if (setting.Replace (" ", "").Equals ("PreserveWhitespace=true", StringComparison.OrdinalIgnoreCase)) doc.PreserveWhitespace = true;
			return "";
		}

		public void Load (string xml) {
			doc.LoadXml (xml);
			current = doc;
			if (handler != null) {
				Walk (doc.DocumentElement);
				if (!keep) doc = new XmlDocument ();
				current = doc;
			}
		}

		private bool keep = true;
		private uZ handler;

		/// <summary>G(false): WT only hands the document to the handler (l) and keeps nothing to read by path.</summary>
		public void KeepDocument (bool value) { keep = value; }

		/// <summary>The handler WT walks each document through.</summary>
		public void SetHandler (uZ value) { handler = value; }

		private void Walk (XmlElement element) {
			current = element;
			bool empty = !element.HasChildNodes;
			handler.a (element.NamespaceURI, element.LocalName, element.Name, empty);
			foreach (XmlNode child in element.ChildNodes) if (child is XmlElement) Walk ((XmlElement) child);
			handler.m (element.NamespaceURI, element.LocalName, element.Name, empty);
		}

		public void MoveTo (string path) {
			XmlNode node = Find (path);
			if (node == null) throw CodedErrors.Create ("500", "The path {0} does not exist.", path);
			current = node;
		}

		public bool HasPath (string path) { return Find (path) != null; }

		public int ChildCount () {
			int count = 0;
			foreach (XmlNode child in current.ChildNodes) if (child is XmlElement) count++;
			return count;
		}

		public string ElementName () { return current is XmlDocument ? ((XmlDocument) current).DocumentElement.Name : current.Name; }

		public string Text () { return current.InnerText; }

		/// <summary>The prefix of the current element.</summary>
		public string Prefix () { return Element ().Prefix; }

		/// <summary>Attributes of the current element: G the count, AttributeName(n) the local name, AttributePrefix(n) the prefix, x(n) the value.</summary>
		public int AttributeCount () { return Element ().Attributes.Count; }

		public string AttributeName (int n) { return Element ().Attributes [n].LocalName; }

		public string AttributePrefix (int n) { return Element ().Attributes [n].Prefix; }

		public string AttributeValue (int n) { return Element ().Attributes [n].Value; }

		/// <summary>Children of the current element: ChildName(n) the name of the n-th (from 0), ChildText(n) its text when it holds no element.</summary>
		public string ChildName (int n) { return Child (n).Name; }

		public string ChildText (int n) {
			XmlNode child = Child (n);
			foreach (XmlNode grandChild in child.ChildNodes) if (grandChild is XmlElement) return "";
			return child.InnerText;
		}

		/// <summary>The current element as XML text.</summary>
		public string OuterXml () { return Element ().OuterXml; }

		/// <summary>The path of the current element, as K takes it (/Item/LineRet[2]).</summary>
		public string CurrentPath () {
			string path = "";
			for (XmlNode node = Element (); node != null && !(node is XmlDocument); node = node.ParentNode) {
				int index = 1, count = 0;
				foreach (XmlNode sibling in node.ParentNode.ChildNodes) {
					if (!(sibling is XmlElement) || sibling.Name != node.Name) continue;
					count++;
					if (sibling == node) index = count;
				}
				path = "/" + node.Name + (index > 1 ? "[" + index + "]" : "") + path;
			}
			return path;
		}

		private XmlElement Element () { return current is XmlDocument ? ((XmlDocument) current).DocumentElement : (XmlElement) current; }

		private XmlNode Child (int n) {
			int seen = 0;
			foreach (XmlNode child in Element ().ChildNodes) if (child is XmlElement && seen++ == n) return child;
			throw CodedErrors.Create ("500", "The element {0} has no child {1}.", Element ().Name, n);
		}

		private XmlNode Find (string path) {
			XmlNode node = path.StartsWith ("..") ? current : doc;
			foreach (string part in path.Split (new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (part == "..") {
					node = node.ParentNode;
					continue;
				}
				string name = part;
				int index = 1;
				int bracket = part.IndexOf ('[');
				if (bracket >= 0) {
					name = part.Substring (0, bracket);
					index = int.Parse (part.Substring (bracket + 1, part.Length - bracket - 2));
				}
				XmlNode found = null;
				int seen = 0;
				foreach (XmlNode child in node.ChildNodes) {
					if (!(child is XmlElement) || (name.Length > 0 && child.Name != name)) continue;
					if (++seen == index) { found = child; break; }
				}
				if (found == null) return null;
				node = found;
			}
			return node;
		}
	}
}
