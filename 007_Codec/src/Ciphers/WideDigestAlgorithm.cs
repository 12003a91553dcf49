/*
 * Same sponge-based setup as DigestAlgorithm, but with 384-bit (48-byte) output and a smaller
 * 104-byte rate.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Ciphers
{
	internal sealed class WideDigestAlgorithm : SpongeHashAlgorithm
	{
		public WideDigestAlgorithm()
		{
			HashSizeValue = 384;
			RateInBytes = 104;
			try
			{
				GenericInvoker.Initialize<HashAlgorithm>(this, 832, '͌');
			}
			catch (Exception)
			{
			}
		}

		public override object CloneHash()
		{
			// The clone is built fresh and then gets this instance's running state through
			// CopyStateTo.
			WideDigestAlgorithm result = new WideDigestAlgorithm();
			CopyStateTo(result);
			return result;
		}

		internal static Encoding GetBigEndianEncoding(int seedA, int seedB)
		{
			// Returns the shared UTF-16 big-endian encoding.
			return Encoding.BigEndianUnicode;
		}
	}
}
