/*
 * Configures a second algorithm with a 128-bit key that accepts several block sizes but defaults
 * to 64 bits, CBC mode and no padding. Its transforms, XteaEncryptor and XteaDecryptor2, are built
 * from only the key, IV, mode and padding. The class also holds helpers that act only when two
 * arguments XOR to a fixed value, plus a nested ParseState record.
 */
using System.Security.Cryptography;
using System.Threading;

namespace Codec
{
    internal class XteaCompatAlgorithm : SymmetricBase2
    {
        public XteaCompatAlgorithm()
        {
			this.LegalKeySizesValue = new KeySizes[1];
			this.LegalKeySizesValue[0] = new KeySizes(128, 128, 0);
			this.LegalBlockSizesValue = new KeySizes[1];
			// Legal block sizes start at 64 bits and rise in 32-bit steps (64, 96, 128 and so on),
			// but BlockSizeValue below stays at 64.
			this.LegalBlockSizesValue[0] = new KeySizes(64, 2147483615, 32);
			BlockSizeValue = 64;
			FeedbackSizeValue = 64;
			KeySizeValue = 128;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.None;
        }

        public override void GenerateKey()
        {
            this.Ⴅ(BigNumberOps.Ⴈ(KeySizeValue / 8));
        }

        public override void GenerateIV()
        {
            // FeedbackSizeValue / 8 gives an 8-byte IV request for the default 64-bit feedback
            // size.
            this.Ⴃ(BigNumberOps.Ⴈ(FeedbackSizeValue / 8));
        }

        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
			// No round count or variant is supplied here, unlike in XteaAlgorithm.CreateDecryptor.
			ICryptoTransform transform = new XteaDecryptor2(rgbKey, rgbIV, ModeValue, PaddingValue);
			return transform;
        }

        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
			ICryptoTransform transform = new XteaEncryptor(rgbKey, rgbIV, ModeValue, PaddingValue);
			return transform;
        }

        static XteaCompatAlgorithm()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

		internal static void PulseWaiters<T0>(T0 target, short key, int salt)
		{
			// Does nothing unless key XOR salt equals 77. When it runs, Monitor.PulseAll requires
			// the caller to hold target's lock and wakes every thread waiting on it.
			if ((key ^ salt) == 77)
			{
				Monitor.PulseAll(target);
			}
		}

		internal static int ConvertToCodePoint(char c1, char c2, int d, int e)
		{
			// Only when d XOR e equals 108 are c1 and c2 combined as a UTF-16 surrogate pair; for
			// example, 0xD83D and 0xDE00 give 0x1F600. Any other value returns 10.
			switch ((d ^ e) - 108)
			{
				case 0:
					return char.ConvertToUtf32(c1, c2);

				default:
					return 10;
			}
		}

		/// <summary>
		/// Holds a count and a validity flag, which start at 0 and false.
		/// </summary>
		internal sealed class ParseState
		{
			internal int Count;
			internal bool IsValid;

			internal ParseState()
			{
			}
		}
    }

}
