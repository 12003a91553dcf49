/*
 * Meets the Int64Codec contract by forwarding each write and read call to static members of Rei.
 */
namespace rqo220j
{
	internal sealed class AlternateInt64Codec : Int64Codec
	{
		public override void WriteInt64(long value, byte[] buffer, int offset, int length)
		{
			Rei.i(value, buffer, offset, length);
		}

		public override long ReadInt64(byte[] buffer, int offset, int length)
		{
			// The buffer, offset and length are passed on unchanged.
			long result = Rei.pF(buffer, offset, length);
			return result;
		}
	}
}
