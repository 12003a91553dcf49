/*
 * Wraps a System.IO.Stream with byte-level read and write methods that the subclasses override.
 * The base methods act directly on BaseStream. The parameterless constructor uses a MemoryStream,
 * so ToArray2 and ReadToEnd can return its contents. The implicit conversions let Stream and
 * StreamWrapper stand in for each other, mapping null to null. Limit, FileIndex, HasPattern and
 * Counter are not read here; they hold the state of RollingFileWriter and SequentialFileReader.
 */
namespace App.Networking
{
	using System.IO;
	internal class StreamWrapper
	{
		protected internal System.IO.Stream BaseStream;
		internal long Limit;
		internal int FileIndex;
		internal bool HasPattern;
		internal int Counter;
		internal StreamWrapper(System.IO.Stream stream)
		{
			BaseStream = stream;
		}
		internal StreamWrapper() : this(new System.IO.MemoryStream())
		{
		}
		public static implicit operator System.IO.Stream(StreamWrapper wrapper)
		{
			return wrapper != null ? wrapper.BaseStream : null;
		}
		public static implicit operator StreamWrapper(System.IO.Stream stream)
		{
			// Each conversion creates a new wrapper, even for the same stream.
			return stream == null ? null : new StreamWrapper(stream);
		}
		public virtual bool IsSeekable()
		{
			return BaseStream.CanSeek;
		}
		public virtual int GetRemaining()
		{
			// The mask keeps the low 31 bits, so the result is a non-negative int; below 2 GiB it
			// equals Length - Position.
			return (int)(BaseStream.Length - BaseStream.Position & 2147483647L);
		}
		public virtual long SeekRelative(long offset)
		{
			long before = BaseStream.Position;
			// Returns the distance actually moved, taken from Position before and after, not the
			// requested offset.
			long after = BaseStream.Seek((offset), System.IO.SeekOrigin.Current);
			return after - before;
		}
		public virtual int ReadByte()
		{
			return BaseStream.ReadByte();
		}
		public virtual int Read(byte[] buffer)
		{
			return this.ReadChunk(buffer, 0, buffer.Length);
		}
		public virtual int ReadChunk(byte[] buffer, int offset, int count)
		{
			int read = BaseStream.Read(buffer, offset, count);
			// Turns Stream.Read's 0 at end of stream into -1, the end marker the callers test for.
			return read == 0 ? -1 : read;
		}
		public virtual void Write2(string text)
		{
			Write6(ByteUtil.EncodeLatin1(text));
		}
		public virtual void Write4(int value)
		{
			// Write3, Write4 and Write5 keep only the low 8 bits of the value.
			BaseStream.WriteByte((byte)value);
		}
		public virtual void Write3(long value)
		{
			BaseStream.WriteByte((byte)value);
		}
		public virtual void Write5(char value)
		{
			BaseStream.WriteByte((byte)value);
		}
		public virtual void WriteRange(byte[] buffer, int offset, int count)
		{
			BaseStream.Write(buffer, offset, count);
		}
		public virtual void Write6(byte[] buffer)
		{
			WriteRange(buffer, 0, buffer.Length);
		}
		public virtual byte[] ToArray2()
		{
			// Null unless the wrapper is backed by a MemoryStream.
			return BaseStream is System.IO.MemoryStream ? ((System.IO.MemoryStream)BaseStream).ToArray() : null;
		}
		public virtual void Close()
		{
			if (BaseStream != null)
			{
				BaseStream.Close();
			}
		}
		public virtual void Flush()
		{
			BaseStream.Flush();
		}
		public virtual byte[] ReadToEnd()
		{
			// MemoryStream.ToArray returns the whole contents whatever the position; other streams
			// are read from the current position to the end in 16 KiB blocks.
			if (BaseStream is System.IO.MemoryStream)
			{
				return ((System.IO.MemoryStream)BaseStream).ToArray();
			}
			else
			{
				using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
				{
					byte[] buffer = new byte[16384];
					int read = 0;
					while ((read = BaseStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						memory.Write(buffer, 0, read);
					}
					return memory.ToArray();
				}
			}
		}
		internal sealed class ByteHolder
		{
			internal byte[] Data;
			internal ByteHolder()
			{
			}
		}
	}
}
