/*
 * Runs several byte-stream transforms over InputStream, writing the results to OutputStream and
 * calling CopyChunks alongside the reads. Base32 decoding, percent encoding and uuencoding work
 * chunk by chunk. URL-escape decoding and the two whole-buffer encoders first gather all input
 * into a ByteStream. Base32 decoding depends on the shared decodeTable and percent encoding on
 * PrintableTable. Uuencoding keeps its working state in the InputBuffer, OutputBuffer, InputOffset
 * and OutputLength fields.
 */
using System;

namespace Codec
{
    internal sealed partial class ArchiveReader
    {
        internal void DecodeBase32()
        {
            sbyte[] group = new sbyte[8];
            // IsReady picks which half of decodeTable maps symbols: offset 128 uses the upper 128
            // entries and 0 the lower.
            int tableOffset = IsReady() ? 128 : 0;
            byte[] buffer = new byte[65536];
            int position = 0;
            int count = 0;
            while (true)
            {
                int filled = 0;
                while (filled < 8)
                {
                    // When the buffer is used up it is refilled. A count of zero or less ends
                    // decoding, and any partly filled group is dropped without output.
                    if (position >= count)
                    {
                        position = 0;
                        count = InputStream.ႥႷ(buffer);
                        CopyChunks();
                        if (count <= 0)
                        {
                            return;
                        }
                    }
                    int value = buffer[position++];
                    // Bytes at or beyond half the table length, or mapped to a negative entry, are
                    // skipped without counting toward the eight symbols of a group.
                    if (value >= decodeTableLength / 2 || decodeTable[value + tableOffset] < 0)
                    {
                        continue;
                    }
                    group[filled++] = decodeTable[tableOffset + value];
                }

                int length = 8;
                // Trailing entries equal to 99 mark padding, so they are trimmed and the remaining
                // length decides how many bytes are emitted.
                while (group[length - 1] == 99)
                {
                    length--;
                }

                // Each symbol carries 5 bits, so 8 symbols give 40 bits, which is 5 bytes. Lengths
                // 2 and 3 yield 1 byte, 4 yields 2, 5 yields 3 and 7 yields 4. Example: group[0]=1
                // and group[1]=4 give (1<<3 | 4>>2) & 255 = 9.
                switch (length)
                {
                    case 2:
                    case 3:
                        // The & 255 drops the bits that the left shifts push above the low byte.
                        OutputStream.ႥႤ((group[0] << 3 | group[1] >> 2) & 255);
                        break;
                    case 4:
                        OutputStream.ႥႤ((group[0] << 3 | group[1] >> 2) & 255);
                        OutputStream.ႥႤ((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
                        break;
                    case 5:
                        OutputStream.ႥႤ((group[0] << 3 | group[1] >> 2) & 255);
                        OutputStream.ႥႤ((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
                        OutputStream.ႥႤ((group[3] << 4 | group[4] >> 1) & 255);
                        break;
                    case 7:
                        OutputStream.ႥႤ((group[0] << 3 | group[1] >> 2) & 255);
                        OutputStream.ႥႤ((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
                        OutputStream.ႥႤ((group[3] << 4 | group[4] >> 1) & 255);
                        OutputStream.ႥႤ((group[4] << 7 | group[5] << 2 | group[6] >> 3) & 255);
                        break;
                    case 8:
                        OutputStream.ႥႤ((group[0] << 3 | group[1] >> 2) & 255);
                        OutputStream.ႥႤ((group[1] << 6 | group[2] << 1 | group[3] >> 4) & 255);
                        OutputStream.ႥႤ((group[3] << 4 | group[4] >> 1) & 255);
                        OutputStream.ႥႤ((group[4] << 7 | group[5] << 2 | group[6] >> 3) & 255);
                        OutputStream.ႥႤ((group[6] << 5 | (byte)group[7]) & 255);
                        break;
                }
            }
        }

        internal void WritePercentEncoded()
        {
            // atLineStart chooses which character table supplies the two escape digits.
            char[] hexDigits = atLineStart ? alternateAlphabet : delimiterChars;
            byte[] buffer = new byte[4096];
            byte[] escape = new byte[3];
            escape[0] = 37;
            int count;
            while ((count = InputStream.Ⴅ(buffer, 0, buffer.Length)) > 0)
            {
                for (int index = 0; index < count; index++)
                {
                    byte value = buffer[index];
                    // Only bytes from 32 to 127 whose PrintableTable entry is set pass through
                    // unchanged; the table index is offset by 32 because it starts at the space
                    // character.
                    if (value >= 32 && value < 128 && PrintableTable[value - 32])
                    {
                        OutputStream.ႥႤ((int)value);
                    }
                    else
                    {
                        // The high and low nibbles index the digit table, so byte 0x0A becomes '%'
                        // followed by hexDigits[0] and hexDigits[10].
                        escape[1] = (byte)hexDigits[value >> 4 & 15];
                        escape[2] = (byte)hexDigits[value & 15];
                        OutputStream.Ⴗ(escape, 0, 3);
                    }
                }
                CopyChunks();
            }
        }

        internal void DecodeUrlEscapes()
        {
            ByteStream collected = new ByteStream();
            byte[] buffer = new byte[1000];
            int count;
            while ((count = InputStream.ႥႷ(buffer)) != -1)
            {
                CopyChunks();
                collected.WriteSegment(buffer, 0, count);
            }

            // Escapes are resolved on the decoded text, not on raw bytes, so the whole input must
            // be collected first.
            string text = ByteEncoder.ႰႠ(collected.ToArray());
            int index = 0;
            while (index < text.Length)
            {
                char current = CharAccess.Ⴐ<string>(text, index, 616, 'ɣ');
                int value = current;
                if (current == '%')
                {
                    try
                    {
                        // The two characters after '%' are parsed as hex, and index advances past
                        // them. If the conversion throws, value stays '%', index is not advanced,
                        // and the following characters are written literally.
                        value = nsoftware.ZenviRio.User.Ⴃ<string>(nsoftware.core.LoadCertificateForm.Ⴓ<string>(text, index + 1, 2, 477, 491), System.Globalization.NumberStyles.HexNumber, 337, 303);
                        index += 2;
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (current == '+')
                {
                    // '+' becomes a space (32).
                    value = 32;
                }
                OutputStream.ႥႤ(value);
                index++;
            }
        }

        internal void EncodeBase64Stream()
        {
            ByteStream collected = new ByteStream();
            byte[] buffer = new byte[1000];
            int count;
            while ((count = InputStream.ႥႷ(buffer)) != -1)
            {
                CopyChunks();
                collected.WriteSegment(buffer, 0, count);
            }
            // The entire input is held in memory before anything is written.
            OutputStream.ႥႤ(ByteEncoder.ႨႤ(ByteEncoder.ႤႼ(collected.ToArray()), ResourceLoader.DecryptString(0, null, 30, 813307782)));
        }

        internal void EncodeHexStream()
        {
            ByteStream collected = new ByteStream();
            byte[] buffer = new byte[1000];
            int count;
            while ((count = InputStream.ႥႷ(buffer)) != -1)
            {
                CopyChunks();
                collected.WriteSegment(buffer, 0, count);
            }
            // As above, output is produced only once the whole input has been collected.
            OutputStream.ႥႤ(ByteEncoder.ႰႤ(ByteEncoder.ႭႼ(collected.ToArray(), ResourceLoader.DecryptString(5, null, 6, 813307779))));
        }

        internal void UuEncode()
        {
            string[] header = new string[5];
            header[0] = ResourceLoader.DecryptString(6, null, 19, 813307893);
            header[1] = fileName;
            header[2] = ChunkWriter.Ⴃ(2L, 85629127, 7, 13);
            header[3] = this.options.Ⴓ;
            header[4] = ResourceLookup.Ⴀ(1476011714, null, 3);
            // The header is joined from five parts, with fileName as the second.
            OutputStream.ႥႤ(ByteEncoder.ႰႤ(ValueCodec.JoinStrings(header, 514, 'ɰ')));

            int count;
            // A uuencoded line holds at most 45 input bytes.
            while ((count = InputStream.Ⴅ(InputBuffer, 0, 45)) != -1)
            {
                CopyChunks();
                // Zeroing the two bytes past count lets a final partial group of one or two bytes
                // read zeros for the missing bytes.
                InputBuffer[count] = 0;
                InputBuffer[count + 1] = 0;
                // The line-length character is count + 32, so a full 45-byte line starts with 77
                // ('M').
                OutputBuffer[0] = (byte)(count + 32);
                InputOffset = 0;
                OutputLength = 1;
                while (InputOffset < count)
                {
                    int value = InputBuffer[InputOffset] >> 2;
                    // Each 6-bit value is offset by 32, but 0 maps to 96 instead of 32. Example:
                    // "Cat" (0x43 0x61 0x74) yields 16, 54, 5 and 52, which are written as "0V%T".
                    OutputBuffer[OutputLength++] = (byte)(value == 0 ? 96 : value + 32);
                    value = (InputBuffer[InputOffset] & 3) << 4 | (InputBuffer[InputOffset + 1] & 255) >> 4;
                    OutputBuffer[OutputLength++] = (byte)(value == 0 ? 96 : value + 32);
                    value = (InputBuffer[InputOffset + 1] & 15) << 2 | (InputBuffer[InputOffset + 2] & 255) >> 6;
                    OutputBuffer[OutputLength++] = (byte)(value == 0 ? 96 : value + 32);
                    value = InputBuffer[InputOffset + 2] & 63;
                    OutputBuffer[OutputLength++] = (byte)(value == 0 ? 96 : value + 32);
                    InputOffset += 3;
                }
                // Every encoded line ends with CR LF.
                OutputBuffer[OutputLength++] = 13;
                OutputBuffer[OutputLength++] = 10;
                OutputStream.Ⴗ(OutputBuffer, 0, OutputLength);
            }
            // A trailer string is written once the loop ends.
            OutputStream.ႥႤ(ByteEncoder.ႰႤ(ArrayHelper.Ⴀ(1387975274, 30, 8)));
        }
    }
}
