/*
 * Reads and writes ASN.1 BER/DER data, a tag byte followed by a length and then the content. For
 * reading, a cursor walks a byte array with position and limit. ReadTagAndLength fills header,
 * contentLength and the indefinite/end-of-contents flags, and the Read* methods then use those
 * fields. SeekTo uses a cached mark and element counter to skip whole elements. For writing, the
 * parameterless constructor creates an output buffer that the Write* methods append to.
 * BuildEncoded then wraps that buffer in the cursor's tag, using the indefinite form when a nested
 * element needs it.
 */
using System;
using System.IO;
using System.Text;

namespace Codec
{
	internal sealed class ByteCursor
	{
		/// <summary>
		/// Runs once, before the type is first used.
		/// </summary>
		static ByteCursor()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		protected internal byte[] data = TextBufferBase.emptyBytes;

		/// <summary>
		/// Index of the next byte to read in data; reads fail with code 447 once it reaches limit.
		/// </summary>
		protected internal int position;

		/// <summary>
		/// Position just after the element that context.Index counts to, so forward SeekTo calls
		/// resume here instead of rescanning from 0.
		/// </summary>
		private int markPosition;

		/// <summary>
		/// Exclusive end of readable bytes: the whole array, or the end of a definite-length
		/// element for a child from OpenNested.
		/// </summary>
		protected internal int limit;

		protected internal int header;

		protected internal int contentLength;

		protected internal bool isIndefinite;

		protected internal bool isConstructed;

		protected internal bool isEndOfContents;

		private int tag;

		/// <summary>
		/// Cursor that opened this one; ConsumeEndOfContents copies the finished position back to
		/// it.
		/// </summary>
		protected internal ByteCursor parent;

		internal bool isDefinite = true;

		/// <summary>
		/// Set by WriteElement when a written child ended in indefinite form; a nonzero value
		/// forces BuildEncoded to use the indefinite form too.
		/// </summary>
		internal int trailingBytes;

		/// <summary>
		/// Owner is the output buffer for writing; Index counts elements skipped by SeekTo.
		/// </summary>
		private WriterBase.Context context = new WriterBase.Context();

		internal ByteCursor(byte[] data, int tag, ByteCursor parent)
		{
			this.data = data;
			this.tag = tag;
			// A child of an indefinite-length parent must end with a two-byte end-of-contents
			// marker, which ConsumeEndOfContents skips.
			this.isConstructed = parent.isIndefinite;
			this.limit = data.Length;
			this.parent = parent;
		}

		internal ByteCursor(byte[] data, int tag)
		{
			this.data = data;
			this.tag = tag;
			this.limit = data.Length;
		}

		internal ByteCursor(byte[] data)
		{
			this.data = data;
			this.limit = data.Length;
		}

		internal ByteCursor()
		{
			this.context.Owner = new StreamBuffer();
		}

		internal int GetHeader()
		{
			return this.header;
		}

		internal bool HasMoreContent()
		{
			return !this.TryReadElement();
		}

		/// <summary>
		/// Checks without consuming input whether a complete element can be read next: false at the
		/// limit, on an end-of-contents marker, or when a primitive element's content runs past the
		/// array. The three fields are restored afterwards, but isIndefinite and isEndOfContents
		/// keep the values from the look-ahead.
		/// </summary>
		protected internal bool TryReadElement()
		{
			bool result = false;
			int savedPosition = this.position;
			int savedLength = this.contentLength;
			int savedHeader = this.header;
			try
			{
				if (this.position < this.limit)
				{
					this.ReadTagAndLength();
					if (!this.isEndOfContents)
					{
						if (this.isConstructed)
						{
							result = true;
						}
						else
						{
							result = this.position + this.contentLength - 1 < this.data.Length;
						}
					}
				}
			}
			catch (CodedException ex)
			{
				// Only 447, the read-past-limit error, means "no element"; other decoding errors
				// still propagate.
				if (ex.GetCode() != 447)
				{
					throw;
				}
				result = false;
			}
			this.position = savedPosition;
			this.contentLength = savedLength;
			this.header = savedHeader;
			return result;
		}

		/// <summary>
		/// Replaces data with just the content of the next element, so later SeekTo indexes count
		/// the elements inside it from 0.
		/// </summary>
		internal void TrimBuffer()
		{
			this.ReadTagAndLength();
			if (this.position + this.contentLength > this.data.Length)
			{
				throw new CodedException(447, CertificateTransform.DecodeString(699238851, null, 5, 4));
			}
			byte[] content = new byte[this.contentLength];
			ChannelHelpers.CopyArray(this.data, this.position, content, 0, this.contentLength);
			this.data = content;
			this.limit = this.contentLength;
			this.context.Index = 0;
			this.markPosition = 0;
			this.position = 0;
		}

		internal static string FormatObjectId(int[] components)
		{
			StringBuilder builder = new StringBuilder();
			int count = components.Length;
			for (int i = 0; i < count; i++)
			{
				ProtocolException.Ⴍ<StringBuilder>(builder, 4294967295L & components[i], 'ϣ', 993);
				if (i < count - 1)
				{
					NativeStringReader.Ⴓ<StringBuilder>(builder, '.', 462, 'Ɖ');
				}
			}
			return builder.ToString();
		}

		internal ByteCursor SubReader(int index)
		{
			return new ByteCursor(this.ReadBytes(index), this.header);
		}

		/// <summary>
		/// Decodes an INTEGER into an int. Content longer than 4 bytes is accepted only if the
		/// extra leading bytes are zero. The top bit of the first kept byte sign-extends the
		/// result: content FF 85 gives -1, then -1, then -123.
		/// </summary>
		internal int ReadLength()
		{
			this.ReadTagAndLength();
			int index = 0;
			for (; index < this.contentLength - 4; index++)
			{
				if (this.ReadByte() != 0)
				{
					throw new CodedException(446, CertificateSaveDialog.Ⴅ(23, 1902180955, 7));
				}
			}
			int value = (this.PeekByte() & 128) != 0 ? -1 : 0;
			for (; index < this.contentLength; index++)
			{
				value = value << 8 | this.ReadByte();
			}
			return value;
		}

		internal byte[] ReadBytes(int index)
		{
			this.SeekTo(index);
			return this.ReadContent();
		}

		protected internal ByteCursor OpenNested()
		{
			this.ReadTagAndLength();
			// The child shares the same array and starts at this element's content.
			ByteCursor child = new ByteCursor(this.data, this.header, this);
			child.position = this.position;
			if (!this.isIndefinite)
			{
				child.limit = this.position + this.contentLength;
			}
			return child;
		}

		/// <summary>
		/// Requires the cursor to be at an end-of-contents marker or the limit, and throws
		/// otherwise. It then steps over the two marker bytes when the element was opened inside an
		/// indefinite parent, and hands the new position to the parent.
		/// </summary>
		protected internal void ConsumeEndOfContents()
		{
			if (!this.HasMoreContent())
			{
				throw new CodedException(446, CertificateSaveDialog.Ⴅ(6, 1902180948, 8));
			}
			if (this.isConstructed)
			{
				this.position += 2;
			}
			if (this.parent != null)
			{
				this.parent.position = this.position;
			}
		}

		/// <summary>
		/// Returns a primitive element's content and advances past it. For an indefinite-length
		/// (constructed) string, it concatenates the contents of each nested segment until the
		/// end-of-contents marker.
		/// </summary>
		internal byte[] ReadContent()
		{
			this.ReadTagAndLength();
			if (!this.isIndefinite)
			{
				if (this.position + this.contentLength > this.data.Length)
				{
					throw new CodedException(447, CertificateTransform.DecodeString(699238855, null, 12, 0));
				}
				byte[] content = new byte[this.contentLength];
				ChannelHelpers.CopyArray(this.data, this.position, content, 0, this.contentLength);
				this.position += this.contentLength;
				return content;
			}
			// Steps back over the tag and the 0x80 length byte just read, so that OpenNested reads
			// this header again.
			this.position -= 2;
			ByteCursor child = this.OpenNested();
			ByteBuffer buffer = new ByteBuffer();
			while (!child.HasMoreContent())
			{
				buffer.AppendBytes(child.ReadContent());
			}
			child.ConsumeEndOfContents();
			return buffer.ToArray();
		}

		internal int[] ReadIntArray(int index)
		{
			this.SeekTo(index);
			return this.ReadOidComponents();
		}

		internal string ReadString()
		{
			return FormatObjectId(this.ReadOidComponents());
		}

		/// <summary>
		/// Decodes an OBJECT IDENTIFIER. Each subidentifier is base-128 with bit 0x80 marking
		/// continuation, and the first one packs two arcs as 40*a+b. For example, 2A 86 48 gives 42
		/// and 840, then 1.2.840. Slot 0 is left free for the first arc to be split into.
		/// </summary>
		internal int[] ReadOidComponents()
		{
			int count = 1;
			int[] values = new int[255];
			this.ReadTagAndLength();
			if (this.contentLength == 0)
			{
				throw new CodedException(446, CertificateSaveDialog.Ⴅ(8, 1902180954, 6));
			}
			int remaining = this.contentLength;
			while (remaining > 0)
			{
				int value = 0;
				int current;
				do
				{
					current = this.ReadByte();
					// Stops before a shift by 7 would push set bits out of the 32-bit value.
					if ((value & 4261412864L) != 0L)
					{
						throw new CodedException(446, NativeStrings.DecodeString(0, 818729699, typeof(nsoftware.ZenviRio.UIBinder)));
					}
					value = (value << 7) + (current & -129);
					remaining--;
				}
				while ((current & 128) != 0);
				if (count == 255)
				{
					throw new CodedException(446, Resources2.ConcatValues<object, object, object>(TripleDesTransform.DecodeString(null, 424075549, 6, typeof(TimerLayout)), 255, ErrorText.Ⴃ(null, 8, 'q', 1841367693), 112, 'k'));
				}
				values[count++] = value;
			}
			int[] result = new int[count];
			ChannelHelpers.CopyArray(values, 0, result, 0, count);
			int first = result[1];
			result[0] = first / 40;
			result[1] = first % 40;
			return result;
		}

		internal string ReadStringAt(int index)
		{
			return FormatObjectId(this.ReadIntArray(index));
		}

		internal void SkipToContent()
		{
			this.ReadTagAndLength();
			if (this.contentLength == 0)
			{
				throw new CodedException(446, CertificateSaveDialog.Ⴅ(12, 1902180970, 8));
			}
		}

		internal void ReadTagAndLength()
		{
			this.header = this.ReadByte();
			// Low five bits all set mean the high-tag-number form, which is rejected with code
			// 305.
			if ((this.header & 31) == 31)
			{
				throw new CodedException(305, CertificateSaveDialog.Ⴅ(23, 1902180943, 4));
			}
			this.ReadLengthField();
		}

		internal void ReadLengthField()
		{
			int lengthByte = this.ReadByte();
			// A header byte and a length byte that are zero apart from bit 0x20 count as
			// end-of-contents; contentLength and isIndefinite are then left unchanged.
			this.isEndOfContents = (this.header & -33) == 0 && (lengthByte & -33) == 0;
			if (this.isEndOfContents)
			{
				return;
			}
			if ((lengthByte & 128) == 0)
			{
				this.isIndefinite = false;
				this.contentLength = lengthByte;
				return;
			}
			// Long form: the low seven bits give the count of length bytes that follow. Zero means
			// indefinite length, and more than 4 is rejected. For example, 82 01 2C gives 300.
			lengthByte = (byte)(lengthByte & -129);
			this.isIndefinite = lengthByte == 0;
			if (this.isIndefinite)
			{
				return;
			}
			if (lengthByte > 4)
			{
				throw new CodedException(446, CertificateSaveDialog.Ⴅ(8, 1902180948, 8));
			}
			this.contentLength = 0;
			for (int i = 0; i < lengthByte; i++)
			{
				this.contentLength = this.contentLength << 8 | this.ReadByte();
			}
		}

		protected internal int PeekByte()
		{
			if (this.position >= this.limit)
			{
				throw new CodedException(447, CertificateTransform.DecodeString(699238863, null, 22, 8));
			}
			return this.data[this.position] & 255;
		}

		internal int ReadByte()
		{
			if (this.position >= this.limit)
			{
				throw new CodedException(447, CertificateTransform.DecodeString(699238855, null, 7, 0));
			}
			return this.data[this.position++] & 255;
		}

		/// <summary>
		/// Moves to the start of the element at the given index among siblings, skipping whole
		/// elements by their definite lengths. Going backwards restarts from 0; going forwards
		/// continues from the cached mark. For example, SeekTo(2) followed by SeekTo(3) skips only
		/// one element.
		/// </summary>
		internal void SeekTo(int index)
		{
			if (index < this.context.Index)
			{
				this.markPosition = 0;
				this.context.Index = 0;
			}
			this.position = this.markPosition;
			while (this.context.Index < index)
			{
				this.ReadTagAndLength();
				this.position += this.contentLength;
				this.context.Index = this.context.Index + 1;
			}
			this.markPosition = this.position;
		}

		/// <summary>
		/// Splits the text at the characters for which IsDigitMatch fails and converts each
		/// remaining run. Runs of such separators give no empty parts, and at most 255 parts fit.
		/// </summary>
		internal static int[] ParseObjectId(string text)
		{
			int[] parts = new int[255];
			int count = 0;
			int start = 0;
			int end = 0;
			int length = TextFileWriter.MeasureLength<string>(text, 120, 37);
			do
			{
				start = end;
				while (start < length && !CipherHelpers.IsDigitMatch(SlotPair.ReadChar<string>(text, start, 'ħ', 'Đ'), 'ϙ', 954))
				{
					start++;
				}
				end = start;
				while (end < length && CipherHelpers.IsDigitMatch(SlotPair.ReadChar<string>(text, end, 'Ƌ', 'Ƽ'), 'ā', 354))
				{
					end++;
				}
				if (start != end)
				{
					parts[count++] = (int)TextBoxStateReader.Ⴅ<string>(ByteCopier.ႰႭ(text, start, end), 201, '\u009C');
				}
			}
			while (end < length);
			int[] result = new int[count];
			ChannelHelpers.CopyArray(parts, 0, result, 0, count);
			return result;
		}

		internal void SetTag(int value)
		{
			this.tag = value;
		}

		internal void WriteElement(ControlHelper element)
		{
			if (element.counter > 0)
			{
				this.trailingBytes = element.counter + (int)this.context.Owner.GetLength();
			}
			try
			{
				this.context.Owner.WriteBytes(element.buffer);
			}
			catch (IOException ex)
			{
				throw new CodedException(ex);
			}
		}

		internal void WriteRaw(byte[] bytes)
		{
			try
			{
				this.context.Owner.WriteBytes(bytes);
			}
			catch (IOException ex)
			{
				throw new CodedException(ex);
			}
		}

		internal void WriteInteger(int value)
		{
			this.WriteBase128(value, 2);
		}

		internal void WriteNull()
		{
			this.WriteTagAndLength(5);
		}

		internal void WriteTaggedOid(string text, int unused)
		{
			this.WriteOidComponents(ParseObjectId(text), 6);
		}

		internal void WriteOid(string text)
		{
			this.WriteOidComponents(ParseObjectId(text), 6);
		}

		/// <summary>
		/// Tag 48 (0x30, constructed SEQUENCE) makes BuildEncoded wrap the buffered content in a
		/// sequence header.
		/// </summary>
		internal void BeginSequence()
		{
			this.tag = 48;
		}

		/// <summary>
		/// Writes a minimal two's-complement integer. While the top nine bits are all 0 or all 1,
		/// the top byte is redundant and is dropped. For example, 5 gives 1 byte, 128 keeps 00 80,
		/// and -1 gives FF.
		/// </summary>
		internal void WriteBase128(int value, int tagValue)
		{
			uint mask = 4286578688u;
			int count = 4;
			while (((value & (long)mask) == 0L || (value & (long)mask) == (long)mask) && count > 1)
			{
				count--;
				value <<= 8;
			}
			try
			{
				WriteHeader(this.context.Owner, tagValue, count);
			}
			catch (IOException ex)
			{
				throw new CodedException(ex);
			}
			while (count > 0)
			{
				this.context.Owner.WriteInt32((int)(byte)((uint)value >> 24));
				value <<= 8;
				count--;
			}
		}

		internal void WriteOctetString(byte[] bytes, int tagValue)
		{
			if (bytes == null)
			{
				throw new CodedException(445, StringDecoder.DecryptString(null, 4, 1527738643));
			}
			try
			{
				WriteHeader(this.context.Owner, tagValue, bytes.Length);
				this.context.Owner.WriteBytes(bytes);
			}
			catch (IOException ex)
			{
				throw new CodedException(ex);
			}
		}

		internal void WriteBitString(byte[] bytes, int tagValue)
		{
			// In BER the first content byte of a bit string is the count of unused bits, so it
			// must exist and be 0 to 7.
			if (bytes == null || bytes.Length == 0 || bytes[0] > 7)
			{
				throw new CodedException(445, StringDecoder.DecryptString(null, 8, 1527738655));
			}
			this.WriteOctetString(bytes, tagValue);
		}

		internal void WriteTagAndLength(int tagValue)
		{
			try
			{
				WriteHeader(this.context.Owner, tagValue, 0);
			}
			catch (IOException ex)
			{
				throw new CodedException(ex);
			}
		}

		private void WriteOidComponents(int[] components, int tagValue)
		{
			int count = components.Length;
			int index = 0;
			StreamBuffer output = new StreamBuffer();
			// The first two arcs share one subidentifier, 40*first+second.
			if (count >= 2)
			{
				output.WriteInt32(40 * components[0] + components[1]);
				index += 2;
			}
			else
			{
				output.WriteInt32(0);
				index++;
			}
			while (index < count)
			{
				uint value = (uint)components[index++];
				if (value >= 127u)
				{
					uint mask = 127u;
					int shift = 0;
					uint probe = 127u;
					int probeShift = 0;
					// Finds the highest 7-bit group that has set bits; mask and shift then select
					// that group.
					while (probe != 0u)
					{
						if ((value & probe) != 0u)
						{
							mask = probe;
							shift = probeShift;
						}
						probe <<= 7;
						probeShift += 7;
					}
					while (mask != 127u)
					{
						// The group at shift 28 holds only 4 bits because 127<<28 overflows uint.
						// After shifting it right by 7 the mask has only 4 bits, so it is widened
						// back to the full group at bit 21.
						if (mask == 31457280u)
						{
							mask = 266338304u;
						}
						// Every group except the last carries the 0x80 continuation bit; 840
						// encodes as 86 48.
						output.WriteInt64((long)((value & mask) >> shift | 128u));
						mask >>= 7;
						shift -= 7;
					}
					output.WriteInt64((long)(value & mask));
				}
				else
				{
					output.WriteInt64((long)value);
				}
			}
			byte[] encoded = output.ToArray2();
			try
			{
				WriteHeader(this.context.Owner, tagValue, encoded.Length);
				this.context.Owner.WriteBytes(encoded);
			}
			catch (IOException ex)
			{
				throw new CodedException(ex);
			}
		}

		private static void WriteHeader(StreamWrapper output, int tagValue, int length)
		{
			output.WriteInt32(tagValue);
			WriteLength(output, length);
		}

		private static void WriteIndefiniteHeader(StreamWrapper output, int tagValue)
		{
			output.WriteInt32(tagValue);
			output.WriteInt32(128);
		}

		/// <summary>
		/// Short form below 128. Otherwise it writes 0x80 plus the count of significant bytes, then
		/// those bytes high byte first: 300 gives 82 01 2C.
		/// </summary>
		private static void WriteLength(StreamWrapper output, int length)
		{
			if (length < 128)
			{
				output.WriteInt32(length);
				return;
			}
			int byteCount = 0;
			for (int i = 0; i < 4; i++)
			{
				if (length >> 8 * i != 0)
				{
					byteCount = i + 1;
				}
			}
			output.WriteInt32(byteCount | 128);
			for (int remaining = byteCount; remaining > 0; remaining--)
			{
				output.WriteInt64((long)(((uint)length >> 8 * remaining - 8) & 255u));
			}
		}

		internal void SetDefinite(bool value)
		{
			this.isDefinite = value;
		}

		internal byte[] ToByteArray()
		{
			return this.BuildEncoded().buffer;
		}

		/// <summary>
		/// Tag 0 returns the buffered bytes unwrapped, passing trailingBytes through. Otherwise it
		/// adds a definite header, or an indefinite header with two zero bytes after the content
		/// when isDefinite is false or a child was indefinite. counter reports that pending count
		/// to the enclosing writer's WriteElement.
		/// </summary>
		internal ControlHelper BuildEncoded()
		{
			ControlHelper element = new ControlHelper();
			if (this.tag == 0)
			{
				element.buffer = this.context.Owner.ToArray2();
				element.counter = this.trailingBytes;
				return element;
			}
			StreamBuffer output = new StreamBuffer();
			try
			{
				bool definite = this.trailingBytes > 0 ? false : this.isDefinite;
				if (definite)
				{
					WriteHeader(output, this.tag, (int)this.context.Owner.GetLength());
				}
				else
				{
					WriteIndefiniteHeader(output, this.tag);
					element.counter = this.trailingBytes + 2;
				}
				output.WriteBytes(this.context.Owner.ToArray2());
				if (element.counter != 0)
				{
					output.WriteBytes(new byte[2]);
				}
				element.buffer = output.ToArray2();
			}
			catch (IOException ex)
			{
				throw new CodedException(ex);
			}
			return element;
		}
	}
}
