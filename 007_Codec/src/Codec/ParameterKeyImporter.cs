/*
 * Builds a public-only key holder by reading Prime, SubPrime, Generator and PublicKey, in that
 * order, from one buffer. PrivateKey stays null.
 */
using System;

namespace Codec
{
    internal sealed class ParameterKeyImporter : KeyHolderBase
    {
        [System.Security.SecuritySafeCritical]
        static ParameterKeyImporter()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        public ParameterKeyImporter(BinaryBuffer reader, string name)
        {
            try
            {
                Prime = new BigNumber(1, reader.ReadByteArray());
                SubPrime = new BigNumber(1, reader.ReadByteArray());
                Generator = new BigNumber(1, reader.ReadByteArray());
                PublicKey = new BigNumber(1, reader.ReadByteArray());
            }
            catch (Exception)
            {
                // A failed read becomes one WrappedException, and the name is attached only after
                // all four values are read.
                throw new WrappedException(280, ErrorMessages.Get('\u009F', 3, 2043366604, 3));
            }

            this.Attach(name);
        }

        [System.Security.SecuritySafeCritical]
        internal static int MeasureText<T>(T text, char key1, int key2) where T : class
        {
            // Throws NullReferenceException when text is null or not a string, because the as cast
            // then yields null.
            return (text as string).Length;
        }
    }
}
