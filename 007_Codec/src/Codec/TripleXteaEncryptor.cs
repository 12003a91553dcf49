/*
 * Sets up an encrypting transform with 8-byte blocks. It expands a 16- or 24-byte key into three
 * 32-word arrays and passes all three to DesBlockProcessor.EncryptBlock for every block. With a
 * 16-byte key the third array is the same object as the first, so the first part of the key is
 * used twice. Two generic helpers read a framework property only when their two numeric arguments
 * combine to a fixed value.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed class TripleXteaEncryptor : CipherTransformBase
    {
        private uint[] firstSchedule;
        private BlockDecoder2.WordTables schedules;

        internal TripleXteaEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
            : base(iv, 8, 8, mode, padding)
        {
            this.schedules = new BlockDecoder2.WordTables();

            this.firstSchedule = new uint[32];
            this.schedules.Keys = new uint[32];

            // KeyLoader.Ⴄ fills each array from a different offset into the key: 0, 8 and, for
            // 24-byte keys only, 16.
            KeyLoader.Ⴄ(key, 0, this.firstSchedule);
            KeyLoader.Ⴄ(key, 8, this.schedules.Keys);

            bool hasThirdKey = key.Length == 24;

            if (hasThirdKey)
            {
                this.schedules.Values = new uint[32];
                KeyLoader.Ⴄ(key, 16, this.schedules.Values);
            }
            else
            {
                // With a 16-byte key, Values holds a reference to firstSchedule rather than a
                // copy, so the first and third arguments to EncryptBlock are the same array.
                this.schedules.Values = this.firstSchedule;
            }

            this.bf = true;
            this.bg = true;
        }

        protected override void ProcessBlock()
        {

            DesBlockProcessor.EncryptBlock(this.bj, this.firstSchedule, this.schedules.Keys, this.schedules.Values);

        }

        /// <summary>
        /// Returns address.ScopeId only when selector XOR seed equals 124. For example, selector
        /// 100 and seed 24 give 100 ^ 24 = 124. Any other pair returns 5. The loop runs once with
        /// pass 0, so the trailing ^ pass has no effect.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static long GetScopeId<T0>(T0 address, short selector, short seed) where T0 : System.Net.IPAddress
        {
            var result = default(long);

            for (var pass = 0; pass < 1; pass++)
            {
                switch ((selector ^ seed) - 124 ^ pass)
                {
                    case 0:
                        result = address.ScopeId;
                        break;
                    default:
                        result = 5L;
                        break;
                }
            }

            return result;
        }

        [System.Security.SecuritySafeCritical]
        internal static int GetKeySize<T0>(T0 algorithm, char selector, int seed) where T0 : System.Security.Cryptography.AsymmetricAlgorithm
        {
            var result = default(int);

            for (var pass = 0; pass < 1; pass++)
            {
                switch ((seed ^ selector) - 19 ^ pass)
                {
                    case 0:
                        result = algorithm.KeySize;
                        break;
                    default:
                        result = seed;
                        break;
                }
            }

            return result;
        }

    }

}
