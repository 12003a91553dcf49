/*
 * Configures a symmetric algorithm that takes 128- or 192-bit keys and defaults to 128 bits. It
 * builds its transforms from the current mode and padding: encryption uses TripleXteaEncryptor and
 * decryption uses TripleDesTransform. SetKey stores the key through the base class, then runs
 * SymmetricAlgorithmBase.Ⴓ on each 8-byte part of it. A helper removes a grid row only when its
 * two numeric arguments match, and a nested type groups seven fields.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Codec
{
    internal class XteaAlgorithm : SymmetricAlgorithmBase
    {

        public XteaAlgorithm()
        {
            // KeySizes(128, 192, 64) allows exactly 128 and 192 bits. That means 16- or 24-byte
            // keys, the two lengths TripleXteaEncryptor checks for.
            this.LegalKeySizesValue = new KeySizes[]
                {
                    new KeySizes(128, 192, 64)
                };

            this.KeySizeValue = 128;
        }

        public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
        {
            var transform = new TripleDesTransform(key, iv, this.ModeValue, this.PaddingValue);
            return transform;
        }

        public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
        {
            var transform = new TripleXteaEncryptor(key, iv, this.ModeValue, this.PaddingValue);
            return transform;
        }

        public override void SetKey(byte[] key)
        {

            bool hasThirdKey;

            // base.SetKey runs first so that KeyValue already holds the new key when Ⴓ is applied
            // at offsets 0 and 8. Offset 16 is only used for a 24-byte key.
            base.SetKey(key);

            SymmetricAlgorithmBase.Ⴓ(this.KeyValue, 0);

            SymmetricAlgorithmBase.Ⴓ(this.KeyValue, 8);

            hasThirdKey = this.KeyValue.Length == 24;

            if (hasThirdKey)
            {
                SymmetricAlgorithmBase.Ⴓ(this.KeyValue, 16);
            }

        }

        [System.Security.SecuritySafeCritical]
        internal static void RemoveRowAt<T0>(T0 rows, int index, char seed, int selector) where T0 : System.Windows.Forms.DataGridViewRowCollection
        {
            var step = default(int);

            for (var pass = 0; pass < 1; pass++)
            {
                switch ((selector ^ seed) - 7 ^ step)
                {
                    case 0:

                        rows.RemoveAt(index);
                        step++;
                        break;
                    default:
                        step = 0;
                        break;
                }
            }

        }


        internal sealed class KeyInfo
        {
            internal int Index;
            internal int Length;
            internal string Name;
            internal string Value;
            internal string Label;
            internal string Description;
            internal string[] Items;
        }

    }

}
