namespace Codec
{
    internal sealed class EncodingStage : ChunkDecoder
    {
        internal GridRowCounter Header = new GridRowCounter();
        internal BlockDecoder Body = new BlockDecoder();
        internal EvidenceLoader Trailer = new EvidenceLoader();
        internal StringMatcher Checksum = new StringMatcher();

        public EncodingStage()
        {
            Mark = 48;
        }

        public override void WriteTo(BerStream stream)
        {
            BerStream inner = new BerStream();
            Header.WriteTo(inner);
            Body.WriteTo(inner);
            Trailer.WriteTo(inner);
            Checksum.WriteTo(inner);
            inner.WrapInTag(Mark);
            stream.WriteRaw(inner.ReadEncodedValue());
        }

        protected internal override int ReadLength(byte[] data, int offset)
        {
            offset = Header.ReadChunk(data, offset);
            if (!Header.Dirty)
            {
                return offset;
            }

            offset = Body.ReadChunk(data, offset);
            if (!Body.Dirty)
            {
                return offset;
            }

            offset = Trailer.ReadChunk(data, offset);
            if (!Trailer.Dirty)
            {
                return offset;
            }

            offset = Checksum.ReadChunk(data, offset);
            if (!Checksum.Dirty)
            {
                return offset;
            }

            return ReadTag(data, offset);
        }
    }
}
