/*
 * Turns byte streams into Base64 or Base32 text, and Base64 text back into bytes, working from the
 * instance's InputStream to its OutputStream. Each entry point (EncodeFinal, EncodeChunk,
 * DecodeSkippingInvalid, DecodeStrict, EncodeBase32) picks flag values and hands the streams to a
 * loop. The loop takes fixed-size groups through input.ႠႤ and passes each result unit to
 * output.ႠႷ. The om field, set through SetInsertLineBreaks, is read by both Base64 encode entry
 * points, so it must be set before they run.
 */
#pragma warning disable 1591

namespace Ciphers
{
    internal sealed partial class Base64TableBuilder : ThreadWorker
    {
        public bool GetInsertLineBreaks()
        {
            return om;
        }
        public void SetInsertLineBreaks(bool value)
        {
            om = value;
        }
        /// <summary>
        /// Passes pad false and safe true, so values 62 and 63 become '-' and '_'. There is no '='
        /// padding, and no line breaks whatever om holds.
        /// </summary>
        internal void EncodeFinal()
        {
            this.EncodeInPlace(InputStream, OutputStream, om, false, true);
        }
        /// <summary>
        /// Passes pad true and safe false: the table oi alone maps all 64 values, short final
        /// groups get '=' padding, and om decides line breaks.
        /// </summary>
        internal void EncodeChunk()
        {
            this.EncodeInPlace(InputStream, OutputStream, om, true, false);
        }
        /**
         * encodeToChar Method
         */
        private static char EncodeToChar(int value, bool safe)
        {
            // Only in safe mode are 62 and 63 remapped; every caller masks values to 0..63, so the
            // oi index stays in range.
            if(safe)
            {
                if(value == 62)
                    return '-';
                if(value == 63)
                    return '_';
            }
            return oi[value];
        }
        /**
           EncodeInPlace
         */
        private void EncodeInPlace(ByteStream input, ByteStream output, bool lineBreaks, bool pad, bool safe)
        {
            // One group of up to three bytes yields up to four sextets; lineLength counts
            // characters on the current line for the break rule below.
            byte[] buffer = new byte[3];
            int lineLength = 0;
            while (true)
            {
                int length = input.ႠႤ(buffer);
                // CopyChunks runs only when this method works on the instance's own streams, which
                // every caller in this class passes.
                if(input == InputStream && output == OutputStream)
                    this.CopyChunks();
                // The returned count decides the group: -1 ends the loop, 1 and 2 are short groups
                // whose missing low bits are zero, and 3 is a full group; other counts emit
                // nothing.
                switch(length)
                {
                    case -1:
                        return;
                    case 1:
                        // Example: byte 77 gives 77>>2 = 19 and (77<<4)&48 = 16, followed by '=='
                        // when padding applies.
                        output.ႠႷ(EncodeToChar(buffer[0] >> 2 & 63, safe));
                        output.ႠႷ(EncodeToChar(buffer[0] << 4 & 48, safe));
                        if(pad && !safe)
                        {
                            output.ႠႷ('=');
                            output.ႠႷ('=');
                        }
                        break;
                    case 2:
                        output.ႠႷ(EncodeToChar(buffer[0] >> 2 & 63, safe));
                        output.ႠႷ(EncodeToChar((buffer[0] << 4 & 48) + (buffer[1] >> 4 & 15), safe));
                        output.ႠႷ(EncodeToChar(buffer[1] << 2 & 60, safe));
                        if(pad && !safe)
                        {
                            output.ႠႷ('=');
                        }
                        break;
                    case 3:
                        // Example: bytes 77, 97, 110 split into 19, 16+6 = 22, 4+1 = 5 and 110&63
                        // = 46.
                        output.ႠႷ(EncodeToChar(buffer[0] >> 2 & 63, safe));
                        output.ႠႷ(EncodeToChar((buffer[0] << 4 & 48) + (buffer[1] >> 4 & 15), safe));
                        output.ႠႷ(EncodeToChar((buffer[1] << 2 & 60) + (buffer[2] >> 6 & 3), safe));
                        output.ႠႷ(EncodeToChar(buffer[2] & 63, safe));
                        break;
                    default:
                        break;
                }
                // Each pass adds four to the line count; when it equals os.ib, a CR LF pair from
                // WriterBase is written and the count restarts. Safe output never gets breaks.
                if(lineBreaks && !safe)
                {
                    lineLength += 4;
                    if(lineLength == os.ib)
                    {
                        output.ႠႷ(WriterBase.CarriageReturn);
                        output.ႠႷ(WriterBase.LineFeed);
                        lineLength = 0;
                    }
                }
            }
        }
        internal void DecodeSkippingInvalid()
        {
            this.DecodeToPipe(InputStream, OutputStream, true);
        }
        internal void DecodeStrict()
        {
            this.DecodeToPipe(InputStream, OutputStream, false);
        }
        /**
         * DecodeToPipe
         */
        private void DecodeToPipe(ByteStream input, ByteStream output, bool safe)
        {
            // block collects four sextets. buffer holds a 65536-byte slab that is refilled only
            // when position reaches length, so one input call can serve many groups.
            sbyte[] block = new sbyte[4];
            byte[] buffer = new byte[65536];
            int position = 0, length = 0;
            while (true)
            {
                int count = 0;
                while (count < 4)
                {
                    if(position >= length)
                    {
                        position = 0;
                        length = input.ႠႤ(buffer);
                    }
                    if(input == InputStream && output == OutputStream)
                        this.CopyChunks();
                    // A count of zero or less stops filling this group early, leaving count below
                    // four.
                    if(length <= 0)
                        break;
                    int value = buffer[position++];
                    // The check against ႭႥ keeps the ok index in bounds, and negative ok entries
                    // mark bytes that have no table value.
                    if(value < ႭႥ && ok[value] >= 0)
                    {
                        block[count++] = ok[value];
                        continue;
                    }
                    // In safe mode '-' (45) and '_' (95) map to 62 and 63, mirroring EncodeToChar.
                    if(safe && value == 45)
                    {
                        block[count++] = 62;
                        continue;
                    }
                    if(safe && value == 95)
                    {
                        block[count++] = 63;
                        continue;
                    }
                    // When GetSecureFlag is false, any other byte is skipped. When it is true,
                    // only CR, LF, space and tab are skipped, and anything else throws
                    // DecodeException.
                    if(!this.GetSecureFlag() || value == 13 || value == 10 || value == 32 || value == 9)
                        continue;
                    throw new DecodeException(26, Sha224Algorithm.DecodeStringWithKey(3L, 8, 882165594, 15));
                }
                // A partial group is dropped when safe is false or the group is empty. In safe
                // mode it is filled with 99, so the count below can find the missing positions.
                if(count < 4)
                {
                    if(!safe || count <= 0)
                        return;
                    while(count < 4)
                        block[count++] = 99;
                }
                int result;
                // The number of output bytes follows from where the 99 fill starts: a real fourth
                // sextet gives 3, a real third gives 2, and otherwise 1.
                if(block[3] != 99)
                    result = 3;
                else if(block[2] != 99)
                    result = 2;
                else
                    result = 1;
                switch(result)
                {
                    case 1:
                        output.ႠႷ(((block[0] << 2 | block[1] >> 4) & 255));
                        break;
                    case 2:
                        // Example: sextets 16, 20, 8 plus fill 99 give result 2, emitting
                        // (64|1)&255 = 65 and (320|2)&255 = 66.
                        output.ႠႷ(((block[0] << 2 | block[1] >> 4) & 255));
                        output.ႠႷ(((block[1] << 4 | block[2] >> 2) & 255));
                        break;
                    case 3:
                        output.ႠႷ(((block[0] << 2 | block[1] >> 4) & 255));
                        output.ႠႷ(((block[1] << 4 | block[2] >> 2) & 255));
                        output.ႠႷ(((block[2] << 6 | block[3]) & 255));
                        break;
                    default:
                        break;
                }
                // A negative count ends decoding only after the bytes of the last group have been
                // emitted.
                if(length < 0)
                    return;
            }
        }
        internal void EncodeBase32()
        {
            // Base32 takes five bytes at a time and produces eight characters, with '=' filling
            // out the eight for short groups.
            byte[] buffer = new byte[5];
            int length;
            // When UpdateTimestamp returns true, offset moves every lookup to indices 32 to 63 of
            // oj instead of 0 to 31. Each index is masked to 0..31 before it is added.
            int offset = UpdateTimestamp()?32:0;
            while (true)
            {
                length = InputStream.ႠႤ(buffer);
                // Unlike the Base64 loops, this calls CopyChunks on every pass with no stream
                // check.
                this.CopyChunks();
                // Counts 1 to 4 emit 2, 4, 5 and 7 characters plus 6, 4, 3 and 1 '='; count 5
                // emits all eight; -1 returns.
                switch(length)
                {
                    case -1:
                        return;
                    case 1:
                        // Example: byte 255 gives (255>>3)&31 = 31 and (255<<2)&28 = 28, then six
                        // '='.
                        OutputStream.ႠႷ(oj[(buffer[0] >> 3 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[0] << 2 & 28) + offset]);
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        break;
                    case 2:
                        OutputStream.ႠႷ(oj[(buffer[0] >> 3 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[0] << 2 & 28) + (buffer[1] >> 6 & 3) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] >> 1 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] << 4 & 16) + offset]);
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        break;
                    case 3:
                        OutputStream.ႠႷ(oj[(buffer[0] >> 3 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[0] << 2 & 28) + (buffer[1] >> 6 & 3) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] >> 1 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] << 4 & 16) + (buffer[2] >> 4 & 15) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[2] << 1 & 30) + offset]);
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        OutputStream.ႠႷ('=');
                        break;
                    case 4:
                        OutputStream.ႠႷ(oj[(buffer[0] >> 3 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[0] << 2 & 28) + (buffer[1] >> 6 & 3) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] >> 1 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] << 4 & 16) + (buffer[2] >> 4 & 15) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[2] << 1 & 30) + (buffer[3] >> 7 & 1) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[3] >> 2 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[3] << 3 & 24) + offset]);
                        OutputStream.ႠႷ('=');
                        break;
                    case 5:
                        OutputStream.ႠႷ(oj[(buffer[0] >> 3 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[0] << 2 & 28) + (buffer[1] >> 6 & 3) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] >> 1 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[1] << 4 & 16) + (buffer[2] >> 4 & 15) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[2] << 1 & 30) + (buffer[3] >> 7 & 1) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[3] >> 2 & 31) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[3] << 3 & 24) + (buffer[4] >> 5 & 7) + offset]);
                        OutputStream.ႠႷ(oj[(buffer[4] & 31) + offset]);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
