using System;
using System.Security;

namespace Hashing
{
    /// <summary>
    /// Reads a record made of an optional leading part tagged 160, six required parts in a fixed
    /// order, then three optional parts tagged 161, 162 and 163.
    /// </summary>
    internal sealed class ChunkWriter : StreamDecoder3
    {
        internal BufferDecoder Buffer = new BufferDecoder(160);

        internal EncodingResolver Counter = new EncodingResolver();

        internal ControlHelper Parser = new ControlHelper();

        internal ReaderAdapter Flusher = new ReaderAdapter();

        internal TrailerReader Writer = new TrailerReader();

        internal ReaderAdapter Tracker = new ReaderAdapter();

        internal ChunkReader Reader = new ChunkReader();

        internal ResetDecoder Status = new ResetDecoder();

        internal ResetDecoder Flags = new ResetDecoder();

        internal ResetDecoder Control = new ResetDecoder();

        private bool statusChecked = false;

        private bool flagsChecked = false;

        private bool controlChecked = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChunkWriter"/> class.
        /// </summary>
        public ChunkWriter()
            : base()
        {
            limit = 48;
            // The three optional parts start unset; decoding marks each one present only when its
            // tag byte is seen.
            Status.SetLimit(161);
            Flags.SetLimit(162);
            Control.SetLimit(163);
            Status.SetFinal(false);
            Flags.SetFinal(false);
            Control.SetFinal(false);
            Buffer.Next = new CertificateContext();
        }

        /// <param name="destination">
        /// The outgoing <see cref="DerCodec" />.
        /// </param>
        public override void WriteTo(DerCodec destination)
        {
            DerCodec encoded = new DerCodec();

            // The leading part is written only when it was present, so a record decoded without it
            // encodes without it.
            if (Buffer.Final)
            {
                Buffer.WriteTo(encoded);
            }

            Counter.WriteTo(encoded);
            Parser.WriteTo(encoded);
            Flusher.WriteTo(encoded);
            Writer.WriteTo(encoded);
            Tracker.WriteTo(encoded);
            Reader.WriteTo(encoded);
            // The three optional parts are added after the offset is set, so each is written with
            // its own tag value set just before.
            encoded.SetOffset(limit);
            if (Status.GetFinal())
            {
                Status.SetLimit(161);
                Status.WriteTo(encoded);
            }

            if (Flags.GetFinal())
            {
                Flags.SetLimit(162);
                Flags.WriteTo(encoded);
            }

            if (Control.GetFinal())
            {
                Control.SetLimit(163);
                Control.WriteTo(encoded);
            }

            destination.WriteElement(encoded.ReadEncodedObject());
        }

        /// <param name="source">
        /// The <see cref="byte" />.
        /// </param>
        /// <param name="pos">
        /// The pos.
        /// </param>
        protected internal override int DecodeChunk(byte[] source, int pos)
        {
            // With no byte left, nothing can be read, so the current position is returned
            // unchanged.
            if (pos >= source.Length)
            {
                return pos;
            }

            // A tag byte of 160 marks the optional leading part; any other byte means it is absent
            // and decoding goes straight to the required parts.
            if (ReadByte(source, pos) == 160)
            {
                pos = Buffer.DecodeAt(source, pos);
            }
            else
            {
                Buffer.SetFinal(false);
            }

            // The required parts must be read in this order; each one returns early while
            // unfinished so a later call resumes at the same part.
            pos = Counter.DecodeAt(source, pos);
            if (!Counter.IsDone)
            {
                return pos;
            }

            pos = Parser.DecodeAt(source, pos);
            if (!Parser.IsDone)
            {
                return pos;
            }

            pos = Flusher.DecodeAt(source, pos);
            if (!Flusher.IsDone)
            {
                return pos;
            }

            pos = Writer.DecodeAt(source, pos);
            if (!Writer.IsDone)
            {
                return pos;
            }

            pos = Tracker.DecodeAt(source, pos);
            if (!Tracker.IsDone)
            {
                return pos;
            }

            pos = Reader.DecodeAt(source, pos);
            if (!Reader.IsDone)
            {
                return pos;
            }

            // Each optional tag is inspected only once; the flag keeps a resumed call from testing
            // it again at a later position.
            if (!statusChecked)
            {
                // The check needs one byte; without it the call stops and waits for more data
                // instead of deciding the part is absent.
                if (pos >= source.Length)
                {
                    return pos;
                }

                CheckStatus(source, pos);
            }

            // Optional parts are decoded only when their tag was found; a missing one leaves the
            // position where it was.
            if (Status.GetFinal())
            {
                pos = Status.DecodeAt(source, pos);
            }

            if (!flagsChecked)
            {
                if (pos >= source.Length)
                {
                    return pos;
                }

                CheckFlags(source, pos);
            }

            if (Flags.GetFinal())
            {
                pos = Flags.DecodeAt(source, pos);
            }

            if (!controlChecked)
            {
                if (pos >= source.Length)
                {
                    return pos;
                }

                CheckControl(source, pos);
            }

            if (Control.GetFinal())
            {
                pos = Control.DecodeAt(source, pos);
            }

            return DecodeNext(source, pos);
        }

        /// <param name="source">
        /// The <see cref="byte" />.
        /// </param><param name="pos">
        /// The pos.
        /// </param>
        private void CheckStatus(byte[] source, int pos)
        {
            // Marks the part present only on tag 161; for any other byte it stays absent, but it
            // is still recorded as checked.
            if (ReadByte(source, pos) == 161)
            {
                Status.SetFinal(true);
            }

            statusChecked = true;
        }

        /// <param name="source">
        /// The <see cref="byte" />.
        /// </param>
        /// <param name="pos">
        /// The pos.
        /// </param>
        private void CheckFlags(byte[] source, int pos)
        {
            if (ReadByte(source, pos) == 162)
            {
                Flags.SetFinal(true);
            }

            flagsChecked = true;
        }

        /// <param name="source">
        /// The <see cref="byte" />.
        /// </param>
        /// <param name="pos">
        /// The pos.
        /// </param>
        private void CheckControl(byte[] source, int pos)
        {
            if (ReadByte(source, pos) == 163)
            {
                Control.SetFinal(true);
            }

            controlChecked = true;
        }

        /// <summary>
        /// Initializes static members of the <see cref="ChunkWriter"/> class.
        /// </summary>
        [SecuritySafeCritical]
        static ChunkWriter()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        /// <param name="key">
        /// The text whose length is returned.
        /// </param><param name="delim">
        /// The delim.
        /// </param><param name="start">
        /// The value returned when the key does not match.
        /// </param>
        [SecuritySafeCritical]
        internal static int ComputeKey<T0>(T0 key, char delim, int start)
            where T0 : class
        {
            // Returns the key's length only when start XOR delim equals 6; otherwise start is
            // returned unchanged. The key is cast to string, so it must be a string in that case.
            if (((start ^ delim) - 6) == 0)
            {
                return ((string)(object)key).Length;
            }

            return start;
        }

        /// <param name="buf">
        /// The source address.
        /// </param><param name="o">
        /// The target array.
        /// </param><param name="bytes">
        /// The start index in the target array.
        /// </param><param name="cTextW">
        /// The number of characters to copy.
        /// </param><param name="cbLength">
        /// The cb length.
        /// </param><param name="cbColumn">
        /// The cb column.
        /// </param>
        [SecuritySafeCritical]
        internal static void CopyToNative(
            nint buf,
            char[] o,
            int bytes,
            int cTextW,
            short cbLength,
            short cbColumn)
        {
            // The copy runs only when cbColumn XOR cbLength equals 65; otherwise nothing is
            // copied.
            if (((cbColumn ^ cbLength) - 65) == 0)
            {
                System.Runtime.InteropServices.Marshal.Copy(buf, o, bytes, cTextW);
            }
        }

        /// <param name="collection">
        /// The target list.
        /// </param><param name="elementOffset">
        /// The element offset.
        /// </param><param name="element">
        /// The element to insert.
        /// </param><param name="cbColumn1">
        /// The cb column 1.
        /// </param><param name="cbColumn2">
        /// The cb column 2.
        /// </param>
        [SecuritySafeCritical]
        internal static void InsertItem<T0, T1>(
            T0 collection,
            int elementOffset,
            T1 element,
            short cbColumn1,
            short cbColumn2)
            where T0 : System.Collections.ArrayList
        {
            // The element is inserted only when cbColumn2 XOR cbColumn1 equals 65; otherwise the
            // list is left unchanged.
            if (((cbColumn2 ^ cbColumn1) - 65) == 0)
            {
                collection.Insert(elementOffset, (object)element);
            }
        }
    }
}
