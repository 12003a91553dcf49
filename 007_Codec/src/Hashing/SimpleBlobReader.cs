/*
 * Reads a flat binary blob in which two leading 32-bit integers are read only to move past them,
 * followed by five values read with ReadBits.
 */
using System;
namespace Hashing
{
	internal sealed class SimpleBlobReader : BlobReaderBase
	{
		internal static int[] IndexTable;

		public SimpleBlobReader(byte[] data, string msg)
		{
			ByteBuffer3 buffer = new ByteBuffer3(data);
			try
			{
				buffer.ReadInt32();
				buffer.ReadInt32();
				this.P = new BigNumber(1u, buffer.ReadBits());
				// The order here is P, G, Q, Y, X, with G before Q, unlike the other readers.
				G = new BigNumber(1u, buffer.ReadBits());
				Q = new BigNumber(1u, buffer.ReadBits());
				Y = new BigNumber(1u, buffer.ReadBits());
				X = new BigNumber(1u, buffer.ReadBits());
			}
			catch (Exception)
			{
				throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320202, 6, msg));
			}
			Initialize(msg);
		}
	}
}
