/*
 * Encodes and decodes byte streams in two line-based text formats that share the class's
 * WorkBuffer, ActiveBuffer, Marker and Anchor state. EncodeChunk and DecodeChunk handle a
 * uuencode-style format: each line starts with a length character and carries 6-bit groups offset
 * by 32, with zero written as a backtick. EncodeStream2 writes a quoted-printable style, escaping
 * bytes as '=' plus two hex digits. It relies on FlushOutput to end lines and to swap between the
 * two Buffers.
 */
using System;
#pragma warning disable CS1591

namespace Codec
{
	internal sealed partial class Base64Codec : ClientBase
	{
		internal void EncodeChunk()
		{
			int count, value;
			Output.ႣႷ(StringUtil.ႰႷ(StringHelper.ႰႰ(new string[] {
				MessageText.Ⴍ(148881918, null, 4, 5),
				fileName,
				DsaKeyPair.DecodeString(6, 115044443, 8),
				Settings.Ⴓ,
				DsaKeyPair.DecodeString(6, 115045855, 8)
			}, 'ί', 918)));
			// Each pass reads at most 45 bytes and ends on -1. A full line is the length
			// character, 60 data characters and CRLF, 63 bytes in all.
			while((count = Input.Ⴃ(WorkBuffer, 0, 45)) != -1) {
				ProcessChunks();
				// Zeroing the two bytes after the data pads a final partial group, so a 3-byte
				// read never picks up stale input.
				WorkBuffer[count] = 0;
				WorkBuffer[count + 1] = 0;
				// The length character is count + 32, so 45 bytes gives 'M'.
				ActiveBuffer[0] = (byte)(count + 32);
				for(Marker = 0, Anchor = 1; Marker < count; Marker += 3) {
					value = WorkBuffer[Marker] >> 2;
					ActiveBuffer[Anchor++] = (byte)(value == 0 ? 96 : 32 + value);
					value = ((WorkBuffer[Marker] & 0x03) << 4) | ((WorkBuffer[Marker + 1] & 0xFF) >> 4);
					ActiveBuffer[Anchor++] = (byte)(value == 0 ? 96 : 32 + value);
					value = ((WorkBuffer[Marker + 1] & 0x0F) << 2) | ((WorkBuffer[Marker + 2] & 0xFF) >> 6);
					ActiveBuffer[Anchor++] = (byte)(value == 0 ? 96 : 32 + value);
					value = WorkBuffer[Marker + 2] & 0x3F;
					ActiveBuffer[Anchor++] = (byte)(value == 0 ? 96 : 32 + value);
				}
				ActiveBuffer[Anchor++] = 0x0D;
				ActiveBuffer[Anchor++] = 0x0A;
				Output.Ⴀ(ActiveBuffer, 0, Anchor);
			}
			Output.ႣႷ(StringUtil.ႰႷ(StringDecoder2.Ⴃ(857411197, '8', 8)));
		}

		internal void DecodeChunk()
		{
			int length, first, second, third, fourth, bytesRead;
			int lineLength = 32767;
			bool finished = false;
			try {
				while(true) {
					// A backtick length means an empty line.
					length = WorkBuffer[0] == '`' ? 0 : WorkBuffer[0] - 32;
					if(length < lineLength) {
						// 32767 marks that no line has been seen yet. The first line sets the
						// expected length, and any later shorter line is taken as the last one.
						if(lineLength == 32767) {
							lineLength = length;
						}
						else {
							finished = true;
						}
					}
					// Groups of four characters are decoded into three bytes. This can run past
					// length, but only length bytes are written.
					for(Marker = 1, Anchor = 0; Anchor < length;) {
						first = WorkBuffer[Marker++];
						first = first == '`' ? 0 : first - 32;
						second = WorkBuffer[Marker++];
						second = second == '`' ? 0 : second - 32;
						ActiveBuffer[Anchor++] = (byte)((first << 2) + (second >> 4));
						third = WorkBuffer[Marker++];
						third = third == '`' ? 0 : third - 32;
						ActiveBuffer[Anchor++] = (byte)((second << 4) + (third >> 2));
						fourth = WorkBuffer[Marker++];
						fourth = fourth == '`' ? 0 : fourth - 32;
						ActiveBuffer[Anchor++] = (byte)((third << 6) + fourth);
					}
					Output.Ⴀ(ActiveBuffer, 0, length);

					if(WorkBuffer[Marker] == 0x0A) {
						Marker++;
					}
					else if(WorkBuffer[Marker] == 0x0D && WorkBuffer[Marker + 1] == 0x0A) {
						Marker += 2;
					}

					// WorkBuffer works as a 63-byte window. The unread tail is moved to the front,
					// and Marker new bytes are read in behind it.
					if(Marker < 63) {
						DateHelper.CopyBlock(WorkBuffer, Marker, WorkBuffer, 0, 63 - Marker);
					}
					bytesRead = Input.Ⴃ(WorkBuffer, 63 - Marker, Marker);
					ProcessChunks();
					if(bytesRead > 0) {
						continue;
					}
					// After input runs out, one more pass decodes whatever is still in the window
					// before the loop stops.
					if(finished) {
						break;
					}
					finished = true;
				}
			}
			catch(Exception) {
				throw new CodecException(1, ErrorText.Ⴜ(null, 2, 1757173602));
			}
		}

		/// <summary>
		/// Returns true for tab and printable ASCII other than '=', which are the bytes that can be
		/// written unescaped.
		/// </summary>
		private static bool NeedsQuoting(int value)
		{
			return (value >= 32 && value <= 60) || (value >= 62 && value <= 126) || (value == 9);
		}

		private void FlushOutput()
		{
			int length, value;
			int split = 75;
			Index = 1 - Index;
			byte[] next = Buffers[Index];
			// For an over-long line, the split moves to an '=' found from 73 onward so an escape
			// is not broken. The tail goes to the other buffer and '=' marks a soft break. For
			// example, Anchor 78 with '=' at 74 carries 4 bytes over and writes 75 bytes plus
			// CRLF.
			if(Anchor > 76) {
				for(int position = 73; position < Anchor - 2; position++) {
					if(ActiveBuffer[position] == '=') {
						split = position;
						break;
					}
				}
				Anchor -= split;
				DateHelper.CopyBlock(ActiveBuffer, split, next, 0, Anchor);
				ActiveBuffer[split++] = (byte)'=';
				length = split;
			}
			else if(Anchor > 0) {
				length = Anchor;
				Anchor = 0;
				value = ActiveBuffer[length - 1];
				// A space or tab at a line end is replaced by its escape.
				if(value == 0x20 || value == 0x09) {
					ActiveBuffer[length - 1] = (byte)'=';
					ActiveBuffer[length++] = (byte)LowerHexDigits[(value >> 4) & 0x0F];
					ActiveBuffer[length++] = (byte)LowerHexDigits[value & 0x0F];
				}
			}
			else {
				length = 0;
			}
			ActiveBuffer[length++] = 0x0D;
			ActiveBuffer[length++] = 0x0A;
			Output.Ⴀ(ActiveBuffer, 0, length);

			ActiveBuffer = next;
		}

		internal void EncodeStream2()
		{
			int current = Input.ႠႤ();
			int next = 10;
			Anchor = 0;
			while(current != -1) {
				// A CR not followed by LF is encoded normally, and the byte read after it is kept
				// in next. Here 10 means no byte is held.
				if(current == 0x0D) {
					next = Input.ႠႤ();
					if(next == 0x0A) {
						ProcessChunks();
						FlushOutput();
						current = Input.ႠႤ();
						ProcessChunks();
						continue;
					}
				}
				if(NeedsQuoting(current)) {
					ActiveBuffer[Anchor++] = (byte)current;
				}
				else {
					ActiveBuffer[Anchor++] = 61;
					ActiveBuffer[Anchor++] = (byte)LowerHexDigits[(current >> 4) & 0x0F];
					ActiveBuffer[Anchor++] = (byte)LowerHexDigits[current & 0x0F];
				}
				if(Anchor > 76) {
					FlushOutput();
				}
				current = next != 10 ? next : Input.ႠႤ();
				ProcessChunks();
				next = 10;
			}
			// Leftover text is written without a trailing CRLF.
			if(Anchor > 0) {
				Output.Ⴀ(ActiveBuffer, 0, Anchor);
			}
		}

		internal void Finish()
		{
			ProcessBlock(false);
		}
	}
}
