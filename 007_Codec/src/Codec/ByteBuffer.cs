/*
 * A growable byte buffer that tracks a used length separately from its backing array, so reads,
 * searches and copies only see the first length bytes. Callers either load a fresh range or append
 * bytes, strings and integers, and EnsureCapacity grows the array as appends need. Static helpers
 * do forward and backward pattern searches, suffix checks and region comparisons on raw arrays.
 * Reset clears the content and can resize the array to a size kept in sizeState.
 */
using System.Collections;

namespace Codec
{
    sealed class ByteBuffer
    {
        /// <summary>
        /// Backing store; its size can exceed length, so bytes past length are leftovers, not
        /// content.
        /// </summary>
        private byte[] data;
        private int length;

        /// <summary>
        /// Offset -1 means no reset size is set; any other value is the array size Reset restores.
        /// </summary>
        private SecureChannel.SequenceState sizeState;

        private string encodingName = WrappedStream.GetEncodingWebName(ByteCopier.GetDefaultEncoding(), 960, 'ε');

        internal ByteBuffer()
        {

            data = new byte[256];
            // Marks the reset size as unset, so Reset keeps the 256-byte array until Offset is
            // set.
            this.sizeState.Offset = -1;
        }

        internal void Reset()
        {
            length = 0;
            // Only the length is zeroed; old bytes stay in the array but fall outside the used
            // range.
            if (this.sizeState.Offset != -1)
            {
                bool sameSize;
                sameSize = data.Length == this.sizeState.Offset;
                if (!sameSize) {
                    data = new byte[this.sizeState.Offset];
                }
            }
        }

        internal ByteBuffer LoadRange(byte[] source, int offset, int count)
        {
            bool tooSmall;

            // The equal case also reallocates: with a 256-byte array and count 256, data becomes a
            // new copy of the range.
            tooSmall = data.Length <= count;
            if (tooSmall)
            {
                data = ByteCopier.CopyRange(source, offset, count);
                length = count;
            }
            else
            {
                ChannelHelpers.CopyArray(source, offset, data, 0, count);
                length = count;
            }
            return this;
        }

        internal ByteBuffer LoadFrom(byte[] source, int count)
        {
            return LoadRange(source, 0, count);
        }

        internal ByteBuffer FromBytes(byte[] source)
        {
            return this.LoadFrom(source, source.Length);
        }

        internal ByteBuffer FromString(string text)
        {
            return AppendBytes(ByteCopier.GetBytes(text, encodingName));
        }

        internal ByteBuffer AppendBytes(byte[] source)
        {
            return Append(source, 0, source.Length);
        }

        /// <summary>
        /// end is exclusive, so Append(src, 2, 5) adds three bytes; a null source leaves the buffer
        /// unchanged.
        /// </summary>
        internal ByteBuffer Append(byte[] source, int start, int end)
        {

            if (source != null)
            {
                int len;
                len = end - start;
                EnsureCapacity(len);
                ChannelHelpers.CopyArray(source, start, data, length, len);
                length += len;
            }
            return this;
        }

        internal ByteBuffer AppendInt32(int value)
        {
            return AppendBytes(ByteCopier.Int32ToBytes(value));
        }

        /// <summary>
        /// Grows to the needed size plus a quarter, so repeated appends don't reallocate every
        /// time: length 250 plus 10 extra needs 260, and the new array holds 325.
        /// </summary>
        private void EnsureCapacity(int extra)
        {
            int len = length + extra;
            if (data.Length < len)
            {
                byte[] grown = new byte[len + len / 4];
                // Only the used bytes are carried over to the new array.
                ChannelHelpers.CopyArray(data, 0, grown, 0, length);
                data = grown;
            }
        }

        internal static bool EndsWith(byte[] source, byte[] suffix)
        {
            if (source.Length < suffix.Length) return false;
            // Walks back from the last byte of each array, so any mismatch near the end stops
            // early.
            for (int i = 1; i <= suffix.Length; i++)
            {
                if (!(source[source.Length - i] == suffix[suffix.Length - i])) return false;
            }
            return true;
        }

        internal static int IndexOfFrom(byte[] source, byte[] pattern, int start, int end)
        {
            // last is one past the final start position where the pattern still fits before end:
            // end 10 and a 3-byte pattern give last 8, so bytes up to index 9 are read.
            int last = end - pattern.Length + 1;
            // An empty pattern, or one longer than the searched range, gives -1.
            bool valid = last >= 0 && pattern.Length > 0;
            if (!valid) return -1;
            byte first = pattern[0];
            for (int i = start; i < last; i++)
            {
                if (!(source[i] == first)) continue;
                int j;
                for (j = 1; j < pattern.Length; j++)
                {
                    if (!(source[i + j] == pattern[j])) break;
                }
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        internal int IndexOf(byte[] pattern, int start)
        {
            return IndexOfFrom(data, pattern, start, this.length);
        }

        internal int FirstIndex(byte[] pattern)
        {
            return IndexOfFrom(data, pattern, 0, length);
        }

        internal static int LastIndexOfFrom(byte[] source, byte[] pattern, int start, int stop)
        {
            // Moves start back so a match starting there ends at or before the original start.
            start -= pattern.Length - 1;
            bool cond = start >= 0;
            if (!cond)
                return -1;
            byte s0 = pattern[0];
            int idx;
            // stop is exclusive; LastIndexOf passes -1 so index 0 is still checked.
            for (idx = start; idx > stop; idx--)
            {
                if (!(source[idx] == s0)) continue;
                int i;
                for (i = 1; i < pattern.Length; i++)
                {
                    if (!(source[idx + i] == pattern[i])) break;
                }
                if (i == pattern.Length) return idx;
            }
            return -1;
        }

        internal static int LastIndexOf(byte[] source, byte[] pattern)
        {
            int last = source.Length - 1;
            int index;
            index = LastIndexOfFrom(source, pattern, last, -1);
            return index;
        }

        internal byte[] ToArray()
        {
            byte[] result = new byte[length];
            ChannelHelpers.CopyArray(data, 0, result, 0, length);
            return result;
        }

        internal byte[] Slice(int start, int end)
        {
            // end is exclusive, and unlike the searches this reads the backing array without
            // checking length.
            byte[] result = new byte[end - start];
            ChannelHelpers.CopyArray(data, start, result, 0, end - start);
            return result;
        }

        internal int GetLength()
        {
            return length;
        }

        internal static bool RegionMatches(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
        {
            bool result = true;
            if (first != null && second != null)
            {
                // Negative offsets are clamped to 0 rather than rejected.
                if (firstOffset < 0) firstOffset = 0;
                if (secondOffset < 0) secondOffset = 0;
                // A region that runs past either array gives false; a count of 0 with both arrays
                // non-null gives true.
                if (first.Length - firstOffset >= count && second.Length - secondOffset >= count)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (!(first[firstOffset + i] == second[secondOffset + i]))
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else result = false;
            }
            else result = false;
            return result;
        }

        public string DecodeText()
        {
            // Decodes only the used bytes, not the whole backing array.
            string text = ByteCopier.GetString(data, 0, length);
            return text;
        }
        
        static ByteBuffer()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
        
        internal static object ItemAt<TList>(TList list, int index, short key, int check) where TList : ArrayList
        {
            // The element is returned only when this key and check condition holds; otherwise the
            // result is null and the list is not read.
            if (((key ^ check) - 104) == 0)
            {
                return list[index];
            }
            return null;
        }
    }
}
