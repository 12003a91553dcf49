/*
 * Implements one group of the codec's stream conversions, each reading from `this.source` and
 * writing to `output` while calling `UpdateProgress` as data arrives. One method decodes groups of
 * eight 5-bit symbols into bytes. Another escapes bytes outside an allowed set as a lead byte plus
 * two table characters. Three more first gather the whole input in a `BufferWriter` and then
 * convert it in one step. The last writes a header, 45-byte lines of 6-bit characters and a
 * trailer, reusing the instance fields `inputBuffer`, `outputBuffer`, `inputPos` and
 * `outputCount`.
 */
namespace Codec
{
    using System;
    using System.Globalization;

    internal sealed partial class Base64Codec : ProtocolClient
    {
        internal void DecodeBase64Stream()
        {
            sbyte[] numArray = new sbyte[8];
            // The offset selects which 128-entry half of `SignedDecodeTableB` is used; input bytes
            // not below `alphabetLimit / 2` or mapping to a negative entry are skipped, so only
            // alphabet symbols fill a group.
            int index = !GetCheckRevocation() ? 0 : 0x80;
            byte[] buffer = new byte[0x10000];
            int position = 0;
            int count = 0;
            while (true)
            {
                int filled = 0;
                while (filled < 8)
                {
                    if (position >= count)
                    {
                        position = 0;
                        count = this.source.ReadBuffer(buffer);
                    }
                    this.UpdateProgress();
                    // When the source reports no more data the method returns, and a partly filled
                    // group is dropped without output.
                    if (count <= 0)
                    {
                        return;
                    }
                    int num3 = buffer[position++];
                    if ((num3 >= (alphabetLimit / 2)) || (SignedDecodeTableB[num3 + index] < 0))
                    {
                        continue;
                    }
                    numArray[filled++] = SignedDecodeTableB[index + num3];
                }
                int length = 8;
                // Table entries of 99 mark padding, so trailing ones are removed to find how many
                // real 5-bit symbols the group holds.
                while (numArray[length - 1] == 99)
                {
                    length--;
                }
                // Each symbol carries 5 bits, so 2, 4, 5, 7 or 8 symbols give 1 to 5 whole bytes.
                // For example, 4 symbols hold 20 bits, which makes 2 bytes with 4 bits left over.
                // Any other count writes nothing.
                switch (length)
                {
                    case 2:
                        output.Write(((numArray[0] << 3) | (numArray[1] >> 2)) & 0xff);
                        break;

                    case 4:
                        output.Write(((numArray[0] << 3) | (numArray[1] >> 2)) & 0xff);
                        output.Write(((numArray[1] << 6) | (numArray[2] << 1) | (numArray[3] >> 4)) & 0xff);
                        break;

                    case 5:
                        output.Write(((numArray[0] << 3) | (numArray[1] >> 2)) & 0xff);
                        output.Write(((numArray[1] << 6) | (numArray[2] << 1) | (numArray[3] >> 4)) & 0xff);
                        output.Write(((numArray[3] << 4) | (numArray[4] >> 1)) & 0xff);
                        break;

                    case 7:
                        output.Write(((numArray[0] << 3) | (numArray[1] >> 2)) & 0xff);
                        output.Write(((numArray[1] << 6) | (numArray[2] << 1) | (numArray[3] >> 4)) & 0xff);
                        output.Write(((numArray[3] << 4) | (numArray[4] >> 1)) & 0xff);
                        output.Write(((numArray[4] << 7) | (numArray[5] << 2) | (numArray[6] >> 3)) & 0xff);
                        break;

                    case 8:
                        output.Write(((numArray[0] << 3) | (numArray[1] >> 2)) & 0xff);
                        output.Write(((numArray[1] << 6) | (numArray[2] << 1) | (numArray[3] >> 4)) & 0xff);
                        output.Write(((numArray[3] << 4) | (numArray[4] >> 1)) & 0xff);
                        output.Write(((numArray[4] << 7) | (numArray[5] << 2) | (numArray[6] >> 3)) & 0xff);
                        output.Write(((numArray[6] << 5) | (byte) numArray[7]) & 0xff);
                        break;
                }
            }
        }

        internal void EncodeQuotedPrintable()
        {
            // `Logging` chooses which 16-entry table supplies the two characters written for each
            // nibble.
            char[] chArray = this.Logging ? EncodeTableB : EncodeTableA;
            byte[] buffer = new byte[0x1000];
            byte[] buffer2 = new byte[3];
            buffer2[0] = 0x25;
            int count;
            while ((count = this.source.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    byte index = buffer[i];
                    // `ValidTokens` is indexed from 0x20, so only bytes 0x20 to 0x7F can pass
                    // through unchanged, and only if their flag is set.
                    if ((index >= 0x20) && (index < 0x80) && this.ValidTokens[index - 0x20])
                    {
                        output.Write((int) index);
                    }
                    else
                    {
                        // Byte 0xC3 gives high nibble 12 and low nibble 3, so `chArray[12]` and
                        // then `chArray[3]` follow the lead byte.
                        buffer2[1] = (byte) chArray[(index >> 4) & 15];
                        buffer2[2] = (byte) chArray[index & 15];
                        output.Write(buffer2, 0, 3);
                    }
                }
                this.UpdateProgress();
            }
        }

        internal void DecodePercentEncoding()
        {
            BufferWriter collector = new BufferWriter();
            byte[] buffer = new byte[1000];
            int count;
            while (-1 != (count = this.source.ReadBuffer(buffer)))
            {
                this.UpdateProgress();
                collector.Append(buffer, 0, count);
            }
            // The whole input is buffered and decoded to a string before any escape is read, so a
            // sequence split across reads is still recognised.
            string str = CodecHelper.DecodeBytes(collector.ToArray());
            int startIndex = 0;
            while (startIndex < str.Length)
            {
                char num3 = str[startIndex];
                int num2 = num3;
                if (num3 == '%')
                {
                    try
                    {
                        // For "%41", the two hex digits after the percent sign parse to 65, and
                        // the index moves past all three characters. If fewer than two characters
                        // remain, or they are not hex, the exception is swallowed and the percent
                        // sign is written as it is.
                        num2 = int.Parse(str.Substring(startIndex + 1, 2), NumberStyles.HexNumber);
                        startIndex += 2;
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (num3 == '+')
                {
                    // A plus sign becomes a space (0x20).
                    num2 = 0x20;
                }
                output.Write(num2);
                startIndex++;
            }
        }

        internal void EncodeHexStream()
        {
            BufferWriter collector = new BufferWriter();
            byte[] buffer = new byte[1000];
            int count;
            while (-1 != (count = this.source.ReadBuffer(buffer)))
            {
                this.UpdateProgress();
                collector.Append(buffer, 0, count);
            }
            // The full input is turned into a string and then re-encoded with the encoding named
            // by the resource text.
            output.Write(CodecHelper.EncodeWithEncoding(CodecHelper.BytesToString(collector.ToArray()), Labels2.GetString(null, 806255572, 3, null)));
        }

        internal void EncodeBase64Stream()
        {
            BufferWriter collector = new BufferWriter();
            byte[] buffer = new byte[1000];
            int count;
            while (-1 != (count = this.source.ReadBuffer(buffer)))
            {
                this.UpdateProgress();
                collector.Append(buffer, 0, count);
            }
            // `DecodeOrThrow` works on the full collected input under the label from `Labels2`,
            // and its string result is converted back to bytes for output.
            output.Write(CodecHelper.StringToBytes(CodecHelper.DecodeOrThrow(collector.ToArray(), Labels2.GetString(null, 806255573, 2, null))));
        }

        internal void EncodeUuencodeStream()
        {
            string[] header = new string[5];
            // The header is built from resource texts around the host name and `context.FileName`.
            header[0] = ErrorFactory.GetText(3, 1004558164, typeof(ResourceMarker));
            header[1] = hostName;
            header[2] = ExceptionFormatter.GetText(1743226477, 12, 0, 14);
            header[3] = context.FileName;
            header[4] = ExceptionFormatter.GetText(1743225695, 15, 3, 1);
            output.Write(CodecHelper.StringToBytes(string.Concat(header)));
            int count;
            while ((count = this.source.Read(this.inputBuffer, 0, 45)) != -1)
            {
                this.UpdateProgress();
                // Zeroing the two bytes past the data lets a final group of one or two bytes be
                // read as a full triple. With count 4, the second pass reads indexes 4 and 5,
                // which are exactly these zeros.
                this.inputBuffer[count + 1] = 0;
                this.inputBuffer[count] = 0;
                // The first character holds the line's byte count plus 32, so a full 45-byte line
                // starts with 77.
                this.outputBuffer[0] = (byte) (count + 32);
                this.inputPos = 0;
                this.outputCount = 1;
                while (this.inputPos < count)
                {
                    int sextet = this.inputBuffer[this.inputPos] >> 2;
                    // A zero sextet is written as 96 rather than 32, so no space appears in the
                    // output. A full line is 1 + 60 + 2 = 63 bytes.
                    this.outputBuffer[this.outputCount++] = (byte) (sextet == 0 ? 96 : sextet + 32);
                    sextet = ((this.inputBuffer[this.inputPos] & 3) << 4) | ((this.inputBuffer[this.inputPos + 1] & 0xff) >> 4);
                    this.outputBuffer[this.outputCount++] = (byte) (sextet == 0 ? 96 : sextet + 32);
                    sextet = ((this.inputBuffer[this.inputPos + 1] & 15) << 2) | ((this.inputBuffer[this.inputPos + 2] & 0xff) >> 6);
                    this.outputBuffer[this.outputCount++] = (byte) (sextet == 0 ? 96 : sextet + 32);
                    sextet = this.inputBuffer[this.inputPos + 2] & 0x3f;
                    this.outputBuffer[this.outputCount++] = (byte) (sextet == 0 ? 96 : sextet + 32);
                    this.inputPos += 3;
                }
                this.outputBuffer[this.outputCount++] = 13;
                this.outputBuffer[this.outputCount++] = 10;
                output.Write(this.outputBuffer, 0, this.outputCount);
            }
            output.Write(CodecHelper.StringToBytes(Resources.GetText(1631144026, null, 4)));
        }
    }
}
