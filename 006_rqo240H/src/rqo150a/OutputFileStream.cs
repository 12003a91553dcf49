/*
 * Opens a path for writing via kme.n into cbt; the shorter constructors default to overwriting
 * (Create) with FileShare.None.
 */
using System;
using System.IO;
namespace rqo150a
{
	internal sealed class OutputFileStream : kxr
	{
		internal OutputFileStream(string path) : this(path, false)
		{
		}
		internal OutputFileStream(string path, bool append) : this(path, append
			, System.IO.FileShare.None)
		{
		}
		internal OutputFileStream(string path, bool append, System.IO.FileShare share)
		{
			try
			{
				cbt = kme.n(path, (append ? System.IO.FileMode
					.Append : System.IO.FileMode.Create), System.IO.FileAccess.Write
					, share);
			}
			catch (System.Exception ex)
			{
				// Every failure is rethrown as IOException, with the original exception kept as
				// the inner exception.
				throw new System.IO.IOException(ex.Message
					, ex);
			}
		}
	}
}
