/*
 * Encrypting transform for 8-byte blocks. It loads a 16-byte key as four words and encrypts each
 * block in place with XteaCore.EncryptBlock, using the given round count.
 */
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed class XteaEncryptor : CipherTransformBase
    {
        private uint[] key;

        internal XteaEncryptor(byte[] keyBytes, byte[] iv, CipherMode mode, PaddingMode padding, int rounds)
            : base(iv, 8, 8, mode, padding)
        {

            this.key = new uint[4];
            this.bv = 32;
            XteaCore.LoadKey(keyBytes, this.key);
            // bv was set to 32 above and is replaced here by rounds. ProcessBlock uses this value
            // as the round count.
            this.bv = rounds;
            this.bf = true;
            this.bg = true;

        }

        protected override void ProcessBlock()
        {

            XteaCore.EncryptBlock(this.bj, this.key, this.bv);

        }

    }
}
