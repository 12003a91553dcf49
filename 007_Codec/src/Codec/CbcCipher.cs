/*
 * Sets up a cipher object with a 128-bit key, 64-bit blocks, CBC mode, no padding and 64 rounds,
 * and creates XteaEncryptor3 and XteaDecryptor3 transforms from it. Each Create call passes the
 * mode, padding and round count held at that moment, so changes made before the call reach the
 * transform.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using nsoftware.ZenviRio;

namespace Codec
{
	internal class CbcCipher : SymmetricBase2
	{
		public CbcCipher()
		{
			roundCount = 0;
			KeySizes[] legalKeySizesValue = new KeySizes[1]
			{
				new KeySizes(128, 128, 0)
			};
			LegalKeySizesValue = legalKeySizesValue;
			// The same local is reused for the block-size list, which allows only 64-bit blocks.
			legalKeySizesValue = new KeySizes[1]
			{
				new KeySizes(64, 64, 0)
			};
			LegalBlockSizesValue = legalKeySizesValue;
			roundCount = 64;
			BlockSizeValue = 64;
			FeedbackSizeValue = 64;
			KeySizeValue = 128;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey()
		{
			// 128 / 8 gives 16 random key bytes.
			SetKey(BigNumberOps.RandomBytes(KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			// IV length comes from FeedbackSizeValue rather than BlockSizeValue: 64 / 8 gives 8
			// bytes.
			SetIV(BigNumberOps.RandomBytes(FeedbackSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new XteaDecryptor3(rgbKey, rgbIV, ModeValue, PaddingValue, roundCount);
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new XteaEncryptor3(rgbKey, rgbIV, ModeValue, PaddingValue, roundCount);
		}

		static CbcCipher()
		{
			EditUser.EnsureInitialized();
		}

		internal static Assembly LoadAssemblyOf<T0>(T0 type, int marker1, short marker2) where T0 : Type
		{
			return type.Assembly;
		}

		internal static int IndexOfString<T0, T1>(T1 text, T0 value, int marker1, int marker2) where T0 : class where T1 : class
		{
			return ((string)(object)text).IndexOf((string)(object)value);
		}
	}
}
