/*
 * Encodes the input stream as line-wrapped text, or, in ParseArguments, hashes it with a keyed
 * algorithm chosen from options.Name and writes the digest. GetActive reads the input length,
 * writes a header, streams the bytes through WriteBase64 and ends with a trailer from FormatValue
 * or FormatRecord. When options.BytesReceived is positive and below the length, it repeats this
 * for each part, adding the FormatSegmentInfo range line. WriteBase64 updates the CRC objects byte
 * by byte, so a trailer can only be built after that part has been fully encoded.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed partial class Base64Codec : WorkerTask
    {
        /// <summary>
        /// Picks a hash class from the first one or two entries of options.Name, hashes all of
        /// InputStream with it and writes the digest, optionally shortened. Any failure, including
        /// an unknown name, is rethrown as CodedException code 19.
        /// </summary>
        private void ParseArguments()
        {
            try
            {
                object hash = null;
                // Splits options.Name into parts using ByteCopier.Ⴜ. The first part selects the
                // algorithm family, and a later part may hold a bit length.
                string[] parts = (string[])ByteCopier.Ⴜ(options.Name, EnumHelper.Ⴄ(null, 1536491520, null, 7), true);
                // Position in parts where an optional bit length is looked for. It stays 1 for
                // one-word algorithm names.
                int index = 1;
                if (ByteCopier.ႤႣ(NativeStrings.DecodeString(3, 818730305, typeof(ParserFactory)), parts[0]))
                {
                    hash = new ByteTable(options.Payload);
                }
                else if (ByteCopier.ႤႣ(LoginInfo.DecodeString(1162232200, 0, '\''), parts[0]))
                {
                    hash = new ႷႰ(options.Payload);
                }
                else if (ByteCopier.ႤႣ(LoginInfo.DecodeString(1162232195, 1, '\u00B8'), parts[0]))
                {
                    hash = new ႷႳ(options.Payload);
                }
                else if (ByteCopier.ႤႣ(StringDecoder.DecryptString(null, 3, 1527742171), parts[0]) && (parts.Length == 2))
                {
                    // Two-word names take the bit length from parts[2], but this branch requires
                    // exactly two parts. So for these names the truncation check below never
                    // fires.
                    index = 2;
                    if (ByteCopier.ႤႣ(ErrorFormatter.Ⴅ(null, 915544244, 7), parts[1]))
                    {
                        hash = new CipherConfigurator(options.Payload);
                    }
                    else if (ByteCopier.ႤႣ(EnumHelper.Ⴄ(null, 1536491549, null, 6), parts[1]))
                    {
                        hash = new ErrorText(options.Payload);
                    }
                    else if (ByteCopier.ႤႣ(StringDecoder.DecryptString(null, 0, 1527742146), parts[1]))
                    {
                        hash = new ႷႨ(options.Payload);
                    }
                    else if (ByteCopier.ႤႣ(TripleDesTransform.DecodeString(null, 424075777, 8, typeof(ContextLayout)), parts[1]))
                    {
                        hash = new ႷႭ(options.Payload);
                    }
                }
                // The cast needs every chosen class to derive from KeyedHashAlgorithm. A null
                // result means no name matched, and the error message includes parts[0].
                if (((KeyedHashAlgorithm)hash == null))
                {
                    throw new CodedException(19, XteaEncryptor3.JoinStrings<string, string, string>(TripleDesTransform.DecodeString(null, 424075783, 4, typeof(WorkerTask)), parts[0], LoginInfo.DecodeString(1162232004, 3, '\u00E9'), '\u0232', 620));
                }
                // The digest covers the whole remaining InputStream, so the stream must not have
                // been read before this call.
                byte[] digest = (byte[])StateMachineHelpers.ComputeHashBytes<HashAlgorithm, Stream>((KeyedHashAlgorithm)hash, (Stream)InputStream, '\u037F', '\u0326');
                int length = digest.Length;
                if ((parts.Length > index))
                {
                    // The requested length is in bits and converted to bytes, but it is never
                    // allowed above the digest size. For example, a 32-byte digest with "128"
                    // gives min(32, 16), so 16 bytes are written.
                    length = StateMachineHelpers.MinimumOf(length, ValueConverter.ParseInt<string>(parts[index], 1016, '\u03CB') / 8, '\u0251', '\u0259');
                }
                output.WriteBytesRange(digest, 0, length);
            }
            catch (Exception ex)
            {
                // This also wraps the CodedException thrown above, an IndexOutOfRange from an
                // empty parts array and parse errors, all as code 19.
                throw new CodedException(19, CodedException.FormatMessage(ex));
            }
        }

        /// <summary>
        /// Builds the header line. The part number is added only when part is above 0, which is how
        /// single-part output omits it. The name is added only when it has a nonzero length.
        /// </summary>
        private string FormatMessage(int part, int lineLength, long size, string name)
        {
            TextBuilder builder = new TextBuilder(EnumHelper.Ⴄ(null, 1536491543, null, 6));
            if ((part > 0))
            {
                builder.AppendText(NetworkInterop.ConcatPair<object, object>(EnumHelper.Ⴄ(null, 1536491754, null, 1), (object)part, '_', 'j'));
            }
            builder.AppendText(NetworkInterop.ConcatPair<object, object>(EnumHelper.Ⴄ(name, 1536491744, null, 4), (object)lineLength, '\u00CC', '\u00F9'));
            builder.AppendText(NetworkInterop.ConcatPair<object, object>(ErrorFormatter.Ⴅ(null, 915544253, 4), (object)size, '\u00B5', '\u0080'));
            if ((TextFileWriter.MeasureLength<string>(name, 790, 843) > 0))
            {
                builder.AppendText((StringTables.DecodeString(14L, 1978553348, 15, 0) + name));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Trailer for single-part output. It always carries the size, and it carries the CRC text
        /// from ByteCopier.ႰႨ only when a CRC was kept.
        /// </summary>
        private string FormatValue(long size, Crc32 crc)
        {
            string text = NetworkInterop.ConcatPair<object, object>(StringDecoder.DecryptString(null, 3, 1527742159), (object)size, '\u02C2', '\u02F7') as string;
            if ((crc != null))
            {
                text = XteaEncryptor3.JoinStrings<string, string, string>(text, ErrorFormatter.Ⴅ(null, 915544130, 2), ByteCopier.ႰႨ(crc.GetLength(), 4, flushOnWrite), '\u02F5', 683) as string;
            }
            return text;
        }

        /// <summary>
        /// Writes a 1-based inclusive byte range. For example, offset 100 and size 100 give the
        /// first value 101 and the last value 200.
        /// </summary>
        private string FormatSegmentInfo(long offset, long size)
        {
            object[] values = new object[] { StringTables.DecodeString(offset, 1978553361, 5, 2), (offset + 1L), CertificateSaveDialog.Ⴅ(31, 1902178625, 7), (offset + size) };
            return nsoftware.ZenviRio.EditUser.ႷႼ(values, '\u0139', '\u0177') as string;
        }

        /// <summary>
        /// Trailer for one part. partCrc must be non-null. totalCrc is added only when the caller
        /// passes it, which happens on the last part.
        /// </summary>
        private string FormatRecord(long part, long size, Crc32 partCrc, Crc32 totalCrc)
        {
            object[] values = new object[] { StringDecoder.DecryptString(null, 3, 1527742159), size, EnumHelper.Ⴄ(null, 1536491755, null, 0), part, LoginInfo.DecodeString(1162233734, 7, '\0'), ByteCopier.ႰႨ(partCrc.GetLength(), 4, flushOnWrite) };
            string text = nsoftware.ZenviRio.EditUser.ႷႼ(values, '\u0093', '\u00DD') as string;
            if ((totalCrc != null))
            {
                text = XteaEncryptor3.JoinStrings<string, string, string>(text, ErrorFormatter.Ⴅ(null, 915544136, 8), ByteCopier.ႰႨ(totalCrc.GetLength(), 4, flushOnWrite), '\u0231', 623) as string;
            }
            return text;
        }

        /// <summary>
        /// Encodes exactly count bytes by adding 42 modulo 256 to each byte. Bytes that become 0,
        /// 10, 13 or 61 are written as 61 followed by the value plus 64. A line is emitted once
        /// options.Timeout bytes have been collected.
        /// </summary>
        private void WriteBase64(long count, Crc32 partCrc, Crc32 totalCrc)
        {
            // Before each write, used is below options.Timeout, and one input byte adds at most
            // two. So the line never exceeds Timeout+1 bytes. For example, with Timeout 128 and
            // used at 127, an escape fills positions 127 and 128.
            byte[] line = new byte[(options.Timeout + 1)];
            int used = 0;
            while ((count > 0L))
            {
                int value = InputStream.ReadByte();
                this.WriteWithProgress();
                // Running out of input before count bytes is an error. GetActive's catch turns it
                // into a CodedException.
                if ((value == -1))
                {
                    throw new Exception();
                }
                if ((partCrc != null))
                {
                    partCrc.Update(value);
                }
                if ((totalCrc != null))
                {
                    totalCrc.Update(value);
                }
                // The byte cast wraps the sum. For example, 214 + 42 = 256 stores 0, which the
                // next check then escapes.
                byte encoded = ((byte)((value + 42)));
                if ((encoded == 0) || (encoded == 10) || (encoded == 13) || (encoded == 61))
                {
                    line[used++] = 61;
                    // For example, input 19 gives 61. It is written as 61 and then 125.
                    line[used++] = ((byte)((encoded + 64)));
                }
                else
                {
                    line[used++] = encoded;
                }
                if ((used >= options.Timeout))
                {
                    output.WriteBytesRange(line, 0, used);
                    output.WriteBytes(TextBufferBase.newLineBytes);
                    used = 0;
                }
                count--;
            }
            if ((used > 0))
            {
                output.WriteBytesRange(line, 0, used);
            }
            // A final newline is always written, even when count is 0 or the last line was just
            // flushed.
            output.WriteBytes(TextBufferBase.newLineBytes);
        }

        internal void GetActive()
        {
            try
            {
                long length = InputStream.ReadLength();
                // A running CRC over the whole input is kept only when Retries is nonzero.
                // Otherwise trailers omit it.
                Crc32 totalCrc = (Retries != 0) ? new Crc32() : null;
                // Output is split only when a positive part size is set and the input is strictly
                // larger. An input equal to the part size stays single-part.
                if (((options.BytesReceived > 0L) && (length > options.BytesReceived)))
                {
                    long offset = 0L;
                    // Parts are numbered from 1. For example, length 250 with part size 100 gives
                    // sizes 100, 100 and 50 at offsets 0, 100 and 200.
                    for (int part = 1; offset < length; part = (part + 1))
                    {
                        Crc32 partCrc = new Crc32();
                        output.WriteBytes(ConfigStore.ႠႰ(CipherEncryptor2.ConcatStrings<string, string>(this.FormatMessage(part, options.Timeout, length, cachedName), LoginInfo.DecodeString(1162233269, 7, '\u0018'), '\u00B4', '\u00F0')));
                        long size;
                        if (((offset + options.BytesReceived) <= length))
                        {
                            size = options.BytesReceived;
                        }
                        else
                        {
                            size = (length - offset);
                        }
                        output.WriteBytes(ConfigStore.ႠႰ(CipherEncryptor2.ConcatStrings<string, string>(this.FormatSegmentInfo(offset, size), LoginInfo.DecodeString(1162233267, 1, 'z'), '\u03D7', '\u0393')));
                        this.WriteBase64(size, partCrc, totalCrc);
                        // The total CRC is attached only when this part reaches the end of the
                        // input. Before that it is still accumulating.
                        string trailer = CipherEncryptor2.ConcatStrings<string, string>(this.FormatRecord(part, size, partCrc, (offset + size == length) ? totalCrc : null), LoginInfo.DecodeString(1162233274, 8, '\u00A0'), '\u021C', '\u0258') as string;
                        output.WriteBytes(ConfigStore.ႠႰ(trailer));
                        offset += size;
                    }
                }
                else
                {
                    output.WriteBytes(ConfigStore.ႠႰ(CipherEncryptor2.ConcatStrings<string, string>(this.FormatMessage(0, options.Timeout, length, cachedName), LoginInfo.DecodeString(1162233265, 3, '\u00FC'), '\u0131', '\u0175')));
                    // Single-part output keeps no per-part CRC, only the optional total.
                    this.WriteBase64(length, null, totalCrc);
                    string trailer = this.FormatValue(length, totalCrc);
                    output.WriteBytes(ConfigStore.ႠႰ(trailer));
                }
            }
            catch (Exception ex)
            {
                throw new CodedException(ex);
            }
        }

        /// <summary>
        /// Returns quietly when CipherConfigurator.Ⴓ accepts value for name. Otherwise it throws
        /// CodedException code 1, with a message that contains name.
        /// </summary>
        private void ValidateArguments(string value, string name)
        {
            if ((CipherConfigurator.Ⴓ<string, string>(value, name, 10, '\0')))
            {
                return;
            }
            throw new CodedException(1, XteaEncryptor3.JoinStrings<string, string, string>(NativeStrings.DecodeString(2, 818729769, typeof(StreamBuffer)), name, ErrorText.Ⴃ(null, 5, '/', 1841367911), '\u0329', 887));
        }
    }
}
