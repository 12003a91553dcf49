/*
 * Decrypting transform for 8-byte blocks. It loads a 16-byte key as four words and runs each block
 * through XteaCore using the caller's round count.
 */
using System.Net.Sockets;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;

namespace Codec
{
    internal sealed class XteaDecryptor : BlockCipherBase
    {
        private uint[] key = new uint[4];
        private int rounds = 32;

        internal XteaDecryptor(byte[] keyBytes, byte[] iv, CipherMode mode, PaddingMode padding, int rounds)
            : base(iv, 8, 8, mode, padding)
        {

            XteaCore.LoadKey(keyBytes, this.key);
            // The caller's count replaces the initializer value of 32. It must match the count
            // used for encryption.
            this.rounds = rounds;
            this.bf = true;
            this.bg = true;

        }

        protected override void ProcessBlock()
        {

            // In CFB and OFB modes both sides use the cipher only in its forward direction, so
            // these modes call EncryptBlock. All other modes call DecryptBlock.
            if ((this.bl == CipherMode.CFB || this.bl == CipherMode.OFB))
            {

                XteaCore.EncryptBlock(this.bj, this.key, this.rounds);

            }
            else
            {

                XteaCore.DecryptBlock(this.bj, this.key, this.rounds);

            }

        }

    }

}
