/*
 * Abstract base for transforms that map a byte array and length to bytes.
 */
namespace App.Networking
{
	internal abstract class ByteTransform
	{
		public abstract byte[] Transform(byte[] data, int length);
	}
}
