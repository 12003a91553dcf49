/*
 * Reads bytes from one file, or from a numbered series of files read one after another as a single
 * stream. The file name pattern is kept in label, and each call to Open builds the next name from
 * it and replaces chainedStream. ReadByte and ReadLength call Open again whenever the current file
 * reports a length of zero, so reads move from file to file. When the next file cannot be opened,
 * chainedStream becomes null and reads report end of data.
 */
using System;
using System.Text;
using nsoftware.ZenviRio;

namespace Codec
{
    internal sealed class ResourceStream : StreamWrapper
    {
        /// <summary>
        /// Its Ⴓ flag is true only while the path contains the searched marker and further files
        /// may follow; Open sets it and clears it again when the series ends.
        /// </summary>
        private CipherEncryptor2.ConnectionSettings settings = new CipherEncryptor2.ConnectionSettings();

        /// <summary>
        /// Runs EditUser.EnsureInitialized once, before the first instance or static member of this
        /// type is used.
        /// </summary>
        static ResourceStream()
        {
            EditUser.EnsureInitialized();
        }

        /// <param name="path">Path to file where resource is stored.</param>
        public ResourceStream(string path)
        {
            this.label = StringPool.Ⴅ(0, 1902181544, 5);
            settings.Ⴓ = false;

            sequenceNumber = 0;
            // Keeps the unexpanded path, so later calls to Open rebuild the name from the original
            // marker text and never from an already numbered name.
            this.label = path;

            Open(path);
        }

        private void Open(string path)
        {
            int markerIndex;
            int markerLength;

            try
            {
                // The previous file's stream is closed before the next one replaces it.
                if (chainedStream != null)
                {
                    chainedStream.Close();
                }
            }
            catch (System.IO.IOException)
            {
                throw new CodedException(304, XteaEncryptor3.JoinStrings<string, string, string>(CertificateTransform.DecodeString(699238418, null, 28, 0), path, ErrorText.Ⴃ(null, 2, 'ê', 1841367372), 'Ç', 153));
            }

            // The search result must be greater than zero, so a marker at index 0 does not switch
            // on numbering.
            if (CbcCipher.IndexOfString<string, string>(path, LoginInfo.DecodeString(1162233743, 6, '.'), 724, 733) > 0)
            {
                settings.Ⴓ = true;

                markerIndex = CbcCipher.IndexOfString<string, string>(path, LoginInfo.DecodeString(1162233741, 4, '\u0099'), 448, 457);
                markerLength = 0;
                // Counts the run of '?' characters that begins at markerIndex; the run's length
                // sets the minimum width of the inserted number.
                for (int position = markerIndex; position < TextFileWriter.MeasureLength<string>(path, 97, 60); position++)
                {
                    if (SlotPair.ReadChar<string>(path, position, 'ŷ', 'ŀ') != '?')
                    {
                        break;
                    }
                    markerLength++;
                }

                object number = NetworkInterop.ConcatPair<object, object>(StringPool.Ⴅ(7, 1902181549, 0), (object)sequenceNumber, 'o', 'Z');
                // Prepends the pool string until the number is at least as long as the '?' run.
                // For example, a run of three '?' and a one-character number gets the pad string
                // prepended until its length reaches three or more.
                while (markerLength > TextFileWriter.MeasureLength<string>(number as string, 554, 631))
                {
                    number = CipherEncryptor2.ConcatStrings<string, string>(StringPool.Ⴅ(1, 1902180685, 6), number as string, '\u000B', 'O');
                }
                // The '?' run is cut out and the padded number put in its place, so only the local
                // path changes, not label.
                path = XteaEncryptor3.JoinStrings<string, string, string>(StringOps.ႰႭ(path, 0, markerIndex), number as string, StringOps.ႤႥ(path, markerIndex + markerLength), 'ΐ', 974);

                // After the first numbered file is built this is 1, and it then counts the files
                // opened so far.
                sequenceNumber++;
            }
            // Only the first file (sequenceNumber 0, or 1 once numbered) must exist; a later file
            // that is absent is handled in the catch below.
            if (!new FileEntry(path).IsPresent() && (sequenceNumber <= 1))
            {
                throw new CodedException(4, XteaEncryptor3.JoinStrings<string, string, string>(ErrorText.Ⴃ(null, 5, '¿', 1841367860), path, TripleDesTransform.DecodeString(null, 424075828, 2, typeof(ListViewOps)), 'ʿ', 737));
            }
            try
            {
                chainedStream = new global::StreamWrapper(new BinaryFileReader(path));
            }
            catch (System.IO.IOException)
            {
                // Failing to open a later file ends the series: the stream becomes null, numbering
                // is switched off and the count goes back to the last file that opened.
                if (sequenceNumber > 1)
                {
                    chainedStream = null;
                    settings.Ⴓ = false;
                    sequenceNumber--;
                }
                else
                {
                    throw new CodedException(4, StringPool.Ⴅ(20, 1902179983, 7) + path + ErrorFormatter.Ⴅ(path, 915544143, 5));
                }
            }
        }

        public override int ReadByte()
        {

            if (settings.Ⴓ)
            {
                // A zero length from the current file leads to the next file being opened before
                // the byte is read.
                if (this.ReadLength() == 0)
                {
                    this.Open(this.label);
                }
            }



            if (chainedStream == null)
            {
                return -1;
            }
            else
            {
                return chainedStream.ReadByte();
            }

        }

        public override int ReadInto(byte[] buffer)
        {
            int read = this.ReadBlock(buffer, 0, buffer.Length);
            return read;
        }

        public override int ReadBlock(byte[] buffer, int offset, int count)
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
                return 0;
            }

            // Returns -1 only when not even the first byte is available. In numbered mode ReadByte
            // can move into the next file, so a single block may span two files.
            int value = this.ReadByte();

            if (value == -1)
            {
                return -1;
            }

            buffer[offset] = (byte)value;
            int n = 1;
            try
            {
                // If four bytes are asked for and only two remain, the loop stops at the end
                // marker and 2 is returned.
                for (n = 1; n < count; ++n)
                {
                    value = this.ReadByte();
                    if (value == -1)
                    {
                        break;
                    }

                    buffer[offset + n] = (byte)value;
                }
            }
            catch (System.IO.IOException)
            {

            }

            return n;
        }

        public override long SeekPosition(long position)
        {
            // Acts only on the file that is open now.
            return chainedStream.SeekPosition(position);
        }

        public override int ReadLength()
        {
            if (settings.Ⴓ)
            {
                // Opening here as well means callers see the length of the next file instead of
                // zero.
                if (chainedStream.ReadLength() == 0)
                    this.Open(this.label);
            }

            if (chainedStream == null)
                return 0;
            else
                return chainedStream.ReadLength();
        }

        public override void Flush()
        {
            if (chainedStream == null)
                ;
            else
                chainedStream.Flush();
        }

        public override bool CanRead()
        {
            bool canRead = chainedStream.CanRead();
            return canRead;
        }

        /// <summary>
        /// Returns the count of files opened in numbered mode, or 0 when the path had no marker.
        /// </summary>
        public int GetReadCount()
        {
            int count = this.sequenceNumber;
            int result = count;
            return result;
        }

        internal static byte[] EncodeToBytes<T0, T1>(T0 encoding, T1 text, int key, char check)
            where T0 : System.Text.Encoding
            where T1 : class
        {
            // Returns null unless check XOR key equals 79, for example key 0 with check 'O'.
            if ((check ^ key) - 79 != 0)
            {
                return null;
            }
            return encoding.GetBytes((string)(object)text);
        }

        /// <summary>
        /// Holds an array of uint values; the constructor does not fill it, so values stays null
        /// until assigned.
        /// </summary>
        internal sealed class ChecksumTable
        {
            internal uint[] values;

            internal ChecksumTable()
            {
            }
        }
    }
}
