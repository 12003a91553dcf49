/*
 * Encodes a container whose children must all be EncodingStage items, writing each in order into
 * an inner stream that is then wrapped with Mark; CreateChild supplies EncodingStage instances as
 * new children.
 */
namespace Codec
{
    internal sealed class ExtendedCodec : ContainerNode
    {
        public ExtendedCodec()
        {
            Mark = 49;
        }

        public override void WriteTo(BerStream stream)
        {
            BerStream inner = new BerStream();
            for (int index = 0; index < children.GetCount(); index++)
            {
                // Any child of another type aborts encoding with a ProtocolException before the
                // caller's stream is written.
                if (!(children.GetItem(index) is EncodingStage))
                {
                    throw new ProtocolException(222, ExceptionFormatter.GetText(1743227753, 7, 7, 1));
                }
                ((EncodingStage)children.GetItem(index)).WriteTo(inner);
            }
            inner.WrapInTag(Mark);
            stream.WriteRaw(inner.ReadEncodedValue());
        }

        protected internal override ChunkDecoder CreateChild()
        {
            return new EncodingStage();
        }
    }
}
