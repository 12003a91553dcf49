/*
 * Decodes a wrapper element that contains one nested StreamDecoder. The wrapper's own header is
 * read first, then the nested decoder's header, and the wrapper's trailer only once the nested
 * decoder reports Pending.
 */
namespace Codec
{
	internal sealed class ChainedDecoder : StreamDecoder
	{
		internal StreamDecoder NextDecoder = null;

		public ChainedDecoder()
		{
			Level = 160;
		}

		public ChainedDecoder(int level)
		{
			Level = level;
		}

		public override void WriteTo(ByteCursor writer)
		{
			// The nested decoder is encoded into its own cursor, retagged with this wrapper's
			// Level, and written to the caller as one element.
			ByteCursor inner = new ByteCursor();
			NextDecoder.WriteTo(inner);
			inner.SetTag(Level);
			writer.WriteElement(inner.BuildEncoded());
		}

		public override int ReadHeader(byte[] data, int offset)
		{
			// An already pending wrapper consumes nothing and leaves the offset as given.
			if (Pending)
				return offset;
			offset = base.ReadHeader(data, offset);
			if (NextDecoder == null)
				NextDecoder = new StreamDecoder();
			offset = NextDecoder.ReadHeader(data, offset);
			if (NextDecoder.Pending)
				offset = ReadTrailer(data, offset);
			return offset;
		}

		public int Attach(byte[] data, int offset, StreamDecoder next)
		{
			offset = base.ReadHeader(data, offset);
			// Unlike ReadHeader, this skips the Pending check, and the supplied decoder is used
			// only when none is attached yet.
			if (NextDecoder == null)
				NextDecoder = next;
			offset = NextDecoder.ReadHeader(data, offset);
			if (NextDecoder.Pending)
				offset = ReadTrailer(data, offset);
			return offset;
		}

		protected internal override int ReadBody(byte[] data, int offset)
		{
			return offset;
		}
	}
}
