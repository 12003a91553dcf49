/*
 * Reads and writes ASN.1 BER data: the reading side walks a byte array one tag-and-length header
 * at a time, and the writing side collects encoded elements in an output buffer and wraps them
 * under one outer tag. Reading keeps a cursor, position, bounded by limit; ReadHeader decodes one
 * header and the typed readers build on it, while CreateChild and SkipContents pass the cursor
 * down into a nested element and back to its parent. SkipTo remembers the offset of the last child
 * it reached, so later lookups resume from there instead of rescanning. Writing starts from the
 * parameterless constructor: the Write methods append to the shared buffer, and ReadEncodedValue
 * emits the finished element with either a definite or an indefinite length.
 */
using System;
using System.IO;
namespace Codec
{
	internal sealed class BerStream
	{
		protected internal byte[] data = ManagedResource.EmptyBytes;
		protected internal int position;
		/// <summary>
		/// Offset and index of the child that SkipTo last stopped at, so a later SkipTo to the same
		/// or a higher index resumes from here.
		/// </summary>
		private int childOffset;
		private int childIndex;
		/// <summary>
		/// Exclusive end of the readable region; a child with a definite length gets the end of its
		/// parent's content here.
		/// </summary>
		protected internal int limit;
		/// <summary>
		/// Tag byte from the most recent header, which ReadHeader overwrites on every call.
		/// </summary>
		protected internal int lastByte;
		protected internal int contentLength;
		/// <summary>
		/// Length and flags describe only the most recent header; for indefinite and
		/// end-of-contents headers contentLength holds the raw length byte's value rather than a
		/// size.
		/// </summary>
		protected internal bool isIndefinite;
		protected internal bool isConstructed;
		protected internal bool isEndOfContents;
		protected internal BerStream parent;
		internal bool isOpen = true;
		/// <summary>
		/// Nonzero means an indefinite-length section was embedded earlier, which forces
		/// ReadEncodedValue to use the indefinite form.
		/// </summary>
		internal int pendingLength;
		/// <summary>
		/// Count holds the outer tag used by ReadEncodedValue (0 means no wrapper) and Session is
		/// the output buffer that every write method appends to.
		/// </summary>
		private EncryptedChannel.ConnectionState state = new EncryptedChannel.ConnectionState();

		internal BerStream(byte[] data, int tagValue, BerStream parentAsn1) : this(data, tagValue)
		{
			// The parent has just read this element's header, so the flag tells whether this child
			// lies inside an indefinite-length element and must end with an end-of-contents
			// marker.
			this.isConstructed = parentAsn1.isIndefinite;
			this.parent = parentAsn1;
		}

		internal BerStream(byte[] data, int tagValue) : this(data)
		{
			this.state.Count = tagValue;
		}

		internal BerStream(byte[] data)
		{
			this.state.Count = 0;
			// A reader has no output buffer; only the parameterless constructor creates one.
			this.state.Session = null;
			this.data = data;
			this.limit = data.Length;
		}

		internal int ReadTag()
		{
			return this.lastByte;
		}

		internal bool IsAtEnd()
		{
			return !this.HasContent();
		}

		/// <summary>
		/// Peeks at the next header and restores position, contentLength and lastByte afterwards,
		/// so the cursor does not move; running out of data (error 447) counts as no content, while
		/// any other error is rethrown.
		/// </summary>
		protected internal bool HasContent()
		{
			int savedPosition = this.position;
			int savedLength = this.contentLength;
			int savedTag = this.lastByte;
			bool result = false;
			try
			{
				if (this.position < this.limit)
				{
					this.ReadHeader();
					if (this.isEndOfContents)
					{
						result = false;
					}
					else if (this.isConstructed)
					{
						result = true;
					}
					else
					{
						// A primitive element counts only if its whole content fits inside data.
						result = this.position + this.contentLength - 1 < this.data.Length;
					}
				}
			}
			catch (ProtocolException ex)
			{
				if (ex.GetErrorCode() != 447)
				{
					throw;
				}
				result = false;
			}
			this.position = savedPosition;
			this.contentLength = savedLength;
			this.lastByte = savedTag;
			return result;
		}

		/// <summary>
		/// Replaces data with just the content of the next element and resets the cursor and the
		/// child cache, so later reads and SkipTo calls index into that content.
		/// </summary>
		internal void TrimBuffer()
		{
			this.ReadHeader();
			if (this.position + this.contentLength > this.data.Length)
			{
				throw new ProtocolException(447, ListHandle.GetString(7, 415822172, 8, typeof(ArgumentTypes.Entry)));
			}
			byte[] array = new byte[this.contentLength];
			System.Array.Copy(this.data, this.position, array, 0, this.contentLength);
			this.data = array;
			this.limit = this.contentLength;
			this.childIndex = 0;
			this.childOffset = 0;
			this.position = 0;
		}

		/// <summary>
		/// Each component is printed as an unsigned 32-bit value, so -1 prints as 4294967295;
		/// [1,2,840] gives "1.2.840".
		/// </summary>
		internal static string FormatOid(int[] idList)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = idList.Length;
			for (int i = 0; i < num; i++)
			{
				stringBuilder.Append(4294967295L & (long)idList[i]);
				if (i < num - 1)
				{
					stringBuilder.Append('.');
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The new stream spans only the contents of child numChildren and takes that child's tag
		/// as its outer tag.
		/// </summary>
		internal BerStream OpenSubStream(int numChildren)
		{
			return new BerStream(this.ReadBytes(numChildren), this.lastByte);
		}

		/// <summary>
		/// Decodes a two's-complement integer. Content longer than 4 bytes is accepted only if the
		/// extra leading bytes are zero; the result starts at -1 when the first kept byte has its
		/// high bit set, so FF 7F gives ((-1&lt;&lt;8)|0xFF)&lt;&lt;8|0x7F = -129.
		/// </summary>
		internal int ReadBase128()
		{
			this.ReadHeader();
			if (this.contentLength > 4)
			{
				for (int i = 0; i < this.contentLength - 4; i++)
				{
					if (this.ReadByte() != 0)
					{
						throw new ProtocolException(446, nsoftware.core.GenCertDlg.GetString(988552735, 14, 8));
					}
				}
				this.contentLength = 4;
			}
			int result = (this.PeekByte() & 128) != 0 ? -1 : 0;
			for (int j = 0; j < this.contentLength; j++)
			{
				result = result << 8 | this.ReadByte();
			}
			return result;
		}

		internal byte[] ReadBytes(int numChildren)
		{
			this.SkipTo(numChildren);
			return this.ReadContents();
		}

		/// <summary>
		/// The child shares the same array and starts at the content; for an indefinite length its
		/// limit stays at the end of data, so the end-of-contents marker decides where it stops.
		/// </summary>
		protected internal BerStream CreateChild()
		{
			this.ReadHeader();
			BerStream result = new BerStream(this.data, this.lastByte, this);
			result.position = this.position;
			if (!this.isIndefinite)
			{
				result.limit = this.position + this.contentLength;
			}
			return result;
		}

		/// <summary>
		/// Must be called once the child has consumed every element. Inside an indefinite parent it
		/// steps over the two-byte 00 00 marker, then hands its position back to the parent so the
		/// parent resumes after the whole element.
		/// </summary>
		protected internal void SkipContents()
		{
			if (!this.IsAtEnd())
			{
				throw new ProtocolException(446, nsoftware.core.GenCertDlg.GetString(988552727, 0, 0));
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
		/// A definite length copies the content and moves past it. For an indefinite length the
		/// cursor steps back over the two header bytes (a one-byte tag plus 0x80) so that
		/// CreateChild can read the header again, and then the contents of each nested element are
		/// joined recursively.
		/// </summary>
		internal byte[] ReadContents()
		{
			this.ReadHeader();
			if (!this.isIndefinite)
			{
				if (this.position + this.contentLength > this.data.Length)
				{
					throw new ProtocolException(447, ListHandle.GetString(20, 415822165, 1, typeof(nsoftware.ZenviRio.Utils)));
				}
				byte[] array = new byte[this.contentLength];
				System.Array.Copy(this.data, this.position, array, 0, this.contentLength);
				this.position += this.contentLength;
				return array;
			}
			this.position -= 2;
			BerStream child = this.CreateChild();
			BufferWriter writer = new BufferWriter();
			while (!child.IsAtEnd())
			{
				writer.AppendBytes(child.ReadContents());
			}
			child.SkipContents();
			return writer.ToArray();
		}

		internal int[] ReadOidComponentsOf(int numChildren)
		{
			this.SkipTo(numChildren);
			return this.ReadOidComponents();
		}

		internal string ReadOid()
		{
			return FormatOid(this.ReadOidComponents());
		}

		/// <summary>
		/// Slot 0 is reserved so that the first encoded subidentifier can be split into two arcs at
		/// the end; at most 254 subidentifiers are accepted.
		/// </summary>
		internal int[] ReadOidComponents()
		{
			int count = 1;
			int[] array = new int[255];
			this.ReadHeader();
			if (this.contentLength == 0)
			{
				throw new ProtocolException(446, nsoftware.core.GenCertDlg.GetString(988552723, 15, 4));
			}
			int remaining = this.contentLength;
			while (remaining > 0)
			{
				int value = 0;
				int current;
				do
				{
					current = this.ReadByte();
					// Throws before the shift if any of the top seven bits are set, which would
					// overflow 32 bits.
					if ((value & 4261412864L) != 0L)
					{
						throw new ProtocolException(446, Resources.GetString(1631143406, null, 0));
					}
					// Masking with -129 clears bit 7, the continuation flag, leaving the seven
					// data bits.
					value = (value << 7) + (current & -129);
					remaining--;
				}
				while ((current & 128) != 0);
				if (count == 255)
				{
					throw new ProtocolException(446, WrapRequest.Combine<object, object, object>(Labels2.GetString(null, 806253810, 0, null), (object)255, ListHandle.GetString(1, 415821940, 0, typeof(nsoftware.core.ISelfDescriptor)), 176, 130));
				}
				array[count++] = value;
			}
			int[] result = new int[count];
			System.Array.Copy(array, 0, result, 0, count);
			// The first subidentifier packs two arcs as 40*a+b, with a capped at 2: bytes 2A 86 48
			// give 42 and 6*128+72=840, so the result is [1,2,840].
			int first = result[1];
			result[0] = first < 80 ? first / 40 : 2;
			result[1] = first - 40 * result[0];
			return result;
		}

		internal string ReadOidString(int numChildren)
		{
			return FormatOid(this.ReadOidComponentsOf(numChildren));
		}

		/// <summary>
		/// Consumes a header that must have a zero length, as for NULL.
		/// </summary>
		internal void CheckEmptyLength()
		{
			this.ReadHeader();
			if (this.contentLength != 0)
			{
				throw new ProtocolException(446, Resources.GetString(1631144603, null, 6));
			}
		}

		internal void ReadHeader()
		{
			this.lastByte = this.ReadByte();
			// Low five bits all set mark a multi-byte tag number, which this reader rejects.
			if ((this.lastByte & 31) == 31)
			{
				throw new ProtocolException(305, nsoftware.core.GenCertDlg.GetString(988552475, 13, 7));
			}
			this.ReadLength();
		}

		internal void ReadLength()
		{
			int num = this.ReadByte();
			// A zero tag followed by a zero length byte (bit 0x20 ignored on both) is the
			// end-of-contents marker.
			this.isEndOfContents = ((this.lastByte & -33) == 0 && (num & -33) == 0);
			this.isIndefinite = false;
			if (this.isEndOfContents || (num & 128) <= 0)
			{
				this.contentLength = num;
				return;
			}
			num = 127 & num;
			// A length byte of exactly 0x80 means indefinite; otherwise the low seven bits count
			// the big-endian length bytes that follow, at most 4.
			this.isIndefinite = (num == 0);
			if (!this.isIndefinite)
			{
				if (num > 4)
				{
					throw new ProtocolException(446, nsoftware.core.GenCertDlg.GetString(988552735, 14, 8));
				}
				this.contentLength = 0;
				int i = 0;
				while (i < num)
				{
					this.contentLength = (this.contentLength << 8 | this.ReadByte());
					i++;
				}
			}
			else
			{
				this.contentLength = num;
			}
		}

		protected internal int PeekByte()
		{
			if (this.position >= this.limit)
			{
				throw new ProtocolException(447, ListHandle.GetString(28, 415822166, 2, typeof(CipherHelper)));
			}
			return this.data[this.position] & 255;
		}

		internal int ReadByte()
		{
			if (this.position >= this.limit)
			{
				throw new ProtocolException(447, ListHandle.GetString(16, 415822161, 5, typeof(nsoftware.Sys.Internal.Public.RasBase)));
			}
			return this.data[this.position++] & 255;
		}

		/// <summary>
		/// Moves position to the start of top-level element numChildren by skipping headers and
		/// contents; going backwards restarts from offset 0. For example, SkipTo(2) skips elements
		/// 0 and 1, and a later SkipTo(3) skips only element 2.
		/// </summary>
		internal void SkipTo(int numChildren)
		{
			if (numChildren < this.childIndex)
			{
				this.childOffset = 0;
				this.childIndex = 0;
			}
			this.position = this.childOffset;
			while (this.childIndex < numChildren)
			{
				this.ReadHeader();
				this.position += this.contentLength;
				this.childIndex++;
			}
			this.childOffset = this.position;
		}

		internal BerStream()
		{
			this.state.Count = 0;
			this.state.Session = new ByteTable();
		}

		/// <summary>
		/// Collects every run of digits as one component, so any non-digit characters act as
		/// separators; at most 255 components fit in the work array.
		/// </summary>
		internal static int[] ParseOid(string str)
		{
			int length = str.Length;
			int[] array = new int[255];
			int count = 0;
			int startIndex = 0;
			int endIndex = 0;
			while (endIndex < length)
			{
				startIndex = endIndex;
				while (startIndex < length && !char.IsDigit(str[startIndex]))
				{
					startIndex++;
				}
				endIndex = startIndex;
				while (endIndex < length && char.IsDigit(str[endIndex]))
				{
					endIndex++;
				}
				if (startIndex != endIndex)
				{
					array[count++] = (int)NativeResource.ParseLong(CodecHelper.SubstringRange(str, startIndex, endIndex), 316, '\u0109');
				}
			}
			int[] result = new int[count];
			System.Array.Copy(array, 0, result, 0, count);
			return result;
		}

		internal void SetTag(int docCount)
		{
			this.state.Count = docCount;
		}

		/// <summary>
		/// If the chunk already has an indefinite section at args.offset, that offset is moved to
		/// this buffer's coordinates by adding the bytes written so far, before the chunk is
		/// appended.
		/// </summary>
		internal void WriteHeader(ChunkBuffer args)
		{
			if (args.offset > 0)
			{
				this.pendingLength = args.offset + (int)this.state.Session.GetLength();
			}
			try
			{
				this.state.Session.Write(args.buffer);
			}
			catch (IOException ex)
			{
				throw new ProtocolException(ex);
			}
		}

		internal void WriteRaw(byte[] naa)
		{
			try
			{
				this.state.Session.Write(naa);
			}
			catch (IOException ex)
			{
				throw new ProtocolException(ex);
			}
		}

		internal void WriteInteger(int value)
		{
			this.WriteInt32(value, 2);
		}

		internal void WriteNull()
		{
			this.WriteEmptyTag(5);
		}

		internal void WriteOid(string s, int oidType)
		{
			this.WriteOidBytes(ParseOid(s), 6);
		}

		internal void WriteOidText(string s)
		{
			this.WriteOidBytes(ParseOid(s), 6);
		}

		internal void BeginSequence()
		{
			this.state.Count = 48;
		}

		/// <summary>
		/// Uses the fewest two's-complement bytes: while the top nine bits are all 0 or all 1, the
		/// leading byte is redundant and is shifted out. 128 stops at 2 bytes (00 80) and -128 at 1
		/// byte (80).
		/// </summary>
		internal void WriteInt32(int n, int basetype)
		{
			uint num = 4286578688u;
			int num2 = 4;
			while (((n & (long)num) == 0L || (n & (long)num) == (long)num) && num2 > 1)
			{
				num2--;
				n <<= 8;
			}
			try
			{
				WriteTagAndLength(this.state.Session, basetype, num2);
			}
			catch (IOException ex)
			{
				throw new ProtocolException(ex);
			}
			num = 4278190080u;
			while (num2 > 0)
			{
				this.state.Session.Write((int)(byte)((n & (long)num) >> 24));
				n <<= 8;
				num2--;
			}
		}

		internal void WriteBytes(byte[] bytes, int basetype)
		{
			if (bytes == null)
			{
				throw new ProtocolException(445, Labels2.GetString(null, 806255244, 8, null));
			}
			try
			{
				WriteTagAndLength(this.state.Session, basetype, bytes.Length);
				this.state.Session.Write(bytes);
			}
			catch (IOException ex)
			{
				throw new ProtocolException(ex);
			}
		}

		internal void WriteBitString(byte[] bytes, int basetype)
		{
			// The first byte is the unused-bits count of a BIT STRING, so it must exist and be 0
			// to 7.
			if (bytes == null || bytes.Length == 0 || bytes[0] > 7)
			{
				throw new ProtocolException(445, Labels2.GetString(null, 806255233, 5, null));
			}
			this.WriteBytes(bytes, basetype);
		}

		internal void WriteEmptyTag(int desiredSize)
		{
			try
			{
				WriteTagAndLength(this.state.Session, desiredSize, 0);
			}
			catch (IOException ex)
			{
				throw new ProtocolException(ex);
			}
		}

		/// <summary>
		/// With two or more arcs the first two are folded into 40*a+b, changing ids[1] in place;
		/// with fewer, a single zero byte takes the place of the combined first subidentifier.
		/// </summary>
		private void WriteOidBytes(int[] ids, int type)
		{
			int num = ids.Length;
			int index = 0;
			ByteTable buffer = new ByteTable();
			if (num >= 2)
			{
				ids[1] += 40 * ids[0];
				index++;
			}
			else
			{
				buffer.Write(0);
				index++;
			}
			while (index < num)
			{
				uint component = (uint)ids[index++];
				if (component < 128u)
				{
					buffer.Write((long)component);
					continue;
				}
				int shift = 0;
				uint scanMask = 127u;
				int scanShift = 0;
				// Scans the five 7-bit groups a 32-bit value can have and records the shift of the
				// highest non-zero group.
				while (scanMask != 0u)
				{
					if ((component & scanMask) != 0u)
					{
						shift = scanShift;
					}
					scanMask <<= 7;
					scanShift += 7;
				}
				// Groups from the highest down to bit 7 carry the continuation bit and the lowest
				// group ends the subidentifier: 840 is written as 86 48.
				do
				{
					buffer.Write((long)((component >> shift) & 127u | 128u));
					shift -= 7;
				}
				while (shift > 0);
				buffer.Write((long)(component & 127u));
			}
			byte[] bytes = buffer.ToBytes();
			try
			{
				WriteTagAndLength(this.state.Session, type, bytes.Length);
				this.state.Session.Write(bytes);
			}
			catch (IOException ex)
			{
				throw new ProtocolException(ex);
			}
		}

		private static void WriteTagAndLength(StreamWrapper fos, int type, int length)
		{
			fos.Write(type);
			WriteLength(fos, length);
		}

		private static void WriteIndefiniteHeader(StreamWrapper fos, int type)
		{
			fos.Write(type);
			fos.Write(128);
		}

		/// <summary>
		/// Lengths under 128 take one byte. Larger ones write 0x80 plus the count of significant
		/// bytes, then those bytes in big-endian order, so 300 becomes 82 01 2C.
		/// </summary>
		private static void WriteLength(StreamWrapper fos, int length)
		{
			if (length < 128)
			{
				fos.Write(length);
				return;
			}
			int count = 0;
			for (int i = 0; i < 4; i++)
			{
				if (length >> (8 * i & 31) != 0)
				{
					count = i + 1;
				}
			}
			fos.Write(count | 128);
			for (int j = count; j > 0; j--)
			{
				fos.Write((long)((length >> (8 * j - 8)) & 255));
			}
		}

		/// <summary>
		/// Passing false makes ReadEncodedValue use the indefinite form even with no pending
		/// length.
		/// </summary>
		internal void SetOpen(bool indefinite)
		{
			this.isOpen = indefinite;
		}

		internal byte[] ReadEncodedBytes()
		{
			return (byte[])this.ReadEncodedValue().buffer;
		}

		/// <summary>
		/// With no outer tag the buffer is returned as is. Otherwise it is wrapped with a definite
		/// length, or with tag, 0x80 and a trailing 00 00 when indefinite; in that case the
		/// returned offset adds the two header bytes, so an enclosing WriteHeader can carry it
		/// further.
		/// </summary>
		internal ChunkBuffer ReadEncodedValue()
		{
			ChunkBuffer result = new ChunkBuffer();
			if (this.state.Count == 0)
			{
				result.buffer = this.state.Session.ToBytes();
				result.offset = this.pendingLength;
				return result;
			}
			ByteTable output = new ByteTable();
			try
			{
				if (this.pendingLength <= 0 && this.isOpen)
				{
					WriteTagAndLength(output, this.state.Count, (int)this.state.Session.GetLength());
				}
				else
				{
					WriteIndefiniteHeader(output, this.state.Count);
					result.offset = this.pendingLength + 2;
				}
				output.Write(this.state.Session.ToBytes());
				if (result.offset != 0)
				{
					output.Write(new byte[2]);
				}
				result.buffer = output.ToBytes();
			}
			catch (IOException ex)
			{
				throw new ProtocolException(ex);
			}
			return result;
		}

		static BerStream()
		{
			Bootstrap.Initialize();
		}

		internal static string JoinStrings<T0>(T0 separator, string[] values, short flag, int key) where T0 : class
		{
			// The separator must be a string at run time, otherwise the cast throws.
			return string.Join((string)(object)separator, values);
		}
	}
}
