/*
 * Writes log output to a file and, when maxSize is positive, rolls over to a new file once the
 * current one holds that many bytes. The constructor stores the name template in state.Label and
 * opens the first file. Each write adds to state.Offset. Reaching maxSize calls Open again with
 * the template, which closes the current Inner writer, resets the offset and builds the next
 * numbered name from fileIndex. Single values go through Write(int), and byte arrays go through
 * the checked chunking overload.
 */
using System;
using System.IO;


namespace Ciphers
{
    internal sealed class FileLogWriter : BaseWriter
    {
        /// <summary>
        /// Current underlying writer, replaced on each call to Open.
        /// </summary>
        internal BaseWriter Inner;
        private bool overwrite;
        private long maxSize;
        private int fileIndex;
        /// <summary>
        /// Offset counts bytes written to the current file, and Label keeps the unexpanded name
        /// template so each rollover starts from it.
        /// </summary>
        private Hash384Algorithm.StateEntry state;

        public FileLogWriter(string fileName, long maxSize, bool overwrite)
        {
            state = new Hash384Algorithm.StateEntry();
            Inner = null;
            this.overwrite = false;
            state.Offset = 0;
            fileIndex = 0;
            this.maxSize = maxSize;
            state.Label = fileName;
            this.overwrite = overwrite;
            // The first file opens here, so a name clash with overwrite off, or an I/O failure,
            // surfaces from the constructor as DecodeException.
            Open(fileName);
        }

        private void Open(string fileName)
        {
            try
            {
                Inner?.Close();
            }
            catch (System.IO.IOException)
            {
                throw new DecodeException(304, StringDecoder2.DecodeString(0, 0, 711960930) + fileName + ErrorFormatter.Ⴄ(1038539671, null, null, 0));
            }

            // Reset before the name is built, so the byte budget restarts for each new file.
            state.Offset = 0;
            if (maxSize > 0 && fileName.IndexOf(GenericWriter.Ⴐ('Ü', 1302886844, 5)) > 0)
            {
                int start = fileName.IndexOf(GenericWriter.Ⴐ('a', 1302886843, 2));
                int width = 0;
                // Counts the run of '?' characters beginning at start, and that run sets the width
                // of the file-number slot.
                for (int i = start; i < fileName.Length && fileName[i] == '?'; i++)
                {
                    width++;
                }

                string number = string.Concat(ErrorFormatter.Ⴄ(1038540408, null, null, 6), fileIndex);
                // Left-pads the number until it fills the slot, while a number already longer than
                // the slot is kept whole.
                while (width > number.Length)
                {
                    number = StringDecoder.DecryptString(1856254815, 1L, 2, null) + number;
                }

                fileName = fileName.Substring(0, start) + number + fileName.Substring(start + width);
                // Advanced after use, so the first numbered file gets index 0 and the next
                // rollover gets 1.
                fileIndex++;
            }

            bool exists = new FileProbe(fileName).HasFile();
            // With overwrite off, an existing file stops the open instead of being replaced.
            if (!overwrite && exists)
            {
                throw new DecodeException(8, Sha224Algorithm.DecodeString(4, 668917053, null, null) + fileName + SecureChannel.LookupString(262693897, 4, '\u0016', typeof(ConnectionInfo)));
            }

            try
            {
                Inner = new DisposableStreamAdapter(new FileWriteStream(fileName));
            }
            catch (System.IO.IOException)
            {
                throw new DecodeException(3, Sha224Algorithm.DecodeString(5, 668917029, null, null) + fileName + ErrorFormatter.Ⴄ(1038539668, null, null, 3));
            }
        }

        public override void Write(string e)
        {
            // Each character becomes one ASCII byte before the checked array write.
            this.Write(System.Text.Encoding.ASCII.GetBytes(e));
        }

        public override void Write(long e)
        {
            // Only the low 32 bits of the value reach Write(int).
            this.Write((int)e);
        }

        public override void Write(char e)
        {
            // hack..always 8bit
            this.Write((int)e);
        }

        public override void Write(byte[] e)
        {
            Write(e, 0, e.Length);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new System.NullReferenceException();
            }

            if (offset < 0)
            {
                throw new System.Exception();
            }

            if (offset > buffer.Length)
            {
                throw new System.Exception();
            }

            if (count < 0)
            {
                throw new System.Exception();
            }

            if (offset + count > buffer.Length)
            {
                throw new System.Exception();
            }

            if (offset + count < 0)
            {
                throw new System.Exception();
            }

            if (count == 0)
            {
                return;
            }

            while (count > 0)
            {
                int toWrite = count;
                if (maxSize > 0)
                {
                    // Caps the chunk at the room left in the current file: with maxSize 100,
                    // Offset 90 and count 25, this writes 10 bytes, rolls over, then writes the
                    // remaining 15 to the next file.
                    toWrite = (int)Math.Min(count, maxSize - state.Offset);
                }

                Inner.Write(buffer, offset, toWrite);

                offset += toWrite;
                count -= toWrite;
                state.Offset += toWrite;

                // Rollover happens as soon as the limit is reached, so the next write starts in a
                // fresh file.
                if (maxSize > 0 && state.Offset >= maxSize)
                {
                    Open(state.Label);
                }
            }
        }

        public override void Flush()
        {
            Inner.Flush();
        }

        public override void Close()
        {
            Inner.Close();
        }

        public override void Write(int e)
        {
            // write a single byte out.

            if (maxSize > 0)
            {
                // Rolls over before writing so the byte lands in a file with room, and since Open
                // resets Offset to 0 the loop ends after one pass.
                while (state.Offset >= maxSize)
                {
                    Open(state.Label);
                }
            }

            // write..
            try
            {
                Inner.Write(e);
            }
            catch (System.IO.IOException)
            {
                throw new DecodeException(3, Sha224Algorithm.DecodeString(6, 668917030, null, null) + state.Label + ErrorFormatter.Ⴄ(1038539666, null, null, 5));
            }

            state.Offset += 1;
        }

        public int GetCount()
        {
            // Returns how many numbered names have been generated, which stays 0 when maxSize is
            // not positive.
            return fileIndex;
        }

        internal sealed class FileState
        {
            internal uint[] Data;
        }
    }
}
