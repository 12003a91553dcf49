/*
 * Writes strings, bytes and single values to a file through a buffered inner stream, rolling over
 * to a new numbered file when a size limit in position is positive and state.Ⴈ, the bytes written
 * to the current file, reaches it. Each rollover goes through OpenFile, which derives the new name
 * from the original path and the counter state.Ⴓ.
 */
using System;
using System.IO;
namespace Codec
{
	internal sealed class FileWriter : StreamWrapper
	{
		internal StreamWrapper InnerStream;

		private string fileName;

		private WriterState state;

		/// <summary>
		/// A maxSize of zero or less turns off rollover, numbering and the existence check. The
		/// first file is opened before the constructor returns.
		/// </summary>
		public FileWriter(string path, long maxSize, bool overwrite)
		{
			state = new WriterState();
			InnerStream = null;
			state.Ⴐ = false;
			fileName = Resources.Ⴓ(1631142464, (string)null, 4);
			position = 0L;
			state.Ⴈ = 0L;
			state.Ⴓ = 0;
			position = maxSize;
			fileName = path;
			state.Ⴐ = overwrite;
			OpenFile(path);
		}

		/// <summary>
		/// Closes any previous stream and resets the per-file byte count before opening. Callers
		/// always pass the unnumbered fileName, so each rollover rebuilds the name from the same
		/// template.
		/// </summary>
		private void OpenFile(string path)
		{
			try
			{
				if (InnerStream != null)
				{
					InnerStream.Flush();
					InnerStream.Close();
				}
			}
			catch (IOException)
			{
				throw new ProtocolException(304, MessageFormatter.Ⴍ<string, string, string>(ByteArrayStream.Ⴀ(1654762846, (string)null, 8), path, ListHandle.ႭႷ(31, 415822180, 8, typeof(ConnectionSession)), 53, '%'));
			}
			state.Ⴈ = 0L;
			bool exists = false;
			if (position > 0 && ComparisonHelper.Ⴃ<string, string>(path, FormatTable.Ⴅ(typeof(Platform.TypeReference), 732810946, 2, 'h'), 'ɟ', 'Ȕ') > 0)
			{
				int start = ComparisonHelper.Ⴃ<string, string>(path, FormatTable.Ⴅ(typeof(LinePattern), 732810952, 8, 'Ô'), '\n', 'A');
				int width = 0;
				for (int i = start; i < SignedDataReader.ComputeHash<string>(path, 869, 780) && CharMatcher.Ⴍ<string>(path, i, 180, 129) == '?'; i++)
				{
					width++;
				}
				object number = Resources.Ⴓ(1631142469, path, 1) + state.Ⴓ;
				while (width > SignedDataReader.ComputeHash<string>((string)number, 854, 831))
				{
					number = Formatter2.Ⴐ<string, string>(Resources.Ⴓ(1631142140, path, 2), number as string, 379, 313);
				}
				path = MessageFormatter.Ⴍ<string, string, string>(CodecHelper.SubstringRange(path, 0, start), (string)number, CodecHelper.SubstringFrom(path, start + width), 187, '«');
				// Advancing the counter here gives the next rollover a different number.
				state.Ⴓ++;
				exists = new FileReference(path).Exists();
			}
			// Without a size limit, exists stays false, so this check only guards numbered files.
			if (!state.Ⴐ && exists)
			{
				throw new ProtocolException(8, MessageFormatter.Ⴍ<string, string, string>(ListHandle.ႭႷ(5, 415821908, 0, typeof(BitReader)), path, Resources.Ⴓ(1631144279, path, 2), 191, '¯'));
			}
			try
			{
				InnerStream = new BufferedStream(new MemoryStreamSource(path));
			}
			catch (IOException)
			{
				throw new ProtocolException(3, FormatTable.Ⴅ(typeof(ReaderFactory), 732810944, 4, 'í') + path + ListHandle.ႭႷ(7, 415822180, 8, typeof(ConfigReader)));
			}
		}

		public override void Write(string e)
		{
			Write(EncodingWriter.GetEncodedBytes<System.Text.Encoding, string>(CodecHelper.GetEncoding(), e, 168, 'Õ'));
		}

		public override void Write(long e)
		{
			Write((int)e);
		}

		public override void Write(char e)
		{
			Write((int)e);
		}

		public override void Write(byte[] e)
		{
			Write(e, 0, e.Length);
		}

		/// <summary>
		/// Each chunk size is derived from count and the room left before the limit. After a chunk
		/// brings the count to the limit, the next file is opened, so one buffer can span several
		/// files.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new NullReferenceException();
			}
			if (offset < 0 || offset > buffer.Length || count < 0 || offset + count > buffer.Length || offset + count < 0)
			{
				throw new Exception();
			}
			while (count > 0)
			{
				int chunk = count;
				if (position > 0)
				{
					chunk = (int)ValueMath.Ⴍ(count, position - state.Ⴈ, 685, 765);
				}
				InnerStream.Write(buffer, offset, chunk);
				offset += chunk;
				count -= chunk;
				state.Ⴈ += chunk;
				if (position > 0 && state.Ⴈ >= position)
				{
					OpenFile(fileName);
				}
			}
		}

		public override void Close()
		{
			InnerStream.Close();
		}

		public override void Flush()
		{
			InnerStream.Flush();
		}

		/// <summary>
		/// Unlike the buffer path, the limit is checked before writing, so rollover happens on the
		/// write after the limit is reached.
		/// </summary>
		public override void Write(int e)
		{
			if (position > 0 && state.Ⴈ >= position)
			{
				OpenFile(fileName);
			}
			try
			{
				InnerStream.Write(e);
			}
			catch (IOException)
			{
				throw new ProtocolException(3, MessageFormatter.Ⴍ<string, string, string>(FormatTable.Ⴅ(typeof(StreamSerializer), 732810950, 2, 'ô'), fileName, ListHandle.ႭႷ(29, 415822189, 1, typeof(ErrorRecord)), 117, 'e'));
			}
			state.Ⴈ++;
		}

		public int GetLineCount()
		{
			// Returns state.Ⴓ, which rises once per numbered open.
			int count = state.Ⴓ;
			return count;
		}

		/// <summary>
		/// Only e is used, and it must be a string or the cast throws.
		/// </summary>
		internal static string ToUpperText<T0>(T0 e, int p, char flag) where T0 : class
		{
			return ((string)(object)e).ToUpper();
		}

		internal static void WriteLineTo<T0, T1>(T1 writer, T0 text, char first, char second) where T0 : class where T1 : TextWriter
		{
			writer.WriteLine((string)(object)text);
		}
	}
}
