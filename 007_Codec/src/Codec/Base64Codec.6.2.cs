/*
 * Writes the source stream to the output in a byte-shifted, escaped text encoding framed by header
 * and trailer lines, and separately computes a keyed hash of the same stream. ProcessAll reads the
 * total byte count from the source and sends it either as one part or as consecutive parts of
 * context.PartSize bytes. For each part it writes a header line from BuildHeader, an optional
 * range line from FormatRange, the encoded body from WriteBase64 and a trailer from FormatValue or
 * FormatChunk. The Crc32Hasher objects are fed byte by byte inside WriteBase64 and only read
 * afterwards by the trailer builders, so the body must be written before its trailer. Port sets
 * the encoded line length.
 */
namespace Codec
{
    using System;
    using System.Security.Cryptography;

    internal sealed partial class Base64Codec : ProtocolClient
    {
        /// <summary>
        /// Hashes the whole source with a keyed hash chosen from context.Algorithm and writes the
        /// digest, possibly truncated, to output.
        /// </summary>
        private void ValidateArguments()
        {
            try
            {
                HashAlgorithm hashAlgorithm = null;
                // The algorithm string is split into tokens: the first names the hash, and the
                // token after the one naming it, if any, is a bit length.
                string[] array = CodecHelper.SplitOrdered(context.Algorithm, nsoftware.core.GenCertDlg.GetString(988552625, 27, 2), true);
                int index = 1;
                if (CodecHelper.EqualsIgnoreCase(nsoftware.core.GenCertDlg.GetString(988551786, 29, 4), array[0]))
                {
                    hashAlgorithm = new DataTypeTen(context.Key);
                }
                else if (CodecHelper.EqualsIgnoreCase(ByteArrayStream.GetString(1654762349, null, 3), array[0]))
                {
                    hashAlgorithm = new KeyedHashVariant2(context.Key);
                }
                else if (CodecHelper.EqualsIgnoreCase(ExceptionFormatter.GetString(1743224898, 15, 2, 2), array[0]))
                {
                    hashAlgorithm = new KeyedHashVariant3(context.Key);
                }
                else if (CodecHelper.EqualsIgnoreCase(Config.GetString(1542654251, null, 8, typeof(BufferedStream)), array[0]) && array.Length == 2)
                {
                    index = 2;
                    if (CodecHelper.EqualsIgnoreCase(ListHandle.GetString(6, 415822663, 7, typeof(CallbackRegistry.ValidateCallback)), array[1]))
                    {
                        hashAlgorithm = new Config(context.Key);
                    }
                    else if (CodecHelper.EqualsIgnoreCase(nsoftware.core.GenCertDlg.GetString(988552634, 3, 5), array[1]))
                    {
                        hashAlgorithm = new DataTypeEight(context.Key);
                    }
                    else if (CodecHelper.EqualsIgnoreCase(Config.GetString(1542654240, null, 5, typeof(ExtendedCodec)), array[1]))
                    {
                        hashAlgorithm = new KeyedHashVariant5(context.Key);
                    }
                    else if (CodecHelper.EqualsIgnoreCase(nsoftware.ZenviRio.UIBinder.GetString(1397093310, typeof(CodecState), 4), array[1]))
                    {
                        hashAlgorithm = new KeyedHashVariant7(context.Key);
                    }
                }
                // An unmatched name leaves hashAlgorithm null, so this cast also yields null and
                // the error below names array[0].
                KeyedHashAlgorithm keyedHashAlgorithm = hashAlgorithm as KeyedHashAlgorithm;
                if (keyedHashAlgorithm == null)
                {
                    throw new ProtocolException(19, MessageFormatter.Concat<string, string, string>(nsoftware.ZenviRio.UIBinder.GetString(1397092929, typeof(ByteBuffer), 5), array[0], ExceptionFormatter.GetString(1743225111, 4, 4, 3), 275, 'ă'));
                }
                byte[] input = StreamHashing.ComputeHash<System.IO.Stream, HashAlgorithm>(keyedHashAlgorithm, (System.IO.Stream) source, 494, 465);
                int num = input.Length;
                // Example: with a 32-byte digest and a length token of 128, Min(32, 128 / 8)
                // writes 16 bytes.
                if (array.Length > index)
                {
                    num = DataTypeTwo.Min(num, ByteArrayStream.ParseInt<string>(array[index], '\u032A', '\u034E') / 8, 719, 'ʟ');
                }
                output.Write(input, 0, num);
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including the ProtocolException thrown above, is
                // rewrapped as code 19 with a formatted message.
                throw new ProtocolException(19, ProtocolException.FormatMessage(ex));
            }
        }

        /// <summary>
        /// Builds the header line, using a as the part number, b as the line length, c as the total
        /// size and d as the file name.
        /// </summary>
        private string BuildHeader(int a, int b, long c, string d)
        {
            ComparisonHelper builder = new ComparisonHelper(nsoftware.core.GenCertDlg.GetString(988552635, 30, 2));
            // A part number of 0, as ProcessAll passes for single-part output, omits the part
            // field.
            if (a > 0)
            {
                builder.Append(Formatter.Concat<object, object>(nsoftware.core.GenCertDlg.GetString(988552653, 19, 2), a, 'ϴ', '΄'));
            }
            builder.Append(Formatter.Concat<object, object>(nsoftware.core.GenCertDlg.GetString(988552659, 28, 7), b, 'ˡ', 'ʑ'));
            builder.Append(Formatter.Concat<object, object>(ListHandle.GetString(30, 415822514, 8, typeof(CodecEntry)), c, 'Ť', 'Ĕ'));
            // The name field is added only when the helper returns a positive value for d.
            if (SignedDataReader.ComputeHash<string>(d, 473, 432) > 0)
            {
                builder.Append(ByteArrayStream.GetString(1654762717, d, 4) + d);
            }
            return builder.GetText();
        }

        /// <summary>
        /// Builds the single-part trailer with the total size and, when a hasher is given, its CRC.
        /// </summary>
        private string FormatValue(long a, Crc32Hasher b)
        {
            string text = Formatter.Concat<object, object>(Config.GetString(1542654267, null, 4, typeof(PacketReader)), a, 'ɚ', 'Ȫ');
            if (b != null)
            {
                text = MessageFormatter.Concat<string, string, string>(text, ListHandle.GetString(19, 415822512, 3, typeof(SecureStage)), CodecHelper.FormatLongWithFlag(b.GetCount(), 4, Logging), 372, 'Ť');
            }
            return text;
        }

        /// <summary>
        /// Builds a one-based inclusive byte range from a zero-based offset a and length b.
        /// </summary>
        private string FormatRange(long a, long b)
        {
            object[] array = new object[4];
            array[0] = ByteArrayStream.GetString(1654762705, null, 1);
            // Example: offset 1000 and length 1000 give 1001 and 2000.
            array[1] = a + 1;
            array[2] = ExceptionFormatter.GetString(1743226563, 1, 1, 3);
            array[3] = a + b;
            return ErrorFormatter.Concat(array, 1007, 931);
        }

        /// <summary>
        /// Builds a multi-part trailer with size b, part number a and the part CRC from c, adding
        /// the whole-file CRC from d only when d is non-null.
        /// </summary>
        private string FormatChunk(long a, long b, Crc32Hasher c, Crc32Hasher d)
        {
            object[] array = new object[6];
            array[0] = Config.GetString(1542654268, null, 3, typeof(ByteBuffer));
            array[1] = b;
            array[2] = nsoftware.core.GenCertDlg.GetString(988552651, 5, 4);
            array[3] = a;
            array[4] = FormatTable.GetString(typeof(PageSession), 732810691, 5, '»');
            array[5] = CodecHelper.FormatLongWithFlag(c.GetCount(), 4, Logging);
            string text = ErrorFormatter.Concat(array, 443, 503);
            if (d != null)
            {
                text = MessageFormatter.Concat<string, string, string>(text, ListHandle.GetString(29, 415822515, 0, typeof(SystemHelpers)), CodecHelper.FormatLongWithFlag(d.GetCount(), 4, Logging), 380, 'Ŭ');
            }
            return text;
        }

        /// <summary>
        /// Encodes a bytes from source, feeding every raw byte to both hashers before encoding.
        /// </summary>
        private void WriteBase64(long a, Crc32Hasher b, Crc32Hasher c)
        {
            // One extra slot is needed because num is at most Port-1 before a byte is added, and
            // an escaped byte writes two bytes, so the last index can reach Port.
            byte[] array = new byte[Port + 1];
            int num = 0;
            while (a > 0)
            {
                int num2 = source.ReadByte();
                CheckCancel();
                // A stream that ends before a bytes are read throws, and ProcessAll wraps that
                // exception.
                if (num2 == -1)
                {
                    throw new Exception();
                }
                if (b != null)
                {
                    b.ProcessByte(num2);
                }
                if (c != null)
                {
                    c.ProcessByte(num2);
                }
                // The byte is shifted by 42, wrapping modulo 256, so raw byte 214 becomes 0.
                byte b2 = (byte) (num2 + 42);
                // The shifted values 0, 10, 13 and 61 are written as 61 followed by the value plus
                // 64. Example: raw byte 19 shifts to 61 and is emitted as 61, 125.
                if (b2 == 0 || b2 == 10 || b2 == 13 || b2 == 61)
                {
                    array[num++] = 61;
                    array[num++] = (byte) (b2 + 64);
                }
                else
                {
                    array[num++] = b2;
                }
                // A line is flushed with CRLF once it reaches Port bytes, so with an escape it can
                // hold Port+1 bytes.
                if (num >= Port)
                {
                    output.Write(array, 0, num);
                    output.Write(ManagedResource.CrLf);
                    num = 0;
                }
                a--;
            }
            // Flushes a final partial line so the body always ends with CRLF.
            if (num > 0)
            {
                output.Write(array, 0, num);
                output.Write(ManagedResource.CrLf);
            }
        }

        /// <summary>
        /// Writes the full encoded output and wraps any failure in a ProtocolException.
        /// </summary>
        internal void ProcessAll()
        {
            try
            {
                long num = source.GetPositionInt();
                // The whole-file CRC is tracked only when Generation is non-zero.
                Crc32Hasher fileCrc = (Generation != 0) ? new Crc32Hasher() : null;
                // A PartSize of zero or less, or a total that fits in one part, gives single-part
                // output with no range line.
                if (num <= context.PartSize || context.PartSize <= 0)
                {
                    output.Write(TextEncoder.Encode(Formatter2.Concat<string, string>(BuildHeader(0, Port, num, context.FileName), ExceptionFormatter.GetString(1743225692, 14, 0, 15), 624, 562)));
                    WriteBase64(num, null, fileCrc);
                    string strA = FormatValue(num, fileCrc);
                    output.Write(TextEncoder.Encode(strA));
                }
                else
                {
                    long num3 = 0L;
                    int num2 = 1;
                    while (num3 < num)
                    {
                        Crc32Hasher partCrc = new Crc32Hasher();
                        output.Write(TextEncoder.Encode(Formatter2.Concat<string, string>(BuildHeader(num2, Port, num, context.FileName), ExceptionFormatter.GetString(1743225694, 13, 2, 9), 285, 351)));
                        // Every part is PartSize bytes except the last, which takes the remainder.
                        // Example: 2500 bytes with PartSize 1000 give parts of 1000, 1000 and 500.
                        long num5 = (num3 + context.PartSize > num) ? num - num3 : context.PartSize;
                        output.Write(TextEncoder.Encode(Formatter2.Concat<string, string>(FormatRange(num3, num5), ExceptionFormatter.GetString(1743225694, 9, 2, 6), 2, 64)));
                        WriteBase64(num5, partCrc, fileCrc);
                        // The whole-file CRC is passed only for the part whose end reaches the
                        // total, because only then has fileCrc seen every byte.
                        string s = Formatter2.Concat<string, string>(FormatChunk(num2, num5, partCrc, (num3 + num5 == num) ? fileCrc : null), ExceptionFormatter.GetString(1743225684, 6, 8, 4), 712, 650);
                        output.Write(TextEncoder.Encode(s));
                        num3 += num5;
                        num2++;
                    }
                }
            }
            catch (Exception innerException)
            {
                throw new ProtocolException(innerException);
            }
        }

        /// <summary>
        /// Throws a code-1 ProtocolException naming msg when AreEqual reports that oid and msg
        /// differ.
        /// </summary>
        private void ValidateOption(string oid, string msg)
        {
            if (!ItemReader.AreEqual<string, string>(oid, msg, 117, 65))
            {
                throw new ProtocolException(1, MessageFormatter.Concat<string, string, string>(Resources.GetString(1631144040, null, 6), msg, ErrorFactory.GetString(4, 1004558101, typeof(ProcessInfoReader)), 853, 'ͅ'));
            }
        }
    }
}
