/*
 * Reads an element body that arrives whole, in chunks, or split across buffers. Bytes are either
 * appended to Payload or handed to Events.FireData when an event sink is set. ConsumedCount
 * records how much of a body split over several buffers has been handed on. The code sets Finished
 * and Pending to tell the caller whether to retry with more data or move past the element.
 */
using nsoftware.core;
namespace Codec
{
	internal sealed class DataEventDecoder : SocketPacket
	{
		internal IDataEvents Events = null;
		internal int ConsumedCount = 0;

		public DataEventDecoder()
		{
			Level = 4;
		}

		public DataEventDecoder(IDataEvents dataEvents)
		{
			Level = 4;
			this.Events = dataEvents;
			this.ConsumedCount = 0;
		}

		public override void WriteTo(ByteCursor writer)
		{
			// An empty Payload is written as an indefinite-length element with bit 32 added to the
			// tag, instead of the base encoding.
			if (Payload.Length == 0)
			{
				ByteCursor cursor = new ByteCursor();
				cursor.SetDefinite(false);
				cursor.SetTag(Level | 32);
				writer.WriteElement(cursor.BuildEncoded());
			}
			else
			{
				base.WriteTo(writer);
			}
		}

		protected internal override int ReadBody(byte[] data, int offset)
		{
			int chunkStart;
			byte[] previous;
			if (Escaped)
			{
				while (true)
				{
					Finished = false;
					chunkStart = ReadChunk(data, offset);
					Escaped = true;
					// Once Pending is set, the rest is read as this element's trailer, starting
					// from the unadvanced offset.
					if (Pending)
						return ReadTrailer(data, offset);
					if (!Finished)
					{
						Finished = true;
						return offset;
					}
					// A chunk that is empty, or that runs past the end of the buffer, stops the loop
					// without consuming it.
					if (Status <= 0 || chunkStart + Length > data.Length)
						return offset;
					if (Events == null)
					{
						// Each chunk grows Payload by copying. For example, a 3-byte Payload and a
						// 5-byte chunk give an 8-byte array holding the old bytes, then the new
						// ones.
						previous = ByteCopier.Clone(Payload);
						Payload = new byte[previous.Length + Length];
						ChannelHelpers.CopyArray(previous, 0, Payload, 0, previous.Length);
						ChannelHelpers.CopyArray(data, chunkStart, Payload, previous.Length, Length);
					}
					else
					{
						Events.FireData(data, chunkStart, Length);
					}
					offset = chunkStart + Length;
				}
			}
			if (!Finished || offset + Length > data.Length)
			{
				// Without an event sink, a body that does not fit is left unread so it can be
				// retried once more data arrives.
				if (!Finished || Events == null)
					return offset;
				// With Length 10, ConsumedCount 4 and 3 bytes left in data, count is 3 and
				// ConsumedCount becomes 7, so no trailer is read yet.
				int count = StateMachineHelpers.MinimumOf(Length - ConsumedCount, data.Length - offset, 'l', 'd');
				Events.FireData(data, offset, count);
				offset += count;
				ConsumedCount += count;
				if (ConsumedCount >= Length)
					offset = ReadTrailer(data, offset);
				return offset;
			}
			// When bit 32 of Status is clear, the body is taken in one piece.
			if ((Status & 32) != 32)
			{
				if (Events == null)
					Payload = ByteCopier.CopyRange(data, offset, Length);
				else
					Events.FireData(data, offset, Length);
				offset += Length;
				return ReadTrailer(data, offset);
			}
			int end = offset + Length;
			while (!Pending && offset < end)
			{
				Finished = false;
				chunkStart = ReadChunk(data, offset);
				if (Pending || chunkStart > end)
					break;
				if (!Finished)
				{
					Finished = true;
					Pending = true;
					// When a chunk is incomplete, Pending is set and the method returns the body's
					// end.
					return end;
				}
				if (Status <= 0 || chunkStart + Length > data.Length)
				{
					Pending = true;
					return end;
				}
				if (Events == null)
				{
					previous = ByteCopier.Clone(Payload);
					Payload = new byte[previous.Length + Length];
					ChannelHelpers.CopyArray(previous, 0, Payload, 0, previous.Length);
					ChannelHelpers.CopyArray(data, chunkStart, Payload, previous.Length, Length);
				}
				else
				{
					Events.FireData(data, chunkStart, Length);
				}
				offset = chunkStart + Length;
			}
			if (Pending)
				return ReadTrailer(data, offset);
			Pending = true;
			return end;
		}
	}
}
