/*
 * Builds a key holder from a packed buffer. Two leading 32-bit values are read and discarded, then
 * five bit strings follow in the order Prime, Generator, SubPrime, PublicKey, PrivateKey.
 */
using System;
using System.Collections;

namespace Codec
{
    internal sealed class CompactKeyImporter : KeyHolderBase
    {
        [System.Security.SecuritySafeCritical]
        static CompactKeyImporter()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        public CompactKeyImporter(byte[] data, string name)
        {
            BinaryBuffer buffer = new BinaryBuffer(data);
            try
            {
                buffer.ReadInt32();
                buffer.ReadInt32();
                Prime = new BigNumber(1, buffer.ReadBits());
                Generator = new BigNumber(1, buffer.ReadBits());
                // In this layout Generator comes before SubPrime, unlike the other importers.
                SubPrime = new BigNumber(1, buffer.ReadBits());
                PublicKey = new BigNumber(1, buffer.ReadBits());
                PrivateKey = new BigNumber(1, buffer.ReadBits());
            }
            catch (Exception)
            {
                // Any read failure, such as a buffer that is too short, is rethrown as one
                // WrappedException, so Attach runs only after all five values are read.
                throw new WrappedException(280, ErrorMessages.Get('¦', 10, 2043366599, 8));
            }

            this.Attach(name);
        }

        [System.Security.SecuritySafeCritical]
        internal static void ClearItems<T>(T list, int key1, int key2) where T : ArrayList
        {
            list.Clear();
        }
    }
}
