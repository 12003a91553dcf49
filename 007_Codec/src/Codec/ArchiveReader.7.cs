/*
 * Writes two kinds of output from InputStream to OutputStream. ParseHeader picks a keyed hash
 * algorithm from the dot-separated parts of hostName, hashes the whole input and writes the
 * digest, which a later part may shorten. EncodeStream writes a header line, then the input bytes,
 * each shifted by 42 with four result values escaped, cut into lines of about BufferLength bytes,
 * then a trailer. When byteOffset is positive and smaller than the input size, the input is split
 * into numbered parts of byteOffset bytes, each with its own range line, CRC and trailer. Every
 * failure is rethrown as a WrappedException.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed partial class ArchiveReader : SocketClient
    {
        private void ParseHeader()
        {
            try
            {
                // Stays null when no name matches, which leads to the throw below.
                object hash = null;

                string[] parts = (string[])ByteEncoder.Split(hostName, ArgumentErrors.GetString(null, 7, 1955132049, '.'), true);
                // Index of the part that can give a length; the two-part branch moves it to 2, so
                // with exactly two parts the shortening step below is skipped.
                int lengthIndex = 1;

                if (ByteEncoder.TextEquals(PacketSerializer.LookupString('É', 5, 60406969, 3), parts[0]))
                {
                    hash = new KeyedHashOne(keyMaterial);
                }
                else if (ByteEncoder.TextEquals(ResourceLookup.GetString(1476011412, null, 1), parts[0]))
                {
                    hash = new HandleNative(keyMaterial);
                }
                else if (ByteEncoder.TextEquals(ResourceLookup.GetString(1476011411, null, 0), parts[0]))
                {
                    hash = new KeyedHashThree(keyMaterial);
                }
                else if (ByteEncoder.TextEquals(ResourceLoader.DecryptString(1, null, 18, 813307826), parts[0]) && parts.Length == 2)
                {
                    lengthIndex = 2;

                    if (ByteEncoder.TextEquals(ResourceLookup.GetString(1476010762, null, 7), parts[1]))
                    {
                        hash = new KeyedHashFive(keyMaterial);
                    }
                    else if (ByteEncoder.TextEquals(ChunkWriter.GetString(8L, 85629410, 3, 21), parts[1]))
                    {
                        hash = new CounterHelper(keyMaterial);
                    }
                    else if (ByteEncoder.TextEquals(ResourceLookup.GetString(1476010763, null, 0), parts[1]))
                    {
                        hash = new ResourceLookup(keyMaterial);
                    }
                    else if (ByteEncoder.TextEquals(ChunkWriter.GetString(14L, 85629417, 2, 21), parts[1]))
                    {
                        hash = new CodecOptions(keyMaterial);
                    }
                }

                if (hash == null)
                {
                    throw new WrappedException(19, CertManagerBridge.BuildConcatenatedString<string, string, string>(StringHelper.GetString(695702930, 3, 'ª', 7), parts[0], ResourceLookup.GetString(1476011059, null, 0), 189, 143));
                }

                // The cast requires every chosen class to derive from KeyedHashAlgorithm,
                // otherwise an InvalidCastException reaches the catch below.
                byte[] digest = (byte[])BufferedHashProcessor.ComputeHashOf<Stream, HashAlgorithm>((KeyedHashAlgorithm)hash, (Stream)this.InputStream, 555, 522);

                int length = digest.Length;

                // For example, parts ["x", "160"] give 160 / 8 = 20, which is passed with the
                // digest length to ComputeMinimum.
                if (parts.Length > lengthIndex)
                {
                    length = BlockCipherTransform.ComputeMinimum(length, TeaAlgorithm.ParseIntegerValue<string>(parts[lengthIndex], 628, 622) / 8, 486, '\u019C');
                }

                this.OutputStream.WriteRange(digest, 0, length);
            }
            catch (Exception err)
            {
                // Every error, including the no-match throw above, is rewrapped with code 19 and
                // the message text.
                throw new WrappedException(19, WrappedException.GetMessageText(err));
            }
        }

        private string FormatLine(int part, int lineLength, long size, string name)
        {
            TextBuilder builder = new TextBuilder(PacketSerializer.LookupString('\u0093', 8, 60405124, 0));

            // The single-part path passes 0, so the part field appears only in split output.
            if (part > 0)
            {
                builder.Append(StringConverter.ConcatToString<object, object>(PacketSerializer.LookupString('\u0002', 5, 60405111, 2), part, 88, '\u0003'));
            }

            builder.Append(StringConverter.ConcatToString<object, object>(PacketSerializer.LookupString(' ', 5, 60405118, 3), lineLength, 836, '\u031F'));
            builder.Append(StringConverter.ConcatToString<object, object>(ErrorMessages.GetString('ù', 13, 2043366732, 8), size, 474, '\u0181'));

            // The name field is added only when MeasureText reports a positive length.
            if (ParameterKeyImporter.MeasureText<string>(name, '\u034A', 863) > 0)
            {
                builder.Append(StringHelper.GetString(695703137, lineLength, '\u001C', 7) + name);
            }

            return builder.ToText() as string;
        }

        private string FormatPosition(long size, Crc32Algorithm crc)
        {
            string line = StringConverter.ConcatToString<object, object>(ChunkWriter.GetString(size, 85629335, 2, 0), size, 97, ':') as string;

            // fileCrc is null when CrcMode is 0, so the trailer then carries only the size.
            if (crc != null)
            {
                line = CertManagerBridge.BuildConcatenatedString<string, string, string>(line, ErrorMessages.GetString('Ï', 1, 2043366732, 1), ByteEncoder.FormatHex(crc.GetLength(), 4, atLineStart), 950, 900) as string;
            }

            return line;
        }

        private string FormatFields(long part, long size, Crc32Algorithm partCrc, Crc32Algorithm fileCrc)
        {
            // Joined in this order: label, part size, label, part number, label, part CRC as hex.
            // partCrc must not be null, which holds because EncodeStream creates one per part.
            object[] fields = new object[6];
            fields[0] = ChunkWriter.GetString(part, 85629332, 1, 14);
            fields[1] = size;
            fields[2] = PacketSerializer.LookupString('j', 5, 60405111, 28);
            fields[3] = part;
            fields[4] = ArgumentErrors.GetString(null, 0, 1955132050, '\u008B');
            fields[5] = ByteEncoder.FormatHex(partCrc.GetLength(), 4, atLineStart);

            string line = LegacyChunkDecoder.JoinParts(fields, '\u0263', 604) as string;

            // EncodeStream passes fileCrc only for the last part, so the checksum of the whole
            // input appears once.
            if (fileCrc != null)
            {
                line = CertManagerBridge.BuildConcatenatedString<string, string, string>(line, ErrorMessages.GetString('\u009A', 9, 2043366730, 7), ByteEncoder.FormatHex(fileCrc.GetLength(), 4, atLineStart), 1002, 984) as string;
            }

            return line;
        }

        private string FormatRange(long offset, long count)
        {
            object[] fields = new object[4];
            fields[0] = StringHelper.GetString(695703137, 5, '\u0007', 8);
            // The range is 1-based and inclusive: offset 100 with count 50 gives 101 and 150.
            fields[1] = offset + 1L;
            fields[2] = ResourceLookup.GetString(1476010804, null, 5);
            fields[3] = offset + count;

            return LegacyChunkDecoder.JoinParts(fields, '\u0114', 299) as string;
        }

        private void EncodeBlock(long count, Crc32Algorithm partCrc, Crc32Algorithm fileCrc)
        {
            // One extra byte because an escape writes two bytes. Length is below BufferLength
            // before each byte, so it can reach BufferLength + 1.
            byte[] buffer = new byte[this.BufferLength + 1];

            int length = 0;
            while (true)
            {
                int value = InputStream.ReadNext();

                this.CopyChunks();

                // Running out of input before count bytes ends the loop with a plain Exception,
                // which EncodeStream wraps.
                if (value == -1)
                    throw new Exception();

                // Both CRCs take the raw byte before it is shifted.
                partCrc?.ProcessByte(value);
                fileCrc?.ProcessByte(value);

                // Adds 42 modulo 256. For example, 214 becomes 0 and 19 becomes 61, and both are
                // then escaped.
                byte encoded = (byte)(value + 42);

                // The values 0, 10, 13 and 61 are written as 61 followed by the value plus 64, so
                // 0 becomes 61, 64.
                if ((encoded == 0) || (encoded == 10) || (encoded == 13) || (encoded == 61))
                {
                    buffer[length++] = 61;
                    buffer[length++] = (byte)(encoded + 64);
                }
                else
                {
                    buffer[length++] = encoded;
                }

                // A line is flushed once it reaches BufferLength, so lines that end in an escape
                // can be one byte longer.
                if (length >= this.BufferLength)
                {
                    // Send the data
                    OutputStream.WriteRange(buffer, 0, length);
                    OutputStream.WriteBytes(CertManagerBase.LineBreak);
                    // Reset the buffer counter
                    length = 0;
                }

                count--;

                // The test comes after the byte is handled, so at least one byte is read even when
                // count is 0.
                if (count <= 0)
                    break;
            }

            // Flushes the last short line. When the data ends exactly at a flush, no empty line is
            // added.
            if (length > 0)
            {
                // Send the data
                OutputStream.WriteRange(buffer, 0, length);
                OutputStream.WriteBytes(CertManagerBase.LineBreak);
            }
        }

        internal void EncodeStream()
        {
            try
            {
                string trailer;

                long size = InputStream.GetSize();

                // The whole-input CRC is shared across all parts and is only built when CrcMode is
                // nonzero.
                Crc32Algorithm fileCrc = (this.options.CrcMode != 0) ? new Crc32Algorithm() : null;

                // For example, size 250 with byteOffset 100 gives parts of 100, 100 and 50 bytes
                // at offsets 0, 100 and 200.
                if (size > byteOffset && byteOffset > 0)
                {
                    long offset = 0;
                    int part = 1;

                    while (offset < size)
                    {
                        Crc32Algorithm partCrc = new Crc32Algorithm();

                        this.OutputStream.WriteBytes(TextHelper.GetBytes(ContentMessage.CombinePaths<string, string>(this.FormatLine(part, this.BufferLength, size, this.options.FileName), ResourceLookup.GetString(1476011712, null, 1), 377, '\u015E')));

                        // The last part takes whatever remains, so the part sizes always sum to
                        // the total size.
                        long partSize = (offset + byteOffset > size) ? size - offset : byteOffset;

                        this.OutputStream.WriteBytes(TextHelper.GetBytes(ContentMessage.CombinePaths<string, string>(this.FormatRange(offset, partSize), ResourceLookup.GetString(1476011712, null, 1), 847, '\u0368')));

                        this.EncodeBlock(partSize, partCrc, fileCrc);
                        // offset + partSize == size holds only for the last part, so only its
                        // trailer gets fileCrc.
                        trailer = ContentMessage.CombinePaths<string, string>(this.FormatFields(part, partSize, partCrc, offset + partSize == size ? fileCrc : null), ResourceLookup.GetString(1476011713, null, 0), 32, '\u0007') as string;
                        this.OutputStream.WriteBytes(TextHelper.GetBytes(trailer));

                        offset += partSize;
                        part++;
                    }
                }
                else
                {
                    this.OutputStream.WriteBytes(TextHelper.GetBytes(ContentMessage.CombinePaths<string, string>(this.FormatLine(0, this.BufferLength, size, this.options.FileName), ResourceLookup.GetString(1476011717, null, 4), 970, '\u03ED')));

                    // The single-part path keeps no part CRC; EncodeBlock's null-conditional calls
                    // skip it.
                    this.EncodeBlock(size, null, fileCrc);
                    trailer = this.FormatPosition(size, fileCrc);
                    this.OutputStream.WriteBytes(TextHelper.GetBytes(trailer));
                }
            }
            catch (Exception err)
            {
                throw new WrappedException(err);
            }
        }

        private void RequireMatch(string expected, string actual)
        {
            // On a mismatch the message includes the actual text and the error code is 1.
            if (!ControlUtilities.TextMatches<string, string>(expected, actual, 400, '\u01DB'))
            {
                throw new WrappedException(1, CertManagerBridge.BuildConcatenatedString<string, string, string>(HostResolver.DecodeString(typeof(TypeMarker), 1792543393, 0, null), actual, ResourceLoader.DecryptString(8, actual, 29, 813307809), 915, 929));
            }
        }
    }
}
