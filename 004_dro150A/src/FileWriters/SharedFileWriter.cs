using System;
using System.IO;

namespace FileWriters {
    /// <summary>
    /// Provides functionality for writing to a file, either replacing its contents or appending to it.
    /// </summary>
    internal sealed class SharedFileWriter : WriterBase {
        /// <summary>
        /// Creates and opens a file for writing, replacing the file if it exists.
        /// </summary>
        /// <param name="path">A string containing the path of the file on which to create the FileStream.</param>
        internal SharedFileWriter(System.String path) : this(path, false) { }
        /// <summary>
        /// Creates and opens a file for writing, specifying whether to append to the file if it exists.
        /// </summary>
        /// <param name="path">A string containing the path of the file on which to create the FileStream.</param>
        /// <param name="append">True to append to the file if it already exists; otherwise, false to replace it.</param>
        internal SharedFileWriter(System.String path, System.Boolean append)
            : this(path, append, System.IO.FileShare.None) { }
        /// <summary>
        /// Creates and opens a file for writing, specifying whether to append to the file if it exists, and
        ///  specifying whether to share access with other FileStreams.
        /// </summary>
        /// <param name="path">A string containing the path of the file on which to create the FileStream.</param>
        /// <param name="append">True to append to the file if it already exists; otherwise, false to replace it.</param>
        /// <param name="fileShare">The kind of access other FileStreams have to the file.</param>
        internal SharedFileWriter(System.String path, System.Boolean append, System.IO.FileShare fileShare) {
            // Every exception from opening, including argument and permission errors, is rethrown
            // as an IOException that keeps the original message and inner exception, so callers
            // need to catch only IOException.
            try {
                // Append creates the file if it is missing and writes after its existing end,
                // while Create replaces any existing contents. Append permits only write access,
                // which is why Write is passed.
                this.stream = FileOpener.Open(path, append ? System.IO.FileMode.Append : System.IO.FileMode.Create, System.IO.FileAccess.Write, fileShare);
            } catch (System.Exception e) { throw new System.IO.IOException(e.Message, e); }
        }
    }
}
