/*
 * Decoder node with Mark 3 that writes its buffer through BerStream.WriteBitString rather than
 * WriteBytes.
 */
namespace Codec
{
    using System;

    internal sealed class PassthroughBlock : ChunkDecoder
    {
        public PassthroughBlock()
        {
            base.Mark = 3;
        }

        public override void WriteTo(BerStream writer)
        {
            writer.WriteBitString(base.Buffer, base.Mark);
        }
    }
}
