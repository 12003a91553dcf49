using System.Security.Cryptography;
namespace Ciphers
{
    internal sealed class DecryptTransform : TransformBase
    {
        private uint[] roundKeys;
        private FormatHelper.KeyState keyState;

        internal DecryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
            : base(iv, 16, 16, mode, padding)
        {
            keyState = new FormatHelper.KeyState();
            roundKeys = new uint[40];
            keyState.Ⴓ = new uint[1024];
            // Both arrays must be allocated before key expansion, which fills 40 round-key words
            // and a 1024-entry table that every later block call reads.
            CipherCore2.Ⴅ(key, roundKeys, keyState.Ⴓ);
            ba = true;
            bb = true;
        }

        protected override void Ⴄ()
        {
            // Transforms the 16-byte block in place using the round keys and table built in the
            // constructor. CFB and OFB decrypt with the forward routine; the other modes take the
            // inverse routine.
            if (bg == CipherMode.CFB || bg == CipherMode.OFB)
                CipherCore2.Ⴀ(be, roundKeys, keyState.Ⴓ);
            else
                CipherCore2.Ⴃ(be, roundKeys, keyState.Ⴓ);
        }
    }
}
