/*
 * Opens a file write-only into H, refusing other opens unless a share mode is given, and reports
 * any failure as an IOException that wraps the original.
 */
using System;
using System.IO;

namespace FileWriters
{
	internal sealed class ExclusiveFileWriter : FileStreamBase
	{
		internal ExclusiveFileWriter(string path) : this(path, false)
		{
		}

		internal ExclusiveFileWriter(string path, bool append) : this(path, append, FileShare.None)
		{
		}

		internal ExclusiveFileWriter(string path, bool append, FileShare share)
		{
			try
			{
				// Append keeps existing content; Create truncates the file or creates it.
				this.H = FileStreamOpener.V(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
			}
			catch (global::System.Exception inner)
			{
				throw new IOException(inner.Message, inner);
			}
		}
	}
}
