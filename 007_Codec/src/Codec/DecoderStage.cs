/*
 * A StreamDecoder stage that holds a Finder and a ChainedDecoder built with 160. Both constructors
 * set Level to 48, and one also stores an IDataEvents sink.
 */
namespace Codec
{
    sealed class DecoderStage : StreamDecoder
    {
        ChunkWriter.EventHolder events;
        internal Finder queue = new Finder();
        internal ChainedDecoder buffer = new ChainedDecoder(160);
        public DecoderStage()
        {
            Level = 48;
        }
        public DecoderStage(nsoftware.core.IDataEvents e)
        {
            events.Events = e;
            Level = 48;
        }
    }
}
