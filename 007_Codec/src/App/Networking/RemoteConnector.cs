/*
 * Wraps Windows certificate-store and CryptoAPI provider calls, and provides a BER (ASN.1) value
 * model that can decode from a byte buffer in several steps and encode through a BerCodec.
 * Failures from the native calls and from decoding are raised as CryptoException, which carries a
 * numeric code beside the message. Decode drives each value: DecodeHeader reads the tag and
 * length, CheckTag compares the tag when validateTag is set, DecodeContent copies the content
 * bytes, and OnDecoded lets subclasses turn those bytes into an integer, object identifier or time
 * string. SetValue reuses this per child, summing each child's header and content length until its
 * own content length is covered. Encoding goes the other way, each subclass choosing the BerCodec
 * writer for its type.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.Net.Sockets;
using System.Text;

namespace App.Networking
{
    using System;

    /// <summary>
    /// Exception that carries a numeric error code in errorInfo; the static helpers turn any
    /// exception into a code and a message so it can be wrapped.
    /// </summary>
    internal class CryptoException : Exception
    {
        private WindowUpdateFrame.ErrorInfo errorInfo;

        /// <summary>
        /// For a TypeInitializationException the outer message alone is not enough, so the inner
        /// exception's message is appended after a CRLF.
        /// </summary>
        public static string DescribeException(Exception exception)
        {
            string description;
            if (exception is System.TypeInitializationException)
            {
                description = exception.Message + "\r\n" + exception.InnerException.Message;
            }
            else
            {
                description = exception.Message;
            }
            return description;
        }

        public static int ErrorCodeOf(Exception exception)
        {
            return ResolveErrorCode(exception);
        }

        /// <summary>
        /// Code chosen by exception type: a CryptoException keeps its own code, a SocketException
        /// gives its socket ErrorCode, and anything else maps to 700.
        /// </summary>
        private static int ResolveErrorCode(Exception exception)
        {
            if (exception is CryptoException)
            {
                return ((CryptoException)exception).GetErrorCode();
            }
            if (exception is SocketException)
            {
                return ((SocketException)exception).ErrorCode;
            }
            return 700;
        }

        /// <summary>
        /// A CryptoException keeps its message text; other exceptions get a "System error: " prefix
        /// and, for type-initialization failures, the inner message too.
        /// </summary>
        private static string ResolveMessage(Exception exception)
        {
            string message;
            if (exception is CryptoException)
            {
                message = ((CryptoException)exception).GetMessageText();
            }
            else
            {
                message = "System error: " + DescribeException(exception);
            }
            return message;
        }

        /// <summary>
        /// The code is stored in errorInfo while message and inner exception go to the base
        /// Exception.
        /// </summary>
        public CryptoException(Exception innerException, int code, string message) : base(message, innerException)
        {
            errorInfo = new WindowUpdateFrame.ErrorInfo();
            errorInfo.Code = 0;
            errorInfo.Code = code;
        }

        public CryptoException(int code, string message) : this(null, code, message)
        {
        }

        /// <summary>
        /// Message-only construction leaves the code at 0.
        /// </summary>
        public CryptoException(string message) : this(0, message)
        {}

        /// <summary>
        /// The code is taken from the wrapped exception, so a wrapped SocketException keeps its
        /// socket error code.
        /// </summary>
        public CryptoException(Exception innerException, string message) : this(innerException, ResolveErrorCode(innerException), message)
        {
        }

        /// <summary>
        /// Both code and message come from the wrapped exception through ResolveErrorCode and
        /// ResolveMessage.
        /// </summary>
        public CryptoException(Exception innerException) : this(innerException, ResolveMessage(innerException))
        {
        }

        public virtual int GetErrorCode()
        {
            return errorInfo.Code;
        }

        public virtual string GetMessageText()
        {
            return base.Message;
        }
    }
}
namespace App.Networking
{

    internal sealed class CertificateStoreOpener
    {
        /// <summary>
        /// Opens a certificate store through WinSSL.CertOpenStore with the given flags and store
        /// name, and returns the native handle to the caller, who must close it; a zero handle is
        /// turned into a CryptoException with code 271 and the formatted last error.
        /// </summary>
        internal static System.IntPtr OpenCertStore(int flags, string storeName)
        {
            System.IntPtr store = WinSSL.CertOpenStore(10, 0, System.IntPtr.Zero, flags, storeName);
            if (store == System.IntPtr.Zero)
            {
                string message = "Cannot open certificate store: " + NSSystem.FormatLastError();
                throw new CryptoException(271, message);
            }
            return store;
        }

    }

}
namespace App.Networking
{
    using System;

    /// <summary>
    /// Holds one CryptoAPI provider context and at most one key handle; both start as zero and are
    /// released together by ReleaseAll, and again by the finalizer.
    /// </summary>
    internal sealed class CryptoProviderContext
    {
        private System.IntPtr keyHandle;
        private ProgressTracker.NativeHandle contextHandle = new ProgressTracker.NativeHandle();

        internal CryptoProviderContext()
        {
            contextHandle.Value = System.IntPtr.Zero;
            keyHandle = System.IntPtr.Zero;
        }

        /// <summary>
        /// The finalizer releases native handles that were not released explicitly.
        /// </summary>
        ~CryptoProviderContext()
        {
            this.ReleaseAll();
        }

        internal System.IntPtr GetContextHandle()
        {
            return contextHandle.Value;
        }

        /// <summary>
        /// The context is released before the key is destroyed; each step checks for a zero handle,
        /// so calling this more than once is harmless.
        /// </summary>
        internal void ReleaseAll()
        {
            this.ReleaseContext();
            DestroyKey();
        }

        private void ReleaseContext()
        {
            // Zero means no context is held, so CryptReleaseContext is only called on a live
            // handle, and the field is reset so a second call does nothing.
            if (contextHandle.Value != System.IntPtr.Zero)
            {
                WinSSL.CryptReleaseContext(contextHandle.Value, 0u);
                contextHandle.Value = System.IntPtr.Zero;
            }
        }

        private void DestroyKey()
        {
            // Same guard as ReleaseContext: destroy only a live key, then clear the field.
            if (keyHandle != System.IntPtr.Zero)
            {
                WinSSL.CryptDestroyKey(keyHandle);
                keyHandle = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// If the provider string has some flags in the end, cuts them out and
        /// returns them; otherwise returns the provider type for the named provider.
        /// </summary>
        /// <param name="provider">The provider string.</param>
        /// <returns>UInt32: the appended value or the Windows provider type.</returns>
        public static System.UInt32 ParseProviderType(ref string provider)
        {
            // Empty provider text gets type 1, the same value used for names not in the list
            // below.
            if (ByteUtil.IsEmptyText(provider))
            {
                return 1u;
            }
            // A colon at index 0 is ignored (colon > 0), so ":5" is matched by name rather than
            // split. For "Name:24" the parse yields 24 and the provider is cut back to "Name".
            int colon = provider.IndexOf(':');
            if (colon > 0)
            {
                try
                {
                    // If the text after the colon is not a valid UInt32, the exception is
                    // swallowed, provider stays unchanged, and the full string goes on to the name
                    // checks.
                    System.UInt32 flags = System.UInt32.Parse(provider.Substring(colon + 1));
                    provider = provider.Substring(0, colon);
                    return flags;
                }
                catch (Exception)
                {
                }
            }
            // Known provider names are matched case-insensitively and mapped to fixed provider
            // type numbers; both DSS and Diffie-Hellman variants share 13.
            if (string.Compare(provider, "Microsoft Base DSS and Diffie-Hellman Cryptographic Provider", true) == 0)
            {
                return 13u;
            }
            if (string.Compare(provider, "Microsoft Base DSS Cryptographic Provider", true) == 0)
            {
                return 3u;
            }
            if (string.Compare(provider, "Microsoft DH SChannel Cryptographic Provider", true) == 0)
            {
                return 18u;
            }
            if (string.Compare(provider, "Microsoft Enhanced DSS and Diffie-Hellman Cryptographic Provider", true) == 0)
            {
                return 13u;
            }
            if (string.Compare(provider, "Microsoft Enhanced RSA and AES Cryptographic Provider", true) == 0)
            {
                return 24u;
            }
            if (string.Compare(provider, "Microsoft RSA SChannel Cryptographic Provider", true) == 0)
            {
                return 12u;
            }
            return 1u;
        }

        /// <summary>
        /// Convenience method to acquire a CSP.
        /// </summary>
        /// <param name="provider">The name of the provider to acquire.</param>
        /// <param name="container">The name of the key container to acquire.</param>
        /// <exception cref="CryptoException">Thrown if context is NULL.</exception>
        internal void AcquireContext(string provider, string container)
        {
            AcquireContextWithFlags(provider, container, 0u);
        }

        /// <summary>
        /// A Wrapper function to acquire a certain CSP.
        /// </summary>
        /// <param name="provider">The name of the provider to acquire. You can append the UInt32-representation of flags via a colon (':').</param>
        /// <param name="container">The name of the key container to acquire.</param>
        /// <param name="schannelFlags">Flags that are required to be set for the Schannel provider.</param>
        /// <exception cref="CryptoException">Thrown if context is NULL.</exception>
        internal void AcquireContextWithFlags(string provider, string container, System.UInt32 schannelFlags)
        {
            // Any previously held context and key are released first, so calling this again does
            // not leak the earlier handles.
            this.ReleaseAll();
            // An empty provider name is passed to the native call as null.
            if (provider != null && provider.Length == 0)
            {
                provider = null;
            }
            // ParseProviderType may shorten provider by removing a ":flags" suffix, so the cut
            // name is what CryptAcquireContext receives.
            System.UInt32 providerType = ParseProviderType(ref provider);
            if (!WinSSL.CryptAcquireContext(ref contextHandle.Value, container, provider, providerType, schannelFlags))
            {
                // When bit 16 is set in schannelFlags, a failed acquire is neither retried nor
                // reported, and the method returns with the context left at zero.
                if ((schannelFlags & 16u) != 16u)
                {
                    // Only for this specific last-error value is the call retried with flag 0x08
                    // added, which the error message below ties to creating a new keyset; any
                    // other error throws code 221 at once.
                    if (unchecked((int)0x80090016) == NSSystem.GetLastError())
                    {
                        if (!WinSSL.CryptAcquireContext(ref contextHandle.Value, container, provider, providerType, 0x08u | schannelFlags))
                        {
                            string message = string.Format("Could not create new keyset: {0}", NSSystem.FormatLastError());
                            throw new CryptoException(221, message);
                        }
                    }
                    else
                    {
                        string message = string.Format("Could not acquire CSP: {0}", NSSystem.FormatLastError());
                        throw new CryptoException(221, message);
                    }
                }
            }
        }

        /// <summary>
        /// Convenience method to generate a key.
        /// </summary>
        /// <param name="algorithm">The Windows ALG_ID of the algorithm.</param>
        /// <param name="keySize">The length of the key in bits.</param>
        /// <exception cref="CryptoException">Thrown if key is NULL.</exception>
        internal void GenerateKey(int algorithm, System.UInt32 keySize)
        {
            GenerateKeyWithFlags(algorithm, keySize, 1);
        }

        /// <summary>
        /// A Wrapper function to generate a cryptographic key.
        /// </summary>
        /// <param name="algorithm">The Windows ALG_ID of the algorithm.</param>
        /// <param name="keySize">The length of the key in bits.</param>
        /// <param name="flags">The flags to set (exportable key?).</param>
        /// <exception cref="CryptoException">Thrown if key is NULL.</exception>
        internal void GenerateKeyWithFlags(int algorithm, System.UInt32 keySize, int flags)
        {
            // CryptGenKey takes the key length in the upper 16 bits of its flags word; for keySize
            // 2048 and flags 1 this passes 0x08000000 | 1. The new handle goes to keyHandle.
            if (!WinSSL.CryptGenKey(contextHandle.Value, algorithm, keySize << 0x10 | (System.UInt32)flags, ref keyHandle))
            {
                throw new CryptoException(222, "Could not generate key.");
            }
        }

        internal void ImportKey(byte[] keyBlob, System.UInt32 flags)
        {
            // Imports the blob into the current context with no separate import key (IntPtr.Zero),
            // and stores the result in keyHandle; failure throws LabeledValue with the last error
            // code.
            if (!WinSSL.CryptImportKey(contextHandle.Value, keyBlob, keyBlob.Length, System.IntPtr.Zero, flags, ref keyHandle))
            {
                throw new LabeledValue(NSSystem.GetLastError(), "Could not import key.");
            }
        }
    }
}

namespace App.Networking
{
    using System;

    /// <summary>
    /// Base BER value that can be fed data in more than one call: the flags lengthDecoded,
    /// isIndefinite and isComplete record how far decoding got, so a later Decode call resumes
    /// instead of restarting.
    /// </summary>
    internal class Asn1Value
    {
        /// <summary>
        /// Running total of child header and content bytes, used by SetValue to tell when its
        /// content is used up.
        /// </summary>
        internal int spanLength;
        internal bool hasTagOverride;
        internal bool isPrimitive;
        internal bool isStringType;
        internal int Tag = 5;
        internal byte[] content = new byte[0];
        internal bool validateTag = true;
        internal bool isEnabled = true;
        /// <summary>
        /// Count of tag and length bytes read by DecodeHeader; SetValue adds it to contentLength to
        /// get a child's full size.
        /// </summary>
        internal int headerLength = 0;
        internal int rawTag = 0;
        internal int contentLength = 0;
        internal bool isIndefinite = false;
        internal bool lengthDecoded = false;
        internal bool isComplete = false;

        public virtual void Encode(BerCodec codec)
        {
            codec.WriteTaggedBytes(content, this.Tag);
        }

        /// <summary>
        /// Sets the value of Tag.
        /// </summary>
        public void SetTag(int tag)
        {
            this.Tag = tag;
        }

        public void SetValidateTag(bool value)
        {
            this.validateTag = value;
        }

        public void SetEnabled(bool value)
        {
            isEnabled = value;
        }

        public bool IsEnabled()
        {
            return isEnabled;
        }

        /// <summary>
        /// Decodes the value from the buffer and fails if it is not complete.
        /// </summary>
        public void DecodeComplete(byte[] data)
        {
            // Decodes from offset 0 in a single pass; if the buffer ends before the value is
            // whole, this throws code 447 instead of waiting for more data.
            Decode(data, 0);
            if (!isComplete)
            {
                throw new CryptoException(447, "No more data.");
            }
        }

        public virtual int Decode(byte[] data, int offset)
        {
            // A finished value consumes nothing more, so the offset is returned unchanged.
            if (isComplete)
            {
                return offset;
            }
            if (!lengthDecoded)
            {
                // If fewer than two bytes or too few long-form length bytes are available,
                // lengthDecoded stays false and the caller must call again once more data has
                // arrived.
                offset = DecodeHeader(data, offset);
                if (!lengthDecoded)
                {
                    return offset;
                }
                // A definite zero length is complete right away, and this returns before CheckTag
                // and OnDecoded, so subclass decoding does not run on empty content.
                if (!isIndefinite && contentLength == 0)
                {
                    isComplete = true;
                    return offset;
                }
                if (this.validateTag)
                {
                    // The tag is checked only once the header is fully read and there is content
                    // to follow.
                    CheckTag();
                }
            }
            // On a resumed call the header is not read again, so the offset passed in must point
            // at the first content byte.
            offset = DecodeContent(data, offset);
            if (isComplete)
            {
                OnDecoded();
            }
            return offset;
        }

        protected internal virtual int DecodeContent(byte[] data, int offset)
        {
            // The base class cannot read indefinite-length content; SetValue overrides this to
            // handle it.
            if (isIndefinite)
            {
                throw new CryptoException(702, "Not implemented.");
            }
            // Content is copied only when all contentLength bytes are present; otherwise the
            // offset is returned unchanged so the call can be repeated with more data.
            if (lengthDecoded && offset + contentLength <= data.Length)
            {
                content = ByteUtil.CopyRange(data, offset, contentLength);
                offset += contentLength;
                isComplete = true;
            }
            else
            {
                return offset;
            }
            // For definite lengths SkipEndOfContents only marks the value complete; for indefinite
            // ones it also consumes the 00 00 terminator.
            offset = this.SkipEndOfContents(data, offset);
            return offset;
        }

        /// <summary>
        /// Hook run once content is complete; subclasses override it to interpret content.
        /// </summary>
        protected internal virtual void OnDecoded()
        {
        }

        /// <summary>
        /// The value of the length octets will be processed here.
        /// If the length octet's highest bit (MSB) is set, the length+bit will be processed.
        /// If not, the bits are decoded and assigned.
        /// </summary>
        /// <returns>The offset after the bytes that were read.</returns>
        public int DecodeHeader(byte[] data, int offset)
        {
            int headerBytes, lengthByte;
            // Needs at least the tag byte and the first length byte before it reads anything.
            if (data.Length - offset < 2)
            {
                return offset;
            }
            rawTag = ReadByte(data, offset++);
            headerBytes = 1;
            // Low five bits of 31 mark a multi-byte tag number, which is rejected with code 305.
            if ((rawTag & 0x1f) == 31)
            {
                throw new CryptoException(305, "Unsupported version.");
            }
            lengthByte = ReadByte(data, offset++);
            headerBytes++;
            // A tag and a length of zero, ignoring bit 0x20, are taken as end-of-contents octets:
            // the value is marked complete with lengthDecoded left false.
            isComplete = ((rawTag & ~0x20) == 0 && (lengthByte & ~0x20) == 0);
            if (isComplete)
            {
                return offset;
            }
            // Short form: a length byte below 0x80 is the length itself, so 0x05 means five
            // content bytes.
            if ((lengthByte & 0x80) == 0)
            {
                contentLength = lengthByte;
            }
            else
            {
                // Long form: the low seven bits count the length bytes that follow. For 30 82 01
                // 0A this reads two bytes, giving contentLength 0x010A = 266 and headerLength 4.
                lengthByte = (byte)(lengthByte & 127);
                // 0x80 with no following count means indefinite length; content then ends at a 00
                // 00 pair.
                isIndefinite = lengthByte == 0;
                if (isIndefinite)
                {
                    lengthDecoded = true;
                    return offset;
                }
                // More than four length bytes cannot fit in an int, so they throw code 446.
                if (lengthByte > 4)
                {
                    throw new CryptoException(446, "Error decoding.");
                }
                contentLength = 0;
                if (offset + lengthByte > data.Length)
                {
                    // Not enough length bytes yet: the offset is moved back over the tag and first
                    // length byte so the next call reads the whole header again.
                    return offset - 2;
                }
                for (int i = 0; i < lengthByte; i++)
                {
                    contentLength = (contentLength << 8) | ReadByte(data, offset++);
                    headerBytes++;
                }
                // Four length bytes with the top bit set overflow into a negative int and are
                // rejected.
                if (contentLength < 0)
                {
                    throw new CryptoException(446, "Error decoding.");
                }
            }
            lengthDecoded = true;
            headerLength = headerBytes;
            return offset;
        }

        /// <summary>
        /// Reads a single byte as an unsigned value.
        /// </summary>
        /// <param name="data">The input-data</param>
        /// <param name="offset">The current offset.</param>
        /// <returns>The byte value.</returns>
        protected internal int ReadByte(byte[] data, int offset)
        {
            // Masking with 0xff turns the signed byte into 0 to 255, so 0x82 reads as 130.
            return data[offset] & 0xff;
        }

        public byte[] GetValueBytes()
        {
            // Encodes through a new BerCodec and returns the Content of the result.
            EncodedValue encoded = BuildValue();
            return encoded.Content ;
        }

        public EncodedValue BuildValue()
        {
            BerCodec codec = new BerCodec();
            Encode(codec);
            return codec.BuildEncodedValue();
        }

        protected internal void CheckTag()
        {
            // Bit 0x20 is ignored on both sides, so expected 49 (0x31) matches a found tag of
            // 0x11; any other difference throws code 222.
            if ((rawTag & ~0x20) != (this.Tag & ~0x20))
            {
                throw new CryptoException(222, "ASN type mismatch. Expected: " + this.Tag + " Found: " + rawTag);
            }
        }

        /// <summary>
        /// Replaces the expected tag with the one read from the data, so re-encoding writes the tag
        /// that was found.
        /// </summary>
        public void UseRawTag()
        {
            this.Tag = rawTag;
        }

        /// <summary>
        /// Skips the end-of-contents octets of an indefinite-length value.
        /// </summary>
        /// <param name="data">The bytes to decode.</param>
        /// <returns>The offset after the end-of-contents octets.</returns>
        public int SkipEndOfContents(byte[] data, int offset)
        {
            // With fewer than two bytes left the offset is returned and isComplete stays false, so
            // a later call can finish the terminator.
            if (isIndefinite)
            {
                if (offset + 1 >= data.Length)
                {
                    return offset;
                }
                if (ReadByte(data, offset) == 0 && ReadByte(data, offset + 1) == 0)
                {
                    offset += 2;
                }
                else
                {
                    // Any pair other than 00 00 where the terminator must be throws code 446.
                    throw new CryptoException(446, "Error decoding.");
                }
            }
            isComplete = true;
            return offset;
        }
    }
}



namespace App.Networking
{
    using System;

    /// <summary>
    /// Accepts any tag: validateTag is false and OnDecoded adopts the tag found in the data.
    /// </summary>
    internal sealed class UntaggedValue : Asn1Value
    {
        public UntaggedValue()
        {
            this.validateTag = false;
        }

        /// <summary>
        /// Has no special decode, because type marked by first byte;
        /// </summary>
        protected internal override void OnDecoded()
        {
            UseRawTag();
        }
    }
}




namespace App.Networking
{
    using System;

    /// <summary>
    /// Plain constructed value; hasContent and ContentBuffer are not used by any code shown here.
    /// </summary>
    internal class ConstructedValue : Asn1Value
    {
        internal bool hasContent;

        public ConstructedValue()
        {
        }

        /// <summary>
        /// Bytes- container class.
        /// </summary>
        internal sealed class ContentBuffer
        {
            internal byte[] data;

            internal ContentBuffer()
            {
            }
        }
    }
}

namespace App.Networking
{

    /// <summary>
    /// Integer that decodes into integerValue and re-encodes from it through WriteIntegerWithTag.
    /// </summary>
    internal class IntegerValue : Asn1Value
    {
        internal int integerValue;

        public IntegerValue()
        {
            this.Tag = 2;
        }

        public override void Encode(BerCodec codec)
        {
            codec.WriteIntegerWithTag(integerValue, this.Tag);
        }

        protected internal override void OnDecoded()
        {
            // At most four content bytes fit in an int; longer integers throw code 446.
            if (contentLength > 4)
            {
                throw new CryptoException(446, "Error decoding.");
            }
            // Seeds with all ones when the first byte is negative, for sign extension: FF 7F gives
            // 0xFFFFFF7F = -129, while 01 00 gives 256.
            integerValue = (content[0] & 128) != 0 ? unchecked((int)0xffffffff) : 0;
            for (int i = 0; i < contentLength; i++)
            {
                integerValue = (integerValue << 8) | (content[i] & 0xff);
            }
        }
    }
}

namespace App.Networking
{
    /// <summary>
    /// Integer kept as raw content bytes, with no OnDecoded conversion, so values of any size pass
    /// through unchanged.
    /// </summary>
    internal class BigIntegerValue : Asn1Value
    {
        public BigIntegerValue()
        {
            this.Tag = 2;
        }

        public override void Encode(BerCodec codec)
        {
            codec.WriteIntegerBytesWithTag(content, this.Tag);
        }
    }
}
namespace App.Networking
{
    using System;

    /// <summary>
    /// Object identifier decoded into dotted text in objectIdentifier and encoded back from that
    /// text.
    /// </summary>
    internal class ObjectIdentifierValue : Asn1Value
    {
        internal string objectIdentifier;

        public ObjectIdentifierValue()
        {
            base.Tag = 6;
        }

        public override void Encode(BerCodec codec)
        {
            codec.WriteObjectIdentifierWithTag(objectIdentifier, base.Tag);
        }

        protected internal override void OnDecoded()
        {
            objectIdentifier = FormatOid(this.DecodeSubidentifiers());
        }

        private int[] DecodeSubidentifiers()
        {
            int value;
            // Counting starts at 1 because slot 0 is filled later, when the first subidentifier is
            // split into two arcs.
            int count = 1;
            int[] ids = new int[0xff];
            int current;
            if (contentLength == 0)
            {
                throw new CryptoException(446, "Error decoding.");
            }
            int position = 0;
            int remaining = contentLength;
            // Each subidentifier is base-128 with bit 0x80 set on all but its last byte: 86 48
            // gives 6*128 + 72 = 840.
            while (remaining > 0)
            {
                value = 0;
                do
                {
                    if (position >= contentLength || position >= content.Length)
                    {
                        throw new CryptoException(446, "Error decoding.");
                    }
                    current = content[position++] & 0xff;
                    // The top seven bits must be clear before the next seven-bit shift, or the
                    // value would overflow an int; such input throws code 446.
                    if ((value & 0xFE000000L) != 0)
                    {
                        throw new CryptoException(446, "Error decoding: subidentifier too loong.");
                    }
                    value = (value << 7) + (current & 0x7f);
                    remaining--;
                } while ((current & 0x80) != 0);
                // Throws once the fixed 255-slot array is full.
                if (count == 0xff)
                {
                    throw new CryptoException(446, "Error decoding: MaxObjID value (" + 0xff + ") has been reached.");
                }
                ids[count++] = value;
            }
            int[] result = new int[count];
            ArrayUtil.CopyElements(ids, 0, result, 0, count);
            // The first encoded subidentifier holds two arcs as 40*X+Y; for example 42 becomes
            // 1.2. Values of 80 and above give a first arc of 2, e.g. 180 becomes 2.100.
            value = result[1];
            result[0] = value < 80 ? value / 40 : 2;
            result[1] = value - 40 * result[0];
            return result;
        }

        private static string FormatOid(int[] ids)
        {
            int count = ids.Length;
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                // Masking into a long prints each arc as unsigned. For bytes 2A 86 48 86 F7 0D the
                // result is "1.2.840.113549".
                builder.Append(0xffffffffL & ids[i]);
                if (i < count - 1)
                {
                    builder.Append('.');
                }
            }
            return builder.ToString();
        }

        internal sealed class ParseState
        {
            internal bool isFirst;
            internal bool isPending;
            internal bool isMarked;
            internal bool isGrouped;
            internal bool isExplicit;
            internal bool isOptional;
            internal bool isLast;
            internal bool isDone;
            internal int rank;
            internal int index;
            internal string label;
            internal string text;
            internal byte[] buffer;
            internal byte[] bytes;

            internal ParseState()
            {
            }
        }
    }
}
namespace App.Networking
{
    using System;

    /// <summary>
    /// Time value whose tag (23 or 24) is taken from the data; tag checking is off so either form
    /// decodes.
    /// </summary>
    internal sealed class TimeValue : Asn1Value
    {
        internal string timeString = "";

        public TimeValue()
        {
            this.Tag = 23;
            SetValidateTag(false);
        }

        public TimeValue(string time)
        {
            this.Tag = 23;
            timeString = time;
            SetValidateTag(false);
        }

        public string GetNormalizedTime()
        {
            string result = "";
            // A 13-character tag-23 string has a two-digit year: below 50 it gets prefix "20" and
            // otherwise "19", so year 49 becomes 2049 and year 50 becomes 1950.
            if (this.Tag == 23 && timeString.Length == 13)
            {
                string year = ByteUtil.Slice(timeString, 0, 2);
                if (int.Parse(year) < 50)
                    result = "20" + timeString; else
                    result = "19" + timeString;
            }
            else
            {
                // A 15-character tag-24 string already has a four-digit year and is used as is;
                // any other tag or length throws a CryptoException with code 0.
                if (this.Tag == 24 && timeString.Length == 15)
                {
                    result = timeString;
                }
                else
                {
                    throw new CryptoException("Could not parse the ASN.1 Date.");
                }
            }
            // A trailing "Z" is trimmed, so both forms come back as digits only.
            if (result.EndsWith("Z"))
            {
                result = ByteUtil.TrimEndChars(result, new char[] { 'Z' });
            }
            return result;
        }

        public override void Encode(BerCodec codec)
        {
            codec.WriteTaggedBytes(ByteUtil.EncodeLatin1(timeString), this.Tag);
        }

        protected internal override void OnDecoded()
        {
            // The bytes are read as Latin-1, and the tag found is kept so GetNormalizedTime
            // chooses the right format.
            timeString = ByteUtil.DecodeLatin1(content);
            this.Tag = rawTag;
        }
    }
}

namespace App.Networking
{

    internal class OctetStringValue : Asn1Value
    {
        public OctetStringValue()
        {
            this.Tag = 4;
        }

        /// <summary>
        /// Stores a reference to the given array, not a copy.
        /// </summary>
        public OctetStringValue(byte[] value)
        {
            this.Tag = 4;
            content = value;
        }

        public override void Encode(BerCodec codec)
        {
            codec.WriteTaggedBytes(content, this.Tag);
        }
    }
}

namespace App.Networking
{

    /// <summary>
    /// Same encoding as an octet string, with tag 22.
    /// </summary>
    internal sealed class Ia5StringValue : OctetStringValue
    {
        public Ia5StringValue()
        {
            this.Tag = 22;
        }

        internal sealed class MetadataHolder
        {
            internal BigNumber firstItem;
            internal BigNumber secondItem;
            internal BigNumber thirdItem;
            internal BigNumber fourthItem;
            internal BigNumber fifthItem;
            internal BigNumber sixthItem;

            internal MetadataHolder()
            {
            }
        }
    }
}
namespace App.Networking
{

    /// <summary>
    /// Content bytes are written unchanged under tag 12; no text conversion is shown.
    /// </summary>
    internal sealed class Utf8StringValue : Asn1Value
    {
        public Utf8StringValue()
        {
            this.Tag = 12;
        }

        public override void Encode(BerCodec codec)
        {
            codec.WriteTaggedBytes(content, this.Tag);
        }

        internal sealed class ItemList
        {
            internal System.Collections.ArrayList items;

            internal ItemList()
            {
            }
        }
    }
}

namespace App.Networking
{
    /// <summary>
    /// Encodes the content through BerCodec's checked bit-string writer under tag 3; the
    /// constructor keeps a reference to the given array.
    /// </summary>
    internal sealed class BitStringValue : Asn1Value
    {
        public BitStringValue()
        {
            this.Tag = 3;
        }

        public BitStringValue(byte[] value)
        {
            this.Tag = 3;
            content = value;
        }

        public override void Encode(BerCodec codec)
        {
            codec.WriteBitStringChecked(content, this.Tag);
        }
    }
}
namespace App.Networking
{
    using System;

    /// <summary>
    /// Constructed value whose children are made by CreateChild and decoded one after another; the
    /// default tag is 49.
    /// </summary>
    internal abstract class SetValue : Asn1Value
    {
        internal DataBuffer children;

        // declared methods, that will be implemented in the inherited classes, if need.
        public abstract override void Encode(BerCodec codec);

        protected internal abstract Asn1Value CreateChild();

        public SetValue()
        {
            spanLength = 0;
            children = new DataBuffer();
            this.Tag = 49;
        }

        public void AddChild(Asn1Value child)
        {
            children.Add(child);
        }

        public int ChildCount()
        {
            return children.ItemCount();
        }

        public Asn1Value GetChild(int index)
        {
            return (Asn1Value)children.GetAt(index);
        }

        protected internal override int DecodeContent(byte[] data, int offset)
        {
            // Keeps decoding children until the whole content is covered or the data runs out, and
            // resumes the last child if it was left incomplete.
            while (!isComplete)
            {
                Asn1Value child;
                int count = children.ItemCount();
                if (count > 0 && !GetChild(count - 1).isComplete)
                {
                    child = GetChild(count - 1);
                }
                else
                {
                    child = CreateChild();
                    children.Add(child);
                }
                // Child tags are not checked, and after decoding each child takes the tag actually
                // found.
                child.SetValidateTag(false);
                offset = child.Decode(data, offset);
                if (!child.isComplete)
                {
                    // Data ran out inside a child; the partial child stays in the list and is
                    // resumed on the next call.
                    return offset;
                }
                child.UseRawTag();
                // A child's full size is its header bytes plus its content bytes, for example 2 +
                // 3 = 5 for 02 01 05 ... wait, 02 03 01 00 01.
                offset = DecodeChildren(child.headerLength + child.contentLength, data, offset);
            }
            return offset;
        }

        protected internal int DecodeChildren(int length, byte[] data, int offset)
        {
            // For definite lengths the set is complete once the summed child sizes reach
            // contentLength; for indefinite ones it is complete only when the next two bytes are
            // 00 00, which are then consumed.
            spanLength += length;
            if (isIndefinite)
            {
                if (data.Length > offset + 1 && ReadByte(data, offset) == 0 && ReadByte(data, offset + 1) == 0)
                {
                    isComplete = true;
                    offset += 2;
                }
            }
            else
            {
                if (spanLength >= contentLength)
                {
                    isComplete = true;
                }
            }
            return offset;
        }
    }
}
