using System.IO;

namespace FileWriters {
	/// <summary>
	/// The base of the file writers: holds the stream the writer opened and writes to it.
	/// </summary>
	internal abstract class WriterBase {
		protected internal Stream stream;

		internal void Write(byte[] data) {
			stream.Write(data, 0, data.Length);
		}

		internal void Close() {
			stream.Close();
		}
	}

	/// <summary>
	/// Opens the file stream a writer writes to.
	/// </summary>
	internal static class FileOpener {
		internal static Stream Open(string path, FileMode mode, FileAccess access, FileShare share) {
			return new FileStream(path, mode, access, share);
		}
	}
}
