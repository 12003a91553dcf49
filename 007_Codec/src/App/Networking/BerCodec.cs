/*
 * Reads and writes ASN.1 BER encodings that use single-byte tags and at most four length bytes.
 * Decoding moves a cursor (Position, bounded by Length) over Buffer: ReadHeader and ReadLength
 * parse a tag and a length, typed readers consume one element, SkipElements gives index-based
 * access, and OpenConstructed/CloseConstructed walk a nested element through a child codec that
 * shares the same array. ParseChildren and ParseRecursive instead build a tree of child codecs,
 * each holding a copy of its own element, after ScanBufferElement has checked the framing.
 * Encoding appends to the stream in state.Cipher; WriteConstructedTag and EndConstructed must be
 * called in nested pairs, because header offsets go on a stack and lengths are patched in at
 * close. BuildEncodedValue wraps the output in the tag held in state.ByteCount.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace App.Networking
{
	internal sealed class BerCodec
	{
		/// <summary>
		/// Input being decoded; child codecs from OpenConstructed share this array rather than
		/// copying it.
		/// </summary>
		protected internal byte[] Buffer;

		/// <summary>
		/// Offset of the next byte to read; ReadByte and PeekByte succeed only while it is below
		/// Length.
		/// </summary>
		protected internal int Position;

		/// <summary>
		/// Count of top-level elements SkipElements has passed over, paired with state.BlockIndex,
		/// the offset just after them.
		/// </summary>
		private int elementIndex;

		/// <summary>
		/// Read limit; equals Buffer.Length except in a child from OpenConstructed for a definite
		/// element, where it ends at that element's content.
		/// </summary>
		protected internal int Length;

		/// <summary>
		/// Tag byte of the last header parsed; ParseChildren also sets it, and FindChildByTag
		/// matches against it.
		/// </summary>
		protected internal int Tag;

		/// <summary>
		/// Set only by a definite length; an indefinite or end-of-contents header leaves the
		/// earlier value in place.
		/// </summary>
		protected internal int ContentLength;

		protected internal bool Indefinite;

		/// <summary>
		/// Copied from the parent's Indefinite when the child is created, so in a child from
		/// OpenConstructed it tells whether that child's own element is indefinite and ends with
		/// two end-of-contents bytes.
		/// </summary>
		protected internal bool ParentIndefinite;

		/// <summary>
		/// Set by ReadLength when the tag byte and the length byte are both zero apart from bit
		/// 0x20.
		/// </summary>
		protected internal bool EndOfContents;

		/// <summary>
		/// Codec that opened this one; CloseConstructed copies the final Position back to it.
		/// </summary>
		protected internal BerCodec Parent;

		/// <summary>
		/// When false, BuildEncodedValue writes an indefinite-length header and trailing
		/// end-of-contents even when no pending length exists.
		/// </summary>
		internal bool DefiniteLengthMode;

		/// <summary>
		/// Set by WriteEncoded; any positive value makes BuildEncodedValue use an indefinite-length
		/// header.
		/// </summary>
		internal int PendingContentLength;

		/// <summary>
		/// Stack of output offsets where WriteConstructedTag put a header that still waits for
		/// EndConstructed.
		/// </summary>
		private DataBuffer openPositions;

		/// <summary>
		/// Filled by ParseChildren; stays null until then and for primitive elements.
		/// </summary>
		private DataBuffer children;

		/// <summary>
		/// state.ByteCount holds the tag number for the outer header when encoding, state.Cipher
		/// the output stream the Write methods append to, and state.BlockIndex the offset
		/// SkipElements resumes from.
		/// </summary>
		private DesDecryptor.BlockState state;

		/// <summary>
		/// Child decoder over a shared array, used by OpenConstructed, which then sets Position
		/// and, for a definite element, Length.
		/// </summary>
		internal BerCodec(byte[] buffer, int tag, BerCodec parent)
		{
			this.state = new DesDecryptor.BlockState();
			this.Buffer = SecurityProvider.EmptyBytes;
			this.Position = 0;
			this.state.BlockIndex = 0;
			this.elementIndex = 0;
			this.Length = 0;
			this.Tag = 0;
			this.ContentLength = 0;
			this.Indefinite = false;
			this.ParentIndefinite = false;
			this.EndOfContents = false;
			this.state.ByteCount = 0;
			this.state.Cipher = null;
			this.Parent = null;
			this.DefiniteLengthMode = true;
			this.PendingContentLength = 0;
			this.openPositions = new DataBuffer();
			this.children = null;
			this.Buffer = buffer;
			this.state.ByteCount = tag;
			// The parent's Indefinite at this point reflects the header the parent has just read
			// for this element.
			this.ParentIndefinite = parent.Indefinite;
			this.Length = buffer.Length;
			this.Parent = parent;
		}

		/// <summary>
		/// The tag argument becomes the tag number used if this codec's output is re-encoded.
		/// </summary>
		internal BerCodec(byte[] buffer, int tag)
		{
			this.state = new DesDecryptor.BlockState();
			this.Buffer = SecurityProvider.EmptyBytes;
			this.Position = 0;
			this.state.BlockIndex = 0;
			this.elementIndex = 0;
			this.Length = 0;
			this.Tag = 0;
			this.ContentLength = 0;
			this.Indefinite = false;
			this.ParentIndefinite = false;
			this.EndOfContents = false;
			this.state.ByteCount = 0;
			this.state.Cipher = null;
			this.Parent = null;
			this.DefiniteLengthMode = true;
			this.PendingContentLength = 0;
			this.openPositions = new DataBuffer();
			this.children = null;
			this.Buffer = buffer;
			this.state.ByteCount = tag;
			this.Length = buffer.Length;
		}

		/// <summary>
		/// State.Cipher stays null here; only the parameterless constructor and Reset give a codec
		/// an output stream.
		/// </summary>
		internal BerCodec(byte[] buffer)
		{
			this.state = new DesDecryptor.BlockState();
			this.Buffer = SecurityProvider.EmptyBytes;
			this.Position = 0;
			this.state.BlockIndex = 0;
			this.elementIndex = 0;
			this.Length = 0;
			this.Tag = 0;
			this.ContentLength = 0;
			this.Indefinite = false;
			this.ParentIndefinite = false;
			this.EndOfContents = false;
			this.state.ByteCount = 0;
			this.state.Cipher = null;
			this.Parent = null;
			this.DefiniteLengthMode = true;
			this.PendingContentLength = 0;
			this.openPositions = new DataBuffer();
			this.children = null;
			this.Buffer = buffer;
			this.Length = buffer.Length;
		}

		/// <summary>
		/// Encoder with an empty output stream and no tag number, so BuildEncodedValue returns the
		/// written bytes without a header until SetTag or SetSequenceTag is called.
		/// </summary>
		internal BerCodec()
		{
			this.state = new DesDecryptor.BlockState();
			this.Buffer = SecurityProvider.EmptyBytes;
			this.Position = 0;
			this.state.BlockIndex = 0;
			this.elementIndex = 0;
			this.Length = 0;
			this.Tag = 0;
			this.ContentLength = 0;
			this.Indefinite = false;
			this.ParentIndefinite = false;
			this.EndOfContents = false;
			this.state.ByteCount = 0;
			this.state.Cipher = null;
			this.Parent = null;
			this.DefiniteLengthMode = true;
			this.PendingContentLength = 0;
			this.openPositions = new DataBuffer();
			this.children = null;
			this.state.Cipher = new BufferStream();
		}

		/// <summary>
		/// Returns the codec to an empty encoder with a fresh output stream; DefiniteLengthMode,
		/// PendingContentLength, Indefinite and EndOfContents keep their values.
		/// </summary>
		internal void Reset()
		{
			StreamWrapper stream = new BufferStream();
			this.state.Cipher = stream as BufferStream;
			this.Buffer = SecurityProvider.EmptyBytes;
			this.state.ByteCount = 0;
			this.Parent = null;
			this.Position = 0;
			this.state.BlockIndex = 0;
			this.elementIndex = 0;
			this.Length = 0;
			this.Tag = 0;
			this.ContentLength = 0;
			this.openPositions.Clear();
		}

		/// <summary>
		/// Tag number used for encoding, not the last tag read, which GetTag returns.
		/// </summary>
		internal int GetTagNumber()
		{
			return this.state.ByteCount;
		}

		internal int GetTag()
		{
			return this.Tag;
		}

		internal byte[] GetBuffer()
		{
			return this.Buffer;
		}

		/// <summary>
		/// True when no complete element follows Position; an end-of-contents marker also counts as
		/// the end.
		/// </summary>
		internal bool IsAtEnd()
		{
			return !this.TryPeekElement();
		}

		/// <summary>
		/// Looks at the next header without consuming it: Position, ContentLength and Tag are saved
		/// and restored, while Indefinite and EndOfContents stay as the header set them.
		/// </summary>
		protected internal bool TryPeekElement()
		{
			int savedPosition = this.Position;
			int savedContentLength = this.ContentLength;
			int savedTag = this.Tag;
			bool result;
			try
			{
				if (this.Position < this.Length)
				{
					this.ReadHeader();
					if (this.EndOfContents)
					{
						result = false;
					}
					else if (this.ParentIndefinite)
					{
						// Inside an indefinite element the end of the content is unknown here, so
						// any header that is not end-of-contents counts as present.
						result = true;
					}
					else
					{
						// A definite element's content must lie inside Buffer: Position 2 with
						// ContentLength 3 needs a Buffer.Length of at least 5.
						result = (this.Position + this.ContentLength - 1 < this.Buffer.Length);
					}
				}
				else
				{
					result = false;
				}
			}
			catch (CryptoException ex)
			{
				// 447 is what ReadByte and PeekByte throw when Position reaches Length, so a
				// cut-off header means no element; other error codes propagate.
				if (ex.GetErrorCode() == 447)
				{
					result = false;
				}
				else
				{
					throw;
				}
			}
			this.Position = savedPosition;
			this.ContentLength = savedContentLength;
			this.Tag = savedTag;
			return result;
		}

		/// <summary>
		/// Drops the consumed bytes: with Length 10 and Position 4, bytes 4..9 become a new 6-byte
		/// buffer and Position returns to 0.
		/// </summary>
		internal void Compact()
		{
			this.Length -= this.Position;
			byte[] oldBuffer = this.Buffer;
			this.Buffer = new byte[this.Length];
			ArrayUtil.CopyElements(oldBuffer, this.Position, this.Buffer, 0, this.Length);
			this.Position = 0;
		}

		/// <summary>
		/// Replaces the buffer with the content of the next element so that later reads walk inside
		/// it; the element cursor restarts at the new front.
		/// </summary>
		internal void ExtractContent()
		{
			this.ReadHeader();
			if (this.ContentLength > this.Buffer.Length - this.Position)
			{
				throw new CryptoException(447, "No more data.");
			}
			byte[] array = new byte[this.ContentLength];
			ArrayUtil.CopyElements(this.Buffer, this.Position, array, 0, this.ContentLength);
			this.Buffer = array;
			this.Length = this.ContentLength;
			this.elementIndex = 0;
			this.state.BlockIndex = 0;
			this.Position = 0;
		}

		/// <summary>
		/// Joins arcs with dots, e.g. {1, 2, 840} gives "1.2.840".
		/// </summary>
		internal static string FormatDottedOid(int[] components)
		{
			StringBuilder builder = new StringBuilder();
			int count = components.Length;
			for (int i = 0; i < count; i++)
			{
				// Widening and masking with 0xFFFFFFFF prints each arc unsigned, matching the
				// 32-bit wrap in ParseOid.
				builder.Append(4294967295L & components[i]);
				if (i < count - 1)
				{
					builder.Append('.');
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Splits one complete element, header included, off the front of the buffer; returns null
		/// when TryPeekElement finds no complete element at Position.
		/// </summary>
		internal byte[] ReadOctets()
		{
			byte[] array;
			if (this.TryPeekElement())
			{
				// SkipElements starts from state.BlockIndex, which Compact leaves at 0, so this
				// moves state.BlockIndex to the end of the first element.
				this.SkipElements(1);
				byte[] array2 = new byte[this.state.BlockIndex];
				// Copying from index 0 takes the whole first element, header and content.
				ArrayUtil.CopyElements(this.Buffer, 0, array2, 0, array2.Length);
				// Removing the returned bytes puts the next element at index 0 for the next call.
				this.Compact();
				this.state.BlockIndex = this.Position;
				this.elementIndex = 0;
				this.Tag = 0;
				this.ContentLength = 0;
				this.state.ByteCount = 0;
				array = array2;
			}
			else
			{
				array = null;
			}
			return array;
		}

		/// <summary>
		/// Decodes the next element's content as a new codec whose tag number is that element's
		/// tag.
		/// </summary>
		internal BerCodec OpenNested()
		{
			BerCodec codec = new BerCodec(this.ReadContent(), this.Tag);
			return codec;
		}

		/// <summary>
		/// As OpenNested, for the element at the given 0-based index.
		/// </summary>
		internal BerCodec OpenSegment(int index)
		{
			BerCodec codec = new BerCodec(this.ReadBytesAfter(index), this.Tag);
			return codec;
		}

		internal int ReadIntegerAfter(int index)
		{
			this.SkipElements(index);
			return this.ReadInteger();
		}

		/// <summary>
		/// Decodes a big-endian two's-complement INTEGER into an int.
		/// </summary>
		internal int ReadInteger()
		{
			this.ReadHeader();
			// Longer content is accepted only when every extra leading byte is zero: 00 00 00 00
			// 12 drops one byte and yields 18.
			if (this.ContentLength > 4)
			{
				int i;
				for (i = 0; i < this.ContentLength - 4; i++)
				{
					if (this.ReadByte() != 0)
					{
						throw new CryptoException(446, "Error decoding.");
					}
				}
			}
			// The top bit of the first remaining byte picks the sign extension: content FF 7F
			// starts from -1, then (-1<<8)|0xFF = -1 and (-1<<8)|0x7F = -129.
			int num = ((this.PeekByte() & 128) != 0) ? -1 : 0;
			for (int i = (this.ContentLength > 4) ? this.ContentLength - 4 : 0; i < this.ContentLength; i++)
			{
				num = (num << 8 | this.ReadByte());
			}
			return num;
		}

		internal byte[] ReadBytesAfter(int index)
		{
			this.SkipElements(index);
			return this.ReadContent();
		}

		/// <summary>
		/// Returns a child positioned at this element's content in the same array; read its
		/// elements, then call CloseConstructed to move this codec past the element.
		/// </summary>
		protected internal BerCodec OpenConstructed()
		{
			this.ReadHeader();
			BerCodec child = new BerCodec(this.Buffer, this.Tag, this);
			child.Position = this.Position;
			if (!this.Indefinite)
			{
				// An indefinite child keeps the whole array as its limit and stops at the
				// end-of-contents marker instead.
				child.Length = this.Position + this.ContentLength;
			}
			return child;
		}

		/// <summary>
		/// Fails with 446 if unread elements remain; for an indefinite element it steps over the
		/// two end-of-contents bytes, then passes the position to the parent.
		/// </summary>
		protected internal void CloseConstructed()
		{
			bool flag = !this.IsAtEnd();
			if (flag)
			{
				throw new CryptoException(446, "Error decoding.");
			}
			flag = this.ParentIndefinite;
			if (flag)
			{
				this.Position += 2;
			}
			flag = this.Parent != null;
			if (flag)
			{
				this.Parent.Position = this.Position;
			}
		}

		internal byte[] ReadContent()
		{
			this.ReadHeader();
			bool flag = !this.Indefinite;
			byte[] result;
			if (flag)
			{
				flag = (this.ContentLength > this.Buffer.Length - this.Position);
				if (flag)
				{
					throw new CryptoException(447, "No more data.");
				}
				byte[] array = new byte[this.ContentLength];
				ArrayUtil.CopyElements(this.Buffer, this.Position, array, 0, this.ContentLength);
				this.Position += this.ContentLength;
				result = array;
			}
			else
			{
				flag = ((this.Tag | 32) == 0);
				if (flag)
				{
					throw new CryptoException(446, "Error decoding.");
				}
				try
				{
					// Checked before recursing into nested chunks; running out of stack is
					// reported as 446.
					RuntimeHelpers.EnsureSufficientExecutionStack();
				}
				catch (InsufficientExecutionStackException)
				{
					throw new CryptoException(446, "Error decoding.");
				}
				// An indefinite header is exactly two bytes (tag, then 0x80), so stepping back two
				// lets OpenConstructed read it again as a constructed element.
				this.Position -= 2;
				BerCodec child = this.OpenConstructed();
				ByteBuffer2 collected = new ByteBuffer2();
				// Chunk contents are joined in order: 24 80 04 02 AA BB 04 01 CC 00 00 yields AA
				// BB CC.
				while (!child.IsAtEnd())
				{
					collected.Append(child.ReadContent());
				}
				child.CloseConstructed();
				result = collected.ToArray();
			}
			return result;
		}

		/// <summary>
		/// The first content byte is the unused-bits count, which must be 0–7 and is not returned:
		/// content 02 A0 gives the single byte A0.
		/// </summary>
		internal byte[] ReadBitString()
		{
			byte[] data = this.ReadContent();
			bool flag = this.ContentLength == 0 || data[0] > 7;
			if (flag)
			{
				throw new CryptoException(446, "Error decoding.");
			}
			byte[] array;
			if (data.Length == 1)
			{
				// Only the count byte present gives an empty result.
				array = SecurityProvider.EmptyBytes;
			}
			else
			{
				array = new byte[data.Length - 1];
				ArrayUtil.CopyElements(data, 1, array, 0, array.Length);
			}
			return array;
		}

		internal int[] ReadObjectIdentifierAfter(int index)
		{
			this.SkipElements(index);
			return this.ReadObjectIdentifier();
		}

		internal string ReadObjectIdentifierText()
		{
			return BerCodec.FormatDottedOid(this.ReadObjectIdentifier());
		}

		/// <summary>
		/// Empty content yields the single arc {0}.
		/// </summary>
		internal int[] ReadObjectIdentifier()
		{
			// Slot 0 stays free because the first subidentifier holds two arcs and is split below.
			int count = 1;
			int[] components = new int[255];
			this.ReadHeader();
			int[] result;
			if (this.ContentLength == 0)
			{
				result = new int[1];
			}
			else
			{
				int remaining = this.ContentLength;
				while (remaining > 0)
				{
					int value = 0;
					int current;
					do
					{
						current = this.ReadByte();
						// 0xFE000000 tests the top seven bits before the next shift by 7, so a
						// subidentifier that would overflow 32 bits is rejected.
						if ((value & 4261412864L) != 0L)
						{
							throw new CryptoException(446, "Error decoding: subidentifier too long.");
						}
						// Clears the continuation bit and appends the low seven bits.
						value = ((value << 7) + (current & -129));
						remaining--;
					}
					while ((current & 128) != 0);
					if (count == 255)
					{
						throw new CryptoException(446, "Error decoding: MaxObjID value (" + 255 + ") has been reached.");
					}
					components[count++] = value;
				}
				int[] trimmed = new int[count];
				ArrayUtil.CopyElements(components, 0, trimmed, 0, count);
				int first = trimmed[1];
				// The first subidentifier is 40*a+b: below 80 a is its quotient by 40, otherwise a
				// is 2 and b takes the rest. Content 2A 86 48 gives 42 → 1 and 2, then (6<<7)+0x48
				// = 840, so {1, 2, 840}.
				trimmed[0] = first < 80 ? first / 40 : 2;
				trimmed[1] = first - 40 * trimmed[0];
				result = trimmed;
			}
			return result;
		}

		internal string ReadObjectIdentifierTextAfter(int index)
		{
			return BerCodec.FormatDottedOid(this.ReadObjectIdentifierAfter(index));
		}

		/// <summary>
		/// The high-tag-number form (low five bits all set) is rejected with 305.
		/// </summary>
		internal void ReadHeader()
		{
			this.Tag = this.ReadByte();
			if ((this.Tag & 31) == 31)
			{
				throw new CryptoException(305, "Unsupported version.");
			}
			this.ReadLength();
		}

		internal void ReadLength()
		{
			int num = this.ReadByte();
			this.EndOfContents = ((this.Tag & -33) == 0 && (num & -33) == 0);
			if (this.EndOfContents)
			{
				return;
			}
			this.Indefinite = false;
			// Long form: the low seven bits count the length bytes that follow, and 0 means
			// indefinite.
			bool flag = ((num & 128) > 0);
			if (flag)
			{
				num = (byte)(num & -129);
				// Indefinite is set true only on this path. It is cleared above for every other
				// length form.
				this.Indefinite = (num == 0);
				if (this.Indefinite)
				{
					return;
				}
				// At most four bytes fit an int, and a fourth byte with its top bit set makes
				// ContentLength negative, caught below. Example: 82 01 2C gives 300.
				flag = (num > 4);
				if (flag)
				{
					throw new CryptoException(446, "Error decoding.");
				}
				this.ContentLength = 0;
				for (int i = 0; i < num; i++)
				{
					this.ContentLength = (this.ContentLength << 8 | this.ReadByte());
				}
			}
			else
			{
				this.ContentLength = num;
			}
			flag = (this.ContentLength < 0);
			if (flag)
			{
				throw new CryptoException(446, "Error decoding.");
			}
		}

		/// <summary>
		/// Returns the byte at Position as 0–255 without advancing; throws 447 at Length.
		/// </summary>
		protected internal int PeekByte()
		{
			if (this.Position < this.Length)
			{
				return this.Buffer[this.Position] & 255;
			}
			throw new CryptoException(447, "No more data.");
		}

		internal int ReadByte()
		{
			if (this.Position < this.Length)
			{
				return this.Buffer[this.Position++] & 255;
			}
			throw new CryptoException(447, "No more data.");
		}

		/// <summary>
		/// Moves Position to the element with 0-based index count. Progress is cached: with
		/// elements A, B, C, SkipElements(2) skips A and B and saves C's offset; a later
		/// SkipElements(1) rewinds to 0 and skips A, and SkipElements(2) again jumps straight to
		/// the saved offset. Reads that follow a skip don't move the cache.
		/// </summary>
		internal void SkipElements(int count)
		{
			bool flag = count < this.elementIndex;
			if (flag)
			{
				this.state.BlockIndex = 0;
				this.elementIndex = 0;
			}
			this.Position = this.state.BlockIndex;
			while (this.elementIndex < count)
			{
				this.ReadHeader();
				// Only the header's ContentLength is stepped over, so this walks definite-length
				// elements.
				this.Position += this.ContentLength;
				this.elementIndex++;
			}
			this.state.BlockIndex = this.Position;
		}

		/// <summary>
		/// Takes each run of digits as an arc and treats anything else as a separator, so "1.2.840"
		/// and "1 2 840" both give {1, 2, 840}.
		/// </summary>
		internal static int[] ParseOid(string text)
		{
			int[] array = new int[255];
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int length = text.Length;
			while (num3 < length)
			{
				num2 = num3;
				while (num2 < length && !char.IsDigit(text[num2]))
				{
					num2++;
				}
				num3 = num2;
				while (num3 < length && char.IsDigit(text[num3]))
				{
					num3++;
				}
				if (num2 != num3)
				{
					// Parsing as long and casting keeps the low 32 bits, so arcs up to 4294967295
					// survive and FormatDottedOid prints them unsigned.
					array[num++] = (int)long.Parse(ByteUtil.Slice(text, num2, num3));
				}
			}
			int[] array2 = new int[num];
			ArrayUtil.CopyElements(array, 0, array2, 0, num);
			return array2;
		}

		/// <summary>
		/// Tag that BuildEncodedValue and WriteElement put around this codec's output; 0 means no
		/// header.
		/// </summary>
		internal void SetTag(int tag)
		{
			this.state.ByteCount = tag;
		}

		/// <summary>
		/// Appends an encoding made by BuildEncodedValue. A positive PendingLength is added to the
		/// output length taken before the write and stored, which makes this codec's own header
		/// indefinite.
		/// </summary>
		internal void WriteEncoded(EncodedValue value)
		{
			bool flag = value.PendingLength > 0;
			if (flag)
			{
				this.PendingContentLength = value.PendingLength + (int)this.state.Cipher.GetLength();
			}
			try
			{
				this.state.Cipher.Write6(value.Content);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		/// <summary>
		/// Appends the bytes with no header.
		/// </summary>
		internal void WriteRaw(byte[] data)
		{
			try
			{
				this.state.Cipher.Write6(data);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		internal void WriteOctetString(byte[] data)
		{
			this.WriteTaggedBytes(data, 4);
		}

		internal void WriteInteger(int value)
		{
			this.WriteIntegerWithTag(value, 2);
		}

		/// <summary>
		/// Wraps an INTEGER in a constructed element with the given tag, whose length
		/// EndDefiniteLength patches in: tag A0 with 5 gives A0 03 02 01 05.
		/// </summary>
		internal void WriteTaggedInteger(int tag, int value)
		{
			this.WriteConstructedTag(tag);
			this.WriteInteger(value);
			this.EndDefiniteLength();
		}

		/// <summary>
		/// TRUE is written as FF and FALSE as 00, each after a length of 1.
		/// </summary>
		internal void WriteBooleanWithTag(bool value, int tag)
		{
			try
			{
				BerCodec.WriteHeader(this.state.Cipher, tag, 1);
				this.state.Cipher.Write4(value ? 255 : 0);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		internal void WriteBoolean(bool value)
		{
			this.WriteBooleanWithTag(value, 1);
		}

		internal void WriteTaggedBoolean(int tag, bool value)
		{
			this.WriteConstructedTag(tag);
			this.WriteBoolean(value);
			this.EndDefiniteLength();
		}

		internal void WriteBytesAs(byte[] data, int tag)
		{
			this.WriteTaggedBytes(data, tag);
		}

		/// <summary>
		/// Writes 05 00.
		/// </summary>
		internal void WriteNull()
		{
			this.WriteTag(5);
		}

		internal void WriteObjectIdentifierWithTag(string oid, int tag)
		{
			this.WriteOidComponents(BerCodec.ParseOid(oid), tag);
		}

		internal void WriteObjectIdentifier(string oid)
		{
			this.WriteOidComponents(BerCodec.ParseOid(oid), 6);
		}

		/// <summary>
		/// 48 (0x30) is the universal SEQUENCE tag with the constructed bit set.
		/// </summary>
		internal void SetSequenceTag()
		{
			this.state.ByteCount = 48;
		}

		internal void WriteIntegerWithTag(int value, int tag)
		{
			uint mask = 4286578688u;
			int count = 4;
			// Drops a leading byte while the top nine bits (0xFF800000) are all equal, since that
			// byte only repeats the next byte's sign. Example: 127 shifts to 0x7F000000 and is
			// written as 02 01 7F; 128 stops at 0x00800000 and is written as 02 02 00 80. At least
			// one byte always remains.
			while (((value & mask) == 0L || (value & mask) == mask) && count > 1)
			{
				count--;
				value <<= 8;
			}
			try
			{
				BerCodec.WriteHeader(this.state.Cipher, tag, count);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
			mask = 4278190080u;
			while (count > 0)
			{
				// The shifts above left-aligned the value, so each step writes its top byte.
				this.state.Cipher.Write4((byte)((uint)(value & (int)mask) >> 24));
				value <<= 8;
				count--;
			}
		}

		/// <summary>
		/// Null data throws 445 before anything is written.
		/// </summary>
		internal void WriteTaggedBytes(byte[] data, int tag)
		{
			bool flag = data == null;
			if (flag)
			{
				throw new CryptoException(445, "Error encoding.");
			}
			try
			{
				BerCodec.WriteHeader(this.state.Cipher, tag, data.Length);
				this.state.Cipher.Write6(data);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		internal void WriteBigInteger(byte[] data)
		{
			this.WriteIntegerBytesWithTag(data, 2);
		}

		internal void WriteIntegerBytesWithTag(byte[] data, int tag)
		{
			bool flag = data == null;
			if (flag)
			{
				throw new CryptoException(445, "Error encoding.");
			}
			// A leading 00 keeps a value whose top bit is set from reading as negative: 80 01
			// becomes 02 03 00 80 01. A one-byte value is written as is.
			bool flag2 = data.Length > 1 && (data[0] & 255) >= 128;
			try
			{
				BerCodec.WriteHeader(this.state.Cipher, tag, data.Length + (flag2 ? 1 : 0));
				flag = flag2;
				if (flag)
				{
					this.state.Cipher.Write4(0);
				}
				this.state.Cipher.Write6(data);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		/// <summary>
		/// Prepends an unused-bits byte of 0, so all bits of data count; null or empty input throws
		/// 445.
		/// </summary>
		internal void WriteBitStringBytes(byte[] data, int tag)
		{
			bool flag = data == null || data.Length == 0;
			if (flag)
			{
				throw new CryptoException(445, "Error encoding.");
			}
			byte[] array = new byte[data.Length + 1];
			array[0] = 0;
			ArrayUtil.CopyElements(data, 0, array, 1, data.Length);
			this.WriteTaggedBytes(array, tag);
		}

		/// <summary>
		/// Data must already begin with its unused-bits count, which must be 0–7.
		/// </summary>
		internal void WriteBitStringChecked(byte[] data, int tag)
		{
			bool flag = data == null || data.Length == 0 || data[0] > 7;
			if (flag)
			{
				throw new CryptoException(445, "Error encoding.");
			}
			this.WriteTaggedBytes(data, tag);
		}

		internal void WriteTag(int tag)
		{
			try
			{
				BerCodec.WriteHeader(this.state.Cipher, tag, 0);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		/// <summary>
		/// The first two arcs combine as 40*a+b. That value and each later arc are written base 128,
		/// with the continuation bit set on every byte except the last.
		/// </summary>
		private void WriteOidComponents(int[] components, int tag)
		{
			int count = components.Length;
			int index = 0;
			StreamWrapper stream = new BufferStream();
			// With fewer than two arcs a single 00 byte is written and any one arc present is
			// skipped.
			bool flag = count < 2;
			if (flag)
			{
				(stream as BufferStream).Write4(0);
				index++;
			}
			else
			{
				// Folds the first arc into the second in place; both callers pass a fresh array
				// from ParseOid.
				components[1] += 40 * components[0];
				index++;
			}
			while (index < count)
			{
				uint value = (uint)components[index++];
				// Values below 127 fit one byte with no continuation bit.
				flag = (0u <= value && value < 127u);
				if (flag)
				{
					(stream as BufferStream).Write3(value);
				}
				else
				{
					uint groupMask = 127u;
					int groupShift = 0;
					uint probeMask = 127u;
					int probeShift = 0;
					// Finds the highest nonzero seven-bit group and its shift; after bit 28 the
					// mask shifts out of 32 bits, so 0xF0000000 stands for the top four bits.
					while (probeMask != 0u)
					{
						flag = ((value & probeMask) != 0u);
						if (flag)
						{
							groupMask = probeMask;
							groupShift = probeShift;
						}
						probeMask <<= 7;
						probeShift += 7;
					}
					while (groupMask != 127u)
					{
						// Shifting 0xF0000000 down by 7 gives 0x1E00000, only four bits wide, so
						// it is widened to the full group 0xFE00000. Example: 840 is written as 86
						// 48.
						flag = (groupMask == 31457280u);
						if (flag)
						{
							groupMask = 266338304u;
						}
						(stream as BufferStream).Write3((value & groupMask) >> groupShift | 128u);
						groupMask >>= 7;
						groupShift -= 7;
					}
					(stream as BufferStream).Write3(value & groupMask);
				}
			}
			byte[] array = (stream as BufferStream).ToArray();
			try
			{
				BerCodec.WriteHeader(this.state.Cipher, tag, array.Length);
				this.state.Cipher.Write6(array);
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		/// <summary>
		/// Appends another encoder's output, wrapped in a definite-length header sized from that
		/// output when its tag number is nonzero and copied as is otherwise. Unlike
		/// BuildEncodedValue, this does not look at the element's DefiniteLengthMode or
		/// PendingContentLength.
		/// </summary>
		internal void WriteElement(BerCodec element)
		{
			try
			{
				bool flag = element.state.ByteCount != 0;
				if (flag)
				{
					BerCodec.WriteHeader(this.state.Cipher, element.state.ByteCount, (int)element.state.Cipher.GetLength());
				}
				this.state.Cipher.Write6(element.state.Cipher.ToArray());
			}
			catch (IOException ex)
			{
				throw new CryptoException(ex);
			}
		}

		private static void WriteHeader(BufferStream stream, int tag, int length)
		{
			stream.Write4(tag);
			BerCodec.WriteLength(stream, length);
		}

		/// <summary>
		/// A length byte of 0x80 marks indefinite length; the caller appends 00 00 after the
		/// content.
		/// </summary>
		private static void WriteIndefiniteHeader(BufferStream stream, int tag)
		{
			stream.Write4(tag);
			stream.Write4(128);
		}

		/// <summary>
		/// Short form below 128; otherwise 0x80 plus the count of length bytes, then those bytes
		/// big-endian. Example: 300 = 0x12C needs two bytes, giving 82 01 2C.
		/// </summary>
		private static void WriteLength(BufferStream stream, int length)
		{
			bool flag = length < 128;
			if (flag)
			{
				stream.Write4(length);
			}
			else
			{
				int byteCount = 0;
				for (int i = 0; i < 4; i++)
				{
					flag = (length >> 8 * i != 0);
					if (flag)
					{
						byteCount = i + 1;
					}
				}
				stream.Write4(byteCount | 128);
				for (int j = byteCount; j > 0; j--)
				{
					stream.Write3(((uint)length >> (8 * j - 8)) & 255u);
				}
			}
		}

		internal void SetDefiniteLength(bool value)
		{
			this.DefiniteLengthMode = value;
		}

		internal byte[] GetEncodedBytes()
		{
			EncodedValue value = this.BuildEncodedValue();
			return value.Content;
		}

		/// <summary>
		/// With a tag number set, wraps the output in a header: indefinite (tag, 80, content, 00
		/// 00) when a pending length exists or DefiniteLengthMode is off, and definite otherwise.
		/// PendingLength then grows by 2 for the trailing end-of-contents bytes. Without a tag
		/// number the output and PendingContentLength pass through unchanged.
		/// </summary>
		internal EncodedValue BuildEncodedValue()
		{
			EncodedValue result = new EncodedValue();
			bool flag = this.state.ByteCount != 0;
			if (flag)
			{
				BufferStream stream = new BufferStream();
				try
				{
					flag = (this.PendingContentLength > 0 || !this.DefiniteLengthMode);
					if (flag)
					{
						BerCodec.WriteIndefiniteHeader(stream, this.state.ByteCount);
						result.PendingLength = this.PendingContentLength + 2;
					}
					else
					{
						BerCodec.WriteHeader(stream, this.state.ByteCount, (int)this.state.Cipher.GetLength());
					}
					stream.Write6(this.state.Cipher.ToArray());
					flag = (result.PendingLength != 0);
					if (flag)
					{
						stream.Write6(new byte[2]);
					}
					result.Content = stream.ToArray();
				}
				catch (IOException ex)
				{
					throw new CryptoException(ex);
				}
			}
			else
			{
				result.Content = this.state.Cipher.ToArray();
				result.PendingLength = this.PendingContentLength;
			}
			return result;
		}

		public static bool IsValidBer(byte[] data)
		{
			return BerCodec.ValidateBer(data, false);
		}

		/// <summary>
		/// True when data begins with one well-formed element; without allowTrailing it must also
		/// end exactly at the end of data.
		/// </summary>
		public static bool ValidateBer(byte[] data, bool allowTrailing)
		{
			int start = 0;
			int length = data.Length;
			int[] tag = new int[1];
			int[] contentStart = new int[1];
			int[] contentEnd = new int[1];
			int[] elementStart = new int[1];
			int[] elementEnd = new int[1];
			bool flag = BerCodec.ScanElement(data, start, length, tag, contentStart, contentEnd, elementStart, elementEnd);
			bool result;
			if (flag)
			{
				if (allowTrailing)
				{
					result = (elementStart[0] == start && elementEnd[0] <= length);
				}
				else
				{
					result = (elementStart[0] == start && elementEnd[0] == length);
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Locates the element at start without throwing; the five one-element arrays return the
		/// tag, the content range and the element range. Malformed, cut-off or too deeply nested
		/// input returns false.
		/// </summary>
		private static bool ScanElement(byte[] data, int start, int limit, int[] tag, int[] contentStart, int[] contentEnd, int[] elementStart, int[] elementEnd)
		{
			int num = start;
			int num2 = 0;
			bool flag = false;
			elementStart[0] = num;
			if (num < 0 || limit - num < 2)
			{
				return false;
			}
			try
			{
				RuntimeHelpers.EnsureSufficientExecutionStack();
			}
			catch (InsufficientExecutionStackException)
			{
				return false;
			}
			tag[0] = (data[num++] & 255);
			int num3 = data[num++] & 255;
			// Two zero bytes form an end-of-contents element with empty content.
			bool flag2 = tag[0] == 0 && num3 == 0;
			if (flag2)
			{
				contentStart[0] = num;
				contentEnd[0] = num;
				elementEnd[0] = num;
				return true;
			}
			flag2 = ((num3 & 128) > 0);
			if (flag2)
			{
				num3 = (ushort)(num3 & -129);
				flag2 = (num3 > 4);
				if (flag2)
				{
					return false;
				}
				flag2 = (num3 == 0);
				if (flag2)
				{
					flag = true;
				}
				else
				{
					// The length bytes must themselves lie before limit.
					if (num3 > limit - num)
					{
						return false;
					}
					for (int k = 0; k < num3; k++)
					{
						num2 = (num2 << 8 | (data[num++] & 255));
					}
				}
			}
			else
			{
				num2 = num3;
			}
			flag2 = (num2 < 0);
			if (flag2)
			{
				return false;
			}
			contentStart[0] = num;
			flag2 = flag;
			if (flag2)
			{
				// An indefinite constructed element ends at its first child that is an
				// end-of-contents pair; the content range leaves those two bytes out.
				flag2 = ((tag[0] & 32) == 32);
				if (flag2)
				{
					int[] childTag = new int[1];
					int[] childContentStart = new int[1];
					int[] childContentEnd = new int[1];
					int[] childStart = new int[1];
					int[] childEnd = new int[1];
					int current = num;
					int end = limit;
					while (current < end && BerCodec.ScanElement(data, current, end, childTag, childContentStart, childContentEnd, childStart, childEnd))
					{
						flag2 = (childTag[0] == 0 && childEnd[0] - childStart[0] == 2);
						if (flag2)
						{
							contentEnd[0] = childEnd[0] - 2;
							elementEnd[0] = childEnd[0];
							return true;
						}
						current = childEnd[0];
					}
					return false;
				}
				// An indefinite primitive element ends at the first two bytes that are zero apart
				// from bit 0x20.
				for (int k = num; k < limit - 1; k++)
				{
					flag2 = ((data[k] & -33) == 0 && (data[k + 1] & -33) == 0);
					if (flag2)
					{
						contentEnd[0] = k;
						elementEnd[0] = k + 2;
						return true;
					}
				}
				return false;
			}
			flag2 = (num2 <= limit - num);
			if (flag2)
			{
				int num6 = num + num2;
				contentEnd[0] = num6;
				elementEnd[0] = num6;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Requires Position..Length to hold exactly one element, records its tag and, if
		/// constructed, makes a child codec for each directly contained element. Each child gets a
		/// copy of its own full encoding, so ParseChildren can run on it in turn; a primitive
		/// element gets no children. Error 446 covers both cut-off and trailing data.
		/// </summary>
		public void ParseChildren()
		{
			int[] tag = new int[1];
			int[] contentStart = new int[1];
			int[] contentEnd = new int[1];
			int[] elementStart = new int[1];
			int[] elementEnd = new int[1];
			bool flag = this.ScanBufferElement(this.Position, this.Length, tag, contentStart, contentEnd, elementStart, elementEnd);
			if (!flag)
			{
				throw new CryptoException(446, "No more data.");
			}
			flag = (elementEnd[0] != this.Length);
			if (flag)
			{
				throw new CryptoException(446, "Too much data.");
			}
			this.Tag = tag[0];
			flag = ((this.Tag & 32) == 32);
			if (flag)
			{
				this.children = new DataBuffer();
				int current = contentStart[0];
				int end = contentEnd[0];
				while (current < end)
				{
					flag = this.ScanBufferElement(current, end, tag, contentStart, contentEnd, elementStart, elementEnd);
					if (!flag)
					{
						throw new CryptoException(446, "No more data.");
					}
					BerCodec child = new BerCodec(ByteUtil.CopyRange(this.Buffer, elementStart[0], elementEnd[0] - elementStart[0]));
					child.Tag = tag[0];
					this.children.Add(child);
					current = elementEnd[0];
				}
			}
		}

		/// <summary>
		/// Builds the whole tree depth-first.
		/// </summary>
		public void ParseRecursive()
		{
			this.ParseChildren();
			for (int i = 0; i < this.GetChildCount(); i++)
			{
				this.GetChild(i).ParseRecursive();
			}
		}

		public int GetChildCount()
		{
			int result;
			if (this.children == null)
			{
				result = 0;
			}
			else
			{
				result = this.children.ItemCount();
			}
			return result;
		}

		public BerCodec GetChild(int index)
		{
			return (BerCodec)this.children.GetAt(index);
		}

		/// <summary>
		/// First direct child whose whole tag byte, class and constructed bits included, equals
		/// tag; null if none.
		/// </summary>
		public BerCodec FindChildByTag(int tag)
		{
			for (int i = 0; i < this.GetChildCount(); i++)
			{
				bool flag = this.GetChild(i).GetTag() == tag;
				if (flag)
				{
					return this.GetChild(i);
				}
			}
			return null;
		}

		/// <summary>
		/// Same scan as ScanElement over Buffer, except that too many length bytes, a negative
		/// length or stack exhaustion throw 446; cut-off data still returns false.
		/// </summary>
		private bool ScanBufferElement(int start, int limit, int[] tag, int[] contentStart, int[] contentEnd, int[] elementStart, int[] elementEnd)
		{
			int num = start;
			int num2 = 0;
			bool flag = false;
			elementStart[0] = num;
			if (num < 0 || limit - num < 2)
			{
				return false;
			}
			try
			{
				RuntimeHelpers.EnsureSufficientExecutionStack();
			}
			catch (InsufficientExecutionStackException)
			{
				throw new CryptoException(446, "Error decoding.");
			}
			tag[0] = (this.Buffer[num++] & 255);
			int num3 = this.Buffer[num++] & 255;
			bool flag2 = tag[0] == 0 && num3 == 0;
			if (flag2)
			{
				contentStart[0] = num;
				contentEnd[0] = num;
				elementEnd[0] = num;
				return true;
			}
			flag2 = ((num3 & 128) > 0);
			if (flag2)
			{
				num3 = (byte)(num3 & -129);
				flag2 = (num3 > 4);
				if (flag2)
				{
					throw new CryptoException(446, "Error decoding.");
				}
				flag2 = (num3 == 0);
				if (flag2)
				{
					flag = true;
				}
				else
				{
					if (num3 > limit - num)
					{
						return false;
					}
					for (int k = 0; k < num3; k++)
					{
						num2 = (num2 << 8 | (this.Buffer[num++] & 255));
					}
				}
			}
			else
			{
				num2 = num3;
			}
			flag2 = (num2 < 0);
			if (flag2)
			{
				throw new CryptoException(446, "Error decoding.");
			}
			contentStart[0] = num;
			flag2 = flag;
			if (flag2)
			{
				flag2 = ((tag[0] & 32) == 32);
				if (flag2)
				{
					int[] childTag = new int[1];
					int[] childContentStart = new int[1];
					int[] childContentEnd = new int[1];
					int[] childStart = new int[1];
					int[] childEnd = new int[1];
					int current = num;
					int end = limit;
					while (current < end && this.ScanBufferElement(current, end, childTag, childContentStart, childContentEnd, childStart, childEnd))
					{
						flag2 = (childTag[0] == 0 && childEnd[0] - childStart[0] == 2);
						if (flag2)
						{
							contentEnd[0] = childEnd[0] - 2;
							elementEnd[0] = childEnd[0];
							return true;
						}
						current = childEnd[0];
					}
					return false;
				}
				for (int k = num; k < limit - 1; k++)
				{
					flag2 = ((this.Buffer[k] & -33) != 0 || (this.Buffer[k + 1] & -33) != 0);
					if (flag2)
					{
						continue;
					}
					contentEnd[0] = k;
					elementEnd[0] = k + 2;
					return true;
				}
				return false;
			}
			flag2 = (num2 <= limit - num);
			if (flag2)
			{
				int num6 = num + num2;
				contentEnd[0] = num6;
				elementEnd[0] = num6;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Records the output offset and writes the tag with 0x80 as a placeholder length byte;
		/// each call needs a matching EndConstructed. Only the low byte of tag is written.
		/// </summary>
		public void WriteConstructedTag(int tag)
		{
			this.PushPosition((int)this.state.Cipher.GetLength());
			try
			{
				byte[] header = new byte[2];
				header[0] = (byte)tag;
				header[1] = 128;
				this.state.Cipher.Write6(header);
			}
			catch (Exception ex)
			{
				throw new CryptoException(ex);
			}
		}

		public void EndDefiniteLength()
		{
			this.EndConstructed(false);
		}

		/// <summary>
		/// Closes the most recent open element. Indefinite: the 80 stays and 00 00 is appended.
		/// Definite: the content length is counted from just after the two-byte header to the end
		/// of the output and written over the placeholder, with extra bytes inserted for the long
		/// form. Inner elements close first, so outer lengths include the inner headers' final
		/// size.
		/// </summary>
		public void EndConstructed(bool indefinite)
		{
			int num = this.PopPosition();
			bool flag = indefinite;
			if (flag)
			{
				try
				{
					this.state.Cipher.Write6(new byte[2]);
				}
				catch (Exception ex)
				{
					throw new CryptoException(ex);
				}
			}
			else
			{
				int num2 = num + 2;
				int num3 = (int)this.state.Cipher.GetLength();
				int num4 = num3 - num2;
				byte[] array = this.state.Cipher.ToArray();
				flag = (num4 < 128);
				if (flag)
				{
					array[num + 1] = (byte)num4;
				}
				else
				{
					// Example: 200 content bytes need one length byte, so the placeholder becomes
					// 81 and C8 is inserted after it; 300 gives 82 followed by 01 2C.
					byte[] array2 = new byte[4];
					int num5 = 0;
					int num6 = num4;
					while (num6 > 0)
					{
						array2[3 - num5] = (byte)(num6 & 255);
						num6 >>= 8;
						num5++;
					}
					array[num + 1] = (byte)(num5 | 128);
					byte[] array3 = new byte[array.Length + num5];
					ArrayUtil.CopyElements(array, 0, array3, 0, num + 2);
					ArrayUtil.CopyElements(array2, 4 - num5, array3, num + 2, num5);
					ArrayUtil.CopyElements(array, num + 2, array3, num + 2 + num5, array.Length - num - 2);
					array = array3;
				}
				// The stream is refilled from the patched copy because bytes may have been
				// inserted in the middle.
				this.state.Cipher.Clear();
				try
				{
					this.state.Cipher.Write6(array);
				}
				catch (Exception ex)
				{
					throw new CryptoException(ex);
				}
			}
		}

		public void BeginSequence()
		{
			this.WriteConstructedTag(48);
		}

		public void EndConstructedAuto()
		{
			this.EndConstructedMode(false);
		}

		public void EndConstructedMode(bool indefinite)
		{
			this.EndConstructed(indefinite);
		}

		private void PushPosition(int position)
		{
			this.openPositions.Add(position);
		}

		/// <summary>
		/// Throws 445 when EndConstructed has no matching WriteConstructedTag.
		/// </summary>
		private int PopPosition()
		{
			bool flag = this.openPositions.ItemCount() <= 0;
			if (flag)
			{
				throw new CryptoException(445, "Asn encoding error.");
			}
			int result = (int)this.openPositions.LastItem();
			this.openPositions.DeleteAt(this.openPositions.ItemCount() - 1);
			return result;
		}
	}
}
