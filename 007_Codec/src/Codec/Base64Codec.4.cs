/*
 * Decodes line-prefixed text in the uuencode form and encodes bytes as quoted-printable, writing
 * to output and reporting progress as it goes. Decode refills a 63-byte window in InputBuffer.
 * Encode fills OutputBuffer and hands it to FlushEncoder, which toggles BufferIndex between two
 * Blocks arrays, so bytes carried past a soft break land in the other array.
 */
using System;

namespace Codec
{
	internal sealed partial class Base64Codec : WorkerTask
	{
		internal void Decode()
		{
			// 32767 means no line length has been seen yet. The first line sets it, and any later
			// shorter line is treated as the last one.
			int lineLength = 32767;
			bool lastLine = false;
			try
			{
				while (InputBuffer[0] != 96)
				{
					// The first character minus 32 is the byte count for the line. For example,
					// 'M' (77) gives 45 bytes, which take 60 characters.
					int count = InputBuffer[0] - 32;
					if (count < lineLength)
					{
						if (lineLength != 32767)
						{
							lastLine = true;
						}
						else
						{
							lineLength = count;
						}
					}
					InputIndex = 1;
					LastIndex = 0;
					// Each group of four characters yields three bytes, so a final group may
					// decode past count. Only count bytes are written.
					while (LastIndex < count)
					{
						int first = InputBuffer[InputIndex++];
						first = (first == 96) ? 0 : first - 32;
						int second = InputBuffer[InputIndex++];
						second = (second == 96) ? 0 : second - 32;
						OutputBuffer[LastIndex++] = (byte)((first << 2) + (second >> 4));
						int third = InputBuffer[InputIndex++];
						third = (third == 96) ? 0 : third - 32;
						OutputBuffer[LastIndex++] = (byte)((second << 4) + (third >> 2));
						int fourth = InputBuffer[InputIndex++];
						fourth = (fourth == 96) ? 0 : fourth - 32;
						OutputBuffer[LastIndex++] = (byte)((third << 6) + fourth);
					}
					output.WriteBytesRange(OutputBuffer, 0, count);
					if (InputBuffer[InputIndex] == 10)
					{
						InputIndex++;
					}
					else if (InputBuffer[InputIndex] == 13 && InputBuffer[InputIndex + 1] == 10)
					{
						InputIndex += 2;
					}
					// Unconsumed bytes move to the front and the freed tail is refilled, so the
					// window stays 63 bytes long.
					if (InputIndex < 63)
					{
						ChannelHelpers.CopyArray(InputBuffer, InputIndex, InputBuffer, 0, 63 - InputIndex);
					}
					int read = InputStream.ReadBlock(InputBuffer, 63 - InputIndex, InputIndex);
					this.WriteWithProgress();
					// Decoding stops on a line starting with 96. It also stops on an empty read
					// once lastLine is set; otherwise an empty read sets lastLine and allows one
					// more pass.
					if (read <= 0)
					{
						if (lastLine)
						{
							break;
						}
						lastLine = true;
					}
				}
			}
			catch (Exception)
			{
				// Any failure, including running past the buffers, is reported as a CodedException
				// with code 1.
				throw new CodedException(1, CertificateTransform.DecodeString(699238510, null, 19, 2));
			}
		}

		/// <summary>
		/// Returns true for tab and for bytes 32–126 except 61 ('='); Encode copies these bytes
		/// unchanged.
		/// </summary>
		private static bool IsWhitespace(int ch)
		{
			if (ch >= 32 && ch <= 60)
			{
				return true;
			}
			if (ch >= 62 && ch <= 126)
			{
				return true;
			}
			return ch == 9;
		}

		private void FlushEncoder()
		{
			int length = 75;
			BufferIndex = 1 - BufferIndex;
			byte[] next = Blocks[BufferIndex];
			// An overlong line is cut at the first '=' found from index 73, so an escape is never
			// split; otherwise it is cut at 75. The rest is carried into the next buffer, and a
			// soft-break '=' ends this line. For example, 78 bytes with no '=' at 73–74 give 75
			// bytes plus '=' and CRLF, carrying 3 bytes over.
			if (LastIndex > 76)
			{
				int i = 73;
				do
				{
					if (OutputBuffer[i] == 61)
					{
						length = i;
						break;
					}
					i++;
				}
				while (i < LastIndex - 2);
				LastIndex -= length;
				ChannelHelpers.CopyArray(OutputBuffer, length, next, 0, LastIndex);
				OutputBuffer[length++] = 61;
			}
			else if (LastIndex <= 0)
			{
				length = 0;
			}
			else
			{
				length = LastIndex;
				LastIndex = 0;
				// A trailing space or tab before a hard break is escaped as its two nibble
				// characters so that it is kept.
				byte last = OutputBuffer[length - 1];
				if (last == 32 || last == 9)
				{
					OutputBuffer[length - 1] = 61;
					OutputBuffer[length++] = (byte)alphabet[last >> 4 & 15];
					OutputBuffer[length++] = (byte)alphabet[last & 15];
				}
			}
			OutputBuffer[length++] = 13;
			OutputBuffer[length++] = 10;
			output.WriteBytesRange(OutputBuffer, 0, length);
			OutputBuffer = next;
		}

		internal void Encode()
		{
			int ch = InputStream.ReadByte();
			int next = 10;
			LastIndex = 0;
			while (ch != -1)
			{
				bool encode;
				// A CR not followed by LF is escaped, and the byte already read ahead is processed
				// next instead of a fresh read. A next value of 10 means no read-ahead is pending.
				if (ch == 13)
				{
					next = InputStream.ReadByte();
					if (next == 10)
					{
						this.WriteWithProgress();
						FlushEncoder();
						ch = InputStream.ReadByte();
						this.WriteWithProgress();
						continue;
					}
					encode = true;
				}
				else
				{
					encode = !IsWhitespace(ch);
				}
				if (encode)
				{
					OutputBuffer[LastIndex++] = 61;
					OutputBuffer[LastIndex++] = (byte)alphabet[ch >> 4 & 15];
					OutputBuffer[LastIndex++] = (byte)alphabet[ch & 15];
				}
				else
				{
					OutputBuffer[LastIndex++] = (byte)ch;
				}
				if (LastIndex > 76)
				{
					FlushEncoder();
				}
				if (next != 10)
				{
					ch = next;
				}
				else
				{
					ch = InputStream.ReadByte();
				}
				this.WriteWithProgress();
				next = 10;
			}
			// The final partial line is written without a CRLF.
			if (LastIndex > 0)
			{
				output.WriteBytesRange(OutputBuffer, 0, LastIndex);
			}
		}

		internal void FinishWrite()
		{
			this.DecodeHexStream(false);
		}
	}
}
