using System;
using System.IO;
using System.Text;

namespace rqo240H {
	/// <summary>Writes text files: Write(context, text, path, mode, append); a relative path is taken in the connection's Location.</summary>
	internal static class TextFiles {
		public static void Write (object context, string text, string path, int mode, bool append) {
			OperationContext c = context as OperationContext;
			OperationConnection connection = c == null ? null : c.GetObject ("connection") as OperationConnection;
			if (!Path.IsPathRooted (path) && connection != null && !string.IsNullOrEmpty (connection.GetLocation ()))
				path = Path.Combine (connection.GetLocation (), path);
			if (append) File.AppendAllText (path, text, Encoding.UTF8);
			else File.WriteAllText (path, text, new UTF8Encoding (false));
		}

		/// <summary>Read(context, path, mode, encoding) reads a text file, a relative path taken like T's.</summary>
		public static string Read (object context, string path, int mode, string encoding) {
			OperationContext c = context as OperationContext;
			OperationConnection connection = c == null ? null : c.GetObject ("connection") as OperationConnection;
			if (!Path.IsPathRooted (path) && connection != null && !string.IsNullOrEmpty (connection.GetLocation ()))
				path = Path.Combine (connection.GetLocation (), path);
			return File.ReadAllText (path, Encoding.GetEncoding (encoding));
		}

		/// <summary>Read(context, path, mode) reads a text file (UTF-8) like y.</summary>
		public static string Read (object context, string path, int mode) {
			return Read (context, path, mode, "utf-8");
		}

		/// <summary>ReadStream(stream, encoding) reads a stream from its start as text (UTF-8 when no encoding is given).</summary>
		public static string ReadStream (Stream stream, string encoding) {
			stream.Position = 0;
			return new StreamReader (stream, encoding == null ? Encoding.UTF8 : Encoding.GetEncoding (encoding)).ReadToEnd ();
		}
	}

	/// <summary>A stream an operation writes to or reads from (handed on as stream:FileStream or stream:Content): WL writes bytes.</summary>
	internal class OperationStream : MemoryStream {
		public void WriteBytes (byte[] data) { Write (data, 0, data.Length); }
	}
}
