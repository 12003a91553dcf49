/*
 * Provides a text buffer built on StringBuilder, and several ByteStream2 subclasses over a byte
 * array, an empty buffer, or a file opened for reading or writing. TextBuilder turns bytes into
 * text with the encoding from ByteEncoder.GetEncoding, and turns its text back into bytes through
 * ByteEncoder.GetBytes. The file stream constructors turn any open failure into an IOException.
 * Most classes call ResourceDecoder.RegisterResourceResolver in their static constructor, which
 * runs before the type is first used. The static generic helpers each forward one call to a
 * framework member.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class TextBuilder
	{
		private StringBuilder builder;
		public int get_Length()
		{
			int length = builder.Length;
			return length;
		}
		public void set_Length(int length)
		{
			builder.Length = length;
		}
		public char this[int index]
		{
			get
			{
				char value = builder[index];
				return value;
			}
		}
		/// <summary>
		/// Chains to the parameterless constructor first so that builder exists before Append runs;
		/// otherwise Append would hit a null builder.
		/// </summary>
		internal TextBuilder(string text) : this()
		{
			Append(text);
		}
		internal TextBuilder()
		{
			builder = new StringBuilder();
		}
		internal TextBuilder(int capacity)
		{
			builder = new StringBuilder(capacity);
		}
		internal void SetLength(int length)
		{
			this.set_Length(length);
		}
		public TextBuilder Append(byte value)
		{
			builder.Append(value);
			return this;
		}
		public TextBuilder Append(object value)
		{
			// Calls value.ToString(), so a null argument throws NullReferenceException instead of
			// appending nothing.
			object result = Append(value.ToString());
			return (TextBuilder)result;
		}
		public TextBuilder Append(TextBuilder value)
		{
			object result = Append(value.GetText());
			return (TextBuilder)result;
		}
		public TextBuilder Append(byte[] bytes)
		{
			object result = this.Append(bytes, 0, bytes.Length);
			return result as TextBuilder;
		}
		public TextBuilder Append(byte[] bytes, int offset, int count)
		{
			// Decodes only bytes offset through offset+count-1, then appends the resulting
			// characters.
			builder.Append(ByteEncoder.GetEncoding().GetString(bytes, offset, count));
			return this;
		}
		public TextBuilder Append(string text)
		{
			builder.Append(text);
			return this;
		}
		public TextBuilder Append(char value)
		{
			builder.Append(value);
			return this;
		}
		public TextBuilder Append(char[] chars, int offset, int count)
		{
			builder.Append(chars, offset, count);
			return this;
		}
		/// <summary>
		/// The second argument is an exclusive end index, not a count: on "abcdefg", Remove(2, 5)
		/// removes 3 characters, "cde", leaving "abfg".
		/// </summary>
		public TextBuilder Remove(int start, int end)
		{
			builder.Remove(start, end - start);
			return this;
		}
		public char CharAt(int index)
		{
			char value = builder[index];
			return value;
		}
		public byte[] GetBytes()
		{
			object bytes = ByteEncoder.GetBytes(GetText());
			return bytes as byte[];
		}
		public string GetText()
		{
			return builder.ToString();
		}
		/// <summary>
		/// Unlike Remove, the second argument here is a length.
		/// </summary>
		public string Substring(int start, int length)
		{
			string text = builder.ToString(start, length);
			return text;
		}
		public TextBuilder Insert(int index, string text)
		{
			// A null argument inserts the string from ArgumentErrors.GetString instead of
			// throwing.
			if (text == null)
				builder.Insert(index, ArgumentErrors.GetString(null, 4, 1955135141, '&'));
			else
				builder.Insert(index, text);
			return this;
		}
		/// <summary>
		/// Inserts the characters at index rather than at the end.
		/// </summary>
		public TextBuilder AppendChars(int index, params char[] chars)
		{
			builder.Insert(index, chars);
			return this;
		}
		[System.Security.SecuritySafeCritical]
		static TextBuilder()
		{
			ResourceDecoder.RegisterResourceResolver();
		}
		[System.Security.SecuritySafeCritical]
		internal static string TrimToString<T0>(T0 value, char key, int seed) where T0 : class
		{
			// The argument must be a string: any other type throws InvalidCastException, and null
			// throws NullReferenceException at Trim.
			return ((string)(object)value).Trim();
		}
		[System.Security.SecuritySafeCritical]
		internal static void SetTabStop<T0>(T0 groupBox, bool tabStop, int key, short seed) where T0 : GroupBox
		{
			groupBox.TabStop = tabStop;
		}
	}

	internal sealed class BufferStream : ByteStream2
	{
		public long Length()
		{
			long length = BaseStream.Length;
			return length;
		}
		public byte[] ToArray()
		{
			object bytes = ToByteArray();
			return bytes as byte[];
		}
		/// <summary>
		/// Rewinds the position before truncating, so the next write starts at offset 0 of an empty
		/// stream.
		/// </summary>
		public void Reset()
		{
			BaseStream.Position = 0L;
			BaseStream.SetLength(0L);
		}
		public BufferStream()
		{
		}
		[System.Security.SecuritySafeCritical]
		static BufferStream()
		{
			ResourceDecoder.RegisterResourceResolver();
		}
		internal sealed class BufferState
		{
			internal byte[] Data;
			internal string Label;
			internal bool IsReady;
			internal BufferState()
			{
			}
		}
	}

	internal sealed class MemoryBufferStream : ByteStream2
	{
		/// <summary>
		/// A MemoryStream built on an existing array cannot grow, so writes past data.Length fail.
		/// </summary>
		internal MemoryBufferStream(byte[] data) : base(new MemoryStream(data))
		{
		}
		/// <summary>
		/// Exposes only the window of count bytes; position 0 maps to data[offset].
		/// </summary>
		internal MemoryBufferStream(byte[] data, int offset, int count) : base(new MemoryStream(data, offset, count))
		{
		}
		[System.Security.SecuritySafeCritical]
		static MemoryBufferStream()
		{
			ResourceDecoder.RegisterResourceResolver();
		}
		[System.Security.SecuritySafeCritical]
		internal static void WriteBytes<T0>(T0 stream, byte value, short key, char seed) where T0 : System.IO.Stream
		{
			stream.WriteByte(value);
		}
		[System.Security.SecuritySafeCritical]
		internal static void SetKeySize<T0>(T0 algorithm, int keySize, short key, char seed) where T0 : System.Security.Cryptography.AsymmetricAlgorithm
		{
			algorithm.KeySize = keySize;
		}
		[System.Security.SecuritySafeCritical]
		internal static void AddItems<T0>(T0 collection, ToolStripItem[] items, short key, int seed) where T0 : ToolStripItemCollection
		{
			collection.AddRange(items);
		}
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
		internal struct HashState
		{
			internal uint[] Words;
			internal uint[] Buffer;
			internal int Count;
			internal long TotalLength;
		}
	}

	internal sealed class FileReaderStream : ByteStream2
	{
		internal static byte[] Header;
		internal FileReaderStream(FileHandle file) : this(file.GetDisplayPath())
		{
		}
		internal FileReaderStream(string path)
		{
			try
			{
				// FileShare.ReadWrite lets other handles keep reading or writing the file while it
				// is open here.
				BaseStream = FileHandle.OpenFileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch (IOException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message, ex);
			}
		}
	}

	internal sealed class FileWriterStream : ByteStream2
	{
		internal FileWriterStream(string path) : this(path, false)
		{
		}
		internal FileWriterStream(string path, bool append) : this(path, append, FileShare.None)
		{
		}
		internal FileWriterStream(string path, bool append, FileShare share)
		{
			try
			{
				// When append is false, FileMode.Create truncates an existing file; when it is
				// true, writing starts at the current end. The default share mode, None, keeps
				// other handles out.
				BaseStream = FileHandle.OpenFileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message, ex);
			}
		}
		[System.Security.SecuritySafeCritical]
		static FileWriterStream()
		{
			ResourceDecoder.RegisterResourceResolver();
		}
		[System.Security.SecuritySafeCritical]
		internal static int AddToList<T0, T1>(T0 list, T1 item, int key, char seed) where T0 : ArrayList
		{
			// Returns the index the item was stored at.
			return list.Add(item);
		}
		[System.Security.SecuritySafeCritical]
		internal static int CompareNames<T0, T1>(T1 first, T0 second, bool ignoreCase, int key, short seed) where T0 : class where T1 : class
		{
			// Returns a negative, zero or positive result; with ignoreCase true, "abc" against
			// "ABC" gives 0.
			return string.Compare((string)(object)first, (string)(object)second, ignoreCase);
		}

		internal sealed class FileContext
		{
			internal ItemList Owner;
			internal bool IsEnabled;
			internal bool IsLocked;
			internal string Path;
			internal FileWriterStream Parent;
			internal string Name;
			internal FileContext()
			{
			}
		}
	}
}
