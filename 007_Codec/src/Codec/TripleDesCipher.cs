/*
 * Presents the cipher through SymmetricBase: it creates decryptors and encryptors with the current
 * mode and padding, and adjusts key parity whenever a key is set.
 */
using System.Security.Cryptography;

namespace Codec
{
	internal class TripleDesCipher : SymmetricBase
	{
		public TripleDesCipher()
		{
			KeySizes[] array = new KeySizes[1];
			// Legal sizes are 128 and 192 bits, matching the 16- and 24-byte cases the transforms
			// handle.
			array[0] = new KeySizes(128, 192, 64);
			this.LegalKeySizesValue = array;
			base.KeySizeValue = 128;
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new TripleDesTransform(rgbKey, rgbIV, this.ModeValue, this.PaddingValue);
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new EncryptorTransform(rgbKey, rgbIV, this.ModeValue, this.PaddingValue);
		}

		public override void SetKey(byte[] key)
		{
			base.SetKey(key);
			SymmetricBase.AdjustParity(this.KeyValue, 0);
			SymmetricBase.AdjustParity(this.KeyValue, 8);
			// Offset 16 exists only in a 24-byte key, so a 16-byte key gets two parity
			// adjustments.
			bool flag = this.KeyValue.Length == 24;
			if (flag)
			{
				SymmetricBase.AdjustParity(this.KeyValue, 16);
			}
		}
	}
}
