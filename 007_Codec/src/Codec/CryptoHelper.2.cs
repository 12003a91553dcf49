/*
 * Turns key material held in entry objects into DSA parameters, evens out RSA and DSA parameter
 * lengths, and writes either key type as a text document of named elements, with private fields
 * included only on request. Other methods read a whole file into a byte array, hash bytes into
 * encoded text, and pull a key out of matched text. ExportKey picks RSA or DSA from the record's
 * ComputeResult. Each export pads its own copy of the parameters before writing.
 */
namespace Codec
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;

    internal sealed partial class CryptoHelper
    {
        /// <summary>
        /// Returns null only when both entries are null; otherwise a boxed DSAParameters that may
        /// hold only some fields.
        /// </summary>
        public static object ReadDsaKey(IExtendedEntry privateEntry, IIndexedEntry publicEntry)
        {
            if (privateEntry == null && publicEntry == null)
            {
                return null;
            }
            DSAParameters parameters = new DSAParameters();
            object source = null;
            // Y comes from the public entry and X from the private one. When both are given, the
            // private entry's parameters replace the public entry's as the source of P, G and Q,
            // because it is read second.
            if (publicEntry != null)
            {
                parameters.Y = ToBytes(publicEntry.GetIndex());
                source = publicEntry.GetParameters();
            }
            if (privateEntry != null)
            {
                parameters.X = ToBytes(privateEntry.GetReference());
                source = privateEntry.GetParameters();
            }
            if (source != null)
            {
                // P is taken from GetPrimary, G from GetTertiary and Q from GetSecondary.
                parameters.P = ToBytes(((IEntrySource)source).GetPrimary());
                parameters.G = ToBytes((source as IEntrySource).GetTertiary());
                parameters.Q = ToBytes(((IEntrySource)source).GetSecondary());
            }
            return parameters;
        }

        public static void PadDsaParameters(ref DSAParameters parameters)
        {
            // Rounds the bit length of P to a multiple of 64, allowing for one extra or one
            // missing byte. A 127, 128 or 129 byte P all give (bits + 8) / 64 * 64 = 1024.
            int keySize = (parameters.P.Length * 8 + 8) / 64 * 64;
            parameters.Y = ResizeBytes(keySize / 8, parameters.Y);
            parameters.G = ResizeBytes(keySize / 8, parameters.G);
            parameters.P = ResizeBytes(keySize / 8, parameters.P);
            int subgroupSize;
            // The key size sets the length of Q and X: below 2048 bits they become 20 bytes, below
            // 3072 bits 28 bytes, otherwise 32 bytes.
            if (keySize < 2048)
            {
                subgroupSize = 160;
            }
            else if (keySize < 3072)
            {
                subgroupSize = 224;
            }
            else
            {
                subgroupSize = 256;
            }
            parameters.Q = ResizeBytes(subgroupSize / 8, parameters.Q);
            parameters.X = ResizeBytes(subgroupSize / 8, parameters.X);
        }

        public static void PadRsaParameters(ref RSAParameters parameters)
        {
            if (parameters.Modulus == null)
            {
                return;
            }
            // Rounds the modulus length to the nearest multiple of 8 bytes, with a remainder of 4
            // rounding up. 129 bytes gives 128 - 0 = 128 bytes (1024 bits), and 127 bytes gives
            // 120 + 8 = 128.
            int keySize = (parameters.Modulus.Length - parameters.Modulus.Length % 8 + (parameters.Modulus.Length % 8 < 4 ? 0 : 8)) * 8;
            parameters.Modulus = ResizeBytes(keySize / 8, parameters.Modulus);
            parameters.D = ResizeBytes(keySize / 8, parameters.D);
            // The prime and CRT fields get half the modulus length. Exponent is not resized.
            parameters.P = ResizeBytes(keySize / 16, parameters.P);
            parameters.Q = ResizeBytes(keySize / 16, parameters.Q);
            parameters.DQ = ResizeBytes(keySize / 16, parameters.DQ);
            parameters.InverseQ = ResizeBytes(keySize / 16, parameters.InverseQ);
            parameters.DP = ResizeBytes(keySize / 16, parameters.DP);
        }

        /// <summary>
        /// Null passes through, and an array that already has the requested length is returned as
        /// it is rather than copied.
        /// </summary>
        public static byte[] ResizeBytes(int length, byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            int difference = length - data.Length;
            if (difference == 0)
            {
                return data;
            }
            byte[] result = new byte[data.Length + difference];
            // When growing, the data goes at offset difference, leaving zeros in front: length 4
            // with {1,2,3} gives {0,1,2,3}. When shrinking, leading bytes are dropped: length 2
            // with {0,5,6} starts copying at index 1 and gives {5,6}.
            if (difference > 0)
            {
                DateHelper.CopyBlock(data, 0, result, difference, data.Length);
            }
            else
            {
                DateHelper.CopyBlock(data, -difference, result, 0, result.Length);
            }
            return result;
        }

        public static string ExportKey(DataRecord record, bool includePrivate)
        {
            if (record == null)
            {
                return StringDecoder2.Decode(857408695, '\b', 8);
            }
            // A ComputeResult of 1 takes the RSA path and 2 the DSA path. A null record, any other
            // result, or a null parameter value returns a fixed decoded string instead of key
            // text.
            if (record.ComputeResult() == 1)
            {
                object rsaParameters = ExportValue(record);
                if (rsaParameters == null)
                {
                    return StringDecoder2.Decode(857408696, '.', 7);
                }
                return ExportRsaXml((RSAParameters)rsaParameters, includePrivate);
            }
            if (record.ComputeResult() == 2)
            {
                object dsaParameters = ExportNode(record);
                if (dsaParameters == null)
                {
                    return StringDecoder2.Decode(857408697, '\'', 6);
                }
                return ExportDsaXml((DSAParameters)dsaParameters, includePrivate);
            }
            return StringDecoder2.Decode(857408697, 'ß', 6);
        }

        public static string ExportRsaXml(RSAParameters parameters, bool includePrivate)
        {
            TextBuilder builder = new TextBuilder();
            // The parameters arrive by value, so padding only changes this method's copy and
            // leaves the caller's struct alone.
            PadRsaParameters(ref parameters);
            builder.Append(Hasher.GetString(447553993, 5, 10));
            // Modulus and Exponent are always written; the private fields follow only when
            // includePrivate is true.
            AppendElement(builder, DsaKeyPair.DecodeString(10, 115044369, 6), parameters.Modulus);
            AppendElement(builder, ErrorText.GetText(null, 4, 1757172742), parameters.Exponent);
            if (includePrivate)
            {
                AppendElement(builder, ChainBase.GetString(null, 3, 1432106625, 4), parameters.P);
                AppendElement(builder, ArrayFactory.GetString(null, 294266124, 5), parameters.Q);
                AppendElement(builder, ResourceLookup.GetString(1359355968, null, null, 6), parameters.DP);
                AppendElement(builder, DataHelper.GetString(1L, 7, 1907216805), parameters.DQ);
                AppendElement(builder, StringDecoder.Decode(typeof(ResourceAnchor), 195683391, 1, 0), parameters.InverseQ);
                AppendElement(builder, StringDecoder2.Decode(857410936, '6', 1), parameters.D);
            }
            builder.Append(StringDecoder2.Decode(857410940, 'Î', 1));
            return (string)builder.GetText();
        }

        public static string ExportDsaXml(DSAParameters parameters, bool includePrivate)
        {
            // J is written but not padded. X is written only for private export.
            PadDsaParameters(ref parameters);
            TextBuilder builder = new TextBuilder();
            builder.Append(ErrorText.GetText(null, 5, 1757172752));
            AppendElement(builder, ChainBase.GetString(null, 0, 1432106626, 13), parameters.P);
            AppendElement(builder, ArrayFactory.GetString(null, 294266127, 6), parameters.Q);
            AppendElement(builder, StringDecoder2.Decode(857408046, 'o', 6), parameters.G);
            AppendElement(builder, Hasher.GetString(447554009, 5, 0), parameters.Y);
            AppendElement(builder, ChainBase.GetString(null, 1, 1432106631, 9), parameters.J);
            if (includePrivate)
            {
                AppendElement(builder, ResourceLookup.GetString(1359355972, null, null, 7), parameters.X);
            }
            builder.Append(ResourceLookup.GetString(1359355976, null, null, 7));
            return (string)builder.GetText();
        }

        private static void AppendElement(TextBuilder builder, string name, byte[] value)
        {
            // Null or empty values write nothing, so fields the entries did not supply disappear
            // from the output.
            if (value == null || value.Length <= 0)
            {
                return;
            }
            // Each element is an opening string built around the name, then the value's encoded
            // text from EncodeBase64, then a closing string built around the same name.
            builder.Append(FileHandle.Concat<string, string, string>(ArrayFactory.GetString(null, 294266120, 5), name, StringDecoder2.Decode(857410826, 'þ', 4), 418, 406));
            builder.Append(StringUtil.GetString(StringUtil.EncodeBase64(value, false)));
            builder.Append(FileHandle.Concat<string, string, string>(Hasher.GetString(447554015, 7, 14), name, StringDecoder2.Decode(857410825, 'Â', 7), 919, 931));
        }

        /// <summary>
        /// Passing null through lets missing numbers stay null, which ResizeBytes and AppendElement
        /// both accept.
        /// </summary>
        private static byte[] ToBytes(BigNumber number)
        {
            if (number == null)
            {
                return null;
            }
            return number.ToByteArray();
        }

        public static byte[] ReadFileBytes(string path)
        {
            ByteTableG stream;
            try
            {
                stream = new ByteTableG(path);
            }
            catch (System.IO.IOException)
            {
                // A failure to open the file becomes CodecException 303, with the path in the
                // message.
                string message = FileHandle.Concat<string, string, string>(StringDecoder2.Decode(857410819, '8', 1), path, DataHelper.GetString(12L, 0, 1907219535), 636, 584);
                throw new CodecException(303, message);
            }
            PathChecker file = new PathChecker(path);
            // The buffer size comes from the file's length, which is checked before any bytes are
            // read.
            byte[] buffer = new byte[(int)file.GetLength()];
            int read;
            int offset = 0;
            try
            {
                try
                {
                    // Read may return fewer bytes than asked for, so the loop keeps reading until
                    // the buffer is full or Read returns 0.
                    while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }
                catch (System.IO.IOException)
                {
                    throw new CodecException(305, FileHandle.Concat<string, string, string>(MessageText.GetString(148881735, null, 0, 26), path, DataHelper.GetString(2L, 4, 1907219531), 580, 624));
                }
            }
            finally
            {
                // Closing happens even after a read error, and an IOException from Close is
                // ignored so it cannot replace the earlier exception.
                try
                {
                    stream.Close();
                }
                catch (System.IO.IOException)
                {
                }
            }
            // A stream that ends before filling the buffer raises CodecException 305, the same
            // code used for a read error.
            if (offset < buffer.Length)
            {
                string message = FileHandle.Concat<string, string, string>(ResourceLookup.GetString(1359356031, path, null, 3), path, DataHelper.GetString(13L, 7, 1907219528), 645, 689);
                throw new CodecException(305, message);
            }
            return buffer;
        }

        public static string ComputeHashString(string algorithmName, byte[] data)
        {
            // Null or empty input returns a fixed decoded string without hashing.
            if (data == null || data.Length == 0)
            {
                return StringDecoder2.Decode(857408698, '\u000F', 5);
            }
            // If creating the algorithm or hashing throws, the exception is discarded and this
            // default value is encoded instead.
            Array hash = LineTerminators.Empty;
            try
            {
                object algorithm = HashStage.CreateHashAlgorithm<string>(algorithmName, 'ό', 1003);
                hash = ValueCodec.ComputeHash<HashAlgorithm>(algorithm as HashAlgorithm, data, 'ʒ', 736);
            }
            catch (Exception)
            {
            }
            IEnumerable<char> result = StringUtil.ToText(StringUtil.Encode(8, hash as byte[], 0, (hash as byte[]).Length));
            return result as string;
        }

        protected internal static byte[] UnwrapKeyBytes(byte[] data)
        {
            // The bytes are turned into a string and matched. When the scanner reports IsDone, the
            // value of group 9 is turned back into bytes and normalized; otherwise the input array
            // is returned unchanged.
            object match = Encoder.Match(StringUtil.GetString(data));
            if ((match as MatchScanner).IsDone())
            {
                return NormalizeBytes(StringUtil.GetBytes((match as MatchScanner).GetGroupValue(9)));
            }
            return data;
        }
    }
}
