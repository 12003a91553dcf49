/*
 * Configures a symmetric cipher for 128- or 192-bit keys, returns encrypt and decrypt transforms
 * built from the current mode and padding, checks stored keys in 8-byte blocks, and resolves host
 * addresses.
 */
using System.Net;
using System.Security.Cryptography;

namespace Ciphers
{
	internal class RijndaelCipher : SymmetricCipherBase
	{
		public RijndaelCipher()
		{
			LegalKeySizesValue = new KeySizes[1];
			// Legal sizes are 128 and 192 bits (step 64), with 128 as default.
			LegalKeySizesValue[0] = new KeySizes(128, 192, 0x40);
			KeySizeValue = 0x80;
		}

		public override ICryptoTransform CreateDecryptor(byte[] key, byte[] IV)
		{
			ICryptoTransform result = new DecryptorTransform(key, IV, ModeValue, PaddingValue);
			return result;
		}

		public override ICryptoTransform CreateEncryptor(byte[] key, byte[] IV)
		{
			return new EncryptorTransform(key, IV, ModeValue, PaddingValue);
		}

		public override void ProcessKey(byte[] key)
		{
			base.ProcessKey(key);
			// Blocks at offsets 0 and 8 are always checked; only 24-byte keys have a third block.
			SymmetricCipherBase.CheckKeyBlock(KeyValue, 0);
			SymmetricCipherBase.CheckKeyBlock(KeyValue, 8);
			if (KeyValue.Length == 24)
			{
				SymmetricCipherBase.CheckKeyBlock(KeyValue, 16);
			}
		}

		internal static IPAddress[] ResolveHostAddresses<T0>(T0 host, short unusedValue, char unusedChar) where T0 : class
		{
			// A host that is not a string fails this cast with InvalidCastException.
			return Dns.GetHostAddresses((string)(object)host);
		}
	}
}
