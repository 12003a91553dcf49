/*
 * Reads four consecutive blocks from a ByteBuffer3 as P, Q, G and Y, leaving X unset, then calls
 * Initialize with msg.
 */
using System;
namespace Hashing
{
	internal sealed class CharBlobReader : BlobReaderBase
	{
		internal static char[] CharTable;

		public CharBlobReader(ByteBuffer3 data, string msg)
		{
			try
			{
				this.P = new BigNumber(1u, data.ReadBlock());
				Q = new BigNumber(1u, data.ReadBlock());
				G = new BigNumber(1u, data.ReadBlock());
				Y = new BigNumber(1u, data.ReadBlock());
			}
			catch (Exception)
			{
				// Any failure while reading becomes an AppException with code 280.
				throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320203, 7, null));
			}
			Initialize(msg);
		}
	}
}
