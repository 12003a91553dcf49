using System.Xml;

namespace rqo240H {
	/// <summary>
	/// An address as a qbXML fragment (Addr1..Addr5, City, State, PostalCode, Country, Note): l(fragment) starts from a
	/// given one, the setters change one element each, l() gives the fragment.
	/// </summary>
	internal class BqK {
		private static readonly string[] Names = { "Addr1", "Addr2", "Addr3", "Addr4", "Addr5", "City", "State", "PostalCode", "Country", "Note" };

		private readonly string[] values = new string[Names.Length];

		public void l(string fragment) {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Address>" + fragment + "</Address>");
			foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
				int index = System.Array.IndexOf(Names, node.Name);
				if (index >= 0) {
					values[index] = node.InnerText;
				}
			}
		}

		public void T(string value) { values[0] = value; }

		public void V(string value) { values[1] = value; }

		public void i(string value) { values[2] = value; }

		public void h(string value) { values[3] = value; }

		public void y(string value) { values[4] = value; }

		public void G(string value) { values[5] = value; }

		public void D(string value) { values[6] = value; }

		public void e(string value) { values[7] = value; }

		public void u(string value) { values[8] = value; }

		public void x(string value) { values[9] = value; }

		public string l() {
			TextAppender fragment = new TextAppender();
			for (int index = 0; index < Names.Length; index++) {
				if (values[index] != null) {
					fragment.Append("<" + Names[index] + ">" + ExpandedXmlStreamParser.b(values[index]) + "</" + Names[index] + ">");
				}
			}
			return fragment.ToString();
		}
	}
}
