using System.Collections.Generic;
using System.Text;
using rqo240H;

namespace dro150A {
/// <summary>
/// Writes XML from path/value pairs: Add("/Addr/City", v) adds &lt;Addr&gt;&lt;City&gt;v&lt;/City&gt;&lt;/Addr&gt;, and pairs
/// that follow each other share their common parent elements.
/// </summary>
internal class XmlPathBuilder {

	private List<string[]> items = new List<string[]>();

	private bool declaration;

	/// <summary>Whether the text starts with an XML declaration.</summary>
	public void SetDeclaration(bool value) {
		declaration = value;
	}

	public void Add(string path, string value) {
		items.Add(new string[] { path, value });
	}

	public override string ToString() {
		StringBuilder xml = new StringBuilder(declaration ? "<?xml version=\"1.0\"?>" : "");
		List<string> open = new List<string>();
		foreach (string[] item in items) {
			string[] names = item[0].Trim('/').Split('/');
			int same = 0;
			while (same < open.Count && same < names.Length - 1 && open[same] == names[same]) {
				same++;
			}
			for (int i = open.Count - 1; i >= same; i--) {
				xml.Append("</").Append(open[i]).Append(">");
				open.RemoveAt(i);
			}
			for (int i = same; i < names.Length - 1; i++) {
				xml.Append("<").Append(names[i]).Append(">");
				open.Add(names[i]);
			}
			string leaf = names[names.Length - 1];
			xml.Append("<").Append(leaf).Append(">").Append(TextHelper.XmlEscape(item[1])).Append("</").Append(leaf).Append(">");
		}
		for (int i = open.Count - 1; i >= 0; i--) {
			xml.Append("</").Append(open[i]).Append(">");
		}
		return xml.ToString();
	}

}
}
