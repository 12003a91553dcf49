/*
 * Encodes and decodes three parts in a fixed order: KeyReader, Padding, Channel. WriteTo writes
 * them into an inner stream, wraps it with Mark and copies it out; ReadLength reads them in the
 * same order and returns early at the first part left not Dirty.
 */
namespace Codec
{
    internal sealed class SecureStage : ChunkDecoder
    {
        internal ChunkReader Channel;
        internal CertificateKeyReader KeyReader = new CertificateKeyReader();
        internal DialogHelper2 Padding = new DialogHelper2();

        public SecureStage()
        {
            Mark = 48;
            Channel = new ChunkReader();
            Channel.SetMark(0x00000080);
        }

        public SecureStage(nsoftware.core.IDataEvents events)
        {
            Mark = 48;
            Channel = new ChunkReader(events);
            // Differs from the parameterless constructor only in passing events to Channel and in
            // the mark it sets.
            Channel.SetMark(0x000000A0);
        }

        public override void WriteTo(BerStream stream)
        {
            BerStream inner = new BerStream();
            KeyReader.WriteTo(inner);
            Padding.WriteTo(inner);
            Channel.WriteTo(inner);
            inner.WrapInTag(Mark);
            stream.WriteRaw(inner.ReadEncodedValue());
        }

        protected internal override int ReadLength(byte[] data, int offset)
        {
            offset = KeyReader.ReadChunk(data, offset);
            if (!KeyReader.Dirty)
            {
                return offset;
            }

            offset = Padding.ReadChunk(data, offset);
            if (!Padding.Dirty)
            {
                return offset;
            }

            offset = Channel.ReadChunk(data, offset);
            if (!Channel.Dirty)
            {
                return offset;
            }

            // Reached only when every part read as Dirty.
            return ReadTag(data, offset);
        }
    }
}
