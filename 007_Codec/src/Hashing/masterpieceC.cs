/*
 * Extends ArrayList with wrappers that route counting, inserting, indexing and removal through
 * helper calls, plus a bracketed ToString and a Clone that copies into a new ItemList. The file
 * also holds guarded forwarders for Monitor.Exit, Stream.Seek and HashAlgorithm.ComputeHash, each
 * run only when its two key arguments XOR to 30 or 27, and an exception type with a nested holder
 * for an IHandleSource.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Hashing
{
    internal sealed class ItemList : ArrayList
    {
        public ItemList()
        {
        }

        public ItemList(ICollection items) : base(items)
        {
        }

        /// <summary>
        /// Runs once before the type is first used.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        static ItemList()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        internal int CountItems()
        {
            return StructReader.CountItems<ArrayList>(this, 123, 21);
        }

        internal void RemoveFrom(int index)
        {
            // At or past the end, the list is padded with null entries until Count reaches index;
            // the loop ends only once each call raises Count. Below the end, everything from index
            // onward is trimmed, so index 2 of five items leaves two.
            if (index >= StructReader.CountItems<ArrayList>(this, 206, 160))
            {
                while (index > this.Count)
                {
                    LookupHelpers.AddOrLocate<ArrayList, object>(this, null, '̌', '̯');
                }
            }
            else
            {
                ControlHelper2.TrimRange<ArrayList>(this, index, StructReader.CountItems<ArrayList>(this, 233, 135) - index, 880, '̷');
            }
        }

        internal void InsertItem(object item, int index)
        {
            ChunkWriter.InsertItem<ArrayList, object>(this, index, item, 786, 851);
        }

        internal void AddItem(object item)
        {
            LookupHelpers.AddOrLocate<ArrayList, object>(this, item, 'ʏ', 'ʬ');
        }

        internal new void AddRange(ICollection items)
        {
            ReaderSettings.Ⴜ<ICollection, ArrayList>(this, items, 821, 851);
        }

        internal void InsertItemAt(int index, object item)
        {
            this.InsertItem(item, index);
        }

        /// <summary>
        /// Unlike InsertItem, the item is stored at index through a separate helper, so nothing is
        /// shifted.
        /// </summary>
        internal void AddAt(object item, int index)
        {
            EncodingProvider.StoreItem<object, ArrayList>(this, index, item, 740, 727);
        }

        /// <summary>
        /// An empty list throws a plain Exception instead of returning null.
        /// </summary>
        internal object PeekLast()
        {
            if (StructReader.CountItems<ArrayList>(this, 864, 782) == 0)
            {
                throw new Exception();
            }
            return this[StructReader.CountItems<ArrayList>(this, 766, 656) - 1];
        }

        internal bool IsEmpty()
        {
            return StructReader.CountItems<ArrayList>(this, 661, 763) == 0;
        }

        internal object GetItem(int index)
        {
            return Decoder.GetListItem<ArrayList>(this, index, 'ϝ', 972);
        }

        internal object FetchItem(int index)
        {
            return Decoder.GetListItem<ArrayList>(this, index, 'ƻ', 426);
        }

        internal bool ContainsItem(object item)
        {
            // Despite the name, a found item is also removed: the list is searched again and the
            // first match is deleted, so the return value reports whether a removal happened.
            bool found = LookupHelpers.AddOrLocate<ArrayList, object>(this, item, '"', '\u0006') != -1;
            if (found)
            {
                PassThroughStream.RemoveAtIndex<ArrayList>(this, LookupHelpers.AddOrLocate<ArrayList, object>(this, item, 'ȭ', 'ȉ'), '̀', 805);
            }
            return found;
        }

        internal void RemoveItemAt(int index)
        {
            PassThroughStream.RemoveAtIndex<ArrayList>(this, index, '¨', 205);
        }

        /// <summary>
        /// Produces a bracketed list with a decoded separator between items, for example "[a" +
        /// separator + "b]" for two items; an empty list gives "[]".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            TextHelper.Ⴃ<StringBuilder>(builder, '[', 405, 422);
            for (int i = 0; i < this.Count; i++)
            {
                if (i > 0)
                {
                    StreamDecoder.Ⴍ<StringBuilder, string>(builder, BlobReaderBase.Ⴈ(1284319596, 0, null), 'ˈ', 664);
                }
                StreamDecoder.Ⴍ<StringBuilder, string>(builder, ValueConverter.ToText<object>(Decoder.GetListItem<ArrayList>(this, i, 'ƌ', 413), 163, 'Ò'), 'ʲ', 738);
            }
            builder.Append(']');
            return builder.ToString();
        }

        /// <summary>
        /// The ArrayList(ICollection) constructor copies references, so the clone shares its
        /// elements with this list.
        /// </summary>
        public override object Clone()
        {
            return new ItemList((ICollection)this);
        }

        [System.Security.SecuritySafeCritical]
        internal static void ExitLock<T0>(T0 target, char key, int check)
        {
            // Exits the monitor only when key XOR check is 30, for example 'A' (65) with 95;
            // otherwise the lock stays held.
            if (((key ^ check) - 30) == 0)
            {
                Monitor.Exit((object)target);
            }
        }

        [System.Security.SecuritySafeCritical]
        internal static long SeekStream<T0>(T0 stream, long offset, SeekOrigin origin, char key, int check) where T0 : Stream
        {
            // When the guard fails, the stream is not moved and 7 is returned instead of a real
            // position.
            if (((key ^ check) - 30) == 0)
            {
                return stream.Seek(offset, origin);
            }
            return 7L;
        }

        [System.Security.SecuritySafeCritical]
        internal static byte[] ComputeStreamHash<T0, T1>(T1 algorithm, T0 stream, short key, int check) where T0 : Stream where T1 : HashAlgorithm
        {
            // When key XOR check is not 27, no hash is computed and null is returned, so callers
            // must check for null.
            if (((key ^ check) - 27) == 0)
            {
                return algorithm.ComputeHash((Stream)stream);
            }
            return null;
        }
    }

    internal sealed class StorageException : Exception
    {
        /// <summary>
        /// The message is built once per construction from the delegate type and fixed arguments.
        /// </summary>
        internal StorageException() : base(ExceptionText.Ⴍ(typeof(NativeBindings.FlushFn), 3L, 2089789076, 6))
        {
        }

        [System.Security.SecuritySafeCritical]
        static StorageException()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        /// <summary>
        /// A mutable holder whose Detail field stays null until a caller assigns it.
        /// </summary>
        internal sealed class ErrorInfo
        {
            internal IHandleSource Detail;

            internal ErrorInfo()
            {
            }
        }
    }
}
