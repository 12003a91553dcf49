/*
 * Opens a file for writing, keeping the result of FileOpener2.A in t; the shorter constructors
 * default to overwriting (FileMode.Create) with FileShare.None.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;
using System.Xml.Serialization;
namespace App.QuickBooks.CreditCardCredit
{
	internal sealed class FileWriter : WriterBase
	{
		internal FileWriter(string path) : this(path, false) 
		{
		}

		internal FileWriter(string path, bool append) : this(path, append, FileShare.None)
		{
		}

		internal FileWriter(string path, bool append, FileShare share)
		{
			try
			{
				this.t = FileOpener2.A(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
			}
			catch (Exception ex)
			{
				// Any exception raised while opening is rethrown as an IOException that keeps the
				// message and holds the original as its inner exception.
				throw new IOException(ex.Message, ex);
			}
		}
	}
}
