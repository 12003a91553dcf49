/*
 * Converts between line-based text encodings and raw bytes, using the shared
 * InputStream/OutputStream and InputBuffer/OutputBuffer fields. EncodeStream2 reads lines that
 * start with a length character and hold four-character groups, each group giving three bytes,
 * until a line starts with '`'. EncodeAll writes each input byte either as itself or as '=' plus
 * two alternateAlphabet characters. It calls FlushLine at CRLF input, or once more than 76
 * characters have gathered. FlushLine alternates between the two bufferPool arrays, so text after
 * a split point carries into the next line.
 */
using System;

namespace Codec
{
    internal sealed partial class ArchiveReader : SocketClient
    {
        internal void EncodeStream2()
        {
            // 32767 means no line length has been recorded yet. The first line shorter than that
            // sets lineLength, and a later line shorter than lineLength sets lastLineSeen.
            int lineLength = 32767;
            bool lastLineSeen = false;
            try
            {
                while (InputBuffer[0] != 96)
                {
                    // The first character holds the decoded byte count plus 32; for example, 'M'
                    // (77) gives 45 bytes.
                    int count = InputBuffer[0] - 32;
                    if (count < lineLength)
                    {
                        if (lineLength != 32767)
                        {
                            lastLineSeen = true;
                        }
                        else
                        {
                            lineLength = count;
                        }
                    }
                    InputOffset = 1;
                    OutputLength = 0;
                    while (OutputLength < count)
                    {
                        int first = InputBuffer[InputOffset++];
                        // '`' (96) stands for a zero six-bit value, and any other character has 32
                        // subtracted.
                        first = first == 96 ? 0 : first - 32;
                        int second = InputBuffer[InputOffset++];
                        second = second == 96 ? 0 : second - 32;
                        // Four six-bit values pack into three bytes, so the loop can produce up to
                        // two bytes beyond count, which the Write below leaves out.
                        OutputBuffer[OutputLength++] = (byte)((first << 2) + (second >> 4));
                        int third = InputBuffer[InputOffset++];
                        third = third == 96 ? 0 : third - 32;
                        OutputBuffer[OutputLength++] = (byte)((second << 4) + (third >> 2));
                        int fourth = InputBuffer[InputOffset++];
                        fourth = fourth == 96 ? 0 : fourth - 32;
                        OutputBuffer[OutputLength++] = (byte)((third << 6) + fourth);
                    }
                    OutputStream.Write(OutputBuffer, 0, count);
                    // Skipping an LF or CRLF ending leaves InputOffset at the start of the next
                    // line.
                    if (InputBuffer[InputOffset] == 10)
                    {
                        InputOffset++;
                    }
                    else if (InputBuffer[InputOffset] == 13 && InputBuffer[InputOffset + 1] == 10)
                    {
                        InputOffset += 2;
                    }
                    // The unread tail moves to the front of the 63-byte window, and the read below
                    // fills the InputOffset bytes freed after it.
                    if (InputOffset < 63)
                    {
                        NativeHelpers2.CopyArray(InputBuffer, InputOffset, InputBuffer, 0, 63 - InputOffset);
                    }
                    int read = InputStream.Read(InputBuffer, 63 - InputOffset, InputOffset);
                    this.CopyChunks();
                    // The loop ends after a short line followed by an empty read, or after two
                    // empty reads.
                    if (read <= 0)
                    {
                        if (lastLineSeen)
                        {
                            break;
                        }
                        lastLineSeen = true;
                    }
                }
            }
            catch (System.Exception)
            {
                // Any failure while decoding surfaces as WrappedException code 1.
                throw new WrappedException(1, global::Codec.StringHelper.GetString(695703015, 0, '\u00a8', 8));
            }
        }

        /// <summary>
        /// Returns true for tab and for 32..126 other than '=' (61), which are the bytes EncodeAll
        /// writes as themselves.
        /// </summary>
        private static bool NeedsEscape(int value)
        {
            if (value >= 32 && value <= 60)
            {
                return true;
            }
            if (value >= 62 && value <= 126)
            {
                return true;
            }
            return value == 9;
        }

        private void FlushLine()
        {
            int length = 75;
            // The array in next receives any carried-over text and becomes OutputBuffer at the
            // end.
            activeBuffer = 1 - activeBuffer;
            byte[] next = bufferPool[activeBuffer];
            if (OutputLength > 76)
            {
                // The split falls at the first '=' from index 73, so an escape is not cut, and
                // otherwise at 75. For example, 78 bytes with no '=' there give 75 bytes written
                // plus '=' and CRLF, with 3 bytes carried into next.
                for (int index = 73; index < OutputLength - 2; index++)
                {
                    if (OutputBuffer[index] == 61)
                    {
                        length = index;
                        break;
                    }
                }
                // OutputLength now counts the carried bytes that begin the next line.
                OutputLength -= length;
                NativeHelpers2.CopyArray(OutputBuffer, length, next, 0, OutputLength);
                OutputBuffer[length++] = 61;
            }
            else if (OutputLength <= 0)
            {
                length = 0;
            }
            else
            {
                length = OutputLength;
                OutputLength = 0;
                byte last = OutputBuffer[length - 1];
                // A trailing space or tab before a hard break is rewritten as an escape instead of
                // being left as bare whitespace.
                if (last == 32 || last == 9)
                {
                    OutputBuffer[length - 1] = 61;
                    OutputBuffer[length++] = (byte)alternateAlphabet[last >> 4 & 15];
                    OutputBuffer[length++] = (byte)alternateAlphabet[last & 15];
                }
            }
            // Every flushed line ends with CRLF, an empty one included.
            OutputBuffer[length++] = 13;
            OutputBuffer[length++] = 10;
            OutputStream.Write(OutputBuffer, 0, length);
            OutputBuffer = next;
        }

        internal void EncodeAll()
        {
            int value = InputStream.ReadByte();
            // 10 means lookahead holds no byte; any other value becomes the next input byte before
            // more is read.
            int lookahead = 10;
            OutputLength = 0;
            while (value != -1)
            {
                if (value == 13)
                {
                    lookahead = InputStream.ReadByte();
                    // Input CRLF becomes a hard break. A CR without LF is escaped, and so is a
                    // bare LF, since NeedsEscape returns false for it.
                    if (lookahead == 10)
                    {
                        this.CopyChunks();
                        FlushLine();
                        value = InputStream.ReadByte();
                        this.CopyChunks();
                        continue;
                    }
                }
                if (value != 13 && NeedsEscape(value))
                {
                    OutputBuffer[OutputLength++] = (byte)value;
                }
                else
                {
                    OutputBuffer[OutputLength++] = 61;
                    OutputBuffer[OutputLength++] = (byte)alternateAlphabet[value >> 4 & 15];
                    OutputBuffer[OutputLength++] = (byte)alternateAlphabet[value & 15];
                }
                // More than 76 characters on the line triggers a soft break.
                if (OutputLength > 76)
                {
                    FlushLine();
                }
                if (lookahead != 10)
                {
                    value = lookahead;
                }
                else
                {
                    value = InputStream.ReadByte();
                }
                this.CopyChunks();
                lookahead = 10;
            }
            // The final partial line is written without a trailing CRLF.
            if (OutputLength > 0)
            {
                OutputStream.Write(OutputBuffer, 0, OutputLength);
            }
        }

        internal void Finish()
        {
            this.DecodeHex(false);
        }
    }
}
