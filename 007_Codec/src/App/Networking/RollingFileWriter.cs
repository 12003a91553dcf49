/*
 * Writes bytes to a file and, when Limit is positive, moves on to a new numbered file once the
 * current one holds Limit bytes. The file name comes from the path with its first run of '?'
 * replaced by the zero-padded FileIndex, so "log??.bin" gives log00.bin, then log01.bin. Every
 * write passes through WriteRange or Write4. Each of them compares bytesWritten with Limit before
 * writing and calls OpenNextFile, which closes the current Writer and opens the next file.
 */
namespace App.Networking
{
	using System;
	using System.IO;
	internal sealed class RollingFileWriter : StreamWrapper
	{
		/// <summary>
		/// Stream for the current file, replaced on each rollover.
		/// </summary>
		internal StreamWrapper Writer;
		private bool overwrite;
		private string filePath;
		/// <summary>
		/// Bytes sent to the current file; OpenNextFile resets it to zero.
		/// </summary>
		private long bytesWritten;
		public RollingFileWriter(string path, long limit, bool overwriteExisting)
		{
			Writer = null;
			overwrite = false;
			filePath = "";
			Limit = 0L;
			bytesWritten = 0L;
			FileIndex = 0;
			Limit = limit;
			filePath = path;
			overwrite = overwriteExisting;
			// The first file is opened here with FileIndex 0, so a failure to create it is raised
			// by the constructor.
			OpenNextFile(path);
		}
		private void OpenNextFile(string path)
		{
			try
			{
				if (Writer != null)
				{
					Writer.Close();
				}
			}
			catch (System.IO.IOException)
			{
				throw new CryptoException(304, "Error closing file \"" + path + "\".");
			}
			bytesWritten = 0L;
			// IndexOf(...) > 0 means a '?' at position 0 is never replaced.
			if (Limit > 0L && (path.IndexOf("?") > 0))
			{
				int start = path.IndexOf("?");
				int marks = 0;
				int pos = start;
				// Counts only the consecutive '?' starting at the first one; any later '?' stays
				// in the name.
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
				string number = "" + FileIndex;
				// Left-pads with zeros: three marks and index 7 give "007", while index 1234 stays
				// "1234" because padding never shortens.
				while (marks > number.Length)
				{
					number = "0" + number;
				}
				path = ByteUtil.Slice(path, 0, start) + number + ByteUtil.SubstringFrom(path, start + marks);
				FileIndex++;
			}
			bool exists = new FileTarget(path).Exists();
			if (!overwrite && exists)
			{
				throw new CryptoException(8, "File \"" + path + "\" exists and Overwrite is set to false.");
			}
			try
			{
				Writer = new BufferedReadStream(new ErrorRecord(path));
			}
			catch (System.IO.IOException)
			{
				throw new CryptoException(3, "Cannot create file \"" + path + "\".");
			}
		}
		public override void Write2(string text)
		{
			Write6(ByteUtil.SystemDefaultEncoding().GetBytes(text));
		}
		public override void Write3(long value)
		{
			Write4((int)value);
		}
		public override void Write5(char value)
		{
			Write4(value);
		}
		public override void Write6(byte[] buffer)
		{
			WriteRange(buffer, 0, buffer.Length);
		}
		public override void WriteRange(byte[] buffer, int offset, int count)
		{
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
			// Splits the data so no file exceeds Limit: with Limit 100, 30 bytes written and count
			// 150, it writes 70, rolls over, then writes 80.
			while (count > 0)
			{
				if (Limit > 0L && bytesWritten >= Limit)
				{
					OpenNextFile(filePath);
				}
				int chunk = count;
				if (Limit > 0L)
				{
					// Limit - bytesWritten is positive here because the check above rolls over
					// whenever bytesWritten has reached Limit.
					chunk = (int)System.Math.Min(count, Limit - bytesWritten);
				}
				Writer.WriteRange(buffer, offset, chunk);
				offset += chunk;
				count -= chunk;
				bytesWritten += chunk;
			}
		}
		public override void Flush()
		{
			Writer.Flush();
		}
		public override void Close()
		{
			Writer.Close();
		}
		public override void Write4(int value)
		{
			// Same rollover check as WriteRange, applied per single byte.
			if (Limit > 0L && bytesWritten >= Limit)
			{
				OpenNextFile(filePath);
			}
			try
			{
				Writer.Write4(value);
			}
			catch (System.IO.IOException)
			{
				throw new CryptoException(3, "Cannot create file \"" + filePath + "\".");
			}
			bytesWritten++;
		}
		public int GetFileIndex()
		{
			return FileIndex;
		}
	}
}
