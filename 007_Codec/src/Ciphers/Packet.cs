namespace Ciphers
{
    internal sealed class BinaryBuffer
    {
        protected internal byte[] buffer = WriterBase.EmptyBytes;
        protected internal int Length = 0;
        protected internal NumberCodec codec = null;
        protected internal int position = 0;

        internal BinaryBuffer()
        {
            // Every constructor chains here, so the codec exists before LoadSegment runs.
            codec = CreateCodec();
        }

        internal BinaryBuffer(byte[] b, int o, int l) : this()
        {
            LoadSegment(b, o, l);
        }

        internal BinaryBuffer(byte[] b) : this(b, 0, b.Length)
        {
        }

        protected internal NumberCodec CreateCodec()
        {
            return new DefaultCodec();
        }

        /// <summary>
        /// Inserts the specified byte array directly into the buffer
        /// </summary>
        /// <param name="b">The byte array to insert</param>
        public void SetBuffer(byte[] b)
        {
            // Position is left as it was; only the array and Length are replaced.
            buffer = b;
            Length = b.Length;
        }

        /// <summary>
        /// Inserts the specified byte array into the buffer, starting at o and taking l bytes
        /// </summary>
        /// <remarks>The source array is used directly when it is taken whole; otherwise the segment is copied.</remarks>
        /// <param name="b">The source</param>
        /// <param name="o">The offset from which to start copying, inclusive</param>
        /// <param name="l">The length</param>
        public void LoadSegment(byte[] b, int o, int l)
        {
            // A whole array is kept as is rather than copied, so later changes to the caller's
            // array show through this buffer. Only a partial range is sliced into a new array.
            if (o != 0 || l != b.Length)
                SetBuffer(BufferCopier.Slice(b, o, l));
            else
                SetBuffer(b);
        }

        /// <summary>
        /// Returns the number of bytes in the buffer
        /// </summary>
        public int GetLength()
        {
            return Length;
        }

        /// <summary>
        /// Copies up to count bytes from the specified index of the buffer into the destination array
        /// </summary>
        public void Write(int index, int count, byte[] destination, int destinationIndex)
        {
            // The count is clamped twice, first to the bytes left in the buffer after index and
            // then to the room left in destination.
            count = CipherBase.Min(Length - index, count, 'ƀ', 'Ư');
            count = CipherBase.Min(destination.Length - destinationIndex, count, 'V', 'y');
            ArrayCopier.Copy(buffer, index, destination, destinationIndex, count);
        }

        /// <summary>
        /// Returns the content of the buffer as an array of exactly its length
        /// </summary>
        public byte[] ToArray()
        {
            // When the array is exactly full, the internal array itself is returned, and changes
            // to it alter this buffer.
            if (Length != buffer.Length)
                return BufferCopier.Slice(buffer, 0, Length);

            return buffer;
        }

        /// <summary>
        /// Expands the buffer array by the specified amount, if necessary
        /// </summary>
        protected internal void EnsureCapacity(int increment)
        {
            // Growth is exact, not doubled. With a 10-byte array, position 8 and increment 4,
            // expand is 2 and the new array holds 12 bytes. Repeated small writes therefore
            // reallocate each time.
            int expand = position + increment - buffer.Length;

            if (expand > 0)
            {
                byte[] newbytes = new byte[buffer.Length + expand];

                // Only the bytes before position are carried into the new array.
                ArrayCopier.Copy(buffer, 0, newbytes, 0, position);

                buffer = newbytes;
            }
        }

        /// <summary>
        /// Copies the specified bytes into the buffer at the current position (automatically increases the position and buffer length)
        /// </summary>
        public void Write(byte[] b, int offset, int length)
        {
            EnsureCapacity(length);
            ArrayCopier.Copy(b, offset, buffer, position, length);

            position += length;
            Length += length;
        }

        /// <summary>
        /// Writes a 32-bit integer to the current position in the buffer
        /// </summary>
        public void WriteInt32(int i)
        {
            WriteNumber(i, 4);
        }

        /// <summary>
        /// Writes a number of bytes to the current position in the buffer
        /// </summary>
        private void WriteNumber(long n, int length)
        {
            // Capacity must be ensured before encoding, so the codec writes inside the array
            // bounds.
            EnsureCapacity(length);
            codec.EncodeNumber(n, buffer, position, length);

            position += length;
            Length += length;
        }

        /// <summary>
        /// Writes a length indicator and the specified array to the buffer
        /// </summary>
        public void WriteAll(byte[] b)
        {
            WriteBytes(b, 0, b.Length);
        }

        /// <summary>
        /// Writes a length indicator and the specified part of the array to the buffer
        /// </summary>
        public void WriteBytes(byte[] b, int offset, int length)
        {
            // Reserving room for the 4-byte prefix and the data together means a single
            // reallocation at most. The two writes that follow then fit without growing again.
            EnsureCapacity(length + 4);
            // The prefix holds the byte count, not the array length, so a partial slice is framed
            // by its own size.
            WriteInt32(length);
            Write(b, offset, length);
        }

        private void EnsureAvailable(int length)
        {
            // The check runs before any read, so on failure position is unchanged and no partial
            // value is consumed.
            if (length < 0 || length > Length - position)
            {
                throw new DecodeException(0, StringDecoder2.DecodeString(7, length, 711962402));
            }
        }

        /// <summary>
        /// Reads up to length bytes from the current position and writes them to the offset of the destination array
        /// </summary>
        public int ReadInto(byte[] dest, int offset, int length)
        {
            // The result is clamped to what remains after position. Callers must use the returned
            // count, which can be smaller than requested or zero at the end.
            length = CipherBase.Min(Length - position, length, 'ǉ', 'Ǧ');
            ArrayCopier.Copy(buffer, position, dest, offset, length);

            position += length;

            return length;
        }

        /// <summary>
        /// Reads the indicated length of bytes from the current position in the buffer
        /// </summary>
        public byte[] ReadBytes(int length)
        {
            EnsureAvailable(length);

            byte[] r = new byte[length];

            ReadInto(r, 0, length);

            return r;
        }

        /// <summary>
        /// Reads a number of the given byte length from the current buffer position
        /// </summary>
        public long ReadNumber(int length)
        {
            EnsureAvailable(length);
            long r = codec.DecodeNumber(buffer, position, length);

            // Position advances only after a successful decode.
            position += length;

            return r;
        }

        /// <summary>
        /// Reads a 32-bit signed integer from the current buffer position
        /// </summary>
        public int ReadInt32()
        {
            // The four-byte value is narrowed to int, keeping only its low 32 bits.
            int i = (int)ReadNumber(4);

            return i;
        }

        /// <summary>
        /// Reads a length-indicated string from the buffer
        /// </summary>
        public string ReadString()
        {
            return BufferCopier.GetString(ReadByteArray());
        }

        /// <summary>
        /// Reads a length-indicated byte array from the buffer
        /// </summary>
        public byte[] ReadByteArray()
        {
            // The 32-bit prefix is read first, and the payload length is then checked against the
            // bytes that remain.
            return ReadBytes(ReadInt32());
        }

        /// <summary>
        /// Reads a bit-length-indicated bit array from the buffer
        /// </summary>
        /// <remarks>The returned bit array is padded to whole bytes.</remarks>
        public byte[] ReadBitArray()
        {
            // The prefix counts bits, and it is rounded up to whole bytes. For example, 9 bits
            // read 2 bytes, 16 bits read 2 bytes, and 0 bits read none.
            return ReadBytes((ReadInt32() + 7) / 8);
        }

        static BinaryBuffer()
        {
            Session.RegisterResourceResolver();
        }
    }

    internal abstract class NumberCodec
    {
        /// <summary>
        /// Writes a number to the byte buffer at the specified offset
        /// </summary>
        public abstract void EncodeNumber(long value, byte[] buffer, int offset, int length);

        /// <summary>
        /// Reads a number from the byte buffer at the specified offset
        /// </summary>
        public abstract long DecodeNumber(byte[] buffer, int offset, int length);

        protected NumberCodec()
        {
        }
    }

    internal sealed class DefaultCodec : NumberCodec
    {
        /// <summary>
        /// Writes a number to the byte buffer at the specified offset
        /// </summary>
        public override void EncodeNumber(long value, byte[] buffer, int offset, int length)
        {
            BufferCopier.WriteNumber(value, buffer, offset, length);
        }

        /// <summary>
        /// Reads a number from the byte buffer at the specified offset
        /// </summary>
        public override long DecodeNumber(byte[] buffer, int offset, int length)
        {
            long result = BufferCopier.ReadNumber(buffer, offset, length);

            return result;
        }

        public DefaultCodec()
        {
        }

        static DefaultCodec()
        {
            Session.RegisterResourceResolver();
        }
    }
}
