/*
 * Configures the cipher with 64-bit blocks, 128-bit keys, CBC mode and no padding. It hands out
 * CipherEncryptor2 or CipherDecryptor2 transforms built from the supplied key and IV plus the
 * current mode and padding. Keys and IVs come from random bytes sized from the current bit values.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
    internal class SymmetricCipher : SymmetricBase2
    {
        public SymmetricCipher()
        {
            // Key and block sizes may range from 8 to 2048 bits in steps of 8.
            LegalKeySizesValue = new KeySizes[] { new KeySizes(8, 2048, 8) };
            LegalBlockSizesValue = new KeySizes[] { new KeySizes(8, 2048, 8) };
            BlockSizeValue = 64;
            // Feedback size is copied from the block size, so GenerateIV produces 64/8 = 8 bytes.
            FeedbackSizeValue = BlockSizeValue;
            KeySizeValue = 128;
            ModeValue = CipherMode.CBC;
            PaddingValue = PaddingMode.None;
        }

        public override void GenerateKey()
        {
            // KeySizeValue is in bits; the default 128 gives a 16-byte key.
            SetKey(BigNumberOps.GetRandomBytes(KeySizeValue/8));
        }

        public override void GenerateIV()
        {
            SetIV(BigNumberOps.GetRandomBytes(FeedbackSizeValue/8));
        }

        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new CipherDecryptor2(rgbKey, rgbIV, ModeValue, PaddingValue);
        }

        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new CipherEncryptor2(rgbKey, rgbIV, ModeValue, PaddingValue);
        }

        internal static void SetControlText<T0, T1>(T0 header, T1 text, int key, short check)
            where T0 : ColumnHeader
            where T1 : class
        {
            // A text argument that is not a string is stored as null.
            header.Text = text as string;
        }

        internal sealed class ItemLists
        {
            internal ArrayList FirstList;
            internal ArrayList SecondList;
            internal ArrayList ThirdList;
        }
    }
}
