/*
 * Sets up a cipher with a fixed 128-bit key, 64-bit block, 64 rounds, CBC mode and no padding, and
 * passes those settings, with the key and IV, to each new encryptor or decryptor.
 */
using System.Security.Cryptography;

namespace Hashing
{
	internal class TeaAlgorithm : CipherBase
	{
		private int rounds;

		private int variant;

		public TeaAlgorithm()
		{
			LegalKeySizesValue = new KeySizes[1]
			{
				new KeySizes(128, 128, 0)
			};
			LegalBlockSizesValue = new KeySizes[1]
			{
				new KeySizes(64, 64, 0)
			};
			rounds = 64;
			BlockSizeValue = 64;
			FeedbackSizeValue = 64;
			KeySizeValue = 128;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey()
		{
			// The key is 16 random bytes: KeySizeValue 128 / 8.
			Ⴍ(RandomSource.Ⴃ(KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			// The IV is 8 random bytes, one 64-bit block: FeedbackSizeValue 64 / 8.
			Ⴅ(RandomSource.Ⴃ(FeedbackSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
		{
			// The decryptor gets the same rounds and variant as the encryptor, because decryption
			// rebuilds its starting sum from the round count.
			return new TeaDecryptor(key, iv, ModeValue, PaddingValue, rounds, variant);
		}

		public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
		{
			return new TeaEncryptor(key, iv, ModeValue, PaddingValue, rounds, variant);
		}
	}
}
