/*
 * Decodes a line-oriented byte stream into output bytes, checks it against running hashes, and
 * supplies a thin byte-level wrapper over System.IO.Stream. Process reads the source one byte at a
 * time, builds lines, and moves through three states: a header line, an optional second header
 * line, then data lines until a trailer line returns it to the header state. Data lines go to
 * DecodeBlock, which writes each decoded byte and feeds it to a per-part hasher and, when
 * Generation is nonzero, a whole-stream hasher. Trailer lines are checked with CheckEntry, which
 * uses ResolveKey to read a number after a key and compare it with a hasher's GetCount.
 */
using System;
using System.IO;
using System.Security.Permissions;

namespace Codec
{
    #region IPWorksX
    internal sealed partial class Base64Codec : ProtocolClient {
        /// <summary>
        /// Sizes the lookup arrays once per type; counter and alphabetLimit take their lengths, 128
        /// and 256, and the two hex tables hold lower- and upper-case digits in value order.
        /// </summary>
        static Base64Codec()
        {
            DecodeTableA = new char[64];
            DecodeTableB = new char[64];
            decodeTable = new sbyte[128];
            SignedDecodeTableB = new sbyte[256];
            counter = decodeTable.Length;
            alphabetLimit = SignedDecodeTableB.Length;
            EncodeTableA = new char[] {'0','1','2','3','4','5','6','7','8','9','a','b','c','d','e','f'};
            EncodeTableB = new char[] {'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};
        }

        /// <summary>
        /// Returns the number that follows key in text. The value runs from just after key to the
        /// first terminator string, then the second, then the end of text, and is parsed with
        /// ParseHexInt64. A missing key and any parse failure both become ProtocolException with
        /// code 1.
        /// </summary>
        private int ResolveKey(string text, string key) {
            int end, value;
            int index = text.IndexOf(key);
            if (index == -1)
                throw new ProtocolException(1, ExceptionFormatter.Ⴃ(1743226574, 2, 4, 15) + key + FormatTable.Ⴅ(typeof(ႤႣႠ), 732810706, 1, 'ì'));
            try
            {
                // Both terminators are searched from the end of the key, and the first one wins
                // whenever it is found, even if the second occurs sooner.
                end = text.IndexOf(ExceptionFormatter.Ⴃ(1743226474, 6, 7, 14), index + key.Length);
                if (end == -1)
                    end = text.IndexOf(Resources.Ⴓ(1631144061, null, 6), index + key.Length);
                if (end == -1)
                    end = text.Length;
                // The cast keeps only the low 32 bits of the parsed long.
                value = (int)CodecHelper.ParseHexInt64(CodecHelper.SubstringRange(text, index + key.Length, end));
            }
            catch (Exception ex)
            {
                throw new ProtocolException(1, ByteArrayStream.Ⴀ(1654762692, key, 4) + key + FormatTable.Ⴅ(typeof(StreamCodec), 732810707, 0, '±'));
            }
            return value;
        }
        /// <summary>
        /// Throws when the trailer value under key differs from the hasher's GetCount cast to int;
        /// a match returns silently.
        /// </summary>
        private void CheckEntry(string text, string key, Crc32Hasher hasher) {
            if (this.ResolveKey(text, key) != (int)hasher.GetCount())
            {
                throw new ProtocolException(1, ExceptionFormatter.Ⴃ(1743226503, 14, 0, 3));
            }
        }
        /// <summary>
        /// Each byte has 42 subtracted, and an '=' escapes the next byte, which first has 64
        /// subtracted. Example: '=' then 125 gives 125-64-42 = 19; a plain 50 gives 8. An '=' as
        /// the last byte is dropped. Bytes below 42 give negative values, passed as is to Write and
        /// both hashers.
        /// </summary>
        private void DecodeBlock(byte[] line, int length, Crc32Hasher partHash, Crc32Hasher totalHash) {
            for (int i = 0; i < length; i++)
            {
                int value = line[i];
                if (value == '=')
                {
                    if (++i >= length)
                        break;
                    value = line[i] - 64;
                }
                try
                {
                    value -= 42;
                    output.Write(value);
                    partHash.ProcessByte(value);
                    if (totalHash != null) totalHash.ProcessByte(value);
                }
                catch (Exception ex) {
                    // Any failure while writing or hashing is rewrapped, so callers only see
                    // ProtocolException.
                    throw new ProtocolException(ex);}
            }
        }

        /// <summary>
        /// The hashers are created here: partHash covers one part and is replaced at each trailer,
        /// while totalHash spans every part.
        /// </summary>
        internal void Process()
        {
            int current = 0;
            int state = 1;
            byte[] buffer=new byte[4096];
            int length=0;
            string line = null;
            string lastLine = null;
            Crc32Hasher partHash = new Crc32Hasher();
            Crc32Hasher totalHash = null; if (Generation != 0) totalHash = new Crc32Hasher();
            while (true)
            {
                try
                {
                    // Reading one byte at a time lets CR be dropped and LF end a line; only
                    // IOException is rewrapped.
                    current = source.ReadByte();
                    this.ႣႷ();
                } catch (System.IO.IOException ex) {
                    throw new ProtocolException(ex);
                }
                if (current == -1)
                    break;
                if (current == 13)
                    continue;
                if (current != 10)
                {
                    // The buffer doubles when full, so a line longer than 4096 bytes still fits.
                    if (length >= buffer.Length)
                        Array.Resize(ref buffer, buffer.Length * 2);
                    buffer[length++] = (byte)current;
                    continue;
                }
                // Consecutive newlines produce no line and leave the state unchanged.
                if (length == 0)
                    continue;
                line = CodecHelper.DecodeSegmentText(buffer, 0, length);
                switch (state)
                {
                    case 1:
                        {
                            this.ValidateOption(line, ErrorFactory.Ⴅ(1, 1004558118, typeof(TypedValue)));
                            int nameIndex = line.IndexOf(ByteArrayStream.Ⴀ(1654762717, null, 4));
                            // The text six characters past the found marker becomes the name;
                            // without the marker, a fixed default is stored.
                            this.context.Ⴈ = nameIndex == -1 ? Resources.Ⴓ(1631142466, null, 6) : CodecHelper.SubstringFrom(line, nameIndex + 6);
                            if (line.IndexOf(nsoftware.core.GenCertDlg.Ⴈ(988552654, 25, 1)) != -1) state = 2;
                            else state = 3;
                        }
                        break;
                    case 2:
                        this.ValidateOption(line, Resources.Ⴓ(1631143946, null, 6));
                        state = 3;
                        break;
                    case 3:
                        if (!line.StartsWith(ErrorFactory.Ⴅ(7, 1004558219, typeof(Bootstrap))))
                        {
                            // The raw buffer is decoded rather than the decoded string, so every
                            // byte value is kept exactly.
                            this.DecodeBlock(buffer, length, partHash, totalHash);
                        }
                        else
                        {
                            // The per-part check runs only when the trailer carries this marker.
                            // partHash is reset either way, and the trailer is kept for the final
                            // whole-stream check.
                            if (line.IndexOf(nsoftware.core.GenCertDlg.Ⴈ(988552653, 15, 2)) != -1)
                                this.CheckEntry(line, FormatTable.Ⴅ(typeof(ႣႨႼ), 732810702, 8, '\u009B'), partHash);
                            partHash = new Crc32Hasher();
                            lastLine = line;
                            state = 1;
                        }
                        break;
                }
                // Resetting here discards each handled line, so only an unterminated final line
                // survives the loop.
                length = 0;
            }
            // Only bytes after the last newline reach this point; a stream that ends with a
            // newline keeps the trailer line saved above.
            if (length > 0)
                lastLine = CodecHelper.DecodeSegmentText(buffer, 0, length);
            if (Generation == 0)
                return;
            // With Generation 1, a trailer whose total key is missing or unparsable ends decoding
            // without error; the parsed value here is discarded.
            if (Generation == 1)
            {
                try
                {
                    this.ResolveKey(lastLine, ListHandle.ႭႷ(27, 415822515, 0, typeof(NativeInterop)));
                }
                catch (Exception)
                {
                    return;
                }
            }
            // Any other nonzero Generation requires the total check against the last trailer or
            // the unterminated final line.
            this.CheckEntry(lastLine, ListHandle.ႭႷ(4, 415822514, 1, typeof(ႤႣႣ)), totalHash);
        }
        /// <summary>
        /// Forwards percent unchanged, and does nothing when the context member is null.
        /// </summary>
        public void ReportProgress(int percent)
        {
            if (context.ႤႷ == null) return;
            context.ႤႷ.FireProgress(percent);
        }
    }
    #endregion
    //----------------------------
    internal class StreamWrapper
    {
        /// <summary>
        /// Every operation delegates to this stream. The parameterless constructor uses a new
        /// MemoryStream, which lets ToArray return data.
        /// </summary>
        protected internal Stream innerStream;
        internal long position;
        internal int status;
        
        internal StreamWrapper(Stream stream) {
            innerStream = stream;
        }
        internal StreamWrapper() : this(new System.IO.MemoryStream()) {
        }

        /// <summary>
        /// Both conversions map null to null. Converting a Stream always allocates a new wrapper,
        /// so two conversions give distinct wrappers over one stream.
        /// </summary>
        public static implicit operator Stream(StreamWrapper wrapper) {
            return wrapper == null ? null : wrapper.innerStream;
        }
        public static implicit operator StreamWrapper(Stream stream) {
            return stream == null ? null : new StreamWrapper(stream);
        }

        public virtual bool CanRead() {
            return innerStream.CanRead;
        }
        /// <summary>
        /// Returns the bytes left after the current position, masked to 31 bits: length 10 at
        /// position 4 gives 6, and a count above int.MaxValue keeps only its low 31 bits.
        /// </summary>
        public virtual int GetPositionInt() {
            long remaining = innerStream.Length - innerStream.Position;
            unchecked {
                return (int)(remaining & int.MaxValue);
            }
        }
        /// <summary>
        /// Seeks relative to the current position and returns the new absolute position.
        /// </summary>
        public virtual long Seek(long offset) {
            long result=this.innerStream.Seek(offset,System.IO.SeekOrigin.Current);
            return result;
        }
        public virtual int ReadByte() {
            int value;
            value = this.innerStream.ReadByte();
            return value;
        }
        public virtual int ReadBuffer(byte[] buffer) {
            int count = Read(buffer,0,buffer.Length);
            return count;
        }
        public virtual int Read(byte[] buffer, int offset, int count) {
            int read = this.innerStream.Read(buffer, offset, count);
            // End of stream is reported as -1 rather than 0, matching ReadByte.
            return read == 0 ? -1 : read;
        }
        public virtual void Write(string text) {
            this.Write(CodecHelper.StringToBytes(text));
        }
        /// <summary>
        /// The int, long and char overloads write only the low byte, so Write(300) writes 44.
        /// </summary>
        public virtual void Write(int value) {
            this.innerStream.WriteByte((byte)value);
        }
        public virtual void Write(long value) {
            this.innerStream.WriteByte((byte)value);
        }
        public virtual void Write(char value) {
            this.innerStream.WriteByte((byte)value);

        }
        public virtual void Write(byte[] buffer, int offset, int count) {
            this.innerStream.Write(buffer, offset, count);
        }
        public virtual void Write(byte[] buffer) {
            this.Write(buffer,0,buffer.Length);
        }

        public virtual byte[] ToArray() {
            // Returns null unless the wrapped stream is a MemoryStream.
            return ((this.innerStream is System.IO.MemoryStream) ? ((System.IO.MemoryStream)this.innerStream).ToArray() : null);
        }

        public virtual void Flush() {
            // Flush does nothing when the inner stream is null.
            this.innerStream?.Flush();
        }
        public virtual void Close() {
            this.innerStream.Close();
        }
    }
}
