/*
 * Sets up a symmetric cipher fixed at a 128-bit key, 64-bit blocks, CBC mode and no padding. It
 * draws keys and IVs from RandomSource and gives key and IV to a separate transform for each
 * direction. It also holds generic helpers that forward to cloning, reference comparison,
 * substring and Windows Forms properties.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Hashing {
	internal class CbcCipher : CipherBase {

		public CbcCipher() {
			KeySizes[] keySizes = new KeySizes[1];
			// With minimum and maximum both 128 and a skip of zero, 128 bits is the only legal key
			// size.
			keySizes[0] = new KeySizes(128, 128, 0);
			this.LegalKeySizesValue = keySizes;

			KeySizes[] blockSizes = new KeySizes[1];
			// Legal block sizes start at 64 bits and rise in 32-bit steps.
			blockSizes[0] = new KeySizes(64, 2147483615, 32);
			this.LegalBlockSizesValue = blockSizes;

			BlockSizeValue = 64;
			FeedbackSizeValue = 64;
			KeySizeValue = 128;
			ModeValue = CipherMode.CBC;
			// With no padding, input must be whole 8-byte blocks.
			PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey() {
			// 128 / 8 gives a 16-byte key.
			this.SetKey(RandomSource.GetBytes(KeySizeValue / 8));
		}

		public override void GenerateIV() {
			// The IV length follows the feedback size: 64 / 8 = 8 bytes, one block.
			this.SetIV(RandomSource.GetBytes(FeedbackSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) {
			return new TeaFeedbackTransform(key, iv, ModeValue, PaddingValue);
		}

		public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) {
			return new TeaBlockTransform(key, iv, ModeValue, PaddingValue);
		}

		[System.Security.SecuritySafeCritical]
		internal static object CopyValue<T0>(T0 value, char check, int seed) {
			return ((ICloneable)value).Clone();
		}

		[System.Security.SecuritySafeCritical]
		internal static bool AreSameReference<T0, T1>(T1 first, T0 second, short check, char seed) {
			return object.ReferenceEquals((object)first, (object)second);
		}

		[System.Security.SecuritySafeCritical]
		internal static string ExtractSubstring<T0>(T0 text, int startIndex, int length, char check, int seed) where T0 : class {
			// A non-string argument fails the cast.
			return ((string)(object)text).Substring(startIndex, length);
		}

		[System.Security.SecuritySafeCritical]
		internal static decimal ReadNumericValue<T0>(T0 control, int check, short seed) where T0 : NumericUpDown {
			return control.Value;
		}

		[System.Security.SecuritySafeCritical]
		internal static void SetCheckPathExists<T0>(T0 dialog, bool checkPathExists, short check, int seed) where T0 : FileDialog {
			dialog.CheckPathExists = checkPathExists;
		}

		internal sealed class TokenInfo {
			internal string Label;
			internal long Position;

			internal TokenInfo() {
			}
		}
	}
}
