/*
 * Encodes and decodes a composite element made of a HashProvider, a DecoderStage and an optional
 * SessionHandler, tagged with Level 48. WriteTo nests the parts in a new ByteCursor in that order.
 * ReadBody reads them back in the same order, stopping early whenever a part is not pending.
 */
namespace Codec {
    internal sealed class StreamProcessor : StreamDecoder {
        internal HashProvider cursor;
        internal DecoderStage buffer;
        internal SessionHandler stream;
        internal static char[] LookupTable;
        private CipherEncryptor2.ConnectionSettings settings;
        public StreamProcessor()
        {
            settings = new CipherEncryptor2.ConnectionSettings();
            cursor = new HashProvider();
            buffer = new DecoderStage();
            this.stream = new SessionHandler();
            bool finished = false;
            settings.Finished = finished;
            Level = 48;
        }
        public override void WriteTo(ByteCursor
 target)
        {
            object element;
            element = new ByteCursor();
            cursor.WriteTo(element as ByteCursor);
            buffer.WriteTo(element as ByteCursor);
            // The session part is written only when it has been marked ready, either by a caller
            // or by CheckMarker during a read.
            if (this.stream.GetReady())
            {
                this.stream.WriteTo((ByteCursor)element);
            }
            (element as ByteCursor).SetTag(Level);
            target.WriteElement(((ByteCursor)element).BuildEncoded());
        }
        protected internal override int ReadBody(byte[] data, int
 offset)
        {
            offset = cursor.ReadHeader(data, offset);
            if (!((StreamDecoder)cursor).Pending)
            {
                return offset;
            }
            offset = buffer.ReadHeader(data, offset);
            if (!buffer.Pending)
            {
                return offset;
            }
            // Running out of data returns the current offset with Finished still false, so a later
            // call can resume the loop; Finished is set false only in the constructor.
            while (!settings.Finished)
            {
                if (offset >= data.Length)
                {
                    return offset;
                }
                this.CheckMarker(data, offset);
                if (this.stream.GetReady())
                {
                    offset = this.stream.ReadHeader(data, offset);
                }
            }
            offset = ReadTrailer(data, offset);
            return offset;
        }
        private void CheckMarker(byte[] data, int offset)
        {
            // Any byte other than 48 at offset ends the loop; a 48 marks the session part ready so
            // ReadBody parses it.
            if (PeekByte(data, offset) != 48)
            {
                settings.Finished = true;
                return;
            }
            this.stream.SetReady(true);
        }
    }
}
