/*
 * Converts the instance's InputStream into text on output and back, using 6-bit groups for the
 * EncodeStream and DecodeStream pair and 5-bit groups in EncodeInputToOutput. The public entry
 * points only choose flags and call the shared stream loops. Those loops read fixed-size groups
 * from the source, map each bit group through a lookup table, and write characters or bytes to the
 * target. Line-break insertion reads options.IsBusy, and the line length comes from options.Port.
 * Each loop calls WriteWithProgress as it reads when working on the instance's own streams.
 */
namespace Codec {
	internal sealed partial class Base64Codec : WorkerTask {
		/// <summary>
		/// The line-break setting is stored in options.IsBusy, and EncodeFinal and EncodeSegment
		/// read it on each call.
		/// </summary>
		public bool GetInsertLineBreaks() {
			return options.IsBusy;
		}

		public void SetInsertLineBreaks(bool value) {
			options.IsBusy = value;
		}

		/// <summary>
		/// Passes pad=false and urlSafe=true, so indices 62 and 63 become '-' and '_'. No '='
		/// padding and no line breaks are written, whatever the line-break setting is.
		/// </summary>
		internal void EncodeFinal() {
			EncodeStream(InputStream, output, options.IsBusy, false, true);
		}

		/// <summary>
		/// Passes pad=true and urlSafe=false, so output uses the plain table and '=' padding, with
		/// line breaks when they are enabled.
		/// </summary>
		internal void EncodeSegment() {
			EncodeStream(InputStream, output, options.IsBusy, true, false);
		}

		/// <summary>
		/// Maps a 6-bit index (0..63) to a character; in URL-safe mode only indices 62 and 63
		/// differ from charTable.
		/// </summary>
		private static char GetEncodedChar(int index, bool urlSafe) {
			if (urlSafe) {
				if (index == 62)
					return '-';
				if (index == 63)
					return '_';
			}
			return charTable[index];
		}

		/// <summary>
		/// Reads up to three bytes at a time, and ReadInto's count selects the case, with -1 ending
		/// the stream. A full group gives four characters, while a short final group gives two or
		/// three.
		/// </summary>
		private void EncodeStream(StreamWrapper source, StreamWrapper target, bool insertLineBreaks, bool pad, bool urlSafe) {
			byte[] group = new byte[3];
			int lineLength = 0;
			while (true) {
				int count = source.ReadInto(group);
				// Progress is reported only for the instance's own streams, and before the end
				// check so that the final read is reported too.
				if (source == InputStream && target == output)
					WriteWithProgress();
				if (count == -1)
					return;
				if (count == 1) {
					// Example: one byte 77 gives indices 77>>2 = 19 and (77<<4)&48 = 16, followed
					// by '==' when padding.
					target.WriteChar(GetEncodedChar(group[0] >> 2 & 63, urlSafe));
					target.WriteChar(GetEncodedChar(group[0] << 4 & 48, urlSafe));
					if (pad && !urlSafe) {
						target.WriteChar('=');
						target.WriteChar('=');
					}
				} else if (count == 2) {
					target.WriteChar(GetEncodedChar(group[0] >> 2 & 63, urlSafe));
					target.WriteChar(GetEncodedChar((group[0] << 4 & 48) + (group[1] >> 4 & 15), urlSafe));
					target.WriteChar(GetEncodedChar(group[1] << 2 & 60, urlSafe));
					if (pad && !urlSafe)
						target.WriteChar('=');
				} else if (count == 3) {
					target.WriteChar(GetEncodedChar(group[0] >> 2 & 63, urlSafe));
					target.WriteChar(GetEncodedChar((group[0] << 4 & 48) + (group[1] >> 4 & 15), urlSafe));
					target.WriteChar(GetEncodedChar((group[1] << 2 & 60) + (group[2] >> 6 & 3), urlSafe));
					target.WriteChar(GetEncodedChar(group[2] & 63, urlSafe));
				} else {
					// A count of 0 writes nothing and does not advance the line counter.
					continue;
				}
				if (insertLineBreaks && !urlSafe) {
					lineLength += 4;
					// Four characters are counted per group, so a break is written only when the
					// running total exactly equals options.Port; the counter then restarts from
					// zero.
					if (lineLength == options.Port) {
						target.WriteBytes(TextBufferBase.crBytes);
						target.WriteBytes(TextBufferBase.lfBytes);
						lineLength = 0;
					}
				}
			}
		}

		internal void DecodeLenient() {
			DecodeStream(InputStream, output, true);
		}

		internal void DecodeStrict() {
			DecodeStream(InputStream, output, false);
		}

		/// <summary>
		/// Collects four decoded 6-bit values per output group from a 64 KB read buffer, which is
		/// refilled whenever it is used up.
		/// </summary>
		private void DecodeStream(StreamWrapper source, StreamWrapper target, bool lenient) {
			sbyte[] quartet = new sbyte[4];
			byte[] buffer = new byte[65536];
			int position = 0;
			int length = 0;
			while (true) {
				int count = 0;
				while (count < 4) {
					if (position >= length) {
						position = 0;
						length = source.ReadInto(buffer);
					}
					if (source == InputStream && target == output)
						WriteWithProgress();
					if (length == 0)
						continue;
					if (length < 0) {
						// In lenient mode, a partial group at end of input is filled with 99, a
						// marker that tells the writer below how many bytes the group holds. In
						// strict mode the partial group is dropped.
						if (lenient && count > 0) {
							while (count < 4)
								quartet[count++] = 99;
						}
						break;
					}
					int c = buffer[position++];
					// The bound check keeps c inside decodeTable, and negative table entries mark
					// characters outside the alphabet.
					if (c < instanceCount && decodeTable[c] >= 0) {
						quartet[count++] = decodeTable[c];
					} else if (lenient && c == '-') {
						quartet[count++] = 62;
					} else if (lenient && c == '_') {
						quartet[count++] = 63;
					} else if (GetFlagA() && c != '\r' && c != '\n' && c != ' ' && c != '\t') {
						throw new CodedException(26, ErrorFormatter.Format(null, 915544198, 0));
					}
				}
				if (count == 4) {
					// Example: quartet 19, 16, 99, 99 writes one byte, (19<<2 | 16>>4) & 255 = 77.
					if (quartet[3] != 99) {
						target.WriteInt32((quartet[0] << 2 | quartet[1] >> 4) & 255);
						target.WriteInt32((quartet[1] << 4 | quartet[2] >> 2) & 255);
						target.WriteInt32((quartet[2] << 6 | (byte)quartet[3]) & 255);
					} else if (quartet[2] != 99) {
						target.WriteInt32((quartet[0] << 2 | quartet[1] >> 4) & 255);
						target.WriteInt32((quartet[1] << 4 | quartet[2] >> 2) & 255);
					} else {
						target.WriteInt32((quartet[0] << 2 | quartet[1] >> 4) & 255);
					}
				}
				// End of input is checked only after the last group has been written.
				if (length < 0)
					return;
			}
		}

		/// <summary>
		/// Reads up to five bytes at a time and writes eight characters, taking 5-bit groups from
		/// the top of each byte and filling unused positions with '='.
		/// </summary>
		internal void EncodeInputToOutput() {
			byte[] block = new byte[5];
			// When GetFlagB is true, the offset selects the second 32-entry range of
			// base64Alphabet.
			int offset = GetFlagB() ? 32 : 0;
			while (true) {
				int count = InputStream.ReadInto(block);
				WriteWithProgress();
				switch (count) {
				case -1:
					return;
				case 1:
					// Example: one byte 77 gives (77>>3)&31 = 9 and (77<<2)&28 = 20, followed by
					// six '='.
					output.WriteChar(base64Alphabet[(block[0] >> 3 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[0] << 2 & 28) + offset]);
					output.WriteChar('=');
					output.WriteChar('=');
					output.WriteChar('=');
					output.WriteChar('=');
					output.WriteChar('=');
					output.WriteChar('=');
					break;
				case 2:
					output.WriteChar(base64Alphabet[(block[0] >> 3 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					output.WriteChar(base64Alphabet[(block[1] >> 1 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[1] << 4 & 16) + offset]);
					output.WriteChar('=');
					output.WriteChar('=');
					output.WriteChar('=');
					output.WriteChar('=');
					break;
				case 3:
					output.WriteChar(base64Alphabet[(block[0] >> 3 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					output.WriteChar(base64Alphabet[(block[1] >> 1 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[1] << 4 & 16) + (block[2] >> 4 & 15) + offset]);
					output.WriteChar(base64Alphabet[(block[2] << 1 & 30) + offset]);
					output.WriteChar('=');
					output.WriteChar('=');
					output.WriteChar('=');
					break;
				case 4:
					output.WriteChar(base64Alphabet[(block[0] >> 3 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					output.WriteChar(base64Alphabet[(block[1] >> 1 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[1] << 4 & 16) + (block[2] >> 4 & 15) + offset]);
					output.WriteChar(base64Alphabet[(block[2] << 1 & 30) + (block[3] >> 7 & 1) + offset]);
					output.WriteChar(base64Alphabet[(block[3] >> 2 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[3] << 3 & 24) + offset]);
					output.WriteChar('=');
					break;
				case 5:
					output.WriteChar(base64Alphabet[(block[0] >> 3 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[0] << 2 & 28) + (block[1] >> 6 & 3) + offset]);
					output.WriteChar(base64Alphabet[(block[1] >> 1 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[1] << 4 & 16) + (block[2] >> 4 & 15) + offset]);
					output.WriteChar(base64Alphabet[(block[2] << 1 & 30) + (block[3] >> 7 & 1) + offset]);
					output.WriteChar(base64Alphabet[(block[3] >> 2 & 31) + offset]);
					output.WriteChar(base64Alphabet[(block[3] << 3 & 24) + (block[4] >> 5 & 7) + offset]);
					output.WriteChar(base64Alphabet[(block[4] & 31) + offset]);
					break;
				}
			}
		}
	}
}
