/*
 * Converts between plain text and a shifted form, in which runs of 16-bit characters travel as
 * block-encoded bytes between an opening byte and a closing byte. Encode reads the shifted form
 * and rebuilds text; Decode takes text and produces the shifted form. Each works on the string
 * argument when one is given, and otherwise on source and output. Decode hands each pending run to
 * EncodeChunk, which wraps the TransformBlocks output in the markers. Encode collects run bytes
 * until the closing byte and passes them to DecodeBlocks. context.ႤႤ changes the opening byte and
 * swaps bytes 44 and 47 inside runs, the same way in both directions.
 */
namespace Codec
{
    #region Usings
    #endregion
    internal sealed partial class Base64Codec : ProtocolClient
    {
        internal string Encode(string e)
        {
            // p[0] opens a run and p[1] closes it; in context.ႤႤ mode the opening byte becomes 38,
            // matching the marker that Decode picks.
            byte[] p = new byte[2] { 43, 45 };
            if (context.ႤႤ) p[0] = 38;
            ComparisonHelper text = new ComparisonHelper();
            BufferWriter pending = new BufferWriter();
            bool shifted = false;
            ByteTable decoded = new ByteTable();
            StreamWrapper input = source;
            // With no string argument, bytes come from source and go to output, and nothing is
            // appended to text.
            bool toStream = true;
            if (e != null)
            {
                toStream = false;
                input = new ByteArrayStream(CodecHelper.StringToBytes(e));
            }
            while (true)
            {
                if (toStream) this.ႣႷ();
                int value = input.ReadByte();
                // Input that ends inside a run closes it as '-' would, so the run is still decoded.
                if (value < 0 && shifted && pending.Length() != 0) value = p[1];
                if (value < 0) break;
                // Only the low 7 bits are kept, so an input byte of 171 is handled as 43, the
                // default opening byte.
                byte current = (byte)(value & 127);
                if (!shifted)
                {
                    if (current == p[0])
                    {
                        shifted = true;
                        pending.GrowBuffer();
                    }
                    else if (toStream)
                    {
                        output.Write((int)current);
                    }
                    else
                    {
                        text.ႨႥ((char)current);
                    }
                }
                else if (current == p[1])
                {
                    shifted = false;
                    // An opening byte followed at once by the closing byte stands for the opening
                    // byte itself, which is how Decode writes that character.
                    if (pending.Length() == 0)
                    {
                        if (toStream) output.Write((int)p[0]);
                        else text.ႨႥ((char)p[0]);
                    }
                    else
                    {
                        // Run bytes are padded with 61 up to a multiple of 4 before DecodeBlocks,
                        // so a 6-byte run gets 2 more bytes and becomes 8.
                        while (pending.Length() % 4 != 0)
                        {
                            pending.AppendInt(61);
                        }
                        ByteArrayStream chunk = new ByteArrayStream(pending.ToArray());
                        decoded.ႳႷ();
                        DecodeBlocks(chunk, decoded, false);
                        byte[] bytes = decoded.ႳႳ();
                        ComparisonHelper chars = new ComparisonHelper();
                        // Decoded bytes are read as big-endian UTF-16 pairs; 0x00 0xE9 gives
                        // U+00E9. A trailing odd byte is ignored.
                        for (int i = 0; i + 1 < bytes.Length; i += 2) chars.ႨႥ((char)((bytes[i] << 8) | bytes[i + 1]));
                        if (toStream)
                        {
                            output.Write(CodecHelper.StringToBytes(chars.ႭႭ()));
                        }
                        else
                        {
                            text.ႨႥ(chars.ႭႭ());
                        }
                    }
                }
                else
                {
                    // In context.ႤႤ mode, byte 44 inside a run is read as 47, undoing the swap
                    // that EncodeChunk makes.
                    if (context.ႤႤ && current == 44) current = 47;
                    pending.AppendInt(current);
                }
            }
            return text.ႭႭ();
        }
        internal string Decode(string e)
        {
            BufferWriter raw = new BufferWriter();
            BufferWriter result = new BufferWriter();
            string text;
            bool toStream;
            if (e == null)
            {
                byte[] buffer = new byte[1000];
                int count;
                // With no string, all of source is gathered first, calling ႣႷ after each read, and
                // kc.ႳႷ then turns it into text; if that yields no string, nothing is converted
                // and the unfilled result is returned.
                while ((count = source.ReadBuffer(buffer)) != -1)
                {
                    this.ႣႷ();
                    raw.Append(buffer, 0, count);
                }
                text = kc.ႳႷ(raw.ToArray()) as string;
                toStream = true;
            }
            else
            {
                text = e;
                toStream = false;
            }
            if (text == null) return result.ToString();
            byte[] marker = new byte[2] { 43, 45 };
            if (context.ႤႤ) marker[0] = 38;
            byte[] pair = new byte[2];
            BufferWriter pending = new BufferWriter();
            for (int index = 0; index < SignedDataReader.ComputeHash<string>(text, 357, 268); index++)
            {
                // Each character value is split into a high byte and a low byte; a nonzero high
                // byte always sends the pair to the pending run.
                pair[0] = (byte)(CharMatcher.Ⴍ<string>(text, index, 1022, 971) >> 8);
                pair[1] = (byte)CharMatcher.Ⴍ<string>(text, index, 877, 856);
                if (pair[0] != 0)
                {
                    pending.AppendBytes(pair);
                    continue;
                }
                byte c = pair[1];
                // The opening byte flushes the pending run and is then written as both marker
                // bytes, which Encode turns back into the single byte.
                if (c == marker[0])
                {
                    if (toStream)
                    {
                        output.Write(EncodeChunk(pending, marker));
                        output.Write(marker);
                    }
                    else
                    {
                        result.AppendBytes(EncodeChunk(pending, marker));
                        result.AppendBytes(marker);
                    }
                    continue;
                }
                bool direct;
                // Outside 32 to 126, only bytes 9, 10 and 13 pass directly; in context.ႤႤ mode
                // every byte from 32 to 126 does, and otherwise only the listed ranges do.
                if (c < 32 || c > 126)
                {
                    direct = c == 9 || c == 13 || c == 10;
                }
                else if (context.ႤႤ)
                {
                    direct = true;
                }
                else
                {
                    direct = c == 32
                        || (c >= 39 && c <= 41)
                        || (c >= 44 && c <= 58)
                        || c == 63
                        || (c >= 65 && c <= 90)
                        || (c >= 97 && c <= 122);
                }
                if (!direct)
                {
                    pending.AppendBytes(pair);
                }
                else if (toStream)
                {
                    // A direct byte flushes any pending run first, which keeps the order: values
                    // 65, 233, 66 give 65, a wrapped run holding 0x00 0xE9, and then 66.
                    output.Write(EncodeChunk(pending, marker));
                    output.Write((int)c);
                }
                else
                {
                    result.AppendBytes(EncodeChunk(pending, marker));
                    result.AppendInt(c);
                }
            }
            // The text can end inside a run, so the remaining pending bytes are flushed here.
            if (toStream)
            {
                output.Write(EncodeChunk(pending, marker));
            }
            else
            {
                result.AppendBytes(EncodeChunk(pending, marker));
            }
            return result.ToString();
        }
        private byte[] EncodeChunk(BufferWriter e, byte[] p)
        {
            // An empty or null run yields ManagedResource.EmptyBytes, so callers can flush at any
            // time without writing bare markers.
            if (e == null || e.Length() <= 0) return ManagedResource.EmptyBytes;
            ByteArrayStream input = new ByteArrayStream(e.ToArray());
            ByteTable encoded = new ByteTable();
            encoded.Write((int)p[0]);
            TransformBlocks(input, encoded, false, false, false);
            encoded.Write((int)p[1]);
            byte[] bytes = encoded.ႳႳ();
            if (context.ႤႤ)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // In context.ႤႤ mode every 47 is written as 44, and Encode maps it back when
                    // reading a run; the marker bytes 38 and 45 are not affected.
                    if (bytes[i] == 47) bytes[i] = 44;
                }
            }
            // GrowBuffer is called on the run once its bytes have been taken, the same call Encode
            // makes when a run opens.
            e.GrowBuffer();
            return bytes;
        }
    }
}
