/*
 * Decodes a big-endian two's-complement integer of up to four bytes from the buffer into Value and
 * writes it through a ByteWriter in mode 2. It also holds an RSA.ExportParameters wrapper that
 * runs only on a matching key/check pair, and two plain data holders.
 */
using System.Security;
using System.Security.Cryptography;

namespace Codec
{
	internal class RsaKeyEncoder : DecoderBase
	{
		internal int Value;

		public RsaKeyEncoder() {
			mode = 2;
		}

		public override void WriteBuffer(ByteWriter e) {
			e.Ⴐ(Value, mode);
		}

		protected internal override void OnCompleted() {
			// An int holds only four bytes, so a longer encoding is rejected.
			if (pendingValue > 4)
			{
				throw new WrappedException(446, ErrorMessages.Ⴅ('\u0085', 9, 2043367317, 4));
			}
			// Starting from -1 when the first byte's top bit is set sign-extends the value; bytes
			// FF 7F give -1, then -129.
			Value = (buffer[0] & 128) != 0 ? -1 : 0;
			for (int i = 0; i < pendingValue; i++)
			{
				Value = Value << 8 | buffer[i] & 255;
			}
		}

		[SecuritySafeCritical]
		static RsaKeyEncoder() {
			ResourceDecoder.RegisterResourceResolver();
		}

		[SecuritySafeCritical]
		internal static RSAParameters ExportRsaParameters<T>(T rsa, bool includePrivateParameters, char key, char check) where T : RSA
		{
			RSAParameters result = default(RSAParameters);
			if ((check ^ key) == 83)
			{
				result = rsa.ExportParameters(includePrivateParameters);
			}
			return result;
		}

		internal sealed class KeyState
		{
			internal BigNumber Primary;

			internal BigNumber Secondary;

			internal BigNumber Backup;

			internal bool IsReady;

			internal KeyState() {
			}
		}

		internal sealed class ByteBuffer
		{
			internal byte[] Data;

			internal bool IsValid;

			internal ByteBuffer() {
			}
		}
	}
}
