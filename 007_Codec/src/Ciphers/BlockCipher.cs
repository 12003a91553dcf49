/*
 * Configures a symmetric algorithm with 64-bit blocks and a 128-bit key, and hands key, IV, mode
 * and padding to separate encrypting and decrypting transforms. The constructor sets the defaults:
 * CBC, no padding and 64 rounds. The round count reaches the transforms only through the two
 * Create methods, so both transforms from one instance run the same number of rounds.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Ciphers
{
	internal class BlockCipher : SymmetricBase
	{
		internal sealed class KeyBuffer
		{
			internal int[] Values;

			internal KeyBuffer()
			{
			}
		}

		internal sealed class TimeHolder
		{
			internal DateTime Stamp;

			internal TimeHolder()
			{
			}
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct EventSinkHolder
		{
			internal nsoftware.core.IUdpportEvents Sink;
		}

		private int rounds = 0;

		public BlockCipher()
		{
			LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
			LegalBlockSizesValue = new KeySizes[] { new KeySizes(64, 64, 0) };
			rounds = 64;
			BlockSizeValue = 64;
			FeedbackSizeValue = 64;
			KeySizeValue = 128;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey()
		{
			// 128 / 8 gives a 16-byte key, which is exactly what CipherCore.ExpandKey reads as
			// four words.
			SetKey(RandomSource.GetBytes(KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			// The IV length follows FeedbackSizeValue, and 64 / 8 = 8 bytes matches the 8-byte
			// block.
			SetIV(RandomSource.GetBytes(FeedbackSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new DecryptingTransform(rgbKey, rgbIV, ModeValue, PaddingValue, rounds);
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new EncryptingTransform(rgbKey, rgbIV, ModeValue, PaddingValue, rounds);
		}

		internal static int ComputeCodePageSeed<T0>(T0 encoding, char seedA, int seedB) where T0 : Encoding
		{
			return encoding.CodePage;
		}
	}
}
