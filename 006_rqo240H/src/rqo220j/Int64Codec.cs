/*
 * An abstract pair of operations that write a long into, or read one from, a slice of a byte
 * buffer.
 */
namespace rqo220j
{
	internal abstract class Int64Codec
	{
		public abstract void WriteInt64(long value, byte[] buffer, int offset, int length);

		public abstract long ReadInt64(byte[] buffer, int offset, int length);
	}
}
