/*
 * Opens a file for writing and keeps its stream in the inherited field.
 */
namespace DataIO {

using System;
using System.IO;

internal sealed class FileWriteStream : FileStreamBase {
	internal FileWriteStream(string path)
		: this(path, false) {
	}

	internal FileWriteStream(string path, bool append)
		: this(path, append, FileShare.None) {
	}

	internal FileWriteStream(string path, bool append, FileShare share) {
		try {
			// Append writes after existing content; otherwise Create truncates or creates the
			// file.
			stream = FileHelper.Open(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
		} catch (Exception e) {
			// Any open failure becomes an IOException, with the original kept as its inner
			// exception.
			throw new IOException(e.Message, e);
		}
	}
}

}
