/*
 * Configures a symmetric algorithm with a 128-bit key and a 64-bit block, defaulting to CBC mode
 * with no padding. It hands out XteaEncryptor2 and XteaDecryptor transforms that carry its round
 * count (bg) and variant (bh). GenerateKey and GenerateIV size their byte requests from
 * KeySizeValue and FeedbackSizeValue.
 */
using System.Security.Cryptography;

namespace Codec
{
	internal class XteaAlgorithm : SymmetricBase2
	{
		public XteaAlgorithm()
		{
			this.bg = 0;
			this.bh = 0;
			this.LegalKeySizesValue = new KeySizes[1];
			this.LegalKeySizesValue[0] = new KeySizes(128, 128, 0);
			this.LegalBlockSizesValue = new KeySizes[1];
			this.LegalBlockSizesValue[0] = new KeySizes(64, 64, 0);
			// bg is passed to both transforms as their round count and bh as their variant, so by
			// default they run 64 rounds with variant 0.
			this.bg = 64;
			this.BlockSizeValue = 64;
			this.FeedbackSizeValue = 64;
			this.KeySizeValue = 128;
			this.ModeValue = CipherMode.CBC;
			this.PaddingValue = PaddingMode.None;
		}

		//
		// public methods
		//

		public override void GenerateKey()
		{
			// Requests KeySizeValue / 8 bytes from BigNumberOps.Ⴈ and passes the result to Ⴅ; that
			// is 16 bytes for the only legal 128-bit key.
			this.Ⴅ(BigNumberOps.Ⴈ(this.KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			this.Ⴃ(BigNumberOps.Ⴈ(this.FeedbackSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new XteaDecryptor(rgbKey, rgbIV, ModeValue, PaddingValue, bg, bh);
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new XteaEncryptor2(rgbKey, rgbIV, ModeValue, PaddingValue, bg, bh);
		}

		static XteaAlgorithm()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		internal static System.Security.Principal.WindowsIdentity GetCurrentIdentity(char c, int d)
		{
			// Returns the current Windows identity only when d XOR c equals 13; every other pair
			// returns null.
			if ((d ^ c) == 13)
			{
				return System.Security.Principal.WindowsIdentity.GetCurrent();
			}

			return null;
		}
	}

}
