/*
 * Opens a file for writing, either creating or truncating it or else appending, with no sharing
 * unless a mode is passed, and keeps the stream in the inherited baseStream field. It also parses
 * unsigned integers and reads DateTime ticks.
 */
using System;
using System.IO;

namespace Codec
{
    internal sealed class FileWriter : StreamWrapper
    {
        static FileWriter()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        internal FileWriter(string path)
          : this(path, false)
        {
        }

        internal FileWriter(string path, bool append)
          : this(path, append, FileShare.None)
        {
        }

        internal FileWriter(string path, bool append, FileShare share)
        {
            try
            {
                this.baseStream = FileEntry.OpenFile(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        internal static uint ParseUInt32<T0>(
          T0 value,
          short key,
          int salt)
          where T0 : class
        {
            // A non-string value fails the cast, and "4294967296" overflows.
            return uint.Parse((string)(object)value);
        }

        internal static long ToTicks(
          ref DateTime value,
          short key,
          short salt)
        {
            return value.Ticks;
        }
    }
}
