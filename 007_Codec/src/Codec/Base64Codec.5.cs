/*
 * Converts the worker's input stream to the shared output in four ways. Two methods read the whole
 * input into memory and rewrite character entities: one expands "&name;" sequences into
 * characters, the other replaces characters with entity text. The other two stream 2048-byte
 * blocks and re-encode each block from one encoding to another as it is read. Every read loop
 * calls WriteWithProgress once per chunk before handling it, and the entity methods write only
 * after all input is processed.
 */
using System.Text;

namespace Codec
{
	internal sealed partial class Base64Codec : WorkerTask
	{
		private void DecodeEntities()
		{
			// The whole input is buffered first, so an entity split across two 1000-byte reads is
			// still seen whole; reading stops when ReadInto returns -1.
			ByteBuffer collected = new ByteBuffer();
			byte[] chunk = new byte[1000];
			int read;
			while ((read = InputStream.ReadInto(chunk)) != -1)
			{
				WriteWithProgress();
				collected.Append(chunk, 0, read);
			}

			string text = StringOps.BytesToString(collected.ToArray());
			TextBuilder result = new TextBuilder();
			TextBuilder entity = new TextBuilder();
			// Outside an entity, characters are copied as they are; after '&', characters go into
			// entity until a ';' ends the name.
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
						result.AppendChar(c);
					}
					continue;
				}

				if (c != ';')
				{
					entity.AppendChar(c);
					continue;
				}

				string name = entity.ToString();
				// A name with the checked prefix is numeric: the text after its first character is
				// parsed as an integer code point and appended as that character.
				if (CipherConfigurator.StartsWith(name, LoginInfo.DecodeString(1162233740, 1, 'M'), 432, 'ƺ'))
				{
					int codePoint = ValueConverter.ParseInt(StringOps.Substring(name, 1), 836, 'ͷ');
					result.AppendText(CodePointToString(codePoint));
				}
				else if (StringOps.AreEqual(name, ErrorText.DecodeString(null, 8, 'ê', 1841367911)))
				{
					result.AppendChar('<');
				}
				else if (StringOps.AreEqual(name, CertificateTransform.DecodeString(699239378, null, 0, 8)))
				{
					result.AppendChar('>');
				}
				else if (StringOps.AreEqual(name, Checker.DecodeString(null, 915544235, 1)))
				{
					result.AppendChar('\'');
				}
				else if (StringOps.AreEqual(name, StringTables.DecodeString(11L, 1978553434, 15, 1)))
				{
					result.AppendChar('"');
				}
				else if (StringOps.AreEqual(name, StringDecoder.DecryptString(null, 1, 1527742175)))
				{
					result.AppendChar('&');
				}
				else if (StringOps.AreEqual(name, CertificateTransform.DecodeString(699239378, null, 26, 8)))
				{
					result.AppendChar('>');
				}

				// The state resets after every ';', matched or not, so a name that matches no
				// branch produces no output.
				inEntity = false;
				entity.SetCapacity(0);
			}

			if (entity.Capacity > 0)
			{
				result.AppendText(entity.ToString());
			}
			output.WriteBytes(ConfigStore.StringToBytes(result.ToString()));
		}

		private void EncodeEntities()
		{
			ByteBuffer collected = new ByteBuffer();
			byte[] chunk = new byte[1000];
			int read;
			while ((read = InputStream.ReadInto(chunk)) != -1)
			{
				WriteWithProgress();
				collected.Append(chunk, 0, read);
			}

			string text = ConfigStore.BytesToString(collected.ToArray());
			// A null result from the conversion ends the method without writing any output.
			if (text == null)
			{
				return;
			}

			TextBuilder result = new TextBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c <= 127)
				{
					// Only tab, newline and carriage return take the early path. Every other ASCII
					// character goes through the switch, where five markup characters become
					// entity text and the rest are copied.
					bool escapable = c >= ' ' || (c != '\t' && c != '\n' && c != '\r');
					if (!escapable)
					{
						result.AppendChar(c);
						continue;
					}

					switch (c)
					{
						case '"':
							result.AppendText(StringTables.DecodeString(4L, 1978553434, 10, 6));
							break;
						case '&':
							result.AppendText(StringTables.DecodeString(5L, 1978553401, 9, 5));
							break;
						case '\'':
							result.AppendText(StringTables.DecodeString(1L, 1978553391, 14, 1));
							break;
						case '<':
							result.AppendText(StringTables.DecodeString(3L, 1978553398, 10, 3));
							break;
						case '>':
							result.AppendText(StringTables.DecodeString(3L, 1978553378, 6, 7));
							break;
						default:
							result.AppendChar(c);
							break;
					}
				}
				else if (c >= 256 && i < text.Length - 1)
				{
					// A character from 256 up that has a following character is checked as a pair.
					// A valid pair is written as one combined code point, and i++ skips its second
					// half.
					char next = text[i + 1];
					if (TabDecoder.IsPairValid(c, next, 36, 'g'))
					{
						result.AppendText(string.Concat(
							NativeStrings.DecodeString(5, 818729771, typeof(ReadOnlyWriter)),
							CombineChars(c, next),
							TripleDesTransform.DecodeString(null, 424075796, 1, typeof(MultiplierBase))));
						i++;
					}
					else
					{
						result.AppendText(string.Concat(
							NativeStrings.DecodeString(7, 818729769, typeof(NativeMethods.NativeData)),
							(int)c,
							TripleDesTransform.DecodeString(null, 424075796, 1, typeof(EncodingData))));
					}
				}
				else
				{
					// Characters 128 to 255, and a character of 256 or above in the last position,
					// are written as their numeric value between two decoded pieces.
					result.AppendText(string.Concat(
						NativeStrings.DecodeString(0, 818729774, typeof(XteaDecryptor2)),
						(int)c,
						TripleDesTransform.DecodeString(null, 424075797, 0, typeof(nsoftware.ZenviRio.QBConnectorServer))));
				}
			}

			output.WriteBytes(StringOps.StringToBytes(result.ToString()));
		}

		private static int CombineChars(char high, char low)
		{
			return XteaCompatAlgorithm.ConvertToCodePoint(high, low, 991, 947);
		}

		private static string CodePointToString(int codePoint)
		{
			return Resources2.CodePointToString(codePoint, 'ŵ', 'ĉ');
		}

		private void CopyStream()
		{
			byte[] buffer = new byte[2048];
			int count;
			while ((count = InputStream.ReadBlock(buffer, 0, buffer.Length)) > 0)
			{
				WriteWithProgress();
				// Each block is converted on its own to the default encoding; the loop ends when
				// ReadBlock returns 0 or less.
				byte[] converted = Encoding.Convert(EncodingProvider.GetEncoding('ȟ', 583), StringOps.GetDefaultEncoding(), buffer, 0, count);
				output.WriteBytesRange(converted, 0, converted.Length);
			}
		}

		private void CopyStreamAsText()
		{
			byte[] buffer = new byte[2048];
			int count;
			Encoding target = EncodingProvider.GetEncoding('l', 52);
			// The stateful Decoder holds bytes of a character that is split across blocks until
			// the next block completes it.
			Decoder decoder = StringOps.GetDefaultEncoding().GetDecoder();
			while ((count = InputStream.ReadBlock(buffer, 0, buffer.Length)) > 0)
			{
				WriteWithProgress();
				char[] chars = new char[decoder.GetCharCount(buffer, 0, count)];
				decoder.GetChars(buffer, 0, count, chars, 0);
				byte[] converted = target.GetBytes(chars);
				output.WriteBytesRange(converted, 0, converted.Length);
			}
			// This flush call passes no bytes and releases whatever the decoder still holds, so a
			// trailing partial sequence is written out rather than dropped.
			char[] tail = new char[decoder.GetCharCount(buffer, 0, 0, true)];
			decoder.GetChars(buffer, 0, 0, tail, 0, true);
			if (tail.Length > 0)
			{
				byte[] rest = target.GetBytes(tail);
				output.WriteBytesRange(rest, 0, rest.Length);
			}
		}
	}
}
