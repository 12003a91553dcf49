/*
 * Reads text and names for a parser. ProcessSegments pushes a string one character at a time
 * through Push. ReadValue takes text from Input at the Tail node's position. ParseNode resolves
 * paths through a node tree that starts at Head or Tail. The remaining helpers sort characters
 * into whitespace, name-start and name characters. IsValidName depends on ParseNode, and
 * IsNameChar builds on IsNameStart, so changing the start ranges also changes which characters may
 * appear inside a name.
 */
namespace Hashing
{
	internal sealed partial class TokenReader : ChannelBase
	{
		public void ProcessSegments(string text)
		{
			// The loop bound comes from ChunkWriter.ComputeKey, not text.Length. Each index below
			// that bound is read through GuardedStream.CharAt and pushed in order.
			var length = ChunkWriter.ComputeKey<string>(text, 'Ɠ', 405);
			for (var index = 0; index < length; index += 1)
			{
				this.Push(GuardedStream.CharAt<string>(text, index, 70, 25));
			}
		}

		public void LoadCurrent()
		{
			this.WriteCharacterRun(0);
			this.ResetState();
			var reader = this;
			reader.context.fileName = CbcCipher.DecodeString(1, '\u001C', 1103844205);
			this.HandleException(null);
		}

		public string ReadValue()
		{
			string value;
			// Both Tail and Input must be set, because ExtractText reads Input at the Tail's
			// Offset and Level. If either is missing, a decoded fallback string is returned
			// instead.
			if (this.Tail != null && this.Input != null)
			{
				value = this.ExtractText(this.Tail.Offset, this.Tail.Level);
			}
			else
			{
				value = CbcCipher.DecodeString(5, 'Ü', 1103844201);
			}
			return value;
		}

		public string ExtractText(int start, int length)
		{
			return Transcoder.ReaderSubstring(this.Input, start, length);
		}

		public bool IsValidName(string name)
		{
			if (name == null)
			{
				return false;
			}

			// Two reserved names are rejected before the tree is searched at all.
			if (MessageDecoder.ValuesEqual<string, string>(name, CbcCipher.DecodeString(7, '?', 1103844203), 677, 715) || MessageDecoder.ValuesEqual<string, string>(name, NativeHandle.DecodeString(1883256750, null, 1), 919, 1017))
			{
				return false;
			}

			if (this.Head == null)
			{
				return false;
			}

			return this.ParseNode(name) != null;
		}

		public DocumentNode ParseNode(string path)
		{
			bool absolute = false;
			// A path that begins with the separator is absolute. Its first character is dropped,
			// and the search then starts from Head instead of Tail.
			if (StreamWrapper.StartsWithText<string, string>(path, ErrorMessages.DecodeString(null, 92632472, 6), 947, 'ϓ'))
			{
				absolute = true;
				path = Transcoder.SubstringFrom(path, 1);
			}

			DocumentNode node;
			if (!absolute && this.Tail != null)
			{
				node = this.Tail;
			}
			else
			{
				node = this.Head;
			}

			var parser = new HostNameParser(path, ErrorMessages.DecodeString(null, 92632472, 6));
			// With no path left to read, or no start node, the start node itself is returned,
			// which may be null.
			if (parser.HasRemaining() && node != null)
			{
				node = (DocumentNode)node.ParseChild(parser, absolute);
			}

			return node;
		}

		protected internal bool IsWhitespace(char c)
		{
			bool result;
			// Every character listed in startChars also counts as whitespace, in addition to
			// space, tab, newline, carriage return and form feed.
			if (c != ' ' && c != '\t' && (c != '\n' && c != '\r' && c != '\f' && NativeImports.IndexOf<string>(this.startChars, c, 856, 834) == -1))
			{
				result = false;
			}
			else
			{
				result = true;
			}

			return result;
		}

		protected internal bool IsNameChar(char c)
		{
			bool result;
			// The characters in baseUri are also accepted inside names.
			if (!this.IsNameStart(c) && c != '-' && c != '.' && (c < '0' || c > '9') && c != '\u00b7' && (c < '\u0300' || c > '\u036f') && (c < '\u203f' || c > '\u2040') && NativeImports.IndexOf<string>(this.baseUri, c, 491, 497) == -1)
			{
				result = false;
			}
			else
			{
				result = true;
			}

			return result;
		}

		protected internal bool IsNameStart(char c)
		{
			bool result;
			if (c == ':' || (c >= 'A' && c <= 'Z') || c == '_' || (c >= 'a' && c <= 'z')
				|| (c >= '\u00c0' && c <= '\u00d6') || (c >= '\u00d8' && c <= '\u00f6') || (c >= '\u00f8' && c <= '\u02ff')
				|| (c >= '\u0370' && c <= '\u037d') || (c >= '\u037f' && c <= '\u1fff') || (c >= '\u200c' && c <= '\u200d')
				|| (c >= '\u2070' && c <= '\u218f') || (c >= '\u2c00' && c <= '\u2fef') || (c >= '\u3001' && c <= '\ud7ff')
				|| (c >= '\uf900' && c <= '\ufdcf') || (c >= '\ufdf0' && c <= '\ufffd'))
			{
				result = true;
			}
			else if (Compressed)
			{
				result = c >= '0' && c <= '9';
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns true for any builder, including null, without looking at it.
		/// </summary>
		private bool CheckState(TextBuilder builder)
		{
			var result = true;
			return result;
		}

		private void WriteChar(char c)
		{
			this.attributeBuffer.Append(c);
		}

		private void WriteText(string text)
		{
			this.attributeBuffer.Append(text);
		}
	}
}
