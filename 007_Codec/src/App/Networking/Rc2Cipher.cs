using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace App.Networking
{
	internal class Rc2Cipher : CipherAlgorithmBase
	{

        // Constructor
        public Rc2Cipher()
        {
            LegalKeySizesValue = new KeySizes[] {new KeySizes(0x28, 0x80, 8)};
            LegalBlockSizesValue = new KeySizes[] {new KeySizes(0x40, 0x40, 0)};
            this.BlockSizeValue = 64;
            this.FeedbackSizeValue = this.BlockSizeValue;
            this.KeySizeValue = 0x80;
            this.ModeValue = CipherMode.CBC;
            this.PaddingValue = PaddingMode.None;
        }

        public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
        {
            return new Rc2Decryptor(key, iv, this.ModeValue, this.PaddingValue, this.FeedbackSizeValue);
        }

        public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
        {
            return new Rc2Encryptor(key, iv, this.ModeValue, this.PaddingValue, this.FeedbackSizeValue);
        }

        public override void GenerateKey()
        {
            SetKey(CryptoHelpers.GenerateRandomBytes(this.KeySizeValue / 8));
        }

        public override void GenerateIV()
        {
            SetInitializationVector(CryptoHelpers.GenerateRandomBytes(this.BlockSizeValue / 8));
        }

        public override void SetKey(byte[] key)
        {
            base.SetKey(key);
        }

        [StructLayout(LayoutKind.Auto)]
        internal struct ParseState
        {
            internal Certificate source;
            internal bool flagY;
            internal string textQ;
            internal string textN;
            internal string textV;
            internal string textK;
            internal bool flagJ;
            internal bool flagU;
            internal int count;
            internal long position;
            internal int height;
            internal bool flagM;
            internal bool flagG;
            internal bool flagW;
        }
    }

    internal sealed class Rc2Encryptor : EncryptorBase
    {
        // Variable to store a particular state of the encryption
        private byte[] partSalt;

        // Value returned by the key setup
        private int blockUsed;

        // Expanded key words
        private Pbkdf1DeriveBytes.StateBlock encryptTables;

        internal Rc2Encryptor(byte[] rgbKey, byte[] rgbIV, CipherMode mode, PaddingMode padding, int feedback)
            : base(rgbIV, 8, 8, mode, padding, feedback)
        {
            uint[] encryptKeyValue;
            encryptKeyValue = new uint[16];
            encryptTables.words = encryptKeyValue;

            // Initialize interal values
            this.partSalt = new byte[16];
            this.blockUsed = 16;

            // Initialize key material
            // Create round keys
            this.blockUsed = ManagedCast5.w(rgbKey, encryptTables.words, this.partSalt);
            this.MultiBlockAllowed = true;
            this.ReuseAllowed = true;
        }

        protected override void EncryptBlock()
        {
            // Encrypt block  
            ManagedCast5.Y(this.ChainBuffer, encryptTables.words, this.partSalt, this.blockUsed);
        }
    }

    internal sealed class Rc2Decryptor : DecryptorBase
    {
        // Session keys
        private uint[] decryptKeyValue;

        // Variable to store a particular state of the decryption
        private byte[] partSalt;

        // Holds the value returned by the key setup
        private WindowUpdateFrame.ErrorInfo state;

        internal Rc2Decryptor(byte[] rgbKey, byte[] rgbIV, CipherMode mode, PaddingMode padding, int feedback)
            : base(rgbIV, 8, 8, mode, padding, feedback)
        {
            this.state = new WindowUpdateFrame.ErrorInfo();
            this.decryptKeyValue = new uint[16];
            this.partSalt = new byte[16];

            int usedPartBlkLen = 16;
            this.state.Code = usedPartBlkLen;
            usedPartBlkLen = ManagedCast5.w(rgbKey, this.decryptKeyValue, this.partSalt);
            this.state.Code = usedPartBlkLen;
            this.ReuseAllowed = true;
            this.MultiBlockAllowed = true;
        }

        // Used for block tranformation
        protected override void DecryptBlock()
        {
            if ((BlockMode == CipherMode.CFB) || (BlockMode == CipherMode.OFB))
            {
                ManagedCast5.Y(ChainBuffer, decryptKeyValue, partSalt, this.state.Code);
            }
            else
            {
                ManagedCast5.L(ChainBuffer, decryptKeyValue, partSalt, this.state.Code);
            }
        }

        internal sealed class KeyHolder
        {
            internal AdapterEntry[] Slots;

            internal KeyHolder()
            {
            }
        }
    }
}
