/*
 * Passes a path, a create-or-append choice and a sharing mode to dcd.j, stores its result in the
 * inherited L field, and rethrows any failure as an IOException.
 */
using System;
using System.IO;

namespace dro150M
{
	internal sealed class OutputFileStream : dPM
	{
		internal OutputFileStream(string path)
			: this(path, false)
		{
		}

		internal OutputFileStream(string path, bool append)
			: this(path, append, FileShare.None)
		{
		}

		internal OutputFileStream(string path, bool append, FileShare share)
		{
			try
			{
				// With append false, FileMode.Create truncates an existing file, while
				// FileMode.Append keeps its content and writes at its end.
				base.L = dcd.j(path, (append ? FileMode.Append : FileMode.Create), FileAccess.Write, share);
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message, ex);
			}
		}
	}
}
