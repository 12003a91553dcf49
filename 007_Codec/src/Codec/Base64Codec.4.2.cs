/*
 * Transforms the whole source stream into output in one of several ways, each a parameterless
 * method sharing the class's source and output fields. EscapeMarkup and EscapeText first read all
 * input into memory, then walk the text character by character. EscapeMarkup turns &name;
 * sequences back into characters. EscapeText replaces markup characters, tab, line feed, carriage
 * return and characters above 127 with substitute text. CopyStream and CopyRemaining instead
 * stream chunk by chunk, re-encoding bytes between two encodings in opposite directions through
 * CopyConverted, and every read loop calls ႣႷ() before handling a chunk.
 */
namespace Codec
{
	using System.Text;

	internal sealed partial class Base64Codec : ProtocolClient
	{
		void EscapeMarkup()
		{
			BufferWriter data = new BufferWriter();
			byte[] buffer = new byte[1000];
			int read;
			// Reads until ReadBuffer returns -1, so a zero-length read keeps the loop going. The
			// whole input is collected before decoding, which keeps multi-byte characters split
			// across reads intact.
			while ((read = source.ReadBuffer(buffer)) != -1)
			{
				ႣႷ();
				data.Append(buffer, 0, read);
			}

			string text = CodecHelper.DecodeBytes(data.ToArray());
			ComparisonHelper result = new ComparisonHelper();
			ComparisonHelper entity = new ComparisonHelper();
			// True between an '&' and the next ';'. While it is set, characters go into entity
			// instead of result.
			bool insideEntity = false;

			for (int i = 0; i < SignedDataReader.ComputeHash<string>(text, 878, 775); ++i)
			{
				char c = CharMatcher.Ⴍ<string>(text, i, 898, 951);

				if (insideEntity)
				{
					if (c == ';')
					{
						string name = entity.ႭႭ();

						if (ItemReader.Ⴗ<string, string>(name, FormatTable.Ⴅ(typeof(Platform.ႤႨ), 732810688, 2, '\u008D'), 353, 341))
						{
							// The name minus its first character is parsed into a number, and
							// LookupEntity turns that number into the text that is appended.
							int code = ByteArrayStream.Ⴃ<string>(CodecHelper.SubstringFrom(name, 1), 'Ɣ', 'ǰ');
							result.ႨႥ(LookupEntity(code));
						}
						else if (CodecHelper.EqualsIgnoreCase(name, ErrorFactory.Ⴅ(3, 1004558103, typeof(Formatter.au))))
							result.ႨႥ('<');
						else if (CodecHelper.EqualsIgnoreCase(name, ListHandle.ႭႷ(10, 415822667, 2, typeof(ႤႰႷ))))
							result.ႨႥ('\'');
						else if (CodecHelper.EqualsIgnoreCase(name, ByteArrayStream.Ⴀ(1654762634, null, 2)))
							result.ႨႥ('"');
						else if (CodecHelper.EqualsIgnoreCase(name, global::Codec.Config.Ⴃ(1542654249, null, 0, typeof(EncodedText))))
							result.ႨႥ('&');
						else if (CodecHelper.EqualsIgnoreCase(name, Labels2.Ⴍ(null, 806255607, 1, null)))
							result.ႨႥ('>');
						else if (CodecHelper.EqualsIgnoreCase(name, Labels2.Ⴍ(null, 806255605, 3, null)))
							result.ႨႥ('>');
						else
						{
							// An unrecognized name is written back with its '&' and ';', so
							// unknown entities pass through unchanged.
							result.ႨႥ('&');
							if (entity.ႭႣ() > 0)
								result.ႨႥ(entity.ႭႭ());
							result.ႨႥ(';');
						}

						insideEntity = false;
						entity.ႨႠ(0);
					}
					else
						entity.ႨႥ(c);
				}
				else if (c == '&')
					insideEntity = true;
				else
					result.ႨႥ(c);
			}

			output.Write(kc.ႳႣ(result.ႭႭ()));
		}

		void EscapeText()
		{
			BufferWriter data = new BufferWriter();
			byte[] buffer = new byte[1000];
			int read;
			while ((read = source.ReadBuffer(buffer)) != -1)
			{
				ႣႷ();
				data.Append(buffer, 0, read);
			}

			// If the conversion does not yield a string, nothing is written to output.
			string text = kc.ႳႷ(data.ToArray()) as string;

			if (text == null)
				return;

			ComparisonHelper sb = new ComparisonHelper(SignedDataReader.ComputeHash<string>(text, 29, 116));

			for (int i = 0; i < text.Length; ++i)
			{
				char c = CharMatcher.Ⴍ<string>(text, i, 252, 201);

				if (c > 127)
				{
					// Codes 128 to 255, and a character with no readable partner after it, are
					// written from their own code alone. Higher characters check the following
					// character as a possible pair.
					if (c < 0x100 || i >= SignedDataReader.ComputeHash<string>(text, 76, 37) - 1)
						sb.ႨႥ(WrapRequest.Ⴗ<object, object, object>(Resources.Ⴓ(1631144017, null, 2), (int)c, nsoftware.ZenviRio.UIBinder.Ⴓ(1397093310, typeof(KeyedHashVariant3), 0), 68, 118));
					else
					{
						char next = CharMatcher.Ⴍ<string>(text, i + 1, 578, 631);

						if (Labels2.ႤႭ(c, next, 357, 'ā'))
						{
							sb.ႨႥ(WrapRequest.Ⴗ<object, object, object>(Resources.Ⴓ(1631144017, null, 2), GetCharCode(c, next), nsoftware.ZenviRio.UIBinder.Ⴓ(1397093305, typeof(nsoftware.ZenviRio.ConnectorUI), 7), 287, 301));
							// The second character of the pair is already part of the combined
							// code, so it is skipped.
							++i;
						}
						else
							sb.ႨႥ(WrapRequest.Ⴗ<object, object, object>(Resources.Ⴓ(1631144021, null, 6), (int)c, nsoftware.ZenviRio.UIBinder.Ⴓ(1397093304, typeof(RandomFillException), 6), 729, 747));
					}
				}
				else if (c == '\t' || c == '\n' || c == '\r')
				{
					// Tab, line feed and carriage return use the same code-based form as an
					// unpaired character above 255.
					sb.ႨႥ(WrapRequest.Ⴗ<object, object, object>(Resources.Ⴓ(1631144021, null, 6), (int)c, nsoftware.ZenviRio.UIBinder.Ⴓ(1397093304, typeof(RandomFillException), 6), 729, 747));
				}
				else
				{
					// The five markup characters are replaced with substitute text, and every
					// other character below 128 is copied as is.
					switch (c)
					{
						case '<':
							sb.ႨႥ(ByteArrayStream.Ⴀ(1654762629, null, 4));
							break;
						case '>':
							sb.ႨႥ(ByteArrayStream.Ⴀ(1654762687, null, 5));
							break;
						case '&':
							sb.ႨႥ(ByteArrayStream.Ⴀ(1654762679, null, 4));
							break;
						case '"':
							sb.ႨႥ(ByteArrayStream.Ⴀ(1654762664, null, 2));
							break;
						case '\'':
							sb.ႨႥ(ByteArrayStream.Ⴀ(1654762665, null, 8));
							break;
						default:
							sb.ႨႥ(c);
							break;
					}
				}
			}

			output.Write(CodecHelper.StringToBytes(sb.ႭႭ()));
		}

		private static int GetCharCode(char high, char low)
		{
			char a = high;
			char b = low;
			int c = ႤႥႨ.Ⴀ(a, b, 661, '\u02ba');
			int endian = c;

			return endian;
		}

		private static string LookupEntity(int num)
		{
			object ans;
			ans = ResourceRecord.CodePointToString(num, 831, '͔');
			// A result that is not a string comes back as null.
			return ans as string;
		}

		void CopyStream()
		{
			// Re-encodes from the culture-based encoding into CodecHelper's encoding.
			// CopyRemaining does the reverse.
			CopyConverted(CultureEncodingHelper.GetEncoding('ˁ', 693), CodecHelper.GetEncoding());
		}

		void CopyRemaining()
		{
			CopyConverted(CodecHelper.GetEncoding(), CultureEncodingHelper.GetEncoding('ƴ', 448));
		}

		void CopyConverted(Encoding from, Encoding to)
		{
			byte[] buffer = new byte[2048];
			int read;
			Decoder decoder = from.GetDecoder();
			// Unlike the escape methods, this loop stops when Read returns 0 or less and writes
			// each chunk as soon as it is read.
			while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
			{
				ႣႷ();
				// Each chunk is decoded with state kept between chunks, so a character split
				// across two reads is converted whole.
				char[] chars = new char[decoder.GetCharCount(buffer, 0, read)];
				int count = decoder.GetChars(buffer, 0, read, chars, 0);
				byte[] b = to.GetBytes(chars, 0, count);
				output.Write(b, 0, b.Length);
			}
			// A final call with flush set drains bytes the decoder still holds at end of input,
			// such as an incomplete multi-byte sequence, so they are not silently dropped.
			char[] rest = new char[decoder.GetCharCount(buffer, 0, 0, true)];
			int restCount = decoder.GetChars(buffer, 0, 0, rest, 0, true);
			if (restCount > 0)
			{
				byte[] tail = to.GetBytes(rest, 0, restCount);
				output.Write(tail, 0, tail.Length);
			}
		}
	}
}
