/*
 * Converts between plain text and a UTF-7 style form, in which runs of non-direct characters are
 * written as base64 of their UTF-16 big-endian bytes between a start marker and '-'. EncodeString
 * restores characters from that form, and DecodeString produces it. Each takes a string, or reads
 * InputStream when the string is null, in which case the output goes to output rather than to the
 * returned result. TransformBytes wraps one pending run and clears its buffer for reuse. When
 * isClosed2 is set, '&' replaces '+' as the marker and ',' stands for '/'.
 */
namespace Codec
{
    internal sealed partial class Base64Codec : WorkerTask
    {
        internal string EncodeString(string value)
        {
            // marks[0] opens a base64 run and marks[1] closes it; these are the ASCII codes of '+'
            // and '-'.
            byte[] marks = new byte[2] { 43, 45 };
            if (isClosed2)
            {
                marks[0] = 38;
            }
            TextBuilder result = new TextBuilder();
            ByteBuffer pending = new ByteBuffer();
            bool inShift = false;
            StreamBuffer decoded = new StreamBuffer();
            StreamWrapper source = InputStream;
            bool toStream = true;
            if (value != null)
            {
                toStream = false;
                source = new ByteStream(StringOps.ႷႥ(value));
            }
            if (toStream)
            {
                WriteWithProgress();
            }
            int read;
            // After the input ends, the loop goes on only while a run is open and holds data. An
            // open run with nothing pending just ends.
            while ((read = source.ReadByte()) >= 0 || (inShift && pending.GetLength() != 0))
            {
                // Input that ends inside a run closes it as '-' would, so the run is still decoded.
                if (read < 0)
                {
                    read = marks[1];
                }
                // Only the low seven bits of each input byte are kept.
                byte current = (byte)(read & 127);
                if (!inShift && current == marks[0])
                {
                    inShift = true;
                    pending.Reset();
                    continue;
                }
                if (inShift && current == marks[1])
                {
                    inShift = false;
                    // A marker followed at once by '-' leaves pending empty and stands for the
                    // marker character itself, so "+-" yields '+'.
                    if (pending.GetLength() != 0)
                    {
                        // Base64 decoding needs groups of four, so the run is padded with '='. For
                        // example, "AGEAYg" becomes "AGEAYg==", which decodes to bytes 00 61 00
                        // 62.
                        while (pending.GetLength() % 4 != 0)
                        {
                            pending.AppendInt32(61);
                        }
                        StreamWrapper chunk = new ByteStream(pending.ToArray());
                        decoded.Reset();
                        DecodeStream(chunk, decoded, false);
                        byte[] bytes = decoded.ToArray2();
                        TextBuilder chars = new TextBuilder();
                        // Each pair of decoded bytes forms one UTF-16 code unit, high byte first,
                        // so 00 61 00 62 gives "ab".
                        for (int i = 0; i < bytes.Length; i += 2)
                        {
                            chars.AppendChar((char)(((bytes[i] & 255) << 8) | (bytes[i + 1] & 255)));
                        }
                        if (toStream)
                        {
                            output.WriteBytes(StringOps.ႷႥ(chars.ToString()));
                        }
                        else
                        {
                            result.AppendText(chars.ToString());
                        }
                    }
                    else if (toStream)
                    {
                        output.WriteInt32((int)marks[0]);
                    }
                    else
                    {
                        result.AppendChar((char)(marks[0] & 255));
                    }
                    continue;
                }
                if (inShift)
                {
                    // In the isClosed2 form ',' replaces '/' inside a run, so it is mapped back
                    // before decoding.
                    if (isClosed2 && current == 44)
                    {
                        current = 47;
                    }
                    pending.AppendInt32(current);
                }
                else if (toStream)
                {
                    output.WriteInt32((int)current);
                }
                else
                {
                    result.AppendChar((char)(current & 255));
                }
            }
            return result.ToString();
        }

        internal string DecodeString(string value)
        {
            ByteBuffer raw = new ByteBuffer();
            ByteBuffer result = new ByteBuffer();
            string text;
            bool toStream;
            if (value != null)
            {
                text = value;
                toStream = false;
            }
            else
            {
                // With no string given, all of InputStream is read in 1000-byte chunks and
                // converted to text in one piece before encoding starts.
                byte[] chunk = new byte[1000];
                int count;
                while ((count = InputStream.ReadInto(chunk)) != -1)
                {
                    WriteWithProgress();
                    raw.Append(chunk, 0, count);
                }
                text = ConfigStore.ႠႷ(raw.ToArray()) as string;
                toStream = true;
            }
            if (text != null)
            {
                byte[] marks = new byte[2] { 43, 45 };
                if (isClosed2)
                {
                    marks[0] = 38;
                }
                byte[] pair = new byte[2];
                ByteBuffer pending = new ByteBuffer();
                for (int i = 0; i < TextFileWriter.MeasureLength<string>(text, 1007, 946); i++)
                {
                    // Each character is split into a high and a low byte. Any character with a
                    // non-zero high byte goes into the pending run.
                    pair[0] = (byte)(SlotPair.ReadChar<string>(text, i, 'Ĺ', 'Ď') >> 8);
                    pair[1] = (byte)SlotPair.ReadChar<string>(text, i, '\u0099', '®');
                    if (pair[0] != 0)
                    {
                        pending.AppendBytes(pair);
                        continue;
                    }
                    // A literal marker character flushes any pending run and is then written as
                    // the marker followed by '-', which the reverse direction turns back into the
                    // marker.
                    if (pair[1] == marks[0])
                    {
                        if (toStream)
                        {
                            output.WriteBytes(TransformBytes(pending, marks));
                            output.WriteBytes(marks);
                        }
                        else
                        {
                            result.AppendBytes(TransformBytes(pending, marks));
                            result.AppendBytes(marks);
                        }
                        continue;
                    }
                    byte c = pair[1];
                    bool direct;
                    // With isClosed2, every printable ASCII character except the marker passes as
                    // is. Otherwise only letters, digits, space, tab, CR, LF and ' ( ) , - . / : ?
                    // pass directly.
                    if (isClosed2)
                    {
                        direct = c >= 32 && c <= 126;
                    }
                    else
                    {
                        direct = (c >= 39 && c <= 41) || (c >= 44 && c <= 58) || c == 63
                            || (c >= 65 && c <= 90) || (c >= 97 && c <= 122)
                            || c == 32 || c == 9 || c == 13 || c == 10;
                    }
                    // Other characters are buffered as two bytes, high byte first, so consecutive
                    // ones share one base64 run; 'é' adds 00 E9.
                    if (!direct)
                    {
                        pending.AppendBytes(pair);
                    }
                    else if (toStream)
                    {
                        // A direct character ends any pending run, and the run's marked form is
                        // written before the character.
                        output.WriteBytes(TransformBytes(pending, marks));
                        output.WriteInt32((int)c);
                    }
                    else
                    {
                        result.AppendBytes(TransformBytes(pending, marks));
                        result.AppendInt32((ushort)(c & 255));
                    }
                }
                // A run still pending at the end of the text is flushed here.
                if (toStream)
                {
                    output.WriteBytes(TransformBytes(pending, marks));
                }
                else
                {
                    result.AppendBytes(TransformBytes(pending, marks));
                }
            }
            return result.DecodeText();
        }

        private byte[] TransformBytes(ByteBuffer buffer, byte[] marks)
        {
            // An empty run yields no bytes, so no markers appear between two direct characters.
            if (buffer == null || buffer.GetLength() <= 0)
            {
                return TextBufferBase.emptyBytes;
            }
            StreamWrapper source = new ByteStream(buffer.ToArray());
            StreamBuffer target = new StreamBuffer();
            target.WriteInt32((int)marks[0]);
            // The result is the marker, then the base64 of the buffered bytes, then '-'.
            EncodeStream(source, target, false, false, false);
            target.WriteInt32((int)marks[1]);
            byte[] encoded = target.ToArray2();
            // Every '/' becomes ','; the markers '&' and '-' are unaffected.
            if (isClosed2)
            {
                for (int i = 0; i < encoded.Length; i++)
                {
                    if (encoded[i] == 47)
                    {
                        encoded[i] = 44;
                    }
                }
            }
            // Clearing the buffer lets callers keep appending to the same pending buffer without
            // writing a run twice.
            buffer.Reset();
            return encoded;
        }
    }
}
