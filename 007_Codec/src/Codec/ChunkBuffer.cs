/*
 * Holds a byte array together with an int position into it.
 */
namespace Codec
{
	internal sealed class ChunkBuffer
	{
		internal byte[] buffer;

		internal int offset = 0;
	}
}
