/*
 * Transforms InputStream into OutputStream with several text codecs, and each method checks
 * CheckAborted as it reads. DecodeBase32 maps input bytes through decodeTable2 into 5-bit groups
 * of eight and writes up to five bytes per group. EncodeQuotedPrintable writes each byte either as
 * itself or as a three-byte hex escape. GetCode undoes percent escapes and turns '+' into a space.
 * The other methods collect all input before converting it through BufferCopier, or write
 * uuencode-style lines through the shared inputBuffer and outputBuffer fields.
 */
using System;
using System.Globalization;

namespace Ciphers
{
	internal sealed partial class Base64TableBuilder : ThreadWorker
	{
		internal void DecodeBase32()
		{
			sbyte[] group = new sbyte[8];
			// UpdateTimestamp selects the upper or lower half of decodeTable2, so each byte value
			// indexes one of two tables.
			int offset = UpdateTimestamp() ? 128 : 0;
			byte[] buffer = new byte[65536];
			int position = 0;
			int count = 0;
			while (true)
			{
				int filled = 0;
				while (filled < 8)
				{
					if (position >= count)
					{
						position = 0;
						count = InputStream.Read(buffer);
					}
					CheckAborted();
					// A read that returns no bytes ends the method, and any partly filled group is
					// dropped.
					if (count <= 0)
					{
						return;
					}
					int value = buffer[position++];
					// Bytes beyond half the table, or with a negative table entry, are skipped, so
					// they never take a slot in the group.
					if (value >= decodeTableSize2 / 2 || decodeTable2[value + offset] < 0)
					{
						continue;
					}
					group[filled++] = decodeTable2[offset + value];
				}
				int length = 8;
				// Trailing entries equal to 99 are trimmed, and the remaining count selects how
				// many bytes are emitted.
				while (group[length - 1] == 99)
				{
					length--;
				}
				// Lengths 1, 3 and 6 write nothing. For example, length 2 with group values 1 and
				// 4 writes (1<<3 | 4>>2) = 9.
				switch (length)
				{
				case 2:
					OutputStream.Write((group[0] << 3 | group[1] >> 2) & 255);
					break;
				case 4:
					OutputStream.Write((group[0] << 3 | group[1] >> 2) & 255);
					OutputStream.Write((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
					break;
				case 5:
					OutputStream.Write((group[0] << 3 | group[1] >> 2) & 255);
					OutputStream.Write((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
					OutputStream.Write((group[3] << 4 | group[4] >> 1) & 255);
					break;
				case 7:
					OutputStream.Write((group[0] << 3 | group[1] >> 2) & 255);
					OutputStream.Write((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
					OutputStream.Write((group[3] << 4 | group[4] >> 1) & 255);
					OutputStream.Write((group[4] << 7 | group[5] << 2 | group[6] >> 3) & 255);
					break;
				case 8:
					OutputStream.Write((group[0] << 3 | group[1] >> 2) & 255);
					OutputStream.Write((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
					OutputStream.Write((group[3] << 4 | group[4] >> 1) & 255);
					OutputStream.Write((group[4] << 7 | group[5] << 2 | group[6] >> 3) & 255);
					OutputStream.Write((group[6] << 5 | (byte)group[7]) & 255);
					break;
				}
			}
		}

		internal void EncodeQuotedPrintable()
		{
			// faulted selects which table supplies the hex digits.
			char[] hex = faulted ? encodeTable : delimiters;
			byte[] buffer = new byte[4096];
			byte[] escape = new byte[3];
			escape[0] = 37;
			int count;
			while ((count = InputStream.Read(buffer, 0, buffer.Length)) > 0)
			{
				for (int i = 0; i < count; i++)
				{
					byte value = buffer[i];
					// Only bytes in 32..127 whose printableFlags entry is set pass through
					// unchanged.
					bool literal = value >= 32 && value < 128 && printableFlags[value - 32];
					if (literal)
					{
						OutputStream.Write((int)value);
					}
					else
					{
						// Byte 200 writes '%' followed by hex[12] and hex[8].
						escape[1] = (byte)hex[value >> 4 & 15];
						escape[2] = (byte)hex[value & 15];
						OutputStream.Write(escape, 0, 3);
					}
				}
				CheckAborted();
			}
		}

		internal void GetCode()
		{
			ByteBuffer2 collected = new ByteBuffer2();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = InputStream.Read(buffer)) != -1)
			{
				CheckAborted();
				collected.WriteRange(buffer, 0, count);
			}
			string text = BufferCopier.GetString(collected.ToArray());
			int index = 0;
			while (index < text.Length)
			{
				char current = text[index];
				int value = current;
				// "%41" writes 65. If fewer than two hex digits follow, parsing fails and '%' is
				// written as itself.
				if (current == '%')
				{
					try
					{
						value = int.Parse(text.Substring(index + 1, 2), NumberStyles.HexNumber);
						index += 2;
					}
					catch (Exception)
					{
					}
				}
				else if (current == '+')
				{
					value = 32;
				}
				OutputStream.Write(value);
				index++;
			}
		}

		internal void RethrowPending()
		{
			ByteBuffer2 collected = new ByteBuffer2();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = InputStream.Read(buffer)) != -1)
			{
				CheckAborted();
				collected.WriteRange(buffer, 0, count);
			}
			OutputStream.Write(BufferCopier.Convert(BufferCopier.Encode(collected.ToArray()), Reader.GetString(7, 1252259061, typeof(nsoftware.ZenviRio.QBConnectorServer))));
		}

		internal void EncodeBase64Lines()
		{
			ByteBuffer2 collected = new ByteBuffer2();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = InputStream.Read(buffer)) != -1)
			{
				CheckAborted();
				collected.WriteRange(buffer, 0, count);
			}
			OutputStream.Write(BufferCopier.GetBytes(BufferCopier.Encode(collected.ToArray(), Reader.GetString(6, 1252259060, typeof(ResourceKeys.Anchor)))));
		}

		internal void EncodeUuencode()
		{
			string[] header = new string[5];
			header[0] = Reader.GetString(5, 1252259054, typeof(Session));
			header[1] = encodingState.Mode;
			header[2] = Sha224Algorithm.DecodeStringWithKey(13L, 7, 882167519, 9);
			header[3] = encodingState.FileName;
			header[4] = MessageHelper.GetString(1335961749, 4, null);
			OutputStream.Write(BufferCopier.GetBytes(string.Concat(header)));
			int count;
			while ((count = InputStream.Read(inputBuffer, 0, 45)) != -1)
			{
				CheckAborted();
				// Two zero bytes after the data let the final partial triple read zeros.
				inputBuffer[count] = 0;
				inputBuffer[count + 1] = 0;
				// The line starts with count+32, so a full 45-byte line starts with 77.
				outputBuffer[0] = (byte)(count + 32);
				inputOffset = 0;
				nextIndex = 1;
				while (inputOffset < count)
				{
					int value = inputBuffer[inputOffset] >> 2;
					// Each 6-bit value is written as value+32, except zero, which is written as
					// 96.
					outputBuffer[nextIndex++] = (byte)(value == 0 ? 96 : value + 32);
					value = (inputBuffer[inputOffset] & 3) << 4 | (inputBuffer[inputOffset + 1] & 255) >> 4;
					outputBuffer[nextIndex++] = (byte)(value == 0 ? 96 : value + 32);
					value = (inputBuffer[inputOffset + 1] & 15) << 2 | (inputBuffer[inputOffset + 2] & 255) >> 6;
					outputBuffer[nextIndex++] = (byte)(value == 0 ? 96 : value + 32);
					value = inputBuffer[inputOffset + 2] & 63;
					outputBuffer[nextIndex++] = (byte)(value == 0 ? 96 : value + 32);
					inputOffset += 3;
				}
				outputBuffer[nextIndex++] = 13;
				outputBuffer[nextIndex++] = 10;
				// A full line is 1 + 60 + 2 = 63 bytes.
				OutputStream.Write(outputBuffer, 0, nextIndex);
			}
			OutputStream.Write(BufferCopier.GetBytes(GenericWriter.GetString('\u0085', 1302886510, 0)));
		}
	}
}
