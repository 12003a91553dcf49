/*
 * Streams bytes from Input to Output in several text encodings: a base32-style codec that maps
 * five bytes to eight 5-bit characters and back, a percent-escaping encoder and a matching '%'/'+'
 * decoder, and two whole-input conversions. GetActiveFlag chooses which half of the lookup tables
 * the 5-bit codec uses, so the encoder and decoder must see the same flag for data to round-trip.
 * ProcessChunks is called once per read or buffer. The codec and escaper work block by block,
 * while the decoder and the last two methods collect all input in a ByteBuffer before writing
 * anything.
 */
using System;
using System.Globalization;

namespace Codec
{
	internal sealed partial class Base64Codec : ClientBase
	{
		/// <summary>
		/// Reads up to five bytes at a time and writes eight characters, each from 5 bits of the
		/// block taken high bit first, padding a short block with '='. Example: one byte 0xFF gives
		/// indexes 31 (its top five bits) and 28 (its low three bits shifted up by two), then six
		/// '='.
		/// </summary>
		internal void EncodeBlock()
		{
			byte[] block = new byte[5];
			int count = 0;
			// An offset of 32 selects the second 32-entry alphabet in oc.
			int offset = this.GetActiveFlag() ? 32 : 0;
			while (true)
			{
				count = this.Input.ႣႠ(block);
				this.ProcessChunks();
				// A count of -1 ends the stream; 0 writes nothing and reads again.
				switch (count)
				{
				case -1:
					return;
				case 0:
					break;
				case 1:
					this.Output.ႣႷ(oc[(block[0] >> 3 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[0] << 2 & 28) + offset]);
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					break;
				case 2:
					this.Output.ႣႷ(oc[(block[0] >> 3 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					this.Output.ႣႷ(oc[(block[1] >> 1 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[1] << 4 & 16) + offset]);
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					break;
				case 3:
					this.Output.ႣႷ(oc[(block[0] >> 3 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					this.Output.ႣႷ(oc[(block[1] >> 1 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[1] << 4 & 16) + (block[2] >> 4 & 15) + offset]);
					this.Output.ႣႷ(oc[(block[2] << 1 & 30) + offset]);
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					this.Output.ႣႷ('=');
					break;
				case 4:
					this.Output.ႣႷ(oc[(block[0] >> 3 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					this.Output.ႣႷ(oc[(block[1] >> 1 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[1] << 4 & 16) + (block[2] >> 4 & 15) + offset]);
					this.Output.ႣႷ(oc[(block[2] << 1 & 30) + (block[3] >> 7 & 1) + offset]);
					this.Output.ႣႷ(oc[(block[3] >> 2 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[3] << 3 & 24) + offset]);
					this.Output.ႣႷ('=');
					break;
				case 5:
					this.Output.ႣႷ(oc[(block[0] >> 3 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					this.Output.ႣႷ(oc[(block[1] >> 1 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[1] << 4 & 16) + (block[2] >> 4 & 15) + offset]);
					this.Output.ႣႷ(oc[(block[2] << 1 & 30) + (block[3] >> 7 & 1) + offset]);
					this.Output.ႣႷ(oc[(block[3] >> 2 & 31) + offset]);
					this.Output.ႣႷ(oc[(block[3] << 3 & 24) + (block[4] >> 5 & 7) + offset]);
					this.Output.ႣႷ(oc[(block[4] & 31) + offset]);
					break;
				}
			}
		}

		/// <summary>
		/// Reverses EncodeBlock by collecting eight usable symbols, each a 5-bit value looked up in
		/// oe, then rebuilding up to five bytes from them.
		/// </summary>
		internal void DecodeBase64()
		{
			sbyte[] block = new sbyte[8];
			// 128 selects the second half of oe, matching the encoder's offset of 32.
			int tableOffset = this.GetActiveFlag() ? 128 : 0;
			byte[] buffer = new byte[65536];
			int position = 0;
			int length = 0;
			while (true)
			{
				int filled = 0;
				while (filled < 8)
				{
					if (position >= length)
					{
						position = 0;
						length = this.Input.ႣႠ(buffer);
					}
					this.ProcessChunks();
					// End of input returns at once, so a partly filled group of symbols is
					// dropped.
					if (length <= 0)
					{
						return;
					}
					int value = buffer[position++];
					// Bytes at or above og/2, or mapped to a negative entry, are skipped without
					// filling a slot in the group.
					if (value >= og / 2 || oe[value + tableOffset] < 0)
					{
						continue;
					}
					block[filled++] = oe[tableOffset + value];
				}
				// Trailing 99 values are trimmed as padding, and the count left decides how many
				// bytes to emit: six '=' leave 2 and give one byte, four leave 4 and give two.
				int count = 8;
				while (count > 0 && block[count - 1] == 99)
				{
					count--;
				}
				// Counts of 0, 1, 3 or 6 match no case and write nothing.
				switch (count)
				{
				case 2:
					this.Output.ႣႷ((block[0] << 3 | block[1] >> 2) & 255);
					break;
				case 4:
					this.Output.ႣႷ((block[0] << 3 | block[1] >> 2) & 255);
					this.Output.ႣႷ((block[1] << 6 | block[2] << 1 | block[3] >> 4) & 255);
					break;
				case 5:
					this.Output.ႣႷ((block[0] << 3 | block[1] >> 2) & 255);
					this.Output.ႣႷ((block[1] << 6 | block[2] << 1 | block[3] >> 4) & 255);
					this.Output.ႣႷ((block[3] << 4 | block[4] >> 1) & 255);
					break;
				case 7:
					this.Output.ႣႷ((block[0] << 3 | block[1] >> 2) & 255);
					this.Output.ႣႷ((block[1] << 6 | block[2] << 1 | block[3] >> 4) & 255);
					this.Output.ႣႷ((block[3] << 4 | block[4] >> 1) & 255);
					this.Output.ႣႷ((block[4] << 7 | block[5] << 2 | block[6] >> 3) & 255);
					break;
				case 8:
					this.Output.ႣႷ((block[0] << 3 | block[1] >> 2) & 255);
					this.Output.ႣႷ((block[1] << 6 | block[2] << 1 | block[3] >> 4) & 255);
					this.Output.ႣႷ((block[3] << 4 | block[4] >> 1) & 255);
					this.Output.ႣႷ((block[4] << 7 | block[5] << 2 | block[6] >> 3) & 255);
					this.Output.ႣႷ((block[6] << 5 | block[7]) & 255);
					break;
				}
			}
		}

		/// <summary>
		/// Writes each byte whose SafeCharFlags entry is true (only 32..127, indexed from 32)
		/// unchanged, and any other byte as '%' plus two hex digits from the table chosen by oi.
		/// Example: byte 10 becomes '%', digit 0, digit 10.
		/// </summary>
		internal void EncodeQuotedPrintable()
		{
			char[] hexDigits = oi ? ok : oj;
			byte[] buffer = new byte[4096];
			byte[] escape = new byte[3];
			// 37 is '%', fixed for every escape; only the two digit slots change.
			escape[0] = 37;
			int count;
			while ((count = this.Input.Ⴃ(buffer, 0, buffer.Length)) > 0)
			{
				for (int i = 0; i < count; i++)
				{
					byte value = buffer[i];
					bool safe = value >= 32 && value < 128 && this.SafeCharFlags[value - 32];
					if (safe)
					{
						this.Output.ႣႷ((int)value);
					}
					else
					{
						escape[1] = (byte)hexDigits[value >> 4 & 15];
						escape[2] = (byte)hexDigits[value & 15];
						this.Output.Ⴀ(escape, 0, 3);
					}
				}
				this.ProcessChunks();
			}
		}

		/// <summary>
		/// Reads all input first, turns it into a string, then writes one value per character,
		/// turning '+' into 32 (space) and '%' with two hex digits into that byte.
		/// </summary>
		internal void DecodeUrl()
		{
			ByteBuffer collected = new ByteBuffer();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = this.Input.ႣႠ(buffer)) != -1)
			{
				this.ProcessChunks();
				collected.AppendRange(buffer, 0, count);
			}
			string text = StringUtil.ႰႤ(collected.ToArray());
			int index = 0;
			while (index < text.Length)
			{
				char c = CachedPage.GetCharAt<string>(text, index, 913, 993);
				int value = c;
				if (c == '%')
				{
					// On success index skips both digits; if parsing throws, the exception is
					// swallowed and '%' itself is written, with the following characters read
					// normally.
					try
					{
						value = Loader.ParseInt<string>(StringHelper.Ⴐ<string>(text, index + 1, 2, 'ɟ', 'ȡ'), NumberStyles.HexNumber, 199, 'ê');
						index += 2;
					}
					catch (Exception)
					{
					}
				}
				else if (c == '+')
				{
					value = 32;
				}
				this.Output.ႣႷ(value);
				index++;
			}
		}

		/// <summary>
		/// Buffers the whole input in memory and makes one StringUtil conversion after the final
		/// read, so nothing is written until input ends.
		/// </summary>
		internal void EncodeBase64Chunks()
		{
			ByteBuffer collected = new ByteBuffer();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = this.Input.ႣႠ(buffer)) != -1)
			{
				this.ProcessChunks();
				collected.AppendRange(buffer, 0, count);
			}
			this.Output.ႣႷ(StringUtil.ႷႭ(StringUtil.ႰႭ(collected.ToArray()), MessageText.Ⴍ(148881909, null, 6, 27)));
		}

		/// <summary>
		/// Like EncodeBase64Chunks, this buffers everything before a single conversion and write.
		/// </summary>
		internal void EncodeBase64Lines()
		{
			ByteBuffer collected = new ByteBuffer();
			byte[] buffer = new byte[1000];
			int count;
			while ((count = this.Input.ႣႠ(buffer)) != -1)
			{
				this.ProcessChunks();
				collected.AppendRange(buffer, 0, count);
			}
			this.Output.ႣႷ(StringUtil.ႰႷ(StringUtil.ႥႼ(collected.ToArray(), MessageText.Ⴍ(148881911, null, 4, 4))));
		}
	}
}
