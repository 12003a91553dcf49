/*
 * Writes bytes to a file and, when a positive byte limit is set, rolls over to a new file once the
 * current one holds that many bytes. Every write path funnels into Write(byte[], int, int) or
 * WriteByte, which track the Written count and call OpenNext when it reaches the limit. OpenNext
 * closes the current channel, resets the count and opens the next file. When a limit is set, it
 * also builds the next name from the stored pattern and fileIndex. Opening fails with a
 * CodecException when the target exists and overwriting is off.
 */
using System;
using System.IO;
using System.Text;

namespace Codec
{
    internal sealed class LimitedFileStream : ByteChannel
    {
        /// <summary>
        /// Channel that currently receives all writes; OpenNext replaces it on every rollover, so
        /// other code must not keep a reference to it.
        /// </summary>
        internal ByteChannel inner;
        private bool overwrite;
        private string fileName;
        /// <summary>
        /// Bytes allowed per file; zero or less turns off both rollover and the name substitution.
        /// </summary>
        private long limit;
        /// <summary>
        /// Counter placed into the file name; it starts at zero and rises only when a substitution
        /// actually happens.
        /// </summary>
        private int fileIndex;

        /// <exception cref="CodecException"/>
        public LimitedFileStream(string name, long maxBytes, bool replaceExisting)
        {
            inner = null;
            overwrite = false;
            fileName = StringDecoder2.Decode(857408701, '«', 2);
            limit = 0;
            Written = 0;
            fileIndex = 0;
            limit = maxBytes;
            fileName = name;
            overwrite = replaceExisting;
            // The first file is opened here, so construction itself throws when the target exists
            // and replaceExisting is false.
            OpenNext(name);
        }

        /// <exception cref="CodecException"/>
        private void OpenNext(string name)
        {
            try
            {
                // Closing the previous channel before opening the next one keeps only one file
                // handle open; a close failure is reported as code 304 with the file name.
                if (inner != null)
                    inner.Close();
            }
            catch (IOException)
            {
                throw new CodecException(304, FileHandle.Concat<string, string, string>(DsaKeyPair.DecodeString(1, 115044479, 1), name,
                    StringDecoder.Decode(typeof(KeyHeader), 195683669, 18, 7), 1010, 966));
            }
            // The count restarts for each new file, which is what makes the limit a per-file
            // limit.
            Written = 0;
            // The name is changed only when a limit is set and the searched text is found past
            // position zero.
            if (limit > 0 && ListHelper.IndexOf<string, string>(name, StringDecoder2.Decode(857410986, 'J', 3), 'ǆ', 475) > 0)
            {
                int start = ListHelper.IndexOf<string, string>(name, StringDecoder2.Decode(857410986, 'R', 3), 'ʯ', 690);
                int width = 0;
                // Width is the length of the run of consecutive '?' characters starting at the
                // found position.
                for (int index = start; index < DsaKeyPair.ComputeChecksum<string>(name, 327, 'ō') && CachedPage.GetCharAt<string>(name, index, 802, 850) == '?'; ++index)
                    ++width;
                string number = (string)ResourceLookup.Concat<object, object>(StringDecoder2.Decode(857408697, 'Ä', 6), fileIndex, '9', 'X');
                // The formatted index is prefixed repeatedly until the width no longer exceeds the
                // value computed for it, so it can fill the placeholder run.
                while (width > DsaKeyPair.ComputeChecksum<string>(number, 0, '\n'))
                    number = (string)GenericStrings.Concat<string, string>(StringDecoder2.Decode(857409169, '+', 3), number, 'Ϙ', 993);
                // The '?' run is cut out and the padded number is put in its place.
                name = FileHandle.Concat<string, string, string>(StringUtil.Substring(name, 0, start), number, StringUtil.Substring(name, start + width), 878, 858);
                ++fileIndex;
            }
            bool exists = new PathChecker(name).Exists();
            // Existence is checked before opening so an existing file is rejected with code 8
            // rather than overwritten.
            if (!overwrite && exists)
                throw new CodecException(8, FileHandle.Concat<string, string, string>(ArrayFactory.Decode(null, 294265878, 0), name, StringDecoder2.Decode(857410991, '\u0094', 2),
                    10, 62));
            try
            {
                inner = (ByteChannel)(Stream)new PassThroughStream(new FileHandle(name));
            }
            catch (IOException)
            {
                throw new CodecException(3, StringDecoder2.Decode(857411141, 'B', 2) + name + StringDecoder.Decode(typeof(StringDecoder),
                    195683665, 5, 3));
            }
        }

        public override void Write(string text)
        {
            Write(CertificateStore.GetBytes<Encoding, string>(StringUtil.GetEncoding(), text, 488, 437));
        }

        public override void Write(long value)
        {
            WriteByte((int)value);
        }

        public override void Write(char value)
        {
            WriteByte((int)value);
        }

        public override void Write(byte[] buffer)
        {
            Write(buffer, 0, buffer.Length);
        }

        /// <exception cref="CodecException"/>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new NullReferenceException();
            // The last test catches offset plus count overflowing to a negative value.
            if (offset < 0 || offset > buffer.Length || count < 0 || offset + count > buffer.Length || offset + count < 0)
                throw new Exception();
            if (count == 0)
                return;
            while (true)
            {
                // The check sits at the loop top, so a write that ends exactly at the limit still
                // opens the next file before returning.
                if (limit > 0 && Written >= limit)
                    OpenNext(fileName);
                if (count <= 0)
                    return;
                int chunk = count;
                // With a limit, the chunk size comes from the remaining count and the room left in
                // the current file.
                if (limit > 0)
                    chunk = (int)PayloadLoader.CalculateLimit(count, limit - Written, '˦', 664);
                inner.Write(buffer, offset, chunk);
                offset += chunk;
                count -= chunk;
                Written += chunk;
            }
        }

        public override void Flush()
        {
            inner.Flush();
        }

        public override void Close()
        {
            inner.Close();
        }

        /// <exception cref="CodecException"/>
        public override void WriteByte(int value)
        {
            // A single byte rolls over under the same rule as the array path, before it is
            // written.
            if (limit > 0 && Written >= limit)
                OpenNext(fileName);
            try
            {
                inner.WriteByte(value);
            }
            catch (IOException)
            {
                throw new CodecException(3, FileHandle.Concat<string, string, string>(StringDecoder2.Decode(857411139, 'Ð', 4), fileName,
                    StringDecoder.Decode(typeof(ResourceAnchor.Marker), 195683674, 5, 8), 311, 259));
            }
            ++Written;
        }

        public int GetWriteCount()
        {
            // This returns the rollover index, not the number of bytes written.
            return fileIndex;
        }

        static LimitedFileStream()
        {
            StaticInitializer.Initialize();
        }
    }
}
