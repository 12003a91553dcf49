/*
 * An Int64Codec whose write and read calls go to Rei.L and Rei.pp, passing every argument through
 * as given.
 */
namespace rqo220j
{
	internal sealed class PrimaryInt64Codec : Int64Codec
	{
		public override void WriteInt64(long value, byte[] buffer, int offset, int length)
		{
			Rei.L(value, buffer, offset, length);
		}

		public override long ReadInt64(byte[] buffer, int offset, int length)
		{
			long result = Rei.pp(buffer, offset, length);
			return result;
		}
	}
}
