using System.Security;

namespace Hashing
{
    /// <summary>
    /// Reads an algorithm identifier followed by a key value, then picks an inner reader by the
    /// identifier and hands it the key bytes.
    /// </summary>
    internal sealed class ChunkReader : StreamDecoder3
    {
        internal ControlHelper Parser = new ControlHelper();

        internal TabPageLocator Emitter = new TabPageLocator();

        internal StreamDecoder3 Inner = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChunkReader"/> class.
        /// </summary>
        public ChunkReader()
            : base()
        {
            limit = 48;
        }

        /// <param name="destination">
        /// The outgoing <see cref="DerCodec" />.
        /// </param>
        public override void WriteTo(DerCodec destination)
        {
            DerCodec encoded = new DerCodec();
            Parser.WriteTo(encoded);
            Emitter.WriteTo(encoded);
            encoded.SetOffset(limit);
            destination.WriteElement(encoded.ReadEncodedObject());
        }

        /// <param name="source">
        /// The <see cref="byte" />.
        /// </param><param name="pos">
        /// The pos.
        /// </param>
        protected internal override int DecodeChunk(byte[] source, int pos)
        {
            // Each part returns the position reached; if it is not done, the same position is
            // returned so decoding can resume when more bytes arrive.
            pos = Parser.DecodeAt(source, pos);
            if (!Parser.IsDone)
            {
                return pos;
            }

            pos = Emitter.DecodeAt(source, pos);
            if (!Emitter.IsDone)
            {
                return pos;
            }

            // The first key byte must be zero; it is dropped and only the remaining bytes are
            // given to the inner reader.
            if (Emitter.buffer[0] != 0)
            {
                throw new AppException(225, "Invalid Public Key");
            }

            // For a key buffer of 5 bytes, source1 holds 4 bytes, copied from index 1.
            byte[] source1 = new byte[Emitter.buffer.Length - 1];
            global::System.Array.Copy(
                Emitter.buffer, 1, source1, 0, source1.Length);
            if (MessageDecoder.ValuesEqual<string, string>(
                    Parser.Core.Text, DecodedStrings.Decode(null, 0, null, 755724131), 810, 836))
            {
                Inner = new HeaderReader();
                Inner.DecodeAt(source1, 0);
            }
            else if (MessageDecoder.ValuesEqual<string, string>(
                    Parser.Core.Text, NativeHandle.DecodeString(1883256161, null, 0), 34, 76))
            {
                Inner = new CalendarSegment();
                Inner.DecodeAt(source1, 0);
            }
            else if (MessageDecoder.ValuesEqual<string, string>(
                    Parser.Core.Text, EncodingCheck.Decode(1728600539, typeof(NativeBindings.SeekFn), null, 4), 732, 690))
            {
                // For this identifier no inner reader is built; the key part itself is kept as
                // Inner.
                Inner = Emitter;
            }
            else
            {
                // Any identifier that matches none of the three branches is rejected.
                throw new AppException(225, ErrorMessages.Get(null, 92632155, 8));
            }

            return DecodeNext(source, pos);
        }

        /// <summary>
        /// Initializes static members of the <see cref="ChunkReader"/> class.
        /// </summary>
        [SecuritySafeCritical]
        static ChunkReader()
        {
            ControlPropertySetters.HookResourceResolve();
        }
    }
}
