/*
 * Builds a key holder from two buffers. The public buffer supplies Prime, SubPrime, Generator and
 * PublicKey in that order, and the private buffer supplies only PrivateKey.
 */
using System;

namespace Codec
{
    internal sealed class PairKeyImporter : KeyHolderBase
    {
        internal static byte[] TableBytes;

        public PairKeyImporter(BinaryBuffer publicPart, BinaryBuffer privatePart, string name)
        {
            try
            {
                Prime = new BigNumber(1, publicPart.ReadByteArray());
                SubPrime = new BigNumber(1, publicPart.ReadByteArray());
                Generator = new BigNumber(1, publicPart.ReadByteArray());
                PublicKey = new BigNumber(1, publicPart.ReadByteArray());
                PrivateKey = new BigNumber(1, privatePart.ReadByteArray());
            }
            catch (Exception)
            {
                // A read failure in either buffer is rethrown as one WrappedException before
                // Attach runs.
                throw new WrappedException(280, ErrorMessages.Get('Y', 4, 2043366606, 1));
            }

            this.Attach(name);
        }
    }
}
