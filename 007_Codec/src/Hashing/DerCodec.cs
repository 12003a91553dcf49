/*
 * Reads and writes ASN.1 tag-length-value elements that use one-byte tags. A codec built over a
 * byte array walks that array with a cursor. A codec built with no arguments appends encodings to
 * its own output stream and can wrap them in an outer header. Reading starts with ReadTag, which
 * loads Tag, ContentLength and the indefinite and end-of-contents flags that every value reader
 * then uses, and SeekTo finds the n-th top-level element by skipping whole elements.
 * Indefinite-length values are read through a child codec that shares the array, and
 * SyncParentPosition hands the child's cursor back to its parent. On the writing side,
 * WriteElement records where nested indefinite content sits, and ReadEncodedObject then chooses
 * between a definite header and an indefinite header closed by two zero bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Hashing
{
    internal sealed class DerCodec
    {
        /// <summary>
        /// Bytes being decoded. A child made by OpenChild shares its parent's array, and TrimBuffer
        /// swaps the array for a copy of one element's content.
        /// </summary>
        protected internal byte[] Data = ChannelBase.EmptyBytes;
        /// <summary>
        /// Cursor into Data. Every read advances it, and TryReadHeader puts it back after probing.
        /// </summary>
        protected internal int Position;
        /// <summary>
        /// SeekTo cache: indexPosition is the start offset of element number currentIndex, so
        /// seeking forward resumes from there instead of from zero.
        /// </summary>
        private int indexPosition;
        private int currentIndex;
        /// <summary>
        /// ReadRawByte and ReadUnsignedByte stop at Length rather than at Data.Length. This lets a
        /// child codec end at the end of its parent element's content while still indexing the
        /// shared array.
        /// </summary>
        protected internal int Length;
        /// <summary>
        /// Tag, ContentLength and the flags below describe the header most recently read by
        /// ReadTag, and each value reader uses them right after that call.
        /// </summary>
        protected internal int Tag;
        protected internal int ContentLength;
        protected internal bool IsIndefinite;
        /// <summary>
        /// Set only by the constructor, from the parent's IsIndefinite, so it marks a reader that
        /// sits inside an indefinite-length element. TryReadHeader and SyncParentPosition use it to
        /// expect a closing end-of-contents pair.
        /// </summary>
        protected internal bool IsConstructed;
        protected internal bool IsEndOfContents;
        /// <summary>
        /// Tag that ReadEncodedObject uses to wrap the written output; zero leaves the output
        /// unwrapped.
        /// </summary>
        private int outerTag;
        protected internal DerCodec Parent;
        /// <summary>
        /// When false, ReadEncodedObject uses the indefinite form even if no nested content asked
        /// for it.
        /// </summary>
        internal bool EmitTag = true;
        /// <summary>
        /// Offset recorded by WriteElement. A positive value forces the indefinite form, and
        /// ReadEncodedObject reports it back, moved past the header, in the ByteBuffer it returns.
        /// </summary>
        internal int ContentSize;
        /// <summary>
        /// Created only by the parameterless constructor, so the Write methods and
        /// ReadEncodedObject work only on a codec built that way.
        /// </summary>
        private StreamSource output;

        /// <summary>
        /// Child reader made by OpenChild. Length starts as the whole array, and OpenChild narrows
        /// it when the parent has a definite length.
        /// </summary>
        internal DerCodec(byte[] data, int tag, DerCodec parent)
        {
            Data = data;
            outerTag = tag;
            IsConstructed = parent.IsIndefinite;
            Length = data.Length;
            Parent = parent;
        }

        /// <summary>
        /// Reader over one element's content that remembers the element's tag as outerTag.
        /// </summary>
        internal DerCodec(byte[] data, int tag)
        {
            Data = data;
            outerTag = tag;
            Length = data.Length;
        }

        internal DerCodec(byte[] data)
        {
            Data = data;
            Length = data.Length;
        }

        internal DerCodec()
        {
            output = new StreamSource();
        }

        internal int GetTag()
        {
            return Tag;
        }

        internal bool IsHeaderIncomplete()
        {
            return !TryReadHeader();
        }

        /// <summary>
        /// Checks whether a further element can be read, without consuming it. Position,
        /// ContentLength and Tag are restored afterwards, but IsIndefinite and IsEndOfContents keep
        /// the values set by the probe. A read past Length raises code 447, which becomes false;
        /// any other error propagates.
        /// </summary>
        protected internal bool TryReadHeader()
        {
            bool result;
            int savedPosition = Position;
            int savedLength = ContentLength;
            int savedTag = Tag;
            try
            {
                if (Position >= Length)
                {
                    result = false;
                }
                else
                {
                    ReadTag();
                    if (IsEndOfContents)
                    {
                        result = false;
                    }
                    else if (IsConstructed)
                    {
                        // Inside an indefinite parent, any header that is not end-of-contents
                        // counts as available, and its content size is not checked against the
                        // array.
                        result = true;
                    }
                    else
                    {
                        // Content fits when its last byte lies inside Data. For example, Position
                        // 10 with ContentLength 5 needs a Data.Length of at least 15. Zero-length
                        // content always passes.
                        result = Position + ContentLength - 1 < Data.Length;
                    }
                }
            }
            catch (AppException ex)
            {
                if (ex.GetErrorCode() != 447)
                {
                    throw;
                }
                result = false;
            }
            Position = savedPosition;
            ContentLength = savedLength;
            Tag = savedTag;
            return result;
        }

        /// <summary>
        /// Replaces Data with a copy of the next element's content, so later index-based reads
        /// count the elements inside it. The SeekTo cache is reset because its old offsets no
        /// longer apply.
        /// </summary>
        internal void TrimBuffer()
        {
            ReadTag();
            if (Position + ContentLength > Data.Length)
            {
                throw new AppException(447, ExceptionText.Decode(typeof(Sha512), 2L, 2089790611, 1));
            }
            byte[] trimmed = new byte[ContentLength];
            ConversionHelpers.CopyArrays(Data, Position, trimmed, 0, ContentLength);
            Data = trimmed;
            Length = ContentLength;
            currentIndex = 0;
            indexPosition = 0;
            Position = 0;
        }

        /// <summary>
        /// Joins the arcs with dots and prints each one as unsigned: {1, 2, 840} gives 1.2.840, and
        /// an arc of -1 prints as 4294967295.
        /// </summary>
        internal static string FormatOidArcs(int[] arcs)
        {
            StringBuilder builder = new StringBuilder();
            int count = arcs.Length;
            for (int i = 0; i < count; i++)
            {
                builder.Append(4294967295L & arcs[i]);
                if (i < count - 1)
                {
                    builder.Append('.');
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds a new reader over the content of element index, using the tag just read as the
        /// new reader's outerTag.
        /// </summary>
        internal DerCodec SliceChild(int index)
        {
            return new DerCodec(ReadBytes(index), Tag);
        }

        /// <summary>
        /// Decodes the next element's content as a big-endian two's-complement int. Content longer
        /// than four bytes is accepted only if the extra leading bytes are zero; those bytes are
        /// skipped, and the value comes from the last four bytes.
        /// </summary>
        internal int ReadLength()
        {
            ReadTag();
            int skipped = 0;
            if (ContentLength > 4)
            {
                for (; skipped < ContentLength - 4; skipped++)
                {
                    if (ReadRawByte() != 0)
                    {
                        throw new AppException(446, BlobReaderBase.Decode(1284319425, 2, null));
                    }
                }
            }
            // Peeks at the first remaining byte to seed the sign. With content FF 7F, the result
            // starts at -1, stays -1 after FF and becomes -129 after 7F, which is 0xFF7F read as a
            // signed 16-bit value.
            int result = (ReadUnsignedByte() & 128) != 0 ? -1 : 0;
            for (int i = skipped; i < ContentLength; i++)
            {
                result = result << 8 | ReadRawByte();
            }
            return result;
        }

        internal byte[] ReadBytes(int index)
        {
            SeekTo(index);
            return ReadValue();
        }

        /// <summary>
        /// Reads a header and returns a reader positioned at its content. The child shares Data;
        /// for a definite length its Length ends where the content ends, otherwise it keeps the
        /// whole array and depends on end-of-contents.
        /// </summary>
        protected internal DerCodec OpenChild()
        {
            ReadTag();
            DerCodec child = new DerCodec(Data, Tag, this);
            child.Position = Position;
            if (!IsIndefinite)
            {
                child.Length = Position + ContentLength;
            }
            return child;
        }

        /// <summary>
        /// Called once a child has consumed its content; it throws 446 if another element can still
        /// be read. A child of an indefinite element then steps over the two-byte end-of-contents
        /// before copying its cursor back to the parent.
        /// </summary>
        protected internal void SyncParentPosition()
        {
            if (!IsHeaderIncomplete())
            {
                throw new AppException(446, BlobReaderBase.Decode(1284319425, 2, null));
            }
            if (IsConstructed)
            {
                Position += 2;
            }
            if (Parent != null)
            {
                Parent.Position = Position;
            }
        }

        /// <summary>
        /// Returns the next element's content bytes and moves past the element. Indefinite content
        /// is returned as the concatenation of the values of its inner elements, recursing as
        /// deeply as they nest.
        /// </summary>
        internal byte[] ReadValue()
        {
            ReadTag();
            if (IsIndefinite)
            {
                // Steps back over the tag and the 0x80 length byte so that OpenChild rereads this
                // header and its child inherits IsIndefinite as IsConstructed.
                Position -= 2;
                DerCodec child = OpenChild();
                ByteBuffer2 buffer = new ByteBuffer2();
                while (!child.IsHeaderIncomplete())
                {
                    buffer.LoadBytes(child.ReadValue());
                }
                // Moves this reader's Position past the end-of-contents pair.
                child.SyncParentPosition();
                return buffer.ToArray();
            }
            // For definite content, the bounds check is against Data.Length, not Length.
            if (Position + ContentLength > Data.Length)
            {
                throw new AppException(447, ExceptionText.Decode(typeof(CryptoStage), 5L, 2089790609, 3));
            }
            byte[] value = new byte[ContentLength];
            ConversionHelpers.CopyArrays(Data, Position, value, 0, ContentLength);
            Position += ContentLength;
            return value;
        }

        internal int[] ReadIntArray(int index)
        {
            SeekTo(index);
            return ReadOid();
        }

        internal string ReadOidString()
        {
            return FormatOidArcs(ReadOid());
        }

        /// <summary>
        /// Decodes an OBJECT IDENTIFIER from the next element. Slot 0 is kept free so that the
        /// first subidentifier, which packs the first two arcs, can be split at the end. For
        /// example, 2A 86 48 decodes to 42, then 6*128+72 = 840, and 42 splits into 1 and 2, giving
        /// {1, 2, 840}.
        /// </summary>
        internal int[] ReadOid()
        {
            int arcCount = 1;
            int[] arcs = new int[255];
            ReadTag();
            if (ContentLength == 0)
            {
                throw new AppException(446, BlobReaderBase.Decode(1284319430, 5, null));
            }
            int remaining = ContentLength;
            while (remaining > 0)
            {
                int value = 0;
                int current;
                do
                {
                    current = ReadRawByte();
                    // Rejects a subidentifier whose next seven-bit shift would push set bits out
                    // of the top of the 32-bit value.
                    if ((value & 4261412864L) != 0L)
                    {
                        throw new AppException(446, AlgorithmInitializer.Decode(1728600612, typeof(TypeMarkerA), null, 0));
                    }
                    // Adds the low seven bits; the high bit only signals that another byte of this
                    // arc follows.
                    value = (value << 7) + (current & -129);
                    remaining--;
                }
                while ((current & 128) != 0);
                // At most 254 arcs fit after the reserved slot.
                if (arcCount == 255)
                {
                    throw new AppException(446, string.Concat(ArgumentHelper.Decode(null, 0, 1027068111), 255, BlobReaderBase.Decode(1284319373, 6, null)));
                }
                arcs[arcCount++] = value;
            }
            int[] result = new int[arcCount];
            ConversionHelpers.CopyArrays(arcs, 0, result, 0, arcCount);
            // The first subidentifier is split by integer division and remainder by 40.
            int first = result[1];
            result[0] = first / 40;
            result[1] = first % 40;
            return result;
        }

        internal string ReadOidStringAt(int index)
        {
            return FormatOidArcs(ReadIntArray(index));
        }

        /// <summary>
        /// Reads a header and requires its content to be empty.
        /// </summary>
        internal void ReadNull()
        {
            ReadTag();
            if (ContentLength != 0)
            {
                throw new AppException(446, CbcCipher.DecodeString(1, 'ì', 1103845109));
            }
        }

        /// <summary>
        /// Reads a one-byte tag and then its length. A tag whose low five bits are all set
        /// announces a multi-byte tag number and is rejected with 305.
        /// </summary>
        internal void ReadTag()
        {
            Tag = ReadRawByte();
            if ((Tag & 31) == 31)
            {
                throw new AppException(305, CbcCipher.DecodeString(3, '\u008C', 1103844951));
            }
            ReadContentLength();
        }

        internal void ReadContentLength()
        {
            int lengthByte = ReadRawByte();
            // End-of-contents is recognised when both the tag and the length byte are zero once
            // bit 0x20 is ignored, such as the 00 00 pair that closes an indefinite element.
            IsEndOfContents = (Tag & -33) == 0 && (lengthByte & -33) == 0;
            if (IsEndOfContents)
            {
                return;
            }
            // Short form: a byte from 0 to 127 is the length itself.
            if ((lengthByte & 128) <= 0)
            {
                IsIndefinite = false;
                ContentLength = lengthByte;
                return;
            }
            lengthByte = (byte)(lengthByte & -129);
            // IsIndefinite is set true only here; a short-form length clears it, and it stays as
            // it was when end-of-contents is read.
            IsIndefinite = lengthByte == 0;
            if (IsIndefinite)
            {
                return;
            }
            // Long form: the low seven bits give how many big-endian length bytes follow, at most
            // four, so 82 01 2C gives ContentLength 300.
            if (lengthByte > 4)
            {
                throw new AppException(446, BlobReaderBase.Decode(1284319424, 3, null));
            }
            ContentLength = 0;
            for (int i = 0; i < lengthByte; i++)
            {
                ContentLength = ContentLength << 8 | ReadRawByte();
            }
        }

        /// <summary>
        /// Returns the next byte without advancing. Running past Length raises 447, the code that
        /// TryReadHeader treats as incomplete input.
        /// </summary>
        protected internal int ReadUnsignedByte()
        {
            if (Position >= Length)
            {
                throw new AppException(447, ExceptionText.Decode(typeof(ByteBuffer), 8L, 2089790611, 1));
            }
            return Data[Position] & 255;
        }

        internal int ReadRawByte()
        {
            if (Position >= Length)
            {
                throw new AppException(447, ExceptionText.Decode(typeof(MixedSegment), 15L, 2089790610, 0));
            }
            return Data[Position++] & 255;
        }

        /// <summary>
        /// Moves the cursor to the start of top-level element index, counting from zero, by
        /// skipping whole elements. Seeking backwards restarts from offset zero. Seeking forward
        /// resumes from the cached element, so reading index 1 and then index 2 skips one element,
        /// not two. Each skip advances by ContentLength.
        /// </summary>
        internal void SeekTo(int index)
        {
            if (index < currentIndex)
            {
                indexPosition = 0;
                currentIndex = 0;
            }
            Position = indexPosition;
            while (currentIndex < index)
            {
                ReadTag();
                Position += ContentLength;
                currentIndex++;
            }
            // The cache stores the element's start, so reading that element afterwards does not
            // disturb it.
            indexPosition = Position;
        }

        /// <summary>
        /// Splits on runs of non-digits and parses each run of digits, so "1.2.840.113549" gives
        /// {1, 2, 840, 113549} and text with no digits gives an empty array. Each run is parsed as
        /// a long and then cast to int.
        /// </summary>
        internal static int[] ParseOid(string oid)
        {
            int[] arcs = new int[255];
            int count = 0;
            int start = 0;
            int end = 0;
            int length = oid.Length;
            while (true)
            {
                start = end;
                while (start < length && !char.IsDigit(oid[start]))
                {
                    start++;
                }
                end = start;
                while (end < length && char.IsDigit(oid[end]))
                {
                    end++;
                }
                if (start == end)
                {
                    break;
                }
                arcs[count++] = (int)long.Parse(Transcoder.SafeSubstring(oid, start, end));
                if (end >= length)
                {
                    break;
                }
            }
            int[] result = new int[count];
            ConversionHelpers.CopyArrays(arcs, 0, result, 0, count);
            return result;
        }

        internal void SetOffset(int tag)
        {
            outerTag = tag;
        }

        /// <summary>
        /// Appends an encoding produced by another codec's ReadEncodedObject. A nonzero buffer
        /// Position marks that encoding as indefinite. Its offset plus the current output length is
        /// stored in ContentSize, which makes this codec's own wrapper indefinite as well.
        /// </summary>
        internal void WriteElement(ByteBuffer buffer)
        {
            if (buffer.Position > 0)
            {
                ContentSize = buffer.Position + (int)output.GetLength();
            }
            try
            {
                output.Write(buffer.Bytes);
            }
            catch (IOException ex)
            {
                throw new AppException(ex);
            }
        }

        internal void WriteBytes(byte[] data)
        {
            try
            {
                output.Write(data);
            }
            catch (IOException ex)
            {
                throw new AppException(ex);
            }
        }

        internal void WriteInt(int value)
        {
            WriteTagLength(value, 2);
        }

        internal void WriteNull()
        {
            WriteTag(5);
        }

        internal void WriteOidWithTag(string oid, int tag)
        {
            WriteOidArcs(ParseOid(oid), 6);
        }

        internal void WriteOid(string oid)
        {
            WriteOidArcs(ParseOid(oid), 6);
        }

        /// <summary>
        /// Sets the wrapper tag to 0x30, the constructed SEQUENCE tag, for ReadEncodedObject.
        /// </summary>
        internal void WriteSequenceTag()
        {
            outerTag = 48;
        }

        /// <summary>
        /// Writes value as a minimal two's-complement integer with the given tag. Leading bytes are
        /// dropped while the top nine bits are all zero or all one, because the byte below still
        /// carries the sign. So 127 becomes 7F, 128 becomes 00 80 and -1 becomes FF.
        /// </summary>
        internal void WriteTagLength(int value, int tag)
        {
            uint mask = 4286578688u;
            int count = 4;
            // The int is widened to long for the comparison with the uint mask, so a negative
            // value sign-extends and its all-ones top bits still equal the mask.
            while (((value & mask) == 0L || (value & mask) == mask) && count > 1)
            {
                count--;
                value <<= 8;
            }
            try
            {
                WriteHeader(output, tag, count);
            }
            catch (IOException ex)
            {
                throw new AppException(ex);
            }
            // Emits the kept bytes, starting from the top byte of the shifted value.
            while (count > 0)
            {
                output.Write((int)(byte)((uint)value >> 24));
                value <<= 8;
                count--;
            }
        }

        /// <summary>
        /// Null data throws 445; otherwise this writes a definite header followed by the bytes
        /// unchanged.
        /// </summary>
        internal void WriteByteArray(byte[] data, int tag)
        {
            if (data == null)
            {
                throw new AppException(445, NativeHandle.DecodeString(1883255577, null, 1));
            }
            try
            {
                WriteHeader(output, tag, data.Length);
                output.Write(data);
            }
            catch (IOException ex)
            {
                throw new AppException(ex);
            }
        }

        /// <summary>
        /// Besides null and empty data, rejects a leading byte above 7. This matches the BIT STRING
        /// rule that the first content byte counts unused bits.
        /// </summary>
        internal void WriteBytesChecked(byte[] data, int tag)
        {
            if (data == null || data.Length == 0 || data[0] > 7)
            {
                throw new AppException(445, NativeHandle.DecodeString(1883255582, null, 6));
            }
            WriteByteArray(data, tag);
        }

        internal void WriteTag(int tag)
        {
            try
            {
                WriteHeader(output, tag, 0);
            }
            catch (IOException ex)
            {
                throw new AppException(ex);
            }
        }

        /// <summary>
        /// Encodes arcs as OBJECT IDENTIFIER content. The first two arcs combine into 40*a0+a1, and
        /// each later arc is written in base 128, high group first, with bit 0x80 set on every byte
        /// but the last. With fewer than two arcs, the content starts with a single zero byte.
        /// </summary>
        private void WriteOidArcs(int[] arcs, int tag)
        {
            int count = arcs.Length;
            int index = 0;
            StreamSource stream = new StreamSource();
            if (count >= 2)
            {
                stream.Write(40 * arcs[0] + arcs[1]);
                index += 2;
            }
            else
            {
                stream.Write(0);
                index++;
            }
            while (index < count)
            {
                uint value = (uint)arcs[index++];
                if (value >= 127u)
                {
                    uint mask = 127u;
                    int shift = 0;
                    uint probe = 127u;
                    int probeShift = 0;
                    // Finds the highest seven-bit group that holds a set bit. Shifting the uint
                    // probe left drops bits, so the groups are 0x7F, 0x3F80, 0x1FC000, 0x0FE00000
                    // and a truncated 0xF0000000, after which the probe becomes zero.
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
                        // Shifting the truncated top mask right gives 0x01E00000, which is only
                        // four bits wide, so it is widened to the full group at shift 21.
                        if (mask == 0x01E00000u)
                        {
                            mask = 0x0FE00000u;
                        }
                        // For 840, this writes 86 from the group at shift 7, and the final write
                        // after the loop adds 48.
                        stream.Write((long)((value & mask) >> shift | 128u));
                        mask >>= 7;
                        shift -= 7;
                    }
                    stream.Write((long)(value & mask));
                }
                else
                {
                    stream.Write((long)value);
                }
            }
            byte[] encoded = stream.ReadAllBytes();
            try
            {
                WriteHeader(output, tag, encoded.Length);
                output.Write(encoded);
            }
            catch (IOException ex)
            {
                throw new AppException(ex);
            }
        }

        private static void WriteHeader(StreamWrapper stream, int tag, int length)
        {
            stream.Write(tag);
            WriteLength(stream, length);
        }

        private static void WriteIndefiniteHeader(StreamWrapper stream, int tag)
        {
            stream.Write(tag);
            stream.Write(128);
        }

        /// <summary>
        /// Below 128, the length is written as one byte. Otherwise the code writes 0x80 plus the
        /// count of significant bytes, then those bytes big-endian, so 300 gives 82 01 2C.
        /// </summary>
        private static void WriteLength(StreamWrapper stream, int length)
        {
            if (length < 128)
            {
                stream.Write(length);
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
            stream.Write(byteCount | 128);
            for (int i = byteCount; i > 0; i--)
            {
                stream.Write((long)(uint)(length >> 8 * i - 8 & 255));
            }
        }

        internal void SetEmitTag(bool value)
        {
            EmitTag = value;
        }

        internal byte[] ReadPayload()
        {
            return ReadEncodedObject().Bytes;
        }

        /// <summary>
        /// Returns the written output, wrapped in outerTag when that is nonzero. The definite form
        /// is used when no nested indefinite content was recorded and EmitTag is true. Otherwise
        /// the header is the tag plus 80, and two zero bytes close the content. The returned
        /// Position carries ContentSize, plus two for the indefinite header, so a parent's
        /// WriteElement can tell that this encoding is indefinite.
        /// </summary>
        internal ByteBuffer ReadEncodedObject()
        {
            ByteBuffer result = new ByteBuffer();
            if (outerTag == 0)
            {
                result.Bytes = output.ReadAllBytes();
                result.Position = ContentSize;
                return result;
            }
            StreamSource stream = new StreamSource();
            try
            {
                bool definite = ContentSize > 0 ? false : EmitTag;
                if (definite)
                {
                    WriteHeader(stream, outerTag, (int)output.GetLength());
                }
                else
                {
                    WriteIndefiniteHeader(stream, outerTag);
                    result.Position = ContentSize + 2;
                }
                stream.Write(output.ReadAllBytes());
                if (result.Position != 0)
                {
                    // In the indefinite branch Position is ContentSize+2, so the end-of-contents
                    // pair is added there whenever ContentSize is not negative.
                    stream.Write(new byte[2]);
                }
                result.Bytes = stream.ReadAllBytes();
            }
            catch (IOException ex)
            {
                throw new AppException(ex);
            }
            return result;
        }

        internal static int SelectMax(int first, int second, char unusedA, char unusedB)
        {
            return Math.Max(first, second);
        }

        /// <summary>
        /// Throws InvalidCastException when text is not a string.
        /// </summary>
        internal static string[] SplitString<T0>(T0 text, string[] separators, StringSplitOptions options, short unusedA, char unusedB) where T0 : class
        {
            return ((string)(object)text).Split(separators, options);
        }

        internal static void ImportRsaKey<T0>(T0 rsa, RSAParameters parameters, short unusedA, char unusedB) where T0 : RSA
        {
            rsa.ImportParameters(parameters);
        }

        internal static void AssignView<T0>(T0 listView, View view, short unusedA, char unusedB) where T0 : ListView
        {
            listView.View = view;
        }
    }
}
