/*
 * Builds a key holder, including the private value, from a byte array in a nested tag-length-value
 * layout. After the outer sequence header, the first element supplies Prime, SubPrime and
 * Generator, possibly behind an object identifier. The second element, possibly wrapped, holds
 * either the public and private values or only the private one.
 */
using System;

namespace Codec
{
    internal sealed class EncodedKeyImporter : KeyHolderBase
    {
        [System.Security.SecuritySafeCritical]
        static EncodedKeyImporter()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        // <summary>
        // Initializes a new instance of the <see cref="EncodedKeyImporter"/> class.
        // </summary>
        internal EncodedKeyImporter(byte[] data, string name)
        {
            try
            {
                ByteWriter reader = new ByteWriter(data);
                ByteWriter inner = reader;
                try
                {
                    // The header and its length are consumed first, so the ReadNext below starts
                    // at the first content element.
                    reader.ReadSequenceStart();
                    reader.ReadLength();
                }
                catch (Exception)
                {
                    throw new WrappedException(280, ErrorMessages.Get('7', 0, 2043366606, 1));
                }

                byte[] value = reader.ReadNext();
                // Tag bit 16 marks the nested form: skip the object identifier and read the domain
                // values from the element after it.
                if ((reader.GetTag() & 16) == 16)
                {
                    ByteWriter algorithm = new ByteWriter(value);
                    algorithm.ReadObjectId();
                    inner = new ByteWriter(algorithm.ReadNext());
                    value = inner.ReadNext();
                }

                if ((inner.GetTag() & 2) != 2)
                {
                    throw new WrappedException(280, ArrayHelper.GetText(1387975453, 9, 2));
                }

                Prime = new BigNumber(1, value);
                SubPrime = new BigNumber(1, inner.ReadNext());
                Generator = new BigNumber(1, inner.ReadNext());

                value = reader.ReadNext();
                // With tag bit 4 set, the element is a container, and its content is parsed again
                // with a fresh reader.
                if ((reader.GetTag() & 4) == 4)
                {
                    reader = new ByteWriter(value);
                    value = reader.ReadNext();
                }

                if ((reader.GetTag() & 2) != 2)
                {
                    throw new WrappedException(280, ArrayHelper.GetText(1387975452, 28, 3));
                }

                // If anything follows the first integer, that integer is the public value and the
                // next one is the private value. For example, content [y, x] sets both, while [x]
                // alone sets only PrivateKey.
                if (reader.HasMore())
                {
                    PublicKey = new BigNumber(1, value);
                    value = reader.ReadNext();
                    if ((reader.GetTag() & 2) != 2)
                    {
                        throw new WrappedException(280, ArrayHelper.GetText(1387975452, 5, 3));
                    }
                }

                PrivateKey = new BigNumber(1, value);
            }
            catch (Exception)
            {
                throw new WrappedException(280, ErrorMessages.Get('\u0085', 3, 2043366606, 1));
            }

            this.Attach(name);
        }
    }
}
