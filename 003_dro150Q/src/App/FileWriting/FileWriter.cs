namespace App.FileWriting;

using System;
using System.IO;


// File instances for writing to a file, either by creating it or by appending to it.  
internal sealed class FileWriter : WriterBase
{
	// Access to create new file or overwrite with Write access. 
	internal FileWriter(System.String path): this(path, false)
	{
	} // FileWriter(String) 

	// Access to open file or create new with access based on file mode and 
	// with Write access. 
	internal FileWriter(System.String path, System.Boolean append): this(path, append, System.IO.FileShare.None)
	{
	} // FileWriter(String, Boolean)

	// Access to open file or create new with access based on file mode and with 
	// file share based on share. 
	internal FileWriter(System.String path, System.Boolean append, System.IO.FileShare share)
	{
		try
		{
			// Append keeps existing content; otherwise Create truncates any existing file.
			L = FileOpener.f(path, append ? System.IO.FileMode.Append : System.IO.FileMode.Create, System.IO.FileAccess.Write, share);
		}
		catch (System.Exception ex)
		{
			// Every failure, argument errors included, is rethrown as IOException with the same
			// message and the original as inner exception, so callers need catch only one type.
			throw new System.IO.IOException(ex.Message, ex);
		}
	} // FileWriter(String, Boolean, FileShare)
}
