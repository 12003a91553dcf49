namespace System.Data.Common
{
	internal enum TokenKind { Word, Quoted, String, Number, Symbol, Parameter, EndOfInput }

	/// <summary>One token of SQL text: its kind and its text (quotes removed).</summary>
	internal class Token
	{
		public Token(TokenKind kind, string text) { Kind = kind; Text = text; }
		public TokenKind Kind;
		public string Text;
		public int Start;

		/// <summary>True for a word or symbol equal to the text, ignoring case.</summary>
		public bool Is(string text)
		{
			return (Kind == TokenKind.Word || Kind == TokenKind.Symbol) && string.Equals(Text, text, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>Reads SQL text as tokens: words, [quoted] or "quoted" names, 'strings', numbers, ? and symbols.</summary>
	internal class Parser
	{
		private readonly string text;
		private int pos;
		private Token next;

		public Parser(string text) { this.text = text ?? ""; }

		public bool IsAtEnd() { return PeekToken().Kind == TokenKind.EndOfInput; }

		public Token PeekToken()
		{
			if (next == null) { next = Read(); next.Start = tokenStart; }
			return next;
		}

		public string Source { get { return text; } }
		private int tokenStart;

		public Token NextToken()
		{
			Token t = PeekToken();
			next = null;
			return t;
		}

		public Token Expect(string text)
		{
			Token t = NextToken();
			if (!t.Is(text)) throw Error("Expected '" + text + "' but found '" + t.Text + "'.");
			return t;
		}

		public Exception Error(string message) { return new FormatException("Malformed SQL statement: " + message); }

		private Token Read()
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
			tokenStart = pos;
			if (pos >= text.Length) return new Token(TokenKind.EndOfInput, "");
			char c = text[pos];
			int start = pos;
			if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
			{
				while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '@' || text[pos] == '#' || text[pos] == '$')) pos++;
				return new Token(TokenKind.Word, text.Substring(start, pos - start));
			}
			if (char.IsDigit(c) || (c == '.' && pos + 1 < text.Length && char.IsDigit(text[pos + 1])))
			{
				while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
				return new Token(TokenKind.Number, text.Substring(start, pos - start));
			}
			if (c == '\'' || c == '"' || c == '[' || c == '`')
			{
				char close = c == '[' ? ']' : c;
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				pos++;
				while (true)
				{
					if (pos >= text.Length) throw Error("Unclosed quote.");
					if (text[pos] == close)
					{
						if (pos + 1 < text.Length && text[pos + 1] == close) { sb.Append(close); pos += 2; continue; }
						pos++;
						break;
					}
					sb.Append(text[pos++]);
				}
				return new Token(c == '\'' ? TokenKind.String : TokenKind.Quoted, sb.ToString());
			}
			if (c == '?') { pos++; return new Token(TokenKind.Parameter, "?"); }
			if (pos + 1 < text.Length)
			{
				string two = text.Substring(pos, 2);
				if (two == "<=" || two == ">=" || two == "<>" || two == "!=") { pos += 2; return new Token(TokenKind.Symbol, two); }
			}
			pos++;
			return new Token(TokenKind.Symbol, c.ToString());
		}
	}
}
