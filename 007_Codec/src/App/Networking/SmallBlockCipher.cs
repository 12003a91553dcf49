using System.Text;
using System.Security.Cryptography;
namespace App.Networking
{
    internal class SmallBlockCipher : CipherAlgorithmBase
    {
        public SmallBlockCipher()
        {
            LegalKeySizesValue = new KeySizes[] { new KeySizes(8, 128, 8) };
            LegalBlockSizesValue = new KeySizes[] { new KeySizes(64, 64, 0) };
            BlockSizeValue = 64;
            FeedbackSizeValue = 64;
            KeySizeValue = 64;
            ModeValue = CipherMode.CBC;
            PaddingValue = PaddingMode.None;
        }

        public override void GenerateKey()
        {
            SetKey(CryptoHelpers.GenerateRandomBytes(KeySizeValue / 8));
        }

        public override void GenerateIV()
        {
            SetInitializationVector(CryptoHelpers.GenerateRandomBytes(BlockSizeValue / 8));
        }

        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
        {
            return new SmallBlockDecryptor(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
        }
        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
        {
            return new SmallBlockEncryptor(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
        }
    }

    internal sealed class SmallBlockEncryptor : EncryptorBase
    {
        private int[] keySchedule;
        internal SmallBlockEncryptor(byte[] newKey, byte[] newInitVectorByteArray, CipherMode mode, PaddingMode padding, int feedback)
            : base(newInitVectorByteArray, 8, 8, mode, padding, feedback)
        {
            keySchedule = BlockCipherCore.E(newKey);
            ReuseAllowed = true;
            MultiBlockAllowed = true;
        }

        protected override void EncryptBlock()
        {
            BlockCipherCore.o(ChainBuffer, keySchedule);
        }
    }

    internal sealed class SmallBlockDecryptor : DecryptorBase
    {
        internal SmallBlockDecryptor(byte[] key, byte[] initVectorByteArray, CipherMode mode, PaddingMode padding, int feedback)
            : base(initVectorByteArray, 8, 8, mode, padding, feedback)
        {
            if (BlockMode == CipherMode.OFB || BlockMode == CipherMode.CFB)
            {
                this.Permutation = BlockCipherCore.E(key);
            }
            else
            {
                this.Permutation = BlockCipherCore.E(key);
            }

            ReuseAllowed = true;
            MultiBlockAllowed = true;
        }

        protected override void DecryptBlock()
        {
            if (BlockMode == CipherMode.OFB || BlockMode == CipherMode.CFB)
            {
                BlockCipherCore.o(ChainBuffer, this.Permutation);
            }
            else
            {
                BlockCipherCore.C(ChainBuffer, this.Permutation);
            }
        }
    }
    internal class KeystreamCipher : CipherAlgorithmBase
    {
        public KeystreamCipher()
        {
            LegalKeySizesValue = new KeySizes[] { new KeySizes(8, 2048, 8) };
            LegalBlockSizesValue = new KeySizes[] { new KeySizes(8, 2048, 8) };
            BlockSizeValue = 64;
            FeedbackSizeValue = 64;
            KeySizeValue = 128;
            PaddingValue = PaddingMode.None;
        }

        public override void GenerateKey()
        {
            SetKey(CryptoHelpers.GenerateRandomBytes(KeySizeValue / 8));
        }

        public override void GenerateIV()
        {
            SetInitializationVector(CryptoHelpers.GenerateRandomBytes(BlockSizeValue / 8));
        }

        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
        {
            return new KeystreamDecryptor(key, iv, ModeValue, PaddingValue);
        }
        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
        {
            return new KeystreamEncryptor(key, iv, ModeValue, PaddingValue);
        }
    }
    internal sealed class KeystreamEncryptor : EncryptorBase
    {
        internal KeystreamEncryptor(byte[] newKey, byte[] newInitVectorByteArray, CipherMode mode, PaddingMode padding)
            : base(newInitVectorByteArray, 8, 8, mode, padding, 8)
        {
            Tables = new Rc4RandomGenerator();
            Tables.ScheduleKey(newKey);
            IsFinalPending = true;
            ReuseAllowed = true;
            MultiBlockAllowed = true;
        }

        protected override void EncryptBlock()
        {
            KeystreamXorHelper.XorWithKeystream(ChainBuffer, Tables);
        }
    }
    internal sealed class KeystreamDecryptor : DecryptorBase
    {
        internal KeystreamDecryptor(byte[] key, byte[] initVectorByteArray, CipherMode mode, PaddingMode padding)
            : base(initVectorByteArray, 8, 8, mode, padding, 8)
        {
            this.Tables = new Rc4RandomGenerator();
            this.Tables.ScheduleKey(key);
            IsFinalPending = true;
            ReuseAllowed = true;
            MultiBlockAllowed = true;
        }

        protected override void DecryptBlock()
        {
            KeystreamXorHelper.ApplyKeystream(ChainBuffer, this.Tables);
        }
    }
    internal sealed class KeystreamXorHelper : KeystreamCipher
    {
        internal static void XorWithKeystream(byte[] data, Rc4RandomGenerator cipher)
        {
            byte[] keystream = new byte[data.Length];
            cipher.GetBytes(keystream);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= keystream[i];
        }

        internal static void ApplyKeystream(byte[] data, Rc4RandomGenerator cipher)
        {
            KeystreamXorHelper.XorWithKeystream(data, cipher);
        }
    }
}
