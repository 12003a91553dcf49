using System.Xml;

namespace rqo240H {
	/// <summary>
	/// Reads a qbXML response for an operation (context OperationContext). T(xml, path) makes a row (AttributeBag) of each element at path
	/// ("*" stands for any name): its attributes as "_@name", the text of its elements that hold only text by their
	/// names (the first one of a name). V counts the rows, C gives them; y(true) also writes them to the context as its
	/// rows. With x(map of paths to names), the XML inside each element at a mapped path becomes a value of that name in
	/// the context's current row; the handler given by r then gets the context (Uc) and the rows (US), and the row is
	/// started again.
	/// </summary>
	internal class Bo {
		private readonly OperationContext context;
		private GP handler;
		private LookupTable outputs = new LookupTable();
		private bool writeRows = false;
		private readonly WalkableList<AttributeBag> rows = new WalkableList<AttributeBag>();

		public Bo(OperationContext context) {
			this.context = context;
		}

		public void r(GP value) {
			handler = value;
		}

		public void x(LookupTable map) {
			outputs = map;
		}

		public void y(bool value) {
			writeRows = value;
		}

		public int V() {
			return rows.Count;
		}

		public WalkableList<AttributeBag> C() {
			return rows;
		}

		public void T(string xml, string path) {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			foreach (XmlElement element in Find(doc, path)) {
				AttributeBag row = RowFactory.NewRow();
				foreach (XmlAttribute attribute in element.Attributes) {
					row.Set("_@" + attribute.Name, attribute.Value);
				}
				foreach (XmlNode node in element.GetElementsByTagName("*")) {
					if (!HasElements(node) && row.Get(node.Name) == null) {
						row.Set(node.Name, node.InnerText);
					}
				}
				rows.Add(row);
				if (writeRows) {
					foreach (string name in row.Names()) {
						context.SetValue(name, row.Get(name));
					}
					context.EndRow();
				}
			}
			ItemWalker mapped = outputs.WalkKeys();
			while (mapped.HasNext()) {
				string mappedPath = (string) mapped.Next();
				int index = 0;
				foreach (XmlElement element in Find(doc, mappedPath)) {
					context.SetValueAt((string) outputs.Get(mappedPath), element.InnerXml, index++);
				}
			}
			if (handler != null) {
				handler.Uc(context);
				handler.US(rows);
				context.RestartRow(null);
			}
		}

		private static bool HasElements(XmlNode node) {
			foreach (XmlNode child in node.ChildNodes) {
				if (child is XmlElement) {
					return true;
				}
			}
			return false;
		}

		private static WalkableList<XmlElement> Find(XmlDocument doc, string path) {
			WalkableList<XmlElement> found = new WalkableList<XmlElement>();
			found.Add(doc.DocumentElement);
			string[] parts = path.Trim('/').Split('/');
			if (parts[0] != "*" && parts[0] != doc.DocumentElement.Name) {
				return new WalkableList<XmlElement>();
			}
			for (int n = 1; n < parts.Length; n++) {
				WalkableList<XmlElement> next = new WalkableList<XmlElement>();
				foreach (XmlElement element in found) {
					foreach (XmlNode child in element.ChildNodes) {
						if (child is XmlElement && (parts[n] == "*" || child.Name == parts[n])) {
							next.Add((XmlElement) child);
						}
					}
				}
				found = next;
			}
			return found;
		}
	}
}
