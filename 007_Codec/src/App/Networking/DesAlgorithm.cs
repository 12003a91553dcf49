namespace App.Networking
{
using System.Security.Cryptography;

/// <summary>
/// Base DES implementation.
/// </summary>
internal class DesAlgorithm : CipherAlgorithmBase
{
	protected static byte[][] WeakKeys = {
			new byte[] {1, 1, 1, 1, 1, 1, 1, 1},
			new byte[] {unchecked (0xFE), unchecked (0xFE), unchecked (0xFE), unchecked (0xFE), unchecked (0xFE), unchecked (0xFE), unchecked (0xFE), unchecked (0xFE)},
			new byte[] {unchecked (0x1F), unchecked (0x1F), unchecked (0x1F), unchecked (0x1F), 0x0E, 0x0E, 0x0E, 0x0E},
			new byte[] {unchecked (0xE0), unchecked (0xE0), unchecked (0xE0), unchecked (0xE0), unchecked (0xF1), unchecked (0xF1), unchecked (0xF1), unchecked (0xF1)}};
   
	protected static byte[][] SemiWeakKeys = {
			new byte[] {1, unchecked (0xFE), 1, unchecked (0xFE), 1, unchecked (0xFE), 1, unchecked (0xFE)},
			new byte[] {unchecked (0xFE), 1, unchecked (0xFE), 1, unchecked (0xFE), 1, unchecked (0xFE), 1},
			new byte[] { 0x1F, unchecked (0xE0), 0x1F, unchecked (0xE0), 0x0E, unchecked (0xF1), 0x0E, unchecked (0xF1)},
			new byte[] {unchecked (0xE0), 0x1F, unchecked (0xE0), 0x1F, unchecked (0xF1), 0x0E, unchecked (0xF1), 0x0E},
			new byte[] {1, unchecked (0xE0), 1, unchecked (0xE0), 1, unchecked (0xF1), 1, unchecked (0xF1)},
			new byte[] {unchecked (0xE0), 1, unchecked (0xE0), 1, unchecked (0xF1), 1, unchecked (0xF1), 1},
			new byte[] { 0x1F, unchecked (0xFE), 0x1F, unchecked (0xFE), 0x0E, unchecked (0xFE), 0x0E, unchecked (0xFE)},
			new byte[] {unchecked (0xFE), 0x1F, unchecked (0xFE), 0x1F, unchecked (0xFE), 0x0E, unchecked (0xFE), 0x0E},
			new byte[] {1, 0x1F, 1, 0x1F, 1, 0x0E, 1, 0x0E},
			new byte[] { 0x1F, 1, 0x1F, 1, 0x0E, 1, 0x0E, 1},
			new byte[] {unchecked (0xE0), unchecked (0xFE), unchecked (0xE0), unchecked (0xFE), unchecked (0xF1), unchecked (0xFE), unchecked (0xF1), unchecked (0xFE)},
			new byte[] {unchecked (0xFE), unchecked (0xE0), unchecked (0xFE), unchecked (0xE0), unchecked (0xFE), unchecked (0xF1), unchecked (0xFE), unchecked (0xF1)}};

	public DesAlgorithm() : base()
	{
		LegalKeySizesValue = new KeySizes[] {new KeySizes(64, 64, 0)};
		LegalBlockSizesValue = new KeySizes[] {new KeySizes(64, 64, 0)};
		BlockSizeValue = 64;
		FeedbackSizeValue = 64;
		KeySizeValue = 64;
		ModeValue = CipherMode.CBC;
		PaddingValue = PaddingMode.None;
	}

	public override ICryptoTransform CreateDecryptor(byte[] rgbKey,
			byte[] rgbIV)
	{
		return new DesDecryptor(rgbKey, rgbIV, ModeValue, PaddingValue,
				FeedbackSizeValue);
	}

	public override ICryptoTransform CreateEncryptor(byte[] rgbKey,
			byte[] rgbIV)
	{
		return new DesEncryptor(rgbKey, rgbIV, ModeValue, PaddingValue,
				FeedbackSizeValue);
	}

	public override void GenerateKey()
	{
		SetKey(CryptoHelpers.GenerateRandomBytes(KeySizeValue / 8));
	}

	public override void GenerateIV()
	{
		SetInitializationVector(CryptoHelpers.GenerateRandomBytes(BlockSizeValue / 8));
	}

	public override void SetKey(byte[] key)
	{
		ValidateKey(key, 0);
		base.SetKey(key);
	}

	protected static void ValidateKey(byte[] key, int startIndex)
	{
		if (MatchesWeakKey(key, 0) || MatchesSemiWeakKey(key, 0))
		{
			throw new CryptographicException("Invalid key: too weak.");
		}
	}

	public static bool IsSemiWeakKey(byte[] key)
	{
		return MatchesSemiWeakKey(key, 0);
	}

	public static bool MatchesSemiWeakKey(byte[] key, int startIndex)
	{
		for (int i = 0; i < SemiWeakKeys.Length; i++)
		{
			int j;
			for (j = 0; j < 8 && SemiWeakKeys[i][j] == key[j + startIndex]; j++)
			{
				//NOP
			}
			
			if (j == 8)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsWeakKey(byte[] key)
	{
		return MatchesWeakKey(key, 0);
	}

	public static bool MatchesWeakKey(byte[] key, int startIndex)
	{
		for (int i = 0; i < WeakKeys.Length; i++)
		{
			int j;
			for (j = 0; j < 8 && WeakKeys[i][j] == key[j + startIndex]; j++)
			{
				//NOP
			}

			if (j == 8)
			{
				return true;
			}
		}
		return false;
	}
}
}
