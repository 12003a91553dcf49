/*
 * Extends ArrayList with wrapper members, adds an exception raised by a sequential cursor, and
 * groups static generic helpers that each forward to a single framework call. TrackedArrayList is
 * the list type, and its Clone keeps the copy as a TrackedArrayList. ArrayListCursor walks a list
 * by an offset kept in its state field and throws DecodeException when it cannot read. Both
 * classes run EnsureInitialized from a static constructor, so it runs before either type is first
 * used.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class TrackedArrayList : ArrayList
    {
        public TrackedArrayList() : base() { }
        public TrackedArrayList(ICollection e) : base(e) { }

        static TrackedArrayList()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        internal int ElementCount()
        {
            return Count;
        }

        /// <summary>
        /// Grows the list by appending nulls, or cuts it down from the end. With Count 3, size 5
        /// appends two nulls, while size 1 removes two elements starting at index 1.
        /// </summary>
        internal void PadTo(int size)
        {
            if (size >= Count)
            {
                while (size > Count)
                {
                    Add(null);
                }
            }
            else
            {
                RemoveRange(size, Count - size);
            }
        }

        internal void InsertAt(object value, int index)
        {
            base.Insert(index, value);
        }

        internal void AddItem(object value)
        {
            Add(value);
        }

        internal new void AddRange(ICollection items)
        {
            base.AddRange(items);
        }

        internal new void Insert(int index, object value)
        {
            this.InsertAt(value, index);
        }

        internal void InsertRecorded(object value, int index)
        {
            base.Insert(index, value);
        }

        /// <summary>
        /// Returns the last element without removing it, so Count stays the same. It throws a plain
        /// Exception when the list is empty.
        /// </summary>
        internal object PopLast()
        {
            if (Count == 0)
            {
                throw new Exception();
            }
            return this[Count - 1];
        }

        internal bool IsEmpty()
        {
            return Count == 0;
        }

        internal object GetItem(int index)
        {
            return this[index];
        }

        internal object ReadAt(int index)
        {
            return this[index];
        }

        /// <summary>
        /// Despite the name, this removes the first equal element when one exists. With [a, b, a],
        /// passing a leaves [b, a] and returns true.
        /// </summary>
        internal bool ContainsItem(object value)
        {
            int index = IndexOf(value);
            bool found = index != -1;
            if (found)
            {
                RemoveAt(index);
            }
            return found;
        }

        internal void RemoveAtPosition(int index)
        {
            RemoveAt(index);
        }

        /// <summary>
        /// Writes the elements between brackets, with the separator string placed only between
        /// elements. A null element appends nothing, so it shows up as an empty slot.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append('[');
            for (int i = 0; i < Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(ErrorFormatter.Ⴅ(null, 915543727, 3));
                }
                builder.Append(this[i]);
            }
            builder.Append(']');
            return builder.ToString();
        }

        /// <summary>
        /// Returns a new TrackedArrayList that holds the same element references, so it is a
        /// shallow copy.
        /// </summary>
        public override object Clone()
        {
            return new TrackedArrayList((ICollection)this);
        }

        /// <summary>
        /// Returns the number of bytes TransformBlock processed; the extra parameters play no part
        /// in the result.
        /// </summary>
        internal static int ComputeBlockHash<T0>(T0 algorithm, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset, int tag, short seed) where T0 : HashAlgorithm
        {
            return algorithm.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }

        /// <summary>
        /// The cast throws InvalidCastException when text is not a string.
        /// </summary>
        internal static char[] ToCharBuffer<T0>(T0 text, int tag, int seed) where T0 : class
        {
            return ((string)(object)text).ToCharArray();
        }

        internal static object CloneTable<T0>(T0 table, char tag, short seed) where T0 : Hashtable
        {
            return table.Clone();
        }

        internal static string JoinStrings<T0, T1, T2, T3>(T2 first, T1 second, T3 third, T0 fourth, char tag, short seed) where T0 : class where T1 : class where T2 : class where T3 : class
        {
            // string.Concat treats null arguments as empty strings.
            return string.Concat((string)(object)first, (string)(object)second, (string)(object)third, (string)(object)fourth);
        }

        internal static void SetDeleteRows<T0>(T0 grid, bool allow, short tag, int seed) where T0 : DataGridView
        {
            grid.AllowUserToDeleteRows = allow;
        }
    }

    internal sealed class DecodeException : Exception
    {
        internal static char[] CharBuffer;

        internal DecodeException() : base(CertificateTransform.DecodeString(699239928, null, 21, 0)) { }
    }

    /// <summary>
    /// Reads items one at a time, advancing state.Offset after each read.
    /// </summary>
    internal class ArrayListCursor
    {
        private ArrayList list;
        private SecureChannel.SequenceState state;
        internal int length;

        static ArrayListCursor()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        internal ArrayListCursor()
        {
            state.Offset = 0;
            list = null;
        }

        /// <summary>
        /// Returns the item at the current offset and then advances it by one. It throws
        /// DecodeException when no list is set or the offset is past Count.
        /// </summary>
        public virtual object NextItem()
        {
            if (list == null || state.Offset > list.Count)
            {
                throw new DecodeException();
            }
            int index = state.Offset;
            state.Offset = index + 1;
            return list[index];
        }

        /// <summary>
        /// Callers should check this before NextItem; it is true only while the offset is below
        /// Count.
        /// </summary>
        public virtual bool HasNext()
        {
            return list != null && state.Offset < list.Count;
        }

        internal static void InsertValue<T0, T1>(T1 list, int index, T0 value, char tag, short seed) where T1 : ArrayList
        {
            list.Insert(index, (object)value);
        }

        internal static Delegate CombineDelegates<T0, T1>(T1 first, T0 second, char tag, char seed)
            where T0 : Delegate
            where T1 : Delegate
        {
            // Delegate.Combine returns the other delegate when one argument is null.
            return Delegate.Combine(first, second);
        }

        internal static void SetFormattingEnabled<T0>(T0 control, bool enabled, char tag, int seed) where T0 : ListControl
        {
            control.FormattingEnabled = enabled;
        }
    }
}
