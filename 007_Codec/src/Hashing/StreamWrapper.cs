/*
 * Wraps a Stream, by default a new MemoryStream, in read and write methods, with implicit
 * conversions so a wrapper and a stream can stand in for each other. Most members pass the held
 * stream to static helpers in other classes along with fixed extra arguments, while Read and
 * ToArray adapt results themselves. A static constructor runs a hook before first use, and the
 * class also holds small generic helpers plus a struct grouping a form's controls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Hashing
{
  internal class StreamWrapper
  {
    /// <summary>
    /// The wrapped stream; every instance member works through it, and Flush is the only one that
    /// checks it for null.
    /// </summary>
    protected internal Stream BaseStream;
    internal bool Ready;
    internal StreamWrapper Owner;

    internal StreamWrapper(Stream stream)
    {
      BaseStream = stream;
    }

    /// <summary>
    /// With no argument an empty MemoryStream backs the wrapper, so ToArray takes its MemoryStream
    /// branch instead of returning null.
    /// </summary>
    internal StreamWrapper() : this(new MemoryStream())
    {
    }

    /// <summary>
    /// A null wrapper converts to null instead of throwing.
    /// </summary>
    public static implicit operator Stream(StreamWrapper wrapper)
    {
      return wrapper == null ? null : wrapper.BaseStream;
    }

    public static implicit operator StreamWrapper(Stream stream)
    {
      // Each conversion of a non-null stream builds a new wrapper, so two conversions of one
      // stream give distinct objects with separate Ready and Owner values.
      return stream == null ? null : new StreamWrapper(stream);
    }

    public virtual bool CanRead()
    {
      return StreamDecoder.IsSeekable<Stream>(BaseStream, 590, 555);
    }

    public virtual int ReadInt32()
    {
      // Masking with int.MaxValue clears the sign bit, so the result is never negative; a length
      // of 100 with 40 from the helper gives 60.
      return (int)(BaseStream.Length - BufferedFrameCodec.GetStreamPosition<Stream>(BaseStream, 403, 461) & int.MaxValue);
    }

    public virtual long Seek(long offset)
    {
      return ItemList.SeekStream<Stream>(BaseStream, offset, SeekOrigin.Current, 'ʏ', 657);
    }

    public virtual int GetPosition()
    {
      return CipherUtil.ReadStreamByte<Stream>(BaseStream, 'ν', 964);
    }

    public virtual int Read(byte[] buffer)
    {
      return Read(buffer, 0, buffer.Length);
    }

    public virtual int Read(byte[] buffer, int offset, int count)
    {
      int read = BaseStream.Read(buffer, offset, count);
      // End of stream comes back as -1 instead of 0, and a request with count 0 also yields -1.
      return read == 0 ? -1 : read;
    }

    public virtual void Write(string text)
    {
      Write(Transcoder.GetBytesEncoded(text));
    }

    public virtual void Write(int value)
    {
      // Only the low 8 bits are written: 300 becomes 44 and -1 becomes 255.
      PacketCodec.WriteByteToStream<Stream>(BaseStream, (byte)value, 278, 'ě');
    }

    public virtual void Write(long value)
    {
      PacketCodec.WriteByteToStream<Stream>(BaseStream, (byte)value, 516, 'ȉ');
    }

    public virtual void Write(char value)
    {
      PacketCodec.WriteByteToStream<Stream>(BaseStream, (byte)value, 363, 'Ŧ');
    }

    public virtual void Write(byte[] buffer, int offset, int count)
    {
      UdpPortEventBridge.WriteChunk<Stream>(BaseStream, buffer, offset, count, '̭', 797);
    }

    public virtual void Write(byte[] buffer)
    {
      Write(buffer, 0, buffer.Length);
    }

    public virtual byte[] ToArray()
    {
      // Streams of any other type give null, which callers must handle.
      if (BaseStream is MemoryStream)
      {
        return BlobDecoder.CopyStreamBytes<MemoryStream>((MemoryStream)BaseStream, 791, 824);
      }
      return null;
    }

    public virtual void Flush()
    {
      if (BaseStream != null)
      {
        Decoder.FlushStream<Stream>(BaseStream, 674, '˻');
      }
    }

    public virtual void Close()
    {
      FileEntry.CloseStream<Stream>(BaseStream, 'ŭ', 'Ŝ');
    }

    static StreamWrapper()
    {
      // Runs once before any member of this class is first used, so the hook is in place before
      // any stream work.
      ControlPropertySetters.HookResourceResolve();
    }

    /// <summary>
    /// The numeric tag parameters go unused here and in the helpers below.
    /// </summary>
    internal static Assembly GetRequestingAssembly<T0>(T0 args, int tag1, short tag2) where T0 : ResolveEventArgs
    {
      return args.RequestingAssembly;
    }

    internal static bool StartsWithText<T0, T1>(T0 text, T1 prefix, short tag1, char tag2) where T0 : class where T1 : class
    {
      // Arguments are cast to string through object, so a non-string argument throws
      // InvalidCastException.
      return ((string)(object)text).StartsWith((string)(object)prefix);
    }

    internal static void WriteFormattedLine<T0, T1>(T0 writer, T1 format, object[] args, int tag1, char tag2) where T0 : TextWriter where T1 : class
    {
      writer.WriteLine((string)(object)format, args);
    }

    internal static DirectoryInfo EnsureDirectory<T0>(T0 path, char tag1, short tag2) where T0 : class
    {
      // CreateDirectory also makes missing parent folders and returns the directory unchanged when
      // it already exists.
      return Directory.CreateDirectory((string)(object)path);
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct FormControls
    {
      internal IContainer Components;
      internal TextBox InputBox;
      internal TextBox OutputBox;
      internal Label LabelPath;
      internal Label LabelStatus;
      internal Label LabelName;
      internal Button BrowseButton;
      internal Button CreateButton;
      internal Label LabelTitle;
      internal Label LabelSize;
      internal Label CharTableThree;
      internal ComboBox EncodingBox;
    }
  }
}
