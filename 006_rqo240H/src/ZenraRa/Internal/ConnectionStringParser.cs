using System.Data.Common;
using System.Text;

namespace ZenraRa.Internal
{
	/// <summary>One key and its value as parsed from a connection string.</summary>
	internal sealed class KeyedString
	{
		public string Key;
		public string Value;
	}

	/// <summary>
	/// Reads "key=value" pairs separated by ';'. A value may be quoted with ' or " (a doubled quote
	/// stands for one) or braced with {} (a doubled } stands for one); otherwise it runs to the next
	/// ';' and is trimmed. Next() gives null at the end.
	/// </summary>
	internal sealed class ConnectionStringParser
	{
		private readonly string text;
		private int position;

		public ConnectionStringParser(string text)
		{
			this.text = text ?? "";
		}

		public KeyedString Next()
		{
			while (position < text.Length && (text[position] == ';' || char.IsWhiteSpace(text[position])))
			{
				position++;
			}
			if (position >= text.Length)
			{
				return null;
			}
			int equals = text.IndexOf('=', position);
			if (equals == -1)
			{
				throw new System.ArgumentException("Format of the initialization string does not conform to specification starting at index " + position + ".");
			}
			KeyedString pair = new KeyedString();
			pair.Key = text.Substring(position, equals - position).Trim();
			position = equals + 1;
			while (position < text.Length && char.IsWhiteSpace(text[position]) && text[position] != ';')
			{
				position++;
			}
			if (position < text.Length && (text[position] == '\'' || text[position] == '"' || text[position] == '{'))
			{
				char close = text[position] == '{' ? '}' : text[position];
				StringBuilder value = new StringBuilder();
				position++;
				while (true)
				{
					if (position >= text.Length)
					{
						throw new System.ArgumentException("Unterminated quoted value for the key '" + pair.Key + "'.");
					}
					if (text[position] == close)
					{
						if (position + 1 < text.Length && text[position + 1] == close)
						{
							value.Append(close);
							position += 2;
							continue;
						}
						position++;
						break;
					}
					value.Append(text[position++]);
				}
				pair.Value = value.ToString();
				while (position < text.Length && text[position] != ';')
				{
					position++;
				}
			}
			else
			{
				int end = text.IndexOf(';', position);
				if (end == -1)
				{
					end = text.Length;
				}
				pair.Value = text.Substring(position, end - position).Trim();
				position = end;
			}
			return pair;
		}
	}

	/// <summary>Writes "key=value;" pairs, quoting a value where the connection-string rules need it.</summary>
	internal sealed class ConnectionStringBuilder
	{
		private readonly StringBuilder text = new StringBuilder();

		public void AppendKeyValuePair(string key, string value)
		{
			DbConnectionStringBuilder.AppendKeyValuePair(text, key, value ?? "");
		}

		public override string ToString()
		{
			return text.ToString();
		}
	}
}
