/*
 * Combines four sub-decoders into one element. WriteTo serializes them in a fixed order into a
 * fresh cursor, tags that cursor with this pipeline's level and writes the built encoding to the
 * output as one element. ReadBody walks the same four parts in the same order and returns the
 * current offset as soon as one part is no longer pending. The trailer is read only if all four
 * parts stay pending.
 */
namespace Codec
{
    internal sealed class BufferPipeline : StreamDecoder
    {
        internal HashProvider Primary = new HashProvider();
        internal StringDecoder Secondary = new StringDecoder();
        internal PacketDecoder Tertiary = new PacketDecoder();
        internal ColorRowWriter Auxiliary = new ColorRowWriter();

        public BufferPipeline()
        {
            // The pipeline's own level becomes the tag on the nested element in WriteTo, while the
            // fourth part keeps a separate level of its own.
            this.Level = 48;
            this.Auxiliary.Level = 160;
        }

        public override void WriteTo(ByteCursor output)
        {
            ByteCursor cursor = new ByteCursor();
            this.Primary.WriteTo(cursor);
            this.Secondary.WriteTo(cursor);
            this.Tertiary.WriteTo(cursor);
            this.Auxiliary.WriteTo(cursor);
            cursor.SetTag(this.Level);
            output.WriteElement(cursor.BuildEncoded());
        }

        protected internal override int ReadBody(byte[] data, int offset)
        {
            // Each part resumes at the offset where the previous part stopped, so this order must
            // match the write order above.
            offset = this.Primary.ReadHeader(data, offset);
            if (!this.Primary.Pending)
                return offset;
            offset = this.Secondary.ReadHeader(data, offset);
            if (!this.Secondary.Pending)
                return offset;
            offset = this.Tertiary.ReadHeader(data, offset);
            if (!this.Tertiary.Pending)
                return offset;
            offset = this.Auxiliary.ReadHeader(data, offset);
            if (!this.Auxiliary.Pending)
                return offset;
            return this.ReadTrailer(data, offset);
        }

        /// <summary>
        /// Returns char.IsUpper(c) only when check1 XOR check2 equals 15; for any other pair it
        /// returns false whatever c is.
        /// </summary>
        internal static bool IsUpperChar(char c, int check1, int check2)
        {
            if ((check1 ^ check2) - 15 == 0)
                return char.IsUpper(c);
            return false;
        }
    }
}
