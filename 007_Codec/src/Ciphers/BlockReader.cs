/*
 * Reads and writes tag-length-value data in the ASN.1 BER layout. Each block is one tag byte, a
 * short or long-form length, and then its contents; an indefinite length is closed by a two-byte
 * zero terminator. The reading side walks a shared buffer between position and limit: CanReadBlock
 * peeks at headers, Seek jumps to the n-th element, and OpenSubReader gives child readers that
 * work over one block's contents. A child hands its end position back to its parent through
 * SkipHeader. The writing side appends encoded integers, object identifiers and raw blocks to an
 * in-memory output, and Finish can wrap the result in one outer header.
 */
namespace Ciphers
{
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	internal sealed class BlockReader
	{
		protected internal byte[] buffer;
		protected internal int position;
		/// <summary>
		/// Start of element number elementIndex, cached so Seek can continue forward without
		/// rescanning from the first element.
		/// </summary>
		private int markPosition;
		private int elementIndex;
		protected internal int limit;
		protected internal int currentByte;
		protected internal int blockLength;
		/// <summary>
		/// Set when a length byte is 0x80, the indefinite form; blockLength then keeps its previous
		/// value.
		/// </summary>
		protected internal bool isEmpty;
		/// <summary>
		/// Copied from the parent's isEmpty, so a child inside an indefinite block accepts any
		/// header and skips the two-byte terminator at its end.
		/// </summary>
		protected internal bool isStored;
		protected internal bool isTerminator;
		private MemoryOutput output;
		protected internal BlockReader parent;
		internal bool shouldFlush;
		/// <summary>
		/// Position inside output that WriteEntry records for a nested block; a positive value
		/// makes Finish use the indefinite form.
		/// </summary>
		internal int offset;
		/// <summary>
		/// Its Offset is the outer tag byte that Finish writes; zero means Finish adds no wrapper.
		/// </summary>
		private KeyBlobReader.RotationState tag;

		internal BlockReader(byte[] e, int p, BlockReader parentReader)
		{
			tag = new KeyBlobReader.RotationState();
			shouldFlush = true;
			buffer = e;
			tag.Offset = p;
			isStored = parentReader.isEmpty;
			limit = e.Length;
			parent = parentReader;
		}

		internal BlockReader(byte[] e, int p)
		{
			tag = new KeyBlobReader.RotationState();
			shouldFlush = true;
			buffer = e;
			tag.Offset = p;
			limit = e.Length;
		}

		internal BlockReader(byte[] e)
		{
			tag = new KeyBlobReader.RotationState();
			tag.Offset = 0;
			shouldFlush = true;
			buffer = e;
			limit = e.Length;
		}

		/// <summary>
		/// Only this constructor creates output, so the writing methods and Finish need an instance
		/// built here.
		/// </summary>
		internal BlockReader()
		{
			tag = new KeyBlobReader.RotationState();
			buffer = WriterBase.EmptyBytes;
			tag.Offset = 0;
			shouldFlush = true;
			output = new MemoryOutput();
		}

		static BlockReader()
		{
			Session.RegisterResourceResolver();
		}

		internal int GetCurrentByte()
		{
			return currentByte;
		}

		internal bool IsBlockEnd()
		{
			return !this.CanReadBlock();
		}

		/// <summary>
		/// Peeks at the next header without consuming it. It returns false at limit or at a
		/// terminator, and true inside an indefinite parent. Otherwise it returns true only if the
		/// whole block fits in buffer.
		/// </summary>
		protected internal bool CanReadBlock()
		{
			int savedPosition = position;
			int savedLength = blockLength;
			int savedByte = currentByte;
			bool result;
			try
			{
				if (position >= limit)
				{
					result = false;
				}
				else
				{
					this.ReadHeader();
					if (isTerminator)
					{
						result = false;
					}
					else if (isStored)
					{
						result = true;
					}
					else
					{
						result = position + blockLength - 1 < buffer.Length;
					}
				}
			}
			catch (DecodeException ex)
			{
				// Error 447 comes from reading past limit, which here just means that no further
				// block exists.
				if (ex.GetErrorCode() != 447)
				{
					throw;
				}

				result = false;
			}

			// Only these three fields are restored; isTerminator and isEmpty stay as the peeked
			// header set them.
			position = savedPosition;
			blockLength = savedLength;
			currentByte = savedByte;
			return result;
		}

		/// <summary>
		/// Narrows this reader to the contents of the next block by copying them into a new buffer
		/// and resetting every cursor, so later reads and Seek calls index inside that block.
		/// </summary>
		internal void ResetBuffer()
		{
			this.ReadHeader();
			if (position + blockLength > buffer.Length)
			{
				throw new DecodeException(447, StringDecoder2.DecodeString(8, 4, 711962354));
			}

			byte[] content = new byte[blockLength];
			ArrayCopier.Copy(buffer, position, content, 0, blockLength);
			buffer = content;
			limit = blockLength;
			elementIndex = 0;
			markPosition = 0;
			position = 0;
		}

		/// <summary>
		/// Joins the values with '.' between them, each widened as unsigned so negative ints print
		/// as large positive numbers.
		/// </summary>
		internal static string DecodeChars(int[] e)
		{
			StringBuilder text = new StringBuilder();
			int count = e.Length;
			for (int i = 0; i < count; i++)
			{
				ChunkCodec.AppendNumber<StringBuilder>(text, 4294967295L & e[i], 'Α', 946);
				if (i < count - 1)
				{
					Hash384Algorithm.AppendChar<StringBuilder>(text, '.', 200, 154);
				}
			}

			return text.ToString();
		}

		/// <summary>
		/// The child reader gets element e's contents as its buffer and the tag byte just read as
		/// its context value.
		/// </summary>
		internal BlockReader CreateChild(int e)
		{
			return new BlockReader(this.ReadBytes(e), currentByte);
		}

		/// <summary>
		/// Decodes a big-endian two's-complement integer. If the top bit of the first content byte
		/// is set, the value starts at -1. For example, the bytes FF 80 with length 2 give -1, then
		/// -128.
		/// </summary>
		internal int ReadLength()
		{
			this.ReadHeader();
			if (blockLength > 4)
			{
				for (int i = 0; i < blockLength - 4; i++)
				{
					if (this.ReadByte() != 0)
					{
						throw new DecodeException(446, StringDecoder.DecryptString(1856255623, 6L, 6, null));
					}
				}
			}

			int value = (this.PeekByte() & 128) != 0 ? -1 : 0;
			for (int i = 0; i < blockLength; i++)
			{
				value = value << 8 | this.ReadByte();
			}

			return value;
		}

		internal byte[] ReadBytes(int e)
		{
			this.Seek(e);
			return this.ReadBlock();
		}

		/// <summary>
		/// The child shares buffer and starts at the contents. It is bounded to the block's end
		/// unless the length is indefinite, in which case it runs to the end of the buffer.
		/// </summary>
		protected internal BlockReader OpenSubReader()
		{
			this.ReadHeader();
			BlockReader child = new BlockReader(buffer, currentByte, this);
			child.position = position;
			if (!isEmpty)
			{
				child.limit = position + blockLength;
			}

			return child;
		}

		/// <summary>
		/// Must be called once the child has no more blocks. It steps over the terminator when the
		/// parent is indefinite and then moves the parent's position past this block.
		/// </summary>
		protected internal void SkipHeader()
		{
			if (!this.IsBlockEnd())
			{
				throw new DecodeException(446, StringDecoder.DecryptString(1856255622, 15L, 7, null));
			}

			if (isStored)
			{
				position += 2;
			}

			if (parent != null)
			{
				parent.position = position;
			}
		}

		internal byte[] ReadBlock()
		{
			this.ReadHeader();
			if (!isEmpty)
			{
				if (position + blockLength > buffer.Length)
				{
					throw new DecodeException(447, StringDecoder2.DecodeString(1, 8, 711962363));
				}

				byte[] content = new byte[blockLength];
				ArrayCopier.Copy(buffer, position, content, 0, blockLength);
				position += blockLength;
				return content;
			}

			// For an indefinite header, moves back over the two header bytes so that OpenSubReader
			// can read them again. It then concatenates the contents of every inner block,
			// recursing through nested indefinite blocks, and finally skips the terminator.
			if ((currentByte | 32) == 0)
			{
				throw new DecodeException(446, StringDecoder.DecryptString(1856255620, 7L, 5, null));
			}

			position -= 2;
			BlockReader segments = this.OpenSubReader();
			ByteBuffer2 collected = new ByteBuffer2();
			while (!segments.IsBlockEnd())
			{
				collected.Commit(segments.ReadBlock());
			}

			segments.SkipHeader();
			return collected.ToArray();
		}

		internal int[] ReadIntArray(int e)
		{
			this.Seek(e);
			return this.ReadTable();
		}

		internal string ReadString()
		{
			return DecodeChars(this.ReadTable());
		}

		/// <summary>
		/// Decodes base-128 subidentifiers into slots starting at index 1, so slot 0 is free for
		/// splitting the first value by 40. For example, 2A 86 48 gives 42 and then 840, which
		/// become [1, 2, 840].
		/// </summary>
		internal int[] ReadTable()
		{
			int count = 1;
			int[] parts = new int[255];
			this.ReadHeader();
			if (blockLength == 0)
			{
				throw new DecodeException(446, StringDecoder.DecryptString(1856255616, 15L, 1, null));
			}

			int remaining = blockLength;
			while (remaining > 0)
			{
				int value = 0;
				int current;
				do
				{
					current = this.ReadByte();
					// Checked before the 7-bit shift, so a value whose top seven bits are used is
					// rejected instead of overflowing.
					if ((value & 4261412864L) != 0L)
					{
						throw new DecodeException(446, DiagnosticLog.DecodeString(968020576, 6, 3));
					}

					value = (value << 7) + (current & -129);
					remaining--;
				}
				while ((current & 128) != 0);

				// Slot 0 is reserved, so at most 254 values fit.
				if (count == 255)
				{
					throw new DecodeException(446, Sha224Algorithm.JoinToString<object, object, object>(GenericWriter.DecodeString('n', 1302887189, 6), (object)255, ErrorFormatter.DecodeString(1038538760, null, null, 0), 'ɲ', 630));
				}

				parts[count++] = value;
			}

			int[] result = new int[count];
			ArrayCopier.Copy(parts, 0, result, 0, count);
			int first = result[1];
			result[0] = first / 40;
			result[1] = first % 40;
			return result;
		}

		internal string ReadStringAt(int e)
		{
			return DecodeChars(this.ReadIntArray(e));
		}

		internal void VerifyEmpty()
		{
			this.ReadHeader();
			if (blockLength != 0)
			{
				throw new DecodeException(446, StringDecoder.DecryptString(1856255635, 8L, 0, null));
			}
		}

		/// <summary>
		/// Rejects a tag whose low five bits are all set, because only single-byte tags are
		/// handled.
		/// </summary>
		internal void ReadHeader()
		{
			currentByte = this.ReadByte();
			if ((currentByte & 31) == 31)
			{
				throw new DecodeException(305, StringDecoder.DecryptString(1856255672, 15L, 2, null));
			}

			this.ReadFlags();
		}

		internal void ReadFlags()
		{
			int lengthByte = this.ReadByte();
			// Clearing bit 5 lets 00 00 and 20 20 both count as terminators.
			isTerminator = (currentByte & -33) == 0 && (lengthByte & -33) == 0;
			if (isTerminator)
			{
				return;
			}

			if ((lengthByte & 128) <= 0)
			{
				isEmpty = false;
				blockLength = lengthByte;
				return;
			}

			// In the long form, the low seven bits give the number of length bytes, at most four.
			// For example, 82 01 00 gives 256.
			lengthByte = (byte)(lengthByte & -129);
			isEmpty = lengthByte == 0;
			if (isEmpty)
			{
				return;
			}

			if (lengthByte > 4)
			{
				throw new DecodeException(446, StringDecoder.DecryptString(1856255625, 3L, 8, null));
			}

			blockLength = 0;
			for (int i = 0; i < lengthByte; i++)
			{
				blockLength = blockLength << 8 | this.ReadByte();
			}
		}

		/// <summary>
		/// Bounds are checked against limit, not buffer.Length, so a child never reads beyond its
		/// block.
		/// </summary>
		protected internal int PeekByte()
		{
			if (position >= limit)
			{
				throw new DecodeException(447, StringDecoder2.DecodeString(7, 8, 711962365));
			}

			return buffer[position] & 255;
		}

		internal int ReadByte()
		{
			if (position >= limit)
			{
				throw new DecodeException(447, StringDecoder2.DecodeString(2, 9, 711962360));
			}

			return buffer[position++] & 255;
		}

		/// <summary>
		/// Moving backward restarts from element 0. Otherwise it continues from the cached mark and
		/// skips whole blocks by their length until reaching element e.
		/// </summary>
		internal void Seek(int e)
		{
			if (e < elementIndex)
			{
				markPosition = 0;
				elementIndex = 0;
			}

			position = markPosition;
			while (elementIndex < e)
			{
				this.ReadHeader();
				position += blockLength;
				elementIndex++;
			}

			markPosition = position;
		}

		/// <summary>
		/// Collects each run of characters that pass IsNumeric, skipping the separators between
		/// runs, and parses each run into one slot.
		/// </summary>
		internal static int[] EncodeToInts(string e)
		{
			int[] parts = new int[255];
			int count = 0;
			int start = 0;
			int end = 0;
			int length = MessageDispatcher.CountString<string>(e, 1023, 'ΰ');
			while (end < length)
			{
				start = end;
				while (start < length && !ReadStream.IsNumeric(ByteArraySerializer.CharAt<string>(e, start, 842, '̲'), '\u009F', '®'))
				{
					start++;
				}

				end = start;
				while (end < length && ReadStream.IsNumeric(ByteArraySerializer.CharAt<string>(e, end, 421, 'ǝ'), 'ʜ', 'ʭ'))
				{
					end++;
				}

				if (start != end)
				{
					parts[count++] = (int)NativeCalls.ParseNumber<string>(BufferCopier.Substring(e, start, end), 533, 543);
				}
			}

			int[] result = new int[count];
			ArrayCopier.Copy(parts, 0, result, 0, count);
			return result;
		}

		internal void SetContextValue(int e)
		{
			tag.Offset = e;
		}

		/// <summary>
		/// Appends a finished payload. When that payload marks an indefinite end, its offset is
		/// made relative to this output by adding the bytes already written.
		/// </summary>
		internal void WriteEntry(PayloadBlock e)
		{
			if (e.Offset > 0)
			{
				offset = e.Offset + (int)output.GetLength();
			}

			try
			{
				output.Write(e.Payload);
			}
			catch (IOException ex)
			{
				throw new DecodeException(ex);
			}
		}

		internal void WriteBytes(byte[] e)
		{
			try
			{
				output.Write(e);
			}
			catch (IOException ex)
			{
				throw new DecodeException(ex);
			}
		}

		internal void WriteInt(int e)
		{
			WriteVarint(e, 2);
		}

		internal void WriteEnd()
		{
			WriteLength(5);
		}

		internal void WriteString(string e, int p)
		{
			this.WriteObjectIdentifier(EncodeToInts(e), 6);
		}

		internal void WriteText(string e)
		{
			this.WriteObjectIdentifier(EncodeToInts(e), 6);
		}

		internal void ResetContext()
		{
			tag.Offset = 48;
		}

		/// <summary>
		/// Uses the fewest bytes that still keep the sign. Leading bytes are dropped while the top
		/// nine bits are all zero or all one. For example, 5 needs one byte and 128 needs two (00
		/// 80).
		/// </summary>
		internal void WriteVarint(int e, int p)
		{
			int value = e;
			int count = 4;
			while (((value & 4286578688L) == 0L || (value & 4286578688L) == 4286578688L) && count > 1)
			{
				count--;
				value <<= 8;
			}

			try
			{
				WriteHeader(output, p, count);
			}
			catch (IOException ex)
			{
				throw new DecodeException(ex);
			}

			for (; count > 0; count--)
			{
				output.Write((int)(byte)((uint)value >> 24));
				value <<= 8;
			}
		}

		internal void WriteBlock(byte[] e, int p)
		{
			if (e == null)
			{
				throw new DecodeException(445, Sha224Algorithm.DecodeString(1, 668913687, null, null));
			}

			try
			{
				WriteHeader(output, p, e.Length);
				output.Write(e);
			}
			catch (IOException ex)
			{
				throw new DecodeException(ex);
			}
		}

		/// <summary>
		/// Requires a non-empty array whose first byte is at most 7.
		/// </summary>
		internal void WriteBlockChecked(byte[] e, int p)
		{
			if (e == null || e.Length == 0 || e[0] > 7)
			{
				throw new DecodeException(445, Sha224Algorithm.DecodeString(0, 668913686, null, null));
			}

			this.WriteBlock(e, p);
		}

		internal void WriteLength(int e)
		{
			try
			{
				WriteHeader(output, e, 0);
			}
			catch (IOException ex)
			{
				throw new DecodeException(ex);
			}
		}

		/// <summary>
		/// The first two values are packed into one byte as 40*a+b. Each later value is written in
		/// base-128, most significant group first, with bit 7 set on every byte except the last.
		/// </summary>
		private void WriteObjectIdentifier(int[] e, int p)
		{
			int count = e.Length;
			int index = 0;
			MemoryOutput encoded = new MemoryOutput();
			if (count >= 2)
			{
				encoded.Write(40 * e[0] + e[1]);
				index += 2;
			}
			else
			{
				encoded.Write(0);
				index++;
			}

			while (index < count)
			{
				uint value = (uint)e[index++];
				if (value < 127u)
				{
					encoded.Write((long)value);
					continue;
				}

				// Finds the highest non-zero 7-bit group. For example, for 300 it is the group at
				// shift 7, which gives the output bytes 82 2C.
				uint highestMask = 127u;
				int highestShift = 0;
				uint mask = 127u;
				int shift = 0;
				while (mask != 0u)
				{
					if ((value & mask) != 0u)
					{
						highestMask = mask;
						highestShift = shift;
					}

					mask <<= 7;
					shift += 7;
				}

				while (highestMask != 127u)
				{
					if (highestMask == 31457280u)
					{
						highestMask = 266338304u;
					}

					encoded.Write((long)((value & highestMask) >> highestShift | 128u));
					highestMask >>= 7;
					highestShift -= 7;
				}

				encoded.Write((long)(value & highestMask));
			}

			byte[] bytes = encoded.ToArray();
			try
			{
				WriteHeader(output, p, bytes.Length);
				output.Write(bytes);
			}
			catch (IOException ex)
			{
				throw new DecodeException(ex);
			}
		}

		private static void WriteHeader(BaseWriter e, int p, int length)
		{
			e.Write(p);
			WriteLengthBytes(e, length);
		}

		private static void WriteIndefiniteHeader(BaseWriter e, int p)
		{
			e.Write(p);
			e.Write(128);
		}

		/// <summary>
		/// Values below 128 use the short form. Larger ones write 0x80 plus the count of
		/// significant bytes, followed by those bytes big-endian. For example, 300 becomes 82 01
		/// 2C.
		/// </summary>
		private static void WriteLengthBytes(BaseWriter e, int p)
		{
			if (p < 128)
			{
				e.Write(p);
				return;
			}

			int count = 0;
			for (int i = 0; i < 4; i++)
			{
				if (p >> 8 * i != 0)
				{
					count = i + 1;
				}
			}

			e.Write(count | 128);
			for (int i = count; i > 0; i--)
			{
				e.Write((long)(((uint)p >> (8 * i - 8)) & 255u));
			}
		}

		internal void SetShouldFlush(bool e)
		{
			shouldFlush = e;
		}

		internal byte[] FinishBytes()
		{
			return this.Finish().Payload;
		}

		/// <summary>
		/// With tag zero, returns output as is. Otherwise it wraps output in a header for that tag.
		/// </summary>
		internal PayloadBlock Finish()
		{
			PayloadBlock block = new PayloadBlock();
			if (tag.Offset == 0)
			{
				block.Payload = output.ToArray();
				block.Offset = offset;
				return block;
			}

			MemoryOutput writer = new MemoryOutput();
			try
			{
				// A definite length is only possible when no nested indefinite end was recorded
				// and shouldFlush is set. Otherwise it writes the indefinite header, adds two to
				// offset for that header, and appends two zero bytes as the terminator.
				if (offset <= 0 && shouldFlush)
				{
					WriteHeader(writer, tag.Offset, (int)output.GetLength());
				}
				else
				{
					WriteIndefiniteHeader(writer, tag.Offset);
					block.Offset = offset + 2;
				}

				writer.Write(output.ToArray());
				if (block.Offset != 0)
				{
					writer.Write(new byte[2]);
				}

				block.Payload = writer.ToArray();
			}
			catch (IOException ex)
			{
				throw new DecodeException(ex);
			}

			return block;
		}

		/// <summary>
		/// Returns the first character index of line p only when check XOR key minus 82 is zero; in
		/// every other case it returns 0.
		/// </summary>
		internal static int GetLineStartIndex<T0>(T0 e, int p, short key, int check) where T0 : TextBoxBase
		{
			if (((check ^ key) - 82) == 0)
			{
				return e.GetFirstCharIndexFromLine(p);
			}

			return 0;
		}
	}
}
