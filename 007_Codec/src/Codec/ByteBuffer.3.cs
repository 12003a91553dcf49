using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Windows.Forms;
using nsoftware.core;
using System.Timers;

namespace Codec
{
    internal sealed class ByteBuffer
    {
        private byte[] buffer;            // internal buffer
        private int length;        // length of buffer in bytes
        private CipherSettings.KeyConfig limits;     // The size the buffer is reset to,
                                //     -1 keeps the current one.
        private bool isFixed = false;      // determines if the buffer is fixed

        private string encodingName = StringHelper.GetName<Encoding>(StringUtil.GetEncoding(), 126, '"');

        internal ByteBuffer()
        {
            // Starts with 256 bytes of capacity and an empty content.
            this.buffer = new byte[256];
            // -1 means Resize keeps the current capacity.
            this.limits.MaxLength = -1;
        }

        /// <summary>
        /// Empties the content; the array is reallocated to MaxLength only when MaxLength is not -1
        /// and differs from the current capacity.
        /// </summary>
        internal void Resize()
        {
            length = 0;
            if (limits.MaxLength == -1)
                return;
            else if (buffer.Length == limits.MaxLength)
                return;

            buffer = new byte[limits.MaxLength];
        }

        internal ByteBuffer LoadRange(byte[] data, int start, int count)
        {
            // When count does not fit, the buffer is replaced by a copy of exactly count bytes, so
            // its capacity shrinks to count.
            if (buffer.Length > count)
            {
                DateHelper.CopyBlock(data, start, buffer, 0, count);
            }
            else
                buffer = StringUtil.CopyRange(data, start, count);
            // Load replaces the content rather than appending; any earlier bytes past count are
            // ignored.
            length = count;
            return this;
        }

        internal ByteBuffer LoadFirst(byte[] data, int count)
        {
            return LoadRange(data, 0, count);
        }

        internal ByteBuffer LoadAll(byte[] data)
        {
            return LoadFirst(data, data.Length);
        }

        internal ByteBuffer LoadText(string text)
        {
            return LoadBytes(StringUtil.GetBytes(text, encodingName));
        }

        internal ByteBuffer LoadBytes(byte[] data)
        {
            return AppendRange(data, 0, data.Length);
        }

        /// <summary>
        /// end is exclusive; count is end - start. A null data leaves the buffer unchanged.
        /// </summary>
        internal ByteBuffer AppendRange(byte[] data, int start, int end)
        {
            if (data != null)
            {
                int count = end - start;
                EnsureCapacity(count);
                DateHelper.CopyBlock(data, start, buffer, this.length, count);
                this.length += count;
            }
            return this;
        }

        internal ByteBuffer LoadInt(int value)
        {
            return LoadBytes(StringUtil.IntToBytes(value));
        }

        private void EnsureCapacity(int count)
        {
            byte[] enlarged;

            int required = this.length + count;

            if (buffer.Length < required) // enlarge the buffer
            {
                // Grows to 125% of the required size, e.g. 200 required gives 250, so repeated
                // appends do not reallocate each time.
                enlarged = new byte[required + required / 4];    // enlarge it to our current needs * 1.25
                // Only the first length bytes are carried over since the rest is not content.
                DateHelper.CopyBlock(buffer, 0, enlarged, 0, this.length);
                this.buffer = enlarged;
                if (this.isFixed)
                    DecryptorBase.Signal('·', 'Τ');
            }
        }

        /// <summary>
        /// Compares from the last byte backwards; an empty suffix always matches.
        /// </summary>
        internal static bool EndsWith(byte[] data, byte[] suffix)
        {
            int position = 1;

            // A suffix longer than data cannot match and would index before position 0.
            if (data.Length < suffix.Length)
                return false;

            while (position <= suffix.Length)
            {
                if (data[data.Length - position] !=
                    suffix[suffix.Length - position])
                    return false;
                position++;
            }

            return true;
        }

        /// <summary>
        /// Searches within an allocated Byte array for the next occurrence of a 
        /// sequence of bytes that is passed in as a parameter. Searching starts
        /// at the startIndex (inclusive of index).  This method can be used to 
        /// match strings, if the arrays are UTF-8 encoded strings.
        /// </summary>
        /// <param name="buffer">The 'haystack', this is the buffer that we'll 
        /// perform the search against.</param>
        /// <param name="search">The ‘needle’, this is the array of bytes that 
        /// we’ll search for within the buffer.  We'll find the first occurrence
        /// of this search array inside of the buffer.</param>
        /// <param name="startIndex">The zero-based position in this Buffer at 
        /// which the search begins.</param>
        /// <param name="endIndex">The zero-based position in this buffer before
        /// which a match has to end.</param>
        /// <returns>The zero-based index of the first occurrence of search
        /// within this buffer, if found; otherwise, -1.</returns>
        internal static int IndexOfFrom(byte[] buffer, byte[] search, int startIndex, int endIndex)
        {
            byte find;
            int associatePtr;

            // A match starting at p needs p + search.Length <= endIndex, so the last start is
            // endIndex - search.Length; the loop's strict < on that value plus one allows it.
            int lastSearchLocation = endIndex - search.Length + 1;
            if (search.Length == 0 || lastSearchLocation < 0)
                return -1;

            find = search[0];

            // start the search...
            for (associatePtr = startIndex; associatePtr < lastSearchLocation; associatePtr++)
            {
                if (buffer[associatePtr] != find)
                    continue;

                // Match each following byte from our target position with the
                // corresponding byte in the search parameter.
                int i = 1;
                // Reads up to associatePtr + search.Length - 1, which stays below endIndex given
                // the loop bound.
                while (i < search.Length && buffer[associatePtr + i] == search[i])
                    i++;

                // at the end of the search array and everything matches
                if (i == search.Length)
                    return associatePtr;
            }
            return -1;
        }

        /// <summary>
        /// Searches only the valid content, up to length.
        /// </summary>
        internal int FindFrom(byte[] search, int startIndex)
        {
            return IndexOfFrom(buffer, search, startIndex, this.length);
        }

        internal int FindBytes(byte[] search)
        {
            return IndexOfFrom(buffer, search, 0, this.length);
        }

        internal static int LastIndexOfFrom(byte[] buffer, byte[] search, int index, int stopIndex)
        {
            byte find;

            // Moves index back so a match starting here still fits before the original index, e.g.
            // index 9 with a 3-byte search starts at 7.
            index -= search.Length - 1;

            if (index < 0)
            {
                return -1;
            }

            find = search[0];

            // start at the end of the buffer.
            while (index > stopIndex)
            {
                if (buffer[index] == find)
                {
                    int i = 1;
                    while (i < search.Length && buffer[index + i] == search[i])
                        i++;

                    if (i == search.Length)
                        return index;
                }
                index -= 1;
            }
            return -1;
        }

        internal static int LastIndexOf(byte[] data, byte[] search)
        {
            return LastIndexOfFrom(data, search, data.Length - 1, -1);
        }

        /// <summary>
        /// Returns a copy, so later changes to this buffer do not affect the result.
        /// </summary>
        internal byte[] ToArray()
        {
            byte[] result = new byte[this.length];
            DateHelper.CopyBlock(buffer, 0, result, 0, this.length);
            return result;
        }

        /// <summary>
        /// end is exclusive; returns a new array of end - start bytes copied from the buffer.
        /// </summary>
        internal byte[] Slice(int start, int end)
        {
            byte[] result = new byte[end - start];
            DateHelper.CopyBlock(buffer, start, result, 0, end - start);
            return result;
        }

        internal int GetCount()
        {
            return this.length;
        }

        /// <summary>
        /// Negative offsets are clamped to 0; null arrays or too few bytes after either offset
        /// yield false rather than an exception.
        /// </summary>
        internal static bool MatchesAt(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
        {
            if (first == null)
                return false;
            if (second == null)
                return false;
            if (firstOffset < 0)
                firstOffset = 0;
            if (secondOffset < 0)
                secondOffset = 0;
            if (first.Length - firstOffset < count)
                return false;
            if (second.Length - secondOffset < count)
                return false;

            for (int i = 0; i < count; i++)
                if (first[firstOffset + i] != second[secondOffset + i])
                    return false;
            return true;
        }

        public string ToText()
        {
            // Decodes only the content bytes, not the spare capacity.
            return StringUtil.GetString(buffer, 0, this.length) as string;
        }

        internal static void ApplyDialogOptions<T>(T dialog, bool validateNames,
            int firstKey, int secondKey) where T : FileDialog
        {
            if ((secondKey ^ firstKey) - 86 == 0)
            {
                dialog.ValidateNames = validateNames;
            }
        }

        internal static void AddColumns<T>(T collection, DataGridViewColumn[] columns,
            short firstKey, short secondKey) where T : DataGridViewColumnCollection
        {
            if ((firstKey ^ secondKey) - 79 == 0)
            {
                collection.AddRange(columns);
            }
        }

        internal sealed class Options
        {
            internal DataRecord Owner;
            internal EntryCollection Reader;
            internal int Flags;
            internal int Limit;
            internal string FirstText;
            internal string SecondText;
            internal string ThirdText;
            internal string FourthText;
            internal string FifthText;
            internal bool IsEnabled;
            internal string[] Lines;
            internal ICertmgrEvents EventSink;
            internal string Note;
        }
    }
}
