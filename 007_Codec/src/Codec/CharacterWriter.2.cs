/*
 * Feeds text one character at a time into a parser and holds that parser's state: a header buffer,
 * lists of errors and attributes, a node chain with a current parent node, and an optional capture
 * buffer. Reset runs EmitValue before Initialize clears that state. FindNode resolves paths
 * against the chain, and IsUniqueName builds on it. The character-class helpers test fixed Unicode
 * ranges plus extra character strings held in fields.
 */
using System;
using System.Collections;

namespace Codec
{
	internal sealed partial class CharacterWriter : TextBufferBase
	{
		/// <summary>
		///   Resets the parser state and clears all buffers and lists.
		/// </summary>
		private void Initialize()
		{
			state2.Position = 0;
			state2.Delimiter = ' ';
			state2.Quote = ' ';
			atEnd = false;
			state2.HeaderBuffer.SetCapacity(0);
			state2.BodyBuffer.SetCapacity(0);
			attributeTable.SetCapacity(0);
			buffer2.SetCapacity(0);
			state2.ServerName = CertificateSaveDialog.Ⴅ(9, 1902181544, 5);
			state2.Prefix = CertificateSaveDialog.Ⴅ(22, 1902181548, 1);
			state2.Timeout = 0;
			depth = 0;
			NativeHandle.ClearList<ArrayList>(Entities, 988, 974);
			NativeHandle.ClearList<ArrayList>(Entries, 446, 428);
			Chain = null;
			ParentNode = null;
			NativeHandle.ClearList<ArrayList>(Errors, 492, 510);
			NativeHandle.ClearList<ArrayList>(Attributes, 145, 131);
			Pending = state2.Reader;
			// Buffer is null whenever buffering is off, so it is only emptied when present.
			if (Buffer != null)
			{
				Buffer.SetCapacity(0);
			}
			if (state2.TrailerBuffer != null)
			{
				state2.TrailerBuffer.SetCapacity(0);
			}
			this.SetText(LoginInfo.DecodeString(1162234310, 7, 'ÿ'));
		}

		public void WriteText(string text)
		{
			ParseString(text);
		}

		public void Restart()
		{
			Reset();
		}

		public void EnableBuffering(bool enabled)
		{
			// Turning buffering on always replaces any earlier builder with a new one, so text
			// captured before is dropped. Turning it off makes ReadValue return its fallback
			// string.
			Buffer = enabled ? new TextBuilder(65536) : null;
		}

		public bool IsBuffering()
		{
			return Buffer != null;
		}

		internal void AddError(string type, string description, string source, string detail)
		{
			RegexSearcher.AddItem<object, ArrayList>(Errors, new ConnectionInfo(type, description, source, detail), 'ύ', 920);
		}

		public int GetAttributeCount()
		{
			return Attributes.ElementCount();
		}

		public void SetPreserveWhitespace(bool value)
		{
			isDirty = value;
			// Only true sets IsSecure. Passing false afterwards leaves it set, and Initialize does
			// not clear it either.
			if (value)
			{
				state2.IsSecure = true;
			}
		}

		/// <summary>
		///   Feeds every character of the given text into the parser.
		/// </summary>
		public void ParseString(string text)
		{
			int length = TextFileWriter.MeasureLength<string>(text, 5, 88);
			for (int i = 0; i < length; i++)
			{
				// Each character is passed to ႠႷ in order, from index 0 up to the measured length.
				ႠႷ(SlotPair.ReadChar<string>(text, i, '\u0337', '\u0300'));
			}
		}

		public void Reset()
		{
			// EmitValue runs while the buffers, lists and nodes from the previous parse still
			// exist, because Initialize clears them next.
			EmitValue(0);
			Initialize();
			// Message is set after Initialize because Initialize does not touch it.
			state2.Message = CertificateSaveDialog.Ⴅ(18, 1902181546, 7);
			this.CaptureError(null);
		}

		public string ReadValue()
		{
			// Text is returned only when there is a current parent node and buffering is on. The
			// node's columnNumber is the start and its childCount is the length.
			if (ParentNode != null && Buffer != null)
			{
				return GetBufferedString(ParentNode.columnNumber, ParentNode.childCount);
			}
			return CertificateSaveDialog.Ⴅ(31, 1902181550, 3);
		}

		public string GetBufferedString(int start, int length)
		{
			return ByteCopier.ႰႰ(Buffer, start, length);
		}

		public bool IsUniqueName(string name)
		{
			// A null name is rejected before any lookup is made.
			if (name == null
				|| nsoftware.core.AboutBox.Ⴓ<string, string>(name, CertificateSaveDialog.Ⴅ(3, 1902181544, 5), '\u0338', 818)
				|| nsoftware.core.AboutBox.Ⴓ<string, string>(name, ErrorFormatter.Ⴅ(name, 915542215, 6), '\u034F', 837))
			{
				return false;
			}
			if (Chain == null)
			{
				return false;
			}
			return FindNode(name) != null;
		}

		/// <summary>
		///   Resolves a node path, either from the root or from the current parent node.
		/// </summary>
		public TreeNode FindNode(string path)
		{
			bool absolute = false;
			// When the prefix check passes, the first character is stripped and the lookup starts
			// from Chain instead of ParentNode.
			if (CipherConfigurator.Ⴓ<string, string>(path, StringTables.DecodeString(10L, 1978554294, 6, 4), 485, 'ǯ'))
			{
				absolute = true;
				path = ByteCopier.ႤႥ(path, 1);
			}
			TreeNode current;
			if (!absolute && ParentNode != null)
			{
				current = ParentNode;
			}
			else
			{
				current = Chain;
			}
			ConnectionSettings tokens = new ConnectionSettings(path, StringTables.DecodeString(8L, 1978554292, 7, 6));
			// If the path yields no tokens, the start node itself is returned. If there is no
			// start node, the result is null.
			if (tokens.MoveNext() && current != null)
			{
				current = current.SelectNode(tokens, absolute);
			}
			return current;
		}

		protected internal bool IsWhitespace(char c)
		{
			return c == ' '
				|| c == '\t'
				|| c == '\n'
				|| c == '\r'
				|| c == '\f'
				|| EntryFactory.IndexOfChar<string>(nameChars, c, 'ϕ', 952) != -1;
		}

		protected internal bool IsNameChar(char c)
		{
			// This extends the name-start set with '-', '.', digits, 183, combining marks 768–879
			// and 8255–8256. So '5' is always a name character.
			return IsNameStartChar(c)
				|| c == '-'
				|| c == '.'
				|| (c >= '0' && c <= '9')
				|| c == 183
				|| (c >= 768 && c <= 879)
				|| (c >= 8255 && c <= 8256)
				|| EntryFactory.IndexOfChar<string>(nameStartChars, c, 'Ȳ', 607) != -1;
		}

		protected internal bool IsNameStartChar(char c)
		{
			// The ranges skip 215 and 247. For example, 233 falls in 216–246 and is accepted,
			// while 215 is rejected.
			if (c == ':'
				|| (c >= 'A' && c <= 'Z')
				|| c == '_'
				|| (c >= 'a' && c <= 'z')
				|| (c >= 192 && c <= 214)
				|| (c >= 216 && c <= 246)
				|| (c >= 248 && c <= 767)
				|| (c >= 880 && c <= 893)
				|| (c >= 895 && c <= 8191)
				|| (c >= 8204 && c <= 8205)
				|| (c >= 8304 && c <= 8591)
				|| (c >= 11264 && c <= 12271)
				|| (c >= 12289 && c <= 55295)
				|| (c >= 63744 && c <= 64975)
				|| (c >= 65008 && c <= 65533))
			{
				return true;
			}
			// Digits count as start characters only while state2.IsDisposed is true.
			return state2.IsDisposed && c >= '0' && c <= '9';
		}

		private bool AcceptBuffer(TextBuilder builder)
		{
			bool accepted = true;
			return accepted;
		}

		private void AppendChar(char c)
		{
			// Both append helpers write to HeaderBuffer, which Initialize empties.
			this.state2.HeaderBuffer.AppendChar(c);
		}

		private void AppendString(string text)
		{
			this.state2.HeaderBuffer.AppendText(text);
		}
	}
}
