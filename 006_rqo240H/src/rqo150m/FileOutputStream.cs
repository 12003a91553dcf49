/*
 * Opens a file for writing, and wraps any failure while opening it in an IOException.
 */
namespace rqo150m {
	using System;
	using System.IO;

	internal sealed class FileOutputStream : TSJ {

		internal FileOutputStream(string path) : this(path, false) {
		}

		internal FileOutputStream(string path, bool append) : this(path, append, FileShare.None) {
		}

		internal FileOutputStream(string path, bool append, FileShare share) {
			try {
				// A true append picks FileMode.Append; otherwise FileMode.Create truncates an
				// existing file.
				this.T = TJg.h(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
			} catch(Exception ex) {
				throw new IOException(ex.Message, ex);
			}
		}

	}

}
