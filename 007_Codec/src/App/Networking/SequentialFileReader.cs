/*
 * Reads a series of numbered files as one continuous stream, numbering names from Counter the same
 * way RollingFileWriter does. ReadByte and GetRemaining open the next number when the current file
 * has no bytes left. Only the first file has to exist. If a later open throws IOException, reader
 * becomes null, HasPattern is cleared and Counter is stepped back, so reads then return -1 and
 * GetRemaining returns 0.
 */
namespace App.Networking
{
	using System;
	using System.IO;
	internal sealed class SequentialFileReader : StreamWrapper
	{
		private StreamWrapper reader;
		private string filePath;
		public SequentialFileReader(string path)
		{
			filePath = "";
			HasPattern = false;
			Counter = 0;
			filePath = path;
			this.OpenNext(path);
		}
		private void OpenNext(string path)
		{
			try
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
			catch (System.IO.IOException)
			{
				throw new CryptoException(304, "Error closing file \"" + path + "\".");
			}
			// True only for the first open; without a '?' Counter stays 0, so every open counts as
			// first.
			bool first = Counter == 0;
			if (path.IndexOf("?") > 0)
			{
				HasPattern = true;
				int start = path.IndexOf("?");
				int marks = 0;
				int pos = start;
				while (pos < path.Length)
				{
					if (path[pos] == '?')
					{
						marks++;
					}
					else
					{
						break;
					}
					pos++;
				}
				string number = "" + Counter;
				while (marks > number.Length)
				{
					number = "0" + number;
				}
				path = ByteUtil.Slice(path, 0, start) + number + ByteUtil.SubstringFrom(path, start + marks);
				Counter++;
			}
			bool exists = new FileTarget(path).Exists();
			if (first && (!exists))
			{
				throw new CryptoException(4, "File \"" + path + "\" does not exist.");
			}
			try
			{
				reader = new Envelope(new ByteArraySource(path));
			}
			catch (System.IO.IOException)
			{
				if (!first)
				{
					reader = null;
					HasPattern = false;
					// Undoes the increment above so Counter counts only files actually opened; the
					// cleared HasPattern stops further attempts.
					Counter--;
				}
				else
					throw new CryptoException(4, "Cannot open file \"" + path + "\" for reading.");
			}
		}
		public override int ReadByte()
		{
			// GetRemaining already advances past a used-up file; if the newly opened file is also
			// empty, this opens one more.
			if (HasPattern && GetRemaining() == 0)
			{
				this.OpenNext(filePath);
			}
			return reader == null ? -1 : reader.ReadByte();
		}
		public override int Read(byte[] buffer)
		{
			return this.ReadChunk(buffer, 0, buffer.Length);
		}
		public override int ReadChunk(byte[] buffer, int offset, int count)
		{
			int value;
			int read;
			if (buffer == null)
			{
				throw new System.NullReferenceException();
			}
			else
			{
				if (offset < 0 || offset > buffer.Length || count < 0 || offset + count > buffer.Length || offset + count < 0)
				{
					throw new System.Exception();
				}
			}
			if (count == 0)
			{
				return 0;
			}
			// Reading byte by byte through ReadByte lets one chunk span a file boundary. -1 is
			// returned only when not even one byte is available.
			value = ReadByte();
			if (value == -1)
			{
				return -1;
			}
			buffer[offset] = (byte)value;
			read = 1;
			try
			{
				while (read < count)
				{
					value = ReadByte();
					if (value == -1)
					{
						break;
					}
					buffer[offset + read] = (byte)value;
					read++;
				}
			}
			catch (System.IO.IOException)
			{
			}
			return read;
		}
		public override long SeekRelative(long offset)
		{
			return reader == null ? 0 : reader.SeekRelative(offset);
		}
		public override int GetRemaining()
		{
			// HasPattern is cleared whenever reader is set to null, so reader is non-null here.
			if (HasPattern && reader.GetRemaining() == 0)
			{
				this.OpenNext(filePath);
			}
			return reader == null ? 0 : reader.GetRemaining();
		}
		public override void Close()
		{
			if (reader != null)
				reader.Close();
		}
		public override bool IsSeekable()
		{
			return reader != null && reader.IsSeekable();
		}
		public int GetCounter()
		{
			return Counter;
		}
	}
}
