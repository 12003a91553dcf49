/*
 * Opens a file for writing through FileProbe and passes the stream to BaseWriter. Any failure
 * while opening is rethrown as an IOException with its message from
 * Hash384Algorithm.GetExceptionMessage. Two generic helpers return a ListView's Items and set a
 * certificate's PrivateKey.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Ciphers
{
    internal sealed class FileWriteStream : BaseWriter
    {
        /// <summary>
        /// With only a path, the file is overwritten and not shared.
        /// </summary>
        internal FileWriteStream(string path) : this(path, false)
        {
        }

        internal FileWriteStream(string path, bool append) : this(path, append, FileShare.None)
        {
        }

        internal FileWriteStream(string path, bool append, FileShare share)
        {
            try
            {
                // Append adds to the end of an existing file, while Create makes a new file or
                // empties an existing one.
                FileMode mode = append ? FileMode.Append : FileMode.Create;
                BaseStream = FileProbe.OpenFile(path, mode, FileAccess.Write, share);
            }
            catch (Exception exception)
            {
                // The caught exception stays reachable as InnerException.
                throw new IOException(Hash384Algorithm.GetExceptionMessage(exception, 212, 137), exception);
            }
        }

        static FileWriteStream()
        {
            Session.RegisterResourceResolver();
        }

        internal static ListView.ListViewItemCollection GetListViewItems<T0>(T0 listView, int key1, int key2) where T0 : ListView
        {
            return listView.Items;
        }

        internal static void AttachPrivateKey<T0, T1>(T0 certificate, T1 privateKey, int key1, int key2) where T0 : X509Certificate2 where T1 : AsymmetricAlgorithm
        {
            certificate.PrivateKey = privateKey;
        }
    }
}
