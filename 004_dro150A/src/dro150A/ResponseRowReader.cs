using System.Xml;
using rqo240H;

namespace dro150A {
/// <summary>
/// Receives each row ResponseRowReader reads from a response, the row values set in the context.
/// </summary>
internal interface IRowReceiver {
	void ReceiveRow(OperationContext c);
}

/// <summary>
/// Reads the rows of a response: one row for each element at the repeat path (or, with a sub-repeat
/// path, for each of its elements), with the values of the mapped paths (path -> column name) set
/// in the context's current row, then hands the row to the callback.
/// </summary>
internal class ResponseRowReader {

	private OperationContext context;

	private IRowReceiver callback;

	private LookupTable arrayPaths = new LookupTable();

	private string subRepeatPath = "";

	public ResponseRowReader(OperationContext context) {
		this.context = context;
	}

	public void SetReceiver(IRowReceiver callback) {
		this.callback = callback;
	}

	/// <summary>Paths whose every value is set, as values 0, 1, ... of their column.</summary>
	public void P(LookupTable arrayPaths) {
		this.arrayPaths = arrayPaths;
	}

	public void V(string subRepeatPath) {
		this.subRepeatPath = subRepeatPath;
	}

	/// <summary>
	/// A response may also be a fragment of several elements (such as the one a delete returns); the paths start at
	/// its top elements, read under a root of their own.
	/// </summary>
	public void e(string xml, LookupTable paths, string repeatPath, bool skipEmpty) {
		XmlDocument document = new XmlDocument();
		if (xml.TrimStart().StartsWith("<?")) {
			xml = xml.Substring(xml.IndexOf("?>") + 2);
		}
		document.LoadXml("<" + Root + ">" + xml + "</" + Root + ">");
		if (repeatPath.Length == 0) {
			repeatPath = "/" + document.DocumentElement.SelectSingleNode("*").Name;
		}
		foreach (XmlNode node in document.SelectNodes("/" + Root + repeatPath)) {
			bool sub = subRepeatPath.Length > repeatPath.Length && subRepeatPath.StartsWith(repeatPath + "/");
			XmlNodeList subNodes = sub ? node.SelectNodes(subRepeatPath.Substring(repeatPath.Length + 1)) : null;
			if (subNodes == null || subNodes.Count == 0) {
				Row(document, node, repeatPath, null, paths, skipEmpty);
			} else {
				foreach (XmlNode subNode in subNodes) {
					Row(document, node, repeatPath, subNode, paths, skipEmpty);
				}
			}
		}
	}

	private void Row(XmlDocument document, XmlNode node, string repeatPath, XmlNode subNode, LookupTable paths, bool skipEmpty) {
		context.RestartRow(null);
		foreach (string path in paths.Keys) {
			XmlNodeList found = Find(document, node, repeatPath, subNode, path);
			if (found.Count > 0 && !(skipEmpty && Text(found[0]).Length == 0)) {
				context.SetValue((string)paths.Get(path), Text(found[0]));
			}
		}
		foreach (string path in arrayPaths.Keys) {
			XmlNodeList found = Find(document, node, repeatPath, subNode, path);
			for (int i = 0; i < found.Count; i++) {
				context.SetValueAt((string)arrayPaths.Get(path), Text(found[i]), i);
			}
		}
		callback.ReceiveRow(context);
	}

	private XmlNodeList Find(XmlDocument document, XmlNode node, string repeatPath, XmlNode subNode, string path) {
		if (subNode != null && path.StartsWith(subRepeatPath + "/")) {
			return subNode.SelectNodes(path.Substring(subRepeatPath.Length + 1));
		}
		if (path.StartsWith(repeatPath + "/")) {
			return node.SelectNodes(path.Substring(repeatPath.Length + 1));
		}
		return document.SelectNodes("/" + Root + path);
	}

	private const string Root = "response";

	private static string Text(XmlNode node) {
		foreach (XmlNode child in node.ChildNodes) {
			if (child.NodeType == XmlNodeType.Element) {
				return node.InnerXml;
			}
		}
		return node.InnerText;
	}

}
}
