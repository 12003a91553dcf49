/*
 * Converts bytes to and from Base64 text between the Input and Output streams. Encoding reads up
 * to three bytes at a time, splits their bits into 6-bit indices and maps each index to a
 * character, with optional padding and line breaks. Decoding gathers four accepted characters into
 * a group and rebuilds up to three bytes from it. Both loops call ProcessChunks after each read
 * when they work on Input and Output directly. The entry methods differ only in the padding,
 * URL-safe and lenient flags they pass.
 */
using System.Text;
using System.Runtime;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Microsoft.Win32;
namespace Codec
{
    internal sealed partial class Base64Codec : ClientBase
    {
        public bool GetFlag()
        {
            bool e;
            e = base.WrapLines;
            return e;
        }

        public void SetFlag(bool e)
        {
            base.WrapLines = e;
        }

        /// <summary>
        /// Passes pad false and urlSafe true, so indices 62 and 63 become '-' and '_', no '=' is
        /// written, and no line breaks are added whatever WrapLines holds.
        /// </summary>
        internal void EncodeFinal()
        {
            this.EncodeStream(this.Input, this.Output, base.WrapLines, false, true);
        }

        internal void EncodeChunk2()
        {
            // Uses the plain table with '=' padding, and breaks lines when WrapLines is set.
            this.EncodeStream(this.Input, this.Output, base.WrapLines, true, false);
        }

        private static char GetEncodeChar(int index, bool urlSafe)
        {
            if (urlSafe)
            {
                if (index == 62)
                {
                    return '-';
                }
                if (index == 63)
                {
                    return '_';
                }
            }
            return encodeTable[index];
        }

        private void EncodeStream(ByteStream source, ByteStream target, bool wrapLines, bool pad, bool urlSafe)
        {
            byte[] block = new byte[3];
            int lineLength = 0;
            // The loop ends only when Read returns a count outside 0 to 3; a read of 0 writes
            // nothing and goes round again.
            while (true)
            {
                int read = source.Read(block);
                if (object.ReferenceEquals(source, this.Input) && object.ReferenceEquals(target, this.Output))
                {
                    this.ProcessChunks();
                }
                switch (read)
                {
                    case 0:
                        break;
                    case 1:
                        // For one leftover byte of 77, 77 >> 2 gives index 19, and (77 << 4) & 48
                        // gives 16, which moves the byte's low two bits to the top of the second
                        // index.
                        target.Write(GetEncodeChar(block[0] >> 2 & 63, urlSafe));
                        target.Write(GetEncodeChar(block[0] << 4 & 48, urlSafe));
                        if (pad && !urlSafe)
                        {
                            target.Write('=');
                            target.Write('=');
                        }
                        break;
                    case 2:
                        target.Write(GetEncodeChar(block[0] >> 2 & 63, urlSafe));
                        target.Write(GetEncodeChar((block[0] << 4 & 48) + (block[1] >> 4 & 15), urlSafe));
                        target.Write(GetEncodeChar(block[1] << 2 & 60, urlSafe));
                        if (pad && !urlSafe)
                        {
                            target.Write('=');
                        }
                        break;
                    case 3:
                        target.Write(GetEncodeChar(block[0] >> 2 & 63, urlSafe));
                        target.Write(GetEncodeChar((block[0] << 4 & 48) + (block[1] >> 4 & 15), urlSafe));
                        target.Write(GetEncodeChar((block[1] << 2 & 60) + (block[2] >> 6 & 3), urlSafe));
                        target.Write(GetEncodeChar(block[2] & 63, urlSafe));
                        break;
                    default:
                        return;
                }
                // lineLength grows by 4 on every pass, partial and empty reads included. A break
                // is written only when it equals Counter exactly, so a Counter of 76 breaks after
                // 19 groups, and a Counter that is not a multiple of 4 never matches.
                if (wrapLines && !urlSafe)
                {
                    lineLength += 4;
                    if (lineLength == this.Counter)
                    {
                        target.Write(LineTerminators.CarriageReturn);
                        target.Write(LineTerminators.LineFeed);
                        lineLength = 0;
                    }
                }
            }
        }

        internal void DecodeLenient()
        {
            this.DecodeStream(this.Input, this.Output, true);
        }

        internal void DecodeStrict()
        {
            this.DecodeStream(this.Input, this.Output, false);
        }

        private void DecodeStream(ByteStream source, ByteStream target, bool lenient)
        {
            sbyte[] group = new sbyte[4];
            byte[] buffer = new byte[65536];
            int position = 0;
            int count = 0;
            int filled = 0;
            while (true)
            {
                while (filled < 4)
                {
                    if (position >= count)
                    {
                        position = 0;
                        count = source.Read(buffer);
                        if (object.ReferenceEquals(source, this.Input) && object.ReferenceEquals(target, this.Output))
                        {
                            this.ProcessChunks();
                        }
                        // At end of input, strict mode returns at once and drops any incomplete
                        // group. Lenient mode fills the empty slots with 99, which no 6-bit index
                        // can equal, so the partial group is still written.
                        if (count <= 0)
                        {
                            if (!lenient || filled <= 0)
                            {
                                return;
                            }
                            while (filled < 4)
                            {
                                group[filled++] = 99;
                            }
                            break;
                        }
                    }
                    // Each value is a byte from 0 to 255, and the decodeLimit check keeps the
                    // decodeTable lookup in range.
                    int value = buffer[position++];
                    if (value < decodeLimit && decodeTable[value] >= 0)
                    {
                        group[filled++] = decodeTable[value];
                    }
                    else if (lenient && value == '-')
                    {
                        group[filled++] = 62;
                    }
                    else if (lenient && value == '_')
                    {
                        group[filled++] = 63;
                    }
                    else if (value != '\r' && value != '\n' && value != ' ' && value != '\t' && this.GetOtherFlag())
                    {
                        throw new CodecException(26, ResourceLookup.GetString(1359359862, null, null, 8));
                    }
                }
                // The first slot holding 99 sets how many bytes are written. Continuing the
                // example, indices 19 and 16 followed by two 99 slots give (19 << 2 | 16 >> 4) &
                // 255 = 77.
                if (group[3] != 99)
                {
                    target.Write((group[0] << 2 | group[1] >> 4) & 255);
                    target.Write((group[1] << 4 | group[2] >> 2) & 255);
                    target.Write((group[2] << 6 | (byte)group[3]) & 255);
                }
                else if (group[2] != 99)
                {
                    target.Write((group[0] << 2 | group[1] >> 4) & 255);
                    target.Write((group[1] << 4 | group[2] >> 2) & 255);
                }
                else
                {
                    target.Write((group[0] << 2 | group[1] >> 4) & 255);
                }
                // The next group fills from slot 0, while position carries on through the current
                // buffer.
                filled = 0;
            }
        }
    }
}
