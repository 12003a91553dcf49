/*
 * Writes strings, bytes and integers to a file through an inner stream and, when a positive
 * maximum length is set, moves on to a fresh file once that many units have gone to the current
 * one. The constructor stores the base name and limit in target and opens the first file. Every
 * write path compares bytesWritten with the limit and calls OpenNextFile, which closes the old
 * stream and substitutes the counter bitBuffer for a run of '?' characters in the name. An
 * existing file is an error unless hasData (the overwrite flag) is set.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Codec
{
	sealed class TextFileWriter : StreamWrapper
	{
		internal StreamWrapper InnerStream;

		/// <summary>
		/// Units written to the current file only; OpenNextFile resets it to 0, so the limit
		/// applies per file.
		/// </summary>
		private long bytesWritten;

		/// <summary>
		/// Label keeps the unexpanded base name so each rollover can rebuild a numbered name from
		/// it; a Length of 0 or less turns rollover off.
		/// </summary>
		private Hash256Algorithm.Entry target;

		static TextFileWriter()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public TextFileWriter(string fileName, long maxLength, bool overwrite)
		{
			target = new Hash256Algorithm.Entry();
			InnerStream = null;
			hasData = false;
			target.Label = StringPool.Decode(7, 1902181550, 3);
			target.Length = 0;
			bytesWritten = 0;
			bitBuffer = 0;
			// The defaults above are replaced here, so the limit and name come only from the
			// arguments.
			target.Length = maxLength;
			target.Label = fileName;
			hasData = overwrite;
			OpenNextFile(fileName);
		}

		private void OpenNextFile(string fileName)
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
				throw new CodedException(304, CertificateTransform.DecodeString(699238418, null, 29, 0) + fileName + CharPicker.Decode("successfully opened file ", 1, '2', 1841367375));
			}
			bytesWritten = 0;
			if (target.Length > 0 && fileName.IndexOf(LoginInfo.DecodeString(1162233729, 8, '_')) > 0)
			{
				// Counts the consecutive '?' characters from this position; that run's length sets
				// the minimum width of the inserted number.
				int start = fileName.IndexOf(LoginInfo.DecodeString(1162233743, 6, 'Ú'));
				int count = 0;
				for (int index = start; index < fileName.Length; index++)
				{
					if (fileName[index] != '?')
					{
						break;
					}
					count++;
				}
				string number = StringPool.Decode(16, 1902181547, 6) + bitBuffer;
				// Prefixes the number until it is at least as long as the '?' run, so a run of
				// three gives a three-character or longer field.
				while (count > number.Length)
				{
					number = StringPool.Decode(11, 1902180682, 1) + number;
				}
				fileName = fileName.Substring(0, start) + number + fileName.Substring(start + count);
				// Incremented after use, so the first file gets the counter's starting value and
				// each rollover the next one.
				bitBuffer++;
			}
			bool exists = new FileEntry(fileName).IsPresent();
			if (!hasData && exists)
			{
				throw new CodedException(8, CharPicker.Decode(null, 1, 'Ç', 1841367856) + fileName + StringPool.Decode(8, 1902180054, 4));
			}
			try
			{
				InnerStream = new WrappedStream(new FileWriter(fileName));
			}
			catch (IOException)
			{
				throw new CodedException(3, CharPicker.Decode(null, 4, 'n', 1841367820) + fileName + CharPicker.Decode(null, 6, '\u0016', 1841367368));
			}
		}

		public override void WriteString(string value)
		{
			WriteBytes(StringOps.GetEncoding().GetBytes(value));
		}

		public override void WriteInt64(long value)
		{
			// The cast keeps only the low 32 bits, and the value then counts as one unit toward
			// the limit.
			WriteInt32((int)value);
		}

		public override void WriteChar(char value)
		{
			WriteInt32((int)value);
		}

		public override void WriteBytes(byte[] value)
		{
			WriteBytesRange(value, 0, value.Length);
		}

		public override void WriteBytesRange(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new NullReferenceException();
			}
			if (offset < 0 || count < 0 || offset + count > buffer.Length || offset + count < 0)
			{
				throw new Exception();
			}
			if (count == 0)
			{
				return;
			}
			do
			{
				int chunk = count;
				if (target.Length > 0)
				{
					// Splits the write at the limit: with a limit of 100, 90 already written and
					// 25 requested, 10 go here, the file rolls over, and the loop writes the
					// remaining 15 to the next file.
					chunk = (int)Math.Min(count, target.Length - bytesWritten);
				}
				InnerStream.WriteBytesRange(buffer, offset, chunk);
				offset += chunk;
				count -= chunk;
				bytesWritten += chunk;
				if (target.Length > 0 && bytesWritten >= target.Length)
				{
					OpenNextFile(target.Label);
				}
			}
			while (count > 0);
		}

		public override void Close()
		{
			InnerStream.Close();
		}

		public override void Flush()
		{
			InnerStream.Flush();
		}

		public override void WriteInt32(int value)
		{
			// Rollover is checked before writing, so a full file is only replaced when more data
			// actually arrives.
			if (target.Length > 0 && bytesWritten >= target.Length)
			{
				OpenNextFile(target.Label);
			}
			try
			{
				InnerStream.WriteInt32(value);
			}
			catch (IOException)
			{
				throw new CodedException(3, CharPicker.Decode("could not be written to ", 6, ';', 1841367822) + target.Label + CharPicker.Decode(" due to an I", 2, 'D', 1841367372));
			}
			bytesWritten++;
		}

		public int CurrentOffset()
		{
			// Returns the file counter, not a byte position.
			int result = bitBuffer;
			return result;
		}

		internal static int MeasureLength<T0>(T0 value, int p, short @as) where T0 : class
		{
			return (value as string).Length;
		}

		internal static bool IsChecked<T0>(T0 checkBox, int p, char @as) where T0 : CheckBox
		{
			return checkBox.Checked;
		}

		internal static void SetSelectionMode<T0>(T0 grid, DataGridViewSelectionMode mode, char @as, int by) where T0 : DataGridView
		{
			grid.SelectionMode = mode;
		}

		internal sealed class WordBuffer
		{
			internal uint[] Words;

			internal int WordCount;

			internal WordBuffer()
			{
			}
		}

		internal sealed class ContextHolder
		{
			internal BigNumber Context;

			internal ContextHolder()
			{
			}
		}
	}
}
