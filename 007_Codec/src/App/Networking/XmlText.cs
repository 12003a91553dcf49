#pragma warning disable 1591

namespace App.Networking
{

	/// <summary>
	/// <p>The <c>XmlText</c> class reads node values and converts text to and from xml entities.</p>
	/// </summary>
	internal sealed class XmlText : MarkupParser
	{
		
		/// <summary>
		/// <p>When set, node text holding code page 1252 characters is converted.</p>
		/// </summary>
		public bool UseStrictMode = false;
		
		/// <summary>
		/// The parser starts with no source text, so GetElementText and GetNodeText return an empty
		/// string until TextBuffer is filled.
		/// </summary>
		public XmlText() : base (null, new object())
		{
		} // XmlText
		
		
		/// <summary>
		/// <p>Convert the entities in an xml string into their character equivalent.</p>
		/// <p>The following entities are converted:</p>
		/// <pre>
		/// Entity    Character
		/// ------    ---------
		/// &amp;lt;     less than
		/// &amp;gt;     greater than
		/// &amp;amp;    ampersand
		/// &amp;apos;   apostrophe
		/// &amp;quot;   quote
		/// </pre>
		/// <p>Decimal numeric entities (<c>&amp;#1111;</c>) are converted as well.  Hexadecimal entities are left as they are.</p>
		/// </summary>
		/// <param name="text">String to convert
		/// </param>
		/// <returns>Converted string
		/// </returns>
		public static string UnescapeXml(string text)
		{ // UnescapeXml
			string result = "";
			// Every branch consumes exactly one entity or character; the index adjustments below
			// are one less than the entity length because the loop adds one.
			for (int index = 0; index < text.Length; index++)
			{
				if (text[index] != '&')
				{
					result += text[index];
				} // if
				else if (ByteUtil.Slice(text, index, index + 4).Equals("&lt;"))
				{
					result += '<';
					index += 3;
				} // else if
				else if (ByteUtil.Slice(text, index, index + 4).Equals("&gt;"))
				{
					result += '>';
					index += 3;
				} // else if
				else if (ByteUtil.Slice(text, index, index + 5).Equals("&amp;"))
				{
					result += '&';
					index += 4;
				} // else if
				else if (ByteUtil.Slice(text, index, index + 6).Equals("&apos;"))
				{
					result += '\'';
					index += 5;
				} // else if
				else if (ByteUtil.Slice(text, index, index + 6).Equals("&quot;"))
				{
					result += '"';
					index += 5;
				} // else if
				else if (ByteUtil.Slice(text, index, index + 3).ToLower().Equals("&#x"))
				{
					result += '&';
				} // else if
				else if (index + 1 < text.Length && text[index + 1] == '#')
				{
					// A trailing "&#" or one with no closing semicolon is skipped entirely: the
					// ampersand is dropped and the loop resumes at the "#".
					if (index + 2 >= text.Length) continue;
					int end = text.IndexOf(';', index + 2);
					if (end == - 1) continue;
					try
					{
						string code = ByteUtil.Slice(text, index + 2, end);
						if (code.Length == 0) continue;
						// A code that isn't a number is swallowed by the catch, and index still
						// jumps to the semicolon, so the whole malformed entity disappears. For
						// example "&#65;" becomes "A".
						result += (char)int.Parse(code);
					}
					catch (System.Exception)
					{
					} // catch
					index = end;
				} // else if
				else
				{
					result += '&';
				} // else
			} // for
			return result;
		} // UnescapeXml
		
		
		/// <summary>
		/// <p>Convert special and extended characters to entities.</p>
		/// <p>This method is used to convert those characters that can't be stored (as xml) in a string natively.
		/// Control characters other than tab, line feed and carriage return are dropped.</p>
		/// </summary>
		/// <param name="text">String to convert.
		/// </param>
		/// <returns>Converted string.
		/// </returns>
		public static string EscapeXml(string text)
		{ // EscapeXml
			string result = "";
			for (int index = 0; index < text.Length; index++)
			{
				char current = text[index];
				// Every character above 127 becomes a decimal entity, so "é" (233) is written as
				// "&#233;"; UnescapeXml reads it back.
				if (current > 127)
				{
					result = string.Concat(result, "&#", (int)current, ";");
				} // if
				else if (current < ' ')
				{
					if (current == '\t' || current == '\n' || current == '\r') result += current;
				} // else if
				else
				{
					switch (current)
					{
						case '<':
						result += "&lt;";
						break;
						
						case '>':
						result += "&gt;";
						break;
						
						case '\'':
						result += "&apos;";
						break;
						
						case '"':
						result += "&quot;";
						break;
						
						case '&':
						// "&#x" is left unescaped so an existing hexadecimal entity survives a
						// round trip, matching how UnescapeXml leaves it alone.
						if (index + 2 < text.Length && text[index + 1] == '#' && (text[index + 2] == 'x' || text[index + 2] == 'X')) result += '&';
						else result += "&amp;";
						break;
						
						default:
						result += current;
						break;
					} // switch
				} // else
			} // for
			return result;
		} // EscapeXml
		
		
		/// <summary>
		/// <p>Get the text of the specified element.</p>
		/// </summary>
		/// <param name="node">Element to read
		/// </param>
		/// <returns>Text of the element, or an empty string
		/// </returns>
		public string GetElementText(XmlNode node)
		{
			if (node == null || TextBuffer == null) return "";
			return GetNodeSlice(node.level, node.position);
		} // GetElementText
		
		
		/// <summary>
		/// <p>Get the text of the specified node.</p>
		/// </summary>
		/// <param name="node">Node to read
		/// </param>
		/// <returns>Text of the node, or an empty string
		/// </returns>
		public string GetNodeText(XmlNode node)
		{
			if (node == null || TextBuffer == null) return "";
			return GetNodeSlice(node.ordinal, node.size);
		} // GetNodeText
		
		
		/// <summary>
		/// <p>Locate and return the value of the named child of the node.</p>
		/// </summary>
		/// <param name="node">Parent node
		/// </param>
		/// <param name="name">Name of the child
		/// </param>
		/// <returns>Value of the child, or an empty string
		/// </returns>
		public string FindChildText(XmlNode node, string name)
		{ // FindChildText
			if (node == null || node.childNodes == null) return "";
			// Every child is assumed to be a QualifiedAttribute; the first whose name matches
			// exactly wins.
			for (int index = 0; index < node.childNodes.ItemCount(); index++)
			{
				QualifiedAttribute child = (QualifiedAttribute)node.childNodes.ValueAt(index);
				// Found the child, stop search
				if (child.GetName().Equals(name)) return child.GetValue();
			} // for
			// Didn't find the child
			return "";
		} // FindChildText
		
		
		/// <summary>
		/// <p>Gets the node text, converting code page 1252 characters when <see cref="UseStrictMode" /> is set.</p>
		/// </summary>
		/// <param name="node">Node to read
		/// </param>
		/// <returns>Text of the node
		/// </returns>
		public string GetLatin1Text(XmlNode node)
		{ // GetLatin1Text
			if (UseStrictMode)
			{
				bool found = false;
				int length = node.GetText().Length;
				for (int index = 0; index < length; index++)
				{
					char current = node.GetText()[index];
					// Characters 127 to 159 are the range where code page 1252 and ISO-8859-1
					// differ, so one hit is enough to justify re-decoding.
					if (current >= 127 && current <= 159)
					{
						found = true;
						break;
					} // if
				} // for
				if (found)
				{
					// The text is turned back into its ISO-8859-1 bytes and read again as 1252, so
					// each character in 128 to 159 becomes its 1252 equivalent.
					return System.Text.Encoding.GetEncoding("Windows-1252").GetString(System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(node.GetText()));
				} // if
			} // if
			return node.GetText();
		} // GetLatin1Text
	} // XmlText
} // App.Networking
#pragma warning restore 1591
