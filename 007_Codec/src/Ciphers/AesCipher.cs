/*
 * Configures AES defaults on the shared symmetric base and builds encrypt or decrypt transforms
 * from the caller's key and IV plus the current mode and padding. Key and IV generation draw
 * random bytes sized from the configured bit counts.
 */
using System.Security.Cryptography;

namespace Ciphers
{
	/// <summary>
	/// AES (Rijndael) implementation of the SymmetricAlgorithm class.
	/// </summary>
	internal class AesCipher : SymmetricBase
	{
		public AesCipher()
		{
			// Accepts keys from 128 to 256 bits in 8-bit steps.
			LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 8) };
			LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
			BlockSizeValue = 128;
			FeedbackSizeValue = 128;
			KeySizeValue = 256;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.None;
		}

		public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
		{
			object transform = new DecryptTransform(key, iv, ModeValue, PaddingValue);
			return transform as ICryptoTransform;
		}

		public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
		{
			object transform = new EncryptTransform(key, iv, ModeValue, PaddingValue);
			return transform as ICryptoTransform;
		}

		public override void GenerateKey()
		{
			// The default 256 bits gives 256 / 8 = 32 bytes.
			SetKey(RandomSource.GetBytes(KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			// The IV length follows the feedback size, so 128 / 8 = 16 bytes.
			SetIV(RandomSource.GetBytes(FeedbackSizeValue / 8));
		}

		public override void SetKey(byte[] key)
		{
			base.SetKey(key);
		}
	}
}
