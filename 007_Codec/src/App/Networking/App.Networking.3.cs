/*
 * Builds and parses HTTP/2 frames. Frame writes and reads the 9-byte frame header (24-bit payload
 * length, type byte, flags byte, 32-bit stream id) around a payload. Each subclass either turns
 * its own fields into that payload and then calls the base Serialize, or calls the base
 * Deserialize first and then parses the payload it leaves behind. HeadersFrame also holds the
 * HPACK integer, string and header-block codec, which PushPromiseFrame and ContinuationFrame
 * reuse. A header block split across frames is gathered in the connection's HeaderBlock: HEADERS
 * and PUSH_PROMISE assign their fragment, CONTINUATION appends to it, and decoding runs only on a
 * frame flagged END_HEADERS (0x4). Decoding changes the connection's decoding table, so frames
 * must be deserialized in arrival order.
 */
using System;
using System.Collections;

namespace App.Networking
{
	internal class Frame
	{
		/// <summary>
		/// Set only by Deserialize. Serialize works out the length from the payload and leaves this
		/// field alone, so it stays 0 on a frame built for sending.
		/// </summary>
		private int payloadLength;

		private int flags;

		private int streamId;

		/// <summary>
		/// These internal fields are filled by particular subclasses, not by Frame: HeaderFields by
		/// ContinuationFrame, WindowSizeIncrement by WindowUpdateFrame, LastStreamId and Data by
		/// GoAwayFrame, PromisedStreamId and Owner by PushPromiseFrame, the four size fields by
		/// SettingsFrame, and Headers by HeadersFrame.
		/// </summary>
		internal DataBuffer HeaderFields;

		internal int WindowSizeIncrement;

		internal int LastStreamId;

		internal byte[] Data;

		internal int PromisedStreamId;

		internal Connection Owner;

		internal int MaxConcurrentStreams;

		internal int InitialWindowSize;

		internal int MaxFrameSize;

		internal int MaxHeaderListSize;

		internal DataBuffer Headers;

		/// <summary>
		/// Holds the frame type and payload bytes. SetType and SetPayload write them; Serialize and
		/// Deserialize read them.
		/// </summary>
		private IT.FrameHeader header;

		public int GetPayloadLength()
		{
			return payloadLength;
		}

		public int GetFlags()
		{
			return flags;
		}

		public int GetStreamId()
		{
			return streamId;
		}

		/// <summary>
		/// Returns the stored array reference. After Deserialize it holds exactly the announced
		/// payloadLength bytes, which subclasses wrap in a PacketBuffer to parse.
		/// </summary>
		public byte[] GetPayload()
		{
			Array payload = header.M;
			return payload as byte[];
		}

		public void SetType(int type)
		{
			Frame frame = this;
			int value = type;
			frame.header.v = value;
		}

		public void SetFlags(int value)
		{
			flags = value;
		}

		public void SetStreamId(int value)
		{
			streamId = value;
		}

		public void SetPayload(byte[] payload)
		{
			Frame frame = this;
			Array value = payload;
			frame.header.M = (byte[])value;
		}

		/// <summary>
		/// Writes a zero length placeholder, then type, flags and stream id, then the payload, then
		/// patches the real length at offset 0. For example, a 5-byte payload gives 14 bytes whose
		/// first three are 00 00 05.
		/// </summary>
		public virtual byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			((PacketBuffer)buffer).WriteInt24(0);
			(buffer as PacketBuffer).WriteByte((byte)header.v);
			(buffer as PacketBuffer).WriteByte((byte)flags);
			((PacketBuffer)buffer).WriteInt32(streamId);
			// With a null payload nothing is written and the patched length is 0, which gives a
			// bare 9-byte header.
			if (header.M != null) ((PacketBuffer)buffer).WriteBytes(header.M);
			(buffer as PacketBuffer).WriteInt24At(0, (header.M != null) ? header.M.Length : 0);
			object result = ((PacketBuffer)buffer).ToArray();
			return (byte[])result;
		}

		/// <summary>
		/// Reads the header fields in wire order and then exactly payloadLength bytes as the
		/// payload. Subclasses must call this before parsing their payload.
		/// </summary>
		public virtual void Deserialize(byte[] bytes)
		{
			object buffer = new PacketBuffer(bytes);
			payloadLength = (buffer as PacketBuffer).ReadInt24();
			Frame frame = this;
			// Masking with 0xFF keeps the byte in 0–255 once it is widened to int.
			int type = (buffer as PacketBuffer).ReadByte() & 0xFF;
			frame.header.v = type;
			flags = ((PacketBuffer)buffer).ReadByte() & 0xFF;
			streamId = ((PacketBuffer)buffer).ReadInt32();
			Frame target = this;
			object payload = ((PacketBuffer)buffer).ReadBytes(payloadLength);
			target.header.M = (byte[])payload;
		}

		/// <summary>
		/// A fresh frame has type 0, no flags, stream 0 and a null payload, so Serialize alone
		/// yields a 9-byte header.
		/// </summary>
		public Frame()
		{
			header = new IT.FrameHeader();
			payloadLength = 0;
			int type = 0;
			header.v = type;
			flags = 0;
			streamId = 0;
			Array payload = null;
			header.M = (byte[])payload;
		}
	}

	/// <summary>
	/// DATA frame (type 0). The payload is an optional pad-length byte, then the data, then that
	/// many zero bytes.
	/// </summary>
	internal sealed class DataFrame : Frame
	{
		private int padLength;

		private ConstructedValue.ContentBuffer content;

		/// <summary>
		/// Copies length bytes from source, starting at offset, into a new array. A zero length
		/// leaves an empty, non-null array.
		/// </summary>
		public void SetData(byte[] source, int offset, int length)
		{
			DataFrame frame = this;
			Array data = new byte[length];
			frame.content.data = (byte[])data;
			if (length > 0)
			{
				ArrayUtil.CopyElements(source, offset, content.data, 0, length);
			}
		}

		/// <summary>
		/// Returns the pad length. Because it hides the base method, code that needs the wire
		/// payload length must call base.GetPayloadLength.
		/// </summary>
		public int GetPayloadLength()
		{
			return padLength;
		}

		/// <summary>
		/// Returns the data bytes set by SetData or parsed by Deserialize, with the padding already
		/// removed.
		/// </summary>
		public byte[] GetFlags()
		{
			Array data = content.data;
			return (byte[])data;
		}

		/// <summary>
		/// Tests the END_STREAM bit (0x1) of the flags.
		/// </summary>
		public bool GetStreamId()
		{
			return (base.GetFlags() & 1) == 1;
		}

		/// <summary>
		/// Sets the END_STREAM bit (0x1) while keeping the other flags.
		/// </summary>
		public void GetPayload()
		{
			SetFlags(base.GetFlags() | 1);
		}

		/// <summary>
		/// Builds the payload in order: pad-length byte, data, zero padding. It then tags the frame
		/// as type 0 and lets the base add the header.
		/// </summary>
		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			bool padded = padLength > 0;
			if (padded)
			{
				(buffer as PacketBuffer).WriteByte((byte)padLength);
				// The PADDED flag (0x8) is set here as a side effect, so a padded frame always
				// carries it when written.
				SetFlags(base.GetFlags() | 8);
			}
			((PacketBuffer)buffer).WriteBytes(content.data);
			padded = padLength > 0;
			if (padded) (buffer as PacketBuffer).WriteBytes(new byte[padLength]);
			SetType(0);
			SetPayload((buffer as PacketBuffer).ToArray());
			object result = base.Serialize();
			return (byte[])result;
		}

		/// <summary>
		/// Peels off the optional padding and keeps only the data bytes.
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(base.GetPayload());
			int dataLength = base.GetPayloadLength();
			bool check = (base.GetFlags() & 8) == 8;
			if (check)
			{
				padLength = (buffer as PacketBuffer).ReadByte() & 0xFF;
				// Data length is the payload minus the pad-length byte and the padding. For
				// example, a 10-byte payload with pad 4 leaves 10 − 1 − 4 = 5 data bytes.
				dataLength = dataLength - 1 - padLength;
				// Compares the pad length (the hiding GetPayloadLength) with the whole payload
				// length, and throws CryptoException with code 1 when the pad is at least as
				// large.
				check = GetPayloadLength() >= base.GetPayloadLength();
				if (check)
				{
					int code = 1;
					object[] parts = new object[5];
					parts[0] = "PROTOCOL_ERROR: Receive Data Frame with PadLength ";
					parts[1] = GetPayloadLength();
					parts[2] = " more than dataLen ";
					parts[3] = dataLength;
					parts[4] = ".";
					throw new CryptoException(code, string.Concat(parts));
				}
			}
			DataFrame frame = this;
			Array data = ((PacketBuffer)buffer).ReadBytes(dataLength);
			frame.content.data = (byte[])data;
		}

		public DataFrame()
		{
			content = new ConstructedValue.ContentBuffer();
			padLength = 0;
			Array data = null;
			content.data = (byte[])data;
		}
	}

	/// <summary>
	/// HEADERS frame (type 1), together with the static HPACK codec used by the other
	/// header-carrying frames.
	/// </summary>
	internal sealed class HeadersFrame : Frame
	{
		/// <summary>
		/// Names that IsConnectionSpecific rejects; filled in by the static constructor.
		/// </summary>
		private static string[] connectionHeaders;

		private int padLength;

		private int streamDependency;

		private Connection connection;

		private ManagedTea.EncodingOptions options;

		/// <summary>
		/// Chooses whether Serialize Huffman-codes names and values. It defaults to true in the
		/// constructor.
		/// </summary>
		public void SetUseHuffman(bool value)
		{
			HeadersFrame frame = this;
			bool useHuffman = value;
			frame.options.t = useHuffman;
		}

		public DataBuffer GetHeaders()
		{
			ArrayList headers = Headers;
			return headers as DataBuffer;
		}

		public bool IsEndStream()
		{
			return (GetFlags() & 1) == 1;
		}

		public bool IsEndHeaders()
		{
			return (GetFlags() & 4) == 4;
		}

		/// <summary>
		/// Tests the PRIORITY flag (0x20). When it is set, the payload carries a 4-byte stream
		/// dependency and a weight byte before the header block.
		/// </summary>
		public bool GetStreamId()
		{
			return (GetFlags() & 0x20) == 32;
		}

		public void SetEndStream()
		{
			SetFlags(GetFlags() | 1);
		}

		/// <summary>
		/// Sets the END_HEADERS bit (0x4) while keeping the other flags.
		/// </summary>
		public void GetPayloadLength()
		{
			SetFlags(GetFlags() | 4);
		}

		/// <summary>
		/// New frames default to Huffman coding, weight 0, no padding and an empty Headers list.
		/// The owner supplies the fields and tables used by Serialize and Deserialize.
		/// </summary>
		public HeadersFrame(Connection owner)
		{
			options = new ManagedTea.EncodingOptions();
			bool useHuffman = true;
			options.t = useHuffman;
			padLength = 0;
			int weight = 0;
			options.g = weight;
			streamDependency = 0;
			Headers = new DataBuffer();
			connection = null;
			connection = owner;
		}

		/// <summary>
		/// Returns true for any name in connectionHeaders, ignoring case, or for "te" with any
		/// value other than "trailers". For example, ("te", "trailers") gives false and ("TE",
		/// "gzip") gives true.
		/// </summary>
		public static bool IsConnectionSpecific(string name, string value)
		{
			for (int index = 0; index < connectionHeaders.Length; index++)
			{
				bool matches = ByteUtil.SameIgnoringCase(name, connectionHeaders[index]);
				if (matches)
				{
					return true;
				}
				// This test sits inside the loop, so it runs on the first pass and settles the
				// "te" case before any later names are checked.
				bool allowed = !ByteUtil.SameIgnoringCase(name, "te") || ByteUtil.SameIgnoringCase(value, "trailers");
				if (!allowed)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Encodes the owning connection's HeaderFields, not this frame's Headers list, using the
		/// connection state's encoding table and sensitive-header list. Padding and priority fields
		/// are wrapped around the encoded block.
		/// </summary>
		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			Array result;
			bool check = padLength > 0;
			if (check)
			{
				((PacketBuffer)buffer).WriteUInt8(padLength);
				SetFlags(GetFlags() | 8);
			}
			// The priority fields are written only when the PRIORITY flag is already set, so
			// callers must set flags before serializing.
			check = !this.GetStreamId();
			if (!check)
			{
				((PacketBuffer)buffer).WriteInt32(streamDependency);
				((PacketBuffer)buffer).WriteUInt8(options.g);
			}
			((PacketBuffer)buffer).WriteBytes(EncodeHeaderBlock(options.t, connection.HeaderFields, connection.GetState().GetEncodingTable(), connection.GetState().GetSensitiveHeaders()));
			check = padLength > 0;
			if (check)
			{
				((PacketBuffer)buffer).WriteBytes(new byte[padLength]);
			}
			// Type 1 marks HEADERS; the base Serialize then prepends the 9-byte header.
			SetType(1);
			SetPayload((buffer as PacketBuffer).ToArray());
			result = base.Serialize();
			return (byte[])result;
		}

		/// <summary>
		/// Stores the fragment in the connection's HeaderBlock so CONTINUATION frames can append to
		/// it, and decodes right away only when END_HEADERS is set.
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			Array block;
			bool check = (GetFlags() & 8) == 8;
			if (check)
			{
				padLength = ((PacketBuffer)buffer).ReadByte() & 0xFF;
				// Throws CryptoException with code 1 when the pad length is not below the full
				// payload length.
				check = padLength >= base.GetPayloadLength();
				if (check)
				{
					throw new CryptoException(1, "PROTOCOL_ERROR: Received HeadersFrame has padLength greater than dataLength");
				}
			}
			// Reads the 4-byte stream dependency and the weight byte only when the PRIORITY flag
			// is set, matching the order Serialize writes them.
			check = !this.GetStreamId();
			if (!check)
			{
				streamDependency = ((PacketBuffer)buffer).ReadInt32();
				HeadersFrame frame = this;
				int weight = (buffer as PacketBuffer).ReadByte() & 0xFF;
				frame.options.g = weight;
			}
			// The remaining bytes include the trailing padding, so both uses below pass
			// block.Length − padLength to leave it out.
			block = ((PacketBuffer)buffer).ReadRemaining();
			// Assign replaces whatever fragment an earlier header block left there.
			connection.HeaderBlock.Assign((byte[])block, 0, block.Length - padLength);
			if (IsEndHeaders())
			{
				Headers = DecodeHeaderBlock((byte[])block, 0, block.Length - padLength, connection);
			}
		}

		/// <summary>
		/// HPACK prefix integer. Only the low prefixBits of the first byte are used, and callers OR
		/// in the pattern bits afterwards. For example, 10 with prefix 5 gives [0x0A]; 1337 with
		/// prefix 5 gives 0x1F, then 1306 % 128 + 128 = 0x9A, then 10, so [0x1F, 0x9A, 0x0A].
		/// </summary>
		public static byte[] EncodeInteger(int value, int prefixBits)
		{
			object table = new BlobTable();
			int limit = (1 << prefixBits) - 1;
			object result;
			// A value equal to the limit takes the long form, so a first byte equal to the limit
			// always signals continuation bytes.
			if (value < limit)
			{
				(table as BlobTable).c((byte)(value & 0xFF));
			}
			else
			{
				(table as BlobTable).c((byte)(limit & 0xFF));
				// Continuation bytes carry the rest seven bits at a time, lowest first, with 0x80
				// marking that another byte follows.
				value -= limit;
				while (value >= 128)
				{
					((BlobTable)table).c((byte)(value % 128 + 128 & 0xFF));
					value /= 128;
				}
				(table as BlobTable).c((byte)(value & 0xFF));
			}
			result = (table as BlobTable).m();
			return (byte[])result;
		}

		/// <summary>
		/// Inverse of EncodeInteger. Tracing [0x1F, 0x9A, 0x0A] with prefix 5: 31, plus 26 gives
		/// 57, plus 10 &lt;&lt; 7 gives 1337.
		/// </summary>
		public static int DecodeInteger(PacketBuffer buffer, int prefixBits)
		{
			int limit = (1 << prefixBits) - 1;
			// Masking with the limit drops the pattern bits above the prefix, so callers may pass
			// the representation's first byte unchanged.
			int value = buffer.ReadByte() & 0xFF & limit;
			bool more = value >= limit;
			if (!more) return value;
			int shift = 0;
			int next;
			do
			{
				next = buffer.ReadByte() & 0xFF;
				// Throws CryptoException with code 9 once the shift passes 28, or when the next
				// seven bits would push the sum past int.MaxValue.
				if (shift > 28 || (next & 0x7F) > ((int.MaxValue - value) >> shift))
				{
					throw new CryptoException(9, "COMPRESSION_ERROR: Received header block contains an integer that exceeds the supported range.");
				}
				value += (next & 0x7F) << shift;
				shift += 7;
				more = (next & 0x80) == 128;
			}
			while (more);
			return value;
		}

		/// <summary>
		/// Encodes each field with the most compact HPACK form available: indexed when table holds
		/// the full name/value pair, literal with an indexed name when only the name is found, else
		/// literal with a literal name. Names listed in sensitiveNames are not added to table.
		/// </summary>
		public static byte[] EncodeHeaderBlock(bool useHuffman, DataBuffer fields, HeaderTable table, string sensitiveNames)
		{
			// An empty list leaves no sensitive names; otherwise it is split on commas.
			string[] sensitive = sensitiveNames.Length > 0 ? ByteUtil.SplitText(sensitiveNames, ",", true) : new string[0];
			PacketBuffer output = new PacketBuffer();
			for (int position = 0; position < fields.ItemCount(); position++)
			{
				bool neverIndex = false;
				// Names are lowercased before lookup and encoding, so table matches and
				// sensitive-name checks see lowercase names.
				string name = ((HeaderField)fields.GetAt(position)).Name().ToLower();
				string value = ((HeaderField)fields.GetAt(position)).Value();
				for (int index = 0; index < sensitive.Length; index++)
				{
					if (ByteUtil.SameIgnoringCase(name, sensitive[index]))
					{
						neverIndex = true;
						break;
					}
				}
				int tableIndex = table.IndexOf(new HeaderField(name, value));
				byte[] prefix;
				// A full match is written as 0x80 | index with a 7-bit prefix, and the table is
				// left unchanged.
				if (tableIndex != -1)
				{
					prefix = EncodeInteger(tableIndex, 7);
					prefix[0] |= 128;
					output.WriteBytes(prefix);
					continue;
				}
				tableIndex = table.IndexOfName(name);
				if (tableIndex != -1)
				{
					// For a sensitive name the index takes a 4-bit prefix with the top nibble
					// cleared. Otherwise it takes a 6-bit prefix with 0x40, which tells the
					// decoder to add the field to its table.
					if (neverIndex)
					{
						prefix = EncodeInteger(tableIndex, 4);
						prefix[0] &= 15;
					}
					else
					{
						prefix = EncodeInteger(tableIndex, 6);
						prefix[0] |= 64;
					}
					output.WriteBytes(prefix);
				}
				else
				{
					// A zero index in the first byte (0x00 or 0x40) means the name follows as a
					// string literal.
					if (neverIndex)
					{
						output.WriteByte(0);
					}
					else
					{
						output.WriteByte(64);
					}
					// A Huffman string's length prefix has 0x80 set, which DecodeString reads back
					// as the Huffman flag.
					if (useHuffman)
					{
						byte[] encoded = Huffman.F(name);
						int length = encoded.Length;
						byte[] lengthBytes = EncodeInteger(length, 7);
						lengthBytes[0] |= 128;
						output.WriteBytes(lengthBytes);
						output.WriteRange(encoded, 0, length);
					}
					else
					{
						byte[] lengthBytes = EncodeInteger(name.Length, 7);
						output.WriteBytes(lengthBytes);
						output.WriteBytes(ByteUtil.Utf8Bytes(name));
					}
				}
				// The value is always written as a literal string, with the same Huffman or plain
				// choice as the name.
				if (useHuffman)
				{
					byte[] encoded = Huffman.F(value);
					int length = encoded.Length;
					byte[] lengthBytes = EncodeInteger(length, 7);
					lengthBytes[0] |= 128;
					output.WriteBytes(lengthBytes);
					output.WriteRange(encoded, 0, length);
				}
				else
				{
					byte[] lengthBytes = EncodeInteger(value.Length, 7);
					output.WriteBytes(lengthBytes);
					output.WriteBytes(ByteUtil.Utf8Bytes(value));
				}
				// Non-sensitive literals are added to the encoder table, mirroring the decoder's
				// 0x40 branch so the two tables stay in step. The size limit is reset to 4096
				// after each insert.
				if (!neverIndex)
				{
					table.AddField(name, value);
					table.SetMaxSize(4096);
				}
			}
			object result = output.ToArray();
			return (byte[])result;
		}

		/// <summary>
		/// Reads one HPACK string: the first byte's 0x80 bit picks Huffman or UTF-8 decoding, and
		/// its low 7 bits begin the length.
		/// </summary>
		private static string DecodeString(PacketBuffer buffer)
		{
			// Peeks without advancing, because DecodeInteger must then read the same byte as the
			// length prefix.
			int first = buffer.GetByte(buffer.GetPosition());
			bool huffman = (first & 0x80) == 128;
			int length = DecodeInteger(buffer, 7);
			// Throws CryptoException with code 9 rather than reading past the block when the
			// declared length is larger than the bytes left.
			if (length > buffer.Remaining())
			{
				throw new CryptoException(9, "COMPRESSION_ERROR: Received header string length " + length + " exceeds the remaining header block.");
			}
			object text;
			if (huffman)
			{
				text = Huffman.n(buffer.ReadBytes(length));
			}
			else
			{
				text = ByteUtil.Utf8String(buffer.ReadBytes(length));
			}
			return (string)text;
		}

		/// <summary>
		/// Decodes representations until position + offset reaches length, so trailing bytes beyond
		/// length, such as padding, are not read. Literal-with-indexing fields are added to the
		/// connection's decoding table, so blocks must be decoded in the order they arrived.
		/// </summary>
		public static DataBuffer DecodeHeaderBlock(byte[] block, int offset, int length, Connection owner)
		{
			HeaderTable table = owner.GetState().GetDecodingTable();
			ArrayList list = new DataBuffer();
			PacketBuffer buffer = new PacketBuffer(block);
			while (buffer.GetPosition() + offset < length)
			{
				int index = 0;
				string name = "";
				string value = "";
				int first = buffer.GetByte(buffer.GetPosition());
				// 1xxxxxxx: indexed field. Name and value both come from the table.
				if ((first & 0x80) == 128)
				{
					index = DecodeInteger(buffer, 7);
					name = table.GetField(index).Name();
					value = table.GetField(index).Value();
				}
				else if ((first & 0x40) == 64)
				{
					// 01xxxxxx: literal with incremental indexing. A nonzero index names the field
					// from the table; exactly 0x40 means a literal name follows. The result is
					// added to the table, bounded by the connection's header table size.
					if (first != 64)
					{
						index = DecodeInteger(buffer, 6);
						name = table.GetField(index).Name();
					}
					else
					{
						buffer.ReadByte();
						name = DecodeString(buffer);
					}
					value = DecodeString(buffer);
					table.AddField(name, value);
					table.SetMaxSize(owner.GetState().GetHeaderTableSize());
				}
				else if ((first & 0xF0) == 16)
				{
					// 0001xxxx: literal never indexed. Decoded like the 0x40 form but with a 4-bit
					// prefix and no table insert.
					if (first != 16)
					{
						index = DecodeInteger(buffer, 4);
						name = table.GetField(index).Name();
					}
					else
					{
						buffer.ReadByte();
						name = DecodeString(buffer);
					}
					value = DecodeString(buffer);
				}
				else if ((first & 0xF) == first)
				{
					// 0000xxxx: literal without indexing, with a 4-bit name index or, for 0x00, a
					// literal name. The table is not changed.
					if (first != 0)
					{
						index = DecodeInteger(buffer, 4);
						name = table.GetField(index).Name();
					}
					else
					{
						buffer.ReadByte();
						name = DecodeString(buffer);
					}
					value = DecodeString(buffer);
				}
				else if ((first & 0x20) == 32)
				{
					// 001xxxxx: dynamic table size update. It resizes the decoding table, records
					// the size in the connection state and adds an Info log line, but adds no
					// header field.
					int size = DecodeInteger(buffer, 5);
					owner.GetState().SetHeaderTableSize(size);
					table.SetMaxSize(size);
					owner.GetState().AddLog("HTTP/2 Headers frame received. SETTINGS_HEADER_TABLE_SIZE : " + size + ".", "Info");
					continue;
				}
				((DataBuffer)list).Add(new HeaderField(name, value));
			}
			object result = list as DataBuffer;
			return result as DataBuffer;
		}

		/// <summary>
		/// The five connection-specific names checked by IsConnectionSpecific.
		/// </summary>
		static HeadersFrame()
		{
			object names = new string[5];
			((string[])names)[0] = "connection";
			((string[])names)[1] = "keep-alive";
			((string[])names)[2] = "proxy-connection";
			(names as string[])[3] = "transfer-encoding";
			((string[])names)[4] = "upgrade";
			connectionHeaders = names as string[];
		}
	}

	/// <summary>
	/// PRIORITY frame (type 2) whose payload is a 4-byte stream dependency followed by a 1-byte
	/// weight.
	/// </summary>
	internal sealed class PriorityFrame : Frame
	{
		/// <summary>
		/// The dependency is kept in patternPos and the weight in textPos; both default to 0.
		/// </summary>
		private WildcardMatcher.MatchState priority;

		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			((PacketBuffer)buffer).WriteInt32(priority.patternPos);
			(buffer as PacketBuffer).WriteByte((byte)priority.textPos);
			SetType(2);
			SetPayload(((PacketBuffer)buffer).ToArray());
			object result = base.Serialize();
			return result as byte[];
		}

		/// <summary>
		/// Reads the dependency and weight in the order Serialize writes them.
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			PriorityFrame frame = this;
			int dependency = ((PacketBuffer)buffer).ReadInt32();
			frame.priority.patternPos = dependency;
			PriorityFrame target = this;
			int weight = ((PacketBuffer)buffer).ReadByte() & 0xFF;
			target.priority.textPos = weight;
		}

		public PriorityFrame()
		{
			priority = new WildcardMatcher.MatchState();
			int dependency = 0;
			priority.patternPos = dependency;
			int weight = 0;
			priority.textPos = weight;
		}
	}

	/// <summary>
	/// RST_STREAM frame (type 3) carrying a single 4-byte error code.
	/// </summary>
	internal sealed class RstStreamFrame : Frame
	{
		private int errorCode;

		/// <summary>
		/// Hides the base SetType and stores the error code, not the frame type.
		/// </summary>
		public void SetType(int value)
		{
			errorCode = value;
		}

		public int GetErrorCode()
		{
			return errorCode;
		}

		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			(buffer as PacketBuffer).WriteInt32(errorCode);
			// base.SetType is needed here because this class's SetType would overwrite errorCode
			// instead of setting the frame type.
			base.SetType(3);
			SetPayload((buffer as PacketBuffer).ToArray());
			Array result = base.Serialize();
			return (byte[])result;
		}

		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			errorCode = ((PacketBuffer)buffer).ReadInt32();
		}
	}

	/// <summary>
	/// SETTINGS frame (type 4). Each setting is a 16-bit identifier followed by a 32-bit value, and
	/// -1 marks a setting that is absent.
	/// </summary>
	internal sealed class SettingsFrame : Frame
	{
		internal static char[] Delimiters;

		/// <summary>
		/// Identifier 1 is kept in patternPos and identifier 2 in textPos; identifiers 3–6 use the
		/// inherited Frame fields.
		/// </summary>
		private WildcardMatcher.MatchState settings;

		/// <summary>
		/// The getters below hide base methods of the same names but return settings values. Use
		/// base.GetFlags for the frame flags.
		/// </summary>
		public int GetPayloadLength()
		{
			return settings.patternPos;
		}

		public int GetFlags()
		{
			return settings.textPos;
		}

		public int GetStreamId()
		{
			return MaxConcurrentStreams;
		}

		public int GetPayload()
		{
			return InitialWindowSize;
		}

		public int GetMaxFrameSize()
		{
			return this.MaxFrameSize;
		}

		public int GetMaxHeaderListSize()
		{
			return MaxHeaderListSize;
		}

		public void SetStreamId(int value)
		{
			MaxConcurrentStreams = value;
		}

		public void SetInitialWindowSize(int value)
		{
			InitialWindowSize = value;
		}

		/// <summary>
		/// base.GetFlags is used because GetFlags here returns setting 2.
		/// </summary>
		public bool IsAck()
		{
			return (base.GetFlags() & 1) == 1;
		}

		public void SetAck()
		{
			SetFlags(base.GetFlags() | 1);
		}

		/// <summary>
		/// Writes only the settings that are not -1, in identifier order 1–6. For example, with
		/// only MaxFrameSize = 16384 the payload is 00 05 00 00 40 00 and the frame is 15 bytes. An
		/// ACK frame with nothing set gets an empty payload.
		/// </summary>
		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			Array result;
			bool unset = settings.patternPos == -1;
			if (!unset)
			{
				(buffer as PacketBuffer).WriteUInt16(1);
				(buffer as PacketBuffer).WriteInt32(settings.patternPos);
			}
			unset = settings.textPos == -1;
			if (!unset)
			{
				(buffer as PacketBuffer).WriteUInt16(2);
				(buffer as PacketBuffer).WriteInt32(settings.textPos);
			}
			unset = MaxConcurrentStreams == -1;
			if (!unset)
			{
				((PacketBuffer)buffer).WriteUInt16(3);
				(buffer as PacketBuffer).WriteInt32(MaxConcurrentStreams);
			}
			unset = InitialWindowSize == -1;
			if (!unset)
			{
				((PacketBuffer)buffer).WriteUInt16(4);
				((PacketBuffer)buffer).WriteInt32(InitialWindowSize);
			}
			unset = this.MaxFrameSize == -1;
			if (!unset)
			{
				(buffer as PacketBuffer).WriteUInt16(5);
				(buffer as PacketBuffer).WriteInt32(this.MaxFrameSize);
			}
			unset = MaxHeaderListSize == -1;
			if (!unset)
			{
				(buffer as PacketBuffer).WriteUInt16(6);
				((PacketBuffer)buffer).WriteInt32(MaxHeaderListSize);
			}
			SetType(4);
			SetPayload((buffer as PacketBuffer).ToArray());
			result = base.Serialize();
			return (byte[])result;
		}

		/// <summary>
		/// Parses 6-byte entries until the payload is used up. Later duplicates of an identifier
		/// overwrite earlier ones.
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(base.GetPayload());
			while ((buffer as PacketBuffer).Remaining() > 0)
			{
				int identifier = (buffer as PacketBuffer).ReadInt16();
				switch (identifier)
				{
				case 1:
				{
					SettingsFrame frame = this;
					int tableSize = ((PacketBuffer)buffer).ReadInt32();
					frame.settings.patternPos = tableSize;
					break;
				}
				case 2:
				{
					SettingsFrame frame = this;
					int enablePush = (buffer as PacketBuffer).ReadInt32();
					frame.settings.textPos = enablePush;
					break;
				}
				case 3:
					MaxConcurrentStreams = ((PacketBuffer)buffer).ReadInt32();
					break;
				case 4:
					InitialWindowSize = (buffer as PacketBuffer).ReadInt32();
					break;
				case 5:
					this.MaxFrameSize = ((PacketBuffer)buffer).ReadInt32();
					break;
				case 6:
					MaxHeaderListSize = ((PacketBuffer)buffer).ReadInt32();
					break;
				// Unknown identifiers still have their 4-byte value read so the following entries
				// stay aligned.
				default:
					(buffer as PacketBuffer).ReadInt32();
					break;
				}
			}
		}

		/// <summary>
		/// Every setting starts at -1 so Serialize omits whatever the caller did not set.
		/// </summary>
		public SettingsFrame()
		{
			settings = new WildcardMatcher.MatchState();
			int tableSize = -1;
			settings.patternPos = tableSize;
			int enablePush = -1;
			settings.textPos = enablePush;
			MaxConcurrentStreams = -1;
			InitialWindowSize = -1;
			this.MaxFrameSize = -1;
			MaxHeaderListSize = -1;
		}
	}

	/// <summary>
	/// PUSH_PROMISE frame (type 5): optional pad-length byte, 4-byte promised stream id, header
	/// block fragment, zero padding.
	/// </summary>
	internal sealed class PushPromiseFrame : Frame
	{
		/// <summary>
		/// Count holds the pad length, Data the header block fragment, and Payload the decoded
		/// header list.
		/// </summary>
		private HashUtilities.ChunkHeader promise;

		public DataBuffer GetHeaders()
		{
			object headers = promise.Payload;
			return headers as DataBuffer;
		}

		/// <summary>
		/// Tests END_HEADERS (0x4); it hides the base GetFlags and returns a bool.
		/// </summary>
		public bool GetFlags()
		{
			return (base.GetFlags() & 4) == 4;
		}

		/// <summary>
		/// Owner supplies the HeaderBlock and decoding table that Deserialize uses.
		/// </summary>
		public PushPromiseFrame(Connection owner)
		{
			promise = new HashUtilities.ChunkHeader();
			int padLength = 0;
			promise.Count = padLength;
			PromisedStreamId = 0;
			Array block = null;
			promise.Data = (byte[])block;
			ArrayList headers = new DataBuffer();
			promise.Payload = (DataBuffer)headers;
			Owner = null;
			Owner = owner;
		}

		/// <summary>
		/// Sets the PADDED flag (0x8) when padding is present, then writes the fields in wire order
		/// and tags the frame as type 5.
		/// </summary>
		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			bool padded = promise.Count > 0;
			if (padded)
			{
				((PacketBuffer)buffer).WriteUInt8(promise.Count);
				SetFlags(base.GetFlags() | 8);
			}
			(buffer as PacketBuffer).WriteInt32(PromisedStreamId);
			((PacketBuffer)buffer).WriteBytes(promise.Data);
			padded = promise.Count > 0;
			if (padded)
			{
				((PacketBuffer)buffer).WriteBytes(new byte[promise.Count]);
			}
			SetType(5);
			SetPayload((buffer as PacketBuffer).ToArray());
			object result = base.Serialize();
			return result as byte[];
		}

		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			int length = GetPayloadLength();
			bool padded = (base.GetFlags() & 8) == 8;
			int padLength;
			if (padded)
			{
				PushPromiseFrame frame = this;
				padLength = ((PacketBuffer)buffer).ReadByte() & 0xFF;
				frame.promise.Count = padLength;
				// Removes the pad-length byte and the padding from the payload length.
				length = length - 1 - promise.Count;
			}
			PromisedStreamId = (buffer as PacketBuffer).ReadInt32();
			PushPromiseFrame target = this;
			// Four more bytes belong to the promised stream id. For example, a 20-byte payload
			// with pad 3 leaves 20 − 1 − 3 − 4 = 12 block bytes.
			Array block = (buffer as PacketBuffer).ReadBytes(length - 4);
			target.promise.Data = (byte[])block;
			// Stores the fragment on the owner so following CONTINUATION frames can append to it.
			Owner.HeaderBlock.Assign(promise.Data, 0, promise.Data.Length);
			// Decodes only when END_HEADERS is set, which updates the owner's decoding table.
			if (GetFlags())
			{
				PushPromiseFrame result = this;
				ArrayList headers = HeadersFrame.DecodeHeaderBlock(promise.Data, 0, promise.Data.Length, Owner);
				result.promise.Payload = (DataBuffer)headers;
			}
		}
	}

	/// <summary>
	/// PING frame (type 6) whose payload is the opaque data as given; flag 0x1 marks an ACK.
	/// </summary>
	internal sealed class PingFrame : Frame
	{
		private XM.OpaqueData opaqueData;

		public void SetOpaqueData(byte[] data)
		{
			PingFrame frame = this;
			object value = data;
			frame.opaqueData.h = (byte[])value;
		}

		public byte[] GetOpaqueData()
		{
			object data = opaqueData.h;
			return (byte[])data;
		}

		public bool IsAck()
		{
			return (GetFlags() & 1) == 1;
		}

		public void SetAck()
		{
			SetFlags(GetFlags() | 1);
		}

		/// <summary>
		/// The opaque bytes are written as they are; their length is not checked here.
		/// </summary>
		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			(buffer as PacketBuffer).WriteBytes(opaqueData.h);
			SetType(6);
			SetPayload((buffer as PacketBuffer).ToArray());
			object result = base.Serialize();
			return result as byte[];
		}

		/// <summary>
		/// Takes every payload byte as opaque data, whatever its length.
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			PingFrame frame = this;
			Array data = ((PacketBuffer)buffer).ReadRemaining();
			frame.opaqueData.h = (byte[])data;
		}

		public PingFrame()
		{
			opaqueData = new XM.OpaqueData();
			Array data = null;
			opaqueData.h = (byte[])data;
		}
	}

	/// <summary>
	/// GOAWAY frame (type 7): 4-byte last stream id, 4-byte error code, then optional debug data
	/// kept in the inherited Data field.
	/// </summary>
	internal sealed class GoAwayFrame : Frame
	{
		/// <summary>
		/// Holds the error code, using the small holder class nested in WindowUpdateFrame.
		/// </summary>
		private WindowUpdateFrame.ErrorInfo errorInfo;

		public int GetLastStreamId()
		{
			return LastStreamId;
		}

		public int GetErrorCode()
		{
			return this.errorInfo.Code;
		}

		public byte[] GetDebugData()
		{
			object data = this.Data;
			return (byte[])data;
		}

		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			((PacketBuffer)buffer).WriteInt32(LastStreamId);
			(buffer as PacketBuffer).WriteInt32(this.errorInfo.Code);
			// A null Data field writes an 8-byte payload with no debug data.
			if (this.Data != null) ((PacketBuffer)buffer).WriteBytes(this.Data);
			SetType(7);
			SetPayload(((PacketBuffer)buffer).ToArray());
			Array result = base.Serialize();
			return (byte[])result;
		}

		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			LastStreamId = (buffer as PacketBuffer).ReadInt32();
			GoAwayFrame frame = this;
			int code = ((PacketBuffer)buffer).ReadInt32();
			frame.errorInfo.Code = code;
			// Data is replaced only when bytes are left, so it keeps its earlier value otherwise.
			if ((buffer as PacketBuffer).Remaining() > 0) this.Data = (buffer as PacketBuffer).ReadRemaining();
		}

		public GoAwayFrame()
		{
			this.errorInfo = new WindowUpdateFrame.ErrorInfo();
			LastStreamId = 0;
			int code = 0;
			this.errorInfo.Code = code;
			this.Data = null;
		}
	}

	/// <summary>
	/// WINDOW_UPDATE frame (type 8) whose payload is the 4-byte increment held in the inherited
	/// WindowSizeIncrement field.
	/// </summary>
	internal sealed class WindowUpdateFrame : Frame
	{
		/// <summary>
		/// Holder for a single error code, used by GoAwayFrame.
		/// </summary>
		internal sealed class ErrorInfo
		{
			internal int Code;

			internal ErrorInfo()
			{
			}
		}

		public void SetWindowSizeIncrement(int value)
		{
			WindowSizeIncrement = value;
		}

		public int GetWindowSizeIncrement()
		{
			return WindowSizeIncrement;
		}

		/// <summary>
		/// The increment is written as a full 32-bit value.
		/// </summary>
		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			(buffer as PacketBuffer).WriteInt32(WindowSizeIncrement);
			SetType(8);
			SetPayload((buffer as PacketBuffer).ToArray());
			object result = base.Serialize();
			return result as byte[];
		}

		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			WindowSizeIncrement = (buffer as PacketBuffer).ReadInt32();
		}

		public WindowUpdateFrame()
		{
			WindowSizeIncrement = 0;
		}
	}

	/// <summary>
	/// CONTINUATION frame (type 9) carrying a further header block fragment for a preceding HEADERS
	/// or PUSH_PROMISE frame.
	/// </summary>
	internal sealed class ContinuationFrame : Frame
	{
		private Connection connection;

		/// <summary>
		/// Keeps this frame's header block fragment, both as received and as written by Serialize.
		/// </summary>
		private sV.FragmentBuffer fragment;

		public DataBuffer GetHeaderFields()
		{
			ArrayList fields = HeaderFields;
			return (DataBuffer)fields;
		}

		public bool IsEndHeaders()
		{
			return (GetFlags() & 4) == 4;
		}

		public ContinuationFrame(Connection owner)
		{
			fragment = new sV.FragmentBuffer();
			Array block = null;
			fragment.m = (byte[])block;
			HeaderFields = new DataBuffer();
			connection = null;
			connection = owner;
		}

		public override byte[] Serialize()
		{
			object buffer = new PacketBuffer();
			((PacketBuffer)buffer).WriteBytes(fragment.m);
			SetType(9);
			SetPayload((buffer as PacketBuffer).ToArray());
			Array result = base.Serialize();
			return (byte[])result;
		}

		/// <summary>
		/// Appends the fragment to the connection's HeaderBlock. When END_HEADERS is set, the whole
		/// accumulated block is decoded into HeaderFields.
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			base.Deserialize(bytes);
			object buffer = new PacketBuffer(GetPayload());
			ContinuationFrame frame = this;
			object block = (buffer as PacketBuffer).ReadRemaining();
			frame.fragment.m = (byte[])block;
			// Append relies on HeadersFrame or PushPromiseFrame having already assigned the first
			// fragment to the same HeaderBlock.
			connection.HeaderBlock.Append(fragment.m, 0, GetPayloadLength());
			if (IsEndHeaders())
			{
				// Decodes from the start of the gathered block up to its current length, so every
				// fragment is decoded together as one block.
				HeaderFields = HeadersFrame.DecodeHeaderBlock(connection.HeaderBlock.ToArray(), 0, connection.HeaderBlock.GetLength(), connection);
			}
		}
	}
}
