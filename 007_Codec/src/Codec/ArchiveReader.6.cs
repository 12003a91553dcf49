/*
 * Converts between UTF-16 text and UTF-7 style byte text. Each direction works on a given string
 * or, when that string is null, on the reader's InputStream, with results sent to OutputStream.
 * Direct characters pass through as single bytes. Other characters are gathered as big-endian
 * UTF-16 byte pairs into a run, which EncodeShifted wraps between two shift markers and encodes
 * with EncodeBlocks; decoding collects such runs and hands them to DecodeBlocks. When options.Ⴜ is
 * set, the opening marker is '&' instead of '+', and ',' stands for '/' inside runs.
 */
namespace Codec
{
	internal sealed partial class ArchiveReader : SocketClient
	{
		internal string DecodeUtf7(string e)
		{
			// Index 0 opens a shifted run and index 1 closes it; by default these are '+' and '-'.
			byte[] markers = new byte[2] { 43, 45 };

			if (options.Ⴜ)
			{
				markers[0] = 38;
			}

			var text = new TextBuilder();

			var shifted = new ByteStream();

			bool inShift = false;

			var decoded = new BufferStream();

			ByteStream2 input = InputStream;

			bool fromStream = true;

			if (e != null)
			{
				fromStream = false;

				input = new MemoryBufferStream(ByteEncoder.ႰႤ(e));
			}

			if (fromStream)
			{
				CopyChunks();
			}

			// The loop runs past the end of input while a run is open and holds bytes, so the
			// final run is still flushed.
			for (int value = input.ႷႰ(); value >= 0 || (inShift && shifted.GetPosition() != 0); value = input.ႷႰ())
			{
				// Input that ends inside a run closes it as '-' would, so the run is still decoded.
				if (value < 0)
				{
					value = markers[1];
				}

				// Only the low seven bits are kept, so a byte 0xAB is handled as 0x2B.
				byte current = (byte)(value & 127);

				if (!inShift)
				{
					if (current == markers[0])
					{
						inShift = true;

						shifted.Allocate();
						continue;
					}

					if (fromStream)
					{
						OutputStream.ႥႤ((int)current);
					}
					else
					{
						text.Append((char)(current & 0xFF));
					}

					continue;
				}

				if (current != markers[1])
				{
					if (options.Ⴜ && current == 44)
					{
						current = 47;
					}

					shifted.WriteInt32(current);
					continue;
				}

				inShift = false;

				// An empty run, as in "+-", stands for the opening marker itself.
				if (shifted.GetPosition() == 0)
				{
					if (fromStream)
					{
						OutputStream.ႥႤ((int)markers[0]);
					}
					else
					{
						text.Append((char)(markers[0] & 0xFF));
					}

					continue;
				}

				// Padding with '=' to a multiple of four gives DecodeBlocks whole groups; a
				// six-byte run gets two '=' bytes.
				while (shifted.GetPosition() % 4 != 0)
				{
					shifted.WriteInt32(61);
				}

				ByteStream2 block = new MemoryBufferStream(shifted.ToArray());

				decoded.Reset();

				this.DecodeBlocks(block, decoded, false);

				byte[] bytes = decoded.ToArray();

				var chars = new TextBuilder();

				// Decoded bytes are read as big-endian pairs, so 0x00 0x41 becomes 'A'.
				for (int i = 0; i < bytes.Length; i += 2)
				{
					chars.Append((char)(((bytes[i] & 0xFF) << 8) | (bytes[i + 1] & 0xFF)));
				}

				if (fromStream)
				{
					OutputStream.ႥႤ(ByteEncoder.ႰႤ(chars.ႭႭ()));
				}
				else
				{
					text.Append(chars.ႭႭ());
				}
			}

			return text.ႭႭ();
		}

		internal string EncodeUtf7(string e)
		{
			var received = new ByteStream();

			var output = new ByteStream();

			string text;

			bool toStream;

			if (e != null)
			{
				text = e;

				toStream = false;
			}
			else
			{
				byte[] chunk = new byte[1000];

				int count;

				// With no string given, the whole input stream is buffered before it is turned
				// into text.
				while ((count = InputStream.ႥႷ(chunk)) != -1)
				{
					CopyChunks();

					received.WriteSegment(chunk, 0, count);
				}

				text = TextHelper.ႣႨ(received.ToArray());

				toStream = true;
			}

			if (text == null)
			{
				return output.GetText() as string;
			}

			byte[] markers = new byte[2] { 43, 45 };

			if (options.Ⴜ)
			{
				markers[0] = 38;
			}

			byte[] pair = new byte[2];

			var shifted = new ByteStream();

			for (int index = 0; index < text.Length; index++)
			{
				pair[0] = (byte)(text[index] >> 8);

				pair[1] = (byte)text[index];

				// Any character above 0xFF goes into the run as its two bytes.
				if (pair[0] != 0)
				{
					shifted.WriteBuffer(pair);
					continue;
				}

				// A literal opening marker flushes the pending run, then is written as both marker
				// bytes, for example "+-".
				if (pair[1] == markers[0])
				{
					if (toStream)
					{
						OutputStream.ႥႤ(this.EncodeShifted(shifted, markers));

						OutputStream.ႥႤ(markers);
					}
					else
					{
						output.WriteBuffer(this.EncodeShifted(shifted, markers));

						output.WriteBuffer(markers);
					}

					continue;
				}

				bool direct;

				// With options.Ⴜ set, every byte from 32 to 126 is direct; otherwise only the
				// listed set is.
				if (options.Ⴜ)
				{
					direct = pair[1] >= 32 && pair[1] <= 126;
				}
				else
				{
					direct = (pair[1] >= 39 && pair[1] <= 41)
						|| (pair[1] >= 44 && pair[1] <= 58)
						|| pair[1] == 63
						|| (pair[1] >= 65 && pair[1] <= 90)
						|| (pair[1] >= 97 && pair[1] <= 122)
						|| pair[1] == 32
						|| pair[1] == 9
						|| pair[1] == 13
						|| pair[1] == 10;
				}

				if (!direct)
				{
					shifted.WriteBuffer(pair);
					continue;
				}

				// The pending run is flushed before the direct byte, so output keeps the input
				// order.
				if (toStream)
				{
					OutputStream.ႥႤ(this.EncodeShifted(shifted, markers));

					OutputStream.ႥႤ((int)pair[1]);
				}
				else
				{
					output.WriteBuffer(this.EncodeShifted(shifted, markers));

					output.WriteInt32(pair[1] & 0xFF);
				}
			}

			// This flushes a run still open at the end of the text.
			if (toStream)
			{
				OutputStream.ႥႤ(this.EncodeShifted(shifted, markers));
			}
			else
			{
				output.WriteBuffer(this.EncodeShifted(shifted, markers));
			}

			return output.GetText() as string;
		}

		private byte[] EncodeShifted(ByteStream e, byte[] p)
		{
			if (e != null && e.GetPosition() > 0)
			{
				ByteStream2 source = new MemoryBufferStream(e.ToArray());

				var target = new BufferStream();

				target.ႥႤ((int)p[0]);

				this.EncodeBlocks(source, target, false, false, false);

				target.ႥႤ((int)p[1]);

				byte[] array = target.ToArray();

				// Each '/' in the encoded run becomes ',', the reverse of the mapping in
				// DecodeUtf7.
				if (this.options.Ⴜ)
				{
					for (int i = 0; i < array.Length; i++)
					{
						if (array[i] == 47)
						{
							array[i] = 44;
						}
					}
				}

				e.Allocate();

				return array;
			}

			return CertManagerBase.Ⴐ;
		}
	}
}
