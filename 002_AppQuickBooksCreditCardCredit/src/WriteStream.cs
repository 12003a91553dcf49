/*
 * Opens a file for write-only access, either replacing or appending, and turns any failure during
 * the open into an IOException.
 */
using System;
using System.IO;

namespace App.QuickBooks.CreditCardCredit
{
    internal sealed class WriteStream : FileStreamBase
    {
        #region constructors

        internal WriteStream(string path)
            : this(path, false)
        {
        }

        /// <summary>
        /// Defaults to FileShare.None, so no other handle may open the file while this one is open.
        /// </summary>
        internal WriteStream(string path, bool append)
            : this(path, append, FileShare.None)
        {
        }

        internal WriteStream(string path, bool append, FileShare share)
        {
            try
            {
                // With append false, FileMode.Create truncates an existing file to zero length.
                N = FileOpener.T(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
            }
            catch (Exception e)
            {
                // The message is copied and the original is kept as InnerException, so callers
                // only need to catch IOException.
                throw new IOException(e.Message, e);
            }
        }

        #endregion
    }
}
