/*
 * Converts text between UTF-16 and a UTF-7 style form in which runs of characters that are not
 * sent directly appear as base64 of their big-endian UTF-16 units, between a shift marker ('+', or
 * '&' when isTransferring is set) and '-'. Encode undoes that wrapping and SetName applies it.
 * Both read InputStream and write OutputStream when given null; otherwise they work on the string
 * and return text. SetName queues non-direct characters in pending and flushes them through
 * EncodeBlock.
 */
namespace Ciphers
{
	internal sealed partial class Base64TableBuilder : ThreadWorker
	{
		internal string Encode(string value)
		{
			// marker[0] opens a base64 run and marker[1] closes it.
			byte[] marker = new byte[2];
			marker[0] = 43;
			marker[1] = 45;

			if (isTransferring)
			{
				marker[0] = 38;
			}

			TextBuilder text = new TextBuilder();
			ByteBuffer2 encoded = new ByteBuffer2();
			bool inBase64 = false;
			MemoryOutput decoded = new MemoryOutput();
			BaseWriter input = InputStream;
			bool fromStream = true;

			if (value != null)
			{
				fromStream = false;
				input = new EmbeddedStream(BufferCopier.GetBytes(value));
			}

			while (true)
			{
				if (fromStream)
				{
					CopyChunks();
				}

				int read = input.ReadByte();

				// Input that ends inside a run closes it as '-' would, so the run is still decoded.
				if (read < 0 && inBase64 && encoded.GetLength() != 0)
				{
					read = marker[1];
				}

				if (read < 0)
				{
					break;
				}

				// Only the low seven bits are kept, so each byte is treated as ASCII.
				byte current = (byte)(read & 127);

				if (!inBase64 && current == marker[0])
				{
					inBase64 = true;
					encoded.Allocate();
					continue;
				}

				if (inBase64 && current == marker[1])
				{
					inBase64 = false;

					// An empty run, as in "+-", stands for the marker character itself.
					if (encoded.GetLength() == 0)
					{
						if (fromStream)
						{
							OutputStream.Write((int)marker[0]);
						}
						else
						{
							text.Append((char)(marker[0] & 255));
						}
						continue;
					}

					// The run is padded with '=' to a multiple of four so it decodes; "AGE"
					// becomes "AGE=", giving bytes 0x00 0x61.
					while (encoded.GetLength() % 4 != 0)
					{
						encoded.AppendEncoded(61);
					}

					EmbeddedStream source = new EmbeddedStream(encoded.ToArray());
					decoded.Reset();
					DecodeCore(source, decoded, false);

					byte[] bytes = decoded.ToArray();
					TextBuilder chars = new TextBuilder();

					// Decoded bytes are paired big-endian into UTF-16 units, so 0x00 0x61 becomes
					// 'a'.
					for (int i = 0; i < bytes.Length; i += 2)
					{
						chars.Append((char)((bytes[i] & 255) << 8 | bytes[i + 1] & 255));
					}

					if (fromStream)
					{
						OutputStream.Write(BufferCopier.GetBytes(chars.ToText()));
					}
					else
					{
						text.Append(chars.ToText());
					}
					continue;
				}

				if (inBase64)
				{
					// Transfer mode carries '/' as ',' in base64, so it is mapped back before
					// decoding.
					if (isTransferring && current == 44)
					{
						current = 47;
					}

					encoded.AppendEncoded(current);
				}
				else if (fromStream)
				{
					OutputStream.Write((int)current);
				}
				else
				{
					text.Append((char)(current & 255));
				}
			}

			return text.ToText();
		}

		internal string SetName(string value)
		{
			ByteBuffer2 raw = new ByteBuffer2();
			ByteBuffer2 output = new ByteBuffer2();
			string text;
			bool toStream;

			// With null, all of InputStream is gathered in 1000-byte chunks, turned to text by
			// State.GetString, and the result goes to OutputStream.
			if (value == null)
			{
				byte[] chunk = new byte[1000];
				int count;

				while ((count = InputStream.Read(chunk)) != -1)
				{
					CopyChunks();
					raw.WriteRange(chunk, 0, count);
				}

				text = State.GetString(raw.ToArray());
				toStream = true;
			}
			else
			{
				text = value;
				toStream = false;
			}

			if (text != null)
			{
				byte[] marker = new byte[2];
				marker[0] = 43;
				marker[1] = 45;

				if (isTransferring)
				{
					marker[0] = 38;
				}

				byte[] pair = new byte[2];
				ByteBuffer2 pending = new ByteBuffer2();

				for (int i = 0; i < text.Length; i++)
				{
					pair[0] = (byte)(text[i] >> 8);
					pair[1] = (byte)text[i];

					// A character whose high byte is set is never direct, so it joins the pending
					// run.
					if (pair[0] != 0)
					{
						pending.Commit(pair);
						continue;
					}

					byte current = pair[1];

					// Writing both marker bytes, as in "+-", is the form Encode turns back into a
					// single marker character.
					if (current == marker[0])
					{
						if (toStream)
						{
							OutputStream.Write(EncodeBlock(pending, marker));
							OutputStream.Write(marker);
						}
						else
						{
							output.Commit(EncodeBlock(pending, marker));
							output.Commit(marker);
						}
						continue;
					}

					bool direct;

					// Transfer mode sends all printable ASCII directly; otherwise only letters,
					// digits, ' ( ) , - . / : ?, space, tab, CR and LF pass.
					if (isTransferring)
					{
						direct = current >= 32 && current <= 126;
					}
					else
					{
						direct = (current >= 39 && current <= 41)
							|| (current >= 44 && current <= 58)
							|| current == 63
							|| (current >= 65 && current <= 90)
							|| (current >= 97 && current <= 122)
							|| current == 32
							|| current == 9
							|| current == 13
							|| current == 10;
					}

					if (!direct)
					{
						pending.Commit(pair);
						continue;
					}

					if (toStream)
					{
						OutputStream.Write(EncodeBlock(pending, marker));
						OutputStream.Write((int)current);
					}
					else
					{
						output.Commit(EncodeBlock(pending, marker));
						output.AppendEncoded(current);
					}
				}

				// A run still pending at the end of the text is flushed here.
				if (toStream)
				{
					OutputStream.Write(EncodeBlock(pending, marker));
				}
				else
				{
					output.Commit(EncodeBlock(pending, marker));
				}
			}

			return output.GetText();
		}

		private byte[] EncodeBlock(ByteBuffer2 pending, byte[] marker)
		{
			// Returning no bytes for an empty queue lets callers flush before every direct
			// character.
			if (pending == null || pending.GetLength() <= 0)
			{
				return WriterBase.EmptyBytes;
			}

			EmbeddedStream source = new EmbeddedStream(pending.ToArray());
			MemoryOutput target = new MemoryOutput();
			target.Write((int)marker[0]);
			EncodeBlock(source, target, false, false, false);
			target.Write((int)marker[1]);

			byte[] result = target.ToArray();

			// In transfer mode each '/' of the output becomes ',', matching the mapping Encode
			// reverses.
			if (isTransferring)
			{
				for (int i = 0; i < result.Length; i++)
				{
					if (result[i] == 47)
					{
						result[i] = 44;
					}
				}
			}

			// Clearing the queue makes the next run start empty.
			pending.Allocate();
			return result;
		}
	}
}
