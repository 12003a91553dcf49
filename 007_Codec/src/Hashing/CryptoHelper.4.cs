/*
 * Maps a text value to one of several fixed strings by testing it for decoded substrings, and
 * turns password-based parameters into cipher and hash operations. DecryptBlock and
 * ComputeKeyedHash both load a CipherContext with salt, hash name and password before deriving key
 * material from it, and both turn any failure into an AppException with its own code. The
 * remaining helpers prepend a zero byte to arrays whose first byte has its high bit set, nest a
 * decoder inside an AsnStructure added to a target set, and test whether a comma-separated field,
 * once quotes and leading spaces are removed, occurs in a text.
 */
using System;
using System.Security.Cryptography;

namespace Hashing
{
    internal sealed partial class CryptoHelper
    {
        public static string UnquoteField(string value)
        {
            // A null value, or one whose ChunkWriter.ComputeKey result is not positive, skips
            // every test and gets the fixed string from the final return.
            if (value != null && ChunkWriter.ComputeKey<string>(value, 'ƣ', 421) > 0)
            {
                // The tests run in order against the normalized copy and the first match wins, so
                // reordering them changes which result a value that holds several substrings
                // receives.
                string text = EncodingProvider.NormalizeText<string>(value, 387, 'ǈ');

                if (BlockCipherTransform.IndexOfText<string, string>(text, BlobReaderBase.DecodeString(1284319865, 7, value), 'ɭ', 'Ɏ') >= 0)
                    return CbcCipher.DecodeString(4, 'r', 1103843772);

                if (BlockCipherTransform.IndexOfText<string, string>(text, ExceptionText.DecodeString(typeof(LayoutTables.Block72), 0L, 2089791346, 6), 'ɯ', 'Ɍ') >= 0)
                    return StringTable.DecodeString(3, null, 730697136);

                if (BlockCipherTransform.IndexOfText<string, string>(text, AlgorithmInitializer.DecodeString(1728600078, typeof(ResourceAnchor), null, 0), 'ϼ', 'ϟ') >= 0
                    || BlockCipherTransform.IndexOfText<string, string>(text, NativeHandle.DecodeString(1883254784, null, 0), '\u032E', '\u030D') >= 0)
                    return ByteStringFactory.DecodeString(null, 7, null, 755722995);

                if (BlockCipherTransform.IndexOfText<string, string>(text, ErrorMessages.DecodeMessage(null, 1655473594, 6), '\u0319', '\u033A') >= 0
                    || BlockCipherTransform.IndexOfText<string, string>(text, ByteStringFactory.DecodeString(null, 4, null, 755722298), 'ɑ', 'ɲ') >= 0)
                    return BlobReaderBase.DecodeString(1284321062, 3, value);

                if (BlockCipherTransform.IndexOfText<string, string>(text, NativeHandle.DecodeString(1883256338, null, 1), 'Ĭ', 'ď') >= 0
                    || BlockCipherTransform.IndexOfText<string, string>(text, BlobReaderBase.DecodeString(1284319810, 2, null), 'έ', 'Ύ') >= 0)
                    return CbcCipher.DecodeString(3, '[', 1103843792);

                if (BlockCipherTransform.IndexOfText<string, string>(text, ArgumentHelper.DecodeString(null, 7, 1027068455), 'Ƒ', 'Ʋ') >= 0
                    || BlockCipherTransform.IndexOfText<string, string>(text, ArgumentHelper.DecodeString(null, 4, 1027069525), 'ɽ', 'ɞ') >= 0)
                    return ErrorMessages.DecodeString(null, 92631546, 5);

                // This test calls string.IndexOf directly rather than the helper used by the
                // earlier tests.
                if (text.IndexOf(ByteStringFactory.DecodeString(null, 6, null, 755724242)) >= 0
                    || text.IndexOf(BlobReaderBase.DecodeString(1284319816, 6, value)) >= 0)
                    return StringTable.DecodeString(8, value, 730697186);

                // When no substring matches, the original value is returned unchanged rather than
                // its normalized copy.
                return value;
            }

            return ByteStringFactory.DecodeString(null, 6, null, 755722994);
        }

        private static byte[] DecryptBlock(byte[] data, string algorithm, byte[] salt, int iterations, string password)
        {
            // Key size is in bits and defaults to 40, so a name that matches no branch keeps 40
            // and then falls through to the empty result below.
            int keySize = 40;
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254910, null, 6), 358, 264))
                keySize = 128;
            else if (MessageDecoder.ValuesEqual<string, string>(algorithm, StringTable.DecodeString(7, password, 730696083), 797, 883))
                keySize = 40;
            else if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254808, null, 2), 466, 444))
                keySize = 192;
            else if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254872, null, 6), 1004, 898))
                keySize = 128;
            else if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254852, null, 0), 448, 430))
                keySize = 128;
            else if (MessageDecoder.ValuesEqual<string, string>(algorithm, CbcCipher.DecodeString(3, 'Ã', 1103846371), 654, 736))
                keySize = 40;

            // Salt, hash name and password must all be set on the context before DeriveKey or
            // DeriveIV is called.
            CipherContext context = new CipherContext();
            context.SetSalt(salt);
            context.SetHashName(AlgorithmInitializer.DecodeString(1728600073, typeof(FileEntry), null, 7));
            context.SetPassword(password);

            byte[] result;
            try
            {
                // Bits become bytes here: 128 gives a 16-byte key, 192 gives 24 and 40 gives 5;
                // the IV is always 8 bytes.
                byte[] key = context.DeriveKey(iterations, keySize / 8);
                byte[] iv = context.DeriveIV(iterations, 8);

                // The first branch passes only the key and ignores the derived IV; the third also
                // passes keySize so the transform knows the key length.
                if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254909, null, 5), 91, 53)
                    || MessageDecoder.ValuesEqual<string, string>(algorithm, StringTable.DecodeString(8, algorithm, 730696092), 885, 795))
                    result = CertificateHelper.ThrowEncrypt(data, key);
                else if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254812, null, 6), 323, 301)
                    || MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254875, null, 5), 42, 68))
                    result = Encryptor.ApplyCipherBlocks(data, key, iv);
                else if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254853, null, 1), 84, 58)
                    || MessageDecoder.ValuesEqual<string, string>(algorithm, CbcCipher.DecodeString(2, '{', 1103846370), 665, 759))
                    result = Decryptor.TransformBytes(data, key, iv, keySize);
                else
                    result = ChannelBase.EmptyBytes;
            }
            catch (Exception)
            {
                // Any exception from derivation or the cipher call is replaced by code 271, and
                // the original exception is not attached.
                throw new AppException(271, ArgumentHelper.DecodeString(null, 0, 1027069531));
            }

            return result;
        }

        private static byte[] AppendNullTerminator(byte[] value)
        {
            // Reads value[0], so the array must be non-empty. A first byte below 128 returns the
            // same array instance unchanged.
            if (value[0] < 128)
                return value;

            // The new array starts zeroed and the copy begins at offset 1, so the extra byte is a
            // leading 0x00: {0x80, 0x01} becomes {0x00, 0x80, 0x01}, which stays non-negative when
            // read as a big-endian signed integer.
            byte[] padded = new byte[value.Length + 1];
            ConversionHelpers.CopyArrays(value, 0, padded, 1, value.Length);
            return padded;
        }

        private static void ConfigureRequest(AsnWriterSet target, NestedRecord parameters, DefaultBuffer buffer)
        {
            // The decoder carries a fixed text and the caller's buffer, and becomes the content of
            // the structure built next.
            StreamDecoder decoder = new StreamDecoder();
            decoder.PrimaryHandler.Text = NativeHandle.DecodeString(1883258798, null, 4);
            decoder.SecondaryHandler.Value = buffer;

            AsnStructure structure = new AsnStructure();
            ((TextSegment)structure.Label).Text = ErrorMessages.DecodeString(null, 92632634, 6);
            structure.Content.Value = decoder;

            // A null parameters record leaves the structure without children; it is still added to
            // target.
            if (parameters != null)
                structure.Children.Add(parameters);

            target.Add(structure);
        }

        private static byte[] ComputeKeyedHash(byte[] data, byte[] salt, string password)
        {
            CipherContext context = new CipherContext();
            context.SetSalt(salt);
            context.SetHashName(AlgorithmInitializer.DecodeString(1728600075, typeof(LayoutTables.Block72), null, 5));
            context.SetPassword(password);

            byte[] hash;
            try
            {
                // Derives a 20-byte key with a first argument of 1 and no iteration count supplied
                // by the caller.
                byte[] keyBytes = context.DeriveBytes(1, 20);
                HashKey key = new HashKey(keyBytes);
                hash = CertificateHelper2.ComputeHash<HashAlgorithm>(key, data, '\u0303', '\u035C');
            }
            catch (Exception)
            {
                // Failures in derivation or hashing are reported as code 222 without the inner
                // exception.
                throw new AppException(222, ErrorMessages.DecodeMessage(null, 1655472467, 0));
            }

            return hash;
        }

        public static bool MatchesDelimitedField(string field, string text)
        {
            // Returns at once when the raw field already occurs in text; the normalizing loop
            // below runs only otherwise.
            if (BlockCipherTransform.IndexOfText<string, string>(text, field, 'Ν', 'ξ') >= 0)
                return true;

            TextBuilder builder = new TextBuilder();
            int position = 0;
            bool quoted = false;

            for (int index = 0; index < ChunkWriter.ComputeKey<string>(field, '\u0344', 834); index++)
            {
                char ch = GuardedStream.CharAt<string>(field, index, 633, 550);

                // position is 0 at the start of the field and again after each unquoted comma, so
                // spaces are dropped only at the start of each segment.
                if (position == 0 && ch == ' ')
                    continue;

                // Only commas outside quotes split segments. Each split resets position to 0, so
                // later characters are written from builder index 0 again, and it inserts a
                // decoded separator at the front.
                if (!quoted && ch == ',')
                {
                    position = 0;
                    builder.Insert(0, BlobReaderBase.DecodeString(1284319599, 3, text));
                    continue;
                }

                // Quote characters are never copied; they only toggle whether following commas
                // count as separators.
                if (ch == '"')
                {
                    quoted = !quoted;
                    continue;
                }

                builder.AppendChars(position++, new char[] { ch });
            }

            // The result depends on whether the rebuilt string occurs anywhere in text, not on
            // whether the two are equal.
            return text.IndexOf(builder.ToText()) >= 0;
        }
    }
}
