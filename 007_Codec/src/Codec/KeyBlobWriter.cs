/*
 * Decoder node with Mark 4 that holds a raw byte buffer and writes it back through
 * BerStream.WriteBytes. It also has static wrappers that cast a pointer to IntPtr and import RSA
 * parameters into a given RSA instance.
 */
namespace Codec
{
    using System;
    using System.Security.Cryptography;

    internal class KeyBlobWriter : ChunkDecoder
    {
        public KeyBlobWriter()
        {
            base.Mark = 4;
        }

        public KeyBlobWriter(byte[] value)
        {
            base.Mark = 4;
            base.Buffer = value;
        }

        public override void WriteTo(BerStream writer)
        {
            writer.WriteBytes(base.Buffer, base.Mark);
        }

        internal static unsafe IntPtr ToIntPtr(void* pointer, char key, char check)
        {
            return (IntPtr) pointer;
        }

        internal static void ImportRsaParameters<T>(T rsa, RSAParameters parameters, int key, int check) where T : RSA
        {
            rsa.ImportParameters(parameters);
        }
    }
}
