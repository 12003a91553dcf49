namespace rqo240H
{
	/// <summary>
	/// A growing byte buffer that rebuilds markup: raw bytes (O, i, r), text written with its XML
	/// entities (C), and the whole as UTF-8 text (K).
	/// </summary>
	internal sealed class BFe
	{
		private readonly System.IO.MemoryStream bytes = new System.IO.MemoryStream();

		public void O(byte[] data)
		{
			bytes.Write(data, 0, data.Length);
		}

		public void i(byte[] data)
		{
			bytes.Write(data, 0, data.Length);
		}

		public void r(byte value)
		{
			bytes.WriteByte(value);
		}

		public void C(string text)
		{
			O(System.Text.Encoding.UTF8.GetBytes(ExpandedXmlStreamParser.b(text)));
		}

		public string K()
		{
			return System.Text.Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}
