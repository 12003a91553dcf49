/*
 * Opens an existing file for reading while others may keep reading and writing it, and keeps the
 * stream in the inherited baseStream field. It also reads integers from byte arrays.
 */
using System;
using System.IO;

namespace Codec
{
    internal sealed class BinaryFileReader : StreamWrapper
    {
        static BinaryFileReader()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        internal BinaryFileReader(FileEntry entry) : this(entry.GetPath())
        {
        }

        internal BinaryFileReader(string path)
        {
            try
            {
                this.baseStream = FileEntry.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (IOException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        internal static int ReadInt32FromBuffer(byte[] buffer, int offset, char key, short salt)
        {
            return BitConverter.ToInt32(buffer, offset);
        }
    }
}
