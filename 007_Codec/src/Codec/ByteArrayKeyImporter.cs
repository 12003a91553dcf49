/*
 * Builds a key holder from a byte array in a nested tag-length-value layout. The first element of
 * the outer sequence gives Prime, SubPrime and Generator, possibly behind an object identifier,
 * and the second gives PublicKey. Any parse failure surfaces as one WrappedException, and Attach
 * runs only after all four values are set.
 */
using System;

namespace Codec
{
    internal sealed class ByteArrayKeyImporter : KeyHolderBase
    {
        internal sealed class IndexPair
        {
            internal int Start;
            internal int End;

            internal IndexPair()
            {
            }
        }

        [System.Security.SecuritySafeCritical]
        static ByteArrayKeyImporter()
        {
            // Runs once before the type is first used, so resolver registration comes before any
            // parsing.
            ResourceDecoder.RegisterResourceResolver();
        }

        // <summary>
        // Initializes a new instance of the <see cref="ByteArrayKeyImporter"/> class.
        // </summary>
        internal ByteArrayKeyImporter(byte[] data, string name)
        {
            try
            {
                ByteWriter reader = new ByteWriter(data);
                ByteWriter inner = reader;
                byte[] value = null;
                try
                {
                    // The outer catch below also catches this WrappedException and replaces it.
                    reader.ReadSequenceStart();
                    value = reader.ReadNext();
                }
                catch (Exception)
                {
                    throw new WrappedException(280, ErrorMessages.Get('ã', 10, 2043366599, 8));
                }

                // With tag bit 16 set, the first element is itself a sequence: skip its object
                // identifier and read the element after it. Otherwise inner stays the outer
                // reader, and value is already Prime.
                if ((reader.GetTag() & 16) == 16)
                {
                    ByteWriter algorithm = new ByteWriter(value);
                    algorithm.ReadObjectId();
                    inner = new ByteWriter(algorithm.ReadNext());
                    value = inner.ReadNext();
                }

                if ((inner.GetTag() & 2) != 2)
                {
                    throw new WrappedException(280, ArrayHelper.GetText(1387975450, 6, 5));
                }

                Prime = new BigNumber(1, value);
                SubPrime = new BigNumber(1, inner.ReadNext());
                Generator = new BigNumber(1, inner.ReadNext());

                value = reader.ReadNext();
                // With tag bits 3 set, the element's first byte is dropped and the rest is parsed
                // again as an element holding the integer.
                if ((reader.GetTag() & 3) == 3)
                {
                    reader = new ByteWriter(ByteEncoder.SubArray(value, 1, value.Length - 1));
                    value = reader.ReadNext();
                }

                if ((reader.GetTag() & 2) != 2)
                {
                    throw new WrappedException(280, ArrayHelper.GetText(1387975453, 29, 2));
                }

                PublicKey = new BigNumber(1, value);
            }
            catch (Exception)
            {
                throw new WrappedException(280, ErrorMessages.Get('Ê', 15, 2043366600, 7));
            }

            this.Attach(name);
        }
    }
}
