/*
 * Provides a growable byte buffer for building and parsing packets. A single cursor, Position,
 * serves both reads and writes, while DataLength marks how many bytes of the backing array Bytes
 * are valid data. Every multi-byte integer goes through an IntegerCodec, which the virtual
 * CreateCodec picks once during construction: PacketBuffer uses BigEndianCodec and
 * FastPacketBuffer uses LittleEndianCodec, with otherwise identical methods. Writes grow the array
 * through EnsureCapacity and advance both Position and DataLength, while reads check the bytes
 * left through EnsureReadable and advance Position only. Strings and byte blocks are framed either
 * by a trailing zero byte or by a 4-byte length written ahead of them.
 */
namespace App.Networking
{
    using System;
    using System.Collections;
    using System.Text;

    internal class PacketBuffer
    {
        /// <summary>
        /// Backing array whose Length is the capacity; it can exceed DataLength, and bytes past
        /// DataLength are not data.
        /// </summary>
        protected internal byte[] Bytes = SecurityProvider.EmptyBytes;

        /// <summary>
        /// Count of valid bytes from index 0; reads are bounded by it through GetLength and
        /// EnsureReadable.
        /// </summary>
        protected internal int DataLength = 0;

        protected internal IntegerCodec Codec;

        /// <summary>
        /// Shared cursor for reads and writes; writes add their size to both Position and
        /// DataLength, so they assume the cursor sits at DataLength.
        /// </summary>
        protected internal int Position = 0;

        /// <remarks> Create an empty buffer</remarks>
        internal PacketBuffer()
        {
            // CreateCodec is virtual and runs here in the base constructor, so an override such as
            // FastPacketBuffer's runs before any subclass constructor body and must not rely on
            // state set there.
            Codec = CreateCodec();
        }

        /// <summary> Create a buffer with a preset content</summary>
        internal PacketBuffer(byte[] d, int e, int f) : this()
        {
            // e is the start offset and f the byte count within d; Position stays 0 so reading
            // starts at the first preset byte.
            SetBufferRange(d, e, f);
        }

        internal PacketBuffer(byte[] d) : this(d, 0, d.Length)
        {
        }

        internal PacketBuffer(int d) : this(new byte[d])
        {
            // SetBuffer set DataLength to d; resetting it to 0 leaves a preallocated array of d
            // bytes that writes fill from index 0 without growing until d bytes are used.
            DataLength = 0;
        }

        protected internal virtual IntegerCodec CreateCodec()
        {
            object d = new BigEndianCodec();
            return d as IntegerCodec;
        }

        /// <summary> Accepts a user-specified buffer</summary>
        public void SetBuffer(byte[] d)
        {
            // The array is kept, not copied, so later changes by the caller show through the
            // buffer and the other way round.
            Bytes = d;
            DataLength = d.Length;
        }

        /// <summary> Update buffer to contain a preset content</summary>
        public void SetBufferRange(byte[] d, int e, int f)
        {
            // Only the whole-array case, e == 0 and f == d.Length, keeps d itself; any other range
            // is copied. Example: (d, 0, d.Length) shares d, while (d, 2, 3) stores a new 3-byte
            // array holding d[2] to d[4].
            if (!(e != 0 ? true : !(f == d.Length)))
                SetBuffer(d);
            else
                SetBuffer(ByteUtil.CopyRange(d, e, f));
        }

        /// <summary>************************* 
        /// Raw I/O 
        /// **************************</summary>
        public byte GetByte(int d)
        {
            // Absolute index into the array, independent of Position and not checked against
            // DataLength.
            return Bytes[d];
        }

        /// <summary>** Write a 16-bit integer at a given offset ***</summary>
        public void WriteInt16At(int d, long e)
        {
            // The At methods work at an absolute offset: they do not move Position, change
            // DataLength or grow the array, so the offset and width must already fit inside Bytes.
            Codec.WriteValue(e, Bytes, d, 2);
        }

        /// <summary>** Read a 16-bit integer at a given offset ***</summary>
        public int ReadInt16At(int d)
        {
            long e = Codec.ReadValue(Bytes, d, 2);
            // The cast keeps the low 16 bits as a signed short, so a stored 0xFFFE comes back as
            // -2.
            return (short)e;
        }

        public void WriteInt32At(int d, long e)
        {
            Codec.WriteValue(e, Bytes, d, 4);
        }

        public void WriteInt24At(int d, int e)
        {
            Codec.WriteValue(e, Bytes, d, 3);
        }

        public int ReadInt24At(int d)
        {
            long e = Codec.ReadValue(Bytes, d, 3);
            return (int)e;
        }

        public byte[] SliceBytes(int d, int e)
        {
            // d is the start and e the count, copied into a new array; nothing here limits e to
            // DataLength.
            System.Array f = ByteUtil.CopyRange(Bytes, d, e);
            return (object)f as byte[];
        }

        public virtual int GetLength()
        {
            return DataLength;
        }

        public virtual void CopyTo(int d, int e, byte[] f, int i)
        {
            // Clamps the count e twice, first to the data left after index d and then to the room
            // left after index i in f. Example: DataLength 10, d 6, e 8 and a 5-byte f with i 2
            // give min(4, 8) = 4, then min(3, 4) = 3 bytes copied.
            e = System.Math.Min(DataLength - d, e);
            e = System.Math.Min(f.Length - i, e);
            ArrayUtil.CopyElements(Bytes, d, f, i, e);
        }

        /// <summary>************************* 
        /// Position management 
        /// **************************</summary>
        public int GetPosition()
        {
            return Position;
        }

        public void SetPosition(int d)
        {
            Position = d;
        }

        public void Skip(int d)
        {
            // No bounds check is made here; a later read throws in EnsureReadable if the cursor
            // has passed the data.
            Position += d;
        }

        public void Reset()
        {
            // Replaces the array rather than clearing it, so an array handed out earlier by
            // ToArray or GetRawBuffer keeps its contents.
            Bytes = SecurityProvider.EmptyBytes;
            Position = DataLength = 0;
        }

        public void Rewind()
        {
            Position = 0;
        }

        public int Remaining()
        {
            // Uses the virtual GetLength, so a subclass that overrides it changes how much counts
            // as readable.
            int d = GetLength();
            int e = GetPosition();
            return d - e;
        }

        /// <summary> Get a byte array that contains the current buffer data</summary>
        public virtual byte[] ToArray()
        {
            object d;
            // When the data fills the whole array, the array itself is returned and stays shared
            // with the buffer; otherwise only the first DataLength bytes are copied out.
            if (DataLength != Bytes.Length)
            {
                d = ByteUtil.CopyRange(Bytes, 0, DataLength);
            }
            else
            {
                d = Bytes;
            }

            return (byte[])d;
        }

        /// <summary> Get access to the buffer</summary>
        public byte[] GetRawBuffer()
        {
            // Returns the full backing array, including any unused capacity past DataLength.
            object d = Bytes;
            return d as byte[];
        }

        /// <summary> Get a byte array of data at specific position in the buffer</summary>
        public byte[] CopyFrom(int d)
        {
            object e = ByteUtil.CopyRange(Bytes, d, DataLength - d);
            return (byte[])e;
        }

        /// <summary>* Make sure the buffer contains at least d more bytes (buf shifts) *</summary>
        protected internal void EnsureCapacity(int d)
        {
            // e is how far the write would run past the array. Example: capacity 10, Position 8
            // and d 4 give e = 2 and a new 12-byte array. Growth is exact rather than doubled, and
            // only the first Position bytes are carried over.
            int e = Position + d - Bytes.Length;
            if (e > 0)
            {
                System.Array f = new byte[Bytes.Length + e];
                ArrayUtil.CopyElements(Bytes, 0, (object)f as byte[], 0, Position);
                Bytes = (object)f as byte[];
            }
        }

        /// <summary>************************* 
        /// Write data values 
        /// **************************</summary>
        public void WriteBytes(byte[] d)
        {
            this.WriteRange(d, 0, d.Length);
        }

        public void WriteRange(byte[] d, int e, int f)
        {
            // Grows first so the copy fits, then moves both the cursor and the length by f.
            EnsureCapacity(f);
            ArrayUtil.CopyElements(d, e, Bytes, Position, f);
            Position += f;
            DataLength += f;
        }

        /// <summary> Write a string as a sequence of bytes comprising the string
        /// followed by a 0-byte
        /// </summary>
        public void WriteCString(string d)
        {
            // Bytes are copied up to the first zero byte of the Latin-1 encoding, and a 0
            // terminator is appended only when no zero byte was found; for example "ab" becomes 61
            // 62 00.
            object e = ByteUtil.EncodeLatin1(d);
            int f = 0;
            while (f < (e as byte[]).Length && (e as byte[])[f] != 0)
                f++;
            this.WriteRange((byte[])e, 0, f);
            if (f == ((byte[])e).Length)
                WriteUInt8(0);
        }

        public void WriteBool(bool d)
        {
            WriteByte((byte)(d ? 1 : 0));
        }

        public void WriteUInt8(int d)
        {
            WriteByte((byte)d);
        }

        public void WriteByte(byte d)
        {
            EnsureCapacity(1);
            byte[] f = Bytes;
            int e;
            // Stores at the old Position and advances the cursor by one.
            Position = (e = Position) + 1;
            f[e] = d;
            DataLength++;
        }

        public void WriteUInt16(int d)
        {
            WriteNumber(d, 2);
        }

        public void WriteInt16(short d)
        {
            WriteNumber(d, 2);
        }

        public void WriteInt24(int d)
        {
            WriteNumber(d, 3);
        }

        public void WriteInt32(int d)
        {
            WriteNumber(d, 4);
        }

        public void WriteInt32FromLong(long d)
        {
            WriteNumber(d, 4);
        }

        public void WriteInt64(long d)
        {
            WriteNumber(d, 8);
        }

        private void WriteNumber(long d, int e)
        {
            EnsureCapacity(e);
            // The width e decides how many bytes of d are written; WriteInt32FromLong, for
            // example, writes 4 bytes of a long.
            Codec.WriteValue(d, Bytes, Position, e);
            Position += e;
            DataLength += e;
        }

        public void WriteEncodedString(string d, string e)
        {
            WriteLengthPrefixed(ByteUtil.EncodeCharset(d, e));
        }

        public void WriteAsciiString(string d)
        {
            WriteLengthPrefixed(ByteUtil.EncodeLatin1(d));
        }

        public virtual void WriteLengthPrefixed(byte[] d)
        {
            WriteSizedRange(d, 0, d.Length);
        }

        public void WriteSizedRange(byte[] d, int e, int f)
        {
            // Reserves room for the 4-byte length and the data in one step. Example: 3 data bytes
            // produce 7 bytes, the length 3 as an Int32 followed by the data.
            EnsureCapacity(f + 4);
            WriteInt32(f);
            this.WriteRange(d, e, f);
        }

        /// <summary> Put d random bytes into the buffer.</summary>
        public void WriteZeros(int d)
        {
            EnsureCapacity(d);

            // The d bytes at Position are filled by CryptoHelpers.FillRandomRange, and then
            // Position and DataLength advance by d as for any write.
            CryptoHelpers.FillRandomRange(Bytes, Position, d);
            Position += d;
            DataLength += d;
        }

        /// <summary>************************* 
        /// Read data values 
        /// **************************</summary>
        protected internal void EnsureReadable(int d)
        {
            int e = GetPosition();
            int f = GetLength();
            // Refuses negative counts and counts beyond the bytes left. Example: with length 10
            // and Position 8, d = 2 passes and d = 3 throws CryptoException.
            if (d < 0 || d > f - e)
            {
                object g = "Packet too short.";
                throw new CryptoException(0, (string)g);
            }
        }

        public int ReadInto(byte[] d, int e, int f)
        {
            int g = this.Remaining();
            var h = 0;
            // Copies at most the bytes left and returns that count without throwing when fewer
            // than f remain; ReadBytes checks with EnsureReadable first, so it always gets d
            // bytes.
            var i = System.Math.Min(g, f);
            ArrayUtil.CopyElements(Bytes, Position, d, e, i);
            Position += i;
            h = i;
            return h;
        }

        public byte[] ReadBytes(int d)
        {
            EnsureReadable(d);
            System.Array f = new byte[d];
            ReadInto((object)f as byte[], 0, d);
            object g = (byte[])(object)f;
            return g as byte[];
        }

        /// <summary>** Read data to the end of the packet ***</summary>
        public byte[] ReadRemaining()
        {
            int d = GetPosition();
            int e = GetLength();
            // The count runs from Position to GetLength, so an empty remainder gives an empty
            // array.
            object f = ReadBytes(e - d);
            return (byte[])f;
        }

        /// <summary> Read a sequence of bytes until the next null-byte, and return them
        /// as a string
        /// </summary>
        public string ReadCString()
        {
            int d = 0;
            d = Position;
            // Scans forward from Position for the zero terminator and stops at DataLength.
            while (d < DataLength && Bytes[d] != 0)
            {
                d++;
            }

            bool e = d <= DataLength;
            if (!e)
            {
                System.IComparable f = "Could not find null terminator for string.";
                throw new CryptoException(0, (string)(object)f);
            }
            // Decodes the bytes between Position and the terminator, then sets Position one past
            // it so the terminator is consumed.
            object g = ByteUtil.Utf8Range(Bytes, Position, d - Position);
            Position = d + 1;
            System.ICloneable h = g as string;
            return (object)h as string;
        }

        public bool ReadBool()
        {
            int d = ReadByte();
            // Any nonzero byte reads as true.
            return !(d == 0);
        }

        public byte ReadByte()
        {
            EnsureReadable(1);
            byte[] e = Bytes;
            int d;
            Position = (d = Position) + 1;
            return e[d];
        }

        public long ReadUnsigned(int d)
        {
            EnsureReadable(d);
            // d is the width in bytes; Position moves only after ReadValue returns.
            long e = Codec.ReadValue(Bytes, Position, d);
            Position += d;
            return e;
        }

        public short ReadInt16()
        {
            long d = ReadUnsigned(2);
            return (short)d;
        }

        public int ReadInt24()
        {
            long d = ReadUnsigned(3);
            return (int)d;
        }

        public int ReadInt32()
        {
            long d = ReadUnsigned(4);
            // The cast keeps the low 32 bits, so a value with the top bit set becomes negative.
            return (int)d;
        }

        public long ReadInt64()
        {
            var v = ReadUnsigned(8);
            return v;
        }

        public string ReadEncodedString(string d)
        {
            var v = ReadLengthPrefixedBytes();
            // d names the character set handed to ByteUtil.DecodeCharset; the bytes are framed as
            // in ReadLengthPrefixedBytes.
            var str = ByteUtil.DecodeCharset(v, d);
            return (string)(object)str;
        }

        public string ReadString()
        {
            var v = ReadLengthPrefixedBytes();
            var str = ByteUtil.DecodeLatin1(v);
            return str ;
        }

        public virtual byte[] ReadLengthPrefixedBytes()
        {
            // The length is taken as a signed 32-bit value. A prefix with the top bit set reads as
            // negative and is refused by ReadBytes as too short.
            int d = ReadInt32();
            object e = ReadBytes(d);
            return (byte[])e;
        }

        public virtual byte[] ReadBitField()
        {
            int d = ReadInt32();

            // d counts bits and is rounded up to whole bytes: 10 bits read 2 bytes, 8 bits read 1
            // and 0 bits read none.
            Array bytes = ReadBytes((d + 7) / 8);
            return bytes as byte[];
        }
    }

    /// <summary>
    /// Same reading and writing as PacketBuffer, but its CreateCodec override supplies a
    /// LittleEndianCodec.
    /// </summary>
    internal sealed class FastPacketBuffer : PacketBuffer
    {
        /// <summary> Create an empty buffer</summary>
        internal FastPacketBuffer() : base()
        {
        }

        /// <summary> Create a buffer with a preset content</summary>
        internal FastPacketBuffer(byte[] e, int f, int i) : this()
        {
            SetBufferRange(e, f, i);
        }

        internal FastPacketBuffer(byte[] e) : this(e, 0, e.Length)
        {
        }

        protected internal override IntegerCodec CreateCodec()
        {
            object e = new LittleEndianCodec();
            return e as IntegerCodec;
        }

        internal sealed class CodeTable
        {
            internal ushort[] Entries;

            internal CodeTable()
            {
            }
        }
    }

    /// <summary>
    /// Fixed-width integer strategy: WriteValue takes value, array, offset and width, and ReadValue
    /// takes array, offset and width. PacketBuffer passes widths of 2, 3, 4 and 8, plus whatever
    /// width is given to ReadUnsigned.
    /// </summary>
    internal abstract class IntegerCodec
    {
        internal static byte[] ScratchBuffer;

        public abstract void WriteValue(long p0, byte[] p1, int p2, int p3);

        public abstract long ReadValue(byte[] p0, int p1, int p2);

        protected IntegerCodec()
        {
        }
    }

    /// <summary>
    /// Delegates to ByteUtil.WriteBigEndian and ByteUtil.ReadBigEndian; this is the codec
    /// PacketBuffer creates by default.
    /// </summary>
    internal sealed class BigEndianCodec : IntegerCodec
    {
        internal static byte[] SharedBuffer;

        public override void WriteValue(long a, byte[] b, int c, int d)
        {
            ByteUtil.WriteBigEndian(a, b, c, d);
        }

        public override long ReadValue(byte[] a, int b, int c)
        {
            return ByteUtil.ReadBigEndian(a, b, c);
        }
    }

    /// <summary>
    /// Delegates to ByteUtil.WriteLittleEndian and ByteUtil.ReadLittleEndian; FastPacketBuffer
    /// creates this codec.
    /// </summary>
    internal sealed class LittleEndianCodec : IntegerCodec
    {
        public override void WriteValue(long a, byte[] b, int c, int d)
        {
            ByteUtil.WriteLittleEndian(a, b, c, d);
        }

        public override long ReadValue(byte[] a, int b, int c)
        {
            return ByteUtil.ReadLittleEndian(a, b, c);
        }

        internal sealed class CodecContext
        {
            internal IFrameProtocol Encoder;

            internal IStatusSink Decoder;

            internal Hashtable Lookup;

            internal CodecContext()
            {
            }
        }
    }
}
