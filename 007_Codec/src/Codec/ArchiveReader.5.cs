/*
 * Conversion steps for the archive reader, each of which drains InputStream, transforms the bytes
 * and writes the result to OutputStream. Two methods decode the whole input to a string. One turns
 * character references back into characters, and the other escapes characters as references. The
 * other two copy the whole input while re-encoding it between two encodings. Every read loop
 * buffers chunks in a ByteStream and calls CopyChunks after each read, so output is written only
 * after the input is exhausted.
 */
namespace Codec
{
	internal sealed partial class ArchiveReader : SocketClient
	{
		private void ConvertTagsAndEntities()
		{
			ByteStream buffer = new ByteStream();
			byte[] chunk = new byte[1000];
			int count;
			// Reading stops only when Read returns -1. Every chunk is buffered before any
			// decoding, so a multi-byte character is never split between chunks.
			while ((count = this.InputStream.Read(chunk)) != -1)
			{
				this.CopyChunks();
				buffer.WriteSegment(chunk, 0, count);
			}
			string text = ByteEncoder.GetString(buffer.ToArray());
			TextBuilder result = new TextBuilder();
			TextBuilder entity = new TextBuilder();
			// An ampersand sets inEntity, and the characters up to the next semicolon collect in
			// entity instead of result.
			bool inEntity = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (!inEntity)
				{
					if (c == '&')
					{
						inEntity = true;
					}
					else
					{
						result.Append(c);
					}
					continue;
				}
				if (c != ';')
				{
					entity.Append(c);
					continue;
				}
				string name = entity.ToString();
				// When the name passes this match, the text after its first character is parsed as
				// an integer and appended as the string for that code point.
				if (ControlUtilities.TextMatches<string, string>(name, ArgumentErrors.DecodeString(null, 3, 1955132041, 'è'), 718, 'ʅ'))
				{
					int code = TeaAlgorithm.ParseIntegerValue<string>(ByteEncoder.Substring(name, 1), 405, 399);
					result.Append(CodePointToString(code));
				}
				else if (ByteEncoder.TextEquals(name, ResourceLoader.DecryptString(0, null, 20, 813307828)))
				{
					result.Append('<');
				}
				else if (ByteEncoder.TextEquals(name, StringFactory.DecodeString(3, 766307610, null)))
				{
					result.Append('>');
				}
				else if (ByteEncoder.TextEquals(name, ErrorMessages.DecodeString('#', 5, 2043366750, 6)))
				{
					result.Append('\'');
				}
				else if (ByteEncoder.TextEquals(name, StringHelper.DecodeString(695702965, 13, 'x', 2)))
				{
					result.Append('"');
				}
				else if (ByteEncoder.TextEquals(name, ChunkWriter.DecodeString(3L, 85629412, 3, 3)))
				{
					result.Append('&');
				}
				else if (ByteEncoder.TextEquals(name, StringFactory.DecodeString(2, 766307611, null)))
				{
					result.Append('>');
				}
				// Reached after every semicolon. A name that matches no branch is dropped together
				// with its ampersand and semicolon.
				inEntity = false;
				entity.SetLength(0);
			}
			// A trailing '&' with no closing ';' is kept together with the collected text.
			if (inEntity)
			{
				result.Append('&');
				result.Append(entity.ToString());
			}
			this.OutputStream.Write(TextHelper.GetBytes(result.ToString()));
		}

		private void ConvertCharacters()
		{
			ByteStream buffer = new ByteStream();
			byte[] chunk = new byte[1000];
			int count;
			while ((count = this.InputStream.Read(chunk)) != -1)
			{
				this.CopyChunks();
				buffer.WriteSegment(chunk, 0, count);
			}
			string text = TextHelper.GetString(buffer.ToArray());
			// A null decode returns without writing anything to OutputStream.
			if (text == null)
			{
				return;
			}
			TextBuilder result = new TextBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				// Every non-ASCII character is written through a format string with its numeric
				// value instead of being copied.
				if (c > '\x7f')
				{
					// Only characters from 0x100 up that have a following character are checked
					// for a surrogate pair. Characters 0x80 to 0xFF, and a final character, take
					// the other branches.
					if (c >= '\x0100' && i < text.Length - 1)
					{
						char next = text[i + 1];
						if (ValidationHelper.IsSurrogatePairAt(c, next, 574, 'ȗ'))
						{
							// A high/low pair is formatted as one combined code point, and i++
							// skips the low half so it is not formatted a second time.
							result.Append(GenericFormatter.Format<object, object, object>(ErrorMessages.DecodeString('\u007F', 2, 2043366723, 0), CompareChars(c, next), StringFactory.DecodeString(2, 766307600, null), '\u0090', 'Ø'));
							i++;
						}
						else
						{
							result.Append(GenericFormatter.Format<object, object, object>(ErrorMessages.DecodeString('¨', 7, 2043366720, 3), (int)c, StringFactory.DecodeString(6, 766307604, null), 'ƅ', 'Ǎ'));
						}
					}
					else
					{
						result.Append(GenericFormatter.Format<object, object, object>(ErrorMessages.DecodeString('ª', 12, 2043366723, 0), (int)c, StringFactory.DecodeString(6, 766307604, null), 'æ', '®'));
					}
					continue;
				}
				// Tab, newline and carriage return are the control characters passed through
				// unchanged, ahead of the switch.
				if (c == '\t' || c == '\n' || c == '\r')
				{
					result.Append(c);
					continue;
				}
				// The five markup characters are replaced by decoded strings, and every other
				// ASCII character is copied as is.
				switch (c)
				{
				case '"':
					result.Append(HostResolver.DecodeString(typeof(Sha1Digest), 1792543376, 2, null));
					break;
				case '&':
					result.Append(HostResolver.DecodeString(typeof(HostDataReader), 1792543407, 6, null));
					break;
				case '\'':
					result.Append(HostResolver.DecodeString(typeof(EntityTypeC), 1792543384, 3, null));
					break;
				case '<':
					result.Append(HostResolver.DecodeString(typeof(PointerHelper), 1792543372, 5, null));
					break;
				case '>':
					result.Append(HostResolver.DecodeString(typeof(Factor), 1792543360, 2, null));
					break;
				default:
					result.Append(c);
					break;
				}
			}
			this.OutputStream.Write(ByteEncoder.GetBytes(result.ToString()));
		}

		/// <summary>
		/// Combines the high and low surrogate found in ConvertCharacters into a single code point.
		/// </summary>
		private static int CompareChars(char high, char low)
		{
			return ItemList.ToCodePoint(high, low, 989, 'ά');
		}

		private static string CodePointToString(int code)
		{
			return ControlUtilities.CodePointToString(code, 'ͼ', 'ͤ') as string;
		}

		private byte[] ReadWholeInput()
		{
			ByteStream buffer = new ByteStream();
			byte[] array = new byte[2048];
			int count;
			// Unlike the character methods, this loop stops on any count of zero or less.
			while ((count = this.InputStream.Read(array, 0, array.Length)) > 0)
			{
				this.CopyChunks();
				buffer.WriteSegment(array, 0, count);
			}
			return buffer.ToArray();
		}

		/// <summary>
		/// Collects the whole input before converting, so a multi-byte character split across a
		/// 2048-byte read boundary converts intact.
		/// </summary>
		private void CopyWithEncoding()
		{
			byte[] whole = this.ReadWholeInput();
			// Empty input writes nothing to OutputStream.
			if (whole.Length > 0)
			{
				// Converts from the TextEncodingHelper encoding to the ByteEncoder one.
				// CopyWithDecoding uses the same pair in the opposite order.
				byte[] array2 = (byte[])ValueCodec.ConvertEncoding(TextEncodingHelper.GetEncoding(893, 775), ByteEncoder.GetEncoding(), whole, 0, whole.Length, 565, 561);
				this.OutputStream.Write(array2, 0, array2.Length);
			}
		}

		/// <summary>
		/// The reverse direction of the encoding copy, with the same whole-input conversion.
		/// </summary>
		private void CopyWithDecoding()
		{
			byte[] whole = this.ReadWholeInput();
			if (whole.Length > 0)
			{
				byte[] array2 = (byte[])ValueCodec.ConvertEncoding(ByteEncoder.GetEncoding(), TextEncodingHelper.GetEncoding(772, 894), whole, 0, whole.Length, 661, 657);
				this.OutputStream.Write(array2, 0, array2.Length);
			}
		}
	}
}
