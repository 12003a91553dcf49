/*
 * Opens a file for writing, either appending or recreating it, and stores the stream for the
 * OutputStream base.
 */
using System;

namespace dro150P
{
	internal sealed class FileOutputStream : OutputStream
	{
		internal FileOutputStream(string path) : this(path, false)
		{
		}

		/// <summary>
		/// Sharing defaults to none, so other handles cannot share the file.
		/// </summary>
		internal FileOutputStream(string path, bool append) : this(path, append, System.IO.FileShare.None)
		{
		}

		internal FileOutputStream(string path, bool append, System.IO.FileShare share)
		{
			try
			{
				this.Stream = FileHelper.Open(path, (append ? System.IO.FileMode.Append : System.IO.FileMode.Create), System.IO.FileAccess.Write, share);
			}
			catch (Exception ex)
			{
				// Every failure is rethrown as an IOException that wraps the original.
				throw new System.IO.IOException(ex.Message, ex);
			}
		}
	}
}
