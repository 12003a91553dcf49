/*
 * Streams InputStream into output through several codecs: a decoder that turns groups of eight
 * five-bit symbols into up to five bytes, percent escaping and unescaping, whole-input text
 * conversions, and a line-based six-bit encoder. Each method calls WriteWithProgress as it reads.
 * WriteEscaped takes its extra unescaped characters from nt, which GetText2 and SetText2 expose,
 * and WriteEncoded works through the shared InputBuffer, OutputBuffer, InputIndex and LastIndex
 * fields.
 */
using System;
using System.Globalization;

namespace Codec
{
	internal sealed partial class Base64Codec : WorkerTask
	{
		internal void Decode2()
		{
			sbyte[] group = new sbyte[8];
			// GetFlagB selects the upper 128 entries of nx as the symbol table instead of the
			// lower ones.
			int offset = GetFlagB() ? 128 : 0;
			byte[] buffer = new byte[65536];
			int index = 0;
			int count = 0;
			int filled = 0;
			while (true)
			{
				if (index >= count)
				{
					index = 0;
					count = InputStream.ReadInto(buffer);
				}
				WriteWithProgress();
				if (count <= 0)
				{
					break;
				}
				int value = buffer[index++];
				// Bytes outside the table, or mapping to a negative entry, are skipped, so
				// separators between symbols are ignored.
				if (value >= ႣႤ / 2 || nx[value + offset] < 0)
				{
					continue;
				}
				group[filled++] = nx[offset + value];
				// Symbols still waiting in an incomplete group when input ends produce no output.
				if (filled < 8)
				{
					continue;
				}
				int length = 8;
				// Entries equal to 99 mark padding and are trimmed from the end of the group.
				while (group[length - 1] == 99)
				{
					length--;
				}
				int bytes;
				// The remaining symbol count gives the byte count, for example seven symbols (35
				// bits) yield four bytes. Other counts yield nothing.
				switch (length)
				{
				case 2:
					bytes = 1;
					break;
				case 4:
					bytes = 2;
					break;
				case 5:
					bytes = 3;
					break;
				case 7:
					bytes = 4;
					break;
				case 8:
					bytes = 5;
					break;
				default:
					bytes = 0;
					break;
				}
				if (bytes > 0)
				{
					// Each byte takes its bits across symbol boundaries. The first takes all five
					// bits of symbol 0 and the top three of symbol 1.
					output.WriteInt32((group[0] << 3 | group[1] >> 2) & 255);
				}
				if (bytes > 1)
				{
					output.WriteInt32((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
				}
				if (bytes > 2)
				{
					output.WriteInt32((group[3] << 4 | group[4] >> 1) & 255);
				}
				if (bytes > 3)
				{
					output.WriteInt32((group[4] << 7 | group[5] << 2 | group[6] >> 3) & 255);
				}
				if (bytes > 4)
				{
					output.WriteInt32((group[6] << 5 | (byte)group[7]) & 255);
				}
				filled = 0;
			}
		}

		public string GetText2()
		{
			return nt;
		}

		public void SetText2(string value)
		{
			nt = value;
		}

		internal void WriteEscaped()
		{
			// Flags is indexed by character minus 32, so it covers printable ASCII from the space
			// upward. It is copied so that marking the characters of nt leaves the shared table
			// unchanged.
			bool[] safe = new bool[Flags.Length];
			Array.Copy(Flags, 0, safe, 0, safe.Length);
			for (int i = 0; i < nt.Length; i++)
			{
				char c = nt[i];
				if (c < ' ' || c >= 128)
				{
					continue;
				}
				safe[c - 32] = true;
			}
			char[] hex = nz ? ob : oa;
			byte[] buffer = new byte[4096];
			byte[] escape = new byte[3];
			// 37 is '%'. Any byte that is not allowed is written as '%' plus two digits from the
			// chosen hex table, high nibble first. For example, 200 uses hex[12] then hex[8].
			escape[0] = 37;
			int count;
			while ((count = InputStream.ReadBlock(buffer, 0, buffer.Length)) > 0)
			{
				for (int i = 0; i < count; i++)
				{
					byte b = buffer[i];
					if (b >= 32 && b < 128 && safe[b - 32])
					{
						output.WriteInt32(b);
					}
					else
					{
						escape[1] = (byte)hex[b >> 4 & 15];
						escape[2] = (byte)hex[b & 15];
						output.WriteBytesRange(escape, 0, 3);
					}
				}
				WriteWithProgress();
			}
		}

		internal void UnescapePercent()
		{
			ByteBuffer data = new ByteBuffer();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = InputStream.ReadInto(buffer)) != -1)
			{
				WriteWithProgress();
				data.Append(buffer, 0, count);
			}
			// All input is buffered before decoding, so an escape split across reads is still seen
			// whole.
			string text = ByteCopier.BytesToString(data.ToArray());
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				int value = c;
				if (c == '%')
				{
					try
					{
						// If fewer than two characters follow or they are not hex, the exception
						// is swallowed and the '%' is written literally. For example, "a%41+"
						// writes 97, 65, 32.
						value = int.Parse(text.Substring(i + 1, 2), NumberStyles.HexNumber);
						i += 2;
					}
					catch (Exception)
					{
					}
				}
				else if (c == '+')
				{
					value = 32;
				}
				output.WriteInt32(value);
			}
		}

		internal void ProcessInputStream()
		{
			ByteBuffer data = new ByteBuffer();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = InputStream.ReadInto(buffer)) != -1)
			{
				WriteWithProgress();
				data.Append(buffer, 0, count);
			}
			// Input is collected fully, then converted as text and re-encoded with the decoded
			// encoding argument.
			output.WriteBytes(ByteCopier.TextToEncodedBytes(ByteCopier.BytesToText(data.ToArray()), ErrorText.DecodeString(null, 2, '°', 1841367827)));
		}

		internal void ProcessInputBlocks()
		{
			ByteBuffer data = new ByteBuffer();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = InputStream.ReadInto(buffer)) != -1)
			{
				WriteWithProgress();
				data.Append(buffer, 0, count);
			}
			output.WriteBytes(ByteCopier.StringToBytes(ByteCopier.DecodeBytes(data.ToArray(), ErrorText.DecodeString(null, 5, '\u0092', 1841367828))));
		}

		internal void WriteEncoded()
		{
			string[] header = new string[5];
			header[0] = StringTables.DecodeString(15L, 1978553457, 3, 1);
			header[1] = ႰႠ.Host;
			header[2] = LoginInfo.DecodeString(1162233747, 6, 'Ä');
			header[3] = nf;
			header[4] = LoginInfo.DecodeString(1162233270, 4, '\u0089');
			// A header built from five pieces, including the host and nf, comes before the encoded
			// lines.
			output.WriteBytes(ByteCopier.StringToBytes(string.Concat(header)));
			int count;
			// Each line encodes up to 45 bytes. A full line starts with 45+32=77 and is followed
			// by 60 symbols and CR LF.
			while ((count = InputStream.ReadBlock(InputBuffer, 0, 45)) != -1)
			{
				WriteWithProgress();
				// Zeroing two bytes past count lets a final partial triple read zeros instead of
				// stale data.
				InputBuffer[count] = 0;
				InputBuffer[count + 1] = 0;
				OutputBuffer[0] = (byte)(count + 32);
				InputIndex = 0;
				LastIndex = 1;
				while (InputIndex < count)
				{
					int value = InputBuffer[InputIndex] >> 2;
					// Each six-bit value is offset by 32, except zero, which becomes 96, so no
					// output symbol is a space.
					OutputBuffer[LastIndex++] = (byte)(value == 0 ? 96 : value + 32);
					value = (InputBuffer[InputIndex] & 3) << 4 | (InputBuffer[InputIndex + 1] & 255) >> 4;
					OutputBuffer[LastIndex++] = (byte)(value == 0 ? 96 : value + 32);
					value = (InputBuffer[InputIndex + 1] & 15) << 2 | (InputBuffer[InputIndex + 2] & 255) >> 6;
					OutputBuffer[LastIndex++] = (byte)(value == 0 ? 96 : value + 32);
					value = InputBuffer[InputIndex + 2] & 63;
					OutputBuffer[LastIndex++] = (byte)(value == 0 ? 96 : value + 32);
					InputIndex += 3;
				}
				OutputBuffer[LastIndex++] = 13;
				OutputBuffer[LastIndex++] = 10;
				output.WriteBytesRange(OutputBuffer, 0, LastIndex);
			}
			output.WriteBytes(ByteCopier.StringToBytes(NativeStrings.DecodeString(5, 818729790, typeof(ExpectedTypeD))));
		}
	}
}
