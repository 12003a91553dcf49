/*
 * Reads P, Q, G and Y from one ByteBuffer3 and the private value X from a second buffer, then
 * calls Initialize with msg.
 */
using System;
using System.Security;
using System.Text;
namespace Hashing
{
	internal sealed class EncodedBlobReader : BlobReaderBase
	{
		public EncodedBlobReader(ByteBuffer3 data, ByteBuffer3 p, string msg)
		{
			try
			{
				this.P = new BigNumber(1u, data.ReadBlock());
				Q = new BigNumber(1u, data.ReadBlock());
				G = new BigNumber(1u, data.ReadBlock());
				Y = new BigNumber(1u, data.ReadBlock());
				X = new BigNumber(1u, p.ReadBlock());
			}
			catch (Exception)
			{
				// Unlike CharBlobReader, msg is passed to the message lookup here as well as to
				// Initialize.
				throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320201, 5, msg));
			}
			Initialize(msg);
		}

		[SecuritySafeCritical]
		static EncodedBlobReader()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		[SecuritySafeCritical]
		internal static Encoding GetEncoding(int check1, short check2)
		{
			// Returns UTF-8 whatever the arguments are.
			return Encoding.UTF8;
		}
	}
}
