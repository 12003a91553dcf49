using System.Security.Cryptography;
namespace Ciphers
{
    internal sealed class EncryptTransform : BlockTransformBase
    {
        private uint[] table;

        internal EncryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
            : base(iv, 16, 16, mode, padding)
        {
            bx = new uint[40];
            table = new uint[1024];
            CipherCore2.Ⴅ(key, bx, table);
            ba = true;
            bb = true;
        }

        protected override void Ⴗ()
        {
            // CFB and OFB decrypt with the forward routine too, so encryption takes the forward
            // routine in every mode.
            CipherCore2.Ⴀ(be, bx, table);
        }
    }
}
