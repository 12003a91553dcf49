using System;
using System.Xml;

namespace rqo240H {
	/// <summary>
	/// Reads XML by path: WT loads the text, K moves to a path such as /Item/CustomField[2]/Name or /Lines/Row[1]/[3]
	/// ([n] alone is the n-th child of any name), Wu tells whether a path exists; s counts the children of the current
	/// element, D gives its name and x its text. WG("PreserveWhitespace=true") keeps white space.
	/// </summary>
	internal class Tul {
		private XmlDocument doc = new XmlDocument ();
		private XmlNode current;

		public string WG (string setting) {
			if (setting.Replace (" ", "").Equals ("PreserveWhitespace=true", StringComparison.OrdinalIgnoreCase)) doc.PreserveWhitespace = true;
			return "";
		}

		public void WT (string xml) {
			doc.LoadXml (xml);
			current = doc;
		}

		public void K (string path) {
			XmlNode node = Find (path);
			if (node == null) throw Goy.F ("500", "The path {0} does not exist.", path);
			current = node;
		}

		public bool Wu (string path) { return Find (path) != null; }

		public int s () {
			int count = 0;
			foreach (XmlNode child in current.ChildNodes) if (child is XmlElement) count++;
			return count;
		}

		public string D () { return current is XmlDocument ? ((XmlDocument) current).DocumentElement.Name : current.Name; }

		public string x () { return current.InnerText; }

		private XmlNode Find (string path) {
			XmlNode node = doc;
			foreach (string part in path.Split (new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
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
