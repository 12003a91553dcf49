/*
 * Constructors chain to one that chooses Append or Create mode, defaulting to overwrite with no
 * sharing.
 */
namespace App.FileWriting {
	internal sealed class FileStreamWriter : FileWriterBase {
		internal FileStreamWriter(string path) : this(path, false) {
		}
		internal FileStreamWriter(string path, bool append) : this(path, append, System.IO.FileShare.None) {
		}
		internal FileStreamWriter(string path, bool append, System.IO.FileShare share) {
			try {
				s = FileOpener.S(path, append ? System.IO.FileMode.Append : System.IO.FileMode.Create, System.IO.FileAccess.Write, share);
			} catch (System.Exception e) {
				// Any failure surfaces as IOException, keeping the original message and cause.
				throw new System.IO.IOException(e.Message, e);
			}
		}
	}
}
